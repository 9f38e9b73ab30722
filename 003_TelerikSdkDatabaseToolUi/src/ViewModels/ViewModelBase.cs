using System.ComponentModel;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.DatabaseToolUi.ViewModels
{
    /// <summary>
    /// Sets itself as the view's DataContext when created, so bindings in the view target this
    /// model.
    /// </summary>
    public class ViewModelBase<TView> : INotifyPropertyChanged where TView : IView
    {
        private readonly TView view;
        public TView View
        {
            get { return this.view; }
        }

        public ViewModelBase(TView view)
        {
            this.view = view;
            this.View.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
