/*
 * Animates falling sprites over each frame. Every ProcessFrame call copies the frame into a new
 * bitmap and adds one new sprite at a random column just above the top. It then moves and renders
 * every sprite added so far before the logo is merged. Positions and sprite images live in two
 * parallel lists kept across calls, so the sprite count grows by one per frame and older sprites
 * keep falling from where they were.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace gifenc
{
    public class BirthdayEffect : BaseEffect
    {

        private System.Windows.Controls.Image image = new System.Windows.Controls.Image();
        private Random randSize = new Random(DateTime.Now.Millisecond / 2);
        private Random randSnowPointX = new Random(DateTime.Now.Millisecond / 3);
        private Random randSnowPointY = new Random(DateTime.Now.Millisecond / 5);
        private List<positon> SnowPositionList = new List<positon>();
        private List<System.Windows.Controls.Image> RomanceSpriteList = new List<System.Windows.Controls.Image>();
        WriteableBitmap _wbBrithday;
        WriteableBitmap _wbRomance;
        WriteableBitmap _wbRomancesmall;

        System.Windows.Controls.Image RomanceSprite;
        int _iPosX;
        int _iPosY;
        int _iangele=0;
        ResourceBitmap resource = new ResourceBitmap();

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            getRomanceBitmap(bmp);
            return MergerLogo(_wbRomance);
        }

        /// <summary>
        /// The frame is rendered through an Image into a fresh bitmap, so sprites are drawn on a
        /// copy and not on the caller's bitmap.
        /// </summary>
        private void getRomanceBitmap(WriteableBitmap bmp)
        {
            _wbRomance = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            image.Source = bmp;
            image.Width = bmp.PixelWidth;
            image.Height = bmp.PixelHeight;
            _wbRomance.Render(image, null);
            _wbRomance.Invalidate();


            // The new sprite is added before the move loop, so it takes its first step in this
            // same call.
            getSnowPosition(bmp);


            TranslateTransform tTransform = new TranslateTransform();
            for (int i = 0; i < SnowPositionList.Count; i++)
            {
                // An even draw from 10..29 shifts the sprite left and an odd one shifts it right;
                // Next(1, 3) gives a sideways step of 1 or 2 pixels.
                if (randSize.Next(10, 30) % 2 == 0)
                {
                    SnowPositionList[i].X = SnowPositionList[i].X - randSnowPointX.Next(1, 3); 
                }
                else
                {
                    SnowPositionList[i].X = SnowPositionList[i].X + randSnowPointX.Next(1, 3); 
                }
               
                // Each frame a sprite drops 8 to 19 pixels, so one starting at Y=-1 is first drawn
                // between Y=7 and Y=18.
                SnowPositionList[i].Y = SnowPositionList[i].Y + randSnowPointY.Next(8, 20);
                tTransform.X = SnowPositionList[i].X;
                tTransform.Y = SnowPositionList[i].Y;
                // Index i pairs a position with the sprite image added in the same getSnowPosition
                // call.
                _wbRomance.Render(RomanceSpriteList[i], tTransform);
                _wbRomance.Invalidate();
            }
            _iangele+=10;
        }

        private void setSnowSize(int iSize)
        {
            RomanceSprite.Height = iSize;
            RomanceSprite.Width = iSize;
        }

        private void getSnowPosition(WriteableBitmap bmp)
        {
            for (int i = 0; i < 1; i++)
            {
                  positon sp = new positon();
                sp.X = randSnowPointX.Next(0, bmp.PixelWidth);
                sp.Y =  -1; 
                SnowPositionList.Add(sp);

                   // Next(1, 9) returns 1 through 8, so one of the eight branches always sets the
                   // image.
                   int iindex = randSize.Next(1, 9);
                   if (iindex == 1)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/1.png");
                   }
                   else if (iindex == 2)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/2.png");
                   }
                   else if (iindex == 3)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/3.png");
                   }
                   else if (iindex == 4)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/4.png");
                   }
                   else if (iindex == 5)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/5.png");
                   }
                   else if (iindex == 6)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/6.png");
                   }
                   else if (iindex == 7)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/7.png");
                   }
                   else if (iindex == 8)
                   {
                       _wbRomancesmall = resource.getResourceBitmap("Images/8.png");
                   }
                   System.Windows.Controls.Image imgSnow = new System.Windows.Controls.Image();
                   imgSnow.Source = _wbRomancesmall;
                   // The sprite is scaled to under 70% of its image width with its aspect kept:
                   // for a 100x80 image, a draw of 35 gives 35x28. An image narrower than 2 pixels
                   // makes the upper bound fall below 1, which Random.Next rejects.
                   int iSize = randSize.Next(1, (int)(_wbRomancesmall.PixelWidth * 0.7));
                   double size =(double) iSize/ _wbRomancesmall.PixelWidth;
                   imgSnow.Height = _wbRomancesmall.PixelHeight * size;
                   imgSnow.Width = _wbRomancesmall.PixelWidth * size;
                   imgSnow.Stretch = Stretch.Uniform;
                  
                   RomanceSpriteList.Add(imgSnow);
            }   
        }

        /// <summary>
        /// This is a class rather than a struct, so assigning X and Y through the list index
        /// changes the stored entry in place.
        /// </summary>
        class positon
        {
            public int X;
            public int Y;
        }

    }
}
