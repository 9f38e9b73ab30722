using System;
using System.Collections.Generic;
using System.Linq;
using PritaDex.Utils;
using MelvaBex;

namespace PritaDexTests.Utils
{
    /// <summary>
    /// Helper class for assert operations in unit tests
    /// </summary>
    public class AssertHelper
    {
        /// <summary>
        /// Checks for equality of two <code>RentalAppointment</code>(s)
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>Boolean value indicating whether both <code>RentalAppointment</code>(s) are equal</returns>
        public static bool AreEqual(RentalAppointment first, RentalAppointment second)
        {
            // Equality covers only CarID, ImageFileName, Model and UniqueId. Start, End, Subject,
            // ID and Importance are ignored, so appointments whose times differ still compare
            // equal.
            return second.CarID == first.CarID &&
                    second.ImageFileName == first.ImageFileName &&
                    second.Model == first.Model &&
                    second.UniqueId == first.UniqueId;
        }

        /// <summary>
        /// Generates <code>IList</code> of <code>RentalAppointment</code>(s) from 
        /// the specified <code>Car</code>(s) and <code>RentalOrder</code>(s)
        /// </summary>
        /// <param name="cars"></param>
        /// <param name="rentalOrders"></param>
        /// <returns></returns>
        public static IList<RentalAppointment> GetRentalAppointments(IList<Car> cars, IList<RentalOrder> rentalOrders)
        {
            // One appointment is built per order, in the same order as rentalOrders; an empty
            // order list yields an empty result.
            IList<RentalAppointment> rentalAppointments = new List<RentalAppointment>();
            foreach (var order in rentalOrders)
            {
                // First() throws when no car has the order's CarID, so every order must reference
                // a car in the list.
                Car car = cars.Where(x => x.CarID == order.CarID).First();
                RentalAppointment rentalAppointment = new RentalAppointment();
                rentalAppointment.UniqueId = order.RentalOrderID.ToString();
                rentalAppointment.Model = car.Model;
                rentalAppointment.CarID = order.CarID.ToString();
                rentalAppointment.ImageFileName = car.ImageFileName;
                // A missing start or end date leaves that property at the RentalAppointment
                // default instead of failing.
                if (order.RentStartDate.HasValue)
                {
                    rentalAppointment.Start = order.RentStartDate.Value;
                }
                if (order.RentEndDate.HasValue)
                {
                    rentalAppointment.End = order.RentEndDate.Value;
                }
                rentalAppointments.Add(rentalAppointment);
            }
            return rentalAppointments;
        }
    }
}
