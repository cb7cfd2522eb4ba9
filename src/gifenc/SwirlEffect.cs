/*
 * Creates one SetSwirlClass from the first frame. Each call returns getCurrentBitmap's result with
 * the logo merged, and later calls ignore their frame.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GifEffect;

namespace gifenc
{
   public class SwirlEffect : BaseEffect
    {
        SetSwirlClass setSwirl;
       
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (setSwirl == null)
            {
                setSwirl = new SetSwirlClass(bmp);
            }
            return MergerLogo(setSwirl.getCurrentBitmap());
        }
    }
}
