/*
 * Joins the sample navigation and sample details view models and shows licensing status. On
 * imports satisfied it subscribes to navigation property changes, selects the first area and
 * passes the optional licensing provider to the details view model. From then on, each
 * SelectedSample change in navigation is copied to SampleDetailsViewModel.SelectedSample. A lazily
 * created command opens the sample cache settings editor.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class SamplesViewModel : ViewModelBase<ISamplesView>, IPartImportsSatisfiedNotification
    {
        private ICommand samplesCacheSettingsCommand;

        [ImportingConstructor]
        public SamplesViewModel(ISamplesView view) : base(view)
        {
            
        }

        [Import]
        public SampleDetailsViewModel SampleDetailsViewModel
        {
            get;
            set;
        }

        [Import]
        public SamplesNavigationViewModel SamplesNavigationViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// AllowDefault lets composition succeed with no licensing export, leaving this null;
        /// LicensingAvailable then reports false.
        /// </summary>
        [Import(AllowDefault = true)]
        public ILicensingProvider LicensingProvider
        {
            get;
            set;
        }

        public bool LicensingAvailable
        {
            get
            {
                return !(this.LicensingProvider == null);
            }
        }

        public Visibility LicensingVisibility
        {
            get
            {
                if (!this.LicensingAvailable)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Calls CheckLicense with Settings.LicensingFilePath on every read, and returns "Not
        /// Licensed" when no provider exists. The misspelled name must stay in step with the string
        /// raised in OnImportsSatisfied and with any bindings.
        /// </summary>
        public string LincensingMessage
        {
            get
            {
                bool isLicensed = false;
                if (this.LicensingAvailable)
                {
                    isLicensed = this.LicensingProvider.CheckLicense(Settings.LicensingFilePath);
                }
                return isLicensed ? "Licensed" : "Not Licensed";
            }
        }
        public void OnImportsSatisfied()
        {
            // Subscribes before setting SelectedArea, so the SelectedSample change raised by the
            // resulting refresh already reaches the details view model.
            this.SamplesNavigationViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SamplesNavigationViewModel_PropertyChanged);
            // The first entry is the "All" area built by navigation. If Areas is empty this stores
            // null, which the SelectedArea getter turns into a new "All" area.
            this.SamplesNavigationViewModel.SelectedArea = this.SamplesNavigationViewModel.Areas.FirstOrDefault();
            this.SampleDetailsViewModel.LicensingProvider = this.LicensingProvider;
            this.OnPropertyChanged("LincensingMessage");
            this.OnPropertyChanged("LicensingAvailable");
        }

        /// <summary>
        /// Ignores every property except SelectedSample, and ignores senders that aren't a
        /// SamplesNavigationViewModel.
        /// </summary>
        private void SamplesNavigationViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSample")
            {
                SamplesNavigationViewModel navigationViewModel = sender as SamplesNavigationViewModel;
                if (navigationViewModel != null)
                {
                    this.SampleDetailsViewModel.SelectedSample = navigationViewModel.SelectedSample;
                }
            }
        }

        /// <summary>
        /// Creates one RelayCommand on first read and returns the same instance afterwards.
        /// </summary>
        public ICommand SamplesCacheSettingsCommand
        {
            get
            {
                if (this.samplesCacheSettingsCommand == null)
                {
                    this.samplesCacheSettingsCommand = new RelayCommand(o => this.SampleCacheSettingsAction());
                }

                return this.samplesCacheSettingsCommand;
            }
        }

        private void SampleCacheSettingsAction()
        {
            SampleCacheSettingsUtils.Instance.EditSettings();
        }
    }
}
