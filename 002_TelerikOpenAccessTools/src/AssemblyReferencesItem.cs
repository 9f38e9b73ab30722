/*
 * Finds project assembly references that belong to the configured products and rewrites them to
 * the assemblies the upgrade mapping resolves. The constructor takes the file location from the
 * project's full name. AnalyzeInternal saves the project if needed, parses it into a ProjectFile
 * kept in a field, and reports whether any product reference needs an upgrade. UpgradeInternal
 * then edits that same ProjectFile and saves its references, so it does nothing unless
 * AnalyzeInternal has run first and found the file.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using Telerik.OpenAccess.Tools.Interfaces;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class AssemblyReferencesItem : UpgradeItem
    {
        private IProject project;
        /// <summary>
        /// Parsed project set by AnalyzeInternal and read by UpgradeInternal; it stays null when
        /// analysis never ran or the file did not exist.
        /// </summary>
        private ProjectFile projectFile;

        public AssemblyReferencesItem(UpgradeContext context, IProject project)
            : base(context)
        {
            this.project = project;
            this.FileType = FileType.Content;
            this.ItemName = "Assembly References";
            // FilePath and FileName are taken only from a non-empty FullName, normalised to an
            // absolute path.
            if (!string.IsNullOrEmpty(this.project.FullName))
            {
                this.FilePath = Path.GetDirectoryName(this.project.FullName);
                this.FileName = Path.GetFullPath(this.project.FullName);
            }
        }

        protected override bool AnalyzeInternal()
        {
            if (!File.Exists(this.FileName))
            {
                return false;
            }

            // When the project reports unsaved changes, it is written to FileName first, so the
            // parse below reads the current state.
            if (!this.project.Saved)
            {
                this.project.Save(this.FileName);
            }

            this.projectFile = new ProjectFile(this.FileName);

            foreach (var assemblyRef in this.projectFile.AssemblyReferences)
            {
                AssemblyName assemblyName = null;

                // Include takes precedence over Exclude; an entry with neither leaves assemblyName
                // null.
                if (!string.IsNullOrEmpty(assemblyRef.Include))
                {
                    assemblyName = new AssemblyName(assemblyRef.Include);
                }
                else if (!string.IsNullOrEmpty(assemblyRef.Exclude))
                {
                    assemblyName = new AssemblyName(assemblyRef.Exclude);
                }

                if (this.Products.ContainsAssembly(assemblyName))
                {
                    // Returns at the first match, so Version records that one reference's version.
                    // With a context version of 2.0 and a reference at 1.0, Version becomes 1.0; a
                    // reference already at 2.0 counts only under ForceUpgrade.
                    if ((this.Context.ForceUpgrade) || (assemblyName != null && assemblyName.Version != this.Context.Version))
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
            if (this.projectFile != null)
            {
                Mapping mapping = this.GetMapping();
                if (mapping != null)
                {
                    // The loop enumerates a new AssemblyReferences object built from the list, not
                    // the list that the body removes from and adds to.
                    var assemblyReferences = new AssemblyReferences(this.projectFile.AssemblyReferences);
                    foreach (var asmRef in assemblyReferences)
                    {
                        AssemblyName assemblyName = null;
                        if (!string.IsNullOrEmpty(asmRef.Include))
                        {
                            assemblyName = new AssemblyName(asmRef.Include);
                        }
                        else if (!string.IsNullOrEmpty(asmRef.Exclude))
                        {
                            assemblyName = new AssemblyName(asmRef.Exclude);
                        }

                        if (assemblyName != null && this.Products.ContainsAssembly(assemblyName))
                        {
                            // The old reference is removed before resolution, so a product
                            // reference whose mapping resolves to nothing is dropped without a
                            // replacement.
                            this.projectFile.AssemblyReferences.Remove(asmRef);

                            Assemblies upgradedAssemblies = mapping.ResolveAssembly(assemblyName);
                            if (upgradedAssemblies != null && upgradedAssemblies.Count > 0)
                            {
                                foreach (var assembly in upgradedAssemblies)
                                {
                                    AssemblyReference newReference = new AssemblyReference(asmRef);

                                    // The replacement keeps whichever attribute the original used,
                                    // Include or Exclude, now set to the resolved assembly's full
                                    // name.
                                    if (!string.IsNullOrEmpty(asmRef.Include))
                                    {
                                        newReference.Include = assembly.FullName;
                                    }
                                    else if (!string.IsNullOrEmpty(asmRef.Exclude))
                                    {
                                        newReference.Exclude = assembly.FullName;
                                    }

                                    if (!string.IsNullOrEmpty(assembly.CodeBase))
                                    {
                                        Uri uri = new Uri(assembly.CodeBase);
                                        newReference.HintPath = uri.LocalPath;
                                    }
                                    else
                                    {
                                        newReference.HintPath = string.Empty;
                                    }

                                    // When several old references resolve to the same assembly,
                                    // this check keeps the list from gaining an entry it already
                                    // holds.
                                    if (!this.projectFile.AssemblyReferences.Contains(newReference))
                                    {
                                        this.projectFile.AssemblyReferences.Add(newReference);
                                    }
                                }
                            }
                        }
                    }

                    // Written once after every reference is processed, and only when a mapping was
                    // found.
                    this.projectFile.SaveAssemblyReferences();
                }
            }
        }
    }
}
