/*
 * Reveals frames top-down into a bitmap kept across calls. The first frame fixes a step of
 * height/5.5 and a fade band of height/3.5 rows. Each call copies every row above the current
 * offset from the frame, blends the band below it with an alpha fading from 1 to 0 over what the
 * bitmap already holds, and then advances the offset. Once the offset reaches the height, a call
 * copies the whole frame. Frames must keep the first frame's size, because both bitmaps are
 * indexed with the frame's width.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Viscomsoft.Silverlight.ImageEffect;
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;

namespace gifenc
{
    public class ScannerAlphaTransition : BaseEffect
    {
        int iAngle = 0;
        WriteableBitmap _wbEffect;


        double _dScannerHeight = 0;
        double _dScannerOffset =0;
        Image imageBg;
        int _iHeightOffset = 0;

        List<WriteableBitmap> ScannerList = new List<WriteableBitmap>();

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // Sizes come from the first frame only; with a 70-row frame the step is 12.7, rounded
            // to 13 when added, and the band is 20 rows.
            if (_dScannerHeight == 0)
            {
                _dScannerHeight = Convert.ToDouble(bmp.PixelHeight) / 5.5;
                _dScannerOffset = Convert.ToDouble(bmp.PixelHeight) / 3.5;
            }
            if (imageBg == null)
            {
                imageBg = new Image();
                imageBg.Width = bmp.PixelWidth;
                imageBg.Height = bmp.PixelHeight;
                imageBg.Source = null;
            }
            if (_wbEffect == null)
            {
                _wbEffect = new WriteableBitmap(bmp.PixelWidth,bmp.PixelHeight);
                _wbEffect.Render(imageBg,null);;
                _wbEffect.Invalidate();
            }

            getCurrentEffect(bmp);
           return MergerLogo(_wbEffect);
        }

       private void getCurrentEffect(WriteableBitmap EffectBitmap)
        {
            int w;
            int h;
             w = EffectBitmap.PixelWidth;
             h = EffectBitmap.PixelHeight;

            double alpha=0;

            // The band ends at the offset plus the band height, clipped to the frame.
            int iEndHeight = Convert.ToInt32(_dScannerOffset)+ _iHeightOffset;
            if (iEndHeight > h)
            {
                iEndHeight = h;
            }


            for (int i = 0; i < _iHeightOffset; i++ )
            {
                for (int j = 0; j < w; j++)
                {
                    setPixels(i, j, EffectBitmap,1);
                }
            }

            for (int i = _iHeightOffset; i < iEndHeight; i++)
            {
                // Alpha falls linearly through the band: with a 20-row band at offset 0, row 0
                // gets 1 and row 10 gets 0.5.
                alpha = (i - _iHeightOffset)/_dScannerOffset;
                alpha = 1-alpha;
                for (int j = 0; j < w; j++)
                {
                    setPixels(i, j, EffectBitmap, alpha);
                }

            }

            _wbEffect.Invalidate();

            // Advances by the rounded step and stops at h. With h=110 it grows by 20 per call.
            _iHeightOffset += Convert.ToInt32(_dScannerHeight);
            if (_iHeightOffset > h)
            {
                _iHeightOffset = h;
            }
        }

       /// <summary>
       /// Takes the row and then the column. The frame's pixel is weighted by alpha and the stored
       /// pixel by 1-alpha, so red 200 over 0 at alpha 0.25 gives 50.
       /// </summary>
       private void setPixels(int h, int w, WriteableBitmap EffectBitmap, double alpha)
        {


            int pixel = h * EffectBitmap.PixelWidth + w;
            int p = EffectBitmap.Pixels[pixel];
            int B = p & 255; p >>= 8;
            int G = p & 255; p >>= 8;
            int R = p & 255; p >>= 8;

            int pp = _wbEffect.Pixels[pixel];
            int B1 = pp & 255; pp >>= 8;
            int G1 = pp & 255; pp >>= 8;
            int R1 = pp & 255; pp >>= 8;


            int R2 =(int)( R * alpha + R1 * (1 - alpha));
            int G2 = (int)(G * alpha + G1 * (1 - alpha));
            int B2 = (int)(B * alpha + B1 * (1 - alpha));

            if (w == 0)
            {
                B2 = 0; R2 = 0; G2 = 0;
            }

            // Alpha is written as 255 whatever the inputs held.
            int result2 = B2 | (G2 << 8) | (R2 << 16) | (255 << 24);

          _wbEffect.Pixels[pixel] = result2;
        }

    }
}
