/*
 * Produces a pixelated copy of a bitmap. The constructor draws the input into a private bitmap,
 * and each getCurrentBitmap call runs Mosaic over that copy into a newly allocated output. Mosaic
 * fills square blocks 11 pixels wide with one colour each, taken from GetColor's weighted average
 * of the block.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;

namespace gifenc
{
    public class SetPixelsClass
    {
        /// <summary>
        /// Output of the latest Mosaic run; null until a run gets past the size check.
        /// </summary>
        private WriteableBitmap _Wbpixel;
        private int _PixelValue = 5;
        private WriteableBitmap _wbSource;

        public SetPixelsClass(WriteableBitmap bmp)
        {
            // Drawing bmp through an Image element into a new bitmap of the same size means Mosaic
            // reads this copy, not bmp.
            Image uiCopy = new Image();
            uiCopy.Source = bmp;
            uiCopy.Width = bmp.PixelWidth;
            uiCopy.Height = bmp.PixelHeight;

            _wbSource = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);

            _wbSource.Render(uiCopy, null);
            _wbSource.Invalidate();
        }
        public WriteableBitmap getCurrentBitmap()
        {
            if (_wbSource != null) {
                Mosaic(1, _PixelValue, _wbSource);
            }
            return _Wbpixel;
        }

        private void Mosaic(int nType, int nVal, WriteableBitmap bmp) {
            // A bitmap narrower or shorter than nVal leaves _Wbpixel untouched, so with the
            // default of 5 the first call returns null.
            if (nVal > bmp.PixelWidth || nVal > bmp.PixelHeight)
            {
                return;
            }

            _Wbpixel = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);

            int color;

            // The kernel is all ones with a 2 at the centre: for nVal 5 that is 11 by 11 cells
            // summing to 122, so the centre pixel counts twice.
            int size = 2 * nVal + 1;
            int[] matrix = new int[size * size];

            for (int x = 0; x < size; x += 1)
                for (int y = 0; y < size; y += 1)
                {
                    matrix[x * size + y] = 1;
                }
            matrix[((size - 1) / 2) * size + (size - 1) / 2] = 2;

            // Centres advance by the full kernel width, so the painted squares around each centre
            // tile the image without overlapping; they go on while a square still starts inside the
            // bitmap, so the last columns and rows are painted too.
            for (int i = 0; i - nVal < bmp.PixelWidth; i += size)
            {
                for (int j = 0; j - nVal < bmp.PixelHeight; j += size)
                {
                    if (nType == 0)
                    {
                        color = GetPixel(i, j, bmp);
                    }
                    else
                    {
                        color = GetColor(i, j, matrix, size, bmp);
                    }
                    // For a width of 20, centres fall at 0, 11 and 22, and their squares, clipped
                    // to the bitmap, cover columns 0-5, 6-16 and 17-19.
                    for (int x = Math.Max(i - nVal, 0); x <= (i + nVal) && x < bmp.PixelWidth; x++)
                    {
                        for (int y = Math.Max(j - nVal, 0); y <= (j + nVal) && y < bmp.PixelHeight; y++)
                        {
                            SetPixel(x, y, color, bmp);
                        }
                    }
                }
            }
            _Wbpixel.Invalidate();
        }


        private int GetColor(int x, int y, int[] Matrix, int nSize, WriteableBitmap bmp)
        {
            int R, G, B, color;
            int Div = 0;

            R = G = B = 0;

            int currentValue;
            int nMiddle = (nSize - 1) / 2;

            for (int j = 0; j < nSize; j++)
            {
                for (int i = 0; i < nSize; i++)
                {
                    currentValue = Matrix[j * nSize + i];
                    if (currentValue != 0)
                    {
                        Div += currentValue;

                        // Cells outside the image read the nearest border pixel, so edge blocks
                        // still divide by the full 122.
                        color = GetPixel(x - nMiddle + j, y - nMiddle + i, bmp);

                        int b = color & 0xff;
                        color >>= 8;
                        int g = color & 0xff;
                        color >>= 8;
                        int r = color & 0xff;
                        color >>= 8;

                        // Red goes into B and blue into R, but the packing below puts R in the low
                        // byte and B in bits 16-23, so each channel returns to its original place.
                        B += currentValue * r;
                        G += currentValue * g;
                        R += currentValue * b;
                    }
                }
            }

            if (Div != 0)
            {
                B /= Div;
                G /= Div;
                R /= Div;
            }

            if (B < 0) { B = 0; }
            if (B > 255) { B = 255; }
            if (G < 0) { G = 0; }
            if (G > 255) { G = 255; }
            if (R < 0) { R = 0; }
            if (R > 255) { R = 255; }

            // The alpha byte is forced to 255, so the output is fully opaque whatever the input
            // alpha.
            color = R | (G << 8) | (B << 16) | (0xff << 24);

            return color;
        }

        private void SetPixel(int i, int j, int color, WriteableBitmap bmp)
        {
            // Row-major index; the output has the same width as bmp.
            _Wbpixel.Pixels[j * bmp.PixelWidth + i] = color;
        }

        private int GetPixel(int i, int j, WriteableBitmap bmp)
        {
            int x;
            int y;
            // Out-of-range coordinates clamp to the nearest edge: (-3, 25) in a 20 by 20 bitmap
            // reads (0, 19).
            if (i >= 0 && i < bmp.PixelWidth)
            {
                x = i;
            }
            else if (i >= bmp.PixelWidth)
            {
                x = bmp.PixelWidth - 1;
            }
            else
            {
                x = 0;
            }
            if (j >= 0 && j < bmp.PixelHeight)
            {
                y = j;
            }
            else if (j >= bmp.PixelHeight)
            {
                y = bmp.PixelHeight - 1;
            }
            else
            {
                y = 0;
            }
            int color = bmp.Pixels[y * bmp.PixelWidth + x];
            return color;
        }

    }

}
