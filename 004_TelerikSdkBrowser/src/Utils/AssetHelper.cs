using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.DatabaseEngine;
using Telerik.Sdk.DatabaseToolUi.ViewModels;
using Telerik.Sdk.DatabaseToolUi.Views;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Sets up the databases of a sample's assets with the database dialog, once per cached copy,
    /// and drops them when the sample is reset. False means the user cancelled; the user is told
    /// why here, so callers just stop.
    /// </summary>
    public class AssetHelper : IAssetHelper
    {
        private readonly SampleCache sampleCache;

        public AssetHelper(SampleCache sampleCache)
        {
            this.sampleCache = sampleCache;
        }

        /// <summary>
        /// Each asset's database is created, attached from its .mdf file or made by its .sql
        /// script on the server the user picks; then the cached solutions are pointed at the
        /// chosen databases and the sample is marked, so this runs again only after a reset.
        /// </summary>
        public bool EnsureDatabase()
        {
            if (this.sampleCache.IsUpdated())
            {
                return true;
            }

            // The asset files are attached or run from the sample's cached copy.
            this.sampleCache.EnsureExists();

            var connections = new List<ServerCredentials>();
            foreach (Asset asset in this.sampleCache.Sample.Assets)
            {
                string assetPath = string.IsNullOrEmpty(asset.FileName) ? null : this.sampleCache.GetFullPath(asset.FileName, string.Empty);
                DatabaseAction action = DatabaseAction.SelectOrCreate;
                switch (DatabaseUtils.GetAssetType(assetPath))
                {
                    case AssetType.Mdf:
                        action = DatabaseAction.Attach;
                        break;
                    case AssetType.Sql:
                        action = DatabaseAction.ExecuteSQLScript;
                        break;
                }

                ServerCredentials credentials = this.ShowDatabaseTool(asset, action, assetPath, null);
                if (credentials == null)
                {
                    this.ShowMessage(string.Format("The sample \"{0}\" needs the database \"{1}\", so it is not opened or run without it.", this.sampleCache.Sample.ShortName, asset.Name));
                    return false;
                }

                LocalCache.Instance.AddDatabaseToLocalCache(credentials.ServerName, credentials.DatabaseName);
                connections.Add(credentials);
            }

            UpgradeHelper.Instance.ExecuteUpgrade(connections, this.sampleCache);
            this.sampleCache.MarkAsUpdated();
            return true;
        }

        /// <summary>
        /// Drops the asset databases known on this machine; a sample that was never set up has
        /// none.
        /// </summary>
        public bool ResetDatabase()
        {
            if (!this.sampleCache.IsUpdated())
            {
                return true;
            }

            foreach (Asset asset in this.sampleCache.Sample.Assets)
            {
                DatabaseInstance database = LocalCache.Instance.Databases.FirstOrDefault(x => x.DatabaseName == asset.Name);
                if (database == null)
                {
                    continue;
                }

                ServerCredentials credentials = this.ShowDatabaseTool(asset, DatabaseAction.Drop, null, database.Server.Name);
                if (credentials == null)
                {
                    this.ShowMessage(string.Format("The database \"{0}\" was not dropped, so the sample \"{1}\" is not reset.", asset.Name, this.sampleCache.Sample.ShortName));
                    return false;
                }

                LocalCache.Instance.RemoveDatabaseFromLocalCache(credentials.ServerName, credentials.DatabaseName);
            }

            return true;
        }

        /// <summary>
        /// Shows the database dialog for the asset, on local servers that meet the sample's SQL
        /// Server requirement; returns the chosen connection, or null when the user cancelled.
        /// </summary>
        private ServerCredentials ShowDatabaseTool(Asset asset, DatabaseAction action, string assetPath, string server)
        {
            var view = new DatabaseToolView();
            view.Owner = Application.Current.MainWindow;
            using (var viewModel = new DatabaseToolViewModel(view, true))
            {
                viewModel.RequiredServerVersion = this.GetRequiredServerVersion();
                viewModel.Description = string.Format("The sample \"{0}\" uses the database \"{1}\".", this.sampleCache.Sample.ShortName, asset.Name);
                viewModel.DatabaseAction = action;
                viewModel.DesiredDatabaseName = asset.Name;
                if (action == DatabaseAction.Attach)
                {
                    viewModel.AttachFile = assetPath;
                    viewModel.LogicalName = asset.Name;
                }
                else if (action == DatabaseAction.ExecuteSQLScript)
                {
                    viewModel.ExecuteFile = assetPath;
                }

                if (server != null)
                {
                    viewModel.SelectedServer = server;
                }

                viewModel.Run();
                if (view.DialogResult != true)
                {
                    return null;
                }

                // A script makes its own database, which the dialog leaves unnamed.
                ServerCredentials credentials = viewModel.Credentials;
                if (string.IsNullOrEmpty(credentials.DatabaseName))
                {
                    credentials.DatabaseName = viewModel.DatabaseName;
                }

                return credentials;
            }
        }

        private Version GetRequiredServerVersion()
        {
            Requirement requirement = this.sampleCache.Sample.Requirements.FirstOrDefault(x => x.Name == Requirement.RequirementNameMSSQLServer);
            return RequirementToDbVersionMapper.GetVersionByDatabaseName(requirement != null ? requirement.Code : Requirement.RequirementCheckMSSQL);
        }

        private void ShowMessage(string message)
        {
            MessageBox.Show(message, Settings.Default.SDKName, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
