using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.ContentProviders;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Tests
{
    /// <summary>
    /// The data shipped with the program, read by its own classes: the samples catalogue, a
    /// sample's detail page, and feeds served on this machine as Getting Started tiles and as the
    /// Community feeds page. The documents catalogue is not read here: Document and DocumentUtils
    /// hold WPF image types, which Mono cannot load.
    /// </summary>
    [TestClass]
    public class ContentTests
    {
        /// <summary>
        /// The tests write feed addresses into Settings.Default; reloading drops those unsaved
        /// values, so the next test reads the stored ones.
        /// </summary>
        [TestCleanup]
        public void ReloadSettings()
        {
            Settings.Default.Reload();
        }

        [TestMethod]
        public void SamplesCatalogueGivesTheSampleWithWhatItsJobsOpen()
        {
            // The shipped catalogue holds exactly one sample; Single throws if a second is added
            // or none is found.
            Sample sample = new SamplesContentProvider { Settings = new MainSettingsProvider() }.Samples.Single();

            Assert.AreEqual("Console Quick Start", sample.ShortName);
            CollectionAssert.AreEqual(new[] { "Getting Started" }, sample.Areas);
            Assert.AreEqual("C#", sample.Language);
            Assert.AreEqual(100, sample.Complexity);
            // The sample's folder goes through CacheSettings.GetPath; the solution, the project
            // and the asset are looked up beneath it.
            string folder = CacheSettings.GetPath(sample.Folder);
            string project = sample.ProjectsToRun.Single();
            Assert.IsTrue(File.Exists(Path.Combine(folder, sample.SampleSolution)));
            // The project's name is both its folder and its file name: Console\Console.csproj for
            // a project "Console".
            Assert.IsTrue(File.Exists(Path.Combine(folder, project, project + ".csproj")));
            Assert.IsTrue(File.Exists(Path.Combine(folder, sample.Assets.Single().FileName)));
            // Single also throws if the sample lists the SQL Server requirement twice or not at
            // all.
            Assert.AreEqual(Requirement.RequirementCheckMSSQL, sample.Requirements.Single(x => x.Name == Requirement.RequirementNameMSSQLServer).Code);
        }

        [TestMethod]
        public void SampleWithoutComplexityIsLoaded()
        {
            var document = new XmlDocument();
            // Only ShortName is given, in the sample namespace; the missing Complexity must not
            // stop the load and is left at 0.
            document.LoadXml("<SDKSample xmlns=\"http://www.telerik.com/OpenAccess/SDK\"><ShortName>Plain</ShortName></SDKSample>");

            Sample sample = SampleDeserializer.Deserialize(document);

            Assert.AreEqual("Plain", sample.ShortName);
            Assert.AreEqual(0, sample.Complexity);
        }

        [TestMethod]
        public void SamplePageShowsItsNameStateAndScreenshots()
        {
            Sample sample = new SamplesContentProvider { Settings = new MainSettingsProvider() }.Samples.Single();

            // The two calls HtmlHelper.EnsureHtmlExists makes the page with; its image copy also
            // holds a WPF message box, so it is followed through the code.
            string html = RssUtils.Instance.TransformSampleToHtml(RssUtils.Instance.OpenDocument(sample.SampleXmlPath));

            // The sample's name is followed by the image of its state.
            StringAssert.Contains(html, "<h1>Console Quick Start <img src=\"new.png\"");
            StringAssert.Contains(html, "<img class=\"screenshot\" src=\"Content/Samples/QuickStart/Screenshots/Main.png\"");
            // The page points at these files, so they must ship under the cache path or the page
            // shows broken images.
            Assert.IsTrue(File.Exists(CacheSettings.GetPath(@"Content\Samples\QuickStart\Screenshots\Main.png")));
            Assert.IsTrue(File.Exists(CacheSettings.GetPath(@"Resources\Images\new.png")));
        }

        [TestMethod]
        public void FeedBecomesATileOfTheItemsItsTitleFilterKeeps()
        {
            // The descriptions are escaped in the feed, so the tile holds them as markup: "Read
            // <b>1</b>". The iframe is removed by RemoveObjectAndIFrameTags.
            var items = Enumerable.Range(1, 4).Select(i => Item("Featured Resources " + i, "http://localhost/" + i, "Read &lt;b&gt;" + i + "&lt;/b&gt;&lt;iframe src='x'&gt;&lt;/iframe&gt;"));
            // "Other news" has no "Featured Resources" title, so the provider's filter drops it.
            using (var server = new FeedServer(new Dictionary<string, string> { { "resources.xml", Rss("Resources", items.Concat(new[] { Item("Other news", "http://localhost/0", "") })) } }))
            {
                Settings.Default["FeaturedResourcesFeed"] = server.Url + "resources.xml";
                var provider = new FeaturedResourcesContentProvider { Settings = new MainSettingsProvider() };

                // As GettingStartedViewModel makes each tile.
                string content = RssUtils.Instance.RemoveObjectAndIFrameTags(provider.Content.DocumentElement.InnerXml);
                // The tile's title comes from the content and the provider's unique name, not from
                // the feed's channel title "Resources".
                TileBrowser tile = TileBrowser.FromXml(content, provider.ProviderUniqueName);

                Assert.AreEqual("Featured Resources", tile.Title);
                StringAssert.Contains(tile.HtmlContent, "<a href=\"http://localhost/4\" onclick=\"window.external.HandleLink(this.href); return false;\">Featured Resources 4</a>");
                StringAssert.Contains(tile.HtmlContent, "Read <b>1</b>");
                Assert.IsFalse(tile.HtmlContent.Contains("Other news") || tile.HtmlContent.Contains("iframe"));
                // The trimmed content stops before the fourth item and leaves out the
                // descriptions.
                StringAssert.Contains(tile.TrimmedHtmlContent, "Featured Resources 3</a>");
                Assert.IsFalse(tile.TrimmedHtmlContent.Contains("Featured Resources 4") || tile.TrimmedHtmlContent.Contains("Read"));
            }
        }

        [TestMethod]
        public void FeedsPageMergesTheItemsOfEveryFeedThatLoads()
        {
            var feeds = new Dictionary<string, string>
            {
                { "blogs.xml", Rss("Blogs", new[] { Item("A blog post", "http://localhost/blogs/1", "") }) },
                { "forums.xml", Rss("Forums", new[] { Item("A forum thread", "http://localhost/forums/1", "") }) },
            };
            using (var server = new FeedServer(feeds))
            {
                // The feeds are one setting separated by ';'. missing.xml answers 404, and the
                // page still holds the two feeds that load.
                Settings.Default["RssFeeds"] = server.Url + "blogs.xml;" + server.Url + "missing.xml;" + server.Url + "forums.xml";

                string html = RssUtils.Instance.TransformRssToHtml(new FeedsContentProvider { Settings = new MainSettingsProvider() }.Content);

                StringAssert.Contains(html, "<a href=\"http://localhost/blogs/1\" onclick=\"window.external.HandleLink(this.href); return false;\">A blog post</a>");
                // Each item carries the title of the channel it came from as its source.
                StringAssert.Contains(html, "<span class=\"source\">Forums</span>");
                StringAssert.Contains(html, "A forum thread");
            }
        }

        /// <summary>
        /// Nothing is escaped here: titles and descriptions go in as given, so callers pass escaped
        /// markup.
        /// </summary>
        private static string Rss(string title, IEnumerable<string> items)
        {
            return "<rss version=\"2.0\"><channel><title>" + title + "</title>" + string.Concat(items) + "</channel></rss>";
        }

        private static string Item(string title, string link, string description)
        {
            return "<item><title>" + title + "</title><link>" + link + "</link><description>" + description + "</description></item>";
        }

        /// <summary>
        /// Serves feeds by file name at http://localhost on a free port; any other name is not found.
        /// </summary>
        private sealed class FeedServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public FeedServer(IDictionary<string, string> feeds)
            {
                // Port 0 lets the system pick a free port. The probe is stopped so that
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                this.Url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                // HttpListener takes a prefix only if it ends in "/".
                this.listener.Prefixes.Add(this.Url);
                this.listener.Start();
                // A background thread does not keep the test process alive after the run.
                new Thread(() => this.Serve(feeds)) { IsBackground = true }.Start();
            }

            public string Url { get; private set; }

            private void Serve(IDictionary<string, string> feeds)
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request comes. Once Dispose closes the
                        // listener it throws, and the catch ends the loop.
                        HttpListenerContext context = this.listener.GetContext();
                        string feed;
                        // "/resources.xml" is looked up as "resources.xml".
                        if (feeds.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out feed))
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes(feed);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                        else
                        {
                            // An unknown name gets a 404 with an empty body.
                            context.Response.StatusCode = 404;
                        }

                        // The response only reaches the client once it is closed.
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener is closed.
                }
            }

            public void Dispose()
            {
                // This ends the serving thread through the exception GetContext throws.
                this.listener.Close();
            }
        }
    }
}
