/*
 * Inverts every other frame, starting with the first, by toggling a flag on each call; frames left
 * as they are still get the logo merged.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Viscomsoft.Silverlight.ImageEffect;

namespace gifenc
{   
    public class InvertEffect : BaseEffect
    {
        bool _bIsInvert = true;
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_bIsInvert)
            {
                bmp = bmp.Invert();
                _bIsInvert = false;
            }
            else
            {
                _bIsInvert = true;
            }
            return MergerLogo(bmp);
        }
    }
}
