/*
 * Cuts the first frame into a 3-by-2 grid of interlocking jigsaw pieces, then reveals them one per
 * call on a bitmap that persists across frames, ending with the live frame in full. ProcessFrame
 * does the cutting once and calls each of six piece builders twice in a row. The shared
 * _bIsAddPath flag flips on every builder call, so one call of each pair returns the frame clipped
 * to the piece and the other builds a stroked outline Path instead. The top-middle, bottom-left
 * and bottom-right outlines go onto canvas2, canvas4 and canvas6. Between them those three
 * outlines run along every seam of the grid, and ProcessFrame redraws those canvases over each
 * frame. Every builder first calls getInitValue, so all cut lines are scaled from the same cell
 * size.
 */
using Viscomsoft.Silverlight.ImageEffect;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
namespace gifenc
{
    /// <summary>
    /// State set on the first frame lasts for the life of the instance. Nothing in this class
    /// resets _wtSource, iIndex or the piece list, so one instance drives one reveal sequence.
    /// </summary>
    public class PuzzleEffect2 : BaseEffect
    {
        Canvas canvasPutIn;
        /// <summary>
        /// Null until the first frame. Creating it marks setup as done, and it then gathers every
        /// piece and outline drawn, since nothing in this class clears it between frames. Its size
        /// is fixed by the first frame.
        /// </summary>
        WriteableBitmap _wtSource;
        double _RateY;
        double _RateX;
        WriteableBitmap bitmap2;
        double _Rate = 0.6666;

        /// <summary>
        /// Returns the reveal image for the current call. The first call sizes the outline
        /// canvases, cuts the six pieces from bmp and allocates _wtSource. Every call then advances
        /// iIndex, draws that step's image over what earlier calls left and draws the outlines on
        /// top.
        /// </summary>
        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // Setup is keyed on _wtSource rather than a separate flag, so the pieces always come
            // from the first frame passed in; later frames only appear at step 6.
            if (_wtSource == null)
            {
                // The canvases take the frame's pixel size because the outline paths are built in
                // the same pixel coordinates as the clipped pieces.
                canvas.Width = bmp.PixelWidth;
                canvas.Height = bmp.PixelHeight;
                canvas.Children.Clear();

                canvas2.Width = bmp.PixelWidth;
                canvas2.Height = bmp.PixelHeight;
                canvas2.Children.Clear();

                canvas4.Width = bmp.PixelWidth;
                canvas4.Height = bmp.PixelHeight;
                canvas4.Children.Clear();

                canvas6.Width = bmp.PixelWidth;
                canvas6.Height = bmp.PixelHeight;
                canvas6.Children.Clear();

                // The two calls per builder work as a pair. With _bIsAddPath false on entry, the
                // first call returns the clipped piece and sets the flag, and the second builds
                // the outline and clears it. If the flag were true on entry the roles would swap,
                // and the null branch covers that by keeping the second call's bitmap. Either way
                // the pair stores one bitmap and leaves the flag as it found it.
                CollectionBitmap collectionBitmap = new CollectionBitmap();

                WriteableBitmap firstBmp = getFirstImage(bmp);
                if (firstBmp == null)
                {
                    collectionBitmap.bmp = getFirstImage(bmp);
                }
                else
                {
                    collectionBitmap.bmp = firstBmp;
                    getFirstImage(bmp);
                }
                // List positions follow the grid: 0 to 2 are the top row from left to right, and 3
                // to 5 are the bottom row.
                CollectionBitmaplist.Add(collectionBitmap);

                CollectionBitmap collectionBitmap1 = new CollectionBitmap();
                WriteableBitmap secondBmp = getsecondImage(bmp);
                if (secondBmp == null)
                {
                    collectionBitmap1.bmp = getsecondImage(bmp);
                }
                else
                {
                    collectionBitmap1.bmp = secondBmp;
                    // This is the call that puts the top-middle outline on canvas2. In the null
                    // branch the first call already did that.
                    getsecondImage(bmp);
                }
                CollectionBitmaplist.Add(collectionBitmap1);


                CollectionBitmap collectionBitmap2 = new CollectionBitmap();
                WriteableBitmap thirdBmp = getthirdImage(bmp);
                if (thirdBmp == null)
                {
                    collectionBitmap2.bmp = getthirdImage(bmp);
                }
                else
                {
                    collectionBitmap2.bmp = thirdBmp;
                    getthirdImage(bmp);
                }
                CollectionBitmaplist.Add(collectionBitmap2);



                CollectionBitmap collectionBitmap3 = new CollectionBitmap();
                WriteableBitmap fourthBmp = getfourthImage(bmp);
                if (fourthBmp == null)
                {
                    collectionBitmap3.bmp = getfourthImage(bmp);
                }
                else
                {
                    collectionBitmap3.bmp = fourthBmp;
                    // This is the call that puts the bottom-left outline on canvas4. In the null
                    // branch the first call already did that.
                    getfourthImage(bmp);
                }
                CollectionBitmaplist.Add(collectionBitmap3);




                CollectionBitmap collectionBitmap4 = new CollectionBitmap();
                WriteableBitmap fiveBmp = getfiveImage(bmp);
                if (fiveBmp == null)
                {
                    collectionBitmap4.bmp = getfiveImage(bmp);
                }
                else
                {
                    collectionBitmap4.bmp = fiveBmp;
                    getfiveImage(bmp);
                }
                CollectionBitmaplist.Add(collectionBitmap4);


                CollectionBitmap collectionBitmap5 = new CollectionBitmap();
                WriteableBitmap sixBmp = getsixImage(bmp);
                if (sixBmp == null)
                {
                    collectionBitmap5.bmp = getsixImage(bmp);
                }
                else
                {
                    collectionBitmap5.bmp = sixBmp;
                    // This is the call that puts the bottom-right outline on canvas6. In the null
                    // branch the first call already did that.
                    getsixImage(bmp);
                }
                CollectionBitmaplist.Add(collectionBitmap5);

                // It is allocated only after all six pieces are stored, and it starts blank, so
                // step 0 shows a single piece.
                _wtSource = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            }

