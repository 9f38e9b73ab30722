/*
 * Base for view models that are tied to one view. It makes itself the view's DataContext, receives
 * settings through a MEF import, and raises PropertyChanged for bindings.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    public class ViewModelBase<TView> : INotifyPropertyChanged where TView : IView
    {
        private readonly TView view;
        public TView View
        {
            get { return this.view; }
        }

        /// <summary>
        /// Filled only when the object goes through MEF composition; until then it is null.
        /// </summary>
        [Import]
        public ISettingsProvider Settings { get; set; }

        public ViewModelBase(TView view)
        {
            this.view = view;
            // Bindings in the view resolve against this view model as soon as it is constructed.
            this.View.DataContext = this;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe on another thread cannot null it
            // between the check and the call.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
