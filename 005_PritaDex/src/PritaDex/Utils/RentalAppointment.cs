namespace PritaDex.Utils {

    using System.Linq;
    using Telerik.Windows.Controls.Scheduler;

    ///<summary>
    /// A rental of a car, shown as a scheduler appointment.
    ///</summary>
    public class RentalAppointment: AppointmentBase {
        private const string CarIDResourceType = "CarID";

        private string imageFileName;

        private string model;

        private int id;

        ///<summary>
        /// Gets or sets the image file name of the car.
        ///</summary>
        public string ImageFileName {
            get { return this.imageFileName; }
            set {
                if (this.imageFileName != value) {
                    this.imageFileName = value;
                    this.OnPropertyChanged("ImageFileName");
                }
            }
        }

        ///<summary>
        /// Gets or sets the model of the car.
        ///</summary>
        public string Model {
            get { return this.model; }
            set {
                if (this.model != value) {
                    this.model = value;
                    this.OnPropertyChanged("Model");
                }
            }
        }

        ///<summary>
        /// Gets or sets the ID.
        ///</summary>
        public int ID {
            get { return this.id; }
            set {
                if (this.id != value) {
                    this.id = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }

        ///<summary>
        /// Gets or sets the car's ID: the name of the last car resource. Setting another ID adds
        /// a car resource for it.
        ///</summary>
        public string CarID {
            get {
                IResource resource = this.Resources.GetResourcesByType(CarIDResourceType).LastOrDefault();
                return resource == null ? null : resource.ResourceName;
            }
            set {
                if (this.CarID != value) {
                    this.Resources.Add(new CarResource(value, CarIDResourceType, this.ImageFileName));
                    this.OnPropertyChanged("CarID");
                }
            }
        }

        ///<summary>
        /// Copies the appointment.
        ///</summary>
        public override IAppointment Copy() {
            RentalAppointment appointment = new RentalAppointment();
            appointment.CopyFrom(this);
            return appointment;
        }

        ///<summary>
        /// Copies the values of another rental appointment into this one.
        ///</summary>
        public override void CopyFrom(IAppointment other) {
            base.CopyFrom(other);
            RentalAppointment appointment = (RentalAppointment)other;
            this.ImageFileName = appointment.ImageFileName;
            this.Model = appointment.Model;
            this.ID = appointment.ID;
        }
    }
}
