namespace PritaDex.DomainServices {

    using System;

    ///<summary>
    /// The current date and time.
    ///</summary>
    public interface IDateService {
        DateTime Now { get; }

        DateTime Today { get; }
    }

    ///<summary>
    /// The date service: the machine's clock.
    ///</summary>
    public class DateService: IDateService {
        private static IDateService instance;

        ///<summary>
        /// Gets or sets the instance; it is created on first read, and setting null makes the
        /// next read create a fresh one.
        ///</summary>
        public static IDateService Instance {
            get {
                if (instance == null) {
                    instance = new DateService();
                }

                return instance;
            }
            set { instance = value; }
        }

        ///<summary>
        /// Gets the current date and time.
        ///</summary>
        public DateTime Now {
            get { return DateTime.Now; }
        }

        ///<summary>
        /// Gets the current date.
        ///</summary>
        public DateTime Today {
            get { return DateTime.Today; }
        }
    }
}
