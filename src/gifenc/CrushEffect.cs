/*
 * Squeezes each frame about its centre by a factor that swings between 1 and under 0.4, vertically
 * at first and horizontally from the end of the first cycle on, and returns the result passed
 * through MergerLogo.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Animation;

namespace gifenc
{
    public class CrushEffect : BaseEffect
    {
        private WriteableBitmap _wbCrush;
        private double _ScaleY = 1d;
        private bool _bIsZoomOut = true;
        private bool _bIsScaleFipY = false;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // The frame is scaled with the current factor before the factor is updated, so the
            // first frame is drawn at full size.
            ColumnScale(bmp);
            if (_bIsZoomOut)
            {
                _ScaleY -= 0.15;
                // Once under 0.4 the factor takes one extra 0.15 step before turning to grow again
                // by 0.15 per frame.
                if (_ScaleY < 0.4)
                {
                    _ScaleY -= 0.15;
                    _bIsZoomOut = false;
                }
            }
            else
            {
                _ScaleY += 0.15;
                if (_ScaleY > 1)
                {
                    _bIsZoomOut = true;
                    // This flag is never cleared, so every later cycle scales horizontally.
                    _bIsScaleFipY = true;
                    _ScaleY = 1;
                }
            }

            return MergerLogo(_wbCrush);
        }

        private void ColumnScale(WriteableBitmap bmp)
        {
            Image image = new Image();
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbCrush = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);

            ScaleTransform scale = new ScaleTransform();
            if (_bIsScaleFipY)
            {
                double iWPoint = bmp.PixelWidth / 2d;
                scale.CenterX = iWPoint;
                scale.ScaleX = _ScaleY;
            }
            else
            {
                double iHPoint = bmp.PixelHeight / 2d;
                scale.CenterY = iHPoint;
                scale.ScaleY = _ScaleY;
            }
            
            _wbCrush.Render(image, scale);
            _wbCrush.Invalidate();
        }
    }
}
