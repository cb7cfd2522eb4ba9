using System;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// Shifts each row sideways, with wrap-round, by a sine of its y; the phase moves on by a
    /// tenth of a turn every frame.
    /// </summary>
    public class WaveEffect : BaseEffect
    {
        private WriteableBitmap _wbWave;
        private double _dPhase = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            getWaveBitmap(bmp);
            _dPhase += 2 * Math.PI / 10;
            return MergerLogo(_wbWave);
        }

        private void getWaveBitmap(WriteableBitmap bmp)
        {
            int width = bmp.PixelWidth;
            int height = bmp.PixelHeight;
            _wbWave = new WriteableBitmap(width, height);
            int amplitude = Math.Max(1, width / 20);
            int wavelength = Math.Max(1, height / 2);
            int[] src = bmp.Pixels;
            int[] dst = _wbWave.Pixels;
            for (int y = 0; y < height; y++)
            {
                int shift = (int)Math.Round(amplitude * Math.Sin(2 * Math.PI * y / wavelength + _dPhase));
                // Normalise to 0..width-1 so negative shifts wrap round as well.
                shift = ((shift % width) + width) % width;
                int row = y * width;
                for (int x = 0; x < width; x++)
                {
                    int tx = x + shift;
                    if (tx >= width)
                    {
                        tx -= width;
                    }
                    dst[row + tx] = src[row + x];
                }
            }
            _wbWave.Invalidate();
        }
    }
}
