// Replacement of the Viscomsoft.Silverlight.ImageEffect ImageEffects members that GifEffect
// calls (constructor, SetChoose, Hue, GetSource), written for this project; it is not the
// library's code.

using System;
using System.Windows.Media.Imaging;

namespace Viscomsoft.Silverlight.ImageEffect
{
    /// <summary>
    /// Applies effects to a working copy of a bitmap; the caller's bitmap is never changed.
    /// </summary>
    public class ImageEffects
    {
        WriteableBitmap _source;
        int _chooseX;
        int _chooseY;

        /// <summary>
        /// Starts with a copy of bmp as the working picture.
        /// </summary>
        public ImageEffects(WriteableBitmap bmp)
        {
            _source = Copy(bmp);
        }

        /// <summary>
        /// Chooses a fresh copy of bmp as the working picture and keeps the chosen point x, y.
        /// </summary>
        public void SetChoose(WriteableBitmap bmp, int x, int y)
        {
            _source = Copy(bmp);
            _chooseX = x;
            _chooseY = y;
        }

        /// <summary>
        /// Turns every pixel's hue by h/255 of a full turn and scales saturation and lightness by
        /// s/127 and l/127, in HSL on the un-premultiplied colour. Alpha is kept.
        /// </summary>
        public void Hue(int h, int s, int l)
        {
            int[] pixels = _source.Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                int p = pixels[i];
                int a = (p >> 24) & 0xFF;
                if (a == 0)
                {
                    pixels[i] = 0;
                    continue;
                }

                double r = Math.Min(1.0, ((p >> 16) & 0xFF) / (double)a);
                double g = Math.Min(1.0, ((p >> 8) & 0xFF) / (double)a);
                double b = Math.Min(1.0, (p & 0xFF) / (double)a);

                double hue, sat, light;
                ToHsl(r, g, b, out hue, out sat, out light);
                hue = hue + h / 255.0;
                hue -= Math.Floor(hue);
                sat = Math.Clamp(sat * s / 127.0, 0.0, 1.0);
                light = Math.Clamp(light * l / 127.0, 0.0, 1.0);
                FromHsl(hue, sat, light, out r, out g, out b);

                pixels[i] = (a << 24) | (Premultiply(r, a) << 16) | (Premultiply(g, a) << 8) | Premultiply(b, a);
            }
        }

        /// <summary>
        /// The working picture.
        /// </summary>
        public WriteableBitmap GetSource()
        {
            return _source;
        }

        static WriteableBitmap Copy(WriteableBitmap bmp)
        {
            WriteableBitmap copy = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            Array.Copy(bmp.Pixels, copy.Pixels, bmp.Pixels.Length);
            return copy;
        }

        static int Premultiply(double c, int a)
        {
            return Math.Clamp((int)Math.Round(c * a), 0, a);
        }

        /// <summary>
        /// RGB in 0..1 to hue (0..1 of a turn), saturation and lightness.
        /// </summary>
        static void ToHsl(double r, double g, double b, out double h, out double s, out double l)
        {
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double d = max - min;
            l = (max + min) / 2.0;
            h = 0;
            s = 0;
            if (d <= 0)
            {
                return;
            }
            s = d / (1.0 - Math.Abs(2.0 * l - 1.0));
            if (max == r)
            {
                h = (g - b) / d;
            }
            else if (max == g)
            {
                h = (b - r) / d + 2.0;
            }
            else
            {
                h = (r - g) / d + 4.0;
            }
            h /= 6.0;
            h -= Math.Floor(h);
        }

        /// <summary>
        /// Hue (0..1 of a turn), saturation and lightness to RGB in 0..1.
        /// </summary>
        static void FromHsl(double h, double s, double l, out double r, out double g, out double b)
        {
            double c = (1.0 - Math.Abs(2.0 * l - 1.0)) * s;
            double m = l - c / 2.0;
            r = Channel(h, c) + m;
            g = Channel(h - 1.0 / 3.0, c) + m;
            b = Channel(h + 1.0 / 3.0, c) + m;
        }

        /// <summary>
        /// Chroma part of one channel; t is the hue shifted so that the channel peaks at t = 0.
        /// </summary>
        static double Channel(double t, double c)
        {
            t -= Math.Floor(t);
            double k = Math.Abs(t * 6.0 - 3.0);
            return c * Math.Clamp(k - 1.0, 0.0, 1.0);
        }
    }
}
