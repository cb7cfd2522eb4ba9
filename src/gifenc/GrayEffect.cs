/*
 * Fades each frame from grayscale back to its own colours. ProcessFrame first builds a grayscale
 * copy in _wbGray. SetAlpha then blends that copy with the frame, using a weight that falls from 1
 * to 0 over successive calls, and the blend goes to MergerLogo. SetAlpha reads _wbGray, so
 * SetBitmapGray must run first for the same frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// 实现动画的逐帧灰度变化
    /// </summary>
    public class GrayEffect:BaseEffect
    {
        /// <summary>
        /// 保存灰度图片的数据
        /// </summary>
        WriteableBitmap _wbGray;
        /// <summary>
        /// 图层显示的的透明度
        /// </summary>
        double _iAlpha = 10;
        /// <summary>
        /// 核心函数
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            //保存一下灰度图片
            SetBitmapGray(bmp);
            
            // Divides _iAlpha by 10 to get the weight; _iAlpha starts at 10 and drops by one per
            // frame, stopping at 0.
            WriteableBitmap wbTemp = SetAlpha(bmp);

            // Decremented after blending, so the first frame uses weight 1.0 (fully gray), and the
            // eleventh and later frames use weight 0, the untouched colours.
            _iAlpha--;
            if (_iAlpha < 0)
            {
                _iAlpha = 0;
            }

            return MergerLogo(wbTemp);
        }
        #region 图片处理函数
        /// <summary>
        /// 获得一张灰度图片
        /// </summary>
        /// <param name="_WbSource"></param>
        /// <returns></returns>
        private WriteableBitmap SetBitmapGray(WriteableBitmap _WbSource)
        {
            _wbGray = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);
            for (int y = 0; y < _WbSource.PixelHeight; y++)
            {
                for (int x = 0; x < _WbSource.PixelWidth; x++)
                {
                    int pixel = _WbSource.Pixels[y * _WbSource.PixelWidth + x];
                    // On a little-endian machine the bytes come out as B, G, R, A, so RGB[2] is
                    // red, and RGB[3], the alpha, is left as it was.
                    byte[] RGB = BitConverter.GetBytes(pixel);
                    // Weighted luminance: R 200, G 100, B 50 gives 60 + 59 + 5.5 = 124.5,
                    // truncated to 124.
                    byte Map = (byte)(0.3 * RGB[2] + 0.59 * RGB[1] + 0.11 * RGB[0]);
                    RGB[0] = Map;
                    RGB[1] = Map;
                    RGB[2] = Map;
                    _wbGray.Pixels[y * _WbSource.PixelWidth + x] = BitConverter.ToInt32(RGB, 0);
                }
            }
            _wbGray.Invalidate();
            return _wbGray;
        }
        /// <summary>
        /// 设置灰度图片的透明度
        /// </summary>
        /// <param name="_WbSource"></param>
        /// <returns></returns>
        private WriteableBitmap SetAlpha(WriteableBitmap _WbSource)
        {
            WriteableBitmap _wbAlpha = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);
            // _iAlpha is a double, so this is a fractional weight, such as 0.7 on the fourth call.
            double alpha = _iAlpha / 10;
            for (int y = 0; y < _WbSource.PixelHeight; y++)
            {
                for (int x = 0; x < _WbSource.PixelWidth; x++)
                {
                    int index = y * _WbSource.PixelWidth + x;
                    int pixelGray = _wbGray.Pixels[index];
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

                    // Linear mix per channel: gray 124 and source red 200 at weight 0.5 give 62 +
                    // 100 = 162.
                    int tb = (int)(Bb * alpha + b * (1 - alpha));
                    int tg = (int)(Bg * alpha + g * (1 - alpha));
                    int tr = (int)(Br * alpha + r * (1 - alpha));
                    // Output alpha is forced opaque, whatever the source alpha was.
                    int ta = 0xFF;

                    #endregion

                    int p = tb | tg << 8 | tr << 16 | ta << 24;

                    _wbAlpha.Pixels[index] =  p;

                }
            }
            _wbAlpha.Invalidate();

            return _wbAlpha;
        }
        #endregion
       
    }
}
