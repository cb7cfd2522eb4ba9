// Stand-in of the Silverlight runtime (System.Windows.Media.Imaging): bitmaps as premultiplied ARGB
// ints, decoding with StbImageSharp and drawing through the stand-in's renderer. Not Silverlight's code.
using System.IO;
using StbImageSharp;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal int[] _pixels = new int[0];

        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }
    }

    public class BitmapImage : BitmapSource
    {
        /// <summary>
        /// Decodes a PNG, JPEG, BMP or GIF stream into premultiplied ARGB pixels.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            ImageResult image = ImageResult.FromMemory(copy.ToArray(), ColorComponents.RedGreenBlueAlpha);
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            _pixels = new int[image.Width * image.Height];
            byte[] d = image.Data;
            for (int i = 0; i < _pixels.Length; i++)
            {
                int a = d[i * 4 + 3];
                int r = d[i * 4] * a / 255;
                int g = d[i * 4 + 1] * a / 255;
                int b = d[i * 4 + 2] * a / 255;
                _pixels[i] = (a << 24) | (r << 16) | (g << 8) | b;
            }
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            _pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source) : this(source.PixelWidth, source.PixelHeight)
        {
            Array.Copy(source._pixels, _pixels, _pixels.Length);
        }

        /// <summary>
        /// A bitmap of the element's size with the element drawn into it.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform)
            : this(Rendering.PixelSize(Rendering.SizeOf(element).Width), Rendering.PixelSize(Rendering.SizeOf(element).Height))
        {
            Render(element, transform);
        }

        public int[] Pixels
        {
            get { return _pixels; }
        }

        /// <summary>
        /// Draws the element over the pixels already there.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
            Rendering.Render(this, element, transform);
        }

        public void Invalidate()
        {
        }
    }
}
