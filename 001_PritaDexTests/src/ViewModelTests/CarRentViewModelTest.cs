/*
 * Unit tests for CarRentViewModel. They check that the constructor stores the car it is given.
 * They also check that the SelectedCar and Appointments setters raise PropertyChanged with their
 * own name when given a different object, but stay silent when handed the instance they already
 * hold. TestInitialize builds a new view model before each test and keeps references to the
 * starting car and appointments collection, so those exact instances can be assigned back.
 */
using PritaDex.ViewModels;
using Telerik.Windows.Controls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PritaDex.Utils;
using System.Collections.ObjectModel;
using PritaDexTests.Mocks;
using MelvaBex;

namespace PritaDexTests.ViewModelTests
{
    [TestClass]
    public class CarRentViewModelTest
    {
        #region Test Initilize
        private CarRentViewModel viewModel;
        private Car initialCar;
        private ObservableCollection<RentalAppointment> initialAppointments;

        [TestInitialize]
        public void TestInitialize()
        {
            initialCar = new Car();
            viewModel = new CarRentViewModel(new GenericViewMock(), initialCar);
            // Captures the collection the view model holds after construction, not a new one, so
            // the ShouldNotFire test reassigns the very same reference.
            initialAppointments = viewModel.Appointments;
        }
        #endregion

        #region Public Methods
        [TestMethod]
        public void CarRentViewModel_ConstructorTest()
        {
            // AreSame checks reference identity: the view model must keep the passed Car object
            // itself, not a copy.
            Assert.AreSame(initialCar, viewModel.SelectedCar);
        }

        [TestMethod]
        public void SetSelectedCar_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            viewModel.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            Car expectedCar = new Car();
            // A second new Car() is a separate instance from initialCar, and the test expects that
            // to count as a change.
            viewModel.SelectedCar = expectedCar;
            //Assert
            Assert.AreEqual("SelectedCar", firedEvent);
            Assert.AreSame(expectedCar, viewModel.SelectedCar);
        }

        [TestMethod]
        public void SetSelectedCar_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            viewModel.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            viewModel.SelectedCar = initialCar;
            //Assert
            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void SetAppointments_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            viewModel.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            ObservableCollection<RentalAppointment> expectedAppointments = new ObservableCollection<RentalAppointment>();
            // A new, empty collection is a different reference from the one the view model already
            // holds, so the setter must report it under the name "Appointments".
            viewModel.Appointments = expectedAppointments;
            //Assert
            Assert.AreEqual("Appointments", firedEvent);
            Assert.AreSame(expectedAppointments, viewModel.Appointments);
        }

        [TestMethod]
        public void SetAppointments_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            viewModel.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            viewModel.Appointments = initialAppointments;
            //Assert
            Assert.IsFalse(eventCalled);
        }
        #endregion
    }
}
