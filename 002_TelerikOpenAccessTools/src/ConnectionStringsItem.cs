/*
 * Replaces whole connection strings in a config file using a table of old to new values that is
 * handed in through ConnectionStringsToUpdate. AnalyzeInternal always reports work, and
 * UpgradeInternal does nothing until that table has been set. ConnectionStrings exposes the file's
 * entries to whatever code builds the table.
 */
using System;
using System.Collections.Generic;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
    internal class ConnectionStringsItem : UpgradeItem
    {
        private ConfigFile configFile;
        private Dictionary<string, string> stringsToUpdate;

        public ConnectionStringsItem(UpgradeContext context, ConfigFile configFile)
            : base(context)
        {
            this.configFile = configFile;

            FileType = FileType.Content;
            FileName = this.configFile.FileName;
            ItemName = "Connection Strings";
        }

        protected override bool AnalyzeInternal()
        {            
            return true;
        }

        protected override void UpgradeInternal()
        {
            if (stringsToUpdate == null)
            { 
                return;
            }

            string newValue;
            foreach (ConnectionString connectionString in configFile.ConnectionStrings)
            {
                // The full Content text is the lookup key; an entry whose text is not a key keeps
                // its value.
                if (!string.IsNullOrEmpty(connectionString.Content) &&                    
                    stringsToUpdate.TryGetValue(connectionString.Content, out newValue))
                {
                    // An empty replacement is skipped, as is one that equals the current text
                    // apart from letter case, so an entry is written only when it actually
                    // changes.
                    if (!string.IsNullOrEmpty(newValue) &&
                        !connectionString.Content.Equals(newValue, StringComparison.OrdinalIgnoreCase))
                    {
                        connectionString.Content = newValue;
                    }
                }
            }
        }

        internal ConnectionStrings ConnectionStrings
        {
            get 
            {
                return configFile.ConnectionStrings;
            }
        }

        internal Dictionary<string, string> ConnectionStringsToUpdate
        {
            get 
            {
                return stringsToUpdate;
            }

            set 
            {
                stringsToUpdate = value;
            }
        }
    }
}
