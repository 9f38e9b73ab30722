/*
 * Represents one project in an upgrade. It classifies the project by language from its type GUIDs,
 * backs up the project directory and restores the project file through the context's backup
 * service, and analyzes the project by building child upgrade items. Analysis adds items for
 * assembly references, project references and import directives, then walks the project item tree
 * recursively and adds items for config, resource and web page files. Only children that report
 * IsForUpgrade are kept, and the project's Version is taken from them.
 */
namespace Telerik.OpenAccess.Tools
{
    using System.IO;
    using Telerik.OpenAccess.Tools.Interfaces;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class ProjectItem : ProjectItemBase
    {
        public ProjectItem(UpgradeContext context, IProject project) : base(context, project)
        {
            this.IsForBackup = true;
            this.IsForRestore = true;

            // A project without a full name gets no file path or file name, so backup and restore
            // find no directory or file and do nothing.
            if (!string.IsNullOrEmpty(this.project.FullName))
            {
                this.FilePath = Path.GetDirectoryName(this.project.FullName);
                this.FileName = Path.GetFullPath(this.project.FullName);
            }

            // Checks C#, then Visual Basic, then J#, ignoring case; the first match wins, and a
            // project that matches none keeps its default FileType.
            if (this.project.TypeGuids.IndexOf(ProjectKinds.ProjectKindCSharp, System.StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                this.FileType = FileType.CSProject;
                return;
            }
            else
            {
                if (this.project.TypeGuids.IndexOf(ProjectKinds.ProjectKindVB, System.StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    this.FileType = FileType.VBProject;
                    return;
                }
                else
                {
                    if (this.project.TypeGuids.IndexOf(ProjectKinds.ProjectKindJSharp, System.StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        this.FileType = FileType.JSProject;
                    }
                }
            }
        }

        protected override void BackupInternal()
        {
            if (Directory.Exists(this.FilePath))
            {
                // Backup is skipped when the context provides no backup service.
                IBackupService backupService = (IBackupService)Context.GetService(typeof(IBackupService));

                if (backupService != null)
                {
                    string projectName = Path.GetFileNameWithoutExtension(this.FileName);
                    // The backup goes under BackupPath in a folder named after the project file
                    // without its extension, so the directory of App.csproj maps to
                    // BackupPath\App.
                    string path = Path.Combine(Context.BackupPath, projectName);
                    // The mapping is registered before the directory is backed up, so it is
                    // already in place when BackupDirectory runs.
                    backupService.AddMapping(this.FilePath, path);
                    backupService.BackupDirectory(this.FilePath);
                }
            }
        }

        protected override void RestoreInternal()
        {
            // Restores only the project file, even though the backup covered the whole directory.
            if (File.Exists(this.FileName))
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
            AssemblyReferencesItem assemblyRefItem = new AssemblyReferencesItem(Context, this.project);
            if (assemblyRefItem.IsForUpgrade)
            {
                // Version is replaced only while it is unset or still equal to the context's
                // version, so the first child reporting a different version fixes it. For example,
                // with context version V and a reference item reporting W, Version becomes W and
                // later items leave it unchanged.
                if (null == Version || Version == Context.Version)
                    Version = assemblyRefItem.Version;
                this.Items.Add(assemblyRefItem);
            }

            ProjectReferencesItem projRefItem = new ProjectReferencesItem(Context, this.project);
            if (projRefItem.IsForUpgrade)
            {
                // Project references never set Version.
                Items.Add(projRefItem);
            }

            ImportDirectivesItem directivesItem = new ImportDirectivesItem(Context, this.project);
            if (directivesItem.IsForUpgrade)
            {
                this.Items.Add(directivesItem);
            }

            if (this.project.ProjectItems != null)
            {
                foreach(IProjectItem item in this.project.ProjectItems)
                {
                    AnalyzeItem(item);
                }
            }

            // Returns true when any child item was kept.
            return this.Items.Count > 0;
        }

        private void AnalyzeItem(IProjectItem projectItem)
        {
            // Only physical files are classified; folders and other kinds get no item here, but
            // their children are still walked below.
            if (projectItem.Kind == EnvDTE.Constants.vsProjectItemKindPhysicalFile)
            {
                IUpgradeItem item = null;
                // The extension match ignores case through ToLower, so Web.CONFIG becomes a
                // ConfigItem; any other extension gets no item.
                switch (Path.GetExtension(projectItem.Name).ToLower())
                {
                    case ".config":
                        item = new ConfigItem(Context, projectItem);
                        break;
                    case ".resx":
                        item = new ResourceItem(Context, projectItem);
                        break;
                    case ".aspx":
                    case ".ascx":
                    case ".master":
                        item = new WebPageItem(Context, projectItem);
                        break;
                    default:
                        break;
                }

                if (item != null && item.IsForUpgrade)
                {
                    if (null == Version || Version == Context.Version)
                        Version = item.Version;
                    this.Items.Add(item);
                }
            }
            // The recursion reaches files nested in folders and files nested under other files.
            if (projectItem.ProjectItems != null)
            {
                foreach (IProjectItem subitem in projectItem.ProjectItems)
                {
                    AnalyzeItem(subitem);
                }
            }
        }
    }
}
