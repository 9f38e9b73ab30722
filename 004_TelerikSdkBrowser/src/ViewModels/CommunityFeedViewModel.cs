/*
 * Fills the community feed view with HTML built from an RSS feed, off the calling thread. MEF
 * constructs it with the view, sets FeedContentProvider, then calls OnImportsSatisfied, which
 * starts a BackgroundWorker. Its DoWork reads the provider's content and converts it to HTML. Its
 * completion handler replaces that HTML with the error message if anything threw.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class CommunityFeedViewModel : WebBrowserViewModelBase<ICommunityFeedView>, IPartImportsSatisfiedNotification
    {
        #region Constructor(s)

        [ImportingConstructor]
        public CommunityFeedViewModel(ICommunityFeedView view) : base(view) { }

        #endregion Constructor(s)

        #region Nested Class(es)

        #endregion Nested Class(es)

        #region Event Handler(s)

        /// <summary>
        /// Runs on a worker thread; an exception thrown here reaches worker_RunWorkerCompleted.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reading the content inside DoWork keeps that read, whatever it costs, off the thread
            // that started the worker.
            var content = FeedContentProvider.Content;

            HtmlContent = RssUtils.Instance.TransformRssToHtml(content);
        }

        /// <summary>
        /// On error the feed view shows the exception's message in place of the feed.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                HtmlContent = e.Error.Message;
            }
        }

        #endregion Event Handler(s)

        #region Member(s)

        #endregion Member(s)
        
        #region Propert(y|ies)

        [Import(typeof(IFeedsContentProvider))]
        public IFeedsContentProvider FeedContentProvider { get; set; }

        #endregion Propert(y|ies)

        #region Method(s)

        /// <summary>
        /// MEF calls this only after all imports are set, so FeedContentProvider is already
        /// assigned when the worker reads it.
        /// </summary>
        public void OnImportsSatisfied()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }
        #endregion Method(s)
    }
}
