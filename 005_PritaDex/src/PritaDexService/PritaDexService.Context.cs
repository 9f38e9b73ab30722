/*
 * Acts as the client-side gateway to a remote domain service. Each public method puts its
 * arguments into a dictionary keyed by parameter name, validates them against the client method of
 * that name, and hands the call to the DomainContext base. The base sends it through the
 * DomainClient the constructors set up, a WebDomainClient unless one is passed in. Query methods
 * only build EntityQuery objects; nothing is sent until one is loaded, and the entities that come
 * back land in the typed EntitySet properties. All of those sets share the one container built by
 * CreateEntityContainer. Invoke methods start a call at once, and the nested service contract
 * lists the Begin/End pairs each operation name must match.
 */
namespace PritaDexService
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.Collections.Generic;


    /// <summary>
    /// The 'PritaDexContext' DomainContext.
    /// </summary>
    public sealed class PritaDexContext : DomainContext
    {        
        #region Client Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PritaDexContext"/> class.
        /// This contructor uses a relative URI to the service.
        /// </summary>
        public PritaDexContext() : 
                this(new WebDomainClient<IPritaDexServiceContract>(new Uri("PritaDexService-PritaDexService.svc", UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PritaDexContext"/> class.
        /// This contructor uses an absolute URI to the service.
        /// </summary>
        public PritaDexContext(Uri serviceUri) : 
                this(new WebDomainClient<IPritaDexServiceContract>(serviceUri))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PritaDexContext"/> class.
        /// This contructor uses the supplied 'DomainClient' to communicate with the server.
        /// </summary>
        public PritaDexContext(System.ServiceModel.DomainServices.Client.DomainClient domainClient) : 
                base(domainClient)
        {
        }
        #endregion
        #region Entity Set Properties
        
        /// <summary>
        /// Gets the 'Cars' query.
        /// </summary>
        public EntitySet<global::MelvaBex.Car> Cars
        {
            // Three queries fill this set: GetCarsQuery, GetCarsByCategoryQuery and
            // GetSpecificCarsQuery. A car returned by more than one of them is held once, keyed by
            // its identity.
            get
            {
                // The set is the one created in PritaDexContextEntityContainer. Loaded Car
                // entities are merged into this one shared instance for the lifetime of the
                // context.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.Car>();
            }
        }
        
        /// <summary>
        /// Gets the 'Categories' query.
        /// </summary>
        public EntitySet<global::MelvaBex.Category> Categories
        {
            get
            {
                // Each access returns the same Category set rather than a new collection, so
                // references and handlers attached to it stay valid while the context lives. The
                // lookup only succeeds because the container constructor registers Category.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.Category>();
            }
        }
        
        /// <summary>
        /// Gets the 'Customers' query.
        /// </summary>
        public EntitySet<global::MelvaBex.Customer> Customers
        {
            get
            {
                // Customer entities reach this set from both GetCustomersQuery and
                // GetFirstCustomerQuery, because loaded entities are placed by entity type, not by
                // the query that produced them.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.Customer>();
            }
        }
        
        /// <summary>
        /// Gets the 'Employees' query.
        /// </summary>
        public EntitySet<global::MelvaBex.Employee> Employees
        {
            get
            {
                // As with customers, both GetEmployeesQuery and GetFirstEmployeeQuery feed this
                // one set.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.Employee>();
            }
        }
        
        /// <summary>
        /// Gets the 'RentalOrders' query.
        /// </summary>
        public EntitySet<global::MelvaBex.RentalOrder> RentalOrders
        {
            get
            {
                // All four queries returning RentalOrder merge into this set, so its contents are
                // the union of every order loaded so far, not the result of the latest query.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.RentalOrder>();
            }
        }
        
        /// <summary>
        /// Gets the 'RentalRates' query.
        /// </summary>
        public EntitySet<global::MelvaBex.RentalRate> RentalRates
        {
            get
            {
                // GetRentalRatesQuery is the only query that returns RentalRate. Edits made to
                // entities in this set are allowed because the container registers the type with
                // EntitySetOperations.All.
                return base.EntityContainer.GetEntitySet<global::MelvaBex.RentalRate>();
            }
        }
        #endregion
        #region Invoke Methods
        
        /// <summary>
        /// Invokes the 'CommitChanges' operation.
        /// </summary>
        public InvokeOperation<bool> CommitChanges(Action<InvokeOperation<bool>> callback, object userState)
        {
            // The client method of this name is checked before anything is sent, so an invalid
            // argument throws here instead of becoming a server call. Null means there are no
            // arguments, matching the parameterless operation.
            this.ValidateMethod("CommitChanges", null);
            // The fourth argument, true, marks the call as having side effects, so the base sends
            // it as a POST. That is why BeginCommitChanges in the contract has no WebGet attribute
            // while the query operations do. The callback gets the finished operation, and
            // userState is handed back on it so callers can tell calls apart.
            return this.InvokeOperation<bool>("CommitChanges", typeof(bool), null, true, callback, userState);
        }
        
        /// <summary>
        /// Invokes the 'CommitChanges' operation.
        /// </summary>
        public InvokeOperation<bool> CommitChanges()
        {
            this.ValidateMethod("CommitChanges", null);
            // Same call without a callback or state. The non-generic overload returns the base
            // operation type, and the cast holds because an operation created for return type bool
            // is an InvokeOperation<bool>. Callers must wait for Completed or check IsComplete
            // before reading Value.
            return ((InvokeOperation<bool>)(this.InvokeOperation("CommitChanges", typeof(bool), null, true, null, null)));
        }
        
        /// <summary>
        /// Invokes the 'GetCarsCount' operation based on the specified 'filterExpression'.
        /// </summary>
        /// <param name="filterExpression">The 'filterExpression' parameter of the service method.</param>
        public InvokeOperation<int> GetCarsCount(string filterExpression, Action<InvokeOperation<int>> callback, object userState)
        {
            // The key must equal the parameter name in BeginGetCarsCount, because the client
            // matches arguments to the contract by name. A null filterExpression is stored as is.
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add("filterExpression", filterExpression);
            // Validation runs after the dictionary is built because it checks the argument values,
            // not just the method name.
            this.ValidateMethod("GetCarsCount", parameters);
            // Counting is also sent with side effects set to true, so like CommitChanges it goes
            // as a POST, and BeginGetCarsCount carries no WebGet attribute. The count arrives
            // later in the operation's Value.
            return this.InvokeOperation<int>("GetCarsCount", typeof(int), parameters, true, callback, userState);
        }
        
        /// <summary>
        /// Invokes the 'GetCarsCount' operation based on the specified 'filterExpression'.
        /// </summary>
        /// <param name="filterExpression">The 'filterExpression' parameter of the service method.</param>
        public InvokeOperation<int> GetCarsCount(string filterExpression)
        {
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add("filterExpression", filterExpression);
            this.ValidateMethod("GetCarsCount", parameters);
            // Callback-free overload; the cast relies on the same typing as the parameterless
            // CommitChanges, here with int.
            return ((InvokeOperation<int>)(this.InvokeOperation("GetCarsCount", typeof(int), parameters, true, null, null)));
        }
        #endregion
        #region Query Methods
        
        /// <summary>
        /// Builds a query without sending it. The request only goes out when the EntityQuery is
        /// passed to the base Load method, and the results then merge into Cars.
        /// </summary>
        public EntityQuery<global::MelvaBex.Car> GetCarsQuery()
        {
            // The name checked here is the client method, with its Query suffix. CreateQuery below
            // names the server operation GetCars, which pairs with BeginGetCars and EndGetCars in
            // the contract. Renaming either side alone breaks its lookup.
            this.ValidateMethod("GetCarsQuery", null);
            // False for side effects sends the query as a GET, matching the WebGet attribute on
            // BeginGetCars. True for composable lets the caller append Where, OrderBy, Skip or
            // Take, which travel with the request.
            return base.CreateQuery<global::MelvaBex.Car>("GetCars", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Car> GetCarsByCategoryQuery(int categoryID)
        {
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            // The int is boxed under the name BeginGetCarsByCategory uses. For example,
            // GetCarsByCategoryQuery(3) yields one entry, categoryID = 3.
            parameters.Add("categoryID", categoryID);
            this.ValidateMethod("GetCarsByCategoryQuery", parameters);
            // Still composable, so a caller can narrow the category result further, such as with
            // Take(10), before loading.
            return base.CreateQuery<global::MelvaBex.Car>("GetCarsByCategory", parameters, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Category> GetCategoriesQuery()
        {
            this.ValidateMethod("GetCategoriesQuery", null);
            // Composable like the other list queries; the loaded categories go to the Categories
            // set.
            return base.CreateQuery<global::MelvaBex.Category>("GetCategories", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Customer> GetCustomersQuery()
        {
            this.ValidateMethod("GetCustomersQuery", null);
            // Loads into Customers; the server operation is GetCustomers, paired with
            // BeginGetCustomers in the contract.
            return base.CreateQuery<global::MelvaBex.Customer>("GetCustomers", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Employee> GetEmployeesQuery()
        {
            this.ValidateMethod("GetEmployeesQuery", null);
            return base.CreateQuery<global::MelvaBex.Employee>("GetEmployees", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Customer> GetFirstCustomerQuery()
        {
            this.ValidateMethod("GetFirstCustomerQuery", null);
            // The last argument, false, makes this query non-composable. Applying Where, OrderBy
            // or similar operators to the returned EntityQuery throws instead of sending a
            // modified request. The server operation alone decides what comes back.
            return base.CreateQuery<global::MelvaBex.Customer>("GetFirstCustomer", null, false, false);
        }
        
        public EntityQuery<global::MelvaBex.Employee> GetFirstEmployeeQuery()
        {
            this.ValidateMethod("GetFirstEmployeeQuery", null);
            // Non-composable for the same reason as GetFirstCustomerQuery; results still merge
            // into the shared Employees set.
            return base.CreateQuery<global::MelvaBex.Employee>("GetFirstEmployee", null, false, false);
        }
        
        public EntityQuery<global::MelvaBex.RentalOrder> GetFirstRentalOrderQuery()
        {
            this.ValidateMethod("GetFirstRentalOrderQuery", null);
            // Also non-composable; whatever order it returns joins the RentalOrders set alongside
            // those from the other order queries.
            return base.CreateQuery<global::MelvaBex.RentalOrder>("GetFirstRentalOrder", null, false, false);
        }
        
        public EntityQuery<global::MelvaBex.RentalOrder> GetRentalOrderByCarIDQuery(int carID)
        {
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            // Boxed under carID to match BeginGetRentalOrderByCarID. GetRentalOrderByCarIDQuery(7)
            // gives one entry, carID = 7.
            parameters.Add("carID", carID);
            this.ValidateMethod("GetRentalOrderByCarIDQuery", parameters);
            return base.CreateQuery<global::MelvaBex.RentalOrder>("GetRentalOrderByCarID", parameters, false, true);
        }
        
        public EntityQuery<global::MelvaBex.RentalOrder> GetRentalOrderByIDQuery(global::System.Collections.Generic.IEnumerable<int> ids)
        {
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            // The whole sequence is stored as a single dictionary value under ids, matching the
            // IEnumerable<int> parameter of BeginGetRentalOrderByID. It goes out as a GET like the
            // other queries.
            parameters.Add("ids", ids);
            this.ValidateMethod("GetRentalOrderByIDQuery", parameters);
            return base.CreateQuery<global::MelvaBex.RentalOrder>("GetRentalOrderByID", parameters, false, true);
        }
        
        public EntityQuery<global::MelvaBex.RentalOrder> GetRentalOrdersQuery()
        {
            this.ValidateMethod("GetRentalOrdersQuery", null);
            // Composable query over all rental orders the server operation returns.
            return base.CreateQuery<global::MelvaBex.RentalOrder>("GetRentalOrders", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.RentalRate> GetRentalRatesQuery()
        {
            this.ValidateMethod("GetRentalRatesQuery", null);
            // Composable query feeding RentalRates; no parameters, so validation has nothing to
            // check beyond the method itself.
            return base.CreateQuery<global::MelvaBex.RentalRate>("GetRentalRates", null, false, true);
        }
        
        public EntityQuery<global::MelvaBex.Car> GetSpecificCarsQuery(int startRowIndex, int maximumRows, string sortExpression, string filterExpression)
        {
            // Four entries, each keyed by its parameter name in BeginGetSpecificCars. For
            // GetSpecificCarsQuery(40, 20, null, null), the dictionary holds startRowIndex 40,
            // maximumRows 20 and two null strings.
            global::System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add("startRowIndex", startRowIndex);
            parameters.Add("maximumRows", maximumRows);
            parameters.Add("sortExpression", sortExpression);
            parameters.Add("filterExpression", filterExpression);
            this.ValidateMethod("GetSpecificCarsQuery", parameters);
            // Composable as well, so a client-side Skip or Take would be applied on top of
            // whatever the server operation does with the four arguments.
            return base.CreateQuery<global::MelvaBex.Car>("GetSpecificCars", parameters, false, true);
        }
        #endregion
        /// <summary>
        /// Creates a new instance of the <see cref="EntityContainer"/> class.
        /// </summary>
        /// <returns>A new EntityContainer.</returns>
        protected override EntityContainer CreateEntityContainer()
        {
            // The base calls this to get its container. Returning the nested container is what
            // makes GetEntitySet succeed for the six entity types exposed above.
            return new PritaDexContextEntityContainer();
        }
        
        /// <summary>
        /// Service contract for the '<see cref="PritaDexContext"/>' DomainContext.
        /// </summary>
        [System.ServiceModel.ServiceContractAttribute()]
        public interface IPritaDexServiceContract
        {
            /// <summary>
            /// AsyncPattern = true tells WCF that this Begin method and the End method after it
            /// form one operation. The FaultContract lets server errors arrive as
            /// DomainServiceFault messages the client can read.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/CommitChanges", ReplyAction = "http://tempuri.org/PritaDexService/CommitChangesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/CommitChangesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            System.IAsyncResult BeginCommitChanges(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// End methods carry no attributes of their own; WCF takes the operation details from
            /// the matching Begin method. This bool becomes the InvokeOperation's Value.
            /// </summary>
            bool EndCommitChanges(System.IAsyncResult result);
            
            /// <summary>
            /// WebGet lets this operation be called with HTTP GET, which fits queries created with
            /// side effects set to false.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetCars", ReplyAction = "http://tempuri.org/PritaDexService/GetCarsResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetCarsDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetCars(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// The QueryResult wraps the returned cars; the base unpacks it into the Cars set.
            /// </summary>
            QueryResult<global::MelvaBex.Car> EndGetCars(System.IAsyncResult result);
            
            /// <summary>
            /// categoryID comes before callback and asyncState; in every Begin method here, the
            /// operation's own arguments come first and the two async values last.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetCarsByCategory", ReplyAction = "http://tempuri.org/PritaDexService/GetCarsByCategoryResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetCarsByCategoryDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetCarsByCategory(int categoryID, System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Car> EndGetCarsByCategory(System.IAsyncResult result);
            
            /// <summary>
            /// No WebGet here, unlike the query operations, because GetCarsCount is invoked with
            /// side effects and travels as a POST.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetCarsCount", ReplyAction = "http://tempuri.org/PritaDexService/GetCarsCountResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetCarsCountDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            System.IAsyncResult BeginGetCarsCount(string filterExpression, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// The int result surfaces as InvokeOperation&lt;int&gt;.Value on the client.
            /// </summary>
            int EndGetCarsCount(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetCategories", ReplyAction = "http://tempuri.org/PritaDexService/GetCategoriesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetCategoriesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetCategories(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Category> EndGetCategories(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetCustomers", ReplyAction = "http://tempuri.org/PritaDexService/GetCustomersResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetCustomersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetCustomers(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Customer> EndGetCustomers(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetEmployees", ReplyAction = "http://tempuri.org/PritaDexService/GetEmployeesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetEmployeesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetEmployees(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Employee> EndGetEmployees(System.IAsyncResult result);
            
            /// <summary>
            /// The GetFirst operations still return a QueryResult, so their result arrives in the
            /// same wrapped form as the list queries.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetFirstCustomer", ReplyAction = "http://tempuri.org/PritaDexService/GetFirstCustomerResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetFirstCustomerDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetFirstCustomer(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Customer> EndGetFirstCustomer(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetFirstEmployee", ReplyAction = "http://tempuri.org/PritaDexService/GetFirstEmployeeResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetFirstEmployeeDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetFirstEmployee(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Employee> EndGetFirstEmployee(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetFirstRentalOrder", ReplyAction = "http://tempuri.org/PritaDexService/GetFirstRentalOrderResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetFirstRentalOrderDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetFirstRentalOrder(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.RentalOrder> EndGetFirstRentalOrder(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetRentalOrderByCarID", ReplyAction = "http://tempuri.org/PritaDexService/GetRentalOrderByCarIDResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetRentalOrderByCarIDDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetRentalOrderByCarID(int carID, System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.RentalOrder> EndGetRentalOrderByCarID(System.IAsyncResult result);
            
            /// <summary>
            /// The ids sequence is the only operation argument, placed before the two async values.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetRentalOrderByID", ReplyAction = "http://tempuri.org/PritaDexService/GetRentalOrderByIDResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetRentalOrderByIDDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetRentalOrderByID(System.Collections.Generic.IEnumerable<int> ids, System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.RentalOrder> EndGetRentalOrderByID(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetRentalOrders", ReplyAction = "http://tempuri.org/PritaDexService/GetRentalOrdersResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetRentalOrdersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetRentalOrders(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.RentalOrder> EndGetRentalOrders(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetRentalRates", ReplyAction = "http://tempuri.org/PritaDexService/GetRentalRatesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetRentalRatesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetRentalRates(System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.RentalRate> EndGetRentalRates(System.IAsyncResult result);
            
            /// <summary>
            /// These four parameter names must stay equal to the dictionary keys in
            /// GetSpecificCarsQuery, because arguments are bound by name.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/GetSpecificCars", ReplyAction = "http://tempuri.org/PritaDexService/GetSpecificCarsResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/GetSpecificCarsDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetSpecificCars(int startRowIndex, int maximumRows, string sortExpression, string filterExpression, System.AsyncCallback callback, object asyncState);
            
            QueryResult<global::MelvaBex.Car> EndGetSpecificCars(System.IAsyncResult result);
            
            /// <summary>
            /// No method in this class calls SubmitChanges. The base DomainContext.SubmitChanges
            /// sends the pending Add, Edit and Remove changes from the entity sets through this
            /// pair.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/PritaDexService/SubmitChanges", ReplyAction = "http://tempuri.org/PritaDexService/SubmitChangesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/PritaDexService/SubmitChangesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            System.IAsyncResult BeginSubmitChanges(global::System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// The returned entries are the change set as the server sent it back, which the base
            /// uses to update the client entities it submitted.
            /// </summary>
            global::System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
        
        /// <summary>
        /// Contains all of the 'EntitySetOperations' for this <see cref="DomainContext"/>.
        /// </summary>
        internal sealed class PritaDexContextEntityContainer : EntityContainer
        {
            /// <summary>
            /// Each entity type gets exactly one set here. A type missing from this list would make
            /// its property above fail on access.
            /// </summary>
            public PritaDexContextEntityContainer()
            {
                // EntitySetOperations.All permits Add, Edit and Remove on the client. A narrower
                // flag would make the set throw on a disallowed operation instead of queuing the
                // change for SubmitChanges.
                this.CreateEntitySet<global::MelvaBex.Car>(EntitySetOperations.All);
                this.CreateEntitySet<global::MelvaBex.Category>(EntitySetOperations.All);
                this.CreateEntitySet<global::MelvaBex.Customer>(EntitySetOperations.All);
                this.CreateEntitySet<global::MelvaBex.Employee>(EntitySetOperations.All);
                this.CreateEntitySet<global::MelvaBex.RentalOrder>(EntitySetOperations.All);
                this.CreateEntitySet<global::MelvaBex.RentalRate>(EntitySetOperations.All);
            }
        }
    }
}
