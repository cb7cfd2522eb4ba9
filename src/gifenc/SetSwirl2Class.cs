/*
 * Produces a twirl animation from one bitmap, which the constructor copies. Each getCurrentBitmap
 * call twirls that copy by the current angle into a new bitmap. The angle goes 360, 324 and so on
 * down to 0 in steps of 36, then rises by 36 on every later call. Twirl first copies the pixels
 * into tempBitmap, reads only from that copy and writes its results to _wbTwirl.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class SetSwirl2Class
    {
        private WriteableBitmap _wbTwirl;
        private WriteableBitmap tempBitmap;
        private WriteableBitmap _wbSource;
        private int _iangel = 360;
        private bool _bLeft = true;

        public SetSwirl2Class(WriteableBitmap bmp)
        {
            Image image = new Image();
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbSource = new WriteableBitmap(bmp.PixelWidth,bmp.PixelHeight);
            _wbSource.Render(image,null);
            _wbSource.Invalidate();
        }
        
        public WriteableBitmap getCurrentBitmap()
        {

            if (_wbSource != null)
            {
                Twirl(_iangel, _wbSource);
                if (_bLeft && _iangel != 0)
                {
                    _iangel -= 36;

                }
                else
                {
                    _bLeft = false;
                    _iangel += 36;
                }
            }

            // Null until the first Twirl call.
            return _wbTwirl;
        }

        /// <summary>
        /// bitto is replaced with a new bitmap on every call.
        /// </summary>
        private void CopyPixel(WriteableBitmap bitsource, ref WriteableBitmap bitto)
        {
            int height, width;
            height = bitsource.PixelHeight;
            width = bitsource.PixelWidth;
            bitto = new WriteableBitmap(width, height);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    bitto.Pixels[i * width + j] = bitsource.Pixels[i * width + j];
                }
            }
        }

        public void Twirl(int nVal, WriteableBitmap bmp)
        {
            _wbTwirl = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            
            CopyPixel(bmp, ref tempBitmap);

            int nPixel;
            int nX0, nY0;
            nX0 = bmp.PixelWidth / 2;
            nY0 = bmp.PixelHeight / 2;
            // nR is the distance from the center to a corner, and rNR scales distances so that a
            // corner turns by nVal degrees. For a 200x100 image nR is about 111.8, so at nVal 360
            // a corner pixel turns a full circle, a pixel halfway out turns 180 degrees and the
            // center does not move.
            double nR = Math.Sqrt(nX0 * nX0 + nY0 * nY0);
            double rNR = nVal / nR;

            double r, rX, rY, rXX, rYY, rYX, rAlpha;
            int nNewX, nNewY,i,j;
            double nSin, nCos;
            double dDegPI = Math.PI / 180;
            for (j = 0; j < bmp.PixelWidth; j++)
            {
                for (i = 0; i < bmp.PixelHeight; i++)
                {

                    rX = j - nX0;
                    rY = i - nY0;

                    r = Math.Sqrt(rX * rX + rY * rY) * rNR;
                    rAlpha = dDegPI * r;

                    // nSin holds the cosine and nCos the sine, so the next two lines are a plain
                    // rotation of the offset by rAlpha.
                    nSin = Math.Cos(rAlpha);
                    nCos = Math.Sin(rAlpha);

                    rXX = (rX * nSin - rY * nCos);
                    rYX = (rX * nCos + rY * nSin);

                    nNewX = (int)(rXX + nX0);
                    nNewY = (int)(rYX + nY0);

                    // Source points that land outside the bitmap become -1, which has all bits set
                    // and is opaque white.
                    if (nNewX >= 0 && nNewX < bmp.PixelWidth && nNewY >= 0 && nNewY < bmp.PixelHeight)
                        nPixel = GetPixel2(nNewX, nNewY, bmp);
                    else
                        nPixel = -1;
                    SetPixel(j, i, nPixel, bmp);
                }
            }
        }

        /// <summary>
        /// i is the column and j the row.
        /// </summary>
        private void SetPixel(int i, int j, int color, WriteableBitmap bmp)
        {
            _wbTwirl.Pixels[j * bmp.PixelWidth + i] = color;
        }

        /// <summary>
        /// Clamps coordinates to the nearest edge before reading from tempBitmap, so Twirl must
        /// have filled tempBitmap first.
        /// </summary>
        public int GetPixel2(int i, int j, WriteableBitmap bmp)
        {
            int i1;

            if (i >= 0 && i < bmp.PixelWidth)
                i1 = i;
            else
                if (i >= bmp.PixelWidth)
                i1 = bmp.PixelWidth - 1;
            else
                i1 = 0;
            int j1;

            if (j >= 0 && j < bmp.PixelHeight)
                j1 = j;
            else
                if (j >= bmp.PixelHeight)
                j1 = bmp.PixelHeight - 1;
            else
                j1 = 0;

            int color = tempBitmap.Pixels[j1 * bmp.PixelWidth + i1];
            return color;
        }

    }
}