            // iIndex starts at -1, so the first call is step 0. It is held at 6, and every later
            // frame repeats step 6.
            iIndex++;
            if (iIndex > 6)
            {
                iIndex = 6;
            }

            // Steps 0 to 5 add pieces in this order: top-middle, bottom-left, bottom-right,
            // bottom-middle, top-right, top-left. Step 6 draws the current bmp whole. Each piece
            // bitmap is frame-sized and empty outside its clip. Rendering it at the origin
            // therefore places it in its own cell and keeps the pieces drawn on earlier calls.
            Image img = new Image();
            if (iIndex == 1)
            {
                img.Source = CollectionBitmaplist[3].bmp;
            }
            else if (iIndex == 0)
            {
                img.Source = CollectionBitmaplist[1].bmp;
            }
            else if (iIndex == 2)
            {
                img.Source = CollectionBitmaplist[5].bmp;
            }
            else if (iIndex == 3)
            {
                img.Source = CollectionBitmaplist[4].bmp;
            }
            else if (iIndex == 4)
            {
                img.Source = CollectionBitmaplist[2].bmp;
            }
            else if (iIndex == 5)
            {
                img.Source = CollectionBitmaplist[0].bmp;
            }
            else if (iIndex == 6)
            {
                img.Source = bmp;
            }

            // Render draws on top of what _wtSource already holds, and the Invalidate after it
            // makes the rendered content show in the bitmap's pixels.
            _wtSource.Render(img, null);
            _wtSource.Invalidate();

            // Outlines are drawn after the piece so the seams stay visible over it. Step 0 draws
            // canvas2 only, step 1 adds canvas4, and from step 2 on all three are drawn. canvas2
            // always goes last.
            if (iIndex == 0)
            {
                _wtSource.Render(canvas2, null);
                _wtSource.Invalidate();
            }
            else if (iIndex == 1)
            {
                _wtSource.Render(canvas4, null);
                _wtSource.Invalidate();
                _wtSource.Render(canvas2, null);
                _wtSource.Invalidate();
            }
            else
            {
                _wtSource.Render(canvas6, null);
                _wtSource.Invalidate();
                _wtSource.Render(canvas4, null);
                _wtSource.Invalidate();
                _wtSource.Render(canvas2, null);
                _wtSource.Invalidate();
            }
            // The same _wtSource instance is passed to the base class's MergerLogo on every call.
            return MergerLogo(_wtSource);
        }

        /// <summary>
        /// Scratch list shared by every curve. It is cleared, filled from curvyCoords and then
        /// copied into a new PointCollection, so no segment holds onto it.
        /// </summary>
        List<Point> listPoint = new List<Point>();
        bool _bIsDrawRow = true;
        int _RowCount = 2;
        int _ColumnCount = 3;
        List<columnValue> columnValuelist = new List<columnValue>();
        List<rowValue> rowValuelist = new List<rowValue>();

