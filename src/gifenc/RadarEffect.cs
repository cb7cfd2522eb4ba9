using System;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// Darkens the picture but for a radar beam from the centre that turns 36 degrees clockwise a
    /// frame: the 36-degree sector just behind the beam stays bright, then it fades to a quarter.
    /// </summary>
    public class RadarEffect : BaseEffect
    {
        private WriteableBitmap _wbRadar;
        private double _dBeam = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            getRadarBitmap(bmp);
            _dBeam = (_dBeam + 36) % 360;
            return MergerLogo(_wbRadar);
        }

        private void getRadarBitmap(WriteableBitmap bmp)
        {
            int width = bmp.PixelWidth;
            int height = bmp.PixelHeight;
            _wbRadar = new WriteableBitmap(width, height);
            int[] src = bmp.Pixels;
            int[] dst = _wbRadar.Pixels;
            double cx = width / 2d;
            double cy = height / 2d;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // y grows downwards, so a growing angle turns clockwise on screen.
                    double angle = Math.Atan2(y - cy, x - cx) * 180 / Math.PI;
                    if (angle < 0)
                    {
                        angle += 360;
                    }
                    double behind = (_dBeam - angle) % 360;
                    if (behind < 0)
                    {
                        behind += 360;
                    }
                    int index = y * width + x;
                    dst[index] = Scale(src[index], Factor(behind));
                }
            }
            _wbRadar.Invalidate();
        }

        private static double Factor(double behind)
        {
            if (behind < 36)
            {
                return 1d;
            }
            if (behind < 90)
            {
                return 1d - 0.75 * (behind - 36) / 54;
            }
            return 0.25;
        }

        private static int Scale(int pixel, double factor)
        {
            int a = (pixel >> 24) & 0xFF;
            int r = (int)(((pixel >> 16) & 0xFF) * factor);
            int g = (int)(((pixel >> 8) & 0xFF) * factor);
            int b = (int)((pixel & 0xFF) * factor);
            return (a << 24) | (r << 16) | (g << 8) | b;
        }
    }
}
