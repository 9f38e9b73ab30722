/*
 * Collects the paths of the dll files in a root directory and in the given subdirectories of it,
 * keeping one path per file name.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;
    using System.IO;

    internal class Helper
    {
        public static IEnumerable<string> GetAssemblyNamesFromDirectory(string rootDirectory, IEnumerable<string> subdirectories)
        {
            List<string> directories = new List<string>();
            if (subdirectories != null)
            {
                string path;
                foreach (string subdirectory in subdirectories)
                {
                    // Path.Combine returns the subdirectory itself when that subdirectory is an
                    // absolute path.
                    path = Path.Combine(rootDirectory, subdirectory);
                    directories.Add(path);
                }
            }
            // The root is added last, so it is searched after every subdirectory.
            directories.Add(rootDirectory);

            var assemblies = new Dictionary<string, string>();
            string[] dllPaths;
            string dllName;
            foreach (string directory in directories)
            {
                // Directories that do not exist are skipped. GetFiles searches only the top level
                // of each directory.
                if (Directory.Exists(directory))
                {
                    dllPaths = Directory.GetFiles(directory, "*.dll");
                    foreach (string dllPath in dllPaths)
                    {
                        dllName = Path.GetFileName(dllPath);
                        // The first path found for a file name wins, so a dll in a subdirectory
                        // hides one with the same name in the root. Keys use the dictionary's
                        // default comparer, which is case-sensitive, so names differing only in
                        // case are both kept.
                        if (!assemblies.ContainsKey(dllName))
                        {
                            assemblies.Add(dllName, dllPath);
                        }
                    }
                }
            }

            return assemblies.Values;
        }
    }
}
