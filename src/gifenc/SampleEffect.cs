/*
 * Rotates each frame 36 degrees further than the last: 0 for the first frame, then 36, 72 and so
 * on, wrapping to 0 after 324.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class SampleEffect : BaseEffect
    {
        int _angle = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_angle != 0)
            {
                bmp = bmp.RotateFree(_angle % 360, true);
            }
            _angle += 36;
            return MergerLogo(bmp);
        }
    }
}
