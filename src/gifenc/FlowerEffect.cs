/*
 * Draws flowers drifting over each frame. Every ProcessFrame call renders the frame into a fresh
 * _wbRomance and adds one new flower through getSnowPosition. It then moves every flower added so
 * far and draws it, and passes the result to MergerLogo. Positions and sprites live in two
 * parallel lists that only grow, so the flower count equals the number of frames processed, and
 * earlier flowers keep drifting right and upward.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// 情人节特效
    /// </summary>
    public class FlowerEffect : BaseEffect
    {
        /// <summary>
        /// 背景
        /// </summary>
        WriteableBitmap _wbBrithday;
        /// <summary>
        /// 下落的对象
        /// </summary>
        WriteableBitmap _wbRomance;
        /// <summary>
        /// 下落对象的精灵
        /// </summary>
        WriteableBitmap _wbRomancesmall;
        /// <summary>
        /// 下落对象的控件
        /// </summary>
        Image RomanceSprite;
        /// <summary>
        /// 背景
        /// </summary>
        Image image = new Image();


        //创建了三组随机数
        Random randSize = new Random(DateTime.Now.Millisecond / 2);
        Random randSnowPointX = new Random(DateTime.Now.Millisecond / 3);
        Random randSnowPointY = new Random(DateTime.Now.Millisecond / 5);

        //装下落对象的坐标
        List<positon> SnowPositionList = new List<positon>();
        /// <summary>
        /// Being a class, each list entry is a reference, so SnowPositionList[i].Y -= … changes the
        /// stored position in place.
        /// </summary>
        class positon
        {
            public int X;
            public int Y;
        }
        //装下落对象的控件
        List<Image> RomanceSpriteList = new List<Image>();

        int _iPosX;
        int _iPosY;
        int _iangele;
        ResourceBitmap resource = new ResourceBitmap();
        /// <summary>
        /// Picks the next flower image; getSnowPosition cycles it 1, 2, 3, 4, 1 …, so consecutive
        /// flowers use flower_01, 02, 04 and 06 in turn.
        /// </summary>
        int bitmapIndex = 1;

        /// <summary>
        /// 核心函数
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            //获得类中处理后的图片
            getRomanceBitmap(bmp);

            return MergerLogo(_wbRomance);
        }
        /// <summary>
        /// 获得现在的动画
        /// </summary>
        /// <returns></returns>
        private void getRomanceBitmap(WriteableBitmap bmp)
        {
            //画布中加入背景
            _wbRomance = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            // A new bitmap is made every frame, so nothing drawn in earlier frames remains; only
            // the current positions are painted.
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbRomance.Render(image, null);
            _wbRomance.Invalidate();

            //加入下落对象----情人节花朵
            getSnowPosition(bmp);//获得下落对象的坐标点
            TranslateTransform transLate = new TranslateTransform();
            // One index serves both lists because getSnowPosition always adds a position and a
            // sprite together.
            for (int i = 0; i < SnowPositionList.Count; i++)
            {
                randSize.Next(10,30);
                // ranNumber is 0 to 3. Values 0 and 2 lift the flower 3 or 4 pixels, 3 lifts it
                // exactly 1 (Next(1, 2) can only return 1), and 1 leaves Y unchanged.
                int ranNumber = randSize.Next(0,4);
                if (ranNumber % 2 == 0 )
                {
                    SnowPositionList[i].Y -= randSnowPointX.Next(3, 5);

                }
                else if(ranNumber % 3 == 0)
                {
                    SnowPositionList[i].Y -= randSnowPointX.Next(1, 2);
                }
                //	获得随机坐标埋点
                SnowPositionList[i].X += randSnowPointX.Next(8, 22);

                transLate.X = SnowPositionList[i].X;
                transLate.Y = SnowPositionList[i].Y;
                _wbRomance.Render(RomanceSpriteList[i], transLate);
                _wbRomance.Invalidate();
            }

            _iangele += 10;
        }
        /// <summary>
        /// 下落对象的大小设置
        /// </summary>
        /// <param name="iSize"></param>
        private void setSnowSize(int iSize)
        {
            RomanceSprite.Height = iSize;
            RomanceSprite.Width = iSize;
        }
        /// <summary>
        /// 下落对象的坐标点随机处理
        /// </summary>
        /// <param name="bmp"></param>
        private void getSnowPosition(WriteableBitmap bmp)
        {
            // Runs once, so each frame adds exactly one flower.
            for (int i = 0; i < 1; i++)
            {
                positon posi = new positon();
                posi.X = 0;
                // Starts at the left edge within the bottom 50 rows; Math.Max keeps the lower
                // bound non-negative for images shorter than 50 px.
                posi.Y = randSnowPointX.Next((Math.Max(bmp.PixelHeight - 50, 0)), bmp.PixelHeight);
                SnowPositionList.Add(posi);

                //	获得花朵显示的图片
                if (bitmapIndex == 1)
                {
                    _wbRomancesmall = resource.getResourceBitmap("Images/flower_01.png");
                }
                else if (bitmapIndex == 2)
                {
                    _wbRomancesmall = resource.getResourceBitmap("Images/flower_02.png");
                    
                }
                else if (bitmapIndex == 3)
                {
                    _wbRomancesmall = resource.getResourceBitmap("Images/flower_04.png");
                    
                }
                else if (bitmapIndex == 4)
                {
                    _wbRomancesmall = resource.getResourceBitmap("Images/flower_06.png");
                }
              
                //获得显示的元素对象。大小随机处理
                Image snowImage = new Image();
                snowImage.Source = _wbRomancesmall;
                // Random width from 1 up to just under 30% of the image width. The image must be
                // at least 4 pixels wide; otherwise the upper bound drops below 1 and Next throws.
                int newWidth = randSize.Next(1, (int)(_wbRomancesmall.PixelWidth * 0.3));
                
                // Height is scaled by the same factor to keep the aspect ratio: for a 200 × 160
                // image and newWidth 40, wx is 0.2 and the sprite is 40 × 32.
                double wx = (double)newWidth / _wbRomancesmall.PixelWidth;
                snowImage.Height = (_wbRomancesmall.PixelHeight * wx);
                snowImage.Width = (_wbRomancesmall.PixelWidth * wx);

                //伸展类型拉伸
                snowImage.Stretch = Stretch.Uniform;
                RomanceSpriteList.Add(snowImage);//精灵列表

                if (bitmapIndex == 1)
                {
                    bitmapIndex = 2;
                }
                else if (bitmapIndex == 2)
                {
                    bitmapIndex = 3;
                }
                else if (bitmapIndex == 3)
                {
                    bitmapIndex = 4;
                }
                else if (bitmapIndex == 4)
                {
                    bitmapIndex = 1;
                }
            }
        }
    }
}
