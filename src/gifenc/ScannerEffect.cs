using System;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// A light bar a tenth of the height high sweeps down the picture, one bar a frame, and starts
    /// again at the top.
    /// </summary>
    public class ScannerEffect : BaseEffect
    {
        private WriteableBitmap _wbScanner;
        private int _iTop = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            int barHeight = Math.Max(1, bmp.PixelHeight / 10);
            getScannerBitmap(bmp, barHeight);
            _iTop += barHeight;
            if (_iTop >= bmp.PixelHeight)
            {
                _iTop = 0;
            }
            return MergerLogo(_wbScanner);
        }

        private void getScannerBitmap(WriteableBitmap bmp, int barHeight)
        {
            int width = bmp.PixelWidth;
            int height = bmp.PixelHeight;
            _wbScanner = new WriteableBitmap(width, height);
            int[] src = bmp.Pixels;
            int[] dst = _wbScanner.Pixels;
            Array.Copy(src, dst, width * height);
            int bottom = Math.Min(height, _iTop + barHeight);
            for (int y = _iTop; y < bottom; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * width + x;
                    dst[index] = Lighten(src[index]);
                }
            }
            _wbScanner.Invalidate();
        }

        /// <summary>
        /// Moves each channel halfway towards alpha, which keeps a premultiplied pixel valid.
        /// </summary>
        internal static int Lighten(int pixel)
        {
            int a = (pixel >> 24) & 0xFF;
            int r = (pixel >> 16) & 0xFF;
            int g = (pixel >> 8) & 0xFF;
            int b = pixel & 0xFF;
            r += (a - r) / 2;
            g += (a - g) / 2;
            b += (a - b) / 2;
            return (a << 24) | (r << 16) | (g << 8) | b;
        }
    }
}
