/*
 * Runs a child window that closes itself one second after its browser control gains focus, but
 * only once the mouse has entered the covering rectangle. The mouse-enter handler arms the flow,
 * the browser focus handlers set and clear _bIsClickAdver, the timer sets DialogResult, and
 * OnClosing lets a close proceed only while that flag is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace GifEffect  {
    public partial class Adver : ChildWindow {
        private Rect rect = new Rect(47, 30.0, 0.0, 0.0);
        private DispatcherTimer _timer = new DispatcherTimer();
        private bool _bIsClickAdver;
        private bool _bIsMouseEnter;
        public bool _bForeverNotClose;

        public Adver() {
            InitializeComponent();
            // One-second delay from the browser gaining focus to the window closing.
            _timer.Interval = new TimeSpan(0, 0, 0, 1);
            _timer.Tick += new EventHandler(_timer_Tick);
        }

        void _timer_Tick(object sender, EventArgs args)  {
            _timer.Stop();
            // Setting DialogResult closes the ChildWindow through OnClosing; if the browser lost
            // focus during that second, the flag is false and the close is cancelled.
            this.DialogResult = true;
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            if (_bForeverNotClose) {
                e.Cancel = true;
            }

            if (_bIsClickAdver) {
                e.Cancel = false;
            } else {
                e.Cancel = true;
            }
        }

        private void webBrowser1_SizeChanged(object sender, SizeChangedEventArgs e) {
            this.rect.Width = e.NewSize.Width;
            this.rect.Height = e.NewSize.Height;
        }

        private void webBrowser1_GotFocus(object sender, RoutedEventArgs e) {
            if (_bIsMouseEnter) {
                _bIsClickAdver = true;
                _timer.Start();
            }
        }

        private void webBrowser1_LostFocus(object sender, RoutedEventArgs e) {
            _bIsClickAdver = false;
        }

        private void rectangle1_MouseEnter(object sender, MouseEventArgs e) {
            if (_bForeverNotClose) {
                return;
            }

            button1.Focus();
            _bIsMouseEnter = true;
            ((Rectangle)sender).Visibility = Visibility.Collapsed;
        }
    }
}
