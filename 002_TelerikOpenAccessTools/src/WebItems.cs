/*
 * Defines two upgrade items for web content. WebSiteItem walks a web site project's items
 * recursively and creates an upgrade item for each config, resource or page file and for a bin
 * folder. It keeps those whose IsForUpgrade is true and backs up the site folder. WebPageItem
 * loads one page through WebPageFile and adds child items for its Register and Assembly directives
 * when they report IsForUpgrade. It saves the file on upgrade and restores it through the backup
 * service. Both take their Version from their children by the same rule.
 */
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
    internal class WebPageItem : UpgradeItemContainer
    {
        private IProjectItem projectItem;
        private Utilities.WebPageFile webPageFile;

        public WebPageItem(UpgradeContext context, IProjectItem projectItem)
            : base(context)
        {
            this.projectItem = projectItem;
            this.ItemName = this.projectItem.Name;

            this.FileType = FileType.WebPage;
            this.IsForRestore = true;

            // This constructor sets FilePath and FileName only when the item has at least one file
            // and a non-empty path; otherwise it leaves them untouched.
            if (this.projectItem.FileCount > 0)
            {
                string fileName = this.projectItem.FilePath;
                if (!string.IsNullOrEmpty(fileName))
                {
                    this.FilePath = System.IO.Path.GetDirectoryName(fileName);
                    this.FileName = System.IO.Path.GetFullPath(fileName);
                }
            }
        }

        protected override void RestoreInternal()
        {
            if (System.IO.File.Exists(this.FileName))
            {
                IBackupService backupService = (IBackupService)Context.GetService(typeof(IBackupService));
                if (backupService != null)
                {
                    backupService.RestoreFile(this.FileName);
                }
            }
        }

        protected override bool AnalyzeInternal()
        {
            if (!System.IO.File.Exists(this.FileName))
            {
                return false;
            }

            // Unsaved editor changes are written to disk first, because WebPageFile reads the file
            // itself and not the editor buffer.
            if (!projectItem.Saved)
            {
                projectItem.Save(this.FileName);
            }

            // Both directive items below receive this one instance, and UpgradeInternal saves that
            // same instance, so the file is written once with what both collections hold.
            webPageFile = new Utilities.WebPageFile(this.FileName);

            RegisterDirectivesItem registerDirectivesItem = new RegisterDirectivesItem(Context, webPageFile);
            if (registerDirectivesItem.IsForUpgrade)
            {
                // Version is replaced only while it is null or still equal to Context.Version.
                // Example: with Context.Version A, a register item at B sets Version to B, and an
                // assembly item at C then leaves it at B. Had the register item been at A, the
                // assembly item would set C.
                if (null == this.Version || this.Version == Context.Version) this.Version = registerDirectivesItem.Version;
                this.Items.Add(registerDirectivesItem);
            }

            AssemblyDirectivesItem assemblyDirectivesItem = new AssemblyDirectivesItem(Context, webPageFile);
            if (assemblyDirectivesItem.IsForUpgrade)
            {
                if (null == this.Version || this.Version == Context.Version) this.Version = assemblyDirectivesItem.Version;
                this.Items.Add(assemblyDirectivesItem);
            }

            return this.Items.Count > 0;
        }

        /// <summary>
        /// webPageFile is null when AnalyzeInternal returned early or never ran, and then nothing
        /// is written.
        /// </summary>
        protected override void UpgradeInternal()
        {
            if (webPageFile != null)
            {
                webPageFile.Save();
            }
        }
    }

    internal class WebSiteItem : ProjectItemBase
    {
        public WebSiteItem(UpgradeContext context, IProject project)
            : base(context, project)
        {
            this.FileType = FileType.WebSite;
            this.IsForBackup = true;

            if (!string.IsNullOrEmpty(this.project.FullName))
            {
                this.FilePath = System.IO.Path.GetDirectoryName(this.project.FullName);
                // Example: FilePath C:\Sites\Shop gives root C:\ and folder Shop, shown as
                // C:\...\Shop\.
                string rootDir = System.IO.Path.GetPathRoot(this.FilePath);
                string currDir = System.IO.Path.GetFileName(this.FilePath);
                this.ItemName = string.Format("{0}...\\{1}\\", rootDir, currDir);
            }
        }

        protected override void BackupInternal()
        {
            if (System.IO.Directory.Exists(this.FilePath))
            {
                IBackupService backupService = (IBackupService)Context.GetService(typeof(IBackupService));
                if (backupService != null)
                {
                    string dirName = System.IO.Path.GetFileName(this.FilePath);
                    string backupPath = System.IO.Path.Combine(Context.BackupPath, dirName);
                    // The site folder is first mapped to a subfolder of Context.BackupPath with
                    // the same name, and then the directory itself is backed up.
                    backupService.AddMapping(this.FilePath, backupPath);
                    backupService.BackupDirectory(this.FilePath);
                }
            }
        }

        protected override bool AnalyzeInternal()
        {
            if (project.ProjectItems != null)
            {
                foreach (IProjectItem projectItem in project.ProjectItems)
                {
                    AnalyzeItem(projectItem);
                }
            }

            return this.Items.Count > 0;
        }

        /// <summary>
        /// Chooses an upgrade item from the DTE kind and, for files, the lower-cased extension;
        /// other kinds and extensions produce none. Children are visited whether or not this item
        /// produced one, so pages in subfolders and the contents of bin are reached too.
        /// </summary>
        private void AnalyzeItem(IProjectItem projectItem)
        {
            IUpgradeItem upgradeItem = null;
            switch (projectItem.Kind)
            {
                case EnvDTE.Constants.vsProjectItemKindPhysicalFile:
                    switch (System.IO.Path.GetExtension(projectItem.Name).ToLower())
                    {
                        case ".config": upgradeItem = new ConfigItem(Context, projectItem); break;
                        case ".resx": upgradeItem = new ResourceItem(Context, projectItem); break;
                        case ".aspx":
                        case ".ascx":
                        case ".master": upgradeItem = new WebPageItem(Context, projectItem); break;
                    }
                    break;
                case EnvDTE.Constants.vsProjectItemKindPhysicalFolder:
                    if (projectItem.Name.ToLower() == "bin")
                    {
                        upgradeItem = new BinaryReferencesItem(Context, projectItem);
                    }
                    break;
            }

            if (upgradeItem != null && upgradeItem.IsForUpgrade)
            {
                if (null == this.Version || this.Version == Context.Version) this.Version = upgradeItem.Version;
                this.Items.Add(upgradeItem);
            }

            if (projectItem.ProjectItems != null)
            {
                foreach (IProjectItem child in projectItem.ProjectItems)
                {
                    AnalyzeItem(child);
                }
            }
        }
    }
}
