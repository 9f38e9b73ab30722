/*
 * Builds a sample's cached solution and starts what the sample should run. BuildAndRunSample first
 * makes sure the cache exists and stops the web servers started by an earlier run, then builds. On
 * success it starts a web host for each web project and keeps the processes so the next run or
 * StopAllWebHostInstances can end them, then runs each console project. On failure it opens the
 * build output. Callers normally reach it through the lazily created Instance.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    using Telerik.Sdk.Browser.Utils;
    using Telerik.Sdk.Browser.Models;

    /// <summary>
    /// Compiles, and then runs the sample.
    /// </summary>
    public class RunSampleHelper : IRunSampleHelper
    {
        /// <summary>
        /// Web host processes started by BuildAndRunSample.
        /// </summary>
        private readonly List<Process> runningWebServers;

        private static IRunSampleHelper instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="RunSampleHelper"/> class.
        /// </summary>
        public RunSampleHelper()
        {
            this.runningWebServers = new List<Process>();
        }

        /// <summary>
        /// Gets or sets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static IRunSampleHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RunSampleHelper();
                }

                return instance;
            }
            // The internal setter lets code in the same assembly put another implementation in
            // place of the lazily created one.
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Builds and runs the sample.
        /// </summary>
        /// <param name="sampleCache">The sample cache.</param>
        public void BuildAndRunSample(SampleCache sampleCache)
        {
            sampleCache.EnsureExists();

            // Servers from the previous sample are stopped before the build, so they don't keep
            // running alongside the new one.
            this.StopAllWebHostInstances();

            string solutionPath = sampleCache.GetFullPath(sampleCache.Sample.SampleSolution, string.Empty);
            string shortName = sampleCache.Sample.ShortName;
            string sampleCachePath = sampleCache.GetSampleCachedFolderPath();
            var vsUtility = VsUtilityFactory.GetVsUtility();
            int buildResult = vsUtility.BuildSolution(solutionPath, shortName);

            // Zero means the build succeeded; any other value skips running and opens the build
            // output instead.
            if (buildResult == 0)
            {
                foreach (string webProjectName in sampleCache.Sample.WebProjectsToRun)
                {
                    string webProjectPath = Path.Combine(sampleCachePath, webProjectName);
                    // Each web project gets its port from PortHelper, based on its path, before
                    // its host is started.
                    int port = PortHelper.GetPortForWebProject(webProjectPath);
                    Process webServer = vsUtility.StartWebHost(webProjectPath, port);
                    this.runningWebServers.Add(webServer);
                }

                foreach (string consoleProjectName in sampleCache.Sample.ProjectsToRun)
                {
                    vsUtility.RunCompiledSolution(sampleCachePath, consoleProjectName);
                }
            }
            else
            {
                // On a failed build, the build output for this sample is opened so its errors can
                // be read.
                string buildOutputPath = vsUtility.GetBuildOutputFilePath(shortName);
                vsUtility.OpenFile(buildOutputPath);
            }
        }

        /// <summary>
        /// Stops all web host instances.
        /// </summary>
        public void StopAllWebHostInstances()
        {
            foreach (var runningWebServer in this.runningWebServers)
            {
                try
                {
                    try
                    {
                        // Kill failures, such as a process that has already exited, are ignored so
                        // that the loop continues to the next server, and Dispose still runs
                        // through finally.
                        runningWebServer.Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    if (runningWebServer != null)
                    {
                        runningWebServer.Dispose();
                    }
                }
            }
        }
    }
}
