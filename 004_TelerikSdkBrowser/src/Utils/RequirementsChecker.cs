namespace Telerik.Sdk.Browser.Utils
{
    #region References

    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Xml;
    using Microsoft.Win32;
    using Telerik.OpenAccess.Tools;

    #endregion

    /// <summary>
    /// This class provides methods for checking the presence of various requirements(IDE, 
    /// framework etc.) on the users machine.
    /// </summary>
    public class RequirementsChecker : IRequirementsChecker
    {
        #region Constants.

        /// <summary>
        /// The x86 and x64 pairs are passed to helpers that try the first key, then the second, so
        /// the naming here doesn't fix which hive is checked first.
        /// </summary>
        private const string IISExpress8Keyx86 = @"Software\Microsoft\IISExpress\8.0";
        private const string IISExpress8Keyx64 = @"Software\Wow6432Node\Microsoft\IISExpress\8.0";
        private const string IISExpress75Keyx86 = @"Software\Microsoft\IISExpress\7.5";
        private const string IISExpress75Keyx64 = @"Software\Wow6432Node\Microsoft\IISExpress\7.5";
        private const string Cassini90 = "9.0";
        private const string Cassini10 = "10.0";
        private const string Cassini11 = "11.0";
        private const string MVC4Keyx86 = @"SOFTWARE\Wow6432Node\Microsoft\ASP.NET MVC 4";
        private const string MVC4Keyx64 = @"SOFTWARE\Microsoft\ASP.NET MVC 4\";
        private const string MVC3Keyx86 = @"SOFTWARE\Wow6432Node\Microsoft\ASP.NET MVC 3";
        private const string MVC3Keyx64 = @"SOFTWARE\Microsoft\ASP.NET MVC 3\";
        private const string Silverlight5x86Path = @"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\V5.0\Install Path\";
        /// <summary>
        /// This key is read as the second Silverlight 5 install path, although it sits under WCF
        /// Data Services 5.0.
        /// </summary>
        private const string Silverlight5x64Path = @"SOFTWARE\Wow6432Node\Microsoft\Microsoft WCF Data Services\5.0\Install Path\";
        private const string DataService5Keyx86 = @"SOFTWARE\Microsoft\Microsoft WCF Data Services\5.0";
        private const string DataService5Keyx64 = @"SOFTWARE\Wow6432Node\Microsoft\Microsoft WCF Data Services\5.0";

        #endregion

        #region Fields.

        private static IRequirementsChecker instance;

        #endregion

        #region Properties.

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IRequirementsChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RequirementsChecker();
                }

                return instance;
            }

            internal set
            {
                instance = value;
            }
        }

        #region Telerik.OpenAccess.Tools.RequirementsChecker

        /// <summary>
        /// Gets a value indicating whether DataServices2 are installed.
        /// </summary>
        public bool AreDataServices2Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.AreDataServices2Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether SL4 tool is installed.
        /// </summary>
        public bool AreSilverligth4ToolsInstalled
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.AreSilverligth4ToolsInstalled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Silverlight 5 tools are installed.
        /// </summary>
        public bool AreSilverlight5ToolsInstalled
        {
            get
            {
                string installPath = GetRegistryInstalPathByKeys(Silverlight5x86Path, Silverlight5x64Path);
                bool areSLToolsInstalled = Telerik.OpenAccess.Tools.RequirementsChecker.AreSilverligth5ToolsInstalled;
                bool pathExists = !string.IsNullOrEmpty(installPath);

                // True only when the shared checker reports the tools and an install path is also
                // found in the registry.
                return areSLToolsInstalled && pathExists;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has found .NET 2.0 framework.
        /// </summary>
        public bool IsDotNet20Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsDotNet20Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has found .NET 3.5 framework.
        /// </summary>
        public bool IsDotNet35Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsDotNet35Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has found .NET 4 framework.
        /// </summary>
        public bool IsDotNet40Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsDotNet40Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has found .NET 4.5 framework.
        /// </summary>
        public bool IsDotNet45Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsDotNet45Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether MSBuild for .NET version 3.5 is installed.
        /// </summary>
        public bool IsMSBuild35Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsMSBuild35Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether MSBuild for .NET version 4.0 is installed.
        /// </summary>
        public bool IsMSBuild40Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsMSBuild40Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has detected Visual Studio 2008 edition installed.
        /// </summary>
        public bool IsVisualStudio2008Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsVisualStudio2008Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has detected Visual Studio 2010 edition installed.
        /// </summary>
        public bool IsVisualStudio2010Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsVisualStudio2010Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements checker has detected Visual Studio 2012 edition installed.
        /// </summary>
        public bool IsVisualStudio2012Installed
        {
            get
            {
                // VS2012 is reported through the checker's "11" property, since Visual Studio 2012
                // is version 11.
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsVisualStudio11Installed;
            }
        }

        /// <summary>
        /// Gets the absolute path to the MSBuild executable for version 3.5.
        /// </summary>
        public string MSBuild35Path
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.MSBuild35Path;
            }
        }

        /// <summary>
        /// Gets the absolute path to the MSBuild executable for version 4.0.
        /// </summary>
        public string MSBuild40Path
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.MSBuild40Path;
            }
        }

        /// <summary>
        /// Gets the installation path of Visual Studio 2008.
        /// </summary>
        public string VisualStudio2008Path
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.VisualStudio2008Path;
            }
        }

        /// <summary>
        /// Gets the installation path of Visual Studio 2010.
        /// </summary>
        public string VisualStudio2010Path
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.VisualStudio2010Path;
            }
        }

        /// <summary>
        /// Gets the installation path of Visual Studio 11 - 2012.
        /// </summary>
        public string VisualStudio11Path
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.VisualStudio11Path;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Microsoft SQL Server 2005 is installed.
        /// </summary>
        public bool IsSqlServer2005Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsSqlServer2005Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Microsoft SQL Server 2008 is installed.
        /// </summary>
        public bool IsSqlServer2008Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsSqlServer2008Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Microsoft SQL Server 2012 is installed.
        /// </summary>
        public bool IsSqlServer2012Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsSqlServer2012Installed;
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether DataServices require for SL5 are installed.
        /// </summary>
        public bool AreDataServices5Installed
        {
            get
            {
                return CheckKeysExist(DataService5Keyx86, DataService5Keyx64);
            }
        }

        /// <summary>
        /// Gets the path to the development server version 11.0.
        /// </summary>
        public string Cassini11Path
        {
            get
            {
                return GetCassiniPath(Cassini11);
            }
        }
        
        /// <summary>
        /// Gets the path to the development server version 10.0.
        /// </summary>
        public string Cassini10Path
        {
            get
            {
                return GetCassiniPath(Cassini10);
            }
        }

        /// <summary>
        /// Gets the path to the development server version 9.0.
        /// </summary>
        public string Cassini09Path
        {
            get
            {
                return GetCassiniPath(Cassini90);
            }
        }

        /// <summary>
        /// Gets the path to Cassini.
        /// </summary>
        /// <param name="version">The version for which to get the Cassini path.</param>
        /// <returns>The path to Cassini.</returns>
        public string GetCassiniPath(string version)
        {
            string programsFolder = GetCommonProgramsFolder();
            string cassini = string.Empty;
        
            // Version 9.0 ships only webdev.webserver.exe. Other versions try
            // webdev.webserver40.exe, then webdev.webserver20.exe.
            if (version == Cassini90)
            {
                cassini = Path.Combine(programsFolder, @"microsoft shared\DevServer\" + version + @"\webdev.webserver.exe");
            }
            else
            {
                cassini = Path.Combine(programsFolder, @"microsoft shared\DevServer\" + version + @"\webdev.webserver40.exe");
                if (!File.Exists(cassini))
                {
                    cassini = Path.Combine(programsFolder, @"microsoft shared\DevServer\" + version + @"\webdev.webserver20.exe");
                }
            }

            string windir = RuntimeEnvironment.GetRuntimeDirectory();
            // Cuts the runtime directory just before "Framework", for example
            // C:\Windows\Microsoft.NET\Framework\v4.0.30319\ gives C:\Windows\Microsoft.NET\.
            // IndexOf returning -1 would make Substring throw.
            windir = windir.Substring(0, windir.IndexOf("Framework"));

            if (!File.Exists(cassini))
            {
                // The fallback is returned without checking that it exists, so callers get a path
                // even when no server is installed.
                cassini = Path.Combine(windir + @"Framework\" + RuntimeEnvironment.GetSystemVersion(), @"webdev.webserver.exe");
            }

            return cassini;
        }

        /// <summary>
        /// Tries the "InstallPath" value first, then "Install Path". Returns null when the key
        /// exists but neither value is a string, and an empty string when the key is missing.
        /// </summary>
        private string GetPathByKey(string key)
        {
            string path = string.Empty;
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (regKey != null)
                {
                    path = regKey.GetValue(@"InstallPath") as string;

                    if (string.IsNullOrEmpty(path))
                    {
                        path = regKey.GetValue(@"Install Path") as string;
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// The first key wins when it gives a non-empty path. Otherwise the second key's result is
        /// returned, which may be empty or null.
        /// </summary>
        private string GetRegistryInstalPathByKeys(string keyX86, string keyX64)
        {
            string path = this.GetPathByKey(keyX86);

            if (!string.IsNullOrEmpty(path))
            {
                return path;
            }

            return this.GetPathByKey(keyX64);
        }

        /// <summary>
        /// Gets the path to IISExpress.  
        /// </summary>
        public string IISExpressPath
        {
            get
            {
                string iisPath = string.Empty;

                if (IsIISExpress80Installed)
                {
                    // Here the Wow6432Node key is tried before the native one, the reverse of the
                    // order used by the installation checks.
                    iisPath = this.GetRegistryInstalPathByKeys(IISExpress8Keyx64, IISExpress8Keyx86);
                }
                else
                {
                    iisPath = this.GetRegistryInstalPathByKeys(IISExpress75Keyx64, IISExpress75Keyx86);
                }

                // Plain concatenation, so the registry path must already end with a separator for
                // the executable name to be appended correctly.
                iisPath = !string.IsNullOrEmpty(iisPath) ? iisPath + "iisexpress.exe" : string.Empty;

                return iisPath;
            }
        }

        private string GetCommonProgramsFolder()
        {
            // This variable is only defined on 64-bit Windows; elsewhere the regular Common Files
            // folder is used.
            string programsFolder = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
            if (string.IsNullOrEmpty(programsFolder))
            {
                programsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }

            return programsFolder;
        }

        /// <summary>
        /// Gets a value indicating whether Silverlight toolkit is installed. 
        /// If it's included in the Silverlight4 SDK the method will also return true.
        /// </summary>
        public bool IsSilverLightToolkit4Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsSilverlightToolkit4Installed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Silverlight 5 toolkit is installed.
        /// </summary>
        public bool IsSilverLightToolkit5Installed
        {
            get
            {
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsSilverlightToolkit5Installed;
            }
        }

        /// <summary>
        /// True if an MVC install path is registered under either the 2012 or 2010 subkey, and only
        /// for Visual Studio versions the checker reports.
        /// </summary>
        private bool IsMVCInstallationFolderExist(string mvcX86path, string mvcX64path)
        {
            string visualStudio2010Path = "Visual Studio 2010";
            string visualStudio2012Path = "Visual Studio 2012";

            string mvcPath2010 = string.Empty;
            string mvcPath2012 = string.Empty;

            if (this.IsVisualStudio2012Installed)
            {
                string correctKey = string.Format("{0}\\{1}", mvcX86path, visualStudio2012Path);
                string wrongKey = string.Format("{0}\\{1}", mvcX64path, visualStudio2012Path);
                mvcPath2012 = this.GetRegistryInstalPathByKeys(correctKey, wrongKey);
            }

            if (this.IsVisualStudio2010Installed)
            {
                string correctKey = string.Format("{0}\\{1}", mvcX86path, visualStudio2010Path);
                string wrongKey = string.Format("{0}\\{1}", mvcX64path, visualStudio2010Path);
                mvcPath2010 = this.GetRegistryInstalPathByKeys(correctKey, wrongKey);
            }

            return !string.IsNullOrEmpty(mvcPath2012) || !string.IsNullOrEmpty(mvcPath2010);
        }

        /// <summary>
        /// Gets a value indicating whether the MVC3 tools are installed.
        /// </summary>
        public bool IsMVC3Installed
        {
            get
            {
                bool tools = this.IsMVCInstallationFolderExist(MVC3Keyx86, MVC3Keyx64);

                // True only when both the shared checker and the per-Visual Studio registry path
                // agree.
                return Telerik.OpenAccess.Tools.RequirementsChecker.IsMVC3Installed && tools;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the MVC4 tools are installed.
        /// </summary>
        public bool IsMVC4Installed
        {
            get
            {
                bool tools = this.IsMVCInstallationFolderExist(MVC4Keyx86, MVC4Keyx64);
                bool isInstalled = this.CheckKeysExist(MVC4Keyx86, MVC4Keyx64);
                return isInstalled && tools;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the  IISExpress80 is installed.
        /// </summary>
        public bool IsIISExpress80Installed
        {
            get
            {
                return this.CheckKeysExist(IISExpress8Keyx86, IISExpress8Keyx64);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the  IISExpress75 is installed.
        /// </summary>
        public bool IsIISExpress75Installed
        {
            get
            {
                return this.CheckKeysExist(IISExpress75Keyx86, IISExpress75Keyx64);
            }
        }

        /// <summary>
        /// Read-only opens; true as soon as either key exists, regardless of its values.
        /// </summary>
        private bool CheckKeysExist(string keyX86, string keyx64)
        {
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyX86, false))
            {
                if (regKey != null)
                {
                    return true;
                }
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyx64, false))
            {
                if (regKey != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating if restoring of NuGet packages is allowed during samples build is allowed and envoked by visual studio.
        /// </summary>
        public bool IsNuGetPackagesRestoreAllowed
        {
            get
            {
                return this.CheckIfNuGetPackagesRestoreIsAllowed();
            }
        }

        private bool CheckIfNuGetPackagesRestoreIsAllowed()
        {
            // The per-user roaming application data folder, which holds NuGet\NuGet.Config.
            string userProfileDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string nugetConfigFile = Path.Combine(userProfileDir, "NuGet", "NuGet.Config");
            
            if (!FileSystem.Instance.FileExists(nugetConfigFile))
            {
                return false;
            }

            XmlDocument document = new XmlDocument();
            // A null resolver stops the load from fetching external resources. A malformed config
            // file still throws from Load.
            document.XmlResolver = null;
            document.Load(nugetConfigFile);
            var node = document.SelectSingleNode(@"/configuration/packageRestore/add[@key='enabled']/@value");
            // Restore counts as allowed only when packageRestore/add[@key='enabled'] has the value
            // "true" in any case; a missing entry means not allowed.
            if (node == null || !string.Equals(node.Value, "true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
