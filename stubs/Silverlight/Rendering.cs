// Stand-in of the Silverlight runtime: the plain renderer behind WriteableBitmap.Render. It draws
// images, shapes and panels with their transforms, clips, blur and plane projection into
// premultiplied ARGB pixels, nearest-pixel and without anti-aliasing. Not Silverlight's code.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace System.Windows
{
    internal static class Rendering
    {
        /// <summary>
        /// A clip geometry with the matrix that takes target pixels back into its element's space.
        /// </summary>
        private class ClipArea
        {
            public Matrix Inverse;
            public EllipseGeometry Ellipse;
            public List<List<Point>> Polygons;
        }

        public static IEnumerable<UIElement> Children(UIElement element)
        {
            if (element is Panel)
            {
                foreach (UIElement child in ((Panel)element).Children)
                {
                    yield return child;
                }
            }
            UIElement single = null;
            if (element is Border)
            {
                single = ((Border)element).Child;
            }
            else if (element is UserControl)
            {
                single = ((UserControl)element).Content;
            }
            else if (element is ContentControl)
            {
                single = ((ContentControl)element).Content as UIElement;
            }
            if (single != null)
            {
                yield return single;
            }
        }

        /// <summary>
        /// The element's Width and Height; where they are not set, an image takes its source's size.
        /// </summary>
        public static Size SizeOf(UIElement element)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe == null)
            {
                return new Size(0, 0);
            }
            // Only Width and Height are read, not a measured layout size. An element other than an
            // image with no Width or Height set therefore has size 0 here, where Silverlight would
            // size it by layout.
            double w = fe.Width;
            double h = fe.Height;
            BitmapSource source = element is Image ? ((Image)element).Source as BitmapSource : null;
            if (double.IsNaN(w))
            {
                w = source != null ? source.PixelWidth : 0;
            }
            if (double.IsNaN(h))
            {
                h = source != null ? source.PixelHeight : 0;
            }
            return new Size(w, h);
        }

        public static int PixelSize(double size)
        {
            return double.IsNaN(size) || size <= 0 ? 0 : (int)Math.Ceiling(size);
        }

        public static void Render(WriteableBitmap target, UIElement element, Transform transform)
        {
            Matrix m = transform == null ? Matrix.Identity : transform.Value;
            Draw(target.Pixels, target.PixelWidth, target.PixelHeight, element, m, new List<ClipArea>());
        }

        private static void Draw(int[] px, int width, int height, UIElement e, Matrix parent, List<ClipArea> clips)
        {
            if (e.Visibility == Visibility.Collapsed)
            {
                return;
            }
            // Opacity and OpacityMask are not applied here, unlike Silverlight, which blends the
            // element by them.
            Matrix m = LocalMatrix(e).Then(parent);
            if (e.Clip != null)
            {
                Matrix inverse;
                if (!m.TryInvert(out inverse))
                {
                    return;
                }
                clips = new List<ClipArea>(clips);
                // A clip that is neither an EllipseGeometry nor a PathGeometry, such as a
                // RectangleGeometry, gives an empty polygon list. InClips then hides every pixel
                // of the element, while Silverlight clips to the rectangle.
                clips.Add(new ClipArea { Inverse = inverse, Ellipse = e.Clip as EllipseGeometry, Polygons = Flatten(e.Clip as PathGeometry) });
            }
            BlurEffect blur = e.Effect as BlurEffect;
            if (blur != null)
            {
                int[] layer = new int[px.Length];
                DrawContent(layer, width, height, e, m, clips);
                BoxBlur(layer, width, height, (int)Math.Round(blur.Radius));
                for (int i = 0; i < px.Length; i++)
                {
                    px[i] = Over(layer[i], px[i]);
                }
                return;
            }
            DrawContent(px, width, height, e, m, clips);
        }

        /// <summary>
        /// The element's plane projection (a sideways squeeze about its centre), then its render transform.
        /// </summary>
        private static Matrix LocalMatrix(UIElement e)
        {
            Matrix m = Matrix.Identity;
            PlaneProjection p = e.Projection as PlaneProjection;
            if (p != null)
            {
                // Only RotationY is used, as a flat cosine squeeze about the X centre; RotationX,
                // RotationZ, the offsets and Silverlight's perspective are ignored. With RotationY
                // 60, width 100 and centre 0.5, x 0 maps to 25 and x 100 to 75.
                double cx = SizeOf(e).Width * p.CenterOfRotationX;
                double cos = Math.Cos(p.RotationY * Math.PI / 180);
                m = Matrix.Translation(-cx, 0).Then(new Matrix { M11 = cos, M22 = 1 }).Then(Matrix.Translation(cx, 0));
            }
            if (e.RenderTransform != null)
            {
                m = m.Then(e.RenderTransform.Value);
            }
            return m;
        }

        private static void DrawContent(int[] px, int width, int height, UIElement e, Matrix m, List<ClipArea> clips)
        {
            Size size = SizeOf(e);
            if (e is Image)
            {
                DrawImage(px, width, height, (Image)e, size, m, clips);
            }
            else if (e is Shape)
            {
                DrawShape(px, width, height, (Shape)e, size, m, clips);
            }
            else
            {
                // Only Panel and Border backgrounds are painted. A TextBlock's text, a Control's
                // template and a Border's BorderBrush draw nothing here, unlike Silverlight.
                Brush background = e is Panel ? ((Panel)e).Background : e is Border ? ((Border)e).Background : null;
                if (background != null)
                {
                    Fill(px, width, height, m, clips, 0, 0, size.Width, size.Height, (x, y) => BrushColor(background, x, y, size));
                }
                foreach (UIElement child in Children(e))
                {
                    Matrix offset = Matrix.Identity;
                    // Only a Canvas places its children. In any other panel each child is drawn at
                    // the panel's origin, where Silverlight's Grid or StackPanel would arrange
                    // them.
                    if (e is Canvas)
                    {
                        offset = Matrix.Translation((double)child.GetValue(Canvas.LeftProperty), (double)child.GetValue(Canvas.TopProperty));
                    }
                    Draw(px, width, height, child, offset.Then(m), clips);
                }
            }
        }

        private static void DrawImage(int[] px, int width, int height, Image image, Size size, Matrix m, List<ClipArea> clips)
        {
            BitmapSource source = image.Source as BitmapSource;
            if (source == null || source.PixelWidth == 0 || source.PixelHeight == 0)
            {
                return;
            }
            double sx = size.Width / source.PixelWidth;
            double sy = size.Height / source.PixelHeight;
            double ox = 0;
            double oy = 0;
            if (image.Stretch == Stretch.None)
            {
                sx = sy = 1;
            }
            else if (image.Stretch != Stretch.Fill)
            {
                // UniformToFill takes the smaller scale here, as Uniform does, where Silverlight
                // takes the larger scale and crops the image.
                sx = sy = Math.Min(sx, sy);
                ox = (size.Width - source.PixelWidth * sx) / 2;
                oy = (size.Height - source.PixelHeight * sy) / 2;
            }
            int[] src = source._pixels;
            int sw = source.PixelWidth;
            int sh = source.PixelHeight;
            Fill(px, width, height, m, clips, 0, 0, size.Width, size.Height, (x, y) =>
            {
                int ix = (int)Math.Floor((x - ox) / sx);
                int iy = (int)Math.Floor((y - oy) / sy);
                return ix >= 0 && iy >= 0 && ix < sw && iy < sh ? src[iy * sw + ix] : 0;
            });
        }

        private static void DrawShape(int[] px, int width, int height, Shape shape, Size size, Matrix m, List<ClipArea> clips)
        {
            Brush fill = shape.Fill;
            if (shape is Rectangle && fill != null)
            {
                Fill(px, width, height, m, clips, 0, 0, size.Width, size.Height, (x, y) => BrushColor(fill, x, y, size));
            }
            else if (shape is Ellipse && fill != null)
            {
                Fill(px, width, height, m, clips, 0, 0, size.Width, size.Height,
                    (x, y) => InEllipse(x, y, size.Width / 2, size.Height / 2, size.Width / 2, size.Height / 2) ? BrushColor(fill, x, y, size) : 0);
            }
            else if (shape is Polygon || shape is Path)
            {
                List<List<Point>> polygons;
                EllipseGeometry ellipse = null;
                if (shape is Polygon)
                {
                    polygons = new List<List<Point>> { new List<Point>(((Polygon)shape).Points) };
                }
                else
                {
                    ellipse = ((Path)shape).Data as EllipseGeometry;
                    polygons = Flatten(((Path)shape).Data as PathGeometry);
                }
                double x0 = double.MaxValue, y0 = double.MaxValue, x1 = double.MinValue, y1 = double.MinValue;
                foreach (List<Point> poly in polygons)
                {
                    foreach (Point p in poly)
                    {
                        x0 = Math.Min(x0, p.X);
                        y0 = Math.Min(y0, p.Y);
                        x1 = Math.Max(x1, p.X);
                        y1 = Math.Max(y1, p.Y);
                    }
                }
                if (ellipse != null)
                {
                    x0 = ellipse.Center.X - ellipse.RadiusX;
                    y0 = ellipse.Center.Y - ellipse.RadiusY;
                    x1 = ellipse.Center.X + ellipse.RadiusX;
                    y1 = ellipse.Center.Y + ellipse.RadiusY;
                }
                Size box = new Size(Math.Max(x1, size.Width), Math.Max(y1, size.Height));
                if (fill != null && x1 > x0)
                {
                    Fill(px, width, height, m, clips, x0, y0, x1, y1,
                        (x, y) => (ellipse != null ? InEllipse(x, y, ellipse.Center.X, ellipse.Center.Y, ellipse.RadiusX, ellipse.RadiusY) : InPolygons(polygons, x, y)) ? BrushColor(fill, x, y, box) : 0);
                }
                // Strokes are one pixel wide whatever StrokeThickness is, and a Rectangle's or
                // Ellipse's Stroke is not drawn at all, unlike Silverlight.
                if (shape.Stroke != null)
                {
                    foreach (List<Point> poly in polygons)
                    {
                        // A Polygon's outline is not closed here: no segment is drawn from the
                        // last point back to the first, which Silverlight would draw.
                        for (int i = 0; i + 1 < poly.Count; i++)
                        {
                            Line(px, width, height, m.Apply(poly[i].X, poly[i].Y), m.Apply(poly[i + 1].X, poly[i + 1].Y), BrushColor(shape.Stroke, 0, 0, box), clips);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse-maps each target pixel inside the transformed local box and draws colorAt there.
        /// </summary>
        private static void Fill(int[] px, int width, int height, Matrix m, List<ClipArea> clips,
            double x0, double y0, double x1, double y1, Func<double, double, int> colorAt)
        {
            Matrix inv;
            if (x1 <= x0 || y1 <= y0 || !m.TryInvert(out inv))
            {
                return;
            }
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (Point c in new[] { m.Apply(x0, y0), m.Apply(x1, y0), m.Apply(x0, y1), m.Apply(x1, y1) })
            {
                minX = Math.Min(minX, c.X);
                minY = Math.Min(minY, c.Y);
                maxX = Math.Max(maxX, c.X);
                maxY = Math.Max(maxY, c.Y);
            }
            int startX = Math.Max(0, (int)Math.Floor(minX));
            int startY = Math.Max(0, (int)Math.Floor(minY));
            int endX = Math.Min(width, (int)Math.Ceiling(maxX));
            int endY = Math.Min(height, (int)Math.Ceiling(maxY));
            for (int y = startY; y < endY; y++)
            {
                for (int x = startX; x < endX; x++)
                {
                    Point l = inv.Apply(x + 0.5, y + 0.5);
                    if (l.X < x0 || l.Y < y0 || l.X >= x1 || l.Y >= y1 || !InClips(clips, x, y))
                    {
                        continue;
                    }
                    int color = colorAt(l.X, l.Y);
                    if (color != 0)
                    {
                        px[y * width + x] = Over(color, px[y * width + x]);
                    }
                }
            }
        }

        private static void Line(int[] px, int width, int height, Point a, Point b, int color, List<ClipArea> clips)
        {
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)));
            for (int i = 0; i <= steps; i++)
            {
                double t = steps == 0 ? 0 : (double)i / steps;
                int x = (int)Math.Floor(a.X + (b.X - a.X) * t);
                int y = (int)Math.Floor(a.Y + (b.Y - a.Y) * t);
                if (x >= 0 && y >= 0 && x < width && y < height && InClips(clips, x, y))
                {
                    px[y * width + x] = Over(color, px[y * width + x]);
                }
            }
        }

        private static bool InClips(List<ClipArea> clips, int x, int y)
        {
            foreach (ClipArea clip in clips)
            {
                Point l = clip.Inverse.Apply(x + 0.5, y + 0.5);
                bool inside = clip.Ellipse != null
                    ? InEllipse(l.X, l.Y, clip.Ellipse.Center.X, clip.Ellipse.Center.Y, clip.Ellipse.RadiusX, clip.Ellipse.RadiusY)
                    : InPolygons(clip.Polygons, l.X, l.Y);
                if (!inside)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool InEllipse(double x, double y, double cx, double cy, double rx, double ry)
        {
            if (rx <= 0 || ry <= 0)
            {
                return false;
            }
            double dx = (x - cx) / rx;
            double dy = (y - cy) / ry;
            return dx * dx + dy * dy <= 1;
        }

        /// <summary>
        /// Even-odd rule over all the polygons.
        /// </summary>
        private static bool InPolygons(List<List<Point>> polygons, double x, double y)
        {
            bool inside = false;
            foreach (List<Point> poly in polygons)
            {
                for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                {
                    if ((poly[i].Y > y) != (poly[j].Y > y)
                        && x < (poly[j].X - poly[i].X) * (y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// Each figure as a list of points; lines as they are, cubic Béziers in eight steps each.
        /// </summary>
        private static List<List<Point>> Flatten(PathGeometry geometry)
        {
            List<List<Point>> result = new List<List<Point>>();
            if (geometry == null)
            {
                return result;
            }
            foreach (PathFigure figure in geometry.Figures)
            {
                List<Point> points = new List<Point> { figure.StartPoint };
                foreach (PathSegment segment in figure.Segments)
                {
                    // Segments other than LineSegment and PolyBezierSegment, such as ArcSegment,
                    // BezierSegment or QuadraticBezierSegment, add no points, while Silverlight
                    // draws them.
                    if (segment is LineSegment)
                    {
                        points.Add(((LineSegment)segment).Point);
                    }
                    else if (segment is PolyBezierSegment)
                    {
                        PointCollection bez = ((PolyBezierSegment)segment).Points;
                        for (int i = 0; i + 2 < bez.Count; i += 3)
                        {
                            Point p0 = points[points.Count - 1];
                            for (int s = 1; s <= 8; s++)
                            {
                                double t = s / 8d;
                                double u = 1 - t;
                                points.Add(new Point(
                                    u * u * u * p0.X + 3 * u * u * t * bez[i].X + 3 * u * t * t * bez[i + 1].X + t * t * t * bez[i + 2].X,
                                    u * u * u * p0.Y + 3 * u * u * t * bez[i].Y + 3 * u * t * t * bez[i + 1].Y + t * t * t * bez[i + 2].Y));
                            }
                        }
                    }
                }
                if (figure.IsClosed)
                {
                    points.Add(figure.StartPoint);
                }
                result.Add(points);
            }
            return result;
        }

        private static int BrushColor(Brush brush, double x, double y, Size size)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid != null)
            {
                return Premultiply(solid.Color.A, solid.Color.R, solid.Color.G, solid.Color.B);
            }
            LinearGradientBrush gradient = brush as LinearGradientBrush;
            if (gradient == null || gradient.GradientStops.Count == 0)
            {
                return 0;
            }
            // A gradient is always mapped in the box's relative space and SpreadMethod is ignored,
            // so beyond the stops the end colours hold. Silverlight also honours MappingMode
            // Absolute, Reflect and Repeat.
            double dx = gradient.EndPoint.X - gradient.StartPoint.X;
            double dy = gradient.EndPoint.Y - gradient.StartPoint.Y;
            double rx = size.Width > 0 ? x / size.Width : 0;
            double ry = size.Height > 0 ? y / size.Height : 0;
            double len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : ((rx - gradient.StartPoint.X) * dx + (ry - gradient.StartPoint.Y) * dy) / len;
            List<GradientStop> stops = new List<GradientStop>(gradient.GradientStops);
            stops.Sort((a, b) => a.Offset.CompareTo(b.Offset));
            GradientStop lo = stops[0];
            GradientStop hi = stops[stops.Count - 1];
            foreach (GradientStop s in stops)
            {
                if (s.Offset <= t)
                {
                    lo = s;
                }
            }
            foreach (GradientStop s in stops)
            {
                if (s.Offset >= t)
                {
                    hi = s;
                    break;
                }
            }
            double f = hi.Offset > lo.Offset ? (t - lo.Offset) / (hi.Offset - lo.Offset) : 0;
            f = Math.Max(0, Math.Min(1, f));
            return Premultiply(
                Mix(lo.Color.A, hi.Color.A, f), Mix(lo.Color.R, hi.Color.R, f),
                Mix(lo.Color.G, hi.Color.G, f), Mix(lo.Color.B, hi.Color.B, f));
        }

        private static int Mix(byte a, byte b, double f)
        {
            return (int)Math.Round(a + (b - a) * f);
        }

        private static int Premultiply(int a, int r, int g, int b)
        {
            return (a << 24) | (r * a / 255 << 16) | (g * a / 255 << 8) | (b * a / 255);
        }

        /// <summary>
        /// Source-over on premultiplied ARGB.
        /// </summary>
        internal static int Over(int src, int dst)
        {
            int sa = (src >> 24) & 255;
            if (sa == 255 || dst == 0)
            {
                return src;
            }
            int k = 255 - sa;
            int a = sa + ((dst >> 24) & 255) * k / 255;
            int r = ((src >> 16) & 255) + ((dst >> 16) & 255) * k / 255;
            int g = ((src >> 8) & 255) + ((dst >> 8) & 255) * k / 255;
            int b = (src & 255) + (dst & 255) * k / 255;
            return (a << 24) | (r << 16) | (g << 8) | b;
        }

        /// <summary>
        /// A box blur across, then down, averaging each channel over the pixels of the window that lie inside.
        /// </summary>
        private static void BoxBlur(int[] px, int width, int height, int radius)
        {
            if (radius <= 0)
            {
                return;
            }
            BlurPass(px, width, height, radius, 1, width);
            BlurPass(px, height, width, radius, width, 1);
        }

        private static void BlurPass(int[] px, int length, int lines, int radius, int step, int lineStep)
        {
            int[] line = new int[length];
            for (int l = 0; l < lines; l++)
            {
                int start = l * lineStep;
                for (int i = 0; i < length; i++)
                {
                    line[i] = px[start + i * step];
                }
                for (int i = 0; i < length; i++)
                {
                    int lo = Math.Max(0, i - radius);
                    int hi = Math.Min(length - 1, i + radius);
                    long a = 0, r = 0, g = 0, b = 0;
                    for (int j = lo; j <= hi; j++)
                    {
                        int c = line[j];
                        a += (c >> 24) & 255;
                        r += (c >> 16) & 255;
                        g += (c >> 8) & 255;
                        b += c & 255;
                    }
                    int n = hi - lo + 1;
                    px[start + i * step] = (int)((a / n) << 24 | (r / n) << 16 | (g / n) << 8 | (b / n));
                }
            }
        }
    }
}
