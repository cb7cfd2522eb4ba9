/*
 * Drives the page: a chosen photo is decoded into a WriteableBitmap, and choosing a photo or an
 * effect in cboEffect asks _previewEffect for that effect's frames. A 200 ms DispatcherTimer then
 * cycles imgPreview through whatever bitmaps the App's App_prevEffectList holds. The constructor
 * labels the buttons from the App's strbinding strings, stores the saved login state on the App
 * before building the Signup, and shows an Adver. OutputWidth and OutputHeight follow the pixel
 * size of the last photo chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GifEffect
{
    /// <summary>
    /// The page: pick a photo, pick an effect and watch its frames; sign up or log in.
    /// </summary>
    public partial class MainPage : UserControl
    {
        public string strUserName = "";
        public int OutputWidth;
        public int OutputHeight;

        private PreviewEffect _previewEffect = new PreviewEffect();
        private Signup _signup;
        private SourceImage _photo;
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Index of the next frame to show. ShowPreview resets it to 0, and each tick that shows a
        /// frame adds one; it is taken modulo the frame count when used.
        /// </summary>
        private int _iFrame;

        public MainPage()
        {
            InitializeComponent();
            App app = Application.Current as App;
            btnSelPhoto.Content = app.strbinding.strSave;
            btnSignUp.Content = app.strbinding.strSignUp;

            // Login reads the state when it is built, so it is read before the Signup is made.
            app.App_LoginState = ReadLoginState();
            _previewEffect._mainpage = this;
            _previewEffect._iEffectFrame = 10;
            _signup = new Signup();

            // Each tick shows one frame, so a preview plays at five frames a second.
            _timer.Interval = TimeSpan.FromMilliseconds(200);
            _timer.Tick += timer_Tick;
            new Adver().Show();
        }

        /// <summary>
        /// The state that Login writes into LoginState.txt; false when there is none.
        /// </summary>
        private bool ReadLoginState()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists("LoginState.txt"))
                {
                    return false;
                }
                using (StreamReader reader = new StreamReader(store.OpenFile("LoginState.txt", FileMode.Open)))
                {
                    // The file's first line must equal true.ToString(), which is "True". Any other
                    // text counts as logged out, and so does an empty file, where ReadLine gives
                    // null.
                    return reader.ReadLine() == true.ToString();
                }
            }
        }

        private void btnSelPhoto_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // ShowDialog gives a bool?, so a cancelled dialog (false or null) returns here and
            // keeps the current photo and preview.
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            SourceImage photo = new SourceImage();
            photo.Filename = dialog.File.Name;
            photo.Src = dialog.File.OpenRead();
            BitmapImage image = new BitmapImage();
            image.SetSource(photo.Src);
            photo.Wb = new WriteableBitmap(image);

            _photo = photo;
            OutputWidth = photo.Wb.PixelWidth;
            OutputHeight = photo.Wb.PixelHeight;
            ShowPreview();
        }

        private void cboEffect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no photo yet, a change of effect only shows the message. The selection itself
            // stays, so the next photo chosen previews with that effect.
            if (_photo == null)
            {
                MessageBox.Show((Application.Current as App).strbinding.strPhotoNotSel);
                return;
            }
            ShowPreview();
        }

        /// <summary>
        /// Makes the chosen effect's frames from the photo and plays them in imgPreview.
        /// </summary>
        private void ShowPreview()
        {
            // A photo chosen before any effect is picked leaves SelectedIndex at -1, so nothing
            // plays until an effect is picked.
            if (cboEffect.SelectedIndex < 0)
            {
                return;
            }
            // Effects are numbered from 1 here: the first entry in cboEffect is effect 1.
            _previewEffect.setEffect(cboEffect.SelectedIndex + 1);
            _previewEffect.getCurrentEffectBitmap(_photo.Wb);
            _iFrame = 0;
            // Calling the tick directly shows frame 0 at once instead of 200 ms later.
            timer_Tick(_timer, EventArgs.Empty);
            _timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            List<WriteableBitmap> frames = (Application.Current as App).App_prevEffectList;
            if (frames.Count > 0)
            {
                // The modulo loops the frames: with 10 frames, the eleventh tick (_iFrame 10)
                // shows frame 0 again. An empty list leaves both the image and the counter
                // unchanged.
                imgPreview.Source = frames[_iFrame % frames.Count];
                _iFrame++;
            }
        }

        private void btnSignUp_Click(object sender, RoutedEventArgs e)
        {
            _signup.PopupSignupDialog();
        }
    }
}
