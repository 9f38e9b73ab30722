namespace PritaDex.View {

    using System.Windows.Controls;

    using Contracts;

    ///<summary>
    /// Car rent view.
    ///</summary>
    public partial class CarRentView: UserControl, ICarRentView, IView {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CarRentView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// The explicit implementation routes IView.DataContext to the control's own DataContext.
        /// Values set through the interface therefore reach XAML bindings.
        /// </summary>
        object IView.DataContext {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }

}
