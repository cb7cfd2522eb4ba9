/*
 * Builds a push transition: each frame is drawn squeezed to a fraction of its width at the left
 * edge, then a full-size copy is drawn starting where the squeezed part ends, and the fraction
 * grows by 0.1 per frame, returning to 0 once it reaches 1.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Animation;

namespace gifenc
{
    public class PushEffect : BaseEffect
    {
        private WriteableBitmap _wbPush;
        private double _ScaleX;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            PushScale(bmp);
            _ScaleX += 0.1;
            if (_ScaleX >= 1)
            {
                _ScaleX = 0;
            }
            return MergerLogo(_wbPush);
        }

        private void PushScale(WriteableBitmap bmp)
        {
            Image image = new Image();
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbPush = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);

            ScaleTransform scale = new ScaleTransform();
            scale.CenterX = 1;
            scale.ScaleX = _ScaleX;
            _wbPush.Render(image, scale);
            _wbPush.Invalidate();

            TranslateTransform translation = new TranslateTransform();
            // E.g. width 200 and fraction 0.3: the squeezed copy spans about 60 pixels and the
            // full copy starts at x = 60.
            translation.X = _ScaleX * bmp.PixelWidth;
            translation.Y = 0;
            _wbPush.Render(image, translation);
            _wbPush.Invalidate();
        }
    }
}
