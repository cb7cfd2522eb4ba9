// Replacement of the few WriteableBitmapEx extension methods that GifEffect calls
// (RotateFree, Invert, Clone), written for this project; it is not the library's code.

using System;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Extension methods on WriteableBitmap. Each returns a new bitmap and leaves the source alone.
    /// </summary>
    public static class WriteableBitmapExtensions
    {
        /// <summary>
        /// Rotates the picture clockwise by angle degrees about its centre, sampling the nearest
        /// source pixel. With crop the result keeps the source size, otherwise it is the size of
        /// the rotated bounding box. Pixels from outside the source are transparent.
        /// </summary>
        public static WriteableBitmap RotateFree(this WriteableBitmap bmp, double angle, bool crop)
        {
            int w = bmp.PixelWidth;
            int h = bmp.PixelHeight;
            double rad = angle * Math.PI / 180.0;
            // Rounding keeps multiples of 90 degrees exact, so pixels land on whole positions.
            double cos = Math.Round(Math.Cos(rad), 12);
            double sin = Math.Round(Math.Sin(rad), 12);

            int tw = w;
            int th = h;
            if (!crop)
            {
                tw = (int)Math.Ceiling(Math.Abs(w * cos) + Math.Abs(h * sin) - 1e-9);
                th = (int)Math.Ceiling(Math.Abs(w * sin) + Math.Abs(h * cos) - 1e-9);
            }

            WriteableBitmap result = new WriteableBitmap(tw, th);
            int[] src = bmp.Pixels;
            int[] dst = result.Pixels;
            for (int ty = 0; ty < th; ty++)
            {
                // Work from pixel centres, relative to the centre of the target.
                double dy = ty + 0.5 - th / 2.0;
                for (int tx = 0; tx < tw; tx++)
                {
                    double dx = tx + 0.5 - tw / 2.0;
                    // Inverse of a clockwise turn (y points down): turn the target point back.
                    int sx = (int)Math.Floor(dx * cos + dy * sin + w / 2.0);
                    int sy = (int)Math.Floor(dy * cos - dx * sin + h / 2.0);
                    if (sx >= 0 && sx < w && sy >= 0 && sy < h)
                    {
                        dst[ty * tw + tx] = src[sy * w + sx];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Inverts R, G and B of every pixel and keeps alpha. As the pixels are premultiplied,
        /// the inverted channel is alpha - c.
        /// </summary>
        public static WriteableBitmap Invert(this WriteableBitmap bmp)
        {
            WriteableBitmap result = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            int[] src = bmp.Pixels;
            int[] dst = result.Pixels;
            for (int i = 0; i < src.Length; i++)
            {
                int p = src[i];
                int a = (p >> 24) & 0xFF;
                int r = Math.Max(0, a - ((p >> 16) & 0xFF));
                int g = Math.Max(0, a - ((p >> 8) & 0xFF));
                int b = Math.Max(0, a - (p & 0xFF));
                dst[i] = (a << 24) | (r << 16) | (g << 8) | b;
            }
            return result;
        }

        /// <summary>
        /// A new bitmap of the same size with a copy of the pixels.
        /// </summary>
        public static WriteableBitmap Clone(this WriteableBitmap bmp)
        {
            WriteableBitmap result = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            Array.Copy(bmp.Pixels, result.Pixels, bmp.Pixels.Length);
            return result;
        }
    }
}
