/*
 * Chooses one animated effect by number and turns a source bitmap into a run of preview frames,
 * held in the App's shared App_prevEffectList. setEffect must run first: it creates a fresh effect
 * instance, so the animation state starts over, and it clears the list. getCurrentEffectBitmap
 * then feeds the same bitmap to that effect repeatedly, and each call advances the effect's own
 * frame state.
 */
using System.Windows;
using gifenc;
using System.Windows.Media.Imaging;

namespace GifEffect
{
    public class PreviewEffect : BaseEffect
    {
        protected BaseEffect effect;
        /// <summary>
        /// Passed to CollageEffect, whose constructor reads the page's output size, so it has to be
        /// set before setEffect(33).
        /// </summary>
        public MainPage _mainpage;
        /// <summary>
        /// Number of frames getCurrentEffectBitmap generates per call; at the default 0 it adds
        /// nothing.
        /// </summary>
        public int _iEffectFrame = 0;
        /// <summary>
        /// Indexes 1 to 35 each create a new instance. Any other index keeps whatever effect was
        /// set before, but the frame list is still cleared.
        /// </summary>
        public void setEffect(int iEffectIndex)
        {
            switch (iEffectIndex)
            {
                case 1:
                    effect = new SampleEffect();
                    break;
                case 2:
                    effect = new InvertEffect();
                    break;
                case 3:
                    effect = new GrayEffect();
                    break;
                case 4:
                    effect = new ZoomEffect();
                    break;
                case 5:
                    effect = new RecursiveEffect();
                    break;
                case 6:
                    effect = new MinimizesEffect();
                    break;
                case 7:
                    effect = new CrushEffect();
                    break;
                case 8:
                    effect = new RollEffect();
                    break;
                case 9:
                    effect = new PushEffect();
                    break;
                case 10:
                    effect = new ShakingEffect();
                    break;
                case 11:
                    effect = new WaveEffect();
                    break;
                case 12:
                    effect = new BlurEffect();
                    break;
                case 13:
                    effect = new MirrorEffect();
                    break;
                case 14:
                    effect = new ScannerEffect();
                    break;
                case 15:
                    effect = new SnowEffect();
                    break;
                case 16:
                    effect = new StoneEffect();
                    break;
                case 17:
                    effect = new PixelatedEffect();
                    break;
                case 18:
                    effect = new SwirlEffect();
                    break;
                case 19:
                    effect = new ColorEffect();
                    break;
                case 20:
                    effect = new WeathervaneEffect();
                    break;
                case 21:
                    effect = new RomanceEffect();
                    break;
                case 22:
                    effect = new StarsEffect();
                    break;
                case 23:
                    effect = new OldMovieEffect();
                    break;
                case 24:
                    effect = new BirthdayEffect();
                    break;
                case 25:
                    effect = new FlowerEffect();
                    break;
                case 26:
                    effect = new HeartEffect();
                    break;
                case 27:
                    effect = new ScannerAlphaTransition();
                    break;
                case 28:
                    effect = new FireEffect();
                    break;
                case 29:
                    effect = new RainEffect();
                    break;
                case 30:
                    effect = new ShimmerEffect();
                    break;
                case 31:
                    effect = new SaturationEffect();
                    break;
                case 32:
                    effect = new RadarEffect();
                    break;
                case 33:
                    effect = new CollageEffect(_mainpage);
                    break;
                case 34:
                    effect = new PuzzleEffect2();
                    break;
                case 35:
                    effect = new RubbishEffect();
                    break;
                default:
                    break;
            }
            (Application.Current as App).App_prevEffectList.Clear();
        }
        /// <summary>
        /// With no effect chosen, nothing is added. Otherwise, with _iEffectFrame at 10 for
        /// example, the same bmp goes through ProcessFrame ten times and ten results are appended
        /// after any frames already in the list. Each result is stored through Clone(), since some
        /// effects render into a bitmap they keep between calls.
        /// </summary>
        public void getCurrentEffectBitmap(WriteableBitmap bmp)
        {
            if (effect != null)
            {
                for (int i = 0; i < _iEffectFrame; i++)
                {
                    (Application.Current as App).App_prevEffectList.Add(effect.ProcessFrame(bmp).Clone());
                }
            }
        }
    }

}
