/*
 * Checks the port that PortHelper.GetPortForWebProject picks for a web project folder. Each test
 * gets its own temporary folder. Where a test needs a project, it writes a Web.csproj whose
 * WebProjectProperties hold the given elements, and then compares the port returned. Cleanup
 * deletes the folder and everything in it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Tests
{
    /// <summary>
    /// The port a sample's web project is hosted on, read from the project file the test writes.
    /// </summary>
    [TestClass]
    public class PortHelperTests
    {
        private string folder;

        [TestInitialize]
        public void CreateFolder()
        {
            // The "N" format gives 32 hex digits without dashes, so repeated or parallel runs get
            // different folders.
            folder = Path.Combine(Path.GetTempPath(), "sdk-port-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
        }

        [TestCleanup]
        public void DeleteFolder()
        {
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void WebProjectRunsOnTheDevelopmentServerPortOfItsProjectFile()
        {
            WriteProject("<DevelopmentServerPort>4321</DevelopmentServerPort>");

            Assert.AreEqual(4321, PortHelper.GetPortForWebProject(folder));
        }

        [TestMethod]
        public void IisUrlWinsOverTheDevelopmentServerPort()
        {
            // When UseIIS is True, the port must come from IISUrl (5678), not from
            // DevelopmentServerPort (4321).
            WriteProject("<UseIIS>True</UseIIS><IISUrl>http://localhost:5678/Demo</IISUrl><DevelopmentServerPort>4321</DevelopmentServerPort>");

            Assert.AreEqual(5678, PortHelper.GetPortForWebProject(folder));
        }

        [TestMethod]
        public void WebSiteWithoutProjectFileGetsAFreePort()
        {
            // The folder has no project file, so the port cannot be read from one.
            int port = PortHelper.GetPortForWebProject(folder);

            // Start throws if the port is already taken, which fails the test. The listener binds
            // to the machine's first host address and is stopped at once to release the port.
            TcpListener listener = new TcpListener(Dns.GetHostEntry(Environment.MachineName).AddressList[0], port);
            listener.Start();
            listener.Stop();
        }

        private void WriteProject(string webProjectProperties)
        {
            // Wraps the given elements in the MSBuild namespace and the flavor section where the
            // helper looks for them.
            File.WriteAllText(Path.Combine(folder, "Web.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<ProjectExtensions><VisualStudio><FlavorProperties GUID=\"{349c5851-65df-11da-9384-00065b846f21}\"><WebProjectProperties>" +
                webProjectProperties + "</WebProjectProperties></FlavorProperties></VisualStudio></ProjectExtensions></Project>");
        }
    }
}
