/*
 * Produces a colour-flash animation from one still image. The constructor copies the image once,
 * and each getCurrentBitmap call returns a fresh copy with a large value added to one colour
 * channel, cycling red, green, blue. Brightness writes pixels through SetPixel into _wbColor,
 * which getCurrentBitmap then returns, so the returned bitmap is a new object on each call.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class SetColorClasscs
    {
        public SetColorClasscs(WriteableBitmap bmp)
        {
            Image img = new Image();
            img.Source = bmp;
            img.Width = bmp.PixelWidth;
            img.Height = bmp.PixelHeight;
            _wbSource = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            _wbSource.Render(img, null);
            _wbSource.Invalidate();
        }
        public WriteableBitmap getCurrentBitmap()
        {
            if (_wbSource != null)
            {
                if (_iColorType == 0)
                    Brightness(_iColor, 0, 0, _wbSource);
                else if (_iColorType == 1)
                    Brightness(0, _iColor, 0, _wbSource);
                else if (_iColorType == 2)
                    Brightness(0, 0, _iColor, _wbSource);
                // Each channel gets two frames, at +180 then +190. The bump to 200 passes 190,
                // resets the value to 180 and advances the channel, so the sequence is R+180,
                // R+190, G+180, G+190, B+180, B+190, then red again.
                _iColor = _iColor + 10;
                if (_iColor > 190 && _iColorType == 0)
                {
                    _iColor = 180;
                    _iColorType = 1;
                }
                else if (_iColor > 190 && _iColorType == 1)
                {
                    _iColor = 180;
                    _iColorType = 2;
                }
                else if (_iColor > 190 && _iColorType == 2)
                {
                    _iColor = 180;
                    _iColorType = 0;
                }
            }
            return _wbColor;
        }

        /// <param name="r">Flush color r</param>
        /// <param name="g">Flush color g</param>
        /// <param name="b">Flush color b</param>
        /// <param name="bmp">Source BitmapData</param>
        private void Brightness(int r, int g, int b, WriteableBitmap bmp)
        {
            _wbColor = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            // Pixels holds one int per pixel laid out as A, R, G, B from high byte to low. Each
            // channel is unpacked, shifted by its offset, clamped to 0..255 and repacked with
            // alpha unchanged, so R 100 plus 180 gives 255.
            int temp, pixR, pixG, pixB;
            for (int i = 0; i < bmp.PixelWidth; i++)
            {
                for (int j = 0; j < bmp.PixelHeight; j++)
                {
                    temp = GetPixel(i, j, bmp);
                    pixB = temp & 0x000000FF;
                    temp >>= 8;
                    pixG = temp & 0x000000FF;
                    temp >>= 8;
                    pixR = temp & 0x000000FF;
                    temp >>= 8;
                    int A = temp;

                    pixR = pixR + r;
                    pixG = pixG + g;
                    pixB = pixB + b;

                    if (pixR < 0) pixR = 0;
                    if (pixR > 255) pixR = 255;
                    if (pixG < 0) pixG = 0;
                    if (pixG > 255) pixG = 255;
                    if (pixB < 0) pixB = 0;
                    if (pixB > 255) pixB = 255;

                    temp = pixB | (pixG << 8) | (pixR << 16) | (A << 24);
                    SetPixel(i, j, temp, bmp);
                }
            }
        }

        /// <param name="i">col X</param>
        /// <param name="j">row Y</param>
        /// <param name="color">set Color</param>
        /// <param name="bmp">BitmapData</param>
        private void SetPixel(int i, int j, int color, WriteableBitmap bmp)
        {
            // Writes into _wbColor, not into bmp, using bmp's width as the row stride. This is
            // valid because Brightness creates _wbColor with bmp's size.
            _wbColor.Pixels[j * bmp.PixelWidth + i] = color;
        }
        /// <param name="i">col x</param>
        /// <param name="j">row y</param>
        /// <param name="bmp">BitmapData</param>
        private int GetPixel(int i, int j, WriteableBitmap bmp)
        {
            int x;
            // Out-of-range coordinates are clamped to the nearest edge pixel, for example i = -3
            // reads column 0 and i = width reads the last column. Brightness's loops stay in
            // range.
            if ((i >= 0) && (i < bmp.PixelWidth))
                x = i;
            else if (i >= bmp.PixelWidth)
                x = bmp.PixelWidth - 1;
            else
                x = 0;

            int y;
            if ((j >= 0) && (j < bmp.PixelHeight))
                y = j;
            else if (j >= bmp.PixelHeight)
                y = bmp.PixelHeight - 1;
            else
                y = 0;

            int color = bmp.Pixels[y * bmp.PixelWidth + x];

            return color;
        }

        private WriteableBitmap _wbColor;
        private WriteableBitmap _wbSource;
        private int _iColorType;
        private int _iColor = 180;
    }
}
