/*
 * Shows a single Login dialog for sign-up. It calls HideLogin first when the app's App_LoginState
 * is false, then ChangedTitle and Show. When the dialog closes, it calls ShowLogin if
 * App_LoginState is true.
 */
using System.Windows.Controls;
using Viscomsoft.Silverlight.ImageEffect;
using System.Windows.Media.Animation;
using System.Windows;

namespace GifEffect
{
    public class Signup
    {

         Login login = new Login();
         public Signup()
         {
             login.Closed += login_Closed;
         }

         public void PopupSignupDialog()
         {
             if (!(App.Current as App).App_LoginState)
                 login.HideLogin(); 
             login.ChangedTitle();
             login.Show();
         }

         void login_Closed(object sender, System.EventArgs e)
         {
             if ((App.Current as App).App_LoginState)
                 login.ShowLogin();
         }
      
    }
}
