/*
 * Backs a sample-details view for the selected sample. Setting SelectedSample builds a new
 * SampleCache, prepares a local HTML page, and works out the sample's document URL and local path
 * from the imported DocumentsProvider, falling back to the sample's own values. The lazily created
 * RelayCommands share one gate: a sample is selected and IsBusy is false. Opening a solution and
 * running a sample follow a similar sequence: check the cache-folder settings, acquire a license,
 * check requirements, ensure the database, provide the license, then launch. Run and reset work
 * happens on a BackgroundWorker: IsBusy is set before the worker starts and cleared when it
 * completes, and the command states are re-queried at that point.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi.Utils;
using System.Diagnostics;
using System.Xml.XPath;

namespace Telerik.Sdk.Browser.ViewModels
{
    /// <summary>
    /// Exported through MEF, so it is created by composition rather than by calling new.
    /// </summary>
    [Export]
    public class SampleDetailsViewModel : WebBrowserViewModelBase<ISampleDetailsView>
    {
        /// <summary>
        /// Each command field is filled on the first read of its property and reused afterwards, so
        /// the view always binds to the same ICommand instance.
        /// </summary>
        private ICommand viewDocumentCommand;
        private ICommand viewDocumentOnlineCommand;
        private ICommand viewInBrowserCommand;
        private ICommand openSampleFolderCommand;
        private ICommand openInVisualStudioCommand;
        private ICommand openTestsInVisualStudioCommand;
        private ICommand resetSampleCacheCommand;
        private ICommand runSampleCommand;

        /// <summary>
        /// Filled by HtmlHelper.EnsureHtmlExists for the selected sample and started as a process
        /// by ViewInBrowserAction.
        /// </summary>
        private string htmlUri;
        private Sample selectedSample;
        private SampleCache selectedSampleCache;
        private ScriptingHelper scriptingHelper;
        /// <summary>
        /// Set while a run or reset worker is active; most CanExecute predicates return false while
        /// it is true.
        /// </summary>
        private bool isBusy;
        
        /// <summary>
        /// MEF supplies the view instance and passes it to the base class.
        /// </summary>
        [ImportingConstructor]
        public SampleDetailsViewModel(ISampleDetailsView view)
            : base(view)
        {
        }

        /// <summary>
        /// Filled by MEF after construction. UpdateSampleCache reads it for every non-null sample,
        /// so it must be set before a sample is selected.
        /// </summary>
        [Import]
        public IDocumentsProvider DocumentsProvider { get; set; }

        public string HtmlUri
        {
            get
            {
                return this.htmlUri;
            }
            set
            {
                this.htmlUri = value;
                this.OnPropertyChanged("HtmlUri");
            }
        }

        /// <summary>
        /// Set only by UpdateSampleCache. It ends up null when no sample is selected, an existing
        /// file path when one is found, or the empty string otherwise; it raises no change
        /// notification.
        /// </summary>
        public string DocumentPath { get; set; }

        /// <summary>
        /// Resolved document URL for the sample. It is null when no sample is selected and does not
        /// raise PropertyChanged.
        /// </summary>
        public string DocumentUrl { get; set; }

        public Sample SelectedSample
        {
            get
            {
                return this.selectedSample;
            }
            set
            {
                // Assigning the same instance again does nothing, so the cache and the document
                // links are rebuilt only when the selection actually changes.
                if (this.selectedSample != value)
                {
                    this.selectedSample = value;
                    UpdateSampleCache(value);
                }
            }
        }

        /// <summary>
        /// Rebuilds every value derived from the selection. A match in DocumentsProvider takes
        /// priority, and any empty field is then filled from the sample itself.
        /// </summary>
        private void UpdateSampleCache(Sample value)
        {
            // Cleared first so that links from the previous sample cannot survive when the new
            // value is null or the lookup finds nothing.
            this.DocumentUrl = null;
            this.DocumentPath = null;
            this.HtmlUri = null;

                // A fresh SampleCache is created even for a null sample, and the cache-bound
                // commands query it.
                this.SelectedSampleCache = new SampleCache(value);
                if (value != null)
                {
                    // Reads the field rather than value. This relies on the setter having already
                    // assigned selectedSample before calling here.
                    this.HtmlUri = HtmlHelper.Instance.EnsureHtmlExists(this.selectedSample);

                    // A document matches on URL or on path, and each comparison counts only when
                    // the sample's own value is non-empty. A sample with an empty DocumentUrl
                    // therefore never matches a document whose Url is also empty. The first match
                    // wins.
                    Document doc = this.DocumentsProvider.Documents.FirstOrDefault(x => (x.Url == value.DocumentUrl && !string.IsNullOrEmpty(value.DocumentUrl)) || (x.Path == value.DocumentPath && !string.IsNullOrEmpty(value.DocumentPath)));
                    if (doc != null)
                    {
                        this.DocumentUrl = doc.Url;
                        // The provider's path is kept only if the file exists; otherwise it is set
                        // to null so the fallback below runs.
                        this.DocumentPath = File.Exists(doc.ActualPath) ? doc.ActualPath : null;
                    }

                    // Reached when no document matched or the matched document had no Url.
                    if (string.IsNullOrEmpty(DocumentUrl))
                    {
                        this.DocumentUrl = value.DocumentUrl;
                    }

                    if (string.IsNullOrEmpty(DocumentPath))
                    {
                        // Resolves the sample's own path. If the file is missing, the empty string
                        // is stored, which disables ViewDocumentCommand.
                        var path = DocumentUtils.Instance.GetActualPath(value.DocumentPath);
                        this.DocumentPath = File.Exists(path) ? path : string.Empty;
                    }
                }
          
           
        }

        public SampleCache SelectedSampleCache
        {
            get
            {
                return this.selectedSampleCache;
            }
            set
            {
                this.selectedSampleCache = value;
                this.OnPropertyChanged("SelectedSampleCache");
            }
        }

        /// <summary>
        /// Created on first access and reused for the life of the view model.
        /// </summary>
        public ScriptingHelper ScriptingHelper
        {
            get
            {
                if (this.scriptingHelper == null)
                {
                    this.scriptingHelper = new ScriptingHelper();
                }

                return this.scriptingHelper;
            }
        }

        /// <summary>
        /// Optional. Every licensing step checks it for null first and is skipped when it is unset.
        /// </summary>
        public ILicensingProvider LicensingProvider { get; set; }

        /// <summary>
        /// Common gate for the sample commands: a sample is selected and no background work is
        /// running.
        /// </summary>
        public bool CanExecuteSampleCommand
        {
            get
            {
                return this.SelectedSample != null && !this.IsBusy;
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuit means Exists is not called on the cache when no sample is
        /// selected or a worker is busy.
        /// </summary>
        public bool CanOpenOrResetSampleFolder()
        {
            return this.CanExecuteSampleCommand && this.SelectedSampleCache.Exists();
        }

        public ICommand ViewInBrowserCommand
        {
            get
            {
                if (this.viewInBrowserCommand == null)
                {
                    this.viewInBrowserCommand = new RelayCommand(
                        (o) =>
                        {
                            this.ViewInBrowserAction();
                        },
                        (p) => this.CanExecuteSampleCommand);
                }

                return this.viewInBrowserCommand;
            }
        }

        /// <summary>
        /// Starts HtmlUri through SystemUtil. A missing file reports its own message; any other
        /// failure reports the message of the innermost exception.
        /// </summary>
        private void ViewInBrowserAction()
        {
            if (this.SelectedSample != null)
            {
                try
                {
                    SystemUtil.Instance.StartProcess(new ProcessStartInfo(this.HtmlUri));
                }
                catch (FileNotFoundException ex)
                {
                    MessageBox.Show(ex.Message, "File not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    // Walks to the deepest InnerException so the user sees the root cause. For
                    // example, a wrapper exception around an IOException shows the IOException's
                    // message.
                    Exception innerEx = ex;
                    while (innerEx.InnerException != null)
                    {
                        innerEx = innerEx.InnerException;
                    }

                    MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public ICommand OpenSampleFolderCommand
        {
            get
            {
                if (this.openSampleFolderCommand == null)
                {
                    this.openSampleFolderCommand = new RelayCommand(
                        (o) =>
                        {
                            this.OpenSampleFolder();
                        },
                        (p) => this.CanOpenOrResetSampleFolder());
                }

                return this.openSampleFolderCommand;
            }
        }

        /// <summary>
        /// Returns without any message when the sample has no Folder.
        /// </summary>
        private void OpenSampleFolder()
        {
            if (this.SelectedSample == null || string.IsNullOrEmpty(this.SelectedSample.Folder))
            {
                return;
            }

            try
            {
                // The Explorer window opens the cached copy of the sample, not Sample.Folder
                // directly.
                string folder = this.SelectedSampleCache.GetSampleCachedFolder();

                IVSUtility utility = VsUtilityFactory.GetVsUtility();
                utility.StartWindowsExplorer(folder);
            }
            catch (DirectoryNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Directory not found!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Exception innerEx = ex;
                while (innerEx.InnerException != null)
                {
                    innerEx = innerEx.InnerException;
                }

                MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shared by the main-solution and tests commands; openTestSolution chooses which
        /// definition is checked and which path is opened.
        /// </summary>
        private void OpenSolutionInVisualStudio(bool openTestSolution)
        {
            if (this.SelectedSample == null)
            {
                return;
            }

            // If the cache folder has not been initialised, the settings editor opens before any
            // step that needs the cache.
            this.EnsureSamplesCacheFolderExists(SampleCacheSettingsUtils.Instance);

            // Runs before the definition check, so a license may be acquired even when nothing
            // ends up opening.
            this.AcquireLicense();

            // Tests need UnitTestStartup; the main solution needs both Folder and SampleSolution.
            // For example, a sample with a Folder but an empty SampleSolution returns silently
            // here.
            var isProperDefinitionAvailable = openTestSolution ? !string.IsNullOrEmpty(this.SelectedSample.UnitTestStartup) : !string.IsNullOrEmpty(this.SelectedSample.Folder) && !string.IsNullOrEmpty(this.SelectedSample.SampleSolution);

            if (isProperDefinitionAvailable)
            {
                // A false result stops the whole operation without any message from this method.
                if (!RequirementsValidator.AreRequirementsMet(this.SelectedSampleCache.Sample, openTestSolution))
                {
                    return;
                }

                string solutionPath = string.Empty;

                if (!openTestSolution)
                {
                    solutionPath = this.SelectedSampleCache.GetSolutionFullPath();
                }
                else
                {
                    solutionPath = this.SelectedSampleCache.GetTestsSolutionFullPath();
                }

                try
                {
                    var helper = new AssetHelper(this.SelectedSampleCache);
                    // Visual Studio starts only when the database step reports success.
                    if (helper.EnsureDatabase())
                    {
                        // The license is provided after the database is ready and before Visual
                        // Studio is launched.
                        this.ProvideLicense();

                        IVSUtility utility = VsUtilityFactory.GetVsUtility();
                        utility.StartVSAndOpenFile(solutionPath);
                    }
                }
                catch (FileNotFoundException ex)
                {
                    MessageBox.Show(ex.Message, "File not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Exception innerEx = ex;
                    while (innerEx.InnerException != null)
                    {
                        innerEx = innerEx.InnerException;
                    }

                    MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        public ICommand OpenInVisualStudioCommand
        {
            get
            {
                if (this.openInVisualStudioCommand == null)
                {
                    this.openInVisualStudioCommand = new RelayCommand(
                        (o) =>
                        {
                            this.OpenInVisualStudio();
                        },
                        (p) => this.CanOpenInVisualStudio);
                }

                return this.openInVisualStudioCommand;
            }
        }

        private void OpenInVisualStudio()
        {
            this.OpenSolutionInVisualStudio(false);
        }

        /// <summary>
        /// Runs only when a provider exists and the license at the stored path fails the check.
        /// After acquiring one, it saves the new path to Settings only if the path changed, so that
        /// ProvideLicense later checks the updated path.
        /// </summary>
        private void AcquireLicense()
        {
            if (this.LicensingProvider != null && !this.LicensingProvider.CheckLicense(Settings.LicensingFilePath))
            {
                this.LicensingProvider.AcquireLicense(this.SelectedSampleCache);
                string licenseFile = this.LicensingProvider.GetLicenseFilePath();

                if (licenseFile != Settings.LicensingFilePath)
                {
                    Settings.LicensingFilePath = licenseFile;
                    Settings.Save();
                }
            }
        }

        /// <summary>
        /// Adds the RequirementsValidator's run check on top of the common gate.
        /// </summary>
        public bool CanOpenInVisualStudio
        {
            get
            {
                return this.CanExecuteSampleCommand && RequirementsValidator.CanRunSample(this.SelectedSample);
            }
        }

        public ICommand OpenTestsInVisualStudioCommand
        {
            get
            {
                if (this.openTestsInVisualStudioCommand == null)
                {
                    this.openTestsInVisualStudioCommand = new RelayCommand(
                        (o) =>
                        {
                            this.OpenTestsInVisualStudio();
                        },
                        (p) => this.CanOpenTests);
                }

                return this.openTestsInVisualStudioCommand;
            }
        }

        /// <summary>
        /// SelectedSample cannot be null here, because CanOpenInVisualStudio short-circuits to
        /// false when no sample is selected.
        /// </summary>
        private bool CanOpenTests
        {
            get
            {
                return this.CanOpenInVisualStudio && !string.IsNullOrEmpty(this.SelectedSample.UnitTestStartup);
            }
        }

        public ICommand ResetSampleCacheCommand
        {
            get
            {
                if (this.resetSampleCacheCommand == null)
                {
                    this.resetSampleCacheCommand = new RelayCommand(
                        (o) =>
                        {
                            this.ResetSampleAction();
                        },
                        (p) => this.CanOpenOrResetSampleFolder());
                }

                return this.resetSampleCacheCommand;
            }
        }

        /// <summary>
        /// Only an explicit Yes continues; No or closing the box leaves the sample untouched.
        /// </summary>
        private void ResetSampleAction()
        {
            string message = "This will recreate the folder and the used database(s) by the example and all your changes will be lost. Do you want to continue?";
            MessageBoxResult result = MessageBox.Show(message, "Warning.", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
            {
                this.ResetSample();
            }
        }

        /// <summary>
        /// The database reset runs synchronously on the calling thread. Only after it succeeds does
        /// the cache reset move to a worker with IsBusy set.
        /// </summary>
        private void ResetSample()
        {
            if (this.SelectedSample == null)
            {
                return;
            }

            // Called before the database reset, so the web hosts are stopped even if the reset
            // later fails or returns false.
            RunSampleHelper.Instance.StopAllWebHostInstances();

            AssetHelper helper;
            try
            {
                helper = new AssetHelper(this.SelectedSampleCache);
                // A false result returns before IsBusy is set, so no worker is created.
                if (!helper.ResetDatabase())
                {
                    return;
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Directory not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            catch (Exception ex)
            {
                Exception innerEx = ex;
                while (innerEx.InnerException != null)
                {
                    innerEx = innerEx.InnerException;
                }

                MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Set before the worker starts so the IsBusy-gated commands report that they cannot
            // execute.
            this.IsBusy = true;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.resetSampleWorker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.resetSampleWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so ResetSample runs on the UI thread while the worker
        /// thread waits for it to finish.
        /// </summary>
        private void resetSampleWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
            {
                this.SelectedSampleCache.ResetSample();
            });
        }

        /// <summary>
        /// Detaches both handlers and disposes the worker, then clears IsBusy.
        /// InvalidateRequerySuggested makes WPF ask every command's CanExecute again, because
        /// IsBusy changing does not do that by itself.
        /// </summary>
        private void resetSampleWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            if (worker != null)
            {
                worker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.resetSampleWorker_DoWork);
                worker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.resetSampleWorker_RunWorkerCompleted);
                worker.Dispose();
            }

            this.IsBusy = false;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        public ICommand RunSampleCommand
        {
            get
            {
                if (this.runSampleCommand == null)
                {
                    this.runSampleCommand = new RelayCommand(
                        (o) =>
                        {
                            this.RunSample();
                        },
                        (p) => this.CanRunSample);
                }

                return this.runSampleCommand;
            }
        }

        /// <summary>
        /// Checks requirements first, then follows the same setup sequence as
        /// OpenSolutionInVisualStudio, and only then starts the build-and-run on a worker.
        /// </summary>
        private void RunSample()
        {
            if (this.SelectedSample == null)
            {
                return;
            }

            AssetHelper helper;
            try
            {
                if (!RequirementsValidator.AreRequirementsMet(this.SelectedSampleCache.Sample, false))
                {
                    return;
                }

                this.EnsureSamplesCacheFolderExists(SampleCacheSettingsUtils.Instance);

                this.AcquireLicense();
                 
                helper = new AssetHelper(this.SelectedSampleCache);
                if (!helper.EnsureDatabase())
                {
                    return;
                }

                this.ProvideLicense();
            }
            catch (FileNotFoundException ex)
            {
                Exception innerEx = ex;
                while (innerEx.InnerException != null)
                {
                    innerEx = innerEx.InnerException;
                }

                MessageBox.Show(innerEx.Message, "File not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show("The started process returned an error", "Error starting process!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            catch (Exception ex)
            {
                Exception innerEx = ex;
                while (innerEx.InnerException != null)
                {
                    innerEx = innerEx.InnerException;
                }

                MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Reached only when every setup step succeeded; each failure path above returns before
            // this point.
            this.IsBusy = true;

            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.runSampleWorker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.runSampleWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// At least one runnable project of either kind is required. For example,
        /// ProjectsToRun.Count 0 and WebProjectsToRun.Count 2 gives true.
        /// </summary>
        private bool CanRunSample
        {
            get
            {
                return this.CanOpenInVisualStudio && (this.SelectedSample.ProjectsToRun.Count > 0 || this.SelectedSample.WebProjectsToRun.Count > 0);
            }
        }

        /// <summary>
        /// Provides the license only when the license at the stored path passes the check; with no
        /// provider it does nothing.
        /// </summary>
        private void ProvideLicense()
        {
            if (this.LicensingProvider != null && this.LicensingProvider.CheckLicense(Settings.LicensingFilePath))
            {
                this.LicensingProvider.ProvideLicenseForExample(this.SelectedSampleCache, Settings.LicensingFilePath);
            }
        }

        /// <summary>
        /// Runs on the worker thread and passes the cache field captured at the time the worker
        /// runs.
        /// </summary>
        private void runSampleWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            RunSampleHelper.Instance.BuildAndRunSample(this.selectedSampleCache);
        }

        /// <summary>
        /// Same cleanup as the reset completion: detach, dispose, clear IsBusy and re-query the
        /// commands.
        /// </summary>
        private void runSampleWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            if (worker != null)
            {
                worker.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.runSampleWorker_DoWork);
                worker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(this.runSampleWorker_RunWorkerCompleted);
                worker.Dispose();
            }

            this.IsBusy = false;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Raises PropertyChanged so the view can reflect the busy state.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                this.OnPropertyChanged("IsBusy");
            }
        }

        public ICommand ViewDocumentCommand
        {
            get
            {
                if (this.viewDocumentCommand == null)
                {
                    this.viewDocumentCommand = new RelayCommand(
                        (o) =>
                        {
                            this.ViewDocument();
                        },
                        (p) => this.CanViewDocument());
                }

                return this.viewDocumentCommand;
            }
        }

        /// <summary>
        /// Opens the resolved local document. Null and empty DocumentPath are both treated as no
        /// document.
        /// </summary>
        private void ViewDocument()
        {
            if (!string.IsNullOrEmpty(this.DocumentPath))
            {
                try
                {
                    SystemUtil.Instance.StartProcess(new ProcessStartInfo(this.DocumentPath));
                }
                catch (FileNotFoundException ex)
                {
                    MessageBox.Show(ex.Message, "File not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    Exception innerEx = ex;
                    while (innerEx.InnerException != null)
                    {
                        innerEx = innerEx.InnerException;
                    }

                    MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Enabled only when a local path was resolved and no worker is running.
        /// </summary>
        private bool CanViewDocument()
        {
            return !this.IsBusy && !string.IsNullOrEmpty(this.DocumentPath);
        }

        public ICommand ViewDocumentOnlineCommand
        {
            get
            {
                if (this.viewDocumentOnlineCommand == null)
                {
                    this.viewDocumentOnlineCommand = new RelayCommand(
                        (o) =>
                        {
                            this.ViewDocumentOnline();
                        },
                        (p) => this.CanViewDocumentOnline());
                }

                return this.viewDocumentOnlineCommand;
            }
        }

        /// <summary>
        /// Starts the document URL through SystemUtil. Any failure, including a missing file,
        /// reports the innermost exception's message.
        /// </summary>
        private void ViewDocumentOnline()
        {
            if (!string.IsNullOrEmpty(this.DocumentUrl))
            {
                try
                {
                    SystemUtil.Instance.StartProcess(new ProcessStartInfo(this.DocumentUrl));
                }
                catch (Exception ex)
                {
                    Exception innerEx = ex;
                    while (innerEx.InnerException != null)
                    {
                        innerEx = innerEx.InnerException;
                    }

                    MessageBox.Show(innerEx.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Enabled only when a URL was resolved and no worker is running.
        /// </summary>
        private bool CanViewDocumentOnline()
        {
            return !this.IsBusy && !string.IsNullOrEmpty(this.DocumentUrl);
        }

        private void OpenTestsInVisualStudio()
        {
            this.OpenSolutionInVisualStudio(true);
        }

        /// <summary>
        /// The settings editor opens only when Settings reports that the cache folder is
        /// uninitialised. The result is not checked again afterwards; callers pass
        /// SampleCacheSettingsUtils.Instance.
        /// </summary>
        public void EnsureSamplesCacheFolderExists(ISampleCacheSettingsUtils sampleCacheSettingsUtils)
        {
            if (!Settings.IsSampleCacheFolderInitialized)
            {
                sampleCacheSettingsUtils.EditSettings();
            }
        }
    }
}
