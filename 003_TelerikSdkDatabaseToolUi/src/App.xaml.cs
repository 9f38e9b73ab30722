using System;
using System.Reflection;
using System.Windows;
using Telerik.Sdk.DatabaseToolUi.ViewModels;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Telerik.Sdk.DatabaseToolUi
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Parts are composed only after base startup, and Run is called last, once every import is
        /// satisfied.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // An aggregate catalog that combines multiple catalogs.
            var catalog = new AggregateCatalog();

            // Only this assembly is scanned, so exports must live here to be found.
            catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));

            // Create the CompositionContainer with the parts in the catalog.
            this.container = new CompositionContainer(catalog);

            // Fill the imports of this object.
            var batch = new CompositionBatch();
            // Adding the application itself lets the container fill its imports too.
            batch.AddPart(this);

            this.container.Compose(batch);

            // Throws if no single DatabaseToolViewModel export exists.
            var databaseToolViewModel = this.container.GetExportedValue<DatabaseToolViewModel>();

            // The export defaults to the dialog as another program shows it; this program is the
            // standalone tool, which offers Detach.
            databaseToolViewModel.IsStandalone = true;

            databaseToolViewModel.Run();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            // Container is null when startup never reached composition.
            if (this.container != null)
            {
                this.container.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// OnExit and Dispose may both dispose the container; CompositionContainer tolerates a
        /// repeated Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                if (this.container != null)
                {
                    this.container.Dispose();
                }
            }
        }

        private CompositionContainer container;
    }
}
