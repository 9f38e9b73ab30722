namespace PritaDexTests
{
    using System;
    using Microsoft.Silverlight.Testing;
    using System.Windows;
    using System.Windows.Browser;

    #region Methods
    public partial class App : Application
    {
        #region Constructors
        public App()
        {
            this.Startup += Application_Startup;
            this.Exit += Application_Exit;
            this.UnhandledException += Application_UnhandledException;

            InitializeComponent();
        }
        #endregion

        #region Private Methods
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The test framework's page becomes the root visual, so starting the app runs the
            // tests.
            this.RootVisual = UnitTestSystem.CreateTestPage();
        }
        private void Application_Exit(object sender, EventArgs e) { }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                // For production applications this error handling should be replaced with something that will 
                // report the error to the website and stop the application.
                e.Handled = true;
                // The error is reported to the browser later through the dispatcher, and Handled
                // is set so the test page keeps running.
                Deployment.Current.Dispatcher.BeginInvoke(() => ReportErrorToDOM(e));
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled, double quotes become single quotes and line breaks
                // become \n so the message stays a valid JavaScript string literal inside Eval.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", "\\n").Replace("\n", "\\n");

                // Any failure while reporting is caught and ignored, so reporting an error can
                // never raise another unhandled exception.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
    }
    #endregion
}
