/*
 * Fades each frame from an emboss to the plain image. Every call first builds an emboss of the
 * frame into _wbEmboss, then SetAlpha blends it over the frame into a new bitmap; this order
 * matters because SetAlpha reads _wbEmboss. The blend weight starts at 1 and drops by 0.1 per
 * call. The first frame is pure emboss, and from the eleventh on the output is the plain frame.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Viscomsoft.Silverlight.ImageEffect;

namespace gifenc
{
   public class StoneEffect : BaseEffect
    {
        double _iAlpha = 10;
        WriteableBitmap _wbEmboss;
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            SetBitmapGray(bmp);
            WriteableBitmap effectBmp = SetAlpha(bmp);
            // The value is decremented after use and held at 0, so the blend weight never goes
            // negative.
            _iAlpha--;
            if (_iAlpha < 0)
            {
                _iAlpha = 0;
            }
            return MergerLogo(effectBmp);
        }


        private void SetBitmapGray(WriteableBitmap _WbSource)
        {
            // A new emboss bitmap is allocated on each call, sized to that frame.
            _wbEmboss = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);
            for (int h = 0; h < _WbSource.PixelHeight; h++)
            {
                // The loop stops one short of the width because each pixel reads its right
                // neighbour, so the last column is never written and keeps the new bitmap's
                // initial value.
                for (int w = 0; w < _WbSource.PixelWidth - 1; w++)
                {
                    int pixel = h * _WbSource.PixelWidth + w;
                    int pixel_next_right = h * _WbSource.PixelWidth + (w + 1);


                    int pp = _WbSource.Pixels[pixel];
                    int pp_next_right = _WbSource.Pixels[pixel_next_right];


                    int Bp = pp & 255;
                    pp = pp >> 8;
                    int Gp = pp & 255;
                    pp = pp >> 8;
                    int Rp = pp & 255;
                    pp = pp >> 8;


                    int B_next_right = pp_next_right & 255;
                    pp_next_right = pp_next_right >> 8;
                    int G_next_right = pp_next_right & 255;
                    pp_next_right = pp_next_right >> 8;
                    int R_next_right = pp_next_right & 255;
                    pp_next_right = pp_next_right >> 8;


                    // Each channel is 128 plus the pixel minus its right neighbour, clamped to
                    // 0..255: red 100 next to 60 gives 168, and 60 next to 100 gives 88.
                    int R = (128 - R_next_right + Rp);
                    int G = (128 - G_next_right + Gp);
                    int B = (128 - B_next_right + Bp);
                    if (R >= 255)
                    { R = 255; }
                    if (R < 0) { R = 0; }
                    if (G >= 255)
                    { G = 255; }
                    if (G < 0) { G = 0; }
                    if (B >= 255)
                    { B = 255; }
                    if (B < 0) { B = 0; }
                    int result = B | (G << 8) | (R << 16) | (255 << 24);
                    _wbEmboss.Pixels[pixel] = result;
                }
            }

            _wbEmboss.Invalidate();
        }


        private WriteableBitmap SetAlpha(WriteableBitmap _WbSource)
        {
            WriteableBitmap _wbMotion = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);
            // _iAlpha is a double, so this divides without truncation and 8 gives 0.8.
            double alpha = _iAlpha / 10;
            for (int h = 0; h < _WbSource.PixelHeight; h++)
            {
                for (int w = 0; w < _WbSource.PixelWidth; w++)
                {
                    int pixel = h * _WbSource.PixelWidth + w;

                    int pp_next = _wbEmboss.Pixels[pixel];
                    int pp = _WbSource.Pixels[pixel];

                    int B_next = pp_next & 255;
                    pp_next = pp_next >> 8;
                    int G_next = pp_next & 255;
                    pp_next = pp_next >> 8;
                    int R_next = pp_next & 255;
                    pp_next = pp_next >> 8;

                    int B = pp & 255;
                    pp = pp >> 8;
                    int G = pp & 255;
                    pp = pp >> 8;
                    int R = pp & 255;
                    pp = pp >> 8;

                    // At alpha 0.8, emboss red 168 over frame red 100 gives 154.4, which is
                    // truncated to 154.
                    int R1 = (int)(R_next * alpha + R * (1 - alpha));
                    int G1 = (int)(G_next * alpha + G * (1 - alpha));
                    int B1 = (int)(B_next * alpha + B * (1 - alpha));
                    // The output is written opaque regardless of the source alpha.
                    int result = B1 | (G1 << 8) | (R1 << 16) | (255 << 24);
                    _wbMotion.Pixels[pixel] = result;
                }
            }
            _wbMotion.Invalidate();
            return _wbMotion;
        }
    }
}
