/*
 * Upgrades the Register directives of one web page whose Assembly attribute names a product
 * assembly. AnalyzeInternal scans the page's directives and stops at the first one that needs an
 * upgrade, recording its version. UpgradeInternal replaces each product directive with copies that
 * point at the assemblies the mapping resolves. Both methods work on the WebPageFile passed to the
 * constructor, which also supplies FileName.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Telerik.OpenAccess.Tools.Utilities;

    internal class RegisterDirectivesItem : UpgradeItem
    {
        private WebPageFile webPageFile;

        public RegisterDirectivesItem(UpgradeContext context, WebPageFile webPageFile)
            : base(context)
        {
            this.webPageFile = webPageFile;
            this.FileType = FileType.Content;
            this.FileName = this.webPageFile.FileName;
            this.ItemName = "Register Directives";
        }

        protected override bool AnalyzeInternal()
        {
            foreach (var registerDirective in this.webPageFile.RegisterDirectives)
            {
                if (!string.IsNullOrEmpty(registerDirective.Assembly))
                {
                    AssemblyName assemblyName =
                        new AssemblyName(registerDirective.Assembly);

                    if (this.Products.ContainsAssembly(assemblyName))
                    {
                        // The first match wins: Version takes that directive's version, and an
                        // up-to-date directive counts only when ForceUpgrade is set.
                        if ((this.Context.ForceUpgrade) || assemblyName.Version != Context.Version)
                        {
                            this.Version = assemblyName.Version;
                            return true;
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
                // The loop walks a new RegisterDirectives object built from the page's list, while
                // the body edits the page's list itself.
                var registerDirectives = new RegisterDirectives(this.webPageFile.RegisterDirectives);
                foreach (var registerDirective in registerDirectives)
                {
                    if (!string.IsNullOrEmpty(registerDirective.Assembly))
                    {
                        AssemblyName assemblyName =
                            new AssemblyName(registerDirective.Assembly);

                        if (this.Products.ContainsAssembly(assemblyName))
                        {
                            // The directive is removed before resolution, so one whose mapping
                            // resolves to nothing is dropped.
                            this.webPageFile.RegisterDirectives.Remove(registerDirective);

                            Assemblies upgradedAssemblies = mapping.ResolveAssembly(assemblyName);
                            if (upgradedAssemblies != null && upgradedAssemblies.Count > 0)
                            {
                                foreach (var assembly in upgradedAssemblies)
                                {
                                    // Each resolved assembly yields one copy of the old directive
                                    // with only Assembly changed, so one directive can become
                                    // several.
                                    RegisterDirective newDirective = new RegisterDirective(registerDirective);

                                    newDirective.Assembly = assembly.FullName;

                                    // This check keeps the list from gaining a directive it
                                    // already holds when two old directives resolve to the same
                                    // assembly.
                                    if (!this.webPageFile.RegisterDirectives.Contains(newDirective))
                                    {
                                        this.webPageFile.RegisterDirectives.Add(newDirective);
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
