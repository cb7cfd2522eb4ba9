/*
 * Cuts the first frame into a grid of small tiles on a Canvas, and from the sixth frame on, nudges
 * every tile sideways and down by random amounts. Each frame renders the canvas and passes it
 * through MergerLogo. Tiles in the left half of each grid row drift right and tiles in the right
 * half drift left, and once a move would cross the middle they only fall. The canvas and its tiles
 * persist across frames, so later frames reuse the first frame's pixels and only the tile
 * positions change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;


namespace gifenc
{
    /// <summary>
    /// 效果——电视机干扰
    /// </summary>
    public class RubbishEffect : BaseEffect
    {
        List<WriteableBitmap> BitmapList = new List<WriteableBitmap>();

        private WriteableBitmap _wbRubbish;

        /// <summary>
        /// rowCount is used as the tile width in pixels and columnCount as the tile height.
        /// </summary>
        int rowCount;
        int columnCount;

        /// <summary>
        /// Extra tile columns and rows added so the grid reaches the image edges; see
        /// getRubbishImage.
        /// </summary>
        int valuew;
        int valueh;

        Canvas canvas = new Canvas();
        Random rand = new Random(10);
        int _Index = 0;
        /// <summary>
        /// 处理每帧的效果
        /// </summary>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {

            // _wbRubbish is null only before the first frame, so the tile grid is cut once from
            // that frame.
            if (_wbRubbish == null)
            {
                canvas.Width = bmp.PixelWidth;
                canvas.Height = bmp.PixelHeight;
                getRubbishImage(bmp);

            }
            // _Index counts frames, so frames 0 to 4 keep the tiles in place and movement starts
            // with the sixth frame.
            if (_Index >= 5)
                getCurrentBitmap(bmp);
    
            // The whole canvas is re-rendered each frame so the moved tiles show in the output.
            _wbRubbish = new WriteableBitmap(canvas, null);
            _wbRubbish.Invalidate();  
            _Index++;
            return MergerLogo(_wbRubbish);


        }

    
        /// <summary>
        /// 得到最原始的图片
        /// </summary>
        private void getRubbishImage(WriteableBitmap bitmap)
        {

            int imagewidth = bitmap.PixelWidth;
            int imageheight = bitmap.PixelHeight;


            // A 350x280 frame gives 5 and 4, so tiles are 5x4 pixels. Convert.ToInt32 rounds to
            // the nearest integer with ties to even, so 3.5 becomes 4.
            double rowValue = Convert.ToDouble(imagewidth) / 70;
            double columnValue = Convert.ToDouble(imageheight) / 70;

            rowCount = Convert.ToInt32(rowValue);
            columnCount = Convert.ToInt32(columnValue);

            // The rounding leftover is converted into extra tiles. For a 380-pixel width, 380/70 =
            // 5.43 rounds to 5, and 0.43 * 70 / 5 gives 6 extra columns.
            valuew = Convert.ToInt32((rowValue - Convert.ToDouble(rowCount)) * 70 / rowCount);
            valueh = Convert.ToInt32((columnValue - Convert.ToDouble(columnCount)) * 70 / columnCount);

            Image img = new Image();
            img.Source = bitmap;

            TranslateTransform ptsFrom = new TranslateTransform();

            // The grid has 70 + valueh + 1 rows and 70 + valuew + 1 columns. For the 380-pixel
            // example, that is 77 columns of 5 pixels, spanning 385 pixels.
            for (int j = 0; j < 70 + valueh + 1; j++)
            {
                for (int i = 0; i < 70 + valuew + 1; i++)
                {
                    // Negative offsets shift the source so that the tile at column i, row j lands
                    // at the tile bitmap's origin.
                    ptsFrom.X = -i * rowCount;
                    ptsFrom.Y = -j * columnCount;

                    WriteableBitmap sourceImage = new WriteableBitmap(rowCount, columnCount);
                    sourceImage.Render(img, ptsFrom);

                    sourceImage.Invalidate();



                    Image img2 = new Image();
                    img2.Source = sourceImage;

                    // Tiles are added row by row, which the index arithmetic in getCurrentBitmap
                    // relies on.
                    canvas.Children.Add(img2);

                    img2.SetValue(Canvas.LeftProperty, Convert.ToDouble(i * rowCount));
                    img2.SetValue(Canvas.TopProperty, Convert.ToDouble(j * columnCount));


                }
            }



        }

        /// <summary>
        /// 获取当前帧位图
        /// </summary>
        private void getCurrentBitmap(WriteableBitmap bmp)
        {
            for (int i = 0; i < canvas.Children.Count; i++)
            {
               
                double left = Convert.ToDouble(canvas.Children[i].GetValue(Canvas.LeftProperty));

                double top = Convert.ToDouble(canvas.Children[i].GetValue(Canvas.TopProperty));

                // i % rowLength is the tile's column within its row. With 77 columns, integer
                // division gives 77 / 2 = 38, so columns 38 and up move left.
                if (i % (70 + valuew + 1) >= (70 + valuew + 1) / 2)
                {
                    // Next(3, 5) gives a step of 3 or 4 pixels.
                    double posvalue = left - Convert.ToDouble(rand.Next(3, 5));

                    // The middle is bmp.PixelWidth / 2 by integer division. A tile whose new left
                    // edge would pass it keeps its left edge and falls 20 to 34 pixels instead.
                    if (posvalue < bmp.PixelWidth / 2)
                    {
                        canvas.Children[i].SetValue(Canvas.TopProperty, top + Convert.ToDouble(rand.Next(20, 35)));

                    }
                    else
                    {

                        // Otherwise the tile takes the sideways step and falls 14 to 27 pixels.
                        canvas.Children[i].SetValue(Canvas.LeftProperty, posvalue);
                        canvas.Children[i].SetValue(Canvas.TopProperty, top + Convert.ToDouble(rand.Next(14, 28)));

                    }



                }
                else
                {
                    // Mirror of the branch above: left-half tiles step right while they stay at or
                    // before the middle.
                    double posvalue = left + Convert.ToDouble(rand.Next(3, 5));

                    if (posvalue > bmp.PixelWidth / 2)
                    {
                        canvas.Children[i].SetValue(Canvas.TopProperty, top + Convert.ToDouble(rand.Next(20, 35)));

                    }
                    else
                    {
                        canvas.Children[i].SetValue(Canvas.LeftProperty, posvalue);
                        canvas.Children[i].SetValue(Canvas.TopProperty, top + Convert.ToDouble(rand.Next(14, 28)));

                    }


                }

                

            }
 
        }

    }
}
