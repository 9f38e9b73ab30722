/*
 * Rewrites config section declarations whose Type names an assembly of a known product. Type is
 * split at its first comma into a type name and an assembly name. AnalyzeInternal reports work for
 * a product assembly that is off Context.Version, or for any product assembly when ForceUpgrade is
 * set, and records that version. UpgradeInternal replaces each product section with one copy per
 * assembly that the mapping from GetMapping resolves to. Both methods leave a Type alone if it has
 * no comma or has its comma at position 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
    internal class ConfigSectionsItem : UpgradeItem
    {
        private ConfigFile configFile;

        public ConfigSectionsItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;

            FileType = FileType.Content;
            FileName = this.configFile.FileName;
            ItemName = "Config Sections";
        }

        protected override bool AnalyzeInternal()
        {
            foreach (ConfigSection configSection in configFile.ConfigSections)
            {
                if (!string.IsNullOrEmpty(configSection.Type))
                {
                    int typeIndex = configSection.Type.IndexOf(',');
                    if (typeIndex > 0)
                    {
                        string assemblyNameString = configSection.Type.Substring(typeIndex + 1);
                        AssemblyName assemblyName = new AssemblyName(assemblyNameString);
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

            // The loop runs over a separate ConfigSections built from the file's collection, since
            // the body removes and adds on configFile.ConfigSections.
            ConfigSections configSections = new ConfigSections(configFile.ConfigSections);            
            foreach (ConfigSection configSection in configSections)
            {
                if (!string.IsNullOrEmpty(configSection.Type))
                {
                    int typeIndex = configSection.Type.IndexOf(',');
                    if (typeIndex > 0)
                    {
                        string name = configSection.Type.Remove(typeIndex);
                        string assemblyNameString = configSection.Type.Substring(typeIndex + 1);
                        AssemblyName oldAssemblyName = new AssemblyName(assemblyNameString);
                        if (Products.ContainsAssembly(oldAssemblyName))
                        {
                            // The section is dropped before resolving: if ResolveAssembly yields
                            // null or an empty list, it is removed without a replacement.
                            configFile.ConfigSections.Remove(configSection);
                            Assemblies newAssemblies = mapping.ResolveAssembly(oldAssemblyName);
                            if (newAssemblies != null && newAssemblies.Count > 0)
                            {
                                foreach (AssemblyName newAssemblyName in newAssemblies)
                                {
                                    ConfigSection newConfigSection = new ConfigSection(configSection);
                                    // AssemblyName.ToString gives the full display name, so type
                                    // "A.B" paired with a new assembly becomes "A.B, " followed by
                                    // that assembly's full name; one section is added per new
                                    // assembly and duplicates are skipped.
                                    newConfigSection.Type = string.Format("{0}, {1}", name, newAssemblyName);
                                    if (!configFile.ConfigSections.Contains(newConfigSection))
                                    {
                                        configFile.ConfigSections.Add(newConfigSection);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
