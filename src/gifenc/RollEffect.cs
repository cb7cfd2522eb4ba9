/*
 * Scrolls each frame sideways with wrap-around. The frame is drawn twice side by side into a
 * double-width strip, and a frame-sized window of that strip is rendered at an offset kept in
 * _dRollValue across calls. The logo is then merged onto the result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class RollEffect : BaseEffect
    {
        /// <summary>
        /// 返回逐一楨的特效bmp
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            AddSource(bmp);
            WriteableBitmap FilterRoll = getRollbitmap(bmp);
            // The window is cut using the value from before this update, so the first frame (value
            // 0) appears unshifted. With W = 150 the value then runs 300, 280, ... 20, falling by
            // 2W/15 per frame.
            if (_dRollValue == 0)
                _dRollValue = bmp.PixelWidth * 2;
            _dRollValue = _dRollValue - bmp.PixelWidth * 2 / 15d;
            if (_dRollValue < 0)
                _dRollValue = 0;
            return MergerLogo(FilterRoll);
        }
        private void AddSource(WriteableBitmap bmp)
        {
            Image img = new Image();
            img.Source = bmp;
            img.Width = bmp.PixelWidth;
            img.Height = bmp.PixelHeight;

            _wbRoll = new WriteableBitmap(bmp.PixelWidth * 2, bmp.PixelHeight);
            _wbRoll.Render(img, null);
            _wbRoll.Invalidate();

            TranslateTransform Translate = new TranslateTransform();
            Translate.X = img.Width;
            Translate.Y = 0;
            _wbRoll.Render(img, Translate);
            _wbRoll.Invalidate();
        }
        private WriteableBitmap getRollbitmap(WriteableBitmap bmp)
        {
            WriteableBitmap FilterBitmap = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            Image img = new Image();
            img.Source = _wbRoll;
            img.Width = _wbRoll.PixelWidth;
            img.Height = _wbRoll.PixelHeight;

            TranslateTransform Translate = new TranslateTransform();
            Translate.X = -(bmp.PixelWidth * 2 - _dRollValue);//移动到画布的左边
            FilterBitmap.Render(img, Translate);
            FilterBitmap.Invalidate();
            // The strip's right edge lands at canvas x = _dRollValue. Once that edge is inside the
            // frame, a second copy is drawn starting there to fill the gap.
            if (bmp.PixelWidth * 2 + Translate.X < bmp.PixelWidth)
            {
                Translate.X = bmp.PixelWidth * 2 + Translate.X;
                FilterBitmap.Render(img, Translate);
                FilterBitmap.Invalidate();
            }

            return FilterBitmap;
        }
        private double _dRollValue = 0;
        private WriteableBitmap _wbRoll;
    }
}
