using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using PhotoShare;
using Xunit;

namespace GifEffect.Tests
{
    /// <summary>
    /// Starts the sign-in service stand-in on a free loopback port and makes it the proxy, so the
    /// app's own URLs reach it.
    /// </summary>
    public sealed class SignInServiceFixture : IDisposable
    {
        private readonly SignInService _service = new SignInService(0);

        public SignInServiceFixture()
        {
            _service.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + _service.Port);
        }

        public void Dispose()
        {
            _service.Stop();
        }
    }

    /// <summary>
    /// Sign-up and log-in through the dialog as the page opens it.
    /// </summary>
    public class SignInTests : IClassFixture<SignInServiceFixture>
    {
        private const string OpenDialog = "click btnSignUp\n";

        public SignInTests(SignInServiceFixture service)
        {
            AppRun.ClearStore();
        }

        private static string NewName()
        {
            return "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string Fields(string user, string pass, string email = null)
        {
            return "type txtUser " + user + "\ntype txtPass " + pass + "\n" + (email == null ? "" : "type txtEmail " + email + "\n");
        }

        private static void SignUpAtService(string user, string pass, string email)
        {
            new WebClient().DownloadString("http://photoshare.example/social-galleries/index.php/signup2?username="
                + user + "&password=" + pass + "&email=" + Uri.EscapeDataString(email));
        }

        private static void LoggedInBefore(string dataLine = null)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (StreamWriter writer = new StreamWriter(store.CreateFile("LoginState.txt")))
                {
                    writer.WriteLine(true.ToString());
                }
                if (dataLine != null)
                {
                    using (StreamWriter writer = new StreamWriter(store.CreateFile("Data.txt")))
                    {
                        writer.WriteLine(dataLine);
                    }
                }
            }
        }

        /// <summary>
        /// The app's string of that resource name, in the UI culture it runs in.
        /// </summary>
        private static string Text(AppRun run, string name)
        {
            return (string)typeof(GifEffect.Resources.Strings).GetProperty(name).GetValue(run.App.strbinding);
        }

        private static Login Dialog()
        {
            return AppRun.Window<Login>();
        }

        private static T Part<T>(string name) where T : class
        {
            return (T)Dialog().FindName(name);
        }

        [Theory]
        [InlineData("", "pw", "a@b.example", "strUserNameError")]
        [InlineData("ann", "", "a@b.example", "strUserPasswordError")]
        [InlineData("ann", "pw", "", "strSignupEmail")]
        [InlineData("ann", "pw", "ann.example", "strSignupEmailValid")]
        public void SignUpChecksItsFieldsFirst(string user, string pass, string email, string message)
        {
            AppRun run = AppRun.Start(OpenDialog + Fields(user, pass, email) + "click btnSignUp\n");

            string text = Text(run, message);
            Assert.Contains(text, run.Out);
            Assert.Null(AppRun.ReadStore("Data.txt"));
            Assert.Equal(Visibility.Collapsed, Part<StackPanel>("StackMessageBox").Visibility);
        }

        [Fact]
        public void SignUpOfANewUserLogsItIn()
        {
            string user = NewName();

            AppRun run = AppRun.Start(OpenDialog + Fields(user, "pw1", user + "@mail.example") + "click btnSignUp\n");

            Assert.Equal(run.App.strbinding.strSignupTitle, Dialog().Title);
            Assert.Equal(run.App.strbinding.strSignupSuccess, Part<TextBox>("MessageBoxEx").Text);
            Assert.True(run.App.App_LoginState);
            Assert.Equal("UserName:" + user + ";", AppRun.ReadStore("Data.txt").Trim());
            Assert.Equal("True", AppRun.ReadStore("LoginState.txt").Trim());
            Assert.Equal(user, run.Page.strUserName);
        }

        [Theory]
        [InlineData("wait 5\n")]
        [InlineData("click MessageBoxEx\n")]
        public void SignUpDialogTurnsToLogInWhenItCloses(string close)
        {
            string user = NewName();

            AppRun run = AppRun.Start(OpenDialog + Fields(user, "pw1", user + "@mail.example") + "click btnSignUp\n" + close + OpenDialog);

            Assert.Equal(run.App.strbinding.strLogin, Dialog().Title);
            Assert.Equal(Visibility.Visible, Part<Button>("OKButton").Visibility);
            Assert.Equal(Visibility.Collapsed, Part<TextBox>("txtEmail").Visibility);
            Assert.Equal("", Part<TextBox>("MessageBoxEx").Text);
        }

        [Theory]
        [InlineData(true, false, "strSignupUserError")]
        [InlineData(false, true, "strSignupEmailError")]
        public void SignUpWithATakenNameOrEmailIsRefused(bool sameName, bool sameEmail, string message)
        {
            string user = NewName();
            SignUpAtService(user, "pw", user + "@mail.example");
            string other = NewName();

            AppRun run = AppRun.Start(OpenDialog
                + Fields(sameName ? user : other, "pw", (sameEmail ? user : other) + "@mail.example") + "click btnSignUp\n");

            string text = Text(run, message);
            Assert.Equal(text, Part<TextBox>("MessageBoxEx").Text);
            Assert.False(run.App.App_LoginState);
            Assert.Null(AppRun.ReadStore("Data.txt"));
        }

        [Theory]
        [InlineData("", "pw", "strUserNameError")]
        [InlineData("ann", "", "strUserPasswordError")]
        public void LogInChecksItsFieldsFirst(string user, string pass, string message)
        {
            LoggedInBefore();

            AppRun run = AppRun.Start(OpenDialog + Fields(user, pass) + "click OKButton\n");

            string text = Text(run, message);
            Assert.Contains(text, run.Out);
            Assert.NotNull(Dialog());
        }

        [Fact]
        public void UserSignedUpLogsInAfterARestart()
        {
            string user = NewName();
            AppRun.Start(OpenDialog + Fields(user, "secret", user + "@mail.example") + "click btnSignUp\nwait 5\n");
            AppRun.ClearStore();
            LoggedInBefore("UserName:" + user + "-before;Password:old-secret;");

            AppRun run = AppRun.Start(OpenDialog + Fields(user, "secret") + "click OKButton\n");

            Assert.True(run.App.App_LoginState);
            Assert.Null(Dialog());
            Assert.Equal(user, run.Page.strUserName);
            Assert.Equal("UserName:" + user + ";", AppRun.ReadStore("Data.txt").Trim());
            Assert.Equal("True", AppRun.ReadStore("LoginState.txt").Trim());
        }

        [Theory]
        [InlineData("wait 4.9\n", true)]
        [InlineData("wait 5\n", false)]
        public void LogInWithAWrongPasswordSaysSoForFiveSeconds(string wait, bool shown)
        {
            string user = NewName();
            SignUpAtService(user, "right", user + "@mail.example");
            LoggedInBefore();

            AppRun run = AppRun.Start(OpenDialog + Fields(user, "wrong") + "click OKButton\n" + wait);

            Assert.Equal(shown ? run.App.strbinding.strLoginFailed2 : "", Part<TextBox>("MessageBoxEx").Text);
            Assert.Equal(shown ? Visibility.Visible : Visibility.Collapsed, Part<StackPanel>("StackMessageBox").Visibility);
            Assert.Null(AppRun.ReadStore("Data.txt"));
            Assert.Equal("", run.Page.strUserName);
        }
    }
}
