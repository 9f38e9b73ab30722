using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// An ObservableCollection whose change notices are raised on the UI thread, so it may be
    /// changed from a worker thread while the view is bound to it.
    /// </summary>
    public class ObservableCollectionCrossThreaded<T> : ObservableCollection<T>
    {
        private readonly Dispatcher dispatcher;

        public ObservableCollectionCrossThreaded()
        {
            this.dispatcher = GetUiDispatcher();
        }

        public ObservableCollectionCrossThreaded(IEnumerable<T> collection)
            : base(collection)
        {
            this.dispatcher = GetUiDispatcher();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.dispatcher.CheckAccess())
            {
                base.OnCollectionChanged(e);
            }
            else
            {
                this.dispatcher.Invoke(new Action(() => base.OnCollectionChanged(e)));
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.dispatcher.CheckAccess())
            {
                base.OnPropertyChanged(e);
            }
            else
            {
                this.dispatcher.Invoke(new Action(() => base.OnPropertyChanged(e)));
            }
        }

        private static Dispatcher GetUiDispatcher()
        {
            // Without an application (a collection made before it starts) the creating thread's
            // dispatcher is used.
            return Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
        }
    }
}
