/*
 * Animates rain: 300 drop elements on an offscreen canvas move down a fixed step per call and are
 * rendered over a background image into a new WriteableBitmap each time. The constructor advances
 * the scene 30 steps first, and each getCurrentBitmap call advances one more step at the previous
 * bitmap's size and returns it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GifEffect
{
    public class Rain
    {
        private Random rand = new Random();
        private Canvas canvas = new Canvas(); 
        private WriteableBitmap bitmap;
        private double Y;
        private double OffsetY;
        /// <summary>
        /// Fixed seeds give the same drop positions on every run, while drop scale comes from the
        /// time-seeded rand.
        /// </summary>
        private Random randWidth = new Random(2);
        private Random randHeight = new Random(3);
        private Image image = new Image();

        public Rain(WriteableBitmap bitmap, int width, int height)
        {
            for (int i = 0; i < 30; i++)
            {
                 getCurrentRainBitmap(width, height);
            }
            // This bitmap is the constructor parameter, not the field, so the passed-in image
            // becomes the background drawn under the drops in later frames.
            image.Source = bitmap;
        }

        private void getCurrentRainBitmap(int width, int height)
        {
            if (bitmap == null)
            {
                canvas.Width = width;
                canvas.Height = height;
                // Runs only on the first call; integer division, so a height of 240 gives a step
                // of 16 pixels.
                Y = height / 15;
            }

            bitmap = new WriteableBitmap(width, height);
            bitmap.Render(image, null);
            bitmap.Invalidate();

            if (canvas.Children.Count == 0)
            {
                for (int i = 0; i < 300; i++)
                {
                    Drop drop = new Drop();
                    canvas.Children.Add(drop);

                    double scale = rand.NextDouble();
                    TransformGroup transformGroup = new TransformGroup();
                    transformGroup.Children.Add(new ScaleTransform { ScaleX = scale, ScaleY = scale });
                    transformGroup.Children.Add(new RotateTransform { Angle = 10 });
                    (canvas.Children[i] as Drop).RenderTransform = transformGroup;

                    drop.SetValue(Canvas.LeftProperty, (double)randWidth.Next(0, width));
                    drop.SetValue(Canvas.TopProperty, (double)randHeight.Next(0, height));
                }
            }
            else
            {
                for (int i = 0; i < 300; i++)
                {
                    double TopValue = (double)canvas.Children[i].GetValue(Canvas.TopProperty);
                    // With step 16 and height 240, a drop at top 230 would reach 246, so it is
                    // replaced by a new drop at a top of 0 to 9, keeping the old scale and
                    // rotation.
                    if ((TopValue + Y) >= height)
                    {
                        Transform transform = canvas.Children[i].RenderTransform;
                        canvas.Children[i].RenderTransform = null;
                        canvas.Children.RemoveAt(i);
                        Drop drop = new Drop();
                        drop.RenderTransform = transform;
                        canvas.Children.Insert(i, drop);
                        drop.SetValue(Canvas.LeftProperty, (double)randWidth.Next(0, width));
                        drop.SetValue(Canvas.TopProperty, (double)randHeight.Next(0, 10));
                    }
                    else
                    {
                        canvas.Children[i].SetValue(Canvas.TopProperty, TopValue + Y);
                    }
                }
            }

            bitmap.Render(canvas, null);
            bitmap.Invalidate();
        }

        public WriteableBitmap getCurrentBitmap()
        {
            getCurrentRainBitmap(bitmap.PixelWidth, bitmap.PixelHeight);
            return bitmap;
        }

    }
}
