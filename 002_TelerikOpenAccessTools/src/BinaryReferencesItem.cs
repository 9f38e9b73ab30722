/*
 * Upgrades the assembly files found in a project's binary folder. Analysis scans the folder for
 * product assemblies whose version differs from the target. Upgrade swaps each one for the
 * assemblies its release mapping resolves to and then saves the folder. The BinaryFolder built
 * during analysis is kept and reused by the upgrade, so upgrading does nothing unless analysis has
 * found the folder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
	internal class BinaryReferencesItem : UpgradeItem
	{
		#region Private fields
		private IProjectItem projectItem;
		private BinaryFolder binaryFolder;
		#endregion

		#region Constructors
		public BinaryReferencesItem(UpgradeContext context, IProjectItem projectItem)
			: base(context)
		{
			this.projectItem = projectItem;

			this.FileType = FileType.BinFolder;
			this.ItemName = "Binary References";
			
			// Restore is enabled, but backup stays at the base default of false.
			this.IsForRestore = true;

            if (this.projectItem.FileCount > 0)
            {
                string filePath = this.projectItem.FilePath;
                if (!String.IsNullOrEmpty(filePath))
                {
                    // Stored as an absolute path; an item without files leaves FilePath null, and
                    // analysis then finds no directory.
                    this.FilePath = Path.GetFullPath(filePath);
                }
            }
		}
		#endregion

		#region Overriden methods
		protected override void RestoreInternal()
		{
			IBackupService backupService = (IBackupService)this.Context.GetService(typeof(IBackupService));
			if (null != backupService)
			{
				backupService.RestoreDirectory(this.FilePath);
			}
		}

		protected override bool AnalyzeInternal()
		{
			if (!Directory.Exists(this.FilePath))
			{
				return false;
			}

			this.binaryFolder = new BinaryFolder(this.FilePath);

			foreach (AssemblyName assemblyName in this.binaryFolder.AssemblyNames)
			{
				if (this.Products.ContainsAssembly(assemblyName))
				{
					if (this.Context.ForceUpgrade || assemblyName.Version != this.Context.Version)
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
			if (null != this.binaryFolder)
			{
				Mapping mapping = this.GetMapping();
				if (null != mapping)
				{
					// Iterates a snapshot keyed by full name, since the folder's own name list is
					// edited inside the loop.
					AssemblyNames assemblyNames = new AssemblyNames(this.binaryFolder.AssemblyNames);
					foreach (AssemblyName assemblyName in assemblyNames)
					{
						if (this.Products.ContainsAssembly(assemblyName))
						{
							this.binaryFolder.AssemblyNames.Remove(assemblyName);

							Assemblies resolvedNames = mapping.ResolveAssembly(assemblyName);
							if (null != resolvedNames && resolvedNames.Count > 0)
							{
								foreach (AssemblyName resolvedName in resolvedNames)
								{
									if (!this.binaryFolder.AssemblyNames.Contains(resolvedName))
									{
										this.binaryFolder.AssemblyNames.Add(resolvedName);
									}
								}
							}
						}
					}

					// Saved once after all replacements, even when no assembly matched.
					this.binaryFolder.Save();
				}
			}
		}
		#endregion
	}
}
