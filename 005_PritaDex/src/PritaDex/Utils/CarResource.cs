namespace PritaDex.Utils {

    using Telerik.Windows.Controls.Scheduler;

    ///<summary>
    /// The car of a rental appointment, as a scheduler resource named by the car's ID.
    ///</summary>
    public class CarResource: Resource {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CarResource(string carID, string resourceType, string imageFileName)
            : base(carID, resourceType) {
            this.ImageFileName = imageFileName;
        }

        ///<summary>
        /// Gets the image file name of the car.
        ///</summary>
        public string ImageFileName { get; private set; }
    }
}
