namespace PritaDex.View {

    using System.Windows.Controls;

    using Contracts;

    ///<summary>
    /// Car rent view.
    ///</summary>
    public partial class CarRentView: UserControl, ICarRentView {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CarRentView() {
            this.InitializeComponent();
        }
    }

}
