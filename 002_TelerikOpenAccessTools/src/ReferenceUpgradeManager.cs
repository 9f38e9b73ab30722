/*
 * Drives a reference upgrade for one target: a Visual Studio project, a DTE solution, or a
 * solution file on disk. Each constructor first builds the shared UpgradeContext, which holds the
 * host, the product sets, the installed version and a logger service. It then wraps the target in
 * a single upgrade item: a ProjectItem or WebSiteItem for a project, chosen by the detected
 * project type, or a SolutionItem for either kind of solution. Callers then read IsForUpgrade, may
 * hand over connection-string and project-reference replacements, call UpgradeProject and may call
 * ShowLog. The replacement members act only when the item is a SolutionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Telerik.OpenAccess.Tools.Utilities;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using System.IO;
using System.Globalization;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Services.Logging;
using Telerik.OpenAccess.Upgrade.Engine.Services.Logging;

namespace Telerik.OpenAccess.Tools
{
    public class ReferenceUpgradeManager
    {
        #region Fields
        /// <summary>
        /// GetApplicationType matches these upper-case strings against a project's aggregate type
        /// GUIDs or its Kind. Both inputs are upper-cased before the match, so these constants must
        /// stay upper-case.
        /// </summary>
        private const string ProjectTypeWebsite = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
        private const string ProjectTypeWebApplication = "{349C5851-65DF-11DA-9384-00065B846F21}";

        private UpgradeWizardHost host;
        private UpgradeContext context;
        /// <summary>
        /// The item every public member works on after construction, so each constructor must set
        /// it.
        /// </summary>
        private UpgradeItemContainer upgradeItem;
        /// <summary>
        /// Set only by the Project constructor; CheckOutItems reads its DTE.
        /// </summary>
        private Project project;
        /// <summary>
        /// Set only by the Solution constructor; ShowLog takes the log directory from it.
        /// </summary>
        private Solution solution;

        /// <summary>
        /// Set only by the Project constructor; InitializeUpgradeItem uses it to choose between
        /// ProjectItem and WebSiteItem.
        /// </summary>
        private VisualStudioProjectSystem projectType;
        private static List<string> installSubdirectories = null;
        #endregion

        #region Statics

        /// <summary>
        /// Builds the default list of bin and sdk once and hands out that same instance afterwards,
        /// so a caller that changes it changes the default for every later manager.
        /// </summary>
        public static List<string> InstallSubdirectories
        {
            get
            {
                if (installSubdirectories == null)
                {
                    List<string> list = new List<string>();

                    list.Add("bin");
                    list.Add("sdk");

                    installSubdirectories = list;
                }

                return installSubdirectories;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: InitializeUpgradeItem needs both the context and projectType, so it runs
        /// last. The DTE is wrapped as an OLE service provider, which feeds the host and the
        /// IVsSolution lookup used for type detection.
        /// </summary>
        public ReferenceUpgradeManager(Project envProject)
        {
            this.project = envProject;

            IServiceProvider serviceProvider = new ServiceProvider(this.project.DTE as 
                    Microsoft.VisualStudio.OLE.Interop.IServiceProvider);

            this.InitializeUpgradeManager(serviceProvider);

            this.projectType = GetApplicationType(serviceProvider, this.project);

            this.ProcessProductsCollection();

            this.InitializeUpgradeItem();
        }

        /// <summary>
        /// Skips project-type detection, because a solution is always wrapped as a SolutionItem.
        /// </summary>
        public ReferenceUpgradeManager(Solution envSolution)
        {
            this.solution = envSolution;

            IServiceProvider serviceProvider = new ServiceProvider(this.solution.DTE as
                    Microsoft.VisualStudio.OLE.Interop.IServiceProvider);

            this.InitializeUpgradeManager(serviceProvider);

            this.ProcessProductsCollection();

            this.InitializeUpgradeItem(this.solution);
        }

        /// <summary>
        /// Uses an empty assemblies directory, the bin and sdk subdirectories, no Silverlight
        /// directory and the OpenAccessAssemblies mode.
        /// </summary>
        public ReferenceUpgradeManager(string solutionFileName)
            : this(solutionFileName, string.Empty, ReferenceUpgradeOption.OpenAccessAssemblies)
        { 
        }

        public ReferenceUpgradeManager(string solutionFileName, string productAssembliesDir)
            : this(solutionFileName, productAssembliesDir, ReferenceUpgradeOption.OpenAccessAssemblies)
        {
        }

        public ReferenceUpgradeManager(string solutionFileName, string productAssembliesDir, ReferenceUpgradeOption upgradeMode)
            : this(solutionFileName, productAssembliesDir, InstallSubdirectories, string.Empty, upgradeMode)
        {
        }

        /// <summary>
        /// Passes a null service provider to the host and builds a file-based solution item from
        /// the file name.
        /// </summary>
        public ReferenceUpgradeManager(string solutionFileName, string productAssembliesDir, 
                List<string> assembliesSubdirectories, string silverlightAssembliesDir, ReferenceUpgradeOption upgradeMode)
        {
            this.InitializeUpgradeManager(null, productAssembliesDir, assembliesSubdirectories, silverlightAssembliesDir, upgradeMode);

            this.InitializeUpgradeItem(solutionFileName);
        }

        #endregion

        #region Initialization Methods

        private void InitializeUpgradeManager(IServiceProvider serviceProvider)
        {
            InitializeUpgradeManager(serviceProvider, string.Empty, InstallSubdirectories, string.Empty, ReferenceUpgradeOption.OpenAccessAssemblies);
        }

        /// <summary>
        /// The main products use the given directory, subdirectories and mode; the Silverlight
        /// products get null subdirectories and a fixed mode. The context version is the version of
        /// the last installed main product, or null if none is installed. The logger is registered
        /// under the ILoggerService key, which ShowLog uses to fetch it.
        /// </summary>
        private void InitializeUpgradeManager(IServiceProvider serviceProvider, string productAssembliesDir, 
            List<string> assembliesSubdirectories, string silverlightAssembliesDir, ReferenceUpgradeOption upgradeMode)
        {
            this.host = new UpgradeWizardHost(serviceProvider);
            this.context = new UpgradeContext(this.host);
            this.context.Products = new Products(productAssembliesDir, assembliesSubdirectories, upgradeMode);
            this.context.SilverlightProducts = new Products(silverlightAssembliesDir, null, ReferenceUpgradeOption.SilverlightAssemblies);
            this.context.Version = GetInstalledVersion(this.context.Products);

            Telerik.OpenAccess.Tools.Services.Logging.LoggerService logger = new UpgradeToolLoggerService();
            context.AddService(typeof(Telerik.OpenAccess.Tools.Interfaces.ILoggerService), logger);
        }

        private void ProcessProductsCollection()
        { 
        }

        #endregion
         
        #region Public Methods

        public string ProjectName
        {
            get
            {
                return this.upgradeItem.ItemName;
            }
        }

        /// <summary>
        /// Requires both that the item reports itself upgradable and that its version differs from
        /// the installed one. For example, if the item is flagged but its version equals
        /// context.Version, the result is false. When context.Version is null, any non-null item
        /// version counts as different.
        /// </summary>
        public bool IsForUpgrade
        {
            get 
            {
                return this.upgradeItem.IsForUpgrade && this.upgradeItem.Version != this.context.Version;
            }
        }

        public UpgradeContext Context
        {
            get
            {
                return this.context;
            }
        }

        /// <summary>
        /// WindowsApplication and WebApplication projects become a ProjectItem; Website, or any
        /// other value, becomes a WebSiteItem.
        /// </summary>
        private void InitializeUpgradeItem()
        {
            IProject project = UpgradeItemFactory.CreateProjectItem(this.project);

            if (this.projectType == VisualStudioProjectSystem.WindowsApplication ||
                this.projectType == VisualStudioProjectSystem.WebApplication)
            {
                this.upgradeItem = new ProjectItem(this.context, project);
            }
            else
            {
                this.upgradeItem = new WebSiteItem(this.context, project);
            }

            if (this.upgradeItem == null)
            {
                throw new Exception("Unsupported project type.");
            }
        }

        private void InitializeUpgradeItem(Solution envSolution)
        {
            ISolution solution = UpgradeItemFactory.CreateSolutionItem(envSolution);

            this.upgradeItem = new SolutionItem(this.context, solution);
        }

        private void InitializeUpgradeItem(string solutionFileName)
        {
            ISolution solution = UpgradeItemFactory.CreateSolutionItem(solutionFileName);

            this.upgradeItem = new SolutionItem(this.context, solution);
        }

        /// <summary>
        /// Walks from the last product to the first and returns the first installed one it finds.
        /// For example, in [A installed, B not, C installed] it returns C's version. If nothing is
        /// installed it returns null.
        /// </summary>
        private Version GetInstalledVersion(Products products)
        {
            for (int i = products.Count - 1; i >= 0; i--)
            {
                if (products[i].IsInstalled)
                {
                    return products[i].Version;
                }
            }

            return null;
        }

        /// <summary>
        /// When aggregate GUIDs are available, the decision rests on them alone and Kind is
        /// ignored. Website is tested before WebApplication, so a string holding both GUIDs yields
        /// Website. Without aggregate GUIDs, Kind must equal a constant exactly. In every other
        /// case the result is WindowsApplication.
        /// </summary>
        public static VisualStudioProjectSystem GetApplicationType(IServiceProvider serviceProvider, Project project)
        {
            VisualStudioProjectSystem system = VisualStudioProjectSystem.WindowsApplication;
            string aggregateProjectTypeGuids = GetAggregateProjectTypeGuids(serviceProvider, project);
            if (aggregateProjectTypeGuids != null)
            {
                aggregateProjectTypeGuids = aggregateProjectTypeGuids.ToUpperInvariant();

                if (aggregateProjectTypeGuids.Contains(ProjectTypeWebsite))
                {
                    return VisualStudioProjectSystem.Website;
                }
                else
                {
                    if (aggregateProjectTypeGuids.Contains(ProjectTypeWebApplication))
                    {
                        return VisualStudioProjectSystem.WebApplication;
                    }
                    return system;
                }
            }

            string kind = project.Kind.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            if (kind.Equals(ProjectTypeWebsite))
            {
                return VisualStudioProjectSystem.Website;
            }
            if (kind.Equals(ProjectTypeWebApplication))
            {
                return VisualStudioProjectSystem.WebApplication;
            }
            return system;
        }

        /// <summary>
        /// Looks up IVsSolution through the service provider and the hierarchy by the project's
        /// unique name. It returns null when that hierarchy is not an IVsAggregatableProject, and
        /// GetApplicationType then falls back to Kind.
        /// </summary>
        internal static string GetAggregateProjectTypeGuids(IServiceProvider serviceProvider, Project project)
        {
            string aggregateProjectTypeGuids = null;

            IVsSolution solution = serviceProvider.GetService(typeof(IVsSolution)) as IVsSolution;
            IVsHierarchy ppHierarchy;
            
            solution.GetProjectOfUniqueName(project.UniqueName, out ppHierarchy);

            IVsAggregatableProject aggregatableProject = ppHierarchy as IVsAggregatableProject;

            if (aggregatableProject != null)
            {
                aggregatableProject.GetAggregateProjectTypeGuids(out aggregateProjectTypeGuids);
            }

            return aggregateProjectTypeGuids;
        }
        
        /// <summary>
        /// This method checks out items in case the source control 
        /// and the items are under source control.
        /// </summary>
        private void CheckOutItems()
        {
            // Gathers all files that need checking out and sends them in one batched call. No call
            // is made when there is no source control or nothing qualifies.
            SourceControl sourceControl = this.project.DTE.SourceControl;

            if(sourceControl != null)
            {
                ArrayList list = new ArrayList();

                foreach (IUpgradeItem item in this.upgradeItem.Items)
                {
                    if (this.ShouldCheckOut(item))
                    {
                        // The Contains test keeps the list distinct, so a file shared by several
                        // items is requested only once.
                        if (item.FileName != null && !list.Contains(item.FileName))
                        {
                            list.Add(item.FileName);
                        }
                    }
                }

                if (list.Count > 0)
                {
                    // The DTE CheckOutItems call takes an object array by reference, so the list
                    // is copied into one.
                    object[] itemsToCheckOut = list.ToArray();
                    sourceControl.CheckOutItems(ref itemsToCheckOut);
                }
            }
        }

        /// <summary>
        /// Returns true only for an existing file, not a bin folder, that is under source control
        /// and not already checked out.
        /// </summary>
        private bool ShouldCheckOut(IUpgradeItem upgradeItem)
        {
            // No folders will be added to the list of items to be checked out.
            if(upgradeItem.FileType == FileType.BinFolder)
            {
                return false;
            }

            if(!File.Exists(upgradeItem.FileName))
            {
                return false;
            }

            SourceControl sourceControl = this.project.DTE.SourceControl;

            if(sourceControl == null)
            {
                return false;
            }

            return
                sourceControl.IsItemUnderSCC(upgradeItem.FileName) &&
                !sourceControl.IsItemCheckedOut(upgradeItem.FileName);
        }

        /// <summary>
        /// Check-out runs before the upgrade so the files can be written. It happens only for
        /// project-based managers, since only they set project. The result is whatever the upgrade
        /// item's Upgrade returns.
        /// </summary>
        public bool UpgradeProject()
        {
            if (this.project != null)
            {
                this.CheckOutItems();
            }

            return this.upgradeItem.Upgrade();
        }
 
        /// <summary>
        /// An iterator, so nothing runs until it is enumerated. It yields nothing when the item is
        /// not a SolutionItem.
        /// </summary>
        public IEnumerable<string> GetConnectionStringsInSolution()
        {
            SolutionItem solutionItem = this.upgradeItem as SolutionItem;

            if (solutionItem != null)
            {
                foreach (string connString in solutionItem.GetConnectionStrings())
                {
                    yield return connString;
                }
            }
        }

        public IEnumerable<string> GetProjectReferencesInSolution()
        {
            SolutionItem solutionItem = this.upgradeItem as SolutionItem;

            if (solutionItem != null)
            {
                foreach (string projectreference in solutionItem.GetProjectReferences())
                {
                    yield return projectreference;
                }
            }
        }

        /// <summary>
        /// The dictionary is handed to the solution item as it is; for a project-based manager
        /// nothing happens.
        /// </summary>
        public void SetConnectionStringsToUpdate(Dictionary<string, string> stringsToUpdate)
        {
            SolutionItem solutionItem = this.upgradeItem as SolutionItem;

            if (solutionItem != null)
            {
                solutionItem.SetConnectionStringsToUpdate(stringsToUpdate);
            }
        }

        public void SetProjectReferencesToUpdate(Dictionary<string, string> projectReferencesToUpdate)
        {
            SolutionItem solutionItem = this.upgradeItem as SolutionItem;

            if (solutionItem != null)
            {
                solutionItem.SetProjectReferencesToUpdate(projectReferencesToUpdate);
            }
        }

        /// <summary>
        /// Saves the log under a fixed file name in the solution's directory. The path is stored in
        /// the context before ShowLog so the viewer receives it.
        /// </summary>
        public void ShowLog()
        {
            UpgradeToolLoggerService logger = Context.GetService(typeof(ILoggerService)) as UpgradeToolLoggerService;
            string solutionDir = Path.GetDirectoryName(solution.FullName);
            string logPath = Path.Combine(solutionDir, LoggingConstants.UpgradeReferencesLogFileName);
            logger.SaveLog(logPath);
            Context.LogFileName = logPath;
            logger.ShowLog(this.Context);
        }

        #endregion
        
    }
}
