/*
 * Shakes each frame by drawing it shifted up, left or both. The shift is 3 or 5 pixels,
 * alternating every frame, and the direction is picked at random.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;


namespace gifenc
{
    public class ShakingEffect : BaseEffect
    {
        double _dShakingValue = 3;
        WriteableBitmap _wbShaking;
        Random randShaking;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // Reseeded on every frame from the current millisecond.
            randShaking = new Random(DateTime.Now.Millisecond);
            getShakingbitmap(bmp);
            
            // Toggled after drawing, so the first frame shifts by 3 and the next by 5.
            if (_dShakingValue == 3)
            {
                _dShakingValue = 5;
            }
            else if (_dShakingValue == 5)
            {
                _dShakingValue = 3;
            }

            return MergerLogo(_wbShaking); 
        }

        private void getShakingbitmap(WriteableBitmap bmp)
        {
            Image image = new Image();
            image.Source = bmp;
            image.Width = bmp.PixelWidth + 20;
            image.Height = bmp.PixelHeight + 20;
            image.Stretch = Stretch.None;

            // A new target on every frame, the same size as the input.
            _wbShaking = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            TranslateTransform translateTransform = new TranslateTransform();
            int num = randShaking.Next(2, 10);
            // num runs from 2 to 9: even values shift left, 3 and 9 shift up, and 5 and 7 shift
            // both ways.
            if (num % 2 == 0)
            {
                translateTransform.X = -_dShakingValue;
            }
            else if (num % 3 == 0)
            {
                translateTransform.Y = -_dShakingValue;
            }
            else
            {
                translateTransform.X = -_dShakingValue;
                translateTransform.Y = -_dShakingValue;
            }
            
            _wbShaking.Render(image, translateTransform);
            _wbShaking.Invalidate();

        }

    }
}
