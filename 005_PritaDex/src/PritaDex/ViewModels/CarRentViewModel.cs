namespace PritaDex.ViewModels {

    using System.Collections.ObjectModel;
    using Contracts;
    using MelvaBex;
    using Utils;

    ///<summary>
    /// The view model of the car rent view: the car and its rental appointments.
    ///</summary>
    public class CarRentViewModel: ViewModelBase<ICarRentView> {
        private Car selectedCar;

        private ObservableCollection<RentalAppointment> appointments = new ObservableCollection<RentalAppointment>();

        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CarRentViewModel(ICarRentView view, Car selectedCar)
            : base(view) {
            this.selectedCar = selectedCar;
        }

        ///<summary>
        /// Gets or sets the selected car.
        ///</summary>
        public Car SelectedCar {
            get { return this.selectedCar; }
            set {
                if (this.selectedCar != value) {
                    this.selectedCar = value;
                    this.OnPropertyChanged("SelectedCar");
                }
            }
        }

        ///<summary>
        /// Gets or sets the rental appointments.
        ///</summary>
        public ObservableCollection<RentalAppointment> Appointments {
            get { return this.appointments; }
            set {
                if (this.appointments != value) {
                    this.appointments = value;
                    this.OnPropertyChanged("Appointments");
                }
            }
        }
    }
}
