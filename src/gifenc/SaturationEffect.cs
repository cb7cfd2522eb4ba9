/*
 * Reveals the current frame inside a growing ellipse laid over a hue-adjusted copy of the first
 * frame. The first call builds that copy and the growth steps; each later frame is clipped to the
 * ellipse and drawn on top.
 */
using System.Windows;
using Viscomsoft.Silverlight.ImageEffect;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;

namespace gifenc
{
    public class SaturationEffect : BaseEffect
    {
        ImageEffects imageEffects;
        Image imageEffect = new Image();
        Image imageEffect2 = new Image();
        double offsetX = 0;
        double offsetY = 0;
        double X = 0;
        double Y = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            // imageEffects is assigned only in getCurrentEffect, so this setup runs once and the
            // background never changes.
            if (imageEffects == null)
            {
                imageEffect.Width = bmp.PixelWidth;
                imageEffect.Height = bmp.PixelHeight;
                imageEffect.Source = bmp;
                WriteableBitmap bitmap = new WriteableBitmap(imageEffect, null);
                bitmap.Invalidate();
                imageEffect2.Source = getCurrentEffect(bitmap);

                // The radius grows by one eleventh of the half width and half height per frame.
                // For a 220x110 image that is 10 and 5, so after eleven frames the ellipse touches
                // all four edges, and it keeps growing beyond them.
                offsetX = bmp.PixelWidth / 2d / 11d;
                offsetY = bmp.PixelHeight / 2d / 11d;
            }
            return MergerLogo(mergerImage(bmp));
        }

        WriteableBitmap getCurrentEffect(WriteableBitmap bitmap)
        {
            imageEffects = new ImageEffects(bitmap);
            imageEffects.SetChoose(bitmap, 0, 0);
            imageEffects.Hue(127, 127, 127);
            return imageEffects.GetSource();
        }

        void setImageSize(WriteableBitmap bitmap)
        {
            X += offsetX;
            Y += offsetY;
            imageEffect.Source = bitmap;
            EllipseGeometry rectgeo = new EllipseGeometry();
            rectgeo.Center = new Point(bitmap.PixelWidth / 2, bitmap.PixelHeight / 2);
            rectgeo.RadiusX = X;
            rectgeo.RadiusY = Y;
            imageEffect.Clip = null;
            imageEffect.Clip = rectgeo;
        }

        private WriteableBitmap mergerImage(WriteableBitmap bmp)
        {
            // Each frame starts from the static background, and the clipped current frame is then
            // drawn over it.
            WriteableBitmap bemp = new WriteableBitmap(imageEffect2, null);
            bemp.Invalidate();

            setImageSize(bmp);
            bemp.Render(imageEffect, null);
            bemp.Invalidate();
            return bemp;
        }

    }
}
