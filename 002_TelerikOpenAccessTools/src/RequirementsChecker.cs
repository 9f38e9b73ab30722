/*
 * Detects installed developer tools and runtimes by reading keys under HKEY_LOCAL_MACHINE and, for
 * Visual Studio and MSBuild, by checking that the executable exists on disk. Every public static
 * property recomputes its answer on each read. Nothing is cached, and no state is shared between
 * calls. The path properties return a full executable path built from a registry install folder,
 * or null when no folder value is found. The matching "Installed" properties also require that
 * file to exist. The .NET checks rebuild a list of installed versions from the NDP key on each
 * call, while the other checks look for specific keys, subkeys or a Version value, usually in both
 * the native and the Wow6432Node registry views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// Provides methods for checking if all dependencies are installed.
    /// </summary>
    public class RequirementsChecker
    {
        /// <summary>
        /// Determines if Visual Studio 11 is installed.
        /// </summary>
        public static bool IsVisualStudio11Installed
        {
            get
            {
                // The path is either a full devenv.exe path or null, so a missing registry entry
                // and a registry entry pointing at a deleted folder both give false.
                string path = GetVisualStudioFolder(11);
                return !string.IsNullOrEmpty(path) && File.Exists(path);
            }
        }

        /// <summary>
        /// Returns the path where Visual Studio 2012 is installed.
        /// </summary>
        public static string VisualStudio11Path
        {
            get
            {
                // This only reports what the registry says: the returned file may not exist,
                // unlike the check made by IsVisualStudio11Installed.
                return GetVisualStudioFolder(11);
            }
        }

        /// <summary>
        /// Determines if Visual Studio 2010 is installed.
        /// </summary>
        public static bool IsVisualStudio2010Installed
        {
            get
            {
                // Same pattern as the version 11 check, with 10 as the major version.
                string path = GetVisualStudioFolder(10);
                return !string.IsNullOrEmpty(path) && File.Exists(path);
            }
        }

        /// <summary>
        /// Returns the path where Visual Studio 2010 is installed.
        /// </summary>
        public static string VisualStudio2010Path
        {
            get
            {
                return GetVisualStudioFolder(10);
            }
        }

        /// <summary>
        /// Determines if Visual Studio 2008 is installed.
        /// </summary>
        public static bool IsVisualStudio2008Installed
        {
            get
            {
                // Same pattern, with 9 as the major version.
                string path = GetVisualStudioFolder(9);
                return !string.IsNullOrEmpty(path) && File.Exists(path);
            }
        }

        /// <summary>
        /// Returns the path where Visual Studio 2008 is installed.
        /// </summary>
        public static string VisualStudio2008Path
        {
            get
            {
                return GetVisualStudioFolder(9);
            }
        }

        /// <summary>
        /// Determines where Visual Studio is installed.
        /// </summary>
        /// <param name="majorVersion">The major version of the VS, such as 9 for Visual Studio 2008, 10 for Visual Studio 2010, etc.</param>
        private static string GetVisualStudioFolder(int majorVersion)
        {
            string vsExePath = null;

            // For majorVersion 10 this gives "Software\Microsoft\VisualStudio\10.0"; the minor
            // part is always 0. InvariantCulture keeps the number formatting independent of the
            // user's locale.
            string key = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}.{2}", "Software\\Microsoft\\VisualStudio", majorVersion, 0);

            // The key is opened read-only, and the using block releases the handle even if
            // GetValue throws; a missing key yields a null rk rather than an exception.
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (rk != null)
                {
                    // The "as string" cast turns a value of any non-string registry type into
                    // null, so such a value is treated like a missing one.
                    vsExePath = rk.GetValue("InstallDir") as string;
                }
            }

            // The fallback is tried only when the first lookup produced null. An empty string
            // found in the native view skips this step and is turned into null by the check below.
            if (vsExePath == null)
            {
                key = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}.{2}", "Software\\Wow6432Node\\Microsoft\\VisualStudio", majorVersion, 0);

                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false))
                {
                    if (rk != null)
                    {
                        vsExePath = rk.GetValue("InstallDir") as string;
                    }
                }
            }

            // Null or empty means not found. Returning null here keeps Path.Combine from producing
            // a bare "devenv.exe" relative path.
            if (string.IsNullOrEmpty(vsExePath))
            {
                return null;
            }

            //C:\Program Files\Microsoft Visual Studio 10.0\Common7\IDE\ 
            return Path.Combine(vsExePath, "devenv.exe");
        }

        /// <summary>
        /// Determines if MSBuild 4.0 is installed.
        /// </summary>
        public static bool IsMSBuild40Installed
        {
            get
            {
                // GetMSbuildPath(4, 0) reads the ToolsVersions\4.0 key and returns its MSBuild.exe
                // path or null; the file must also exist on disk.
                string path = GetMSbuildPath(4, 0);
                return !string.IsNullOrEmpty(path) && File.Exists(path);
            }
        }

        /// <summary>
        /// Returns the path where MSBuild 4.0 is installed.
        /// </summary>
        public static string MSBuild40Path
        {
            get
            {
                return GetMSbuildPath(4, 0);
            }
        }

        /// <summary>
        /// Returns the path where MSBuild 3.5 is installed.
        /// </summary>
        public static string MSBuild35Path
        {
            get
            {
                return GetMSbuildPath(3, 5);
            }
        }

        /// <summary>
        /// Determines if MSBuild 3.5 is installed.
        /// </summary>
        public static bool IsMSBuild35Installed
        {
            get
            {
                // Same check with tools version 3.5.
                string path = GetMSbuildPath(3, 5);
                return !string.IsNullOrEmpty(path) && File.Exists(path);
            }
        }

        /// <summary>
        /// Determines where MSBuild is installed.
        /// </summary>
        /// <param name="majorVersion">The major version of the MSBuild.</param>
        /// <param name="minorVersion">The minor version of the MSBuild.</param>
        private static string GetMSbuildPath(int majorVersion, int minorVersion)
        {
            string msbuildPath = null;

            // Unlike the Visual Studio lookup, the Wow6432Node view is tried first and the native
            // view second; for (3, 5) the key ends in "ToolsVersions\3.5".
            string key = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}.{2}", "Software\\Wow6432Node\\Microsoft\\MSBuild\\ToolsVersions", majorVersion, minorVersion);

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (rk != null)
                {
                    msbuildPath = rk.GetValue("MSBuildToolsPath") as string;
                }
            }

            // As in the Visual Studio lookup, only a null result triggers the second view; an
            // empty value falls through to the null return below.
            if (msbuildPath == null)
            {
                key = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}.{2}", "Software\\Microsoft\\MSBuild\\ToolsVersions", majorVersion, minorVersion);

                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false))
                {
                    if (rk != null)
                    {
                        msbuildPath = rk.GetValue("MSBuildToolsPath") as string;
                    }
                }
            }

            if (string.IsNullOrEmpty(msbuildPath))
            {
                return null;
            }

            //C:\Windows\Microsoft.NET\Framework64\v4.0.30319\
            return Path.Combine(msbuildPath, "MSBuild.exe");
        }

        /// <summary>
        /// Determines if .NET 4.5.0 is installed.
        /// </summary>
        public static bool IsDotNet45Installed
        {
            get
            {
                //verify version
                var versions = GetInstalledDotNetVersions();
                //Check if it is version 4.5.0
                return IsAny(versions, 4, 5);
            }
        }

        /// <summary>
        /// Determines if .NET 4.0.0 is installed.
        /// </summary>
        public static bool IsDotNet40Installed
        {
            get
            {
                //verify version
                var versions = GetInstalledDotNetVersions();
                //Check if it is version 4.0.0
                return IsAny(versions, 4, 0);
            }
        }

        /// <summary>
        /// Determines if .NET 3.5.0 is installed.
        /// </summary>
        public static bool IsDotNet35Installed
        {
            get
            {
                //verify version
                var versions = GetInstalledDotNetVersions();
                //Check if it is version 3.5.0
                return IsAny(versions, 3, 5);
            }
        }

        /// <summary>
        /// Determines if .NET 2.0.0 is installed.
        /// </summary>
        public static bool IsDotNet20Installed
        {
            get
            {
                //verify version
                var versions = GetInstalledDotNetVersions();
                //Check if it is version 2.0.0
                return IsAny(versions, 2, 0);
            }
        }

        /// <summary>
        /// Only Major and Minor are compared, so Build and Revision are ignored: 4.0.30319 matches
        /// (4, 0). An empty list gives false.
        /// </summary>
        private static bool IsAny(List<Version> versions, int major, int minor)
        {
            foreach (var version in versions)
            {
                if (version.Major == major && version.Minor == minor)
                {
                    return true;
                }
            }
            return false;
        }

        private static List<Version> GetInstalledDotNetVersions()
        {
            // Each NDP subkey is probed at three levels: the subkey itself, and its Client and
            // Full children. Duplicate versions found at more than one level are dropped by
            // GetDotNetVersion.
            List<Version> versions = new List<Version>();

            // A missing NDP key leaves the list empty, which makes every IsDotNet check false.
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP", false))
            {
                if (ndpKey != null)
                {
                    var versionNames = ndpKey.GetSubKeyNames();
                    foreach (string versionName in versionNames)
                    {
                        //found in .NET 4
                        GetDotNetVersion(ndpKey.OpenSubKey(versionName), versionName, versions);
                        //found in .NET 4.5
                        GetDotNetVersion(ndpKey.OpenSubKey(versionName).OpenSubKey("Client"), versionName, versions);
                        // Whichever of these three keys carries Install = 1 contributes a version,
                        // so a framework registered only under Full is still found.
                        GetDotNetVersion(ndpKey.OpenSubKey(versionName).OpenSubKey("Full"), versionName, versions);
                    }
                }
            }
            return versions;
        }

        /// <summary>
        /// Appends the version described by parentKey to versions when that key is marked as
        /// installed. A null parentKey is ignored, which covers subkeys that lack Client or Full
        /// children.
        /// </summary>
        private static void GetDotNetVersion(RegistryKey parentKey, string subVersionName, List<Version> versions)
        {
            if (parentKey != null)
            {
                // Convert.ToString gives an empty string for a missing value and "1" for a DWORD
                // of 1, so a key without Install is skipped.
                string installValue = Convert.ToString(parentKey.GetValue("Install"));
                if (installValue == "1")
                {
                    string version = Convert.ToString(parentKey.GetValue("Version"));
                    // When there is no Version value, the version is taken from the NDP subkey
                    // name: "v3.5" loses its leading "v" and becomes 3.5. The name of the NDP
                    // subkey is used even when parentKey is its Client or Full child.
                    if (string.IsNullOrEmpty(version))
                    {
                        if (subVersionName.StartsWith("v"))
                        {
                            version = subVersionName.Substring(1);
                        }
                        else
                        {
                            version = subVersionName;
                        }
                    }
                    Version v = new Version(version);
                    // Version equality compares every component, so 4.0.30319 and 4.0.30319.1 are
                    // both kept, while the same value found under both Client and Full is stored
                    // once.
                    if (!versions.Contains(v))
                    {
                        versions.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the Silverlight 4 tools are installed. This includes the VS 2010 Silverlight developer kit too.
        /// </summary>
        public static bool AreSilverligth4ToolsInstalled
        {
            get
            {
                return IsSilverlight4SDKInstalled();
            }
        }

        /// <summary>
        /// Tries the native view and then the Wow6432Node view. A native key that exists decides
        /// the result alone, even if its Version is not 4.
        /// </summary>
        private static bool IsSilverlight4SDKInstalled()
        {
            //x64
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v4.0", false))
            {
                if (key != null)
                {
                    return IsVersion(key, 4);
                }
            }

            //x86
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SDKs\Silverlight\v4.0", false))
            {
                if (key != null)
                {
                    return IsVersion(key, 4);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the Silverlight 5 tools are installed.
        /// </summary>
        public static bool AreSilverligth5ToolsInstalled
        {
            get
            {
                return IsSilverlight5Installed() && IsSilverlight5SDKInstalled();
            }
        }

        /// <summary>
        /// Unlike the SDK check, both views are always examined and their results are OR-ed, so a
        /// major version of 5 in either view is enough.
        /// </summary>
        private static bool IsSilverlight5Installed()
        {
            bool result = false;

            //x64
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Silverlight", false);
            if (key != null)
            {
                result |= IsVersion(key, 5);
                // These keys are not inside using blocks, so they are closed explicitly once read.
                key.Close();
            }

            //x86
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Silverlight", false);
            if (key != null)
            {
                result |= IsVersion(key, 5);
                key.Close();
            }

            return result;
        }

        /// <summary>
        /// The Wow6432Node key is opened only when the native key is absent. The SDK counts as
        /// installed only if both of the named library subkeys are present in that one key.
        /// </summary>
        private static bool IsSilverlight5SDKInstalled()
        {
            RegistryKey key = null;

            // x64
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\V5.0\AssemblyFoldersEx\", false);

            // x86
            if (key == null)
            {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SDKs\Silverlight\V5.0\AssemblyFoldersEx\", false);
            }

            if (key != null)
            {

                string[] subKeyNames = key.GetSubKeyNames();
                // The subkey name must match exactly and is case-sensitive, because string.Equals
                // is ordinal.
                bool clientLibrariesFound = ArrayContains<string>(subKeyNames, "Silverlight SDK Client Libraries");
                bool riaFound = ArrayContains<string>(subKeyNames, "Ria Services v1.0 Silverlight Libraries");
                key.Dispose();

                // When the client libraries are missing, the result is false no matter whether the
                // RIA subkey exists.
                if (clientLibrariesFound)
                {
                    return riaFound;
                }
            }
            return false;
        }

        /// <summary>
        /// This is a linear search that uses value.Equals for each element. It stops at the first
        /// match.
        /// </summary>
        private static bool ArrayContains<T>(T[] array, T value)
        {
            foreach (T item in array)
            {
                if (value.Equals(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the Version string and parses it with Version; only the major number is compared.
        /// For example, "5.1.20913.0" with version 5 gives true, and a missing or non-string value
        /// gives false.
        /// </summary>
        private static bool IsVersion(RegistryKey key, int version)
        {
            string ver = key.GetValue("Version") as string;
            if (string.IsNullOrEmpty(ver))
            {
                return false;
            }

            Version v = new Version(ver);

            return (v.Major == version);
        }

        /// <summary>
        /// Determines if the client data services 2 tools are installed.
        /// </summary>
        public static bool AreDataServices2Installed
        {
            get
            {
                // Either condition is enough: a devenv.exe for Visual Studio 2010 on disk, or a
                // .NET 4.0 entry under NDP.
                return IsVisualStudio2010Installed || IsDotNet40Installed;
            }
        }

        /// <summary>
        /// Determines if the SQL Server 2005 is installed.
        /// </summary>
        public static bool IsSqlServer2005Installed
        {
            get
            {
                //x86
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup\CurrentVersion", false))
                {
                    // Only the existence of the key counts; no value inside it is read, and only
                    // this one registry view is checked.
                    return (key != null);
                }
            }
        }

        /// <summary>
        /// Determines if the SQL Server 2008 is installed.
        /// </summary>
        public static bool IsSqlServer2008Installed
        {
            get
            {
                //x86
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\ClientSetup\CurrentVersion", false))
                {
                    return (key != null);
                }
            }
        }

        /// <summary>
        /// Determines if the SQL Server 2012 is installed.
        /// </summary>
        public static bool IsSqlServer2012Installed
        {
            get
            {
                //x86
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\Tools\ClientSetup\CurrentVersion", false))
                {
                    return (key != null);
                }
            }
        }

        /// <summary>
        /// Determines if the Silverlight 4 Toolkit is installed.
        /// </summary>
        public static bool IsSilverlightToolkit4Installed
        {
            get
            {
                RegistryKey key = null;
                // The outer key variable is reused by both using blocks, and each block disposes
                // the key it opened. An existing Wow6432Node key returns true at once.
                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\SilverlightToolkit\Tools\v4.0", false))
                {
                    if (key != null)
                    {
                        return true;
                    }
                }

                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\SilverlightToolkit\Tools\v4.0", false))
                {
                    return (key != null);
                }
            }
        }

        /// <summary>
        /// Determines if the Silverlight 5 Toolkit is installed.
        /// </summary>
        public static bool IsSilverlightToolkit5Installed
        {
            get
            {
                RegistryKey key = null;
                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SDKs\Silverlight\v5.0\AssemblyFoldersEx", false))
                {
                    // A subkey name only has to contain "SilverlightToolkit", and the match is
                    // case-sensitive; a null key from a missing path simply gives false through
                    // the helper.
                    if (CheckForSubkeyByPartOfName(key, "SilverlightToolkit")) return true;
                }

                using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v5.0\AssemblyFoldersEx", false))
                {
                    if (CheckForSubkeyByPartOfName(key, "SilverlightToolkit")) return true;
                }

                return false;
            }
        }

        private static bool CheckForSubkeyByPartOfName(RegistryKey key, string partOfName)
        {
            // A null key comes from a registry path that does not exist, so it means not found.
            if (key == null) return false;

            var subkeys = key.GetSubKeyNames();
            foreach (var subkey in subkeys)
            {
                if (subkey.Contains(partOfName)) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the ASP .NET MVC 3.0 is installed.
        /// </summary>
        public static bool IsMVC3Installed
        {
            get
            {
                // Both the runtime key and the Visual Studio 2010 key must exist in the same view.
                // Finding one in the Wow6432Node view and the other in the native view gives
                // false.
                using (RegistryKey runtime = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\ASP.NET MVC 3\Runtime", false))
                {
                    using (RegistryKey vs2010 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\ASP.NET MVC 3\Visual Studio 2010", false))
                    {
                        if (runtime != null && vs2010 != null)
                        {
                            return true;
                        }
                    }
                }

                //x86
                using (RegistryKey runtime = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3\Runtime", false))
                {
                    using (RegistryKey vs2010 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3\Visual Studio 2010", false))
                    {
                        return (runtime != null && vs2010 != null);
                    }
                }
            }
        }
    }
}
