/*
 * Blurs each frame with a radius that shrinks by one per call: ProcessFrame renders the frame
 * through a platform blur effect into _wbBlur, steps the radius down, and passes the blurred copy
 * to the inherited MergerLogo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// 实现动画的逐帧模糊变化
    /// </summary>
    public class BlurEffect:BaseEffect
    {
        /// <summary>
        /// 模糊值
        /// </summary>
        double _dRadius = 15;
        /// <summary>
        /// 核心方法：只要继承BaseEffect然后重写  public override WriteableBitmap ProcessFrame(WriteableBitmap bmp) 较可以实现。细节参照该类
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            //处理图片获得新的图片
            getBlurBitmap(bmp);
            // The frame just drawn used the old radius, so successive calls blur with 15, 14, … 1
            // and then start again at 15, a cycle of 15 frames.
            _dRadius--;
            if (_dRadius <= 0)
            {
                _dRadius = 15;
            }
            return MergerLogo(_wbBlur);
        }
        #region 图片精灵处理
        /// <summary>
        /// 处理图片的模糊等特效
        /// </summary>
        WriteableBitmap _wbBlur;
        private void  getBlurBitmap(WriteableBitmap bmp)
        {
            //转换任意的sprite元素
            Image img = new Image();
            img.Source = bmp;
            // Sizing the element to the pixel dimensions makes the rendered image fill the new
            // bitmap one-to-one.
            img.Width = bmp.PixelWidth;
            img.Height = bmp.PixelHeight;

            //模糊处理
            System.Windows.Media.Effects.BlurEffect be = new System.Windows.Media.Effects.BlurEffect();
            be.Radius = _dRadius;
            img.Effect = be;

            //在WriteableBitmap画布上绘制处理后的图片
            _wbBlur = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            _wbBlur.Render(img, null);
            _wbBlur.Invalidate();
        }
        #endregion
    }
}
