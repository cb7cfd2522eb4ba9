/*
 * Builds a SetColorClasscs from the first frame it receives, then returns that object's current
 * bitmap through MergerLogo for every frame.
 */
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class ColorEffect:BaseEffect
    {
        private SetColorClasscs setColorclass;


        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (setColorclass == null)
                setColorclass = new SetColorClasscs(bmp);
     
            return MergerLogo(setColorclass.getCurrentBitmap());
        }
    }
}
