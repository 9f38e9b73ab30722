namespace Telerik.Sdk.Browser.Utils
{
    #region References

    using System;
    using System.IO;
    using System.Security.AccessControl;
    using Microsoft.Win32;

    #endregion

    /// <summary>
    /// Utility class for registry keys operations.
    /// </summary>
    public class RegistryUtils : IRegistryUtils
    {
        #region Fields.

        private static IRegistryUtils instance;

        #endregion

        #region Properties.

        /// <summary>
        /// Static singleton instance.
        /// </summary>
        public static IRegistryUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RegistryUtils();
                    // The default instance always gets a MainSettingsProvider; an instance set
                    // through the internal setter must supply its own.
                    instance.SettingsProvider = new MainSettingsProvider();
                }

                return instance;
            }

            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Gets or sets the settings provider.
        /// </summary>
        public ISettingsProvider SettingsProvider { get; set; }

        #endregion

        #region Methods.

        /// <summary>
        /// Gets root path for the installed documents of OpenAccess.
        /// </summary>
        /// <returns>The value of the documents root path registry entry named by the settings provider
        /// (LocalMachine), ending with a directory separator; an empty string if it is not found.</returns>
        public string GetDocumentsRootPath()
        {
            try
            {
                // Opened for reading only, and any registry or access error is swallowed, so
                // callers see an empty string.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(
                    this.SettingsProvider.DocumentsRootPathRegKey,
                    RegistryKeyPermissionCheck.ReadSubTree,
                    RegistryRights.ExecuteKey);

                using (regKey)
                if (regKey != null)
                {
                    object value = regKey.GetValue(this.SettingsProvider.DocumentsRootPathRegValue);

                    if (value != null)
                    {
                        string path = value.ToString();

                        if (!string.IsNullOrEmpty(path))
                        {
                            // Both slash kinds are normalized to the platform separator before the
                            // trailing-separator check.
                            path = path.Replace('/', Path.DirectorySeparatorChar);
                            path = path.Replace('\\', Path.DirectorySeparatorChar);

                            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                return path + Path.DirectorySeparatorChar;
                            }

                            return path;
                        }
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        #endregion
    }
}
