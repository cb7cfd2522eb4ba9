/*
 * Zooms into each frame a little more per call. The frame is rendered at _iZoomRatio times its
 * size, centred on a canvas of the original size, and the logo is merged on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class ZoomEffect : BaseEffect
    {
        /// <summary>
        /// 返回逐一楨的特效bmp
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            WriteableBitmap FilterZoom = ZoomBitmap(bmp);
            return MergerLogo(FilterZoom);
        }

        private WriteableBitmap ZoomBitmap(WriteableBitmap bmp)
        {
            Image img = new Image();
            img.Source = bmp;
            img.Width = bmp.PixelWidth * _iZoomRatio;
            img.Height = bmp.PixelHeight * _iZoomRatio;

            WriteableBitmap wbresult = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            TranslateTransform Translate = new TranslateTransform();
            // Shifts left and up by half the overflow to keep the zoom centred. With width 100 and
            // ratio 1.5, the image is 150 wide and X is -25.
            Translate.X = -(bmp.PixelWidth * _iZoomRatio - bmp.PixelWidth) / 2; ;//移动到画布的左边
            Translate.Y = -(bmp.PixelHeight * _iZoomRatio - bmp.PixelHeight) / 2; ;
            wbresult.Render(img, Translate);
            wbresult.Invalidate();

            // The first frame uses ratio 1. Once adding 0.1 passes 2 the step is undone, so the
            // ratio stops near 2.
            _iZoomRatio = _iZoomRatio + 0.1;
            if (_iZoomRatio > 2)
            {
                _iZoomRatio = _iZoomRatio - 0.1;
            }
            if (_iZoomRatio < 0.1)
            {
                _iZoomRatio = _iZoomRatio + 0.1;
            }

            return wbresult;
        }
        private double _iZoomRatio = 1;
    }
}
