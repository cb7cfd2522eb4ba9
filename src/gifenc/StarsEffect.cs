/*
 * Scatters white four-pointed stars over each frame. A star polygon is drawn once into the 100 ×
 * 100 _wbStar, and fifty positions are picked once from the first frame. Each ProcessFrame then
 * renders the frame into a fresh _wbCurrent and stamps the star at every stored position with a
 * new random size, so the stars stay in place and appear to twinkle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class StarsEffect : BaseEffect
    {
        //定义了两组随机数
        Random randStarPointX = new Random(DateTime.Now.Second);
        /// <summary>
        /// Seeded from the current second, so two runs started in the same second of a minute get
        /// the same star layout.
        /// </summary>
        Random randStarPointY = new Random(Math.Abs(DateTime.Now.Second - 7));
        //星星的随机位置信息
        List<Point> StarPositionList = new List<Point>();

        Random randStar = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// 星星画布精灵
        /// </summary>
        Image image = new Image();//星星画布精灵
        /// <summary>
        /// 背景精灵
        /// </summary>
        Image image2 = new Image();//背景图片精灵

        //星星
        WriteableBitmap _wbStar;
        //背景
        WriteableBitmap _wbCurrent;
        //渲染星星的多边形
        Polygon polygon;
        //star画布
        Canvas canvas;


        /// <summary>
        /// 核心函数--->多边形的坐标点的连接形成星星
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            image2.Source = bmp;
            image2.Width = bmp.PixelWidth;
            image2.Height = bmp.PixelHeight;
            // A new bitmap every frame, so stamps from earlier frames do not carry over.
            _wbCurrent = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            _wbCurrent.Render(image2, null);
            _wbCurrent.Invalidate();
            getCurrentStarBitmap(bmp);
            //对获得的图片对象进行图片揉合
            return MergerLogo(_wbCurrent);
        }
        /// <summary>
        /// 随机产生以一位坐标开始的星星（本质上就是一个多边形）
        /// </summary>
        /// <param name="bmp"></param>
        private void getCurrentStarBitmap(WriteableBitmap bmp)
        {
            // Order matters: getPolygon also creates canvas, which the _wbStar render below needs.
            if (polygon == null)
            {
                getPolygon();
            }
            if (_wbStar == null)
            {
                _wbStar = new WriteableBitmap(100, 100);
                _wbStar.Render(canvas, null);
                _wbStar.Invalidate();
            }
            if (StarPositionList.Count == 0)
            {
                getStarPosition(bmp);//获得随机产生的多边形坐标点
            }
            TranslateTransform transLate = new TranslateTransform();
            // The loop bound matches the fifty positions that getStarPosition stores, so every
            // index is filled.
            for (int i = 0; i < 50; i++)
            {
                // Size is 5 to 14 pixels, chosen anew each frame; the image element scales the 100
                // × 100 star bitmap down to it.
                setStarSize(randStar.Next(5, 15));
                transLate.X = StarPositionList[i].X;
                transLate.Y = StarPositionList[i].Y;
                _wbCurrent.Render(image, transLate);
                _wbCurrent.Invalidate();

            }
        }
        /// <summary>
        /// 设置缩放
        /// </summary>
        /// <param name="iSize"></param>
        private void setStarSize(int iSize)
        {
            // Reassigns the same source each time; only Width and Height change between stars.
            image.Source = _wbStar;
            image.Width = iSize;
            image.Height = iSize;
        }
        /// <summary>
        /// 获得随机产生的多边形坐标点
        /// </summary>
        /// <param name="bmp"></param>
        private void getStarPosition(WriteableBitmap bmp)
        {
            for (int i = 0; i < 50; i++)
            {
                // Keeps stars at least 5 pixels from the right and bottom edges. A frame narrower
                // or shorter than 5 pixels makes Next throw.
                Point pt = new Point(randStarPointX.Next(0, bmp.PixelWidth - 5), randStarPointY.Next(0, bmp.PixelHeight - 5));
                StarPositionList.Add(pt);
            }
        }
        /// <summary>
        /// 根据星星的坐标点形成多边形
        /// </summary>
        private void getPolygon()
        {
            //定义点
            Point p1 = new Point(0, 50);
            // The tips sit at the middle of each side of the 100 × 100 box and alternate with
            // inner points near (38, 38), giving a four-pointed star.
            Point p2 = new Point(38, 38);
            Point p3 = new Point(50, 0);
            Point p4 = new Point(62, 38);
            Point p5 = new Point(100, 50);
            Point p6 = new Point(60, 60);
            Point p7 = new Point(50, 100);
            Point p8 = new Point(38, 62);
            //按p1,p2...p8的顺序创建8个点的多边形
            PointCollection myPointCollection = new PointCollection();
            myPointCollection.Add(p1);
            myPointCollection.Add(p2);
            myPointCollection.Add(p3);
            myPointCollection.Add(p4);
            myPointCollection.Add(p5);
            myPointCollection.Add(p6);
            myPointCollection.Add(p7);
            myPointCollection.Add(p8);
            //创建多边形类型（Polygon)
            polygon = new Polygon();
            polygon.Points = myPointCollection;
            //填充颜色
            polygon.Fill = new SolidColorBrush(Colors.White);

            //创建画布
            canvas = new Canvas();
            canvas.Width = 100;
            canvas.Height = 100;

            //将多边形加入画布
            canvas.Children.Add(polygon);

            
        }
    }
}
