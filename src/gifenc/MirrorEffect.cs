using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// Turns the picture about its vertical centre line: ScaleX steps 1, 0.6, 0.2, -0.2, -0.6, -1
    /// and back again, so the sixth frame is the mirror image.
    /// </summary>
    public class MirrorEffect : BaseEffect
    {
        private WriteableBitmap _wbMirror;
        private double _dScaleX = 1d;
        private double _dStep = -0.4;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            getMirrorBitmap(bmp);
            // Rounded to one decimal so repeated steps of 0.4 never drift off the turning points.
            _dScaleX = Math.Round(_dScaleX + _dStep, 1);
            if (_dScaleX <= -1d)
            {
                _dScaleX = -1d;
                _dStep = 0.4;
            }
            else if (_dScaleX >= 1d)
            {
                _dScaleX = 1d;
                _dStep = -0.4;
            }
            return MergerLogo(_wbMirror);
        }

        private void getMirrorBitmap(WriteableBitmap bmp)
        {
            Image image = new Image();
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;

            ScaleTransform scale = new ScaleTransform();
            scale.CenterX = bmp.PixelWidth / 2d;
            scale.ScaleX = _dScaleX;

            _wbMirror = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            _wbMirror.Render(image, scale);
            _wbMirror.Invalidate();
        }
    }
}
