/*
 * Upgrades the render extension entries of a config file whose Type value names a product
 * assembly. Each Type is read as a type name, a comma, then an assembly display name.
 * AnalyzeInternal reports the first entry that needs an upgrade and records its version.
 * UpgradeInternal swaps each product entry for copies that keep the type name but point at the
 * assemblies the mapping resolves. Both methods work on the ConfigFile passed to the constructor.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

	using Telerik.OpenAccess.Tools.Utilities;

    internal class RenderExtensionsItem : UpgradeItem
    {
        private ConfigFile configFile;

        public RenderExtensionsItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;
            this.FileType = FileType.Content;
            this.FileName = this.configFile.FileName;
            this.ItemName = "Render Extensions";
        }

        protected override bool AnalyzeInternal()
        {
            foreach (var extension in this.configFile.RenderExtensions)
            {
                if (!string.IsNullOrEmpty(extension.Type))
                {
                    int n = extension.Type.IndexOf(',');
                    if (n > 0)
                    {
                        string encodedAssemblyName = extension.Type.Substring(n + 1);
                        
                        AssemblyName assemblyName =
                            new AssemblyName(encodedAssemblyName);

                        if (this.Products.ContainsAssembly(assemblyName))
                        {
                            // The first match wins and sets Version; an entry already at the
                            // context version counts only under ForceUpgrade.
                            if ((this.Context.ForceUpgrade) || assemblyName.Version != this.Context.Version)
                            {
                                this.Version = assemblyName.Version;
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
            Mapping mapping = this.GetMapping();
            if (mapping != null)
            {
                // The loop walks a new RenderExtensions object built from the config's list, while
                // the body removes from and adds to the config's list.
                var extensions = new RenderExtensions(this.configFile.RenderExtensions);
                foreach (var extension in extensions)
                {
                    if (!string.IsNullOrEmpty(extension.Type))
                    {
                        int n = extension.Type.IndexOf(',');
                        if (n > 0)
                        {
                            string encodedTypeName = extension.Type.Remove(n);  
                            string encodedAssemblyName = extension.Type.Substring(n + 1);
                            
                            AssemblyName assemblyName =
                                new AssemblyName(encodedAssemblyName);

                            if (this.Products.ContainsAssembly(assemblyName))
                            {
                                // The entry is removed before resolution, so one whose mapping
                                // resolves to nothing is dropped.
                                this.configFile.RenderExtensions.Remove(extension);

                                Assemblies upgradedAssemblies = mapping.ResolveAssembly(assemblyName);
                                if (upgradedAssemblies != null && upgradedAssemblies.Count > 0)
                                {
                                    foreach (var assembly in upgradedAssemblies)
                                    {
                                        RenderExtension newExtension = new RenderExtension(extension);
                                        // Rebuilt as "type, assembly" from the original type name
                                        // and the resolved assembly's string form; for "Ns.Ext"
                                        // this gives "Ns.Ext, " followed by that string.
                                        newExtension.Type = string.Format("{0}, {1}", encodedTypeName, assembly);

                                        // This check keeps the list from gaining an entry it
                                        // already holds when two old entries resolve to the same
                                        // assembly.
                                        if (!this.configFile.RenderExtensions.Contains(newExtension))
                                        {
                                            this.configFile.RenderExtensions.Add(newExtension);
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
}
