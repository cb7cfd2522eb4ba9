/*
 * Overlays small sprites that rise from the bottom edge of each frame. The sprite image is loaded
 * once from a resource, and every call copies the incoming frame, spawns three new sprites of
 * random size near the bottom, then moves and draws every sprite spawned so far. Sprite positions
 * and Image instances live in two parallel lists that persist across calls, so sprites keep
 * climbing from frame to frame.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class RomanceEffect : BaseEffect
    {
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (_wbRomancesmall == null)
            {
                ResourceBitmap resouse = new ResourceBitmap();
                 _wbRomancesmall= resouse.getResourceBitmap("Images/R-61.png");
            }

            getRomanceBitmap(bmp);
            return MergerLogo(_wbRomance);
        }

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
            TranslateTransform Translate = new TranslateTransform();
            for (int i = 0; i < SnowPositionList.Count; i++)
            {
                // An even or odd draw picks the sideways direction, so each sprite drifts left or
                // right by 1 or 2 pixels at random while climbing 7 to 17 pixels per frame. Index
                // i addresses both lists, which getSnowPosition always grows together.
                if (randSize.Next(10, 30) % 2 == 0)
                    SnowPositionList[i].X = SnowPositionList[i].X - randSnowPointX.Next(1, 3);
                else
                    SnowPositionList[i].X = SnowPositionList[i].X + randSnowPointX.Next(1, 3);
                SnowPositionList[i].Y = SnowPositionList[i].Y - randSnowPointY.Next(7, 18);
                Translate.X = SnowPositionList[i].X;
                Translate.Y = SnowPositionList[i].Y;
                _wbRomance.Render(RomanceSpriteList[i], Translate);
                _wbRomance.Invalidate();
            }
        }
        private void setSnowSize(int iSize)
        {
            RomanceSprite.Height = iSize;
            RomanceSprite.Width = iSize;
        }
        /// <summary>
        /// 随机生成位置和大小(生成3个雪花)
        /// </summary>
        private void getSnowPosition(WriteableBitmap bmp)
        {
            for (int i = 0; i < 3; i++)
            {
                positon temppos = new positon();
                // Random.Next throws when the lower bound exceeds the upper, so frames narrower
                // than 20 pixels fail here. Otherwise X falls in 10 to W - 11, and each sprite's
                // size of 1 to 21 is fixed when it is spawned.
                temppos.X = randSnowPointX.Next(10, bmp.PixelWidth - 10);
                temppos.Y = bmp.PixelHeight - 5;
                SnowPositionList.Add(temppos);
                Image tempImage=new Image();
                tempImage.Source=_wbRomancesmall;
                int itempSize=randSize.Next(1, 22);
                tempImage.Height = itempSize;
                tempImage.Width = itempSize;
                RomanceSpriteList.Add(tempImage);
            }
        }

        #region 成员变量
        private Image image = new Image();
        private class positon
        {
            public int X;
            public int Y;
        }
        /// <summary>
        /// There are three generators seeded from different fractions of the current millisecond:
        /// one for size and direction, one for horizontal position and one for vertical step.
        /// </summary>
        Random randSize = new Random(DateTime.Now.Millisecond / 2);
        Random randSnowPointX = new Random(DateTime.Now.Millisecond / 3);
        Random randSnowPointY = new Random(DateTime.Now.Millisecond / 5);
        List<positon> SnowPositionList = new List<positon>();
        List<Image> RomanceSpriteList = new List<Image>();
        private WriteableBitmap _wbRomance;//背影图
        private WriteableBitmap _wbRomancesmall;//效果图

        private Image RomanceSprite;
        private int _iPosX = 0;
        private int _iPosY = 0;
        #endregion
    }
}
