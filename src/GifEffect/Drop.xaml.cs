/*
 * Hosts a falling-drop animation: settings copied in by the constructor are written into the Pour
 * timeline's keyframes each time Animate runs, then the timeline starts.
 */
using System;
using System.Windows.Controls;

namespace GifEffect
{
    public partial class Drop : UserControl
    {
        public Drop()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Properties stay settable afterwards; Animate reads them on every call.
        /// </summary>
        public Drop(DropSettings settings)
        {
            this.InitializeComponent();
            this.FallInitialHeight = settings.FallInitialHeight;
            this.FallDistance = settings.FallDistance;
            this.FallTime = settings.FallTime;
        }

        public int FallInitialHeight { get; set; }
        public int FallDistance { get; set; }
        public TimeSpan FallTime { get; set; }

        public void Animate()
        {
            // Stop makes animated values revert when Pour finishes instead of holding the last
            // frame.
            this.Pour.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;
            this.sFrame1.Value = this.FallInitialHeight;
            // sFrame2 and dFrame2 share FallTime, so both end together.
            this.sFrame2.KeyTime = this.FallTime;
            this.sFrame2.Value = this.FallDistance;
            this.dFrame2.KeyTime = this.FallTime;
            // Begin runs last so the keyframe values just set take effect.
            this.Pour.Begin();
        }
    }
}
