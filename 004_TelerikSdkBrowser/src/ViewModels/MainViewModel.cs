/*
 * Top-level view model for the main window. MEF builds it with the main view and sets Settings and
 * the four section view models; Run then shows the view. It exposes an about command and four
 * commands that open links from Settings. It also supplies status bar text built from a version
 * setting or from the assembly version.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class MainViewModel : ViewModelBase<IMainView>
    {
        #region Constructor(s)

        [ImportingConstructor]
        public MainViewModel(IMainView view) : base(view) { }

        #endregion Constructor(s)

        #region Nested Class(es)

        #endregion Nested Class(es)

        #region Event Handler(s)

        #endregion Event Handler(s)

        #region Member(s)

        private ICommand aboutCommand;
        private ICommand documentationCommand;
        private ICommand sendFeedbackCommand;
        private ICommand roadmapCommand;
        private ICommand issueTrackerCommand;

        #endregion Member(s)

        #region Propert(y|ies)

        [Import]
        public ISettingsProvider Settings { get; set; }

        [Import]
        public GettingStartedViewModel GettingStartedViewModel { get; set; }

        [Import]
        public CommunityViewModel CommunityViewModel { get; set; }

        [Import]
        public SamplesViewModel SamplesViewModel { get; set; }

        [Import]
        public DocumentsViewModel DocumentsViewModel { get; set; }

        #region AboutCommand

        public ICommand AboutCommand
        {
            get
            {
                // Each execution constructs a new AboutViewModel from Settings; the command keeps
                // no reference to it.
                if (aboutCommand == null)
                    aboutCommand = new RelayCommand(o => new AboutViewModel(Settings));

                return aboutCommand;
            }
        }
        #endregion AboutCommand

        #region DocumentationCommand

        public ICommand DocumentationCommand
        {
            get
            {
                if (documentationCommand == null)
                {
                    // The link is captured when the getter first runs, not when the command
                    // executes. Settings must therefore be imported before the first read, and
                    // later changes to the setting go unseen; the three link commands below follow
                    // the same pattern.
                    string navigateURI = Settings.DocumentationLink;
                    documentationCommand = new RelayCommand(o => SystemUtil.Instance.StartProcess(new ProcessStartInfo(navigateURI)));
                }

                return documentationCommand;
            }
        }

        #endregion DocumentationCommand

        #region SendFeedbackCommand

        public ICommand SendFeedbackCommand
        {
            get
            {
                if (sendFeedbackCommand == null)
                {
                    string navigateURI = Settings.FeedbackLink;
                    sendFeedbackCommand = new RelayCommand(o => SystemUtil.Instance.StartProcess(new ProcessStartInfo(navigateURI)));
                }

                return sendFeedbackCommand;
            }
        }

        #endregion SendFeedbackCommand

        #region RoadmapCommand

        public ICommand RoadmapCommand
        {
            get
            {
                if (roadmapCommand == null)
                {
                    string navigateURI = Settings.RoadmapLink;
                    roadmapCommand = new RelayCommand(o => SystemUtil.Instance.StartProcess(new ProcessStartInfo(navigateURI)));
                }

                return roadmapCommand;
            }
        }

        #endregion RoadmapCommand

        #region IssueTrackerCommand

        public ICommand IssueTrackerCommand
        {
            get
            {
                if (issueTrackerCommand == null)
                {
                    string navigateURI = Settings.IssueTrackerLink;
                    issueTrackerCommand = new RelayCommand(o => SystemUtil.Instance.StartProcess(new ProcessStartInfo(navigateURI)));
                }

                return issueTrackerCommand;
            }
        }

        #endregion IssueTrackerCommand

        #region IsInDebugMode

        public virtual bool IsInDebugMode
        {
            get
            {
                // Always false here; because the property is virtual, a subclass can return true
                // to force the assembly version into the status bar.
                return false;
            }
        }

        public string StatusBarText
        {
            get
            {
                string version = string.Empty;
                if (IsInDebugMode)
                {
                    version = GetBrowserVersion();
                }
                else
                {
                    // A null or empty version setting falls back to the assembly version, so the
                    // status bar always carries some version.
                    if (string.IsNullOrEmpty(Settings.TelerikOpenAccessORMVersion))
                    {
                        version = GetBrowserVersion();
                    }
                    else
                    {
                        version = Settings.TelerikOpenAccessORMVersion;
                    }
                }

                return string.Format("{0} {1}", "Contoso OpenAccess Samples Kit", version);
            }
        }



        #endregion IsInDebugMode

        #endregion Propert(y|ies)

        #region Method(s)

        public virtual string GetBrowserVersion()
        {
            // GetExecutingAssembly returns the assembly that contains this code, so a subclass in
            // another assembly still reports this assembly's version unless it overrides the
            // method.
            string productVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return string.Format("- version {0}", productVer);
        }

        public void Run()
        {
            // View comes from the base class; for the main window this reaches the explicit
            // IMainView.Show, which shows the window modelessly.
            View.Show();
        }

        #endregion Method(s)
    }
}
