/*
 * Checks each effect end to end. Frames runs the app with the test photo and a cboEffect index,
 * takes the ten preview frames from App_prevEffectList, and the tests compare chosen pixels with
 * Photo's, mostly inside or outside the red square at (40..79, 30..69). Helpers read channels,
 * compare rows, find white specks and detect cyclic row shifts. The last tests drive
 * CollageEffect, SWirl2Effect and PreviewEffect directly, to follow them past ten frames or to
 * check setEffect.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using gifenc;
using Xunit;

namespace GifEffect.Tests
{
    /// <summary>
    /// Each effect as the page runs it: the photo picked, the effect chosen in cboEffect, and the
    /// ten frames that PreviewEffect puts in App_prevEffectList.
    /// </summary>
    public class EffectTests
    {
        private const int W = Photo.Width;
        private const int H = Photo.Height;
        /// <summary>
        /// Opaque white as a signed ARGB int: 0xFFFFFFFF is -1.
        /// </summary>
        private const int White = -1;

        private static WriteableBitmap[] Frames(int index, Action<App> before = null)
        {
            WriteableBitmap[] frames = AppRun.Effect(index, before).App.App_prevEffectList.ToArray();
            // Tests index up to f[9], which relies on exactly ten frames.
            Assert.Equal(10, frames.Length);
            return frames;
        }

        private static int At(WriteableBitmap b, int x, int y)
        {
            return b.Pixels[y * b.PixelWidth + x];
        }

        private static int R(int c)
        {
            return (c >> 16) & 255;
        }

        private static int G(int c)
        {
            return (c >> 8) & 255;
        }

        private static int B(int c)
        {
            return c & 255;
        }

        private static bool IsGray(int c)
        {
            return R(c) == G(c) && G(c) == B(c);
        }

        private static int Lighter(int c)
        {
            // Moves each channel halfway to 255 with integer division: photo (10, 5) = (15, 10,
            // 128) becomes (135, 132, 191).
            return Photo.Argb(255, R(c) + (255 - R(c)) / 2, G(c) + (255 - G(c)) / 2, B(c) + (255 - B(c)) / 2);
        }

        /// <summary>
        /// True when every pixel of the rows from y0 up to y1 is the photo's.
        /// </summary>
        private static bool RowsArePhoto(WriteableBitmap f, int y0, int y1)
        {
            // y1 is exclusive and x spans the photo width W, so f must be at least W wide.
            for (int y = y0; y < y1; y++)
            {
                for (int x = 0; x < W; x++)
                {
                    if (At(f, x, y) != Photo.At(x, y))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool IsPhoto(WriteableBitmap f)
        {
            return f.PixelWidth == W && f.PixelHeight == H && RowsArePhoto(f, 0, H);
        }

        private static bool HasWhite(WriteableBitmap f, int y0, int y1)
        {
            for (int y = y0; y < y1; y++)
            {
                for (int x = 0; x < f.PixelWidth; x++)
                {
                    if (At(f, x, y) == White)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The shift s for which row y of f is the photo's row y cyclically shifted; -1 if none.
        /// </summary>
        private static int CyclicShift(WriteableBitmap f, int y)
        {
            // Returns the smallest s with f(x, y) = photo((x + s) mod W, y). Outside the square's
            // rows, red x*255/160 rises with every x, so there the shift is unique.
            for (int s = 0; s < W; s++)
            {
                if (Enumerable.Range(0, W).All(x => At(f, x, y) == Photo.At((x + s) % W, y)))
                {
                    return s;
                }
            }
            return -1;
        }

        [Fact]
        public void Sample_TurnsTheFrame36DegreesEachTime()
        {
            WriteableBitmap[] f = Frames(0);

            // Frame 5 is a half turn (5 x 36 degrees), sending (x, y) to (W-1-x, H-1-y); a
            // 36-degree turn at the same size leaves corner (0, 0) of frame 1 transparent.
            Assert.True(IsPhoto(f[0]));
            Assert.Equal(0, At(f[1], 0, 0));
            for (int y = 0; y < H; y++)
            {
                for (int x = 0; x < W; x++)
                {
                    Assert.Equal(Photo.At(W - 1 - x, H - 1 - y), At(f[5], x, y));
                }
            }
        }

        [Fact]
        public void Invert_InvertsEveryOtherFrame()
        {
            WriteableBitmap[] f = Frames(1);

            // XOR with 0xFFFFFF flips R, G and B and keeps alpha, which is 255 - c for these
            // opaque pixels. Frames alternate: inverted, photo, not photo.
            Assert.All(Enumerable.Range(0, W * H), i => Assert.Equal(Photo.Pixels[i] ^ 0xFFFFFF, f[0].Pixels[i]));
            Assert.True(IsPhoto(f[1]));
            Assert.False(IsPhoto(f[2]));
        }

        [Fact]
        public void Gray_StartsGrayAndFadesBackToColour()
        {
            WriteableBitmap[] f = Frames(2);

            Assert.All(f[0].Pixels, c => Assert.True(IsGray(c)));
            // (50, 50) is in the red square (220, 30, 30); 87 is 0.299*220 + 0.587*30 + 0.114*30 =
            // 86.8 rounded, not the mean 93. Frame 9's 206 is about nine tenths of the way back to
            // 220.
            Assert.Equal(Photo.Argb(255, 87, 87, 87), At(f[0], 50, 50));
            Assert.Equal(206, R(At(f[9], 50, 50)));
        }

        [Fact]
        public void Zoom_GrowsTheFrameAboutItsCentre()
        {
            WriteableBitmap[] f = Frames(3);

            Assert.True(IsPhoto(f[0]));
            // Frame 1's corner shows photo (7, 5), cutting about 4% from the left and top alike,
            // so the picture grew about its centre.
            Assert.Equal(Photo.At(7, 5), At(f[1], 0, 0));
        }

        [Fact]
        public void Recursive_DrawsSmallerCopiesOverTheEarlierOnes()
        {
            WriteableBitmap[] f = Frames(4);

            Assert.True(IsPhoto(f[0]));
            // (100, 50) falls in the smaller copy and shows another photo point; (150, 110) lies
            // outside it and keeps its own pixel.
            Assert.Equal(Photo.At(111, 56), At(f[1], 100, 50));
            Assert.Equal(Photo.At(150, 110), At(f[1], 150, 110));
        }

        [Fact]
        public void Minimizes_ShrinksTheFrameToACentredCopy()
        {
            WriteableBitmap[] f = Frames(5);

            Assert.Equal(0, At(f[0], 0, 0));
            // An 8 by 6 margin, 5% of 160 by 120 on each side, leaves a centred 144 by 108 copy;
            // outside it is transparent.
            Assert.Equal(Photo.At(0, 0), At(f[0], 8, 6));
        }

        [Fact]
        public void Crush_SqueezesTheFrameTowardsItsMiddleRow()
        {
            WriteableBitmap[] f = Frames(6);

            Assert.True(IsPhoto(f[0]));
            Assert.Equal(0, At(f[1], 10, 0));
            // Row 60 is H/2 and stays put, while the top row is already empty in frame 1.
            Assert.Equal(Photo.At(10, 60), At(f[1], 10, 60));
        }

        [Fact]
        public void Roll_ShowsShiftedCopiesWithWrapRound()
        {
            WriteableBitmap[] f = Frames(7);

            // Rows 10 and 100 avoid the red square, so their shifts are unique; frame 1 is moved
            // by 21 columns.
            Assert.Equal(0, CyclicShift(f[0], 10));
            Assert.Equal(21, CyclicShift(f[1], 10));
            Assert.All(f, frame => Assert.NotEqual(-1, CyclicShift(frame, 100)));
        }

        [Fact]
        public void Push_PushesTheFrameInFromTheLeft()
        {
            WriteableBitmap[] f = Frames(8);

            Assert.True(IsPhoto(f[0]));
            // Photo column 10 appears at 26 in frame 1, a move of 16 pixels, a tenth of the width.
            Assert.Equal(Photo.At(10, 50), At(f[1], 26, 50));
        }

        [Fact]
        public void Shaking_ShiftsTheFrameByAFewPixels()
        {
            WriteableBitmap[] f = Frames(9);

            // Offsets of 3 keep x + 3 and y + 3 below 103, inside the 160 by 120 photo.
            bool shifted = new[] { Tuple.Create(3, 0), Tuple.Create(0, 3), Tuple.Create(3, 3) }.Any(d =>
                Enumerable.Range(0, 100).All(y => Enumerable.Range(0, 100).All(x => At(f[0], x, y) == Photo.At(x + d.Item1, y + d.Item2))));
            Assert.True(shifted);
        }

        [Fact]
        public void Wave_ShiftsEachRowByItsOwnAmount()
        {
            WriteableBitmap[] f = Frames(10);

            int[] shifts = Enumerable.Range(0, H).Select(y => CyclicShift(f[2], y)).ToArray();
            Assert.DoesNotContain(-1, shifts);
            Assert.True(shifts.Distinct().Count() > 2);
            Assert.NotEqual(shifts[0], CyclicShift(f[0], 0));
        }

        [Fact]
        public void Blur_BlursTheEdges()
        {
            WriteableBitmap[] f = Frames(11);

            // Column 40 is the square's edge (red 220) and column 39 has red 39*255/160 = 62, so a
            // blurred edge reads between 82 and 200.
            int edge = R(At(f[0], 40, 50));
            Assert.InRange(edge, R(Photo.At(39, 50)) + 20, 200);
        }

        [Fact]
        public void Mirror_TurnsToTheMirrorImageOnTheSixthFrame()
        {
            WriteableBitmap[] f = Frames(12);

            Assert.True(IsPhoto(f[0]));
            // i % W and i / W are x and y, so frame 5 is the photo flipped left to right.
            Assert.All(Enumerable.Range(0, W * H), i => Assert.Equal(Photo.At(W - 1 - i % W, i / W), f[5].Pixels[i]));
        }

        [Fact]
        public void Scanner_SweepsALightBarDown()
        {
            WriteableBitmap[] f = Frames(13);

            // The bar covers row 5 in frame 0 and row 20 in frame 1; rows 12 on, then rows 0 to
            // 11, stay the photo.
            Assert.Equal(Lighter(Photo.At(10, 5)), At(f[0], 10, 5));
            Assert.True(RowsArePhoto(f[0], 12, H));
            Assert.Equal(Lighter(Photo.At(10, 20)), At(f[1], 10, 20));
            Assert.True(RowsArePhoto(f[1], 0, 12));
        }

        [Fact]
        public void Snow_FlakesComeInAtTheTopAndFall()
        {
            WriteableBitmap[] f = Frames(14);

            // Flakes sit only in the top six rows of frame 0 and reach below row 20 by frame 9.
            Assert.True(HasWhite(f[0], 0, 6));
            Assert.True(RowsArePhoto(f[0], 6, H));
            Assert.True(HasWhite(f[9], 20, H));
        }

        [Fact]
        public void Stone_StartsEmbossed()
        {
            WriteableBitmap[] f = Frames(15);

            // The flat inside of the square gives neutral 128; column 79, its right edge, must
            // differ.
            Assert.Equal(Photo.Argb(255, 128, 128, 128), At(f[0], 50, 50));
            Assert.NotEqual(At(f[0], 50, 50), At(f[0], 79, 50));
        }

        [Fact]
        public void Pixelated_StartsInBlocks()
        {
            WriteableBitmap[] f = Frames(16);

            // Row 100 of the photo has 160 different pixels; blocks must cut it to 2..20 colours.
            Assert.InRange(Enumerable.Range(0, W).Select(x => At(f[0], x, 100)).Distinct().Count(), 2, 20);
        }

        [Fact]
        public void Pixelated_MosaicCoversTheWholeFrame()
        {
            WriteableBitmap mosaic = new SetPixelsClass(Photo.Bitmap()).getCurrentBitmap();

            // Run without the app, every pixel must come out opaque, so blocks also cover the
            // right and bottom edges.
            Assert.All(mosaic.Pixels, c => Assert.Equal(255, (c >> 24) & 255));
        }

        [Fact]
        public void Swirl_TwistsMoreEachFrame()
        {
            WriteableBitmap[] f = Frames(17);

            Assert.True(IsPhoto(f[0]));
            // The centre stays put, yet over a third of the 19,200 pixels change in frame 1.
            Assert.Equal(Photo.At(80, 60), At(f[1], 80, 60));
            Assert.True(Enumerable.Range(0, W * H).Count(i => f[1].Pixels[i] != Photo.Pixels[i]) > W * H / 3);
        }

        [Fact]
        public void Color_TintsRedThenGreen()
        {
            WriteableBitmap[] f = Frames(18);

            int p = Photo.At(10, 10);
            // Photo (10, 10) is (15, 21, 128): red becomes 195 in frame 0, green 201 in frame 2,
            // each clamped at 255.
            Assert.Equal(Photo.Argb(255, Math.Min(255, R(p) + 180), G(p), B(p)), At(f[0], 10, 10));
            Assert.Equal(Photo.Argb(255, R(p), Math.Min(255, G(p) + 180), B(p)), At(f[2], 10, 10));
        }

        [Fact]
        public void Weathervane_TiltsTheFrameAboutItsUpright()
        {
            WriteableBitmap[] f = Frames(19);

            // Frame 0 is 50 pixels taller: photo in the top H rows, transparent below; frame 1 has
            // tilted away from (0, 10).
            Assert.Equal(H + 50, f[0].PixelHeight);
            Assert.True(RowsArePhoto(f[0], 0, H));
            Assert.Equal(0, At(f[0], 10, H + 10));
            Assert.Equal(0, At(f[1], 0, 10));
        }

        [Fact]
        public void Romance_SpritesRiseFromTheBottom()
        {
            WriteableBitmap[] f = Frames(20);

            // Sprites start in the bottom 25 rows and reach the upper half by frame 9.
            Assert.True(RowsArePhoto(f[0], 0, H - 25));
            Assert.True(HasWhite(f[0], H - 25, H));
            Assert.True(HasWhite(f[9], 0, H / 2));
        }

        [Fact]
        public void Stars_TwinkleOverThePhoto()
        {
            WriteableBitmap[] f = Frames(21);

            Assert.True(f[0].Pixels.Count(c => c == White) > 20);
            // Frame 0 holds more than 20 white stars and every other pixel is the untouched photo.
            Assert.All(Enumerable.Range(0, W * H), i => Assert.True(f[0].Pixels[i] == White || f[0].Pixels[i] == Photo.Pixels[i]));
        }

        [Fact]
        public void OldMovie_IsGrayWithScratches()
        {
            WriteableBitmap[] f = Frames(22);

            // More than 95% of the pixels, 18,240 of 19,200, must be gray, leaving room for
            // scratches.
            Assert.True(f[0].Pixels.Count(IsGray) > W * H * 95 / 100);
        }

        [Fact]
        public void Birthday_DecorationsFallFromTheTop()
        {
            WriteableBitmap[] f = Frames(23);

            // Decorations stay above row 40 in frame 0 and have fallen below it by frame 9.
            Assert.True(RowsArePhoto(f[0], 40, H));
            Assert.True(HasWhite(f[9], 40, H));
        }

        [Fact]
        public void Flower_FlowersDriftInFromTheLeftNearTheBottom()
        {
            WriteableBitmap[] f = Frames(24);

            // The top 25 rows stay untouched in all frames.
            Assert.All(f, frame => Assert.True(RowsArePhoto(frame, 0, 25)));
            Assert.True(HasWhite(f[9], 40, H));
        }

        [Fact]
        public void Heart_HeartsRiseFromTheBottom()
        {
            WriteableBitmap[] f = Frames(25);

            // Hearts start in the bottom 30 rows and reach the upper half by frame 9.
            Assert.True(RowsArePhoto(f[0], 0, H - 30));
            Assert.True(HasWhite(f[9], 0, H / 2));
        }

        [Fact]
        public void ScannerAlpha_RevealsThePhotoTopDown()
        {
            WriteableBitmap[] f = Frames(26);

            // In frame 0, row 0 shows the photo at x = 50 but opaque black at x = 0, and row 100
            // is transparent until frame 9.
            Assert.Equal(Photo.At(50, 0), At(f[0], 50, 0));
            Assert.Equal(Photo.Argb(255, 0, 0, 0), At(f[0], 0, 0));
            Assert.Equal(0, At(f[0], 50, 100));
            Assert.Equal(Photo.At(50, 100), At(f[9], 50, 100));
        }

        [Fact]
        public void Fire_BurnsAtTheBottom()
        {
            WriteableBitmap[] f = Frames(27);

            // Row 117 burns where a pixel changed and has red of at least 130; over half of its
            // 160 pixels must, and the flames change between frames.
            int fire = Enumerable.Range(0, W).Count(x => At(f[0], x, H - 3) != Photo.At(x, H - 3) && R(At(f[0], x, H - 3)) >= 130);
            Assert.True(fire > W / 2);
            Assert.True(RowsArePhoto(f[0], 0, 10));
            Assert.NotEqual(At(f[0], 80, H - 3), At(f[1], 80, H - 3));
        }

        [Fact]
        public void Rain_KeepsThePhotoUnderTheRain()
        {
            WriteableBitmap[] f = Frames(28);

            // Every frame must equal the photo exactly.
            Assert.All(f, frame => Assert.True(IsPhoto(frame)));
        }

        [Fact]
        public void Shimmer_SweepsADiagonalBandOfLight()
        {
            WriteableBitmap[] f = Frames(29);

            // Frame 0 lightens (5, 5) but not (20, 5); frame 1 lightens (20, 5), so the band moves
            // right.
            Assert.Equal(Lighter(Photo.At(5, 5)), At(f[0], 5, 5));
            Assert.Equal(Photo.At(20, 5), At(f[0], 20, 5));
            Assert.Equal(Lighter(Photo.At(20, 5)), At(f[1], 20, 5));
        }

        [Fact]
        public void Saturation_SpreadsTheOriginalFromTheCentre()
        {
            WriteableBitmap[] f = Frames(30);

            // Only the centre has its colour in frame 0; (140, 60) gets it by frame 9.
            Assert.Equal(Photo.At(80, 60), At(f[0], 80, 60));
            Assert.NotEqual(Photo.At(0, 0), At(f[0], 0, 0));
            Assert.NotEqual(Photo.At(140, 60), At(f[0], 140, 60));
            Assert.Equal(Photo.At(140, 60), At(f[9], 140, 60));
        }

        [Fact]
        public void Radar_KeepsTheSectorBehindTheBeamBright()
        {
            WriteableBitmap[] f = Frames(31);

            Assert.Equal(Photo.At(130, 55), At(f[0], 130, 55));
            // Red quarters with integer division: photo (30, 60) has red 47, so 11.
            Assert.Equal(R(Photo.At(30, 60)) / 4, R(At(f[0], 30, 60)));
            Assert.NotEqual(Photo.At(130, 76), At(f[0], 130, 76));
            // (130, 76) is dark in frame 0 and bright once the beam has passed it in frame 1.
            Assert.Equal(Photo.At(130, 76), At(f[1], 130, 76));
        }

        [Fact]
        public void Collage_DropsAFramedPhotoOntoGray()
        {
            WriteableBitmap[] f = Frames(32);

            // The bottom-left pixel stays background gray 128 in every frame.
            Assert.All(f, frame => Assert.Equal(Photo.Argb(255, 128, 128, 128), At(frame, 0, H - 1)));
            Assert.True(HasWhite(f[9], 0, H));
        }

        [Fact]
        public void Collage_RestsAfterTwentyFrames()
        {
            // AppRun.Effect only supplies a MainPage; the effect then runs 22 frames alone, and
            // frames 19 and 21 must match.
            CollageEffect effect = new CollageEffect(AppRun.Effect(32).Page);
            WriteableBitmap photo = Photo.Bitmap();

            WriteableBitmap[] f = Enumerable.Range(0, 22).Select(i => effect.ProcessFrame(photo)).ToArray();

            Assert.Equal(f[19].Pixels, f[21].Pixels);
        }

        [Fact]
        public void Puzzle_PutsThePiecesInOneByOne()
        {
            WriteableBitmap[] f = Frames(33);

            Assert.Equal(Photo.At(80, 20), At(f[0], 80, 20));
            Assert.Equal(0, At(f[0], 20, 100));
            // (20, 100) is transparent in frame 0 and filled by frame 6.
            Assert.Equal(Photo.At(20, 100), At(f[6], 20, 100));
        }

        [Fact]
        public void Rubbish_BreaksThePhotoUpAfterFiveFrames()
        {
            WriteableBitmap[] f = Frames(34);

            // Frames 0 through 4 are the photo; frame 5 is the first to differ.
            Assert.True(IsPhoto(f[0]));
            Assert.True(IsPhoto(f[4]));
            Assert.False(IsPhoto(f[5]));
        }

        [Theory]
        [InlineData(2, 20, 10)]
        [InlineData(33, 320, 40)]
        public void LogoSitsAtTheBottomRightScaledToTheFrame(int effect, int logoWidth, int logoHeight)
        {
            int blue = Photo.Argb(255, 0, 0, 255);
            WriteableBitmap logo = new WriteableBitmap(logoWidth, logoHeight);
            Array.Fill(logo.Pixels, blue);

            WriteableBitmap[] f = Frames(effect, app => app.App_Logobitmap = logo);

            // Scaled to at most the frame width, keeping its ratio: 20x10 stays at (140..159,
            // 110..119), while 320x40 becomes 160x20 over rows 100..119.
            int w = Math.Min(W, logoWidth);
            int h = logoHeight * w / logoWidth;
            Assert.All(f, frame =>
            {
                Assert.Equal(blue, At(frame, W - w, H - h));
                Assert.Equal(blue, At(frame, W - 1, H - 1));
                Assert.NotEqual(blue, At(frame, W - w - 1, H - h - 1));
            });
        }

        [Fact]
        public void SWirl2_UnwindsFrom360DegreesToNone()
        {
            new App();
            SWirl2Effect effect = new SWirl2Effect();
            WriteableBitmap photo = Photo.Bitmap();

            WriteableBitmap[] f = Enumerable.Range(0, 12).Select(i => effect.ProcessFrame(photo)).ToArray();

            // Frames 0 to 9 are twisted, frame 10 is the photo and frame 11 twists again, an
            // eleven-frame cycle.
            Assert.False(IsPhoto(f[0]));
            Assert.False(IsPhoto(f[9]));
            Assert.True(IsPhoto(f[10]));
            Assert.False(IsPhoto(f[11]));
        }

        [Fact]
        public void SetEffectKeepsTheLastEffectForAnUnknownNumber()
        {
            App app = new App();
            PreviewEffect preview = new PreviewEffect();
            preview._iEffectFrame = 2;

            preview.setEffect(0);
            preview.getCurrentEffectBitmap(Photo.Bitmap());
            Assert.Empty(app.App_prevEffectList);

            preview.setEffect(2);
            preview.getCurrentEffectBitmap(Photo.Bitmap());
            preview.setEffect(36);
            // 36 names no effect; choosing it adds nothing yet.
            Assert.Empty(app.App_prevEffectList);
            preview.getCurrentEffectBitmap(Photo.Bitmap());
            // The next frame leaves two entries, the first inverted, so effect 2 kept running
            // after setEffect(36).
            Assert.Equal(2, app.App_prevEffectList.Count);
            Assert.Equal(Photo.Pixels[0] ^ 0xFFFFFF, app.App_prevEffectList[0].Pixels[0]);
        }
    }
}
