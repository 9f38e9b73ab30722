/*
 * Binds each view to its view model by setting the view's data context in the constructor, and
 * raises PropertyChanged for the property setters of subclasses.
 */
namespace PritaDex.ViewModels {

    using System.ComponentModel;
    using Contracts;

    public abstract class ViewModelBase<TView>: INotifyPropertyChanged where TView: IView {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        protected ViewModelBase(TView view) {
            view.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) {
            // Reading the handler once means an unsubscribe between the check and the call cannot
            // lead to a call on null.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
