/*
 * Reads an application resource at the given URI, decodes it through a BitmapImage and returns it
 * as a WriteableBitmap. The result is also kept in a field, which each call replaces.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows;
using Viscomsoft.Silverlight.ImageEffect;


namespace gifenc
{
    public class ResourceBitmap
    {
        private WriteableBitmap _wbCurrentBitmap;
        public WriteableBitmap getResourceBitmap(String strFilePath)
        {
            StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri(strFilePath, UriKind.RelativeOrAbsolute));
            BitmapImage imgTemp = new BitmapImage();
            imgTemp.SetSource(resourceInfo.Stream);
            // Copying into a WriteableBitmap exposes the Pixels array that pixel-level code
            // indexes directly.
            _wbCurrentBitmap = new WriteableBitmap(imgTemp);
            _wbCurrentBitmap.Invalidate();
            resourceInfo.Stream.Dispose();
            resourceInfo.Stream.Close();
            return _wbCurrentBitmap;
        }
    }
}
