/*
 * Base for frame effects: ProcessFrame returns its input unchanged unless overridden, and
 * MergerLogo draws the app's logo bitmap, when one is set, into the frame's bottom-right corner
 * before returning the same bitmap.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using GifEffect;
using System.Windows;

namespace gifenc
{
   public class BaseEffect
    {
        public virtual WriteableBitmap ProcessFrame(WriteableBitmap bmp) { return bmp; }


        public enum Direction
        { 
            LeftTop,
            RightTop,
            LeftBottom,
            RightBottom
        }

        public WriteableBitmap MergerLogo(WriteableBitmap bmp)
        {
           bmp.Invalidate();
           App gifApp = App.Current as App;
           WriteableBitmap imgLogo = gifApp.App_Logobitmap;

           if (imgLogo == null)
               return bmp;
            Image logoImage = new Image();

            logoImage.Source = imgLogo;
            logoImage.Width = imgLogo.PixelWidth;
            logoImage.Height = imgLogo.PixelHeight;
            // A logo wider than the frame is scaled to the frame width with its aspect kept, so a
            // 200x100 logo on a 150-wide frame becomes 150x75.
            if ((imgLogo.PixelWidth > bmp.PixelWidth))
            {
                logoImage.Width = bmp.PixelWidth;
                logoImage.Height = (logoImage.Width / imgLogo.PixelWidth) * imgLogo.PixelHeight;
            }

           // The offsets put the logo's bottom-right corner on the frame's bottom-right corner.
           TranslateTransform offset = new TranslateTransform();
             offset.X = bmp.PixelWidth - logoImage.Width;
             offset.Y = bmp.PixelHeight - logoImage.Height;

           bmp.Render(logoImage, offset);
           bmp.Invalidate();

           return bmp;
        }
    }
}
