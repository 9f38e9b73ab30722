/*
 * Maps a requirement name to the minimum SQL Server version it implies, using a fixed table built
 * once in the static constructor. Any name not in the table maps to SQL Server 2005.
 */
using System;
using System.Collections.Generic;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.Browser.Utils
{
    public class RequirementToDbVersionMapper
    {
        /// <summary>
        /// Shared read-only table with three entries, filled once before first use.
        /// </summary>
        private static readonly IDictionary<string, Version> serverNameVersionMap;

        static RequirementToDbVersionMapper()
        {
            serverNameVersionMap = new Dictionary<string, Version>();
            serverNameVersionMap.Add(Requirement.RequirementCheckMSSQL, SqlServerVersions.MsSql2005);
            serverNameVersionMap.Add(Requirement.RequirementCheckMSSQL2008, SqlServerVersions.MsSql2008);
            serverNameVersionMap.Add(Requirement.RequirementCheckMSSQL2012, SqlServerVersions.MsSql2012);
        }

        public static Version GetVersionByDatabaseName(string databaseName)
        {
            Version serverVersion;
            // An unknown name, for example an empty string, falls back to MsSql2005. A null name
            // makes the Dictionary lookup throw ArgumentNullException.
            if (!serverNameVersionMap.TryGetValue(databaseName, out serverVersion))
            {
                serverVersion = SqlServerVersions.MsSql2005;
            }

            return serverVersion;
        }
    }
}
