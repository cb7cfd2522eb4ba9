/*
 * Holds one source image as a stream, a file name and a WriteableBitmap, through plain get and set
 * properties with no logic tying them together.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GifEffect
{
    public class SourceImage 
    {
        private Stream _src;

        public Stream Src
        {
            get { return _src; }
            set { _src = value; }
        }
        private string _filename;

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        private WriteableBitmap _wb;

        public WriteableBitmap Wb
        {
            get { return _wb; }
            set { _wb = value; }
        }
    }
}
