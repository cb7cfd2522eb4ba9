/*
 * Draws each frame shrunk into the top-left corner of one bitmap that is never cleared. The
 * earlier, larger frames stay visible around each new one and form nested copies. The scale drops
 * by 0.1 per frame until it falls below 0.4, then climbs back by 0.1 per frame and holds at 1.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class RecursiveEffect : BaseEffect
    {
        WriteableBitmap _wbRecursive;
        double _iZoomRatio = 1;     //Default Ratio
        bool _bIsZoomOut = true;
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
         {
             // Uses the scale from before this frame's update, so the first frame is drawn at full
             // size.
             RecursiveBitmap(bmp);

             if (_bIsZoomOut)
             {
                 _iZoomRatio -= 0.1;
                 if (_iZoomRatio < 0.4)
                 {
                     _bIsZoomOut = false;
                 }
             }
             else
             {
                 _iZoomRatio += 0.1;
                 if (_iZoomRatio > 1)
                 {
                     _iZoomRatio = 1;
                 }
             }

            return MergerLogo(_wbRecursive);
        }

         private void RecursiveBitmap(WriteableBitmap bmp)
         {
             Image image = new Image();
             image.Source = bmp;
             image.Width = bmp.PixelWidth * _iZoomRatio;
             image.Height = bmp.PixelHeight * _iZoomRatio;

             if (_wbRecursive == null)
             {
                 // Created once at the first frame's size and reused for every later frame.
                 _wbRecursive = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
             }
             _wbRecursive.Render(image, null);
             _wbRecursive.Invalidate();
         }
    }
}
