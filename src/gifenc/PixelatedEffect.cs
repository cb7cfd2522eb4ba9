/*
 * Fades from a fixed overlay back to each frame. The overlay comes from SetPixelsClass on the
 * first frame only and is kept in _wbPixels. Every call blends it with the current frame, using a
 * weight that starts at 1 and drops by 0.05 per call to 0, and passes the blend to MergerLogo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    //像素化的对象，引用SetPixelsClass类
    public class PixelatedEffect : BaseEffect
    {
        /// <summary>
        /// 像素化的处理类
        /// </summary>
        SetPixelsClass setpixelclass;
        /// <summary>
        /// 保存结果的数据
        /// </summary>
        WriteableBitmap _wbPixels;
        /// <summary>
        /// 图层显示的的透明度
        /// </summary>
        double _iAlpha = 20;

        /// <summary>
        /// 核心函数
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // A new SetPixelsClass is built from every frame, but its bitmap is read only while
            // _wbPixels is still null, so all later frames blend against the first frame's
            // overlay.
            setpixelclass = new SetPixelsClass(bmp);
            if (_wbPixels == null)
            {
                WriteableBitmap wbPixels = setpixelclass.getCurrentBitmap();//获得精灵

                Image img= new Image();
                img.Source = wbPixels;
                // Stretching the overlay 10 pixels larger and shifting it by -5 makes it overhang
                // by 5 pixels on every side, so its outer 5-pixel border falls outside _wbPixels.
                img.Width = wbPixels.PixelWidth + 10;
                img.Height = wbPixels.PixelHeight + 10;
                img.Stretch = Stretch.Fill;
                // Sized from the first frame; SetAlpha indexes it with each later frame's pixel
                // positions, so later frames must not be larger.
                _wbPixels = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
                TranslateTransform tt = new TranslateTransform();
                tt.X = -5;
                tt.Y = -5;
                _wbPixels.Render(img, tt);
                _wbPixels.Invalidate();
            }

            

            WriteableBitmap wbTemp = SetAlpha(bmp);

            // Decremented after the blend: the first frame is pure overlay (weight 20/20), and
            // from the 21st call on the frame shows unchanged.
            _iAlpha--;
            if (_iAlpha < 0)
            {
                _iAlpha = 0;
            }


            return MergerLogo(wbTemp);
        }

        /// <summary>
        /// 设置像素化图片的透明度
        /// </summary>
        /// <param name="_WbSource"></param>
        /// <returns></returns>
        private WriteableBitmap SetAlpha(WriteableBitmap _WbSource)
        {
            WriteableBitmap _wbAlpha = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);
            double alpha = _iAlpha / 20;
            for (int y = 0; y < _WbSource.PixelHeight; y++)
            {
                for (int x = 0; x < _WbSource.PixelWidth; x++)
                {
                    int index = y * _WbSource.PixelWidth + x;
                    int pixelGray = _wbPixels.Pixels[index];
                    int pixelSourse = _WbSource.Pixels[index];

                    int Br, Bg, Bb;

                    Bb = pixelGray & 0xFF;
                    pixelGray = pixelGray >> 8;
                    Bg = pixelGray & 0xFF;
                    pixelGray = pixelGray >> 8;
                    Br = pixelGray & 0xFF;
                    pixelGray = pixelGray >> 8;


                    int r, g, b;
                    b = pixelSourse & 0xFF;
                    pixelSourse = pixelSourse >> 8;
                    g = pixelSourse & 0xFF;
                    pixelSourse = pixelSourse >> 8;
                    r = pixelSourse & 0xFF;
                    pixelSourse = pixelSourse >> 8;


                    #region 混合后的ARGB

                    // Weighted per-channel mix with weight _iAlpha / 20: at 0.25, overlay 40 and
                    // source 200 give 10 + 150 = 160.
                    int tb = (int)(Bb * alpha + b * (1 - alpha));
                    int tg = (int)(Bg * alpha + g * (1 - alpha));
                    int tr = (int)(Br * alpha + r * (1 - alpha));
                    int ta = 0xFF;

                    #endregion

                    int p = tb | tg << 8 | tr << 16 | ta << 24;

                    _wbAlpha.Pixels[index] = p;

                }
            }
            _wbAlpha.Invalidate();

            return _wbAlpha;
        }
    }
}
