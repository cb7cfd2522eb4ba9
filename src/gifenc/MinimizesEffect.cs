/*
 * Shrinks each frame toward its centre and then grows it back. The scale drops by 0.1 per call
 * until it falls below 0.1, then rises by 0.1 per call and stays at 1, because nothing sets
 * _bIsZoomOut back to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class MinimizesEffect:BaseEffect
    {
        WriteableBitmap _wbRecursive;
        double _iZoomRatio = 1;
        bool _bIsZoomOut = true;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_bIsZoomOut)
            {
                _iZoomRatio -= 0.1;
                if (_iZoomRatio < 0.1)
                {
                    _bIsZoomOut = false;
                }
            }
            else
            {
                _iZoomRatio += 0.1;
                // Clamped so the frame never renders larger than the source.
                if (_iZoomRatio > 1)
                {
                    _iZoomRatio = 1;
                }
            }

            WriteableBitmap wbTemp = MinimizesBitmap(bmp);

            return MergerLogo(wbTemp);

        }

        /// <summary>
        /// 生成缩放后的图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private WriteableBitmap MinimizesBitmap(WriteableBitmap bmp)
        {
            Image img = new Image();
            img.Source = bmp;
            img.Width = bmp.PixelWidth * _iZoomRatio;
            img.Height = bmp.PixelHeight * _iZoomRatio;

            _wbRecursive = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            TranslateTransform tt = new TranslateTransform();
            // Centres the scaled image: a 200-pixel-wide frame at scale 0.5 is drawn 100 pixels
            // wide, with a 50-pixel margin on each side.
            tt.X = (bmp.PixelWidth - img.Width) / 2;
            tt.Y = (bmp.PixelHeight - img.Height) / 2;
            _wbRecursive.Render(img, tt);
            _wbRecursive.Invalidate();

            return _wbRecursive;
        }
    }
}
