/*
 * Produces a swirl animation from one image. The constructor copies the source into _wbSource, and
 * each getCurrentBitmap call runs Twirl on it with an angle 24 greater than the call before. Twirl
 * rotates each output pixel about the image centre by an amount proportional to its distance from
 * the centre. It reads colours from tempBitmap, a fresh pixel copy, and writes into a new
 * _wbTwirl. Pixels whose source falls outside the image become -1.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace gifenc
{
    /// <summary>
    /// WriteableBitmap相对旋转算法
    /// </summary>
    public class SetSwirlClass
    {
      
        private WriteableBitmap _wbTwirl;
        private WriteableBitmap tempBitmap;
       

       
        /// <summary>
        /// The first call uses 0, which leaves the image unturned. Call n uses 24 * (n - 1).
        /// </summary>
        private int _iangel = 0;

        private WriteableBitmap _wbSource;
        public SetSwirlClass(WriteableBitmap bmp)
        {
            Image img = new Image();
            img.Source = bmp;
            img.Width = bmp.PixelWidth;
            img.Height = bmp.PixelHeight;

            // Rendering through an Image copies the given bitmap, so later swirls start from this
            // snapshot.
            _wbSource = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
 
            _wbSource.Render(img, null);

            _wbSource.Invalidate();
            
        }

        /// <summary>
        /// 获取当前帧图片
        /// </summary>
        public WriteableBitmap getCurrentBitmap()
        {
            if (_wbSource != null)
            {
             
                Twirl(_iangel, _wbSource);
               
               
                _iangel += 24;
            }
            return _wbTwirl;

        }
        /// <summary>
        /// 复制位图上的每个像素点
        /// </summary>
        private void CopyPixel(WriteableBitmap bitsource, ref WriteableBitmap bitto)
        {
            // The ref parameter lets the new copy replace the caller's field, here tempBitmap.
            int iHeight = bitsource.PixelHeight;
            int iWidth = bitsource.PixelWidth;
            bitto = new WriteableBitmap(iWidth, iHeight);

            for (int i = 0; i < iHeight; i++)
            {
                for (int j = 0; j < iWidth; j++)
                {
                    bitto.Pixels[i * iWidth + j] = bitsource.Pixels[i * iWidth + j];

                }
            }
        }
        public void Twirl(int nVal, WriteableBitmap bmp)
        {
            _wbTwirl = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            // Source colours are read from this copy while output goes to the separate _wbTwirl.
            CopyPixel(bmp, ref tempBitmap);

            int pixelColor;
            int x1;
            int y1;
            int midx = bmp.PixelWidth / 2;
            int midy = bmp.PixelHeight / 2;

            // r is the distance from the centre to a corner, so e = nVal / r makes a corner pixel
            // turn nVal degrees. For example, a 200x150 image has r = 125, and nVal 48 gives e =
            // 0.384.
            double r = Math.Sqrt((midx * midx + midy * midy));
            double e = nVal / r;

            double radius;
            double angle;
            double s;
            double c;

            double angleRad = Math.PI / 180.0;//角度为弧度
            for (int x = 0; x < bmp.PixelWidth; x++)
            {
                for (int y = 0; y < bmp.PixelHeight; y++)
                {
                    x1 = x - midx;
                    y1 = y - midy;
                    radius = Math.Sqrt(x1 * x1 + y1 * y1);//计算每像素离图象中心的直线距离 
                    angle = radius * e;//计算每一像素（注意图片像素的x，y对应于坐标系的y，x！）旋转的角度
                    //计算当前旋转角度（弧度影射）
                    s = Math.Sin(angleRad * angle);
                    c = Math.Cos(angleRad * angle);

                    //计算该像素
                    int xpos = (int)(c * x1 - s * y1 + midx);
                    // Together with xpos this rotates (x1, y1) by the pixel's angle and moves it
                    // back to image coordinates. The (int) cast truncates toward zero.
                    int ypos = (int)(s * x1 + c * y1 + midy);

                    if (xpos >= 0 && xpos < bmp.PixelWidth && ypos >= 0 && ypos < bmp.PixelHeight)
                    {
                        pixelColor = GetPixel2(xpos, ypos, bmp);
                    }
                    else
                    {
                        // -1 sets all 32 bits, which is an opaque white pixel.
                        pixelColor = -1;
                    }
                    // Writes to (x, y) of _wbTwirl; bmp only supplies the row width.
                    SetPixel(x, y, pixelColor, bmp);
                }
            }


        }
        /// <summary>
        /// 设置像素点
        /// </summary>
        private void SetPixel(int i, int j, int color, WriteableBitmap bmp)
        {
            _wbTwirl.Pixels[j * bmp.PixelWidth + i] = color;
        }
        /// <summary>
        /// 获取其它像素点
        /// </summary>
        public int GetPixel2(int i, int j, WriteableBitmap bmp)
        {
            int px, py;
            // Clamps coordinates into the image, so i = -3 reads column 0 and i = width + 2 reads
            // the last column. Twirl passes only in-range values.
            if (i >= 0 && i < bmp.PixelWidth)
            {
                px = i;
            }
            else if (i >= bmp.PixelWidth)
            {
                px = bmp.PixelWidth - 1;
            }
            else
            {
                px = 0;
            }
            if (j >= 0 && j < bmp.PixelHeight)
            {
                py = j;
            }
            else if (j >= bmp.PixelHeight)
            {
                py = bmp.PixelHeight - 1;
            }
            else
            {
                py = 0;
            }



            // tempBitmap is filled by the CopyPixel call in Twirl.
            int pixel = tempBitmap.Pixels[py * bmp.PixelWidth + px];

            return pixel;
        }
    }
}
