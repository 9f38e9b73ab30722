/*
 * Checks the assembly directives of one web page against the known product assemblies. When
 * upgrading, it replaces each matching directive with directives naming the assemblies that the
 * release mapping resolves it to. Analysis stops at the first matching directive and records its
 * version, which GetMapping later uses as the source release.
 */
using System;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using Telerik.OpenAccess.Tools.Utilities;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
    internal class AssemblyDirectivesItem : UpgradeItem
	{
		#region Private fields
		private WebPageFile webPageFile;
		#endregion

		#region Constructors
		public AssemblyDirectivesItem(UpgradeContext context, WebPageFile webPageFile)
			: base(context)
		{
			this.webPageFile = webPageFile;

			this.FileType = FileType.Content;
			this.FileName = this.webPageFile.FileName;

			this.ItemName = "Assembly Directives";
		}
		#endregion

		#region Overriden methods
		protected override bool AnalyzeInternal()
		{
			foreach (AssemblyDirective directive in this.webPageFile.AssemblyDirectives)
			{
				if (!String.IsNullOrEmpty(directive.Name))
				{
					AssemblyName assemblyName = new AssemblyName(directive.Name);
					if (this.Products.ContainsAssembly(assemblyName))
					{
						// A directive already at the target version counts only when the context
						// forces the upgrade.
						if (this.Context.ForceUpgrade || assemblyName.Version != this.Context.Version)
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
			if (null != mapping)
			{
				// Loops over a copy because the page's own collection is changed inside the loop.
				AssemblyDirectives directives = new AssemblyDirectives(this.webPageFile.AssemblyDirectives);
				foreach (AssemblyDirective directive in directives)
				{
					if (!String.IsNullOrEmpty(directive.Name))
					{
						AssemblyName assemblyName = new AssemblyName(directive.Name);
						if (this.Products.ContainsAssembly(assemblyName))
						{
							// Removed before resolving, so a directive that maps to no assemblies
							// is simply dropped.
							this.webPageFile.AssemblyDirectives.Remove(directive);

							Assemblies resolvedNames = mapping.ResolveAssembly(assemblyName);
							if (null != resolvedNames && resolvedNames.Count > 0)
							{
								foreach (AssemblyName resolvedName in resolvedNames)
								{
									// Copied from the old directive so its other settings stay;
									// only the name changes, to the resolved full name.
									AssemblyDirective resolvedDirective = new AssemblyDirective(directive);
									resolvedDirective.Name = resolvedName.FullName;
									if (!this.webPageFile.AssemblyDirectives.Contains(resolvedDirective))
									{
										this.webPageFile.AssemblyDirectives.Add(resolvedDirective);
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion
    }
}
