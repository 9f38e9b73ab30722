/*
 * Finds assembly references in a config file that belong to a known product and rewrites them
 * through a product mapping. AnalyzeInternal reports work when it meets a product assembly whose
 * version differs from Context.Version, or any product assembly when ForceUpgrade is set, and it
 * stores that version in Version. UpgradeInternal takes the mapping from GetMapping and swaps each
 * product reference for one reference per assembly the mapping resolves it to.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
    internal class ConfigReferencesItem : UpgradeItem
    {
        private ConfigFile configFile;

        public ConfigReferencesItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;

            FileType = FileType.Content;
            FileName = this.configFile.FileName;
            ItemName = "Assembly References";
        }

        /// <summary>
        /// Stops at the first qualifying reference, so Version holds that reference's version even
        /// if later references differ; entries with an empty Assembly are ignored.
        /// </summary>
        protected override bool AnalyzeInternal()
        {
            foreach (ConfigReference configReference in configFile.ConfigReferences)
            {
                if (!string.IsNullOrEmpty(configReference.Assembly))
                {
                    AssemblyName assemblyName = new AssemblyName(configReference.Assembly);
                    if (Products.ContainsAssembly(assemblyName))
                    {
                        if (Context.ForceUpgrade || assemblyName.Version != Context.Version)
                        {
                            Version = assemblyName.Version;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        protected override void UpgradeInternal()
        {
            Mapping mapping = GetMapping();
            if (mapping == null)
            { 
                return;
            }

            // Enumerates a separate ConfigReferences built from the file's collection, because the
            // loop body removes from and adds to configFile.ConfigReferences itself.
            ConfigReferences configReferences = new ConfigReferences(configFile.ConfigReferences);
            foreach (ConfigReference configReference in configReferences)
            {
                if (!string.IsNullOrEmpty(configReference.Assembly))
                {
                    AssemblyName oldAssemblyName = new AssemblyName(configReference.Assembly);
                    if (Products.ContainsAssembly(oldAssemblyName))
                    {
                        // Removal comes before resolving, so a product assembly that the mapping
                        // resolves to null or to an empty list is left with no reference at all.
                        configFile.ConfigReferences.Remove(configReference);
                        Assemblies newAssemblies = mapping.ResolveAssembly(oldAssemblyName);
                        if (newAssemblies != null && newAssemblies.Count > 0)
                        {
                            foreach (AssemblyName newAssemblyName in newAssemblies)
                            {
                                // Starts from the old entry and changes only Assembly; a rule
                                // mapping one old assembly to two new ones yields two entries, and
                                // the Contains check stops a second copy when two old references
                                // resolve to the same new assembly.
                                ConfigReference newReference = new ConfigReference(configReference);
                                newReference.Assembly = newAssemblyName.FullName;
                                if (!configFile.ConfigReferences.Contains(newReference))
                                {
                                    configFile.ConfigReferences.Add(newReference);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
