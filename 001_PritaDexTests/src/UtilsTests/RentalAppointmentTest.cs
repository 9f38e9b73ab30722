/*
 * Unit tests for RentalAppointment. They check that Copy and CopyFrom carry every listed property
 * across, that CarID is backed by entries in Resources, and that the UniqueId, Model,
 * ImageFileName and ID setters raise PropertyChanged only when the value actually changes.
 * TestInitialize rebuilds a fully populated appointment before each test and snapshots its
 * starting values. Each test therefore starts from the same state, and the ShouldNotFire tests can
 * assign back an identical value.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PritaDex.Utils;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Scheduler;

namespace PritaDexTests.UtilsTests
{
    [TestClass]
    public class RentalAppointmentTest
    {
        #region Test Initilize
        /// <summary>
        /// Rebuilt before every test by TestInitialize, so changes one test makes never carry over
        /// into another.
        /// </summary>
        private RentalAppointment appointment;

        /// <summary>
        /// Snapshots taken after setup. The ShouldFire tests append to or add to them to get a
        /// value that is sure to differ, and the ShouldNotFire tests assign them back unchanged.
        /// </summary>
        private string initialUniqueID;
        private int initialID;
        private string initialModel;
        private string initialImageFileName;


        [TestInitialize]
        public void TestInitialize()
        {
            appointment = new RentalAppointment()
            {
                UniqueId = "1337",
                Start     = DateTime.Now,
                End       = DateTime.Now,
                ImageFileName = "imageFileName",
                CarID         = "1",
                Model         = "C 200 Kompressor",
                ID            = 99,
                Importance    = Importance.High,
                Subject       = "subject"
            };

            // The SetCarID and GetCarID tests expect CarID to live in Resources. Clearing here,
            // after the initializer has set CarID, lets those tests start from a collection with a
            // count of zero.
            appointment.Resources.Clear();

            initialUniqueID = appointment.UniqueId;
            initialID = appointment.ID;
            initialModel = appointment.Model;
            initialImageFileName = appointment.ImageFileName;
        }
        #endregion

        #region Public Methods
        [TestMethod]
        public void TestRentalAppointmentConstructor()
        {
            appointment = new RentalAppointment();
            
            // The appointment is built without an initializer, so this checks that the
            // parameterless constructor itself assigns a UniqueId other than the empty string.
            Assert.AreNotEqual("", appointment.UniqueId);
        }

        [TestMethod]
        public void CopyAppointment()
        {
            // The as-cast yields null if Copy returns some other type. The next assertion then
            // throws NullReferenceException, so the test fails rather than passing by accident.
            RentalAppointment appointmentCopy = appointment.Copy() as RentalAppointment;
            Assert.AreEqual(appointment.CarID, appointmentCopy.CarID);
            Assert.AreEqual(appointment.End, appointmentCopy.End);
            Assert.AreEqual(appointment.ID, appointmentCopy.ID);
            Assert.AreEqual(appointment.ImageFileName, appointmentCopy.ImageFileName);
            Assert.AreEqual(appointment.Importance, appointmentCopy.Importance);
            Assert.AreEqual(appointment.IsAllDayEvent, appointmentCopy.IsAllDayEvent);
            Assert.AreEqual(appointment.Model, appointmentCopy.Model);
            Assert.AreEqual(appointment.RecurrenceRule, appointmentCopy.RecurrenceRule);
            Assert.AreEqual(appointment.Start, appointmentCopy.Start);
            Assert.AreEqual(appointment.Subject, appointmentCopy.Subject);
            Assert.AreEqual(appointment.TimeMarker, appointmentCopy.TimeMarker);
            Assert.AreEqual(appointment.TimeZone, appointmentCopy.TimeZone);
            Assert.AreEqual(appointment.UniqueId, appointmentCopy.UniqueId);

        }

        [TestMethod]
        public void CopyFrom()
        {
            RentalAppointment appointmentCopy = new RentalAppointment();
            // Unlike Copy, this fills an existing, freshly constructed instance. Its own
            // constructor-assigned UniqueId must be overwritten with the source's "1337" for the
            // last assertion to hold.
            appointmentCopy.CopyFrom(appointment);
            Assert.AreEqual(appointment.CarID, appointmentCopy.CarID);
            Assert.AreEqual(appointment.End, appointmentCopy.End);
            Assert.AreEqual(appointment.ID, appointmentCopy.ID);
            Assert.AreEqual(appointment.ImageFileName, appointmentCopy.ImageFileName);
            Assert.AreEqual(appointment.Importance, appointmentCopy.Importance);
            Assert.AreEqual(appointment.IsAllDayEvent, appointmentCopy.IsAllDayEvent);
            Assert.AreEqual(appointment.Model, appointmentCopy.Model);
            Assert.AreEqual(appointment.RecurrenceRule, appointmentCopy.RecurrenceRule);
            Assert.AreEqual(appointment.Start, appointmentCopy.Start);
            Assert.AreEqual(appointment.Subject, appointmentCopy.Subject);
            Assert.AreEqual(appointment.TimeMarker, appointmentCopy.TimeMarker);
            Assert.AreEqual(appointment.TimeZone, appointmentCopy.TimeZone);
            Assert.AreEqual(appointment.UniqueId, appointmentCopy.UniqueId);
        }

        [TestMethod]
        public void SetCarID()
        {
            //Arrange
            string resourceTypeCarID = "CarID";
            // Two distinct IDs show what a second assignment does. The test expects the count to
            // go from 1 to 2 and the first car's resource to still be present, so setting CarID
            // adds a resource rather than replacing the old one.
            string firstCarID = "1";
            string secondCarID = "2";
            int count = 1;

            //Act
            appointment.CarID = firstCarID;

            //Assert
            Assert.AreEqual(count, appointment.Resources.Count);

            // Resources of type "CarID" are the ones CarID writes. The match below is made on
            // ResourceName, which is expected to hold the ID string.
            var resList = appointment.Resources.GetResourcesByType(resourceTypeCarID);

            IResource res = resList.FirstOrDefault(r => r.ResourceName == firstCarID);
            Assert.IsNotNull(res);

            //Act
            appointment.CarID = secondCarID;
            count++;

            //Assert
            res = resList.FirstOrDefault(r => r.ResourceName == firstCarID);
            Assert.AreEqual(count, appointment.Resources.Count);
            Assert.IsNotNull(res);
        }

        [TestMethod]
        public void GetCarID()
        {
            //Arrange
            string expectedCarID = "1";
            string resourceTypeCarID = "CarID";
            string imageFileName = "Image File Name";
            
            // Works the other way round from SetCarID: a CarResource added directly with type
            // "CarID" and name "1" should be what the CarID getter reads back.
            appointment.Resources.Add(new CarResource(expectedCarID, resourceTypeCarID, imageFileName));
            //Act
            string actualCarID = appointment.CarID;
            //Assert
            Assert.AreEqual(expectedCarID, actualCarID);
        }

        [TestMethod]
        public void SetUniqueID_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            // The handler keeps only the last property name raised. If the setter raised several
            // events, this checks that "UniqueId" came last.
            appointment.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            string expectedUniqueID = initialUniqueID + "expected";
            // "1337" + "expected" gives "1337expected", which differs from the current value, so
            // the setter has a real change to report.
            appointment.UniqueId = expectedUniqueID;
            //Assert
            Assert.AreEqual("UniqueId", firedEvent);
            Assert.AreEqual(expectedUniqueID, appointment.UniqueId);
        }

        [TestMethod]
        public void SetUniqueID_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            // Any event for any property sets the flag, so this fails if assigning the current
            // value raises a notification of any kind.
            appointment.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            appointment.UniqueId = initialUniqueID;
            //Assert
            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void SetModel_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            appointment.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            string expectedModel = initialModel + "expected";
            // "C 200 Kompressor" becomes "C 200 Kompressorexpected", again guaranteeing a change.
            appointment.Model = expectedModel;
            //Assert
            Assert.AreEqual("Model", firedEvent);
            Assert.AreEqual(expectedModel, appointment.Model);
        }

        [TestMethod]
        public void SetModel_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            // Same pattern as the UniqueId case: reassigning the snapshot must count as no change.
            appointment.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            appointment.Model = initialModel;
            //Assert
            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void SetImageFileName_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            appointment.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            string expectedImageFileName = initialImageFileName + "expected";
            // "imageFileName" becomes "imageFileNameexpected", so the event must carry the name
            // "ImageFileName".
            appointment.ImageFileName = expectedImageFileName;
            //Assert
            Assert.AreEqual("ImageFileName", firedEvent);
            Assert.AreEqual(expectedImageFileName, appointment.ImageFileName);
        }

        [TestMethod]
        public void SetImageFileName_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            appointment.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            appointment.ImageFileName = initialImageFileName;
            //Assert
            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void SetID_ShouldFirePropertyChanged()
        {
            //Arrange
            string firedEvent = string.Empty;
            appointment.PropertyChanged += (sender, e) => firedEvent = e.PropertyName;
            //Act
            int expectedID = initialID + 1;
            // 99 + 1 = 100, a different integer, so the ID setter must notify with the name "ID".
            appointment.ID = expectedID;
            //Assert
            Assert.AreEqual("ID", firedEvent);
            Assert.AreEqual(expectedID, appointment.ID);
        }

        [TestMethod]
        public void SetID_ShouldNotFirePropertyChanged()
        {
            //Arrange
            bool eventCalled = false;
            // Reassigning 99 to ID must be treated as no change and must raise nothing.
            appointment.PropertyChanged += (sender, e) => eventCalled = true;
            //Act
            appointment.ID = initialID;
            //Assert
            Assert.IsFalse(eventCalled);
        }
        #endregion

    }
}
