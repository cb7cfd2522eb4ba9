/*
 * Sets up the application object. On startup it picks a UI culture from the thread's current
 * culture and then shows MainPage. Uncaught exceptions become a script error in the hosting page
 * unless a debugger is attached. Its public properties and the effect list are app-wide state that
 * other code reaches through Application.Current cast to App; PreviewEffect, for one, clears and
 * fills App_prevEffectList.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GifEffect.Resources;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GifEffect
{
    public partial class App : Application
    {
        public string _AppMessageContent { get; set; }
        public bool App_LoginState { get; set; }
        public WriteableBitmap App_Logobitmap { get; set; }
        /// <summary>
        /// Frames of the current effect preview. PreviewEffect empties the list whenever an effect
        /// is chosen and appends to it each time it generates frames.
        /// </summary>
        public List<WriteableBitmap> App_prevEffectList = new List<WriteableBitmap>();
        public Strings strbinding = new Strings();
        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            Startup += Application_Startup;
            Exit += Application_Exit;
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // For most languages only the first two letters decide, so "de-at" or "fr-ca" get the
            // same UI culture as "de-de" or "fr-fr"; Chinese is matched on the full name. An empty
            // name (invariant culture) skips the whole block and leaves the UI culture as it was.
            string naCulture = Thread.CurrentThread.CurrentCulture.Name.ToLower();
            if (naCulture.Length > 0)
            {
                if (naCulture.Substring(0, 2) == "de")
                {
                    CultureInfo deCulture = new CultureInfo("de-de");
                    Thread.CurrentThread.CurrentUICulture = deCulture;
                }
                else if (naCulture.Substring(0, 2) == "fr")
                {
                    CultureInfo frCulture = new CultureInfo("fr-fr");
                    Thread.CurrentThread.CurrentUICulture = frCulture;
                }
                else if (naCulture.Substring(0, 2) == "es")
                {
                    CultureInfo esCulture = new CultureInfo("es-es");
                    Thread.CurrentThread.CurrentUICulture = esCulture;
                }
                else if (naCulture.Substring(0, 2) == "pt")
                {
                    CultureInfo ptCulture = new CultureInfo("pt-pt");
                    Thread.CurrentThread.CurrentUICulture = ptCulture;
                }
                else if (naCulture.Substring(0, 2) == "tr")
                {
                    CultureInfo trCulture = new CultureInfo("tr-tr");
                    Thread.CurrentThread.CurrentUICulture = trCulture;
                }
                else if (naCulture.Substring(0, 2) == "hu")
                {
                    CultureInfo huCulture = new CultureInfo("hu-hu");
                    Thread.CurrentThread.CurrentUICulture = huCulture;
                }
                else if (naCulture.Substring(0, 2) == "ru")
                {
                    CultureInfo ruCulture = new CultureInfo("ru-ru");
                    Thread.CurrentThread.CurrentUICulture = ruCulture;
                }
                else if (naCulture == "zh-cn")
                {
                    CultureInfo cnCulture = new CultureInfo("zh-cn");
                    Thread.CurrentThread.CurrentUICulture = cnCulture;
                }
                else if (naCulture == "zh-tw" || naCulture == "zh-hk")
                {
                    // Hong Kong shares the Traditional Chinese resources with Taiwan.
                    CultureInfo twCulture = new CultureInfo("zh-tw");
                    Thread.CurrentThread.CurrentUICulture = twCulture;
                }
                else
                {
                    // Any other language falls back to US English, including Chinese names other
                    // than the three listed above.
                    CultureInfo enCulture = new CultureInfo("en-us");
                    Thread.CurrentThread.CurrentUICulture = enCulture;
                }
            }


            // Set after the UI culture so that the page's resources load in the chosen language.
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception stays unhandled, so the debugger can break on
            // it.
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                // Reported later on the UI dispatcher rather than inside the handler itself.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF becomes a literal backslash-n. This
                // keeps the text inside the double-quoted script string built below without ending
                // it early.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                // Throwing inside the page's script surfaces the error in the browser; any failure
                // to do so is swallowed below.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
