using System;

namespace Telerik.Sdk.DatabaseToolUi.Utils
{
    /// <summary>
    /// The lowest server version of each SQL Server release (the 90, 100 and 110 keys that the
    /// requirements checker reads); a discovered server meets a requirement when its version is
    /// not below it.
    /// </summary>
    public static class SqlServerVersions
    {
        public static readonly Version MsSql2005 = new Version(9, 0);
        public static readonly Version MsSql2008 = new Version(10, 0);
        public static readonly Version MsSql2012 = new Version(11, 0);
    }
}
