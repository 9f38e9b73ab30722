/*
 * Builds and shows a modal about dialog that lists the browser's own version and the version of
 * each known component assembly. The constructor fills the version list through OnLoad, which asks
 * GetAssembliesVersions for a name-to-version map. That map lives in a static field shared by
 * every instance, so assembly files are read only while the map is null or empty. Each component
 * version comes from an assembly file under CacheSettings.DependenciesSourceFolder, or is the text
 * "not installed" when the file is absent. The constructor does not return until the dialog
 * closes, because ShowDialog is its last step.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;

    using Telerik.Sdk.Browser.Contracts;
    using Telerik.Sdk.Browser.Utils;
    using Telerik.Sdk.DatabaseToolUi.Utils;
    using System.Windows.Controls;

    using Telerik.Sdk.Browser.Views;

    public class AboutViewModel : ViewModelBase<IDialogView>
    {
        private const string TelerikORMName = "Telerik OpenAccess ORM";
        private const string TelerikORMFilepath = "Telerik.OpenAccess.dll";
        private const string TelerikWinFormsName = "Telerik RadControls for WinForms";
        private const string TelerikWinFormsFilepath = "Telerik.WinControls.dll";
        private const string TelerikWPFName = "Telerik RadControls for WPF";
        private const string TelerikWPFFilepath = @"wpf\Telerik.Windows.Controls.dll";
        private const string TelerikSilverlightName = "Telerik RadControls for Silverlight";
        private const string TelerikSilverlightFilepath = @"Silverlight\Telerik.Windows.Controls.dll";
        private const string TelerikASPAjaxName = "Telerik RadControls for ASP.NET AJAX";
        private const string TelerikASPAjaxFilepath = "Telerik.Web.UI.dll";
        private const string TelerikKendoMvcName = "Telerik Kendo UI for ASP.NET MVC";
        private const string TelerikKendoMvcFilepath = "Kendo.Mvc.dll";
        private const string TelerikAspMvcName = "Telerik Extensions for ASP.NET MVC";
        private const string TelerikAspMvcFilepath = @"mvc3\Telerik.Web.Mvc.dll";
        /// <summary>
        /// Maps each display name to its assembly path, relative to
        /// CacheSettings.DependenciesSourceFolder; the paths with a folder part point into
        /// subfolders of it. Keys must be distinct and must differ from the browser's own entry,
        /// because InializeAssemblies adds them all to one dictionary with Add, which throws on a
        /// duplicate key.
        /// </summary>
        private readonly IDictionary<string, string> assembliesNames = new Dictionary<string, string>
            {
                { TelerikORMName, TelerikORMFilepath },
                { TelerikWinFormsName, TelerikWinFormsFilepath },
                { TelerikWPFName, TelerikWPFFilepath },
                { TelerikSilverlightName, TelerikSilverlightFilepath },
                { TelerikASPAjaxName, TelerikASPAjaxFilepath },
                { TelerikKendoMvcName,TelerikKendoMvcFilepath },
                { TelerikAspMvcName, TelerikAspMvcFilepath }
            };

        /// <summary>
        /// Cached name-to-version map, static so that later dialogs reuse it; it stays null until
        /// the first complete load.
        /// </summary>
        private static IDictionary<string, string> assemblies;
        private ICollection<TextBlock> controlsVersions;

        private readonly ICommand closeCommand;

        private readonly ICommand aboutCommand;

        /// <summary>
        /// Creates the dialog's own view; like the other constructor, it blocks until the dialog is
        /// closed.
        /// </summary>
        public AboutViewModel(ISettingsProvider settings) : this(new AboutView(), settings)
        {
        }

        public AboutViewModel(IDialogView view, ISettingsProvider settings) : base(view)
        {
            // The owner is set before the dialog is shown, so the dialog belongs to the
            // application's main window.
            this.View.Owner = Application.Current.MainWindow;
            this.controlsVersions = new List<TextBlock>();

            this.closeCommand = new RelayCommand(o => this.CloseAction());
            this.aboutCommand = new RelayCommand(o => this.AboutAction(settings));

            // OnLoad runs before ShowDialog, so the version lines are already in the collection
            // when the view first binds to it; after ShowDialog, nothing runs until the dialog
            // closes.
            this.OnLoad();
            this.View.ShowDialog();
        }


        public string CopyrightMessage
        {
            get
            {
                return "Copyright (C) 1996-2013 Telerik AD";
            }
        }

        public ICollection<TextBlock> ControlsVersions
        {
            get
            {
                return this.controlsVersions;
            }

            set
            {
                this.controlsVersions = value;
                this.OnPropertyChanged("ControlsVersions");
            }
        }

        /// <summary>
        /// Turns each map entry into one TextBlock made of three runs: the name, a ": " separator
        /// and the version in bold. For example, a missing component reads as its name followed by
        /// a bold "not installed". The lines are appended to the collection created in the
        /// constructor.
        /// </summary>
        public void OnLoad()
        {
            IDictionary<string, string> assemblyNames = this.GetAssembliesVersions();

            foreach (var assemblyName in assemblyNames)
            {
                TextBlock controlVersion = new TextBlock();
                Run assemblyText = new Run();
                assemblyText.Text = assemblyName.Key;

                Run separator = new Run();
                separator.Text = ": ";

                Run version = new Run();
                version.FontWeight = FontWeights.Bold;
                version.Text = assemblyName.Value;

                controlVersion.Inlines.Add(assemblyText);
                controlVersion.Inlines.Add(separator);
                controlVersion.Inlines.Add(version);

                this.controlsVersions.Add(controlVersion);
            }
        }

        public IDictionary<string, string> GetAssembliesVersions()
        {
            // Loads only when nothing usable is cached; a map that has entries is returned as it
            // is, so versions are not read again for later dialogs.
            if (assemblies == null || assemblies.Any() == false)
            {
                this.InializeAssemblies();
            }

            return assemblies;
        }

        public void InializeAssemblies()
        {
            // Filled first and stored only when complete, so a failed attempt leaves nothing
            // behind and the next dialog tries again.
            var loaded = new Dictionary<string, string>();

            // The browser's own entry goes in before the component entries.
            KeyValuePair<string, string> assemblyBrowser = this.GetBrowserVersion();
            loaded.Add(assemblyBrowser.Key, assemblyBrowser.Value);

            foreach (var assemblyName in this.assembliesNames)
            {
                var assemblyVersion = this.GetVersionByAssembly(assemblyName.Value);
                loaded.Add(assemblyName.Key, assemblyVersion);
            }

            assemblies = loaded;
        }

        /// <summary>
        /// Returns the formatted version of the assembly at the given relative path, or "not
        /// installed" when no file exists there.
        /// </summary>
        public string GetVersionByAssembly(string assemblyPath)
        {
            string exactAssemblyPath = Path.Combine(CacheSettings.DependenciesSourceFolder, assemblyPath);
            // A component whose assembly is missing is listed as not installed.
            if (!FileSystem.Instance.FileExists(exactAssemblyPath))
            {
                return "not installed";
            }

            // Reads the assembly name from the file without loading it.
            Version assemblyVersion = FileSystem.Instance.GetAssemblyName(exactAssemblyPath).Version;
            return this.GetFormattedVersion(assemblyVersion);
        }

        private KeyValuePair<string, string> GetBrowserVersion()
        {
            // The browser's version is taken from the running assembly rather than from a file in
            // the dependencies folder.
            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string version = GetFormattedVersion(assemblyVersion);

            return new KeyValuePair<string, string>(Constants.TelerikOpenAccessSDK, version);
        }

        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                return this.aboutCommand;
            }
        }

        private void CloseAction()
        {
            this.View.Close();
        }

        private void AboutAction(ISettingsProvider settings)
        {
            // The address is read from settings on each click, not when the command is built.
            string aboutLink = settings.AboutLink;

            SystemUtil.Instance.StartProcess(new ProcessStartInfo(aboutLink));
        }

        private string GetFormattedVersion(Version assemblyVersion)
        {
            return string.Format(
                "{0}.{1}.{2}", 
                assemblyVersion.Major, 
                assemblyVersion.Minor,
                assemblyVersion.Build);
        }
    }
}
