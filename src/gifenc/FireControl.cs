/*
 * Builds a fire animation over a background bitmap. A FireGenerator holds a grid of intensities.
 * UpdateFire advances it and paints each intensity into _fireBitmap through a 256-entry palette.
 * getCurrentBitmap runs 50 such steps per call, snapshots the background image, and copies onto it
 * only the fire pixels that are strong in red. The fire bitmap and the generator both take the
 * constructor's width and height, so they share one row-major pixel index.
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
    public class FireControl
    {
        private int FIRE_WIDTH = 200;
        private int FIRE_HEIGHT = 100;
        /// <summary>
        /// Never assigned, so it stays 0 and UpdateFire begins its range at index FIRE_WIDTH - 1.
        /// </summary>
        private int FIRE_HEIGHT_START;

        private FireGenerator _fireGenerator;
        public WriteableBitmap _fireBitmap;
        private WriteableBitmap _overlayBitmap;
        private byte[] _overlayBitmapBytes;
        private Boolean StartRendering;

        private List<Color> ColorPallette;

        private int iCount = 0;
        /// <summary>
        /// 火焰的画布
        /// </summary>
        Canvas canvas = new Canvas();
        /// <summary>
        /// 火焰的精灵
        /// </summary>
        Image image = new Image();
        /// <summary>
        /// 背景图片精灵
        /// </summary>
        Image imagebg = new Image();

        public FireControl(WriteableBitmap bitmap, int Width, int Height)
        {
            FIRE_WIDTH = Width;
            FIRE_HEIGHT = Height;

            _fireBitmap = new WriteableBitmap(FIRE_WIDTH, FIRE_HEIGHT);
            _fireGenerator = new FireGenerator(FIRE_WIDTH, FIRE_HEIGHT);
            // Built once; UpdateFire indexes it directly with generator intensities, so those must
            // stay within 0 to 255.
            ColorPallette = GenerateFirePalette();

            //设置显示元素
            imagebg.Source = bitmap;
            //加入到画布
            canvas.Children.Add(imagebg);
            canvas.Children.Add(image);
        }

        public WriteableBitmap getCurrentBitmap()
        {
            // Fifty generator steps per returned bitmap, so the flames move visibly between
            // successive calls.
            for (int i = 0; i < 50; i++)
            {
                UpdateFire();
            }
            image.Source = _fireBitmap;
            //获得暂存数据
            WriteableBitmap _wbTemp = new WriteableBitmap(imagebg, null);
            _wbTemp.Invalidate();
            ScanBitmap(_wbTemp);

            _wbTemp.Invalidate();
            return _wbTemp;
        }
        private void ScanBitmap(WriteableBitmap bitmapFinaly)
        {
            int width = _fireBitmap.PixelWidth;
            int height = _fireBitmap.PixelHeight;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * width + x;
                    int pixel = _fireBitmap.Pixels[index];
                                       

                    // Two shifts drop B and G, leaving the byte that is R in ARGB order.
                    pixel = pixel >> 8;

                    pixel = pixel >> 8;
                    int R = pixel & 0xFF;
                    pixel = pixel >> 8;

                    // Only hot pixels are kept. With this palette, red reaches 130 from index 33
                    // (red 132) upward, so intensities 0 to 32, the dark end of the ramp, leave
                    // the background showing.
                    if (R >= 130)
                    {
                        bitmapFinaly.Pixels[index] = _fireBitmap.Pixels[index];
                    }
                }

            }
        }
        /// <summary>
        /// 根据FireGenerator的值，进行逐帧更新
        /// </summary>
        private void UpdateFire()
        {
            _fireGenerator.UpdateFire();
            // With the default start of 0, a 200 × 100 fire paints indices 199 up to 19 899 of its
            // 20 000 pixels.
            int start = (FIRE_HEIGHT_START * (FIRE_WIDTH - 1)) + (FIRE_WIDTH - 1);
            int stop = ((FIRE_HEIGHT - 1) * (FIRE_WIDTH - 1)) + (FIRE_WIDTH - 1);

            for (int i = start; i < stop; i++)
            {
                int intensity = _fireGenerator.FireData[i];

                Color color = ColorPallette[intensity];

                // Packs the colour as A, R, G, B from the high byte to the low byte, the layout
                // that ScanBitmap unpacks.
                _fireBitmap.Pixels[i] = (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
            }

            _fireBitmap.Invalidate();
        }


        /// <summary>
        /// 根据火焰的RGB值(保存的数据给定了，为黑、红、黄 、白)。生成火焰颜色表
        /// </summary>
        /// <returns></returns>
        private List<Color> GenerateFirePalette()
        {
            List<Color> ret = new List<Color>();

            // Pre-fills 256 slots so that the four bands below can be assigned by index.
            for (int i = 0; i <= 255; i++)
            {
                ret.Add(new Color());
            }

            // Each pass fills one entry in each 64-entry band: 0–63 ramps red up from black,
            // 64–127 ramps green under full red, 128–191 ramps blue under full red and green, and
            // 192–255 is white. For example, intensity 100 falls in the second band at i = 36,
            // giving R 255, G 144, B 0.
            for (int i = 0; i < 64; i++)
            {
                Color Black = new Color();
                Black.R = (byte)(i * 4);
                Black.G = 0;
                Black.B = 0;
                Black.A = 255;
                ret[i] = Black;

                Color Red = new Color();
                Red.R = 255;
                Red.G = (byte)(i * 4);
                Red.B = 0;
                Red.A = 255;
                ret[i + 64] = Red;

                Color Yellow = new Color();
                Yellow.R = 255;
                Yellow.G = 255;
                Yellow.B = (byte)(i * 4);
                Yellow.A = 255;
                ret[i + 128] = Yellow;

                Color White = new Color();
                White.R = 255;
                White.G = 255;
                White.B = 255;
                White.A = 255;
                ret[i + 192] = White;
            }

            return ret;
        }
    }
}
