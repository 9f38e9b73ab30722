/*
 * Works out which TCP port a web project should run on. The project file is loaded as XML, and the
 * port is taken from IISUrl when UseIIS is true, otherwise from DevelopmentServerPort. When
 * neither yields a nonzero value, the code probes the machine for a bindable port instead. Callers
 * reach it through a lazily created shared instance typed as IPortUtils.
 */
namespace Telerik.Sdk.Browser.Utils
{
    #region Namespaces.

    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Xml;
    using System.Xml.XPath;

    #endregion

    /// <summary>
    /// This class provides functions for port allocation.
    /// </summary>
    public class PortUtils : IPortUtils
    {
        #region Fields.

        /// <summary>
        /// Backing store for Instance; it stays null until the first read or an explicit
        /// assignment.
        /// </summary>
        private static IPortUtils instance;

        #endregion

        #region Properties.

        /// <summary>
        /// Static singleton instance.
        /// </summary>
        public static IPortUtils Instance
        {
            get
            {
                // The object is created on the first read, unless a replacement has already been
                // assigned through the setter.
                if (instance == null)
                {
                    instance = new PortUtils();
                }

                return instance;
            }

            // Lets code in the same assembly swap in another IPortUtils; assigning null makes the
            // next read create a fresh PortUtils.
            internal set
            {
                instance = value;
            }
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Gets the port on which the web project lying in the given path should run at.
        /// </summary>
        /// <param name="projFileName">The project file path.</param>
        /// <returns>The port on which the web project should be run at.</returns>
        public int GetDevelopmentServerVPathAndPortFromProjectFile(string projFileName)
        {
            XPathDocument document;
            // With DTDs ignored and no resolver, loading the project file never fetches external
            // DTDs or entities.
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // The reader can be disposed here because XPathDocument reads the whole tree into
            // memory, so navigation afterwards still works.
            using (XmlReader reader = XmlReader.Create(projFileName, readerSettings))
            {
                document = new XPathDocument(reader);
            }

            XPathNavigator navigator = document.CreateNavigator();
            XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
            // Project elements sit in the MSBuild default namespace, and an unprefixed XPath step
            // matches only elements with no namespace, so every step needs this prefix.
            manager.AddNamespace("msbuild", "http://schemas.microsoft.com/developer/msbuild/2003");
            // This is null if any element along the path is missing; GetDevelopmentServerPort
            // treats that as port 0.
            XPathNavigator webProjectPropertiesNode = navigator.SelectSingleNode("/msbuild:Project/msbuild:ProjectExtensions/msbuild:VisualStudio/msbuild:FlavorProperties/msbuild:WebProjectProperties", manager);

            int port = this.GetDevelopmentServerPort(manager, webProjectPropertiesNode);

            // Zero means no usable port was found, including an explicit DevelopmentServerPort of
            // 0. For example, UseIIS False with DevelopmentServerPort 51234 returns 51234.
            if (port == 0)
            {
                return this.GetRandomAvailablePort();
            }

            return port;
        }

        private int GetDevelopmentServerPort(XmlNamespaceManager manager, XPathNavigator webProjectPropertiesNode)
        {
            int port = 0;
            if (webProjectPropertiesNode != null)
            {
                // The IIS URL takes precedence; DevelopmentServerPort is read only when the IIS
                // lookup gives 0.
                port = GetIISPort(manager, webProjectPropertiesNode);
                if (port == 0)
                {
                    XPathNavigator devServPort = webProjectPropertiesNode.SelectSingleNode("msbuild:DevelopmentServerPort", manager);
                    if (devServPort != null)
                    {
                        // ValueAsInt throws if the element text is not an integer.
                        port = devServPort.ValueAsInt;
                    }
                }
            }

            return port;
        }

        private int GetIISPort(XmlNamespaceManager manager, XPathNavigator webProjectPropertiesNode)
        {
            int port = 0;
            XPathNavigator useIIS = webProjectPropertiesNode.SelectSingleNode("msbuild:UseIIS", manager);
            try
            {
                // Convert.ToBoolean accepts only "true" or "false", so any other UseIIS text
                // throws a FormatException and ends up in the catch below.
                if (useIIS != null && useIIS.Value != null && Convert.ToBoolean(useIIS.Value.ToLower()))
                {
                    XPathNavigator iisUrl = webProjectPropertiesNode.SelectSingleNode("msbuild:IISUrl", manager);
                    if (iisUrl != null)
                    {
                        Uri uri = new Uri(iisUrl.Value, UriKind.Absolute);
                        port = uri.Port;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is printed and then rethrown with "throw;", so the caller gets the
                // original exception and stack trace.
                Console.WriteLine(e);
                throw;
            }

            return port;
        }

        /// <summary>
        /// Gets a port that is available for opening a port/tcp listener.
        /// </summary>
        /// <returns>The port that is potentially available for opening a listener.</returns>
        public int GetRandomAvailablePort()
        {
            bool isPortAvailable = false;
            // The first candidate is always 26350; random ports are tried only after binding to it
            // fails.
            int randomPort = 26350;
            TcpListener securedTcpListener = null;

            // just to ensure that if more client launch collides, they get different ports
            Random random = new Random(DateTime.Now.Millisecond);

            while (!isPortAvailable)
            {
                // The host entry is resolved again on every attempt, and the listener binds to the
                // first address in the list.
                IPHostEntry securedIPHostEntry = Dns.GetHostEntry(Environment.MachineName);

                IPAddress[] localIPAddressSecured = securedIPHostEntry.AddressList;
                try
                {
                    securedTcpListener = new TcpListener(localIPAddressSecured[0], randomPort);
                    // If Start succeeds, the port was bindable at that moment. Stop frees it at
                    // once, so another process can still take it before the caller uses it.
                    securedTcpListener.Start();
                    isPortAvailable = true;
                    securedTcpListener.Stop();
                }
                catch (Exception)
                {
                    isPortAvailable = false;
                    // Random.Next excludes its upper bound, so candidates range from 8100 to 8998.
                    // The loop has no attempt limit and ends only when a bind succeeds.
                    randomPort = random.Next(8100, 8999);
                }
            }

            return randomPort;
        }

        #endregion
    }
}
