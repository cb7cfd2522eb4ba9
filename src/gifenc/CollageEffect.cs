/*
 * Animates a frame as a photo print dropped onto a gray backdrop. Each frame is placed on a white
 * card, turned by one random angle fixed for the effect's lifetime, centered horizontally and
 * moved down by the next offset in a spring table. Over twenty frames the card falls in from
 * above, bounces and settles. The constructor reads the output size from MainPage; _time is the
 * frame counter that picks the offset and stops at the last entry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using GifEffect;
using System.Windows.Controls;

namespace gifenc
{
    public class CollageEffect : BaseEffect
    {
        private WriteableBitmap _wtBackGg;
        int _sourceWidth;
        int _sourceHeight;
        MainPage _mainpage;
        Rectangle _rectbg;
        int _time;
        Random _randAngle;
        int _randNum;
        double _downStartlocation;
        double[] _springPoint;

        /// <summary>
        /// The control passed in must be a MainPage, otherwise the cast throws.
        /// </summary>
        public CollageEffect(UserControl uc)
        {
            this._mainpage = (MainPage)uc;
            this._time = 0;

            this._sourceWidth = this._mainpage.OutputWidth;
            this._sourceHeight = this._mainpage.OutputHeight;

            // Twenty vertical offsets, one per frame, swing above and below 0.28 of the height and
            // settle there; later frames keep the last one.
            _springPoint = new double[20];
            _springPoint[0] = -_sourceHeight * 0.75;
            _springPoint[1] = -_sourceHeight * 0.35;
            _springPoint[2] = _sourceHeight * 0.25;
            _springPoint[3] = _sourceHeight * 0.55;
            _springPoint[4] = _sourceHeight * 0.08;
            _springPoint[5] = _sourceHeight * 0.45;
            _springPoint[6] = _sourceHeight * 0.17;
            _springPoint[7] = _sourceHeight * 0.37;
            _springPoint[8] = _sourceHeight * 0.23;
            _springPoint[9] = _sourceHeight * 0.32;
            _springPoint[10] = _sourceHeight * 0.26;
            _springPoint[11] = _sourceHeight * 0.29;
            _springPoint[12] = _sourceHeight * 0.27;
            _springPoint[13] = _sourceHeight * 0.28;
            _springPoint[14] = _sourceHeight * 0.274;
            _springPoint[15] = _sourceHeight * 0.285;
            _springPoint[16] = _sourceHeight * 0.277;
            _springPoint[17] = _sourceHeight * 0.282;
            _springPoint[18] = _sourceHeight * 0.279;
            _springPoint[19] = _sourceHeight * 0.28;

            this._downStartlocation = -_sourceHeight / 2;

            this._rectbg = new Rectangle();
            _rectbg.Fill = new SolidColorBrush(Colors.Gray);
            _rectbg.Width = _sourceWidth;
            _rectbg.Height = _sourceHeight;
            _wtBackGg = new WriteableBitmap(_sourceWidth, _sourceHeight);
            _wtBackGg.Render(_rectbg, null);
            _wtBackGg.Invalidate();

            _randAngle = new Random(System.DateTime.Now.Millisecond);
            // Next's upper bound is exclusive, so the tilt is a whole degree from -35 to 34. It is
            // chosen once and reused on every frame.
            _randNum = _randAngle.Next(-35, 35);


        }


        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // Order matters: the card is built first, then placed and rotated on the backdrop, and
            // the logo is merged last so it stays upright and on top.
            return MergerLogo(UpdataBitmap(AddWriterBackgroundForBitmap(bmp),_randNum));
        }

        private WriteableBitmap AddWriterBackgroundForBitmap(WriteableBitmap wtSource)
        {
            // The card is 60% as wide and five sevenths as tall as the input; a 300x210 frame
            // gives a 180x150 card.
            int rect_width = (int)(wtSource.PixelWidth * 0.6);
            int rect_height = (int)(wtSource.PixelHeight * (5 / 7d));

            Rectangle rect = new Rectangle();
            rect.Fill = new SolidColorBrush(Colors.White);
            rect.Width = rect_width;
            rect.Height = rect_height;

            Image image1 = new Image();
            image1.Source = wtSource;
            // The image is inset 5 pixels at the left, right and top, which leaves 15 pixels of
            // white below it, so the bottom border is wider.
            image1.Width = rect_width - 10;
            image1.Height = rect_height - 20;
            TranslateTransform translateTransform1 = new TranslateTransform();
            translateTransform1.X = 5;
            translateTransform1.Y = 5;
            // The white rectangle becomes the card, and the image is then drawn over it.
            WriteableBitmap wtbmp_foregd = new WriteableBitmap(rect, null);
            wtbmp_foregd.Render(image1, translateTransform1);
            wtbmp_foregd.Invalidate();

            return wtbmp_foregd;
        }


        private WriteableBitmap UpdataBitmap(WriteableBitmap wtbg, int randAngle)
        {
            Rectangle backRect = new Rectangle();
            backRect.Fill = new SolidColorBrush(Colors.Gray);
            backRect.Width = _sourceWidth;
            backRect.Height = _sourceHeight;

            TransformGroup transformGroup = new TransformGroup();
            RotateTransform randTransform = new RotateTransform();
            randTransform.Angle = randAngle;
            // Rotation is about the card's own center, computed with integer division.
            randTransform.CenterX = wtbg.PixelWidth / 2;
            randTransform.CenterY = wtbg.PixelHeight / 2;
            transformGroup.Children.Add(randTransform);

            TranslateTransform translateTransform = new TranslateTransform();
            // Centers the card horizontally; with a 300-wide output and a 180-wide card the shift
            // is 60.
            translateTransform.X = (_sourceWidth - wtbg.PixelWidth) / 2;
            // The first frame uses -0.75 of the height, so for a 210-high output the card starts
            // 157.5 pixels above the top edge.
            translateTransform.Y = _springPoint[this._time];
            transformGroup.Children.Add(translateTransform);

            Image imagebg = new Image();
            imagebg.Source = wtbg;
            imagebg.Width = wtbg.PixelWidth;
            imagebg.Height = wtbg.PixelHeight;

            WriteableBitmap widebgtmpsour = new WriteableBitmap(_sourceWidth, _sourceHeight);
            widebgtmpsour.Render(backRect, null);
            widebgtmpsour.Render(imagebg, transformGroup);
            widebgtmpsour.Invalidate();

            // Stays at 19 once reached, so frames after the twentieth repeat the resting position
            // instead of reading past the array.
            _time = Math.Min(_time + 1, _springPoint.Length - 1);

            return widebgtmpsour;
        }

    }
}
