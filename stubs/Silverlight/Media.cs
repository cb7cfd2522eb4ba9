// Stand-in of the Silverlight runtime (System.Windows.Media): colours, brushes, transforms,
// geometries and effects, only the members that GifEffect uses. Not Silverlight's code.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    /// <summary>
    /// Only four of Silverlight's named colours are offered.
    /// </summary>
    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class GradientStop : DependencyObject
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public class GradientStopCollection : List<GradientStop>
    {
    }

    public class LinearGradientBrush : Brush
    {
        public LinearGradientBrush()
        {
            EndPoint = new Point(1, 1);
            GradientStops = new GradientStopCollection();
        }

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public GradientStopCollection GradientStops { get; set; }
    }

    public enum Stretch
    {
        None,
        Fill,
        Uniform
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    /// <summary>
    /// An affine matrix in Silverlight's row-vector form: (x, y) maps to
    /// (x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY).
    /// </summary>
    internal struct Matrix
    {
        public double M11, M12, M21, M22, OffsetX, OffsetY;

        public static readonly Matrix Identity = new Matrix { M11 = 1, M22 = 1 };

        public static Matrix Translation(double x, double y)
        {
            return new Matrix { M11 = 1, M22 = 1, OffsetX = x, OffsetY = y };
        }

        /// <summary>
        /// This matrix, then the other one.
        /// </summary>
        public Matrix Then(Matrix o)
        {
            return new Matrix
            {
                M11 = M11 * o.M11 + M12 * o.M21,
                M12 = M11 * o.M12 + M12 * o.M22,
                M21 = M21 * o.M11 + M22 * o.M21,
                M22 = M21 * o.M12 + M22 * o.M22,
                OffsetX = OffsetX * o.M11 + OffsetY * o.M21 + o.OffsetX,
                OffsetY = OffsetX * o.M12 + OffsetY * o.M22 + o.OffsetY
            };
        }

        public Point Apply(double x, double y)
        {
            return new Point(x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY);
        }

        public bool TryInvert(out Matrix inverse)
        {
            double det = M11 * M22 - M12 * M21;
            inverse = new Matrix();
            if (Math.Abs(det) < 1e-12)
            {
                return false;
            }
            inverse.M11 = M22 / det;
            inverse.M12 = -M12 / det;
            inverse.M21 = -M21 / det;
            inverse.M22 = M11 / det;
            inverse.OffsetX = (M21 * OffsetY - M22 * OffsetX) / det;
            inverse.OffsetY = (M12 * OffsetX - M11 * OffsetY) / det;
            return true;
        }
    }

    public abstract class Transform : DependencyObject
    {
        internal abstract Matrix Value { get; }
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        internal override Matrix Value
        {
            get { return Matrix.Translation(X, Y); }
        }
    }

    public class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        internal override Matrix Value
        {
            get
            {
                return Matrix.Translation(-CenterX, -CenterY)
                    .Then(new Matrix { M11 = ScaleX, M22 = ScaleY })
                    .Then(Matrix.Translation(CenterX, CenterY));
            }
        }
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        internal override Matrix Value
        {
            get
            {
                double rad = Angle * Math.PI / 180;
                double cos = Math.Cos(rad);
                double sin = Math.Sin(rad);
                return Matrix.Translation(-CenterX, -CenterY)
                    .Then(new Matrix { M11 = cos, M12 = sin, M21 = -sin, M22 = cos })
                    .Then(Matrix.Translation(CenterX, CenterY));
            }
        }
    }

    public class TransformCollection : List<Transform>
    {
    }

    public class TransformGroup : Transform
    {
        public TransformGroup()
        {
            Children = new TransformCollection();
        }

        public TransformCollection Children { get; set; }

        internal override Matrix Value
        {
            get
            {
                Matrix m = Matrix.Identity;
                foreach (Transform t in Children)
                {
                    m = m.Then(t.Value);
                }
                return m;
            }
        }
    }

    public abstract class Projection : DependencyObject
    {
    }

    /// <summary>
    /// Turns the element about its vertical axis; drawn as a sideways squeeze by cos(RotationY).
    /// </summary>
    public class PlaneProjection : Projection
    {
        public PlaneProjection()
        {
            CenterOfRotationX = 0.5;
            CenterOfRotationY = 0.5;
        }

        /// <summary>
        /// Only RotationY is offered; Silverlight's PlaneProjection also has RotationX, RotationZ,
        /// offsets and CenterOfRotationZ.
        /// </summary>
        public double RotationY { get; set; }
        public double CenterOfRotationX { get; set; }
        public double CenterOfRotationY { get; set; }
    }

    public class PointCollection : List<Point>
    {
    }

    public abstract class Geometry : DependencyObject
    {
    }

    public class EllipseGeometry : Geometry
    {
        public Point Center { get; set; }
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public abstract class PathSegment : DependencyObject
    {
    }

    public class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public class PolyBezierSegment : PathSegment
    {
        public PolyBezierSegment()
        {
            Points = new PointCollection();
        }

        public PointCollection Points { get; set; }
    }

    public class PathSegmentCollection : List<PathSegment>
    {
    }

    public class PathFigure : DependencyObject
    {
        public PathFigure()
        {
            Segments = new PathSegmentCollection();
        }

        public Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public PathSegmentCollection Segments { get; set; }
    }

    public class PathFigureCollection : List<PathFigure>
    {
    }

    public class PathGeometry : Geometry
    {
        public PathGeometry()
        {
            Figures = new PathFigureCollection();
        }

        public PathFigureCollection Figures { get; set; }
    }
}

namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject
    {
    }

    /// <summary>
    /// Blurs the element when it is drawn; the stand-in uses a box blur of this radius.
    /// </summary>
    public class BlurEffect : Effect
    {
        public BlurEffect()
        {
            Radius = 5;
        }

        public double Radius { get; set; }
    }

    /// <summary>
    /// Kept for the code that sets it; the stand-in draws no shadow.
    /// </summary>
    public class DropShadowEffect : Effect
    {
        /// <summary>
        /// All members start at zero, and Color at all-zero, here. Silverlight's defaults are
        /// ShadowDepth 5, BlurRadius 5, Opacity 1, Direction 315 and black.
        /// </summary>
        public double ShadowDepth { get; set; }
        public double BlurRadius { get; set; }
        public double Opacity { get; set; }
        public double Direction { get; set; }
        public Color Color { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        /// <summary>
        /// Defaults to 0 here, where Silverlight's default is 1.
        /// </summary>
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
    }

    public class Ellipse : Shape
    {
    }

    public class Polygon : Shape
    {
        public Polygon()
        {
            Points = new PointCollection();
        }

        public PointCollection Points { get; set; }
    }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}
