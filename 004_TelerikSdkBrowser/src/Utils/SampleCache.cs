namespace Telerik.Sdk.Browser.Utils
{
    #region Namespaces.

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using Telerik.Sdk.Browser.Models;
    using Telerik.Sdk.Browser.Properties;
    using Telerik.Sdk.Browser.Utils.Interfaces;

    #endregion

    /// <summary>
    /// This class is responsible for the sample caching operations.
    /// </summary>
    public class SampleCache
    {
        #region Fields

        private readonly IDependenciesManager dependenciesManager;

        #endregion

        #region Constructors.

        internal SampleCache()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SampleCache class.
        /// </summary>
        /// <param name="sample">The sample.</param>
        public SampleCache(Sample sample)
            : this(sample, new DependenciesManager())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SampleCache"/> class.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <param name="dependenciesManager">The dependencies manager.</param>
        public SampleCache(Sample sample, IDependenciesManager dependenciesManager)
        {
            this.Sample = sample;
            this.dependenciesManager = dependenciesManager;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Gets sample assigned.
        /// </summary>
        public Sample Sample { get; internal set; }

        #endregion

        #region Sample cache methods.

        /// <summary>
        /// Makes sure the sample exists in the cache or creates it if it doesn't exist.
        /// </summary>
        public void EnsureExists()
        {
            if (!this.Exists())
            {
                this.ResetSample();
            }
        }

        /// <summary>
        /// Checks if sample exists in the cache.
        /// </summary>
        /// <returns>true if sample is cached active; false otherwise</returns>
        public bool Exists()
        {
            string cachedFolderPath = GetSampleCachedFolderPath();
            return FileSystem.Instance.DirectoryExists(cachedFolderPath);
        }

        /// <summary>
        /// Gets the repository and cache locations for the specified sample.
        /// </summary>
        /// <returns>The respective repository and cache lications.</returns>
        private string[] GetCacheDirectories()
        {
            string sampleFolderRelativePath = Sample.Folder;

            string baseLocation = Path.Combine(CacheSettings.ExecutingDirectory, sampleFolderRelativePath);

            // The hash is case-insensitive and taken over the full relative path before trimming,
            // so same-named leaf folders in different parents get different cache folders. For
            // example, A\Demo and B\Demo become Demo_ followed by their hex hashes.
            int sampleFolderRelativePathHash = StringComparer.Create(CultureInfo.InvariantCulture, true).GetHashCode(sampleFolderRelativePath);
            // Trailing backslashes are removed so the leaf name is never empty.
            sampleFolderRelativePath = sampleFolderRelativePath.TrimEnd(new char[] { '\\' });
            int lastIndexOfBackSlash = sampleFolderRelativePath.LastIndexOf('\\');
            if (lastIndexOfBackSlash >= 0)
            {
                sampleFolderRelativePath = sampleFolderRelativePath.Substring(lastIndexOfBackSlash).Trim(new char[] { '\\' });
            }

            // String hash codes are not guaranteed stable across .NET runtimes or platforms, so
            // the folder name could differ between them.
            string cacheLocation = Path.Combine(CacheSettings.CacheFolder, sampleFolderRelativePath + "_" + sampleFolderRelativePathHash.ToString("X", CultureInfo.InvariantCulture));

            return new string[] { baseLocation, cacheLocation };
        }

        /// <summary>
        /// Gets the full path of a file related to the sample cache folder. 
        /// Example: GetFullPath(Sample.SampleSolution) will return the full solution path for the current sample.
        /// </summary>
        /// <param name="path1">The first part of relative path (e.g. Sample.SampleSolution)</param>
        /// <param name="path2">The second part of relative path.</param>
        /// <returns>The path to the file in sample cache).</returns>
        public string GetFullPath(string path1, string path2)
        {
            string cachePath = this.GetSampleCachedFolderPath();
            return Path.Combine(cachePath, Path.Combine(path1, path2));
        }

        /// <summary>
        /// Gets the solution full path for the specified sample.
        /// </summary>
        /// <returns>The sample solution path.</returns>
        public string GetSolutionFullPath()
        {
            return this.GetFullPath(Sample.SampleSolution, string.Empty);
        }

        /// <summary>
        /// Gets the tests solution full path for the specified sample.
        /// </summary>
        /// <returns>The unit test solution path.</returns>
        public string GetTestsSolutionFullPath()
        {
            return this.GetFullPath(Sample.UnitTestStartup, string.Empty);
        }

        /// <summary>
        /// Gets the sample cached folder.
        /// </summary>
        /// <returns>The sample cached folder.</returns>
        public string GetSampleCachedFolder()
        {
            this.EnsureExists();
            return GetSampleCachedFolderPath();
        }

        /// <summary>
        /// Gets the sample cached folder path.
        /// </summary>
        /// <returns>The sample cached folder.</returns>
        internal string GetSampleCachedFolderPath()
        {
            return this.GetCacheDirectories()[1];
        }

        /// <summary>
        /// Resets the sample to its original state.
        /// </summary>
        public void ResetSample()
        {
            string[] cacheDirectories = this.GetCacheDirectories();
            string baseLocation = cacheDirectories[0];
            string cacheLocation = cacheDirectories[1];

            // The check is by window-title prefix, so it matches any devenv window whose title
            // starts with the cache folder name.
            bool isSampleOpenInVisualStudio = this.IsSampleOpenInVisualStudio(cacheLocation);
            if (isSampleOpenInVisualStudio)
            {
                string message = string.Format("{0}{1}{2}", "This sample is currently open.", Environment.NewLine, "Please close the respective Visual Studio first.");
                MessageBox.Show(message, "Sample cannot be reset.", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            DirectoryUtils directoryUtils = new DirectoryUtils();
            bool directoryDeleted = directoryUtils.DeleteDirectory(cacheLocation);
                 
            // When the delete fails, nothing is copied, so an existing cache stays as it was.
            if (directoryDeleted)
            {
                // A short pause after deleting, before the copy is recreated at the same path.
                Thread.Sleep(750);

                FileSystem.Instance.DirectoryCopy(baseLocation, cacheLocation);

                this.dependenciesManager.EnsureDependencies();

                List<string> projectPaths = new List<string>();

                if (this.Sample.WebProjectsToRun != null)
                {
                    projectPaths.AddRange(Sample.WebProjectsToRun);
                }

                if (this.Sample.ProjectsToRun != null)
                {
                    projectPaths.AddRange(Sample.ProjectsToRun);
                }

                // Each web project and each project to run gets the dependency assemblies in every
                // output path its project file declares.
                foreach (string projectPath in projectPaths)
                {
                    string webProjectPath = System.IO.Path.Combine(cacheLocation, projectPath);
                    this.CopyNeededAssemblies(webProjectPath);
                }
            }
        }

        /// <summary>
        /// Checks if the sample lying in the given path is currently open in Visual Studio.
        /// </summary>
        /// <param name="samplePath">The path of the sample to evaluate.</param>
        /// <returns>true if the sample is open in IDE; false otherwise</returns>
        internal bool IsSampleOpenInVisualStudio(string samplePath)
        {
            var directoryName = Path.GetFileName(samplePath);
            var runningVS = Process.GetProcessesByName("devenv");

            var processForSample = runningVS.FirstOrDefault(prc => prc.MainWindowTitle.StartsWith(directoryName));
            foreach (var process in runningVS)
            {
                process.Dispose();
            }

            return processForSample != null;
        }

        /// <summary>
        /// Copy needed assemblies into the project output path.
        /// </summary>
        /// <param name="webProjectPath">The path to the project.</param>
        internal void CopyNeededAssemblies(string webProjectPath)
        {
            List<string> outputPaths = CacheSettings.GetOutputPaths(webProjectPath);
            this.CopyNeededAssemblies(outputPaths);
        }

        /// <summary>
        /// Copies the specified shared project into the sample cache folder.
        /// </summary>
        /// <param name="projectPath">Relative path of project.</param>
        internal void CopySharedProject(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath))
            {
                // An empty string also throws ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException("projectPath");
            }

            string sourceProjectFullPath = Path.Combine(CacheSettings.SharedProjectsFolder, projectPath);
            string targetProjectFullPath = Path.Combine(this.GetSampleCachedFolderPath(), projectPath);

            // An existing target is never overwritten, so a shared project is copied only once per
            // cache.
            if (!FileSystem.Instance.DirectoryExists(targetProjectFullPath))
            {
                FileSystem.Instance.DirectoryCopy(sourceProjectFullPath, targetProjectFullPath);
            }
        }

        internal void CopyNeededAssemblies(List<string> outputPaths)
        {
            List<string> neededAssemblies = GetNeededAssemblies();

            foreach (string outputPath in outputPaths)
            {
                if (!FileSystem.Instance.DirectoryExists(outputPath))
                {
                    FileSystem.Instance.CreateDirectory(outputPath);
                }

                foreach (string assembly in neededAssemblies)
                {
                    string sourcePath = Path.Combine(CacheSettings.GetDependenciesFolder(Settings.Default), assembly);
                    string destPath = Path.Combine(outputPath, assembly);

                    try
                    {
                        // Existing files are overwritten. Copy failures, for example a missing
                        // source or a locked target, are ignored per assembly.
                        FileSystem.Instance.FileCopy(sourcePath, destPath, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private List<string> GetNeededAssemblies()
        {
            // The sample's own reference list replaces the default OpenAccess set entirely; the
            // two are not merged. Throws if WebSiteReferences is null.
            if (Sample.WebSiteReferences.Count > 0)
            {
                return Sample.WebSiteReferences;
            }

            return new List<string>()
            {
                "Telerik.OpenAccess.dll", 
                "Telerik.OpenAccess.35.Extensions.dll", 
                "Telerik.OpenAccess.Runtime.dll", 
                "Telerik.OpenAccess.Adonet2.dll", 
                "Telerik.OpenAccess.Web.dll", 
                "Telerik.OpenAccess.Web.40.dll", 
                "Telerik.OpenAccess.Config.dll"
            };
        }

        private string GetCacheFolderForSample()
        {
            return GetCacheDirectories()[1];
        }
        #endregion

        #region UpdateMarkers

        /// <summary>
        /// Determines whether this sample has been updated to the current version.
        /// </summary>
        /// <returns>
        /// true if this sample is updated; otherwise, false.
        /// </returns>
        public bool IsUpdated()
        {
            string markerName = this.GetMarkerName(this.Sample);

            return FileSystem.Instance.FileExists(markerName);
        }

        /// <summary>
        /// Marks this sample as updated.
        /// </summary>
        public void MarkAsUpdated()
        {
            string markerName = this.GetMarkerName(this.Sample);

            bool markerIsNotCreated = !FileSystem.Instance.FileExists(markerName);
            if (markerIsNotCreated)
            {
                string markerFolder = FileSystem.Instance.GetParentDirectory(markerName);
                if (!FileSystem.Instance.DirectoryExists(markerFolder))
                {
                    FileSystem.Instance.CreateDirectory(markerFolder);
                }

                FileSystem.Instance.FileCreate(markerName);
            }
        }

        private string GetMarkerName(Sample sample)
        {
            string cacheFolder = this.GetCacheFolderForSample();

            string primarySampleSolution = Path.Combine(cacheFolder, sample.SampleSolution);

            FileInfo fileInfo = new FileInfo(primarySampleSolution);
            // Replace strips every occurrence of the extension text, not only the suffix. For
            // example, "Demo.sln" becomes "Demo.updated".
            string solutionFileName = fileInfo.Name.Replace(fileInfo.Extension, "");
            string markerFileName = solutionFileName + ".updated";

            // The marker is a file beside the solution in the cache root, so resetting the sample
            // deletes it and the sample reads as not updated.
            return Path.Combine(cacheFolder, markerFileName);
        }

        #endregion
    }
}
