/*
 * Keeps a set of snowflakes across frames and draws them on a copy of each frame. Every call first
 * adds new flakes on row 0, moves all flakes down and sideways, and drops those past the bottom;
 * it then paints each flake as a 2 x 2 white square. The Random has a fixed seed, so with the same
 * frame sizes the snowfall repeats from run to run on one runtime.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace gifenc
{
    /// <summary>
    /// Small white flakes appear along the top edge every frame and fall a few pixels a frame with
    /// a little sideways drift.
    /// </summary>
    public class SnowEffect : BaseEffect
    {
        /// <summary>
        /// Opaque white, which is also a valid premultiplied pixel.
        /// </summary>
        private const int FlakeColor = unchecked((int)0xFFFFFFFF);
        private WriteableBitmap _wbSnow;
        /// <summary>
        /// _flakeX and _flakeY are parallel lists: index i in both is one flake, so they are always
        /// added to and removed from together.
        /// </summary>
        private readonly List<int> _flakeX = new List<int>();
        private readonly List<int> _flakeY = new List<int>();
        private readonly Random _random = new Random(20120);

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            MoveFlakes(bmp.PixelWidth, bmp.PixelHeight);
            getSnowBitmap(bmp);
            return MergerLogo(_wbSnow);
        }

        private void MoveFlakes(int width, int height)
        {
            // One new flake is added per 20 pixels of width, with at least one; for example, a
            // 200-pixel-wide frame adds 10 flakes a frame.
            int newFlakes = Math.Max(1, width / 20);
            for (int i = 0; i < newFlakes; i++)
            {
                _flakeX.Add(_random.Next(Math.Max(1, width)));
                _flakeY.Add(0);
            }
            // Walk backwards so removing a flake does not skip the next one.
            for (int i = _flakeX.Count - 1; i >= 0; i--)
            {
                // Next(2, 5) gives 2, 3 or 4 pixels down, and Next(-1, 2) gives -1, 0 or 1
                // sideways. A flake can therefore drift past either side edge, where drawing clips
                // it.
                _flakeY[i] += _random.Next(2, 5);
                _flakeX[i] += _random.Next(-1, 2);
                // New flakes are moved in this same call, so no flake is ever drawn on row 0.
                if (_flakeY[i] >= height)
                {
                    _flakeX.RemoveAt(i);
                    _flakeY.RemoveAt(i);
                }
            }
        }

        private void getSnowBitmap(WriteableBitmap bmp)
        {
            int width = bmp.PixelWidth;
            int height = bmp.PixelHeight;
            _wbSnow = new WriteableBitmap(width, height);
            int[] dst = _wbSnow.Pixels;
            Array.Copy(bmp.Pixels, dst, width * height);
            for (int i = 0; i < _flakeX.Count; i++)
            {
                for (int y = _flakeY[i]; y < _flakeY[i] + 2; y++)
                {
                    for (int x = _flakeX[i]; x < _flakeX[i] + 2; x++)
                    {
                        // This check clips flakes at the right or bottom edge and flakes that have
                        // drifted to a negative x.
                        if (x >= 0 && x < width && y >= 0 && y < height)
                        {
                            dst[y * width + x] = FlakeColor;
                        }
                    }
                }
            }
            _wbSnow.Invalidate();
        }
    }
}
