namespace PritaDex.ViewModels {

    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Contracts;
    using DomainServices;
    using MelvaBex;
    using Repositories;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;
    using Utils;

    ///<summary>
    /// The view model of the main view: searches the cars that are free in the rental period,
    /// one page at a time, filtered and sorted as the view's descriptors say.
    ///</summary>
    public class MainViewModel: ViewModelBase<IMainView> {
        /// <summary>
        /// The dynamic LINQ operators of the comparison filter operators, in their order.
        /// </summary>
        private static readonly string[] ComparisonOperators = { "==", "!=", "<", "<=", ">", ">=" };

        private ObservableCollection<Car> cars;

        private int itemCount;

        private int maximumRows = 20;

        private int pageIndex;

        private DateTime? rentalPickUpDate;

        private DateTime? rentalPickUpTime;

        private DateTime? rentalReturnDate;

        private DateTime? rentalReturnTime;

        private FilterDescriptorCollection filterDescriptorCollection;

        private SortDescriptorCollection sortDescriptorCollection;

        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public MainViewModel(IMainView view)
            : base(view) {
            this.SearchCommand = new DelegateCommand(parameter => this.GetCars());
            this.SearchTodayCommand = new DelegateCommand(parameter => this.SearchToday());
        }

        ///<summary>
        /// Gets the command that searches the cars free in the rental period.
        ///</summary>
        public ICommand SearchCommand { get; private set; }

        ///<summary>
        /// Gets the command that searches the cars free from today to tomorrow.
        ///</summary>
        public ICommand SearchTodayCommand { get; private set; }

        ///<summary>
        /// Gets or sets the cars of the current page.
        ///</summary>
        public ObservableCollection<Car> Cars {
            get { return this.cars; }
            set {
                if (this.cars != value) {
                    this.cars = value;
                    this.OnPropertyChanged("Cars");
                }
            }
        }

        ///<summary>
        /// Gets or sets the number of cars the search found.
        ///</summary>
        public int ItemCount {
            get { return this.itemCount; }
            set {
                if (this.itemCount != value) {
                    this.itemCount = value;
                    this.OnPropertyChanged("ItemCount");
                }
            }
        }

        ///<summary>
        /// Gets or sets the page size.
        ///</summary>
        public int MaximumRows {
            get { return this.maximumRows; }
            set {
                if (this.maximumRows != value) {
                    this.maximumRows = value;
                    this.OnPropertyChanged("MaximumRows");
                }
            }
        }

        ///<summary>
        /// Gets or sets the page; another page is searched at once.
        ///</summary>
        public int PageIndex {
            get { return this.pageIndex; }
            set {
                if (this.pageIndex != value) {
                    this.pageIndex = value;
                    this.OnPropertyChanged("PageIndex");
                    this.GetCars();
                }
            }
        }

        ///<summary>
        /// Gets or sets the pick-up date; it keeps the clock time it had, or takes the current one.
        ///</summary>
        public DateTime? RentalPickUpDate {
            get { return this.rentalPickUpDate; }
            set {
                if (value.HasValue) {
                    this.rentalPickUpDate = Combine(value.Value, this.rentalPickUpDate ?? DateService.Instance.Now);
                    this.OnPropertyChanged("RentalPickUpDate");
                }
            }
        }

        ///<summary>
        /// Gets or sets the pick-up time; it keeps the clock time, on the current date.
        ///</summary>
        public DateTime? RentalPickUpTime {
            get { return this.rentalPickUpTime; }
            set {
                if (value.HasValue) {
                    this.rentalPickUpTime = Combine(DateService.Instance.Now, value.Value);
                    this.OnPropertyChanged("RentalPickUpTime");
                }
            }
        }

        ///<summary>
        /// Gets or sets the return date; it keeps the clock time it had, or takes the current one.
        ///</summary>
        public DateTime? RentalReturnDate {
            get { return this.rentalReturnDate; }
            set {
                if (value.HasValue) {
                    this.rentalReturnDate = Combine(value.Value, this.rentalReturnDate ?? DateService.Instance.Now);
                    this.OnPropertyChanged("RentalReturnDate");
                }
            }
        }

        ///<summary>
        /// Gets or sets the return time; it keeps the clock time, on the current date.
        ///</summary>
        public DateTime? RentalReturnTime {
            get { return this.rentalReturnTime; }
            set {
                if (value.HasValue) {
                    this.rentalReturnTime = Combine(DateService.Instance.Now, value.Value);
                    this.OnPropertyChanged("RentalReturnTime");
                }
            }
        }

