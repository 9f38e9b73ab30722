/*
 * Starts the WPF application by building a MEF container over this assembly and the assembly
 * holding Telerik.Sdk.DatabaseToolUi.App, composing the App instance into it, then migrating user
 * settings when a version change is flagged. Only after that does it resolve MainViewModel, warn
 * if there is no internet connection, run the view model and refresh the local database cache. Any
 * AppDomain exception that goes unhandled is reported by showing the message of its innermost
 * exception. The container is disposed both on exit and through Dispose.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Telerik.Sdk.Browser.ViewModels;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi;

namespace Telerik.Sdk.Browser
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Created in OnStartup, and null until then; OnExit and Dispose both check for null before
        /// disposing it.
        /// </summary>
        private CompositionContainer container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Subscribed before composition, so an exception that escapes the rest of startup
            // still gets its innermost message shown.
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            var aggregateCatalog = new AggregateCatalog();
            aggregateCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            // The second catalog lets parts exported from the database tool UI assembly satisfy
            // imports in this assembly, and the reverse.
            aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Telerik.Sdk.DatabaseToolUi.App).Assembly));
            container = new CompositionContainer(aggregateCatalog);

            var batch = new CompositionBatch();
            // Adding the running App as a part lets the container fill any imports declared on it
            // when the batch is composed.
            batch.AddPart(this);
            container.Compose(batch);

            // Runs before MainViewModel is resolved, so every part that reads settings sees the
            // upgraded values.
            this.OnFirstStartUp();

            var mainVM = container.GetExportedValue<MainViewModel>();

            // The flags output is ignored and only the boolean result is used; a false result
            // shows a warning, and startup still continues.
            int dwFlags = 0;
            bool check = NativeMethods.InternetGetConnectedState(out dwFlags, 0);
            if (!check)
            {
                MessageBox.Show("It seems that there is no internet connection. Some of the SDK resources will not be available.");
            }
            
            mainVM.Run();
            InitializeDatabaseList();
        }

        private void OnFirstStartUp()
        {
            var settings = new MainSettingsProvider();
            // Upgrade overwrites current values with those of the previous version, so the flag is
            // cleared only afterwards and then saved; this keeps the cleanup and upgrade from
            // running again on the next start.
            if (settings.UpdateSettings == true)
            {
                // if some breaking changes in the HTML presentation are made in new version, old cached html pages should be removed
                HtmlHelper.Instance.CleanHtmlTemporaryFolder();
                Telerik.Sdk.Browser.Properties.Settings.Default.Upgrade();
                settings.UpdateSettings = false;
                Telerik.Sdk.Browser.Properties.Settings.Default.Save();
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Exception objects that are not Exception instances are ignored silently.
            var ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                ex = ex.GetInnerMostException();
                MessageBox.Show(ex.Message);
            }
        }

        private void InitializeDatabaseList()
        {
            //create the list of taken databases if needed during the lifetime of the app.
            LocalCache.Instance.Refresh();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            if (this.container != null)
            {
                this.container.Dispose();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// With disposeManaged false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged && this.container != null)
            {
                this.container.Dispose();
            }
        }
        #endregion
    }
}
