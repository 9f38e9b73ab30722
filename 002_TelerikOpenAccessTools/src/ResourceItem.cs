/*
 * Upgrades the assembly names recorded in one resource file of a project and can restore that file
 * from a backup. AnalyzeInternal saves the project item if needed, parses the file into a
 * ResourceFile kept in a field, and reports the first product assembly that needs an upgrade.
 * UpgradeInternal swaps those names for the mapped ones and saves the file, so it depends on
 * analysis having run first. Because the item is marked for restore, RestoreInternal copies the
 * backed-up file over it through the context's IBackupService.
 */
namespace Telerik.OpenAccess.Tools
{
    using System.IO;

    using Telerik.OpenAccess.Tools.Interfaces;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class ResourceItem : UpgradeItem
    {
        private IProjectItem projectItem;
        private ResourceFile resourceFile;

        public ResourceItem(UpgradeContext context, IProjectItem projectItem)
            : base(context)
        {
            this.projectItem = projectItem;
            this.FileType = FileType.Resource;
            this.ItemName = this.projectItem.Name;
            this.IsForRestore = true;
            // The location comes only from an item with at least one file and a non-empty
            // FilePath; otherwise FileName is not set here.
            if (this.projectItem.FileCount > 0)
            {
                string fileName = this.projectItem.FilePath;
                if (!string.IsNullOrEmpty(fileName))
                {
                    this.FilePath = Path.GetDirectoryName(fileName);
                    this.FileName = Path.GetFullPath(fileName);
                }
            }
        }

        protected override void RestoreInternal()
    	{
    		// Nothing is restored when the file no longer exists or no IBackupService is
    		// registered in the context.
    		if (File.Exists(this.FileName))
    		{
                IBackupService service = (IBackupService)this.Context.GetService(typeof(IBackupService));
                if (service != null)
    			{
    				service.RestoreFile(this.FileName);
    			}
    		}
    	}

    	protected override bool AnalyzeInternal()
        {
            if (!File.Exists(this.FileName))
            {
                return false;
            }

            // An item with unsaved changes is written out first, so ResourceFile parses its
            // current content.
            if (!projectItem.Saved)
            {
                projectItem.Save(this.FileName);
            }

            this.resourceFile = new ResourceFile(this.FileName);

            foreach (var assemblyName in this.resourceFile.AssemblyNames)
            {
                if (this.Products.ContainsAssembly(assemblyName))
                {
                    // The first match wins and sets Version; a name already at the context version
                    // counts only under ForceUpgrade.
                    if ((this.Context.ForceUpgrade) || assemblyName.Version != this.Context.Version)
                    {
                        this.Version = assemblyName.Version;
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void UpgradeInternal()
        {
            if (this.resourceFile != null)
            {
                Mapping mapping = this.GetMapping();
                if (mapping != null)
                {
                    // The loop walks a new AssemblyNames object built from the file's names, while
                    // the body edits the file's own collection.
                    var assemblyNames = new AssemblyNames(this.resourceFile.AssemblyNames);
                    foreach (var assemblyName in assemblyNames)
                    {
                        if (this.Products.ContainsAssembly(assemblyName))
                        {
                            // The name is removed before resolution, so a product name whose
                            // mapping resolves to nothing is dropped.
                            this.resourceFile.AssemblyNames.Remove(assemblyName);

                            Assemblies upgradedAssemblies = mapping.ResolveAssembly(assemblyName);
                            if (upgradedAssemblies != null && upgradedAssemblies.Count > 0)
                            {
                                foreach (var upgradedAssembly in upgradedAssemblies)
                                {
                                    // This check keeps the collection from gaining a name it
                                    // already holds when two old names resolve to the same
                                    // assembly.
                                    if (!this.resourceFile.AssemblyNames.Contains(upgradedAssembly))
                                    {
                                        this.resourceFile.AssemblyNames.Add(upgradedAssembly);
                                    }
                                }
                            }
                        }
                    }

                    // Saved once after all names are replaced, and only when a mapping was found.
                    this.resourceFile.Save();
                }
            }
        }
    }
}
