/*
 * Represents one configuration file of a project and groups the section-level items that may need
 * upgrading in it. Analysis writes any unsaved editor changes to disk, loads the file once, and
 * hands that same ConfigFile to each child item, adding only children that report work to do. The
 * children edit the shared object in memory, and this item's upgrade step writes it back to disk;
 * the container runs children before itself, so the save comes last. Connection strings get a
 * child only when the context asks for them, and the two connection-string accessors reach through
 * to that child.
 */
using System;
using System.IO;
using EnvDTE;
using Telerik.OpenAccess.Tools.Utilities;
using System.Collections.Generic;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
    internal class ConfigItem : UpgradeItemContainer
	{
		#region Private fields
		private IProjectItem projectItem;
		private ConfigFile configFile;
		
		private ConnectionStringsItem connectionStringsItem;
		
		#endregion

		#region Public constructors
		public ConfigItem(UpgradeContext context, IProjectItem projectItem)
			: base(context)
		{
			this.projectItem = projectItem;

			this.FileType = FileType.Config;
			this.ItemName = this.projectItem.Name;

			this.IsForRestore = true;

			if (this.projectItem.FileCount > 0)
			{
				string filePath = this.projectItem.FilePath;
				if (!String.IsNullOrEmpty(filePath))
				{
					// FilePath is the containing folder and FileName the absolute file path, which
					// restore and analysis use.
					this.FilePath = Path.GetDirectoryName(filePath);
					this.FileName = Path.GetFullPath(filePath);
				}
			}
		}
		#endregion

		#region Overriden methods
		protected override void RestoreInternal()
		{
			if (File.Exists(this.FileName))
			{
				IBackupService backupService = (IBackupService)this.Context.GetService(typeof(IBackupService));
				if (null != backupService)
				{
					backupService.RestoreFile(this.FileName);
				}
			}
		}

		protected override bool AnalyzeInternal()
		{
			if (!File.Exists(this.FileName))
			{
				return false;
			}

			// Saves pending editor changes first so the file read below includes them.
			if (!this.projectItem.Saved)
			{
				this.projectItem.Save(this.FileName);
			}

			this.configFile = this.CreateConfigFile();

			ConfigReferencesItem configReferencesItem = new ConfigReferencesItem(this.Context, this.configFile);
			if (configReferencesItem.IsForUpgrade)
			{
				// Version takes the first child version that differs from the target: for a 2.0
				// target, children at 2.0, then 1.5, then 1.8 leave 1.5.
				if (null == this.Version || this.Version == this.Context.Version)
				{
					this.Version = configReferencesItem.Version;
				}
				this.Items.Add(configReferencesItem);
			}

			HttpHandlersItem httpHandlersItem = new HttpHandlersItem(this.Context, configFile);
			if (httpHandlersItem.IsForUpgrade)
			{
				if (null == this.Version || this.Version == this.Context.Version)
				{
					this.Version = httpHandlersItem.Version;
				}
				this.Items.Add(httpHandlersItem);
			}

			ServerHandlersItem serverHandlersItem = new ServerHandlersItem(this.Context, configFile);
			if (serverHandlersItem.IsForUpgrade)
			{
				if (null == this.Version || this.Version == this.Context.Version)
				{
					this.Version = serverHandlersItem.Version;
				}
				this.Items.Add(serverHandlersItem);
			}

			ConfigSectionsItem configSectionsItem  = new ConfigSectionsItem(this.Context, configFile);
			if (configSectionsItem.IsForUpgrade)
			{
				if (null == this.Version || this.Version == this.Context.Version)
				{
					this.Version = configSectionsItem.Version;
				}
				this.Items.Add(configSectionsItem);
			}

			RenderExtensionsItem renderExtensionsItem = new RenderExtensionsItem(this.Context, configFile);
			if (renderExtensionsItem.IsForUpgrade)
			{
				if (null == this.Version || this.Version == this.Context.Version)
				{
					this.Version = renderExtensionsItem.Version;
				}
				this.Items.Add(renderExtensionsItem);
			}

			if (this.Context.UpgradeConnectionStrings)
			{
				// This child never sets Version, and its field is cleared when connection strings
				// are not upgraded, so the accessors below see no child.
				this.connectionStringsItem = new ConnectionStringsItem(this.Context, this.configFile);
				if (this.connectionStringsItem.IsForUpgrade)
				{
					this.Items.Add(this.connectionStringsItem);
				}
			}
			else
			{
				this.connectionStringsItem = null;
			}

			return (this.Items.Count > 0);
		}

		/// <summary>
		/// Overridable so a subclass can supply its own ConfigFile for the same path.
		/// </summary>
		protected virtual ConfigFile CreateConfigFile()
		{
			return new ConfigFile(this.FileName);
		}

		protected override void UpgradeInternal()
		{
			if (null != this.configFile)
			{
				this.configFile.Save();
			}
		}
        #endregion

		#region Internal methods
		internal ConnectionStrings GetConnectionStrings()
		{
			if (null != this.connectionStringsItem)
			{
				return this.connectionStringsItem.ConnectionStrings;
			}
			// Returns an empty collection rather than null when there is no connection-string
			// child; SetConnectionStrings likewise ignores the pairs in that case.
			return new ConnectionStrings();
		}

		internal void SetConnectionStrings(Dictionary<string, string> connStringPairs)
		{
			if (null != this.connectionStringsItem)
			{
				this.connectionStringsItem.ConnectionStringsToUpdate = connStringPairs;
			}
		}
        #endregion
    }
}
