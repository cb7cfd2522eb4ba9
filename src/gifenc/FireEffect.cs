using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// Burns a fire over the photo: one FireControl, built from the first frame, gives every frame.
    /// </summary>
    public class FireEffect : BaseEffect
    {
        private FireControl _fireControl;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_fireControl == null)
            {
                _fireControl = new FireControl(bmp, bmp.PixelWidth, bmp.PixelHeight);
            }
            return MergerLogo(_fireControl.getCurrentBitmap());
        }
    }
}
