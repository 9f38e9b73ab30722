/*
 * Exposes one command per community resource link for the resources view to bind to. Each command
 * opens its link by passing a setting from the imported ISettingsProvider to
 * SystemUtil.Instance.StartProcess. MEF builds the view model with its view and sets Settings
 * after construction. Every command property creates its RelayCommand on first read, returns that
 * same instance afterwards, and ignores the command parameter.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class CommunityResourcesViewModel : ViewModelBase<ICommunityResourcesView>
    {
        #region Constructor(s)

        /// <summary>
        /// MEF calls this constructor with the exported resources view and passes it to the base
        /// class.
        /// </summary>
        [ImportingConstructor]
        public CommunityResourcesViewModel(ICommunityResourcesView view) : base(view) { }
        #endregion Constructor(s)

        #region Nested Class(es)

        #endregion Nested Class(es)

        #region Event Handler(s)

        #endregion Event Handler(s)

        #region Member(s)

        /// <summary>
        /// Backing fields for the lazily created commands; each stays null until its property is
        /// first read.
        /// </summary>
        private ICommand blogsLinkCommand;
        private ICommand forumsLinkCommand;
        private ICommand supportLinkCommand;
        private ICommand telerikTvLinkCommand;
        private ICommand documentsTutorialsLinkCommand;
        private ICommand systemRequirementsLinkCommand;
        private ICommand supportedDatabasesLinkCommand;

        #endregion Member(s)
        
        #region Propert(y|ies)

        /// <summary>
        /// Set by MEF after the constructor; the link actions dereference it when they run, so it
        /// must be assigned before any command executes.
        /// </summary>
        [Import]
        public ISettingsProvider Settings { get; set; }
        #region BlogsLink
        public ICommand BlogsLinkCommand
        {
            get
            {
                // Created on first read and then cached, so repeated reads by bindings share one
                // command; every command property below follows the same pattern.
                if (blogsLinkCommand == null)
                    blogsLinkCommand = new RelayCommand(o => BlogsLinkAction());

                return blogsLinkCommand;
            }
        }
        #endregion BlogsLink

        #region ForumsLink
        public ICommand ForumsLinkCommand
        {
            get
            {
                if (forumsLinkCommand == null)
                    forumsLinkCommand = new RelayCommand(o => ForumsLinkAction());

                return forumsLinkCommand;
            }
        }
        #endregion ForumsLink

        #region SupportLink
        public ICommand SupportLinkCommand
        {
            get
            {
                if (supportLinkCommand == null)
                    supportLinkCommand = new RelayCommand(o => SupportLinkAction());

                return supportLinkCommand;
            }
        }
        #endregion SupportLink

        #region TelerikTvLink
        public ICommand TelerikTvLinkCommand
        {
            get
            {
                if (telerikTvLinkCommand == null)
                    telerikTvLinkCommand = new RelayCommand(o => TelerikTvLinkAction());

                return telerikTvLinkCommand;
            }
        }
        #endregion TelerikTvLink

        #region DocumentsTutorialsLink
        public ICommand DocumentsTutorialsLinkCommand
        {
            get
            {
                if (documentsTutorialsLinkCommand == null)
                    documentsTutorialsLinkCommand = new RelayCommand(o => DocumentsTutorialsLinkAction());

                return documentsTutorialsLinkCommand;
            }
        }
        #endregion DocumentsTutorialsLink

        #region SystemRequirementsLink
        public ICommand SystemRequirementsLinkCommand
        {
            get
            {
                if (systemRequirementsLinkCommand == null)
                    systemRequirementsLinkCommand = new RelayCommand(o => SystemRequirementsLinkAction());

                return systemRequirementsLinkCommand;
            }
        }
        #endregion SystemRequirementsLink

        #region SupportedDatabasesLink
        public ICommand SupportedDatabasesLinkCommand
        {
            get
            {
                if (supportedDatabasesLinkCommand == null)
                    supportedDatabasesLinkCommand = new RelayCommand(o => SupportedDatabasesLinkAction());

                return supportedDatabasesLinkCommand;
            }
        }
        #endregion SupportedDatabasesLink
        #endregion Propert(y|ies)

        #region Method(s)

        #region *Link
        /// <summary>
        /// Each action reads its link from Settings at the moment it is invoked, so it uses the
        /// current value rather than the one present when the command was built.
        /// </summary>
        private void BlogsLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.BlogsLink);
        }

        private void ForumsLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.ForumsLink);
        }

        private void SupportLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.SupportLink);
        }

        private void TelerikTvLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.TelerikTvLink);
        }

        private void DocumentsTutorialsLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.DocumentsTutorialsLink);
        }

        private void SystemRequirementsLinkAction()
        {
            SystemUtil.Instance.StartProcess(Settings.SystemRequirementsLink);
        }

        private void SupportedDatabasesLinkAction()
        {
            // The link goes to StartProcess as a plain string, unlike the view's hyperlink
            // handler, which wraps its URI in a ProcessStartInfo.
            SystemUtil.Instance.StartProcess(Settings.SupportedDatabasesLink);
        }
        #endregion

        #endregion Method(s)
    }
}
