/*
 * Builds the getting-started tiles from every imported content provider and caches their HTML on
 * disk. After MEF sets ContentProviders, it calls OnImportsSatisfied. That method copies image
 * resources into the cache folder on the calling thread, then starts a BackgroundWorker. DoWork
 * turns each provider's XML into a TileBrowser, writes its full and trimmed HTML files, and
 * collects the tiles. The completion handler then publishes the tiles as TileBrowsers, or adds a
 * single error tile if the worker threw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class GettingStartedViewModel : ViewModelBase<IGettingStartedView>, IPartImportsSatisfiedNotification
    {
        #region Constructor(s)

        [ImportingConstructor]
        public GettingStartedViewModel(IGettingStartedView view) : base(view) { }
        #endregion Constructor(s)

        #region Nested Class(es)

        #endregion Nested Class(es)

        #region Event Handler(s)

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the chain of inner exceptions is followed to its end, so the tile shows
            // the root cause; for example, an exception wrapping an IOException yields a tile
            // built from the IOException.
            if (e.Error != null)
            {
                Exception innerMost = e.Error;
                while (innerMost.InnerException != null)
                {
                    innerMost = innerMost.InnerException;
                }

                TileBrowser errorTileBrowser = TileBrowser.FromException(innerMost);
                // The error tile is added to the current collection, which the getter creates
                // empty if none was set, rather than replacing that collection.
                this.TileBrowsers.Add(errorTileBrowser);
            }
            else
            {
                // using the crossthreaded observablecollection converter so that listOfBrowsers is created on UI thread
                this.TileBrowsers = new ObservableCollectionCrossThreaded<TileBrowser>(this.listOfBrowsers);
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // OrderBy is deferred, so sorting happens when the foreach below enumerates, inside
            // the try; providers with equal Order keep their relative order from ContentProviders.
            var providers = this.ContentProviders.OrderBy(x => x.Order);
            try
            {
                // Replaced on each run. If one provider throws, the rest are skipped and the error
                // reaches worker_RunWorkerCompleted, which shows the error tile.
                this.listOfBrowsers = new List<TileBrowser>();
                foreach (var provider in providers)
                {
                    if (provider.Content.DocumentElement != null)
                    {
                        var rssContents = provider.Content.DocumentElement.InnerXml;

                        rssContents = RssUtils.Instance.RemoveObjectAndIFrameTags(rssContents);

                        string providerUniqueName = provider.ProviderUniqueName;

                        TileBrowser tileBrowser = TileBrowser.FromXml(rssContents, providerUniqueName);

                        //put each new TileBrowser to cache location to replace the html file from the previous run
                        this.OverwriteRssHtml(tileBrowser.HtmlPath, tileBrowser.HtmlContent);
                        this.OverwriteRssHtml(tileBrowser.TrimmedHtmlPath, tileBrowser.TrimmedHtmlContent);
                        listOfBrowsers.Add(tileBrowser);

                    } // the Document Element is empty so it will not be shown
                }

            }
            catch (Exception ex)
            {
                // This runs on the worker thread; after the message box the exception goes on to
                // RunWorkerCompleted.
                MessageBox.Show(ex.Message);
                throw;
            }

        }

        #endregion Event Handler(s)

        #region Member(s)

        private IList<IGettingStartedContentProvider> contentProviders;
        private ObservableCollection<TileBrowser> tileBrowsers;
        /// <summary>
        /// Filled on the worker thread and read only by worker_RunWorkerCompleted after DoWork
        /// ends; on a failed run the completion handler adds the error tile instead of publishing
        /// this list.
        /// </summary>
        private List<TileBrowser> listOfBrowsers;
        #endregion Member(s)
        
        #region Propert(y|ies)

        /// <summary>
        /// Gets the content providers.
        /// </summary>
        /// <value>The content providers.</value>
        [ImportMany(typeof(IGettingStartedContentProvider))]
        public IList<IGettingStartedContentProvider> ContentProviders
        {
            get
            {
                // Created on first read, so the property never returns null, even when no
                // providers are exported; it has no setter, so the list instance stays the same.
                if (this.contentProviders == null)
                {
                    this.contentProviders = new List<IGettingStartedContentProvider>();
                }
                return this.contentProviders;
            }
        }

        public ObservableCollection<TileBrowser> TileBrowsers
        {
            get
            {
                if (this.tileBrowsers == null)
                {
                    this.tileBrowsers = new ObservableCollectionCrossThreaded<TileBrowser>();
                }
                return this.tileBrowsers;
            }
            set
            {
                // Change notification fires only when a different collection instance is assigned;
                // items added to the existing instance are announced by the collection's own
                // CollectionChanged event.
                if (this.tileBrowsers != value)
                {
                    this.tileBrowsers = value;
                    OnPropertyChanged("TileBrowsers");
                }
            }
        }
        #endregion Propert(y|ies)

        #region Method(s)

        public void OnImportsSatisfied()
        {
            // Runs synchronously on the composing thread and finishes before the worker is
            // started.
            CopyImageResources();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += this.worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void CopyImageResources()
        {
            if (!Directory.Exists(CacheSettings.HtmlTemp))
            {
                Directory.CreateDirectory(CacheSettings.HtmlTemp);
            }

            var iconSource = Path.Combine(CacheSettings.ExecutingDirectory, @"Resources\Images");

            if (Directory.Exists(iconSource))
            {
                var iconFiles = Directory.GetFiles(iconSource);

                foreach (var iconFile in iconFiles)
                {
                    if (File.Exists(iconFile))
                    {
                        var fileInfo = new FileInfo(iconFile);
                        var destinationPath = Path.Combine(CacheSettings.HtmlTemp, fileInfo.Name);

                        try
                        {
                            // Existing files are overwritten. An IOException on one file is
                            // reported in a message box and the loop moves on to the next file,
                            // while exceptions of other types leave this method.
                            File.Copy(iconFile, destinationPath, true);
                        }
                        catch (IOException ex)
                        {
                            var innerMost = ex.GetInnerMostException();
                            MessageBox.Show(innerMost.Message);
                        }
                    }
                }
            }
        }

        private void OverwriteRssHtml(string path, string html)
        {
            StreamWriter sw = null;
            try
            {
                string dir = Path.GetDirectoryName(path);
                // Creating the folder first lets the writer open a file in a cache subfolder that
                // does not exist yet.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // This StreamWriter constructor truncates an existing file, so each run fully
                // replaces the previous HTML.
                sw = new StreamWriter(path);
                sw.Write(html);
            }
            catch (Exception ex)
            {
                // Write errors are reported and swallowed, so DoWork goes on with the remaining
                // providers; this runs on the worker thread.
                MessageBox.Show(ex.Message, "Error writing file", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        #endregion Method(s)
    }
}
