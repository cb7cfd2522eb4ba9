/*
 * Swings each frame back and forth around its vertical axis. Every call places the frame in a
 * canvas 50 pixels taller and applies a PlaneProjection with the current Y rotation. It renders
 * that canvas into a new bitmap and then steps the angle for the next call, so outputs are 50 rows
 * taller than the input.
 */
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using System.Resources;
using System.Windows.Resources;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class WeathervaneEffect : BaseEffect
    {

        WriteableBitmap _wbWeathervane;
        /// <summary>
        /// Together with _bIsChangedDirection, this picks one of four phases: swinging out or back,
        /// on the positive or the negative side.
        /// </summary>
        private bool _IsDirectionLeft = true;
        private int _iangle=0;
        private bool _bIsChangedDirection = false;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            getCurrentBitmap(bmp);
            return MergerLogo(_wbWeathervane);
       }

        private void getCurrentBitmap(WriteableBitmap bmp)
        {
            System.Windows.Controls.Image imgEnd = new System.Windows.Controls.Image();
            imgEnd.Source = bmp;
            imgEnd.Width = bmp.PixelWidth;
            imgEnd.Height = bmp.PixelHeight;

            Canvas backCanvas = new Canvas();
            backCanvas.Width = bmp.PixelWidth;
            backCanvas.Height = bmp.PixelHeight + 50;

            backCanvas.Children.Add(imgEnd);
            var p = new PlaneProjection();

            p.CenterOfRotationY = bmp.PixelHeight / 2;
            // The angle is applied before it is stepped, so the first frame is unrotated.
            p.RotationY = _iangle;
            imgEnd.Projection = p;
           
            // Steps of 15 give a 16-frame cycle: 0, 15, 30, 45, 60, 45, 30, 15, 0, -15, -30, -45,
            // -60, -45, -30, -15, then 0 again. The swing turns once the angle passes 50 or -50.
            if (_IsDirectionLeft)
            {
                if (_bIsChangedDirection)
                {
                    _iangle -= 15;
                    if (_iangle <= 0)
                    {
                        _bIsChangedDirection = false;
                        _IsDirectionLeft = false;
                    }
                }
                else
                {
                    _iangle += 15;
                    if (_iangle > 50)
                    {
                        _bIsChangedDirection = true;
                    }
                }
            }
            else
            {
                if (_bIsChangedDirection)
                {
                    _iangle += 15;
                    if (_iangle >= 0)
                    {
                        _bIsChangedDirection = false;
                        _IsDirectionLeft = true;
                    }
                }
                else
                {
                    _iangle -= 15;
                    if (_iangle < -50)
                    {
                        _bIsChangedDirection = true;
                    }

                }
            }

            _wbWeathervane = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight+50);
            _wbWeathervane.Render(backCanvas, null);
            _wbWeathervane.Invalidate();
        }
    }
}
