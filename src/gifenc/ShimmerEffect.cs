/*
 * Lights a diagonal band of the picture in each frame. Pixels whose x + y lies in [_iStart,
 * _iStart + bandWidth) are brightened with ScannerEffect.Lighten, and the rest are copied
 * unchanged. The band then moves on by bandWidth until it passes the far corner and starts again
 * at 0.
 */
using System;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// A diagonal band of light (the pixels whose x + y falls in it) sweeps across the picture, a
    /// tenth of the width a frame.
    /// </summary>
    public class ShimmerEffect : BaseEffect
    {
        private WriteableBitmap _wbShimmer;
        private int _iStart = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // The floor of 1 keeps the band moving on a picture under 10 pixels wide.
            int bandWidth = Math.Max(1, bmp.PixelWidth / 10);
            getShimmerBitmap(bmp, bandWidth);
            _iStart += bandWidth;
            // x + y runs from 0 to width + height - 2. On a 100 x 50 picture with a band of 10,
            // starts 0, 10, ..., 150 are drawn; the one at 150 lights nothing, and then _iStart
            // wraps to 0.
            if (_iStart > bmp.PixelWidth + bmp.PixelHeight)
            {
                _iStart = 0;
            }
            return MergerLogo(_wbShimmer);
        }

        private void getShimmerBitmap(WriteableBitmap bmp, int bandWidth)
        {
            int width = bmp.PixelWidth;
            int height = bmp.PixelHeight;
            _wbShimmer = new WriteableBitmap(width, height);
            int[] src = bmp.Pixels;
            int[] dst = _wbShimmer.Pixels;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * width + x;
                    int d = x + y;
                    dst[index] = (d >= _iStart && d < _iStart + bandWidth) ? ScannerEffect.Lighten(src[index]) : src[index];
                }
            }
            _wbShimmer.Invalidate();
        }
    }
}
