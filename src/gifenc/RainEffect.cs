/*
 * Hands frame generation to a GifEffect.Rain built once from the first frame. Every later call
 * ignores its bmp argument and returns the rain object's current bitmap through MergerLogo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class RainEffect:BaseEffect
    {
        /// <summary>
        /// 下雨类对象
        /// </summary>
        GifEffect.Rain rain;

        /// <summary>
        /// 核心函数
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            if (rain==null)
            {
                //对象初始化一次就可以，根据创建对象的图片
                rain = new GifEffect.Rain(bmp,bmp.PixelWidth,bmp.PixelHeight);
            }

            return MergerLogo(rain.getCurrentBitmap());
        }
    }
}
