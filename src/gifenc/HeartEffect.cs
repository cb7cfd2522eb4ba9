/*
 * Overlays rising hearts on each frame: the heart bitmap is loaded once, and every call copies the
 * frame into a new bitmap, adds three hearts at the bottom edge, moves every heart up and sideways
 * by random amounts and draws it, then returns the result through MergerLogo. Heart positions and
 * their sized images are kept in two parallel lists indexed together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Media;
using System.Collections.Generic;

namespace gifenc
{
    /// <summary>
    /// Heart Effect
    /// </summary>
    public class HeartEffect : BaseEffect
    {
        private WriteableBitmap _wbRomance;
        private WriteableBitmap _wbRomancesmall;
        private Image image = new Image();
        /// <summary>
        /// Seeds come from the current millisecond, e.g. 600 gives seeds 300, 200 and 120.
        /// </summary>
        private Random randSize = new Random(DateTime.Now.Millisecond / 2);
        private Random randSnowPointX = new Random(DateTime.Now.Millisecond / 3);
        private Random randSnowPointY = new Random(DateTime.Now.Millisecond / 5);

        #region Sprite
        /// <summary>
        /// 雪花圖片
        /// </summary>
        private Image RomanceSprite;

        /// <summary>
        /// 初始 position
        /// </summary>
        private int _iPosX;
        private int _iPosY;

        /// <summary>
        /// 儲存雪花位置的 Property
        /// </summary>
        private List<positon> SnowPositionList = new List<positon>();

        /// <summary>
        /// 儲存雪花的 Property
        /// </summary>
        private List<Image> RomanceSpriteList = new List<Image>();
        #endregion


        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_wbRomancesmall == null)
            {             
                ResourceBitmap ResourceBitmap = new ResourceBitmap();
                // Loaded only on the first frame and reused as the source of every heart image.
                _wbRomancesmall = ResourceBitmap.getResourceBitmap("Images/red-heart-icon.png");
                _wbRomancesmall.Invalidate();
            }
            getRomanceBitmap(bmp);
            return MergerLogo(_wbRomance);
        }

        /// <summary>
        /// 畫出當前存有的雪花
        /// </summary>
        /// <param name="bmp"></param>
        private void getRomanceBitmap(WriteableBitmap bmp)
        {
            _wbRomance = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbRomance.Render(image, null);
            _wbRomance.Invalidate();

            if (RomanceSprite == null)
            {
                RomanceSprite = new Image();
                RomanceSprite.Source = _wbRomancesmall;
            }

            getSnowPosition(bmp);
            TranslateTransform translation = new TranslateTransform();
            // Nothing is removed from the lists, so after n frames 3n hearts are moved and drawn.
            for (int i = 0; i < SnowPositionList.Count; i++)
            {
                // An even draw from 10 to 29 moves the heart 1 or 2 pixels left, an odd one the
                // same distance right; it then rises 8 to 19 pixels.
                if (randSize.Next(10, 30) % 2 == 0)
                {
                    SnowPositionList[i].X -= randSnowPointX.Next(1, 3);
                }
                else
                {
                    SnowPositionList[i].X += randSnowPointX.Next(1 , 3);
                }
                SnowPositionList[i].Y -= randSnowPointY.Next(8, 20);
                translation.X = SnowPositionList[i].X;
                translation.Y = SnowPositionList[i].Y;
                // The one translation is reset before each render to place this heart's top-left
                // corner at its stored position.
                _wbRomance.Render(RomanceSpriteList[i], translation);
                _wbRomance.Invalidate();
            }
        }

        /// <summary>
        /// 設定雪花的大小
        /// </summary>
        /// <param name="iSize"></param>
        private void setSnowSize(int iSize)
        {
            RomanceSprite.Height = iSize;
            RomanceSprite.Width = iSize;
        }

        /// <summary>
        /// 設定雪花的座標
        /// </summary>
        private void getSnowPosition(WriteableBitmap bmp)
        {
            for (int i = 0; i < 3; i++)
            {
                positon snowposition = new positon();
                // Throws when the frame is narrower than 20 pixels, since the upper bound would
                // fall below the lower.
                snowposition.X = randSnowPointX.Next(10, bmp.PixelWidth-10);
                snowposition.Y = bmp.PixelHeight-5;
                SnowPositionList.Add(snowposition);
                Image RomanceSprite = new Image();
                RomanceSprite.Source = _wbRomancesmall;
                // Sizes range from 1 to 21 pixels; index i in both lists refers to the same heart
                // because they are appended together.
                int iSize = randSize.Next(1, 22);
                RomanceSprite.Height = iSize;
                RomanceSprite.Width = iSize;
                RomanceSpriteList.Add(RomanceSprite);
            }
        }

        private class positon
        {
            public int X;
            public int Y;
        }
    }
}
