/*
 * Applies a swirl animation through SetSwirl2Class, which is built from the first frame passed in.
 * Later frames are not passed to it; each call takes the helper's current bitmap and merges the
 * logo onto it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// 漩温droste效果
    /// </summary>
    public class SWirl2Effect : BaseEffect
    {
        /// <summary>
        /// 返回逐一楨的特效bmp
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (setSwirl == null)
                setSwirl = new SetSwirl2Class(bmp);
            return MergerLogo(setSwirl.getCurrentBitmap());
        }
        private SetSwirl2Class setSwirl;
    }
}
