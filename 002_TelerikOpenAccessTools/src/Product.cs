/*
 * Models one product version as a list of assembly names built from a chain of mapping rules. Each
 * product starts from the resolved list of the product its Mapping names as OldProduct, then
 * removes each rule's old assemblies and adds its new ones. The list is built lazily on the first
 * read of Assemblies, so the OldProduct links must be set before that read; the owning collection
 * sets them after sorting. ScanInstalledAssemblies then swaps listed names for the names read from
 * files under the install directory, which is what lets GetFullName return the installed, fully
 * qualified name.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Diagnostics;
    using System.Reflection;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class Product
    {
        private string name;
        private string installDir;
        private List<string> installSubDirs;
        private Version version;
        /// <summary>
        /// Mapping.OldProduct is the predecessor this product's list is derived from, and its
        /// MappingRules turn that list into this one.
        /// </summary>
        private Mapping mapping;
        /// <summary>
        /// The constructor creates this list empty, and that empty state is what makes
        /// ResolveAssemblies do its work.
        /// </summary>
        private Assemblies assemblies;

        public Version Version 
        { 
            get { return this.version; }
        }

        internal Assemblies Assemblies
        {
            get
            {
                // Resolution runs on every read but only does work while the list is empty, so a
                // product that resolves to no assemblies is resolved again on each read.
                ResolveAssemblies();
                return this.assemblies;
            }
        }

        public bool IsInstalled
        {
            get
            {
                // A product counts as installed once any directory path is set, whether or not
                // that directory exists on disk.
                return !string.IsNullOrEmpty(installDir);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public Mapping Mapping
        {
            get
            {
                return mapping;
            }
            set
            {
                mapping = value;
            }
        }

        public string InstallDir
        {
            get
            {
                return installDir;
            }
            set
            {
                installDir = value;
            }
        }

        public List<string> InstallSubDirs
        {
            get
            {
                return installSubDirs;
            }
            set
            {
                installSubDirs = value;
            }
        }

        public Product(string version, string name)
        {
            this.name = name;
            this.version = new Version(version);
            this.assemblies = new Assemblies();
            this.mapping = new Mapping();
        }

        internal void ResolveAssemblies()
        {
            // This guard makes resolution one-time: once any assembly is listed, the rules are not
            // applied again, even if the rules or OldProduct change later.
            if (assemblies.Count == 0)
            {
                if (mapping.OldProduct != null)
                {
                    // Recurses down the predecessor chain, so the lowest version resolves first
                    // and each product builds on the fully resolved list below it.
                    mapping.OldProduct.ResolveAssemblies();
                    assemblies.AddRange(mapping.OldProduct.Assemblies.ToArray());
                }
                // Rules apply in list order, with removals before additions within a rule, so a
                // rule mapping A to B replaces A with B; a later rule can undo an earlier one.
                foreach (MappingRule rule in mapping.MappingRules)
                {
                    foreach (AssemblyName assemblyName in rule.OldAssemblies)
                    {
                        assemblies.Remove(assemblyName);
                    }
                    foreach (AssemblyName assemblyName in rule.NewAssemblies)
                    {
                        assemblies.Add(assemblyName);
                    }
                }

            }
        }

        public override string ToString()
        {
            return string.Format("{0} v{1}", this.name, this.version);
        }

        public AssemblyName GetFullName(AssemblyName assemblyName)
        {
            // Lookup uses the equality defined by the Assemblies collection. After a scan, the
            // stored entry carries the version read from disk, so the returned name can be fuller
            // than the one passed in.
            int indexOfAssemblyName = this.Assemblies.IndexOf(assemblyName);
            if (indexOfAssemblyName > -1)
                assemblyName = this.Assemblies[indexOfAssemblyName];

            return assemblyName;
        }

        internal void ScanInstalledAssemblies()
        {
            if (Directory.Exists(InstallDir))
            {
                // Lists files under the install directory and the given subdirectories; nothing is
                // scanned when the directory is missing.
                IEnumerable<string> files = Helper.GetAssemblyNamesFromDirectory(InstallDir, InstallSubDirs);
                AssemblyName assemblyName;
                FileVersionInfo versionInfo;

                foreach (string fileName in files)
                {
                    assemblyName = null;
                    try
                    {
                        assemblyName = AssemblyName.GetAssemblyName(fileName);
                    }
                    catch (Exception)
                    {
                        // GetAssemblyName throws for files that are not managed assemblies; such
                        // files are named from their file name and file version instead.
                        versionInfo = FileVersionInfo.GetVersionInfo(fileName);
                        // A file with no parseable file version is ignored.
                        Version fileVersion;
                        if (!Version.TryParse(versionInfo.FileVersion, out fileVersion))
                            continue;
                        assemblyName = new AssemblyName();
                        assemblyName.Name = Path.GetFileNameWithoutExtension(fileName);
                        assemblyName.CodeBase = fileName;
                        assemblyName.Version = fileVersion;
                    }

                    // Only names already in the resolved list are touched, and other files are
                    // ignored. Remove followed by Add replaces the rule-derived entry with the
                    // on-disk name and moves it to the end of the list.
                    if (Assemblies.Contains(assemblyName))
                    {
                        assemblies.Remove(assemblyName);
                        assemblies.Add(assemblyName);
                    }
                }
            }
        }
    }
}
