/*
 * Turns each frame into a grayscale copy and overlays zero to four random vertical one-pixel
 * scratches taken from a dark gradient strip. ProcessFrame calls SetBitmapGray, which fills
 * _wbGray, and then getOldMovieBitmap, which renders _wbGray into _wbOlgMovie and paints the
 * scratches. The result goes through MergerLogo. The brush and the three-pixel-wide strip bitmap
 * are built on the first frame and reused for every later one.
 */
using System;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace gifenc
{
    /// <summary>
    /// 效果-老电影
    /// </summary>
    public class OldMovieEffect : BaseEffect
    {
        private WriteableBitmap _wbOlgMovie;
        private WriteableBitmap _wbOlgMovieline;
        private WriteableBitmap _wbGray;
     
        private int iAlpha = 255;
        /// <summary>
        /// randAlpha decides which pixels of a scratch are drawn, and randPosition picks how many
        /// scratches a frame gets and where they go.
        /// </summary>
        private Random randAlpha = new Random(DateTime.Now.Millisecond);
        private Random randPosition = new Random(DateTime.Now.Second);
        private Random randLinePos = new Random(DateTime.Now.Millisecond/2);

        LinearGradientBrush linearBrush;
        Rectangle rectLine = null;

        /// <summary>
        /// 处理每帧的效果
        /// </summary>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            //设置图片为黑白颜色风格
            SetBitmapGray(bmp);

            //获取老电影效果
            getOldMovieBitmap(bmp);
         
            return MergerLogo(_wbOlgMovie);
 

        }

        #region 设置图片为黑白颜色风格
        /// <summary>
        /// 设置图片为灰度图片
        /// </summary>
        private WriteableBitmap SetBitmapGray(WriteableBitmap _WbSource)
        {
            // A new gray bitmap is allocated on every frame.
            _wbGray = new WriteableBitmap(_WbSource.PixelWidth, _WbSource.PixelHeight);  
            for (int i = 0; i < _WbSource.PixelHeight; i++)
            {
                for (int j = 0; j < _WbSource.PixelWidth; j++)
                {
                    // Pixels are stored row by row: row i, column j is at i * width + j. In a
                    // 4-pixel-wide image, row 2, column 1 is index 9.
                    int pixelValue = _WbSource.Pixels[i * _WbSource.PixelWidth + j];

                    // On a little-endian machine the bytes come out as blue, green, red, alpha, so
                    // bit1[2] is red and bit1[0] is blue.
                    byte[] bit1 = BitConverter.GetBytes(pixelValue);

                    //rgb
                    byte averageValue = (byte)(0.3 * bit1[2] + 0.59 * bit1[1] + 0.11 * bit1[0]);

                    // The three colour bytes get the same luma value while alpha in bit1[3] is
                    // kept. The weights sum to 1, so white stays 255, and pure red gives 0.3 * 255
                    // = 76.5, cast down to 76.
                    bit1[0] = averageValue;
                    bit1[1] = averageValue;
                    bit1[2] = averageValue;

                    _wbGray.Pixels[i * _WbSource.PixelWidth + j] = BitConverter.ToInt32(bit1, 0);
                }
            }

            _wbGray.Invalidate();

            return _wbGray;
          
        }
        #endregion

        #region 老电影效果
        /// <summary>
        /// 获取老电影效果
        /// </summary>
        private void getOldMovieBitmap(WriteableBitmap bmp)
        {
            //老电影的绘图面板需要ARGB格式
            Image img = new Image();
            // _wbGray must already hold this frame's gray pixels, which is why ProcessFrame calls
            // SetBitmapGray first.
            img.Source = _wbGray;
            img.Width = bmp.PixelWidth;
            img.Height = bmp.PixelHeight;

            _wbOlgMovie = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);

            // Rendering through an Image copies the gray pixels into the fresh _wbOlgMovie that
            // the scratches are drawn on.
            _wbOlgMovie.Render(img, null);
            _wbOlgMovie.Invalidate();

            
                       

            if (linearBrush == null)
                getBrush();

            // The strip is rendered once and then read by every later frame.
            if (rectLine == null)
            {

                rectLine = new Rectangle();
                rectLine.Width = 3;
                rectLine.Height = bmp.PixelHeight;
                rectLine.Fill = linearBrush;

                _wbOlgMovieline = new WriteableBitmap(3, bmp.PixelHeight);
                _wbOlgMovieline.Render(rectLine, null);

                _wbOlgMovieline.Invalidate();
            }
     

            //设置随机线条
            int random = randPosition.Next(0, 5);

            // Next(0, 5) excludes 5, so each frame gets zero to four scratches.
            for (int k = 0; k < random; k++)
            {
                // Columns from 10 to width - 11 keep scratches off the outer ten pixels. Next
                // throws when the upper bound is below the lower bound, so the frame must be at
                // least 20 pixels wide.
                int positoin = randPosition.Next(10, bmp.PixelWidth - 10);
                for (int j = 0; j < bmp.PixelHeight; j++)
                {

                    for (int i = positoin; i < positoin + 1; i++)
                    {
                        // Next(1, 100) yields 1 to 99, and 50 of those are odd, so each pixel of a
                        // scratch is drawn with probability 50/99, which gives a broken line.
                        if (randAlpha.Next(1, 100) % 2 != 0)
                        {
                            iAlpha = 255;

                            int index = j * _wbOlgMovie.PixelWidth + i;

                            // i - positoin is always 0, so only the strip's first column is
                            // sampled, taking the colour for row j.
                            int color = _wbOlgMovieline.Pixels[j * _wbOlgMovieline.PixelWidth + (i - positoin)];
                            int blue = color & 0xFF;
                            color >>= 8;
                            int green = color & 0xFF;
                            color >>= 8;
                            int red = color & 0xFF;
                            color >>= 8;

                            // The strip colour is rebuilt with alpha forced to 255. For example,
                            // red 63, green 22 and blue 10 give 0xFF3F160A.
                            int finnalColor = blue | (green << 8) | (red << 16) | (iAlpha << 24);

                            _wbOlgMovie.Pixels[index] = finnalColor;

                        }
                    }

                }
            }


        }
        /// <summary>
        /// 设置渐变色
        /// </summary>
        private void getBrush()
        {
            // StartPoint (0.5, 0) and EndPoint (0.5, 1) run the gradient vertically, from black at
            // offset 0 at the top to dark brown at offset 1 at the bottom.
            GradientStopCollection gradStopColl = new GradientStopCollection();
            GradientStop gradStop = new GradientStop();
            gradStop.Color = Colors.Black;
            gradStop.Offset = 0f;


            GradientStop gradStop1 = new GradientStop();
            gradStop1.Color = Color.FromArgb(255, 63, 22, 10);
            gradStop1.Offset = 1;

            // Stops are placed by their Offset, so adding brown before black does not reverse the
            // gradient.
            gradStopColl.Add(gradStop1);
            gradStopColl.Add(gradStop);

            linearBrush = new LinearGradientBrush();
            linearBrush.StartPoint = new Point(0.5, 0);
            linearBrush.EndPoint = new Point(0.5, 1);
            linearBrush.GradientStops = gradStopColl;
        }
        #endregion
    }
}
