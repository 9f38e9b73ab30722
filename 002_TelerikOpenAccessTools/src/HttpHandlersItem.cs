/*
 * Upgrades HTTP handler registrations whose Type points at an assembly of a known product. Each
 * Type is split at its first comma: the text before it is kept as the type name, and the text
 * after it is parsed as an AssemblyName. AnalyzeInternal returns true on the first product
 * assembly whose version is not Context.Version, or on any product assembly when ForceUpgrade is
 * set, and keeps that version in Version. UpgradeInternal swaps each such handler for copies that
 * point at the assemblies GetMapping's mapping resolves to.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
    internal class HttpHandlersItem : UpgradeItem
    {
        private ConfigFile configFile;

        public HttpHandlersItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;

            FileType = FileType.Content;
            FileName = this.configFile.FileName;
            ItemName = "Http Handlers";
        }

        protected override bool AnalyzeInternal()
        {
            foreach (HttpHandler httpHandler in configFile.HttpHandlers)
            {
                if (!string.IsNullOrEmpty(httpHandler.Type))
                {
                    // typeIndex must be above 0: a Type without a comma yields -1 and one starting
                    // with a comma yields 0, and neither carries a type name to keep.
                    int typeIndex = httpHandler.Type.IndexOf(',');
                    if (typeIndex > 0)
                    {
                        string assemblyNameString = httpHandler.Type.Substring(typeIndex + 1);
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

            // Iterates a separate HttpHandlers built from the file's collection because the loop
            // edits configFile.HttpHandlers.
            HttpHandlers httpHandlers = new HttpHandlers(configFile.HttpHandlers);            
            foreach (HttpHandler httpHandler in httpHandlers)
            {
                if (!string.IsNullOrEmpty(httpHandler.Type))
                {
                    int typeIndex = httpHandler.Type.IndexOf(',');
                    if (typeIndex > 0)
                    {
                        string name = httpHandler.Type.Remove(typeIndex);
                        string assemblyNameString = httpHandler.Type.Substring(typeIndex + 1);
                        AssemblyName oldAssemblyName = new AssemblyName(assemblyNameString);
                        if (Products.ContainsAssembly(oldAssemblyName))
                        {
                            // The old handler is removed even when the mapping has no replacement
                            // for it.
                            configFile.HttpHandlers.Remove(httpHandler);
                            Assemblies newAssemblies = mapping.ResolveAssembly(oldAssemblyName);
                            if (newAssemblies != null && newAssemblies.Count > 0)
                            {
                                foreach (AssemblyName newAssemblyName in newAssemblies)
                                {
                                    HttpHandler newHttpHandler = new HttpHandler(httpHandler);
                                    // For Type "Ns.Handler, OldLib" and new assemblies NewA and
                                    // NewB, two handlers are added, each "Ns.Handler, " plus the
                                    // new assembly's full name, and any already in the list is
                                    // skipped.
                                    newHttpHandler.Type = string.Format("{0}, {1}", name, newAssemblyName);
                                    if (!configFile.HttpHandlers.Contains(newHttpHandler))
                                    {
                                        configFile.HttpHandlers.Add(newHttpHandler);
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
