using System;

namespace gifenc
{
    /// <summary>
    /// Heat field for FireControl: FireData holds width * height values in 0..255 (row 0 at the
    /// top), which FireControl uses as indexes into its 256-colour palette.
    /// </summary>
    public class FireGenerator
    {
        private const int Cooling = 2;
        private readonly int _width;
        private readonly int _height;
        private readonly Random _random = new Random(4242);

        public int[] FireData;

        public FireGenerator(int width, int height)
        {
            _width = width;
            _height = height;
            FireData = new int[_width * _height];
        }

        /// <summary>
        /// Puts fresh random heat on the bottom row, then lets it rise: from the second-to-bottom
        /// row upwards each cell averages the three cells below it and the one two rows below,
        /// less a little cooling.
        /// </summary>
        public void UpdateFire()
        {
            int bottom = (_height - 1) * _width;
            for (int x = 0; x < _width; x++)
            {
                FireData[bottom + x] = _random.Next(256);
            }
            for (int y = _height - 2; y >= 0; y--)
            {
                int below = (y + 1) * _width;
                for (int x = 0; x < _width; x++)
                {
                    int left = Math.Max(0, x - 1);
                    int right = Math.Min(_width - 1, x + 1);
                    int sum = FireData[below + left] + FireData[below + x] + FireData[below + right];
                    int count = 3;
                    if (y + 2 < _height)
                    {
                        sum += FireData[below + _width + x];
                        count++;
                    }
                    FireData[y * _width + x] = Math.Max(0, sum / count - Cooling);
                }
            }
        }
    }
}
