/*
 * Defines six client-side entity types (Employee, RentalOrder, RentalRate, Car, Category and
 * Customer) on the DomainServices client Entity base class, each keeping its data in private
 * fields behind notifying properties. Most setters run one fixed sequence: skip if the value is
 * unchanged, call a partial Changing hook, raise the data-member changing notification, validate,
 * store, raise the changed notification, then call a partial Changed hook. Key properties and
 * every OpenAccessGenerated property take a shorter path of validate, store and
 * RaisePropertyChanged, with no hooks. Each class overrides GetIdentity to return its one int key
 * boxed, so identity rests on that single field. DataMember marks what is serialized, and
 * ConcurrencyCheck with RoundtripOriginal marks properties whose original values travel back with
 * updates.
 */
namespace MelvaBex
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    
    
    /// <summary>
    /// The 'Employee' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class Employee : Entity
    {
        
        /// <summary>
        /// Backing store for the key, 0 on a new instance until assigned; GetIdentity returns it,
        /// so two unsaved employees both report identity 0.
        /// </summary>
        private int _employeeID;

        /// <summary>
        /// Setting this field directly bypasses the StringLength(5) check and every notification in
        /// the EmployeeNumber setter; go through the property.
        /// </summary>
        private string _employeeNumber;

        private string _firstName;

        /// <summary>
        /// Held separately from _firstName and _lastName, and no code here derives it from them, so
        /// changing FirstName leaves FullName exactly as it was.
        /// </summary>
        private string _fullName;

        /// <summary>
        /// Nullable so "no salary" is distinct from 0; the setter's lifted comparison treats null
        /// and 0 as different values.
        /// </summary>
        private Nullable<decimal> _hourlySalary;

        private string _lastName;

        /// <summary>
        /// Holds an array reference; the setter compares references, not contents, so editing
        /// elements of the current array raises no notification.
        /// </summary>
        private string[] _openAccessGenerated;

        private string _title;

        /// <summary>
        /// Initializes a new instance of the <see cref="Employee"/> class.
        /// </summary>
        public Employee()
        {
        }

        /// <summary>
        /// Gets or sets the 'EmployeeID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int EmployeeID
        {
            get
            {
                return this._employeeID;
            }
            set
            {
                // The guard makes reassigning the same key a no-op with no validation and no
                // event; for example, setting 42 over 42 does nothing.
                if ((this._employeeID != value))
                {
                    // Validation sees the proposed value before the field is written; if it
                    // throws, _employeeID keeps its previous value.
                    this.ValidateProperty("EmployeeID", value);
                    this._employeeID = value;
                    // Keys raise only the plain property-changed event, without the data-member
                    // changing/changed pair and without partial hooks; together with
                    // Editable(false, AllowInitialValue=true), this means the key is set once
                    // rather than edited.
                    this.RaisePropertyChanged("EmployeeID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'EmployeeNumber' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(5)]
        public string EmployeeNumber
        {
            get
            {
                return this._employeeNumber;
            }
            set
            {
                // String inequality compares contents ordinally and case-sensitively, so "a1"
                // replacing "A1" counts as a change and runs the whole sequence below.
                if ((this._employeeNumber != value))
                {
                    // Receives the incoming value while _employeeNumber still holds the old one;
                    // when no implementing declaration exists, the language removes this call.
                    this.OnEmployeeNumberChanging(value);
                    // Raised before validation and assignment, so edit-tracking listeners learn of
                    // the change while the old value is still readable.
                    this.RaiseDataMemberChanging("EmployeeNumber");
                    // Applies StringLength(5): "E1234" (5 characters) passes and "E12345" (6)
                    // fails. If validation throws, the changing notification above has already
                    // fired, but the field is not written.
                    this.ValidateProperty("EmployeeNumber", value);
                    this._employeeNumber = value;
                    // Raised only once the field holds the new value, so handlers that read
                    // EmployeeNumber get the new string.
                    this.RaiseDataMemberChanged("EmployeeNumber");
                    // Runs last, after both notifications, so an implementation sees the stored
                    // value and anything the listeners did.
                    this.OnEmployeeNumberChanged();
                }
            }
        }
        
        /// <summary>
        /// Optional extension point that gets the proposed value before anything changes; calls to
        /// a partial method with no implementing declaration are dropped entirely.
        /// </summary>
        partial void OnEmployeeNumberChanging(string value);

        /// <summary>
        /// The after-change counterpart takes no argument, so an implementation reads the new value
        /// from the property itself.
        /// </summary>
        partial void OnEmployeeNumberChanged();

        /// <summary>
        /// Gets or sets the 'FirstName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(32)]
        public string FirstName
        {
            get
            {
                return this._firstName;
            }
            set
            {
                // Replacing a non-null name with null, or the reverse, counts as a change, because
                // string inequality treats null as different from every string.
                if ((this._firstName != value))
                {
                    this.OnFirstNameChanging(value);
                    this.RaiseDataMemberChanging("FirstName");
                    // StringLength(32) applies: a 33-character first name fails. A null value
                    // passes, since the length check accepts null.
                    this.ValidateProperty("FirstName", value);
                    this._firstName = value;
                    this.RaiseDataMemberChanged("FirstName");
                    this.OnFirstNameChanged();
                }
            }
        }
        
        partial void OnFirstNameChanging(string value);

        partial void OnFirstNameChanged();

        /// <summary>
        /// Gets or sets the 'FullName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(66)]
        public string FullName
        {
            get
            {
                return this._fullName;
            }
            set
            {
                // Setting FullName does not touch FirstName or LastName, and neither of them
                // updates FullName; keeping the three consistent rests with whoever assigns them.
                if ((this._fullName != value))
                {
                    this.OnFullNameChanging(value);
                    this.RaiseDataMemberChanging("FullName");
                    // The limit here is 66 characters, so a 67-character value fails validation
                    // before the field is written.
                    this.ValidateProperty("FullName", value);
                    this._fullName = value;
                    this.RaiseDataMemberChanged("FullName");
                    this.OnFullNameChanged();
                }
            }
        }
        
        partial void OnFullNameChanging(string value);

        partial void OnFullNameChanged();

        /// <summary>
        /// Gets or sets the 'HourlySalary' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<decimal> HourlySalary
        {
            get
            {
                return this._hourlySalary;
            }
            set
            {
                // Lifted decimal comparison: null to 0 is a change, but 12.5 to 12.50 is not,
                // because decimal equality ignores trailing zeros. The value that differs only in
                // scale is not stored, and the old scale remains.
                if ((this._hourlySalary != value))
                {
                    this.OnHourlySalaryChanging(value);
                    this.RaiseDataMemberChanging("HourlySalary");
                    // None of the attributes on HourlySalary constrain its range, so this
                    // validation bounds neither sign nor size.
                    this.ValidateProperty("HourlySalary", value);
                    this._hourlySalary = value;
                    this.RaiseDataMemberChanged("HourlySalary");
                    this.OnHourlySalaryChanged();
                }
            }
        }
        
        partial void OnHourlySalaryChanging(Nullable<decimal> value);

        partial void OnHourlySalaryChanged();

        /// <summary>
        /// Gets or sets the 'LastName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(32)]
        public string LastName
        {
            get
            {
                return this._lastName;
            }
            set
            {
                if ((this._lastName != value))
                {
                    this.OnLastNameChanging(value);
                    this.RaiseDataMemberChanging("LastName");
                    // Same 32-character limit as FirstName; FullName is not recomputed when this
                    // value changes.
                    this.ValidateProperty("LastName", value);
                    this._lastName = value;
                    this.RaiseDataMemberChanged("LastName");
                    this.OnLastNameChanged();
                }
            }
        }
        
        partial void OnLastNameChanging(string value);

        partial void OnLastNameChanged();

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                // Reference comparison: a new array with equal elements counts as a change, while
                // reassigning the same array after editing it does not.
                if ((this._openAccessGenerated != value))
                {
                    // No partial hooks and no data-member changing/changed pair here, only
                    // validation and the plain change event, matching the Editable(false) and
                    // ReadOnly(true) attributes.
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'Title' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(80)]
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                if ((this._title != value))
                {
                    this.OnTitleChanging(value);
                    this.RaiseDataMemberChanging("Title");
                    // StringLength(80): an 81-character title fails, and the field and Changed
                    // hook are then not reached if validation throws.
                    this.ValidateProperty("Title", value);
                    this._title = value;
                    this.RaiseDataMemberChanged("Title");
                    this.OnTitleChanged();
                }
            }
        }
        
        partial void OnTitleChanging(string value);

        partial void OnTitleChanged();

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; identity depends on EmployeeID alone, so two instances with the
            // same key share an identity whatever their names or salaries.
            return this._employeeID;
        }
    }
    
    /// <summary>
    /// The 'RentalOrder' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class RentalOrder : Entity
    {
        
        /// <summary>
        /// Plain int rather than nullable, so an order always carries some car value, 0 on a new
        /// order until assigned.
        /// </summary>
        private int _carID;

        private int _customerID;

        /// <summary>
        /// Nullable date; null means unset, and the setter treats null and any date as different
        /// values.
        /// </summary>
        private Nullable<System.DateTime> _dateProcessed;

        private int _employeeID;

        /// <summary>
        /// The two mileage readings are set and validated independently, and neither setter reads
        /// the other field.
        /// </summary>
        private Nullable<int> _mileageEnd;

        private Nullable<int> _mileageStart;

        private string[] _openAccessGenerated;

        /// <summary>
        /// Free text capped by StringLength(50); this class enforces no fixed set of status values.
        /// </summary>
        private string _orderStatus;

        private Nullable<decimal> _rateApplied;

        /// <summary>
        /// Key field returned by GetIdentity; changing it changes the identity the order reports.
        /// </summary>
        private int _rentalOrderID;

        /// <summary>
        /// Start and end dates are separate nullable fields with no ordering rule between them in
        /// these setters.
        /// </summary>
        private Nullable<System.DateTime> _rentEndDate;

        private Nullable<System.DateTime> _rentStartDate;

        /// <summary>
        /// Text rather than a number, so any string within the 40-character limit is accepted.
        /// </summary>
        private string _tankLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="RentalOrder"/> class.
        /// </summary>
        public RentalOrder()
        {
        }

        /// <summary>
        /// Gets or sets the 'CarID' value.
        /// </summary>
        [DataMember()]
        [ConcurrencyCheck()]
        [RoundtripOriginal()]
        public int CarID
        {
            get
            {
                return this._carID;
            }
            set
            {
                // CarID, CustomerID and EmployeeID are ordinary data members on this class, not
                // keys, so unlike the keys they get partial hooks and the data-member
                // changing/changed pair and stay editable.
                if ((this._carID != value))
                {
                    // The hook gets the proposed int while _carID still holds the old one, which
                    // lets an implementation compare old and new.
                    this.OnCarIDChanging(value);
                    this.RaiseDataMemberChanging("CarID");
                    this.ValidateProperty("CarID", value);
                    this._carID = value;
                    this.RaiseDataMemberChanged("CarID");
                    this.OnCarIDChanged();
                }
            }
        }
        
        partial void OnCarIDChanging(int value);

        partial void OnCarIDChanged();

        /// <summary>
        /// Gets or sets the 'CustomerID' value.
        /// </summary>
        [DataMember()]
        [ConcurrencyCheck()]
        [RoundtripOriginal()]
        public int CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                if ((this._customerID != value))
                {
                    // Setting the same customer number again is skipped by the guard above, so
                    // this hook runs only for real changes such as 7 to 8.
                    this.OnCustomerIDChanging(value);
                    this.RaiseDataMemberChanging("CustomerID");
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaiseDataMemberChanged("CustomerID");
                    this.OnCustomerIDChanged();
                }
            }
        }
        
        partial void OnCustomerIDChanging(int value);

        partial void OnCustomerIDChanged();

        /// <summary>
        /// Gets or sets the 'DateProcessed' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<System.DateTime> DateProcessed
        {
            get
            {
                return this._dateProcessed;
            }
            set
            {
                // Nullable DateTime comparison uses ticks only, so two dates with equal ticks but
                // different Kind count as equal, and no change is raised.
                if ((this._dateProcessed != value))
                {
                    this.OnDateProcessedChanging(value);
                    this.RaiseDataMemberChanging("DateProcessed");
                    // No date-range attribute on DateProcessed, so any date, past or future,
                    // passes the attributes shown.
                    this.ValidateProperty("DateProcessed", value);
                    this._dateProcessed = value;
                    this.RaiseDataMemberChanged("DateProcessed");
                    this.OnDateProcessedChanged();
                }
            }
        }
        
        partial void OnDateProcessedChanging(Nullable<System.DateTime> value);

        partial void OnDateProcessedChanged();

        /// <summary>
        /// Gets or sets the 'EmployeeID' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public int EmployeeID
        {
            get
            {
                return this._employeeID;
            }
            set
            {
                if ((this._employeeID != value))
                {
                    // Shares its name with Employee.EmployeeID, but here it carries no Key or
                    // Editable attribute, so it can be reassigned like any other field.
                    this.OnEmployeeIDChanging(value);
                    this.RaiseDataMemberChanging("EmployeeID");
                    this.ValidateProperty("EmployeeID", value);
                    this._employeeID = value;
                    this.RaiseDataMemberChanged("EmployeeID");
                    this.OnEmployeeIDChanged();
                }
            }
        }
        
        partial void OnEmployeeIDChanging(int value);

        partial void OnEmployeeIDChanged();

        /// <summary>
        /// Gets or sets the 'MileageEnd' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<int> MileageEnd
        {
            get
            {
                return this._mileageEnd;
            }
            set
            {
                // Lifted int comparison: null to 0 counts as a change, while 12000 to 12000 does
                // nothing.
                if ((this._mileageEnd != value))
                {
                    this.OnMileageEndChanging(value);
                    this.RaiseDataMemberChanging("MileageEnd");
                    // Each reading is checked on its own; for example, MileageStart 500 with
                    // MileageEnd 100 is accepted by these setters.
                    this.ValidateProperty("MileageEnd", value);
                    this._mileageEnd = value;
                    this.RaiseDataMemberChanged("MileageEnd");
                    this.OnMileageEndChanged();
                }
            }
        }
        
        partial void OnMileageEndChanging(Nullable<int> value);

        partial void OnMileageEndChanged();

        /// <summary>
        /// Gets or sets the 'MileageStart' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<int> MileageStart
        {
            get
            {
                return this._mileageStart;
            }
            set
            {
                if ((this._mileageStart != value))
                {
                    this.OnMileageStartChanging(value);
                    this.RaiseDataMemberChanging("MileageStart");
                    // No range attribute here, so negative or zero starting mileage passes the
                    // attributes shown.
                    this.ValidateProperty("MileageStart", value);
                    this._mileageStart = value;
                    this.RaiseDataMemberChanged("MileageStart");
                    this.OnMileageStartChanged();
                }
            }
        }
        
        partial void OnMileageStartChanging(Nullable<int> value);

        partial void OnMileageStartChanged();

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                // Listeners receive only PropertyChanged here, and without partial hooks a change
                // to this array cannot be intercepted through the partial class.
                if ((this._openAccessGenerated != value))
                {
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'OrderStatus' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(50)]
        public string OrderStatus
        {
            get
            {
                return this._orderStatus;
            }
            set
            {
                if ((this._orderStatus != value))
                {
                    this.OnOrderStatusChanging(value);
                    this.RaiseDataMemberChanging("OrderStatus");
                    // StringLength(50) caps OrderStatus: 50 characters pass, 51 fail, and any
                    // wording within the limit is accepted.
                    this.ValidateProperty("OrderStatus", value);
                    this._orderStatus = value;
                    this.RaiseDataMemberChanged("OrderStatus");
                    this.OnOrderStatusChanged();
                }
            }
        }
        
        partial void OnOrderStatusChanging(string value);

        partial void OnOrderStatusChanged();

        /// <summary>
        /// Gets or sets the 'RateApplied' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<decimal> RateApplied
        {
            get
            {
                return this._rateApplied;
            }
            set
            {
                // Stored independently of any RentalRate values; setting it reads neither Daily,
                // Weekly nor Monthly.
                if ((this._rateApplied != value))
                {
                    this.OnRateAppliedChanging(value);
                    this.RaiseDataMemberChanging("RateApplied");
                    // No range attribute on RateApplied, so validation here places no bound on the
                    // amount.
                    this.ValidateProperty("RateApplied", value);
                    this._rateApplied = value;
                    this.RaiseDataMemberChanged("RateApplied");
                    this.OnRateAppliedChanged();
                }
            }
        }
        
        partial void OnRateAppliedChanging(Nullable<decimal> value);

        partial void OnRateAppliedChanged();

        /// <summary>
        /// Gets or sets the 'RentalOrderID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int RentalOrderID
        {
            get
            {
                return this._rentalOrderID;
            }
            set
            {
                // Guard first, so assigning the current key does nothing; only a differing value
                // reaches validation.
                if ((this._rentalOrderID != value))
                {
                    this.ValidateProperty("RentalOrderID", value);
                    this._rentalOrderID = value;
                    // GetIdentity reads this field, so changing the key after the order is in use
                    // changes the identity it reports.
                    this.RaisePropertyChanged("RentalOrderID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'RentEndDate' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<System.DateTime> RentEndDate
        {
            get
            {
                return this._rentEndDate;
            }
            set
            {
                if ((this._rentEndDate != value))
                {
                    this.OnRentEndDateChanging(value);
                    this.RaiseDataMemberChanging("RentEndDate");
                    this.ValidateProperty("RentEndDate", value);
                    // Nothing here compares RentEndDate with RentStartDate; an end date earlier
                    // than the start is stored as given.
                    this._rentEndDate = value;
                    this.RaiseDataMemberChanged("RentEndDate");
                    this.OnRentEndDateChanged();
                }
            }
        }
        
        partial void OnRentEndDateChanging(Nullable<System.DateTime> value);

        partial void OnRentEndDateChanged();

        /// <summary>
        /// Gets or sets the 'RentStartDate' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<System.DateTime> RentStartDate
        {
            get
            {
                return this._rentStartDate;
            }
            set
            {
                if ((this._rentStartDate != value))
                {
                    this.OnRentStartDateChanging(value);
                    this.RaiseDataMemberChanging("RentStartDate");
                    // The same tick-based comparison as DateProcessed decides whether a new start
                    // date counts as a change.
                    this.ValidateProperty("RentStartDate", value);
                    this._rentStartDate = value;
                    this.RaiseDataMemberChanged("RentStartDate");
                    this.OnRentStartDateChanged();
                }
            }
        }
        
        partial void OnRentStartDateChanging(Nullable<System.DateTime> value);

        partial void OnRentStartDateChanged();

        /// <summary>
        /// Gets or sets the 'TankLevel' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(40)]
        public string TankLevel
        {
            get
            {
                return this._tankLevel;
            }
            set
            {
                if ((this._tankLevel != value))
                {
                    this.OnTankLevelChanging(value);
                    this.RaiseDataMemberChanging("TankLevel");
                    // StringLength(40): a 41-character value fails, and an equal string is
                    // filtered out by the guard before reaching validation.
                    this.ValidateProperty("TankLevel", value);
                    this._tankLevel = value;
                    this.RaiseDataMemberChanged("TankLevel");
                    this.OnTankLevelChanged();
                }
            }
        }
        
        partial void OnTankLevelChanging(string value);

        partial void OnTankLevelChanged();

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; identity depends on RentalOrderID alone, not on any of the other
            // fields.
            return this._rentalOrderID;
        }
    }
    
    /// <summary>
    /// The 'RentalRate' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class RentalRate : Entity
    {
        
        /// <summary>
        /// Nullable, so a rate need not name a category; null and 0 are treated as different values
        /// by the setter.
        /// </summary>
        private Nullable<int> _categoryID;

        /// <summary>
        /// Daily, Weekly and Monthly are independent nullable amounts; none is derived from
        /// another.
        /// </summary>
        private Nullable<decimal> _daily;

        private Nullable<decimal> _monthly;

        private string[] _openAccessGenerated;

        private int _rentalRateID;

        private Nullable<decimal> _weekly;

        /// <summary>
        /// Initializes a new instance of the <see cref="RentalRate"/> class.
        /// </summary>
        public RentalRate()
        {
        }

        /// <summary>
        /// Gets or sets the 'CategoryID' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<int> CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                // Lifted int comparison: null to null is not a change, while null to 3 is and runs
                // the full sequence.
                if ((this._categoryID != value))
                {
                    this.OnCategoryIDChanging(value);
                    this.RaiseDataMemberChanging("CategoryID");
                    this.ValidateProperty("CategoryID", value);
                    this._categoryID = value;
                    this.RaiseDataMemberChanged("CategoryID");
                    this.OnCategoryIDChanged();
                }
            }
        }
        
        partial void OnCategoryIDChanging(Nullable<int> value);

        partial void OnCategoryIDChanged();

        /// <summary>
        /// Gets or sets the 'Daily' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<decimal> Daily
        {
            get
            {
                return this._daily;
            }
            set
            {
                // Decimal equality ignores scale, so setting 30.00 over 30 is skipped and the
                // stored 30 keeps its original form.
                if ((this._daily != value))
                {
                    this.OnDailyChanging(value);
                    this.RaiseDataMemberChanging("Daily");
                    this.ValidateProperty("Daily", value);
                    // Setting Daily to 30 leaves Weekly and Monthly as they were; no rate is
                    // recalculated from another.
                    this._daily = value;
                    this.RaiseDataMemberChanged("Daily");
                    this.OnDailyChanged();
                }
            }
        }
        
        partial void OnDailyChanging(Nullable<decimal> value);

        partial void OnDailyChanged();

        /// <summary>
        /// Gets or sets the 'Monthly' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<decimal> Monthly
        {
            get
            {
                return this._monthly;
            }
            set
            {
                if ((this._monthly != value))
                {
                    this.OnMonthlyChanging(value);
                    this.RaiseDataMemberChanging("Monthly");
                    // No range attribute on Monthly, so validation here does not bound the amount.
                    this.ValidateProperty("Monthly", value);
                    this._monthly = value;
                    this.RaiseDataMemberChanged("Monthly");
                    this.OnMonthlyChanged();
                }
            }
        }
        
        partial void OnMonthlyChanging(Nullable<decimal> value);

        partial void OnMonthlyChanged();

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                if ((this._openAccessGenerated != value))
                {
                    // Reference comparison again: only a different array instance triggers
                    // validation and the change event.
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'RentalRateID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int RentalRateID
        {
            get
            {
                return this._rentalRateID;
            }
            set
            {
                if ((this._rentalRateID != value))
                {
                    // Key validation runs before the write, so a failing key value never reaches
                    // _rentalRateID.
                    this.ValidateProperty("RentalRateID", value);
                    this._rentalRateID = value;
                    // Keys notify through RaisePropertyChanged alone, without hooks, in line with
                    // Editable(false, AllowInitialValue=true).
                    this.RaisePropertyChanged("RentalRateID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'Weekly' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<decimal> Weekly
        {
            get
            {
                return this._weekly;
            }
            set
            {
                if ((this._weekly != value))
                {
                    this.OnWeeklyChanging(value);
                    this.RaiseDataMemberChanging("Weekly");
                    this.ValidateProperty("Weekly", value);
                    // Stored as given; Weekly is not checked against Daily or Monthly.
                    this._weekly = value;
                    this.RaiseDataMemberChanged("Weekly");
                    this.OnWeeklyChanged();
                }
            }
        }
        
        partial void OnWeeklyChanging(Nullable<decimal> value);

        partial void OnWeeklyChanged();

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; identity depends on RentalRateID alone.
            return this._rentalRateID;
        }
    }
    
    /// <summary>
    /// The 'Car' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class Car : Entity
    {
        
        /// <summary>
        /// Key field, 0 on a new car until assigned, and the value GetIdentity returns.
        /// </summary>
        private int _carID;

        private Nullable<int> _categoryID;

        /// <summary>
        /// Car's string fields carry no StringLength attribute, unlike Employee's, so the
        /// attributes shown put no length limit on them.
        /// </summary>
        private string _imageFileName;

        private string _make;

        private string _model;

        private string[] _openAccessGenerated;

        /// <summary>
        /// Initializes a new instance of the <see cref="Car"/> class.
        /// </summary>
        public Car()
        {
        }

        /// <summary>
        /// Gets or sets the 'CarID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int CarID
        {
            get
            {
                return this._carID;
            }
            set
            {
                // Reassigning the same CarID is a no-op; a different value is validated, stored
                // and announced with RaisePropertyChanged only.
                if ((this._carID != value))
                {
                    this.ValidateProperty("CarID", value);
                    this._carID = value;
                    this.RaisePropertyChanged("CarID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'CategoryID' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<int> CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                // Nullable comparison: null to 3 is a change, 3 to 3 is not, and null to null is
                // not.
                if ((this._categoryID != value))
                {
                    this.OnCategoryIDChanging(value);
                    this.RaiseDataMemberChanging("CategoryID");
                    this.ValidateProperty("CategoryID", value);
                    this._categoryID = value;
                    this.RaiseDataMemberChanged("CategoryID");
                    this.OnCategoryIDChanged();
                }
            }
        }
        
        partial void OnCategoryIDChanging(Nullable<int> value);

        partial void OnCategoryIDChanged();

        /// <summary>
        /// Gets or sets the 'ImageFileName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public string ImageFileName
        {
            get
            {
                return this._imageFileName;
            }
            set
            {
                if ((this._imageFileName != value))
                {
                    this.OnImageFileNameChanging(value);
                    this.RaiseDataMemberChanging("ImageFileName");
                    // No length attribute on ImageFileName, so validation here does not limit its
                    // length; the string is stored as given.
                    this.ValidateProperty("ImageFileName", value);
                    this._imageFileName = value;
                    this.RaiseDataMemberChanged("ImageFileName");
                    this.OnImageFileNameChanged();
                }
            }
        }
        
        partial void OnImageFileNameChanging(string value);

        partial void OnImageFileNameChanged();

        /// <summary>
        /// Gets or sets the 'Make' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public string Make
        {
            get
            {
                return this._make;
            }
            set
            {
                // Case-sensitive comparison, so changing a make only in letter case still counts
                // as a change.
                if ((this._make != value))
                {
                    this.OnMakeChanging(value);
                    this.RaiseDataMemberChanging("Make");
                    this.ValidateProperty("Make", value);
                    this._make = value;
                    this.RaiseDataMemberChanged("Make");
                    this.OnMakeChanged();
                }
            }
        }
        
        partial void OnMakeChanging(string value);

        partial void OnMakeChanged();

        /// <summary>
        /// Gets or sets the 'Model' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public string Model
        {
            get
            {
                return this._model;
            }
            set
            {
                // Model is validated and stored independently of Make; neither setter reads the
                // other.
                if ((this._model != value))
                {
                    this.OnModelChanging(value);
                    this.RaiseDataMemberChanging("Model");
                    this.ValidateProperty("Model", value);
                    this._model = value;
                    this.RaiseDataMemberChanged("Model");
                    this.OnModelChanged();
                }
            }
        }
        
        partial void OnModelChanging(string value);

        partial void OnModelChanged();

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                if ((this._openAccessGenerated != value))
                {
                    // Validated against ReadOnly(true) and Editable(false) before the array
                    // reference is stored.
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; identity depends on CarID alone.
            return this._carID;
        }
    }
    
    /// <summary>
    /// The 'Category' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class Category : Entity
    {
        
        /// <summary>
        /// Key field returned by GetIdentity, 0 on a new category until assigned.
        /// </summary>
        private int _categoryID;

        /// <summary>
        /// No length attribute on the name, so the attributes shown accept a name of any length.
        /// </summary>
        private string _categoryName;

        private string _imageFileName;

        private string[] _openAccessGenerated;

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        public Category()
        {
        }

        /// <summary>
        /// Gets or sets the 'CategoryID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                // Reassigning the same CategoryID is skipped; a differing value goes through
                // validation and a plain change event only.
                if ((this._categoryID != value))
                {
                    this.ValidateProperty("CategoryID", value);
                    this._categoryID = value;
                    this.RaisePropertyChanged("CategoryID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'CategoryName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }
            set
            {
                // A null name replacing a non-null one counts as a change, since string inequality
                // treats null as different from every string.
                if ((this._categoryName != value))
                {
                    this.OnCategoryNameChanging(value);
                    this.RaiseDataMemberChanging("CategoryName");
                    this.ValidateProperty("CategoryName", value);
                    this._categoryName = value;
                    this.RaiseDataMemberChanged("CategoryName");
                    this.OnCategoryNameChanged();
                }
            }
        }
        
        partial void OnCategoryNameChanging(string value);

        partial void OnCategoryNameChanged();

        /// <summary>
        /// Gets or sets the 'ImageFileName' value.
        /// </summary>
        [ConcurrencyCheck()]
        [DataMember()]
        [RoundtripOriginal()]
        public string ImageFileName
        {
            get
            {
                return this._imageFileName;
            }
            set
            {
                // Same sequence as Car.ImageFileName: hooks, data-member notifications and
                // validation, with no length limit from the attributes shown.
                if ((this._imageFileName != value))
                {
                    this.OnImageFileNameChanging(value);
                    this.RaiseDataMemberChanging("ImageFileName");
                    this.ValidateProperty("ImageFileName", value);
                    this._imageFileName = value;
                    this.RaiseDataMemberChanged("ImageFileName");
                    this.OnImageFileNameChanged();
                }
            }
        }
        
        partial void OnImageFileNameChanging(string value);

        partial void OnImageFileNameChanged();

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                if ((this._openAccessGenerated != value))
                {
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; identity depends on CategoryID alone.
            return this._categoryID;
        }
    }
    
    /// <summary>
    /// The 'Customer' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/MelvaBex")]
    public sealed partial class Customer : Entity
    {
        
        /// <summary>
        /// Besides the array, the key is the only data a Customer holds, so GetIdentity and the key
        /// setter cover all of its editable state.
        /// </summary>
        private int _customerID;

        private string[] _openAccessGenerated;

        /// <summary>
        /// Initializes a new instance of the <see cref="Customer"/> class.
        /// </summary>
        public Customer()
        {
        }

        /// <summary>
        /// Gets or sets the 'CustomerID' value.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [DataMember()]
        [ConcurrencyCheck()]
        [Key()]
        [RoundtripOriginal()]
        public int CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                // The guard skips an unchanged key; a new value is validated, stored, then
                // announced with RaisePropertyChanged.
                if ((this._customerID != value))
                {
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaisePropertyChanged("CustomerID");
                }
            }
        }

        /// <summary>
        /// Gets or sets the 'OpenAccessGenerated' value.
        /// </summary>
        [Editable(false)]
        [ReadOnly(true)]
        [DataMember()]
        [RoundtripOriginal()]
        [Display(Name="-ID-", Description="OpenAccess Key", AutoGenerateFilter=false, AutoGenerateField=false)]
        public string[] OpenAccessGenerated
        {
            get
            {
                return this._openAccessGenerated;
            }
            set
            {
                if ((this._openAccessGenerated != value))
                {
                    this.ValidateProperty("OpenAccessGenerated", value);
                    this._openAccessGenerated = value;
                    this.RaisePropertyChanged("OpenAccessGenerated");
                }
            }
        }

        /// <summary>
        /// Computes the primary key value.
        /// </summary>
        /// <returns>The primary key value.</returns>
        public override object GetIdentity()
        {
            // Boxes the int key; two customers with the same CustomerID report the same identity.
            return this._customerID;
        }
    }
}