        /// <summary>
        /// The six cut pieces in grid order, filled once during setup and read by index in
        /// ProcessFrame.
        /// </summary>
        List<CollectionBitmap> CollectionBitmaplist = new List<CollectionBitmap>();

        /// <summary>
        /// Splits the frame into 3 columns and 2 rows. For a 300 by 300 frame, rowWidth is 100 (one
        /// column's width) and coloumHeight is 150 (one row's height). Each builder calls this
        /// first, so the grid always matches the bmp it was given.
        /// </summary>
        void getInitValue(WriteableBitmap bmp)
        {
            rowWidth = (double)bmp.PixelWidth / _ColumnCount;
            coloumHeight = (double)bmp.PixelHeight / _RowCount;
        }
        double rowWidth;
        double coloumHeight;
        double iValueX;


        /// <summary>
        /// Outlines the top-left cell. The path runs down the left border, along the row seam with
        /// a tab bulging up into the cell, up the column seam with a bulge to the left into the
        /// cell, and back along the top. It returns the frame clipped to that shape, or null in
        /// outline mode.
        /// </summary>
        WriteableBitmap getFirstImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);

            Image img = new Image();
            img.Source = bmp;


            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = true;
            pathFigure.StartPoint = new Point(0, 0);

            LineSegment LineSegment2 = new LineSegment();
            LineSegment2.Point = new Point(0, coloumHeight);
            pathFigure.Segments.Add(LineSegment2);




            // For the horizontal seam, the along values are percentages of one column width.
            double _XBaonei = rowWidth / 100;

            // Eighteen (along, across) pairs, both given as percentages of the cell. Along runs
            // from 0 to 100 over the seam, and negative across values lift the curve above the row
            // boundary. PolyBezierSegment takes the points in threes, which gives six cubic
            // curves.
            curvyCoords = new double[]{  
                0, 0,
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5,
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // This maps each pair onto the row seam: x = along * rowWidth / 100 and y =
                // (across + 100) * coloumHeight / 100. With rowWidth 100 and coloumHeight 150, the
                // pair (50, -20) becomes (50, 120), which is 30 pixels above the seam at 150.
                listPoint.Add(new Point(((curvyCoords[i] + 0) * _XBaonei), ((curvyCoords[i + 1] + 100)) * (coloumHeight / 100)));
            }

            PolyBezierSegment PolyBezierSegment2 = new PolyBezierSegment();
            PointCollection PointCollection2 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection2.Add(listPoint[i]);
            }
            PolyBezierSegment2.Points = PointCollection2;
            pathFigure.Segments.Add(PolyBezierSegment2);





            LineSegment LineSegment3 = new LineSegment();
            LineSegment3.Point = new Point(rowWidth, coloumHeight);
            pathFigure.Segments.Add(LineSegment3);

            // The column seam is vertical, so along values now scale by row height and across
            // values by column width.
            _XBaonei = coloumHeight / 100;

            // The same tab profile turned sideways. Negative across values push the bulge left of
            // the column seam, and along goes from 0 to -100, so the curve climbs from the row
            // seam to the top edge.
            curvyCoords = new double[]{  
                -5, 0,
                 0, -35, 
                -10, -38, 
                -10, -38, 
                -15, -40, 
                -20, -38,
                -20, -38, 
                -35, -20, 
                -35, -50, 
                -35, -50, 
                -35, -80, 
                -20, -62, 
                -20, -62, 
                -15, -60, 
                -10, -62, 
                -10, -62, 
                0, -65, 
                -5, -100 };

            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // x = (across + 100) * rowWidth / 100 and y = (along + 100) * coloumHeight / 100.
                // In the 100 by 150 cell, (-35, -50) gives (65, 75), so the bulge reaches 35
                // pixels left of the seam at mid-height. The first and last pairs sit at across
                // -5, which puts the curve's ends at x 95.
                listPoint.Add(new Point((curvyCoords[i] + 100) * ((rowWidth) / 100), (curvyCoords[i + 1] + 100) * _XBaonei));
            }

            PolyBezierSegment polyBezierSegment4 = new PolyBezierSegment();
            PointCollection pointCollection4 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection4.Add(listPoint[i]);
            }
            polyBezierSegment4.Points = pointCollection4;
            pathFigure.Segments.Add(polyBezierSegment4);

            _XBaonei = rowWidth / 100;

            // Runs to the top-right corner of the cell. IsClosed then draws the top border back to
            // (0, 0).
            LineSegment LineSegment4 = new LineSegment();
            iValueX = (100) * _XBaonei;
            LineSegment4.Point = new Point((100) * _XBaonei, 0);
            pathFigure.Segments.Add(LineSegment4);

            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure);


            // Outline mode draws no pixels. It builds a black 1-pixel Path over the same geometry
            // with a faint white drop shadow, then clears the flag so the next builder call cuts a
            // piece again.
            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = Direction;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                _bIsAddPath = false;
                return null;
            }



            // The clip is set on the Image rather than on the bitmap, so Render paints only the
            // piece. The output keeps the full frame size, and the piece stays where it was in the
            // frame.
            img.Clip = null;
            img.Clip = myPathGeometry1;

            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();




            // Setting the flag makes the paired call that follows build the outline.
            _bIsAddPath = true;
            return wt;
        }

        /// <summary>
        /// Toggle shared by all six builders. Each call flips it, so consecutive calls alternate
        /// between a cut piece and an outline. It starts false, so the first call of each pair in
        /// ProcessFrame is the one that cuts.
        /// </summary>
        bool _bIsAddPath = false;
        /// <summary>
        /// Outlines the top-middle cell. The path starts at its top-left corner and runs down the
        /// left seam, along the bottom seam, up the right seam and back across the top. In outline
        /// mode the path is added to canvas2.
        /// </summary>
        WriteableBitmap getsecondImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);

            Image img = new Image();
            img.Source = bmp;

            PathFigure pathFigure1 = new PathFigure();
            pathFigure1.IsClosed = true;
            pathFigure1.StartPoint = new Point(rowWidth, 0);

            double _XBaonei = coloumHeight / 100;

            // The left seam uses the same points as the top-left piece's right seam, listed in
            // reverse. Its across values are negative, so this piece bulges into the top-left
            // cell.
            curvyCoords = new double[]{  
                -5, 0, 
                0, 35,  
                -10, 38, 
                -10, 38, 
                -15, 40,
                -20, 38,
                -20, 38,
                -35, 20, 
                -35, 50, 	
                -35, 50, 
                -35, 80, 
                -20, 62, 
                -20, 62, 
                -15, 60, 
                -10, 62, 
                -10, 62, 
                0, 65, 
                -5, 100, 
            };

            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // y = along * coloumHeight / 100 with no +100 offset, because this seam is walked
                // downward from y 0. In the 100 by 150 cell, (0, 35) maps to (100, 52.5), the same
                // point the top-left piece reaches with (0, -65).
                listPoint.Add(new Point((curvyCoords[i] + 100) * ((rowWidth) / 100), (curvyCoords[i + 1] + 0) * _XBaonei));
            }

            PolyBezierSegment PolyBezierSegment1 = new PolyBezierSegment();
            PointCollection PointCollection1 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection1.Add(listPoint[i]);
            }
            PolyBezierSegment1.Points = PointCollection1;
            pathFigure1.Segments.Add(PolyBezierSegment1);

            // The bottom seam of the middle column uses the top-left piece's row-seam points moved
            // right by one column width.
            _XBaonei = rowWidth / 100;

            curvyCoords = new double[]{  
                0, 0, 
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5, 
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0, 
            };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // In the 100 by 150 cell, (50, -20) maps to (150, 120): the tab rises into this
                // cell above the seam at 150.
                listPoint.Add(new Point(((curvyCoords[i] + 0) * _XBaonei + (rowWidth)), ((curvyCoords[i + 1] + 100)) * (coloumHeight / 100)));
            }

            PolyBezierSegment polyBezierSegment2 = new PolyBezierSegment();
            PointCollection pointCollection2 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection2.Add(listPoint[i]);
            }
            polyBezierSegment2.Points = pointCollection2;
            pathFigure1.Segments.Add(polyBezierSegment2);




            _XBaonei = coloumHeight / 100;

            // The right seam, one column further right. It bulges left into this cell, in the same
            // place the top-right piece's left seam bulges.
            curvyCoords = new double[]{  
                -5, 0,
                 0, -35, 
                -10, -38, 
                -10, -38, 
                -15, -40, 
                -20, -38,
                -20, -38, 
                -35, -20, 	
                -35, -50, 
                -35, -50,
                -35, -80, 
                -20, -62, 
                -20, -62, 
                -15, -60, 
                -10, -62, 
                -10, -62, 
                0, -65, 
                -5, -100 };

            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // x = (across + 100) * rowWidth / 100 + rowWidth, so (-35, -50) gives (165, 75) in
                // the 100 by 150 cell.
                listPoint.Add(new Point((curvyCoords[i] + 100) * ((rowWidth) / 100) + rowWidth, (curvyCoords[i + 1] + 100) * _XBaonei));
            }

            PolyBezierSegment polyBezierSegment4 = new PolyBezierSegment();
            PointCollection pointCollection4 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection4.Add(listPoint[i]);
            }
            polyBezierSegment4.Points = pointCollection4;
            pathFigure1.Segments.Add(polyBezierSegment4);

            _XBaonei = rowWidth / 100;

            LineSegment LineSegment2 = new LineSegment();
            // Runs to the top-right corner of the middle column. Closing the figure then draws the
            // top border back to (rowWidth, 0).
            LineSegment2.Point = new Point((rowWidth) * 2, 0);
            pathFigure1.Segments.Add(LineSegment2);

            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure1);

            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = Direction;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                // canvas2 keeps this path, and ProcessFrame renders it over the output from step 0
                // onward.
                canvas2.Children.Add(path);
                _bIsAddPath = false;
                return null;
            }



            img.Clip = null;
            img.Clip = myPathGeometry1;

            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();


            _bIsAddPath = true;
            return wt;
        }
        /// <summary>
        /// Outlines the top-right cell. The path starts at its top-left corner and runs down the
        /// left seam and along the bottom seam. The frame's right edge and the top edge finish the
        /// figure.
        /// </summary>
        WriteableBitmap getthirdImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);

            Image img = new Image();
            img.Source = bmp;


            PathFigure pathFigure1 = new PathFigure();
            pathFigure1.IsClosed = true;
            pathFigure1.StartPoint = new Point((rowWidth) * 2, 0);

            double _XBaonei = coloumHeight / 100;


            curvyCoords = new double[]{  
                -5, 0, 
                0, 35,  
                -10, 38, 
                -10, 38, 
                -15, 40,
                -20, 38,
                -20, 38,
                -35, 20, 
                -35, 50, 	
                -35, 50, 
                -35, 80, 
                -20, 62, 
                -20, 62, 
                -15, 60, 
                -10, 62, 
                -10, 62, 
                0, 65, 
                -5, 100 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // x = across * rowWidth / 100 + 2 * rowWidth, the same x the top-middle piece's
                // right seam reaches. In the 100 by 150 cell, (0, 35) gives (200, 52.5), matching
                // that piece's (0, -65).
                listPoint.Add(new Point(curvyCoords[i] * ((rowWidth) / 100) + (rowWidth) * 2, (curvyCoords[i + 1] + 0) * _XBaonei));
            }

            PolyBezierSegment PolyBezierSegment1 = new PolyBezierSegment();
            PointCollection PointCollection1 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection1.Add(listPoint[i]);
            }
            PolyBezierSegment1.Points = PointCollection1;
            pathFigure1.Segments.Add(PolyBezierSegment1);

            _XBaonei = rowWidth / 100;

            curvyCoords = new double[]{  
                0, 0, 
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5, 
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // Row seam shifted two columns right. In the 100 by 150 cell, (50, -20) maps to
                // (250, 120).
                listPoint.Add(new Point(((curvyCoords[i] + 0) * _XBaonei + (rowWidth) * 2), ((curvyCoords[i + 1] + 100)) * (coloumHeight / 100)));
            }

            PolyBezierSegment polyBezierSegment2 = new PolyBezierSegment();
            PointCollection pointCollection2 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection2.Add(listPoint[i]);
            }
            polyBezierSegment2.Points = pointCollection2;
            pathFigure1.Segments.Add(polyBezierSegment2);




            _XBaonei = rowWidth / 100;

            LineSegment LineSegment3 = new LineSegment();
            // This cell sits on the frame's right edge, so a straight line replaces the seam.
            // Closing the figure draws the top border.
            LineSegment3.Point = new Point((rowWidth) * 3, 0);
            pathFigure1.Segments.Add(LineSegment3);

            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure1);


            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = 315;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                _bIsAddPath = false;
                return null;
            }



            img.Clip = null;
            img.Clip = myPathGeometry1;

            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();


            _bIsAddPath = true;
            return wt;

        }
        /// <summary>
        /// Outlines the bottom-left cell. The path starts at the left end of the row seam, goes
        /// along it, down the column seam, and then along the bottom and left borders. In outline
        /// mode the path is added to canvas4.
        /// </summary>
        WriteableBitmap getfourthImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);

            Image img = new Image();
            img.Source = bmp;

            PathFigure pathFigure1 = new PathFigure();
            pathFigure1.IsClosed = true;

            #region
            pathFigure1.StartPoint = new Point(0, (coloumHeight));

            double _XBaonei = rowWidth / 100;

            curvyCoords = new double[]{  
                0, 0, 
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5, 
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // Same points and same start as the top-left piece's bottom seam, so these two
                // cells share that curve.
                listPoint.Add(new Point((curvyCoords[i] + 0) * _XBaonei, (curvyCoords[i + 1] + 100) * (coloumHeight / 100)));

            }

            PolyBezierSegment PolyBezierSegment1 = new PolyBezierSegment();
            PointCollection PointCollection1 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection1.Add(listPoint[i]);
            }
            PolyBezierSegment1.Points = PointCollection1;
            pathFigure1.Segments.Add(PolyBezierSegment1);

            _XBaonei = coloumHeight / 100;

            curvyCoords = new double[]{  
                -5, 0,
                 0, -35, 
                -10, -38, 
                -10, -38, 
                -15, -40, 
                -20, -38,
                -20, -38, 
                -35, -20, 
                -35, -50, 
                -35, -50,
                -35, -80, 
                -20, -62, 
                -20, -62, 
                -15, -60, 
                -10, -62, 
                -10, -62, 
                0, -65, 
                -5, -100 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // y = -along * coloumHeight / 100 + coloumHeight, so along values from 0 to -100
                // walk down from the row seam to the bottom. In the 100 by 150 cell, (-35, -50)
                // gives (65, 225).
                listPoint.Add(new Point((curvyCoords[i] + 100) * ((rowWidth) / 100), (-(curvyCoords[i + 1])) * _XBaonei + (coloumHeight)));

            }

            PolyBezierSegment polyBezierSegment4 = new PolyBezierSegment();
            PointCollection pointCollection4 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection4.Add(listPoint[i]);
            }
            polyBezierSegment4.Points = pointCollection4;
            pathFigure1.Segments.Add(polyBezierSegment4);


            LineSegment LineSegment3 = new LineSegment();
            // Bottom-right corner of the cell, then bottom-left. Closing the figure returns to (0,
            // coloumHeight).
            LineSegment3.Point = new Point((rowWidth), bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment3);

            LineSegment LineSegment2 = new LineSegment();
            LineSegment2.Point = new Point(0, bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment2);

            #endregion

            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure1);



            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = Direction;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                // canvas4 keeps this path, and ProcessFrame renders it from step 1 onward.
                canvas4.Children.Add(path);
                _bIsAddPath = false;
                return null;
            }



            img.Clip = null;
            img.Clip = myPathGeometry1;



            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();


            _bIsAddPath = true;
            return wt;

        }
        /// <summary>
        /// Outlines the bottom-middle cell. The path runs along the row seam from its top-left
        /// corner, down the right seam, along the bottom border, and up the left seam.
        /// </summary>
        WriteableBitmap getfiveImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);


            Image img = new Image();
            img.Source = bmp;

            PathFigure pathFigure1 = new PathFigure();
            pathFigure1.IsClosed = true;
            pathFigure1.StartPoint = new Point((rowWidth), (coloumHeight));

            double _XBaonei = rowWidth / 100;

            curvyCoords = new double[]{  
                0, 0, 
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5, 
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // Row seam shifted one column right, with the same points as the top-middle
                // piece's bottom seam. In the 100 by 150 cell, (50, -20) maps to (150, 120).
                listPoint.Add(new Point((curvyCoords[i] + 0) * _XBaonei + (rowWidth), (curvyCoords[i + 1] + 100) * (coloumHeight / 100)));

            }

            PolyBezierSegment PolyBezierSegment1 = new PolyBezierSegment();
            PointCollection PointCollection1 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection1.Add(listPoint[i]);
            }
            PolyBezierSegment1.Points = PointCollection1;
            pathFigure1.Segments.Add(PolyBezierSegment1);

            _XBaonei = coloumHeight / 100;

            curvyCoords = new double[]{  
                -5, 0,
                 0, -35, 
                -10, -38, 
                -10, -38, 
                -15, -40, 
                -20, -38,
                -20, -38, 
                -35, -20, 
                -35, -50, 
                -35, -50,
                -35, -80, 
                -20, -62, 
                -20, -62, 
                -15, -60, 
                -10, -62, 
                -10, -62, 
                0, -65, 
                -5, -100 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // x = (across + 100) * rowWidth / 100 + rowWidth and y = -along * coloumHeight /
                // 100 + coloumHeight. In the 100 by 150 cell, (-35, -50) gives (165, 225).
                listPoint.Add(new Point((curvyCoords[i] + 100) * ((rowWidth) / 100) + rowWidth, (-(curvyCoords[i + 1])) * _XBaonei + (coloumHeight)));

            }

            PolyBezierSegment polyBezierSegment4 = new PolyBezierSegment();
            PointCollection pointCollection4 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection4.Add(listPoint[i]);
            }
            polyBezierSegment4.Points = pointCollection4;
            pathFigure1.Segments.Add(polyBezierSegment4);


            LineSegment LineSegment3 = new LineSegment();
            // Bottom-right corner of the middle column, then its bottom-left corner, where the
            // left seam begins.
            LineSegment3.Point = new Point((rowWidth) * 2, bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment3);

            LineSegment LineSegment2 = new LineSegment();
            LineSegment2.Point = new Point((rowWidth), bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment2);

            _XBaonei = coloumHeight / 100;

            // The column-seam profile in reverse order, so the left seam is walked bottom-up.
            // Closing the figure then joins its end to the start at (rowWidth, coloumHeight).
            curvyCoords = new double[]{  
                -5, -100, 
                 0, -65, 
                -10, -62, 
                -10, -62, 
                -15, -60, 
                -20, -62,
                -20, -62, 
                -35, -80, 	
                -35, -50, 
                -35, -50,
                -35, -20, 
                -20, -38, 
                -20, -38, 
                -15, -40, 
                -10, -38,
                -10 ,-38, 
                0, -35,
                -5, 0
            };

            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // These are the bottom-left piece's right-seam points in reverse. In the 100 by
                // 150 cell, (0, -65) maps to (100, 247.5), the point that piece reaches with the
                // same pair.
                listPoint.Add(new Point(curvyCoords[i] * ((rowWidth) / 100) + (rowWidth), (-curvyCoords[i + 1]) * _XBaonei + (coloumHeight)));

            }

            PolyBezierSegment polyBezierSegment2 = new PolyBezierSegment();
            PointCollection pointCollection2 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection2.Add(listPoint[i]);
            }
            polyBezierSegment2.Points = pointCollection2;
            pathFigure1.Segments.Add(polyBezierSegment2);



            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure1);



            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = 315;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                _bIsAddPath = false;
                return null;
            }



            img.Clip = null;
            img.Clip = myPathGeometry1;

            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();


            _bIsAddPath = true;
            return wt;
        }
        /// <summary>
        /// Outlines the bottom-right cell. The path runs along the row seam, then down the frame's
        /// right edge, back along the bottom, and up the left seam. In outline mode the path is
        /// added to canvas6.
        /// </summary>
        WriteableBitmap getsixImage(WriteableBitmap bmp)
        {
            getInitValue(bmp);


            Image img = new Image();
            img.Source = bmp;

            PathFigure pathFigure1 = new PathFigure();
            pathFigure1.IsClosed = true;
            pathFigure1.StartPoint = new Point((rowWidth) * 2, (coloumHeight));


            double _XBaonei = rowWidth / 100;

            curvyCoords = new double[]{  
                0, 0, 
                35, 0, 
                37, 5,
                37, 5,  
                40, 0, 
                38, -5, 
                38, -5, 
                20, -20,
                50, -20,	
                50, -20,
                80, -20,
                62, -5, 
                62, -5, 
                60, 0,
                63, 5,
                63, 5, 
                65, 0, 
                100, 0 };
            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {
                // Row seam shifted two columns right. In the 100 by 150 cell, (50, -20) maps to
                // (250, 120), the same point as the top-right piece's bottom seam.
                listPoint.Add(new Point((curvyCoords[i] + 0) * _XBaonei + (rowWidth) * 2, (curvyCoords[i + 1] + 100) * (coloumHeight / 100)));
            }

            PolyBezierSegment PolyBezierSegment1 = new PolyBezierSegment();
            PointCollection PointCollection1 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                PointCollection1.Add(listPoint[i]);
            }
            PolyBezierSegment1.Points = PointCollection1;
            pathFigure1.Segments.Add(PolyBezierSegment1);

            LineSegment LineSegment2 = new LineSegment();
            // The right and bottom borders use the frame's pixel size because this cell touches
            // both edges.
            LineSegment2.Point = new Point((bmp.PixelWidth), (coloumHeight));
            pathFigure1.Segments.Add(LineSegment2);

            LineSegment LineSegment3 = new LineSegment();
            LineSegment3.Point = new Point((bmp.PixelWidth), bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment3);

            LineSegment LineSegment4 = new LineSegment();
            LineSegment4.Point = new Point((rowWidth) * 2, bmp.PixelHeight);
            pathFigure1.Segments.Add(LineSegment4);




            _XBaonei = coloumHeight / 100;

            // The column-seam profile in reverse order, walked bottom-up from the cell's
            // bottom-left corner.
            curvyCoords = new double[]{  
                -5, -100, 
                 0, -65, 
                -10, -62, 
                -10, -62, 
                -15, -60, 
                -20, -62,
                -20, -62, 
                -35, -80, 	
                -35, -50, 
                -35, -50,
                -35, -20, 
                -20, -38, 
                -20, -38, 
                -15, -40, 
                -10, -38,
                -10 ,-38, 
                0, -35,
                -5, 0
            };

            listPoint.Clear();
            for (int i = 0; i < curvyCoords.Length - 1; i += 2)
            {

                // x = across * rowWidth / 100 + 2 * rowWidth. In the 100 by 150 cell, (-5, -100)
                // gives (195, 300), the same point where the bottom-middle piece's right seam
                // ends.
                listPoint.Add(new Point(curvyCoords[i] * ((rowWidth) / 100) + (rowWidth) * 2, (-curvyCoords[i + 1]) * _XBaonei + (coloumHeight)));

            }

            PolyBezierSegment polyBezierSegment2 = new PolyBezierSegment();
            PointCollection pointCollection2 = new PointCollection();
            for (int i = 0; i < listPoint.Count; i++)
            {
                pointCollection2.Add(listPoint[i]);
            }
            polyBezierSegment2.Points = pointCollection2;
            pathFigure1.Segments.Add(polyBezierSegment2);





            PathGeometry myPathGeometry1 = new PathGeometry();
            myPathGeometry1.Figures.Add(pathFigure1);


            if (_bIsAddPath)
            {
                Path path = new Path();
                path.Data = myPathGeometry1;

                DropShadowEffect dropShadowEffect = new DropShadowEffect();
                dropShadowEffect.ShadowDepth = 1;
                dropShadowEffect.BlurRadius = 2;
                dropShadowEffect.Opacity = .5;
                dropShadowEffect.Direction = Direction;
                dropShadowEffect.Color = Color.FromArgb(255, 255, 255, 255);
                path.Effect = dropShadowEffect;


                path.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                path.StrokeThickness = 1;
                // canvas6 keeps this path, and ProcessFrame renders it from step 2 onward, under
                // canvas4 and canvas2.
                canvas6.Children.Add(path);
                _bIsAddPath = false;
                return null;
            }



            img.Clip = null;
            img.Clip = myPathGeometry1;

            WriteableBitmap wt = new WriteableBitmap(bmp.PixelWidth, bmp.PixelHeight);
            wt.Render(img, null);
            wt.Invalidate();


            _bIsAddPath = true;
            return wt;

        }
        Canvas canvas = new Canvas();
        /// <summary>
        /// canvas2, canvas4 and canvas6 receive the outlines of the top-middle, bottom-left and
        /// bottom-right pieces during setup. ProcessFrame renders them over _wtSource on every
        /// frame.
        /// </summary>
        Canvas canvas2 = new Canvas();
        Canvas canvas4 = new Canvas();
        Canvas canvas6 = new Canvas();

        /// <summary>
        /// Shadow angle in degrees for the outline paths of the first, second, fourth and sixth
        /// builders.
        /// </summary>
        int Direction = 135;
        /// <summary>
        /// Scratch array of (along, across) percentage pairs. Each builder assigns its own profile
        /// here before reading it.
        /// </summary>
        private double[] curvyCoords = {
												0, 10,
												35, 15,
												37, 5,
                                                37, 5,
												40, 0,
												38, -5,
												38, -5,
												20, -20,
												50, -20,
												50, -20,
                                                80, -20,
												62, -5,
                                                62, -5,
												60, 0,
												63, 5,
												63, 5,
												65, 15,
												100, 10
		};
        /// <summary>
        /// Reveal step: -1 before the first frame, then 0 through 6 as ProcessFrame advances it.
        /// </summary>
        private int iIndex = -1;

        private class columnValue
        {
            public double value;
        }
        private class rowValue
        {
            public double value;
        }

        /// <summary>
        /// Wraps one cut piece bitmap so CollectionBitmaplist can hold it.
        /// </summary>
        private class CollectionBitmap
        {
            public WriteableBitmap bmp;
        }
    }
}
