/*
 * Runs a child dialog that both logs a user in and signs a user up against a remote gallery
 * service. OK sends the user name and password through Connect. The sign-up button first switches
 * the form to sign-up mode, and a second click validates the fields and sends them with an e-mail
 * address. Both requests are asynchronous WebClient reads, and their completion handlers compare
 * the plain-text reply with fixed words. On success WriterUserInfo saves the user name to isolated
 * storage and records the login state. Replies appear in an in-dialog message panel that a
 * five-second timer or a click hides, which also closes the dialog after a sign-up success.
 */
using System;
using System.Net;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace GifEffect
{
    public partial class Login : ChildWindow
    {
        public event EventHandler<EventArgs> MessageBoxChange;
        IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Hides the message panel five seconds after it is started; see timer_Tick.
        /// </summary>
        private DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        EventArgs e2 = new EventArgs();


        /// <summary>
        /// Set only by a successful sign-up and cleared by every sign-up click. While true, hiding
        /// the message panel also closes the dialog with DialogResult true.
        /// </summary>
        bool _bIsLoginSuccess = false;
        public string strValue = "";
        public Login()
        {
            InitializeComponent();
            
            // The four-argument TimeSpan is days, hours, minutes, seconds, so the interval is five
            // seconds.
            timer.Interval = new TimeSpan(0, 0, 0, 5);
            // The tick handler is attached once here, and every later Start call reuses it.
            timer.Tick += new EventHandler(timer_Tick);

            // The caption comes from the application's login state at construction, and
            // ChangedTitle is public so a caller can refresh it later.
            ChangedTitle();
        }
        /// <summary>
        /// 改变标题
        /// </summary>
        public void ChangedTitle()
        {
            // App_LoginState true picks the login caption; false picks the sign-up caption.
            if ((Application.Current as App).App_LoginState)
            {
                Title = (Application.Current as App).strbinding.strLogin;  //"登录";
            }
            else
            {
                Title = (Application.Current as App).strbinding.strSignupTitle;// "注册";
            }
        }
        public void Connect(string strUserName, string strUserPassword)
        {
            // Null arguments become empty strings, and each value is percent-escaped so characters
            // such as & or = stay inside their parameter. For example, user "a b" and password
            // "x&y" give ?username=a%20b&password=x%26y.
            string strData = string.Format("?username={0}&password={1}",
                                Uri.EscapeDataString(strUserName ?? ""), Uri.EscapeDataString(strUserPassword ?? ""));

            string strUrl = "http://www.photoshare.example/social-galleries/index.php/login2/" + strData;

            // Each call creates its own WebClient, and the reply arrives later in
            // webClient_OpenReadCompleted, so Connect returns before the outcome is known.
            WebClient webClient = new WebClient();
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
            webClient.OpenReadAsync(new Uri(strUrl, UriKind.Absolute));


        }
        void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A transport error and any reply other than exactly "success" both end in the same
            // failure message.
            if (e.Error == null)
            {
                StreamReader streamReader = new StreamReader(e.Result);
                string strMessage = streamReader.ReadToEnd();
                streamReader.Close();

                // The match is exact and case-sensitive, so "Success" or "success " fall to the
                // failure branch.
                if (strMessage == "success")
                {
                    //获取用户信息
                    WriterUserInfo();
                    // Setting DialogResult closes the child window at once. A login success does
                    // not go through the message panel or _bIsLoginSuccess.
                    DialogResult = true;
                }
                else
                {
                    StackMessageBox.Visibility = Visibility.Visible;
                    MessageBoxEx.Text = (Application.Current as App).strbinding.strLoginFailed2;//"用户名或密码错误，请";

                    // Starts the five-second countdown after which timer_Tick hides the message.
                    timer.Start();


                }
            }
            else
            {
                StackMessageBox.Visibility = Visibility.Visible;
                MessageBoxEx.Text = (Application.Current as App).strbinding.strLoginFailed2;//"用户名或密码错误，请";

                timer.Start();

            }



        }
        /// <summary>
        /// Saves the name typed in the dialog, not one returned by the server, then clears the
        /// album bitmap and records the login state as true.
        /// </summary>
        private void WriterUserInfo()
        {
            string strUser = txtUser.Text;

            using (IsolatedStorageFile FileSys = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create replaces any earlier Data.txt, so the file holds only the latest
                // user. For user "amy" its single line is "UserName:amy;".
                using (IsolatedStorageFileStream FileStream = new IsolatedStorageFileStream("Data.txt", FileMode.Create, FileSys))
                {
                    using (StreamWriter Loginfo = new StreamWriter(FileStream))
                    {
                        // The cast throws if the application's root visual is not a MainPage.
                        MainPage mainPage = (MainPage)Application.Current.RootVisual;
                        mainPage.strUserName = strUser;

                        string strLine = "UserName:" + strUser + ";";
                        Loginfo.WriteLine(strLine);
                        Loginfo.Close();
                        FileSys.Dispose();
                    }
                }
            }
            //清空原画册的图片
            (Application.Current as App).App_Logobitmap = null;
            WriteLoginState(true);

        }
        /// <summary>
        /// Writes bValue as the text "True" or "False" followed by a line break to LoginState.txt
        /// in the application's isolated store.
        /// </summary>
        private void WriteLoginState(bool bValue)
        {
            using (IsolatedStorageFile FileSys = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream FileStream = new IsolatedStorageFileStream("LoginState.txt", FileMode.OpenOrCreate, FileSys))
                {
                    using (StreamWriter Loginfo = new StreamWriter(FileStream))
                    {
                        Loginfo.WriteLine(bValue.ToString());
                        Loginfo.Close();
                        FileSys.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Checks the user name before the password, shows a message box for the first empty one
        /// and stops. Otherwise it starts the asynchronous login.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the empty string is rejected, so a name made of spaces passes.
            if (txtUser.Text == "")
            {
                string strUserError = (Application.Current as App).strbinding.strUserNameError;
                MessageBox.Show(strUserError);
                return;
            }
            if (txtPass.Password == "")
            {
                string strPassError = (Application.Current as App).strbinding.strUserPasswordError;
                MessageBox.Show(strPassError);
                return;
            }

            //先登录
            Connect(txtUser.Text, txtPass.Password);




        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result, without any request.
            this.DialogResult = false;
        }

        /// <summary>
        /// 隐藏登录，显示注册
        /// </summary>
        public void HideLogin()
        {
            // Collapsing OK also serves as the mode flag that btnSignUp_Click reads.
            OKButton.Visibility = Visibility.Collapsed;
            txtEmail.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 隐藏注册，显示登录
        /// </summary>
        public void ShowLogin()
        {
            // With OK visible again, the next sign-up click only switches modes instead of
            // submitting.
            OKButton.Visibility = Visibility.Visible;
            txtEmail.Visibility = Visibility.Collapsed;
            label3.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Validates the user name, password, e-mail and e-mail shape in that order, stopping with
        /// a message box at the first failure. It then sends all three escaped values in a sign-up
        /// query.
        /// </summary>
        private void ReadSignUp()
        {
            if (txtUser.Text == "")
            {
                string strUserError = (Application.Current as App).strbinding.strUserNameError;
                MessageBox.Show(strUserError);
                return;
            }
            if (txtPass.Password == "")
            {
                string strPassError = (Application.Current as App).strbinding.strUserPasswordError;
                MessageBox.Show(strPassError);
                return;
            }
            if (txtEmail.Text == "")
            {
                string strEmailError = (Application.Current as App).strbinding.strSignupEmail;
                MessageBox.Show(strEmailError);
                return;
            }

            string strUser = txtUser.Text;
            string strPass = txtPass.Password;
            string strEmail = txtEmail.Text;
            // The only shape check is that '@' occurs somewhere, so "a@" passes while "a.example"
            // is rejected.
            if (strEmail.IndexOfAny(new char[] { '@' }) == -1)
            {
                string strEmailValid = (Application.Current as App).strbinding.strSignupEmailValid;
                MessageBox.Show(strEmailValid);
                return;
            }

            string strUrl = "http://photoshare.example/social-galleries/" +
                "index.php/signup2?username=" + Uri.EscapeDataString(strUser) + "&password=" + Uri.EscapeDataString(strPass) + "&email=" + Uri.EscapeDataString(strEmail);

            WebClient webClient = new WebClient();
            // The reply is handled in webSignUp_OpenReadCompleted.
            webClient.OpenReadAsync(new Uri(strUrl, UriKind.RelativeOrAbsolute));
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webSignUp_OpenReadCompleted);






        }
        void webSignUp_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A failed request, or an answer other than the three below, shows strError.
            StackMessageBox.Visibility = Visibility.Visible;
            MessageBoxEx.Text = (Application.Current as App).strbinding.strError;
            timer.Start();

            if (e.Error == null)
            {
                StreamReader streamReader = new StreamReader(e.Result);
                string strMessage = streamReader.ReadToEnd();
                streamReader.Close();

                if (strMessage == "success")
                {
                    // Saves the name and login state as after a login, and the success text then
                    // replaces the default error text.
                    WriterUserInfo();
                    StackMessageBox.Visibility = Visibility.Visible;
                    MessageBoxEx.Text = (Application.Current as App).strbinding.strSignupSuccess;

                    timer.Start();
                    // With this flag set, the next timer tick or click on the message border
                    // closes the dialog with DialogResult true, so the success text stays on
                    // screen until then.
                    _bIsLoginSuccess = true;

                    (Application.Current as App).App_LoginState = true;

                    //清空原画册的图片
                    (Application.Current as App).App_Logobitmap = null;

                    // Clears only the e-mail box; the user name and password remain.
                    txtEmail.Text = "";
                }
                else if (strMessage == "usererror")
                {
                    // The server refused the user name; the form stays in sign-up mode for another
                    // try.
                    StackMessageBox.Visibility = Visibility.Visible;
                    MessageBoxEx.Text = (Application.Current as App).strbinding.strSignupUserError;
                    timer.Start();
                }
                else if (strMessage == "emailerror")
                {
                    // The server refused the e-mail address; the form stays in sign-up mode.
                    StackMessageBox.Visibility = Visibility.Visible;
                    MessageBoxEx.Text = (Application.Current as App).strbinding.strSignupEmailError;

                    timer.Start();
                }

            }
        }
        private void btnSignUp_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag means a message shown earlier no longer closes the dialog when it
            // is hidden.
            _bIsLoginSuccess = false;
            // While OK is visible the form is in login mode, so this click only switches to
            // sign-up mode, and the next click submits.
            if (OKButton.Visibility == Visibility.Visible)
            {
                HideLogin();
                return;
            }
            ReadSignUp();
        }

        /// <summary>
        /// Clicking the message border dismisses it early with the same steps as timer_Tick,
        /// including the close after a sign-up success.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            timer.Stop();
            StackMessageBox.Visibility = Visibility.Collapsed;
            MessageBoxEx.Text = "";

            if (_bIsLoginSuccess)
            {
                this.DialogResult = true;
            }
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from firing again until the next message starts it.
            timer.Stop();
            StackMessageBox.Visibility = Visibility.Collapsed;
            MessageBoxEx.Text = "";

            if (_bIsLoginSuccess)
            {
                this.DialogResult = true;
            }
        }
    }
}
