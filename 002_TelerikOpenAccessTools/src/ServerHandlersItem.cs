/*
 * Upgrades the IIS7+ handler entries of a config file whose Type value names a product assembly.
 * Each Type is read as a type name, a comma, then an assembly display name. AnalyzeInternal
 * reports the first handler that needs an upgrade and records its version. UpgradeInternal
 * replaces each product handler with copies that keep the type name but point at the assemblies
 * the mapping resolves. Both methods work on the ConfigFile given to the constructor.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

	using Telerik.OpenAccess.Tools.Utilities;

    internal class ServerHandlersItem : UpgradeItem
    {
        private ConfigFile configFile;

        public ServerHandlersItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;
            this.FileType = FileType.Content;
            this.FileName = this.configFile.FileName;
            this.ItemName = "Handlers (IIS7+)";
        }

        protected override bool AnalyzeInternal()
        {
            foreach (var handler in this.configFile.ServerHandlers)
            {
                if (!string.IsNullOrEmpty(handler.Type))
                {
                    // The value is split at its first comma. For "Ns.Handler, Lib", n is 10 and "
                    // Lib" is parsed as the assembly name. Values without a comma, or starting
                    // with one, are skipped.
                    int n = handler.Type.IndexOf(',');
                    if (n > 0)
                    {
                        string encodedAssemblyName = handler.Type.Substring(n + 1);
                        
                        AssemblyName assemblyName =
                            new AssemblyName(encodedAssemblyName);

                        if (this.Products.ContainsAssembly(assemblyName))
                        {
                            // The first match wins and sets Version; a handler already at the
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
                // The loop walks a new HttpHandlers object built from ServerHandlers, while the
                // body removes from and adds to ServerHandlers itself.
                var handlers = new HttpHandlers(this.configFile.ServerHandlers);
                foreach (var handler in handlers)
                {
                    if (!string.IsNullOrEmpty(handler.Type))
                    {                        
                        int n = handler.Type.IndexOf(',');
                        if (n > 0)
                        {
                            string encodedTypeName = handler.Type.Remove(n);  
                            string encodedAssemblyName = handler.Type.Substring(n + 1);
                            
                            AssemblyName assemblyName =
                                new AssemblyName(encodedAssemblyName);

                            if (this.Products.ContainsAssembly(assemblyName))
                            {
                                // The handler is removed before resolution, so one whose mapping
                                // resolves to nothing is dropped.
                                this.configFile.ServerHandlers.Remove(handler);

                                Assemblies upgradedAssemblies = mapping.ResolveAssembly(assemblyName);
                                if (upgradedAssemblies != null && upgradedAssemblies.Count > 0)
                                {
                                    foreach (var assembly in upgradedAssemblies)
                                    {
                                        HttpHandler newHandler = new HttpHandler(handler);
                                        // The original type name is joined with the resolved
                                        // assembly's string form, as "type, assembly".
                                        newHandler.Type = string.Format("{0}, {1}", encodedTypeName, assembly);

                                        // This check keeps the list from gaining a handler it
                                        // already holds when two old handlers resolve to the same
                                        // assembly.
                                        if (!this.configFile.ServerHandlers.Contains(newHandler))
                                        {
                                            this.configFile.ServerHandlers.Add(newHandler);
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