        ///<summary>
        /// Gets or sets the filter descriptors; new ones start a search.
        ///</summary>
        public FilterDescriptorCollection FilterDescriptorCollection {
            get { return this.filterDescriptorCollection; }
            set {
                if (this.filterDescriptorCollection != value) {
                    this.filterDescriptorCollection = value;
                    this.OnPropertyChanged("FilterDescriptorCollection");
                    this.GetCars();
                }
            }
        }

        ///<summary>
        /// Gets or sets the sort descriptors; new ones start a search.
        ///</summary>
        public SortDescriptorCollection SortDescriptorCollection {
            get { return this.sortDescriptorCollection; }
            set {
                if (this.sortDescriptorCollection != value) {
                    this.sortDescriptorCollection = value;
                    this.OnPropertyChanged("SortDescriptorCollection");
                    this.GetCars();
                }
            }
        }

        ///<summary>
        /// Loads the categories and rental rates the car list shows, and searches the cars.
        ///</summary>
        public void Initialize() {
            ModelCache.Instance.AddOnLoadAction(() => this.OnPropertyChanged("Cars"));
            ModelCache.Instance.LoadCategories();
            ModelCache.Instance.LoadRentalRates();
            this.GetCars();
        }

        ///<summary>
        /// Searches the page of cars with no rental order in the rental period that match the
        /// filter, in the sort order, and their number.
        ///</summary>
        public void GetCars() {
            DateTime? rentalPickUp = Combine(this.RentalPickUpDate, this.RentalPickUpTime);
            DateTime? rentalReturn = Combine(this.RentalReturnDate, this.RentalReturnTime);
            if (rentalPickUp > rentalReturn) {
                this.ShowMessage("The rental return date must be before the rental pickup one!");
                return;
            }

            string filterExpression = this.FilterDescriptorCollection == null ? String.Empty : this.CreateFilterExpression(this.FilterDescriptorCollection);
            if (rentalPickUp.HasValue && rentalReturn.HasValue) {
                string orderFilterExpression = String.Format("RentalOrders.All(RentStartDate >= {0} || RentEndDate <= {1})", ToDynamicLinq(rentalReturn.Value), ToDynamicLinq(rentalPickUp.Value));
                filterExpression = String.IsNullOrEmpty(filterExpression) ? orderFilterExpression : String.Format("{0} && {1}", orderFilterExpression, filterExpression);
            }
            string sortExpression = this.SortDescriptorCollection == null ? String.Empty : this.CreateSortExpression(this.SortDescriptorCollection);

            CarRepository carRepository = RepositoryFactory.Instance.CreateCarRepository();
            carRepository.GetCars(this.PageIndex * this.MaximumRows, this.MaximumRows, filterExpression, sortExpression, result => this.Cars = new ObservableCollection<Car>(result));
            carRepository.GetCarsCount(filterExpression, count => this.ItemCount = count);
        }

        ///<summary>
        /// Turns the filter descriptors into one dynamic LINQ condition.
        ///</summary>
        protected virtual string CreateFilterExpression(FilterDescriptorCollection filterDescriptors) {
            return String.Join(" && ", filterDescriptors.Select(descriptor => {
                string value = descriptor.Value == null ? "null"
                    : descriptor.Value is string ? "\"" + ((string)descriptor.Value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""
                    : Convert.ToString(descriptor.Value, CultureInfo.InvariantCulture);
                // Contains and StartsWith are string methods of the same name.
                return descriptor.Operator >= FilterOperator.Contains
                    ? String.Format("{0}.{1}({2})", descriptor.Member, descriptor.Operator, value)
                    : String.Format("{0} {1} {2}", descriptor.Member, ComparisonOperators[(int)descriptor.Operator], value);
            }));
        }

        ///<summary>
        /// Turns the sort descriptors into a dynamic LINQ ordering.
        ///</summary>
        protected virtual string CreateSortExpression(SortDescriptorCollection sortDescriptors) {
            return String.Join(", ", sortDescriptors.Select(descriptor =>
                descriptor.Member + (descriptor.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? " asc" : " desc")));
        }

        ///<summary>
        /// Shows the message to the user.
        ///</summary>
        protected virtual void ShowMessage(string message) {
            MessageBox.Show(message);
        }

        private void SearchToday() {
            this.RentalPickUpDate = DateService.Instance.Today;
            this.RentalReturnDate = DateService.Instance.Today.AddDays(1);
            this.GetCars();
        }

        /// <summary>
        /// The date's day with the time's clock time, to the second.
        /// </summary>
        private static DateTime Combine(DateTime date, DateTime time) {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }

        private static DateTime? Combine(DateTime? date, DateTime? time) {
            return date.HasValue ? Combine(date.Value, time ?? date.Value) : (DateTime?)null;
        }

        private static string ToDynamicLinq(DateTime dateTime) {
            return String.Format("DateTime({0},{1},{2},{3},{4},{5})", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }
    }
}
