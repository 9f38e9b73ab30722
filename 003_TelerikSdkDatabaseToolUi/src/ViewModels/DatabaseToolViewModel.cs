/*
 * Backs a WPF dialog for choosing a SQL Server server and a database on it, and for creating,
 * attaching, scripting against, dropping or detaching a database. Two BackgroundWorkers do the
 * slow lookups. The server worker starts in the constructor and fills AvailableServers. The
 * database worker starts when the server, login mode, user name or password changes, provided
 * CanConnect holds and it is idle, and it fills AvailableDatabases. The view binds to the
 * ForBinding properties, which combine a CanChange flag with the flag DatabaseAction enables, so a
 * field is editable only when both allow it. OK runs the chosen action through DatabaseEngine,
 * stores the ServerCredentials it used in Credentials, tests the connection and closes the dialog
 * with a true result; Run shows that dialog modally.
 */
namespace Telerik.Sdk.DatabaseToolUi.ViewModels
{
    #region References

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telerik.Sdk.DatabaseEngine;
    using Telerik.Sdk.DatabaseToolUi.Contracts;
    using Telerik.Sdk.DatabaseToolUi.Utils;
    using MessageBox = System.Windows.Forms.MessageBox;

    #endregion

    /// <summary>
    /// Exported through MEF; the container builds it with the constructor marked
    /// ImportingConstructor, which limits server discovery to local servers.
    /// </summary>
    [Export]
    public class DatabaseToolViewModel : ViewModelBase<IDatabaseToolView>, IDisposable
    {
        /// <summary>
        /// The only entry ever put into availableDataSources, so SelectedDataSource starts as this
        /// string.
        /// </summary>
        private const string MSSQLDataSourceName = "Microsoft SQL Server (SqlClient)";
        /// <summary>
        /// Fixed at construction; every server discovery run passes this value to
        /// DatabaseUtils.GetRefreshedServerInformation.
        /// </summary>
        private readonly bool localOnly;

        /// <summary>
        /// Backing list for AvailableDataSources, filled with a single entry in the constructor.
        /// </summary>
        public IList<string> availableDataSources;

        private string selectedDataSource;
        private IEnumerable<DataServerInformation> availableServers;
        private bool canChangeServer;
        private string selectedServer;
        private IList<DatabaseInstance> availableDatabases;
        private DatabaseInstance selectedDatabase;
        private Authentication authentication;
        private string userName;
        private string password;
        private bool inputEnabled;
        private string attachFile;
        private string executeFile;
        private string desiredDatabaseName;
        private bool canChangeDatabaseName;
        private string databaseName;
        private string initialDirectory;
        private DatabaseAction databaseAction;
        private bool canChangeDatabaseAction;
        private bool selectEnabled;
        private bool attachEnabled;
        private bool executeEnabled;
        private string logicalName;
        private bool canChangeLogicalName;
        private bool canChangeAttachFile;
        private bool canChangeExecuteSqlScript;
        /// <summary>
        /// Minimum server version; AvailableServersForBinding drops any discovered server below it.
        /// </summary>
        private Version requiredServerVersion;
        private bool isStandalone;

        /// <summary>
        /// Runs the server lookup off the UI thread; FindDatabaseServers starts it only when it is
        /// not already running.
        /// </summary>
        private readonly BackgroundWorker serverDiscoveryWorker;
        /// <summary>
        /// Runs the database list lookup off the UI thread; UpdateAvailableDatabases starts it only
        /// when idle, so a request made during a run starts no second run.
        /// </summary>
        private readonly BackgroundWorker databaseDiscoveryWorker;
        private bool isBusy;
        private string busyIndicatorText;
        private readonly ICommand refreshServersCommand;
        private readonly ICommand okCommand;
        private readonly ICommand cancelCommand;
        private readonly ICommand detachCommand;
        private readonly ICommand testConnectionCommand;

        public event EventHandler DbServerDiscoveryCompleted;

        public event EventHandler SelectedServerChanged;

        /// <summary>
        /// MEF entry point: discovery is limited to local servers.
        /// </summary>
        [ImportingConstructor]
        public DatabaseToolViewModel(IDatabaseToolView view)
            : this(view, true)
        {
        }

        /// <summary>
        /// Builds a non-standalone dialog that lists servers at or above
        /// SqlServerVersions.MsSql2005.
        /// </summary>
        public DatabaseToolViewModel(IDatabaseToolView view, bool localServersOnly)
            : this(view, localServersOnly, false, SqlServerVersions.MsSql2005)
        {
        }

        /// <summary>
        /// Sets up the data source list, the editable flags, both workers and the commands, in that
        /// order. It then starts server discovery at once, so the busy indicator is on when the
        /// constructor returns.
        /// </summary>
        public DatabaseToolViewModel(IDatabaseToolView view, bool localServersOnly, bool isStandalone, Version requiredServerVersion)
            : base(view)
        {
            this.availableDataSources = new List<string>();
            this.availableDataSources.Add(MSSQLDataSourceName);
            this.SelectedDataSource = this.AvailableDataSources.FirstOrDefault();
            this.localOnly = localServersOnly;
            // SelectEnabled is set directly rather than through the DatabaseAction setter. The
            // select controls therefore start enabled, and the attach and execute flags stay false
            // whatever the default action value is.
            this.SelectEnabled = true;
            this.CanChangeDatabaseAction = true;
            this.CanChangeDatabaseName = true;
            this.CanChangeLogicalName = true;
            this.CanChangeAttachFile = true;
            this.CanChangeExecuteSqlScript = true;
            this.IsStandalone = isStandalone;
            this.requiredServerVersion = requiredServerVersion;

            // Neither worker reports progress or supports cancellation; a run always goes to
            // completion.
            this.serverDiscoveryWorker = new BackgroundWorker();
            this.serverDiscoveryWorker.WorkerReportsProgress = false;
            this.serverDiscoveryWorker.WorkerSupportsCancellation = false;
            this.serverDiscoveryWorker.DoWork += this.serverDiscoveryWorker_DoWork;
            this.serverDiscoveryWorker.RunWorkerCompleted += this.serverDiscoveryWorker_RunWorkerCompleted;

            this.databaseDiscoveryWorker = new BackgroundWorker();
            this.databaseDiscoveryWorker.WorkerReportsProgress = false;
            this.databaseDiscoveryWorker.WorkerSupportsCancellation = false;
            this.databaseDiscoveryWorker.DoWork += this.databaseDiscoveryWorker_DoWork;
            this.databaseDiscoveryWorker.RunWorkerCompleted += this.databaseDiscoveryWorker_RunWorkerCompleted;

            // OK is the only command given a CanExecute predicate; the other four are created
            // without one.
            this.refreshServersCommand = new RelayCommand(o => this.RefreshServersAction());
            this.okCommand = new RelayCommand(o => this.OKAction(), a => this.IsOkayEnabled);
            this.cancelCommand = new RelayCommand(o => this.CancelAction());
            this.detachCommand = new RelayCommand(o => this.DetachAction());
            this.testConnectionCommand = new RelayCommand(o => this.TestConnectionAction());

            // Must come after the workers are created, because FindDatabaseServers starts
            // serverDiscoveryWorker.
            this.RefreshServersAction();
        }

        /// <summary>
        /// Gets or sets the required server version to return from the AvailableServersForBinding property.</summary>
        public Version RequiredServerVersion
        {
            get { return this.requiredServerVersion; }
            set
            {
                this.requiredServerVersion = value;
                OnPropertyChanged("RequiredServerVersion");
                // AvailableServersForBinding filters by this value, so bound server lists refresh
                // when it changes.
                OnPropertyChanged("AvailableServersForBinding");
            }
        }

        internal bool LocalOnly
        {
            get { return this.localOnly; }
        }

        public string Description { get; set; }

        internal bool IsStandalone
        {
            get { return this.isStandalone; }
            set
            {
                this.isStandalone = value;
                // Both visibility properties are computed from this flag, so both are
                // re-announced.
                OnPropertyChanged("DetachVisibility");
                OnPropertyChanged("DescriptionVisibility");
            }
        }

        /// <summary>
        /// Standalone mode shows the detach control; DescriptionVisibility is always the opposite
        /// value.
        /// </summary>
        public Visibility DetachVisibility
        {
            get { return this.IsStandalone ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility DescriptionVisibility
        {
            get { return this.IsStandalone ? Visibility.Collapsed : Visibility.Visible; }
        }

        public IEnumerable<string> AvailableDataSources
        {
            get { return this.availableDataSources; }
        }

        public string SelectedDataSource
        {
            get { return this.selectedDataSource; }
            set
            {
                this.selectedDataSource = value;
                OnPropertyChanged("SelectedDataSource");
            }
        }

        /// <summary>
        /// Set by OKAction to the credentials it built, including the database name or attach file
        /// name the chosen action added.
        /// </summary>
        public ServerCredentials Credentials { get; set; }

        public IEnumerable<DataServerInformation> AvailableServers
        {
            get { return this.availableServers; }
            set
            {
                this.availableServers = value;
                OnPropertyChanged("AvailableServers");
                // The filtered names depend on this list, so both properties are re-announced.
                OnPropertyChanged("AvailableServersForBinding");
            }
        }

        /// <summary>
        /// A deferred query: each enumeration filters the current AvailableServers against the
        /// current RequiredServerVersion and yields names only. Example: servers at versions 9.0
        /// and 8.0 with a required 9.0 yield just the first name, since 9.0 &gt;= 9.0 holds.
        /// </summary>
        public IEnumerable<string> AvailableServersForBinding
        {
            get
            {
                if (this.AvailableServers != null)
                {
                    return (from srv in this.AvailableServers
                            where srv.Version >= this.RequiredServerVersion
                            select srv.Name);
                }

                // An empty sequence rather than null keeps bindings and the FirstOrDefault in
                // BindAvailableServers working before the first discovery completes.
                return Enumerable.Empty<string>();
            }
        }

        public bool CanChangeServer
        {
            get { return this.canChangeServer; }
            set
            {
                this.canChangeServer = value;
                OnPropertyChanged("CanChangeServer");
            }
        }

        public string SelectedServer
        {
            get
            {
                return this.selectedServer;
            }

            set
            {
                // Only a real change reloads the database list; assigning the same server again
                // starts no lookup.
                if (this.selectedServer != value)
                {
                    this.selectedServer = value;
                    OnPropertyChanged("SelectedServer");
                    this.UpdateAvailableDatabases();
                }
            }
        }

        /// <summary>
        /// Raised from the database lookup completion, not from the SelectedServer setter. Copying
        /// the delegate first keeps the null check and the call on the same set of handlers.
        /// </summary>
        private void OnSelectedServerChanged()
        {
            EventHandler handler = this.SelectedServerChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public IList<DatabaseInstance> AvailableDatabases
        {
            get { return this.availableDatabases; }
            set
            {
                // Reference comparison: a new list with the same contents still raises the change.
                if (this.availableDatabases != value)
                {
                    this.availableDatabases = value;
                    OnPropertyChanged("AvailableDatabases");
                }
            }
        }

        public DatabaseInstance SelectedDatabase
        {
            get { return this.selectedDatabase; }
            set
            {
                if (this.selectedDatabase != value)
                {
                    selectedDatabase = value;
                    OnPropertyChanged("SelectedDatabase");
                }
            }
        }

        public Authentication Authentication
        {
            get
            {
                return this.authentication;
            }

            set
            {
                if (this.authentication != value)
                {
                    this.authentication = value;
                    OnPropertyChanged("Authentication");
                    // The user name and password fields are editable only for UserPassword; any
                    // other mode is sent as a local login by GetServerConnectCredentials.
                    this.InputEnabled = value == Authentication.UserPassword;
                    // The login mode is part of the connection string, so the database list is
                    // looked up again.
                    this.UpdateAvailableDatabases();
                }
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                // There is no equality check, so each assignment, even of the same text, may start
                // another database lookup when CanConnect holds and the worker is idle.
                this.userName = value;
                OnPropertyChanged("UserName");
                this.UpdateAvailableDatabases();
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                // Like UserName, every assignment requests a new database lookup.
                this.password = value;
                OnPropertyChanged("Password");
                this.UpdateAvailableDatabases();
            }
        }

        public bool InputEnabled
        {
            get { return this.inputEnabled; }
            set
            {
                this.inputEnabled = value;
                OnPropertyChanged("InputEnabled");
            }
        }

        public string AttachFile
        {
            get
            {
                return this.attachFile;
            }

            set
            {
                this.attachFile = value;
                OnPropertyChanged("AttachFile");

                // A path holding the DataDirectory token is not parsed as a file path; OKAction
                // later hands such a path straight to the credentials.
                if (!string.IsNullOrEmpty(this.attachFile) && !this.AttachFile.Contains(ConnectionStringSpecialAttributes.DataDirectory))
                {
                    var fileInfo = new System.IO.FileInfo(this.attachFile);
                    // Removes the extension text from the file name to get the logical name.
                    // Example: C:\Data\Sales.mdf has Name Sales.mdf and Extension .mdf, so
                    // LogicalName becomes Sales. Replace removes every occurrence, so
                    // Sales.mdf.mdf also gives Sales.
                    this.LogicalName = fileInfo.Name.Replace(fileInfo.Extension, string.Empty);
                }
            }
        }

        public string ExecuteFile
        {
            get { return this.executeFile; }
            set
            {
                if (this.executeFile != value)
                {
                    this.executeFile = value;
                    OnPropertyChanged("ExecuteFile");
                }
            }
        }

        public string DesiredDatabaseName
        {
            get { return this.desiredDatabaseName; }
            set
            {
                // DatabaseName raises the change for bindings; this property raises none of its
                // own.
                this.desiredDatabaseName = value;
                this.DatabaseName = value;
            }
        }

        public string DatabaseName
        {
            get
            {
                return this.databaseName;
            }

            set
            {
                if (this.databaseName != value)
                {
                    this.databaseName = value;
                    OnPropertyChanged("DatabaseName");
                }
            }
        }

        public bool CanChangeDatabaseName
        {
            get { return this.canChangeDatabaseName; }
            set
            {
                this.canChangeDatabaseName = value;
                OnPropertyChanged("CanChangeDatabaseName");
                OnPropertyChanged("CanChangeDatabaseNameForBinding");
            }
        }

        /// <summary>
        /// Editable only while the Select or create action is active and CanChangeDatabaseName also
        /// allows it.
        /// </summary>
        public bool CanChangeDatabaseNameForBinding
        {
            get
            {
                if (!this.SelectEnabled)
                {
                    return false;
                }

                return this.canChangeDatabaseName;
            }
        }

        public string InitialDirectory
        {
            get
            {
                return this.initialDirectory;
            }

            set
            {
                if (this.initialDirectory != value)
                {
                    this.initialDirectory = value;
                    OnPropertyChanged("InitialDirectory");
                }
            }
        }

        /// <summary>
        /// A server must be chosen. Local login needs nothing more; user and password login also
        /// needs a non-empty user name, while the password may be empty.
        /// </summary>
        public bool CanConnect
        {
            get { return (SelectedServer != null) && (!InputEnabled || !string.IsNullOrEmpty(this.UserName)); }
        }

        public DatabaseAction DatabaseAction
        {
            get
            {
                return this.databaseAction;
            }

            set
            {
                this.databaseAction = value;
                // At most one of the three flags turns on, for its matching action; Drop or any
                // other value leaves all three off. Each setter re-announces its ForBinding
                // properties.
                this.SelectEnabled = this.DatabaseAction == DatabaseAction.SelectOrCreate;
                this.AttachEnabled = this.DatabaseAction == DatabaseAction.Attach;
                this.ExecuteEnabled = this.DatabaseAction == DatabaseAction.ExecuteSQLScript;
                OnPropertyChanged("DatabaseAction");
            }
        }

        public bool CanChangeDatabaseAction
        {
            get { return this.canChangeDatabaseAction; }
            set
            {
                this.canChangeDatabaseAction = value;
                OnPropertyChanged("CanChangeDatabaseAction");
            }
        }

        public bool SelectEnabled
        {
            get { return this.selectEnabled; }
            set
            {
                this.selectEnabled = value;
                OnPropertyChanged("SelectEnabled");
                // CanChangeDatabaseNameForBinding reads this flag, so it is re-announced too.
                OnPropertyChanged("CanChangeDatabaseNameForBinding");
            }
        }

        public bool AttachEnabled
        {
            get { return this.attachEnabled; }
            set
            {
                this.attachEnabled = value;
                OnPropertyChanged("AttachEnabled");
                // Both attach binding flags are gated by AttachEnabled and must be re-read.
                OnPropertyChanged("CanChangeLogicalNameForBinding");
                OnPropertyChanged("CanChangeAttachFileForBinding");
            }
        }

        public bool ExecuteEnabled
        {
            get { return this.executeEnabled; }
            set
            {
                this.executeEnabled = value;
                OnPropertyChanged("ExecuteEnabled");
                // The script binding flag is gated by ExecuteEnabled and must be re-read.
                OnPropertyChanged("CanChangeExecuteSqlScriptForBinding");
            }
        }

        public string LogicalName
        {
            get
            {
                return this.logicalName;
            }

            set
            {
                if (this.logicalName != value)
                {
                    this.logicalName = value;
                    OnPropertyChanged("LogicalName");
                }
            }
        }

        public bool CanChangeLogicalName
        {
            get { return this.canChangeLogicalName; }
            set
            {
                this.canChangeLogicalName = value;
                OnPropertyChanged("CanChangeLogicalName");
                OnPropertyChanged("CanChangeLogicalNameForBinding");
            }
        }

        /// <summary>
        /// Same rule as CanChangeDatabaseNameForBinding, gated by AttachEnabled.
        /// </summary>
        public bool CanChangeLogicalNameForBinding
        {
            get
            {
                if (!this.AttachEnabled)
                {
                    return false;
                }

                return this.canChangeLogicalName;
            }
        }

        public bool CanChangeAttachFile
        {
            get
            {
                return this.canChangeAttachFile;
            }

            set
            {
                this.canChangeAttachFile = value;
                OnPropertyChanged("CanChangeAttachFile");
                OnPropertyChanged("CanChangeAttachFileForBinding");
            }
        }

        /// <summary>
        /// Gated by AttachEnabled, like the logical name flag.
        /// </summary>
        public bool CanChangeAttachFileForBinding
        {
            get
            {
                if (!this.AttachEnabled)
                {
                    return false;
                }

                return this.canChangeAttachFile;
            }
        }

        public bool CanChangeExecuteSqlScript
        {
            get { return this.canChangeExecuteSqlScript; }
            set
            {
                this.canChangeExecuteSqlScript = value;
                OnPropertyChanged("CanChangeExecuteSqlScript");
                OnPropertyChanged("CanChangeExecuteSqlScriptForBinding");
            }
        }

        /// <summary>
        /// Gated by ExecuteEnabled: the script path is editable only for the script action.
        /// </summary>
        public bool CanChangeExecuteSqlScriptForBinding
        {
            get
            {
                if (!this.ExecuteEnabled)
                {
                    return false;
                }

                return this.canChangeExecuteSqlScript;
            }
        }

        public ICommand RefreshServersCommand
        {
            get { return this.refreshServersCommand; }
        }

        /// <summary>
        /// Bound to the refresh command and also called once by the constructor.
        /// </summary>
        private void RefreshServersAction()
        {
            this.FindDatabaseServers(this.localOnly);
        }

        private void serverDiscoveryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; the server list reaches the completion handler through
            // e.Result.
            e.Result = DatabaseUtils.GetRefreshedServerInformation(this.localOnly);
        }

        private void serverDiscoveryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The servers are null if the worker threw (reading e.Result would rethrow its error)
            // or returned some other type. BindAvailableServers then sets AvailableServers to
            // null, and AvailableServersForBinding turns that into an empty list.
            IEnumerable<DataServerInformation> servers = e.Error == null ? e.Result as IEnumerable<DataServerInformation> : null;

            // Dispatcher.CurrentDispatcher belongs to the thread raising this handler, so Invoke
            // runs the block synchronously on that thread. BackgroundWorker raises completion on
            // the context captured by RunWorkerAsync, which is the UI thread when started from it.
            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                                                     {
                                                         this.BindAvailableServers(servers);

                                                         this.IsBusy = false;
                                                         this.BusyIndicatorText = string.Empty;
                                                     }));
        }

        /// <summary>
        /// Turns the busy indicator on even when a search is already running; that run's completion
        /// turns it off again.
        /// </summary>
        protected virtual void FindDatabaseServers(bool localOnly)
        {
            this.IsBusy = true;
            this.BusyIndicatorText = "Searching for Servers...";

            if (!this.serverDiscoveryWorker.IsBusy)
            {
                this.serverDiscoveryWorker.RunWorkerAsync();
            }
        }

        protected void BindAvailableServers(IEnumerable<DataServerInformation> servers)
        {
            this.AvailableServers = servers;
            // Keeps a non-null selection across refreshes, even if that server is no longer
            // listed. Only an empty selection takes the first name that passes the version filter,
            // and that assignment starts a database lookup.
            if (this.SelectedServer == null)
            {
                this.SelectedServer = this.AvailableServersForBinding.FirstOrDefault();
            }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public ICommand OKCommand
        {
            get { return this.okCommand; }
        }

        /// <summary>
        /// Handles OK. It builds fresh credentials, runs the action chosen in DatabaseAction, and
        /// closes the dialog only when the action succeeds and a connection with Credentials works.
        /// A failed action has shown its own message or returned quietly, and the dialog stays
        /// open.
        /// </summary>
        private void OKAction()
        {
            if (!this.CanConnect)
            {
                this.ShowMessage("A connection cannot be established with the specified connection settings!");
                return;
            }

            // Stored in the public property so the settings stay available after the dialog
            // closes; each case below adds the database name its action needs.
            this.Credentials = this.GetServerConnectCredentials();

            var result = true;

            switch (this.DatabaseAction)
            {
                case DatabaseAction.SelectOrCreate:
                    this.Credentials.DatabaseName = this.DatabaseName;
                    // An existing name is just selected; a name not found in AvailableDatabases is
                    // created first. Example: with the list {Northwind}, typing Orders creates
                    // Orders, while typing Northwind creates nothing.
                    if (this.EnteredDatabaseIsNew)
                    {
                        result = this.CreateAction();
                    }

                    break;

                case DatabaseAction.Attach:
                    this.Credentials.DatabaseName = this.LogicalName;

                    // A DataDirectory path can't be checked or attached here. It is stored in
                    // AttachDBFileName, and the dialog closes without attaching or testing the
                    // connection.
                    if (!string.IsNullOrEmpty(this.AttachFile) && this.AttachFile.Contains(ConnectionStringSpecialAttributes.DataDirectory))
                    {
                        this.Credentials.AttachDBFileName = this.AttachFile;
                        this.CloseAction();
                        return;
                    }
                    
                    result = this.AttachAction();
                    break;

                // No database name is put into Credentials for this action, so the connection test
                // below runs without one.
                case DatabaseAction.ExecuteSQLScript:
                    result = this.ExecuteSQLAction();
                    break;

                // Drop skips the connection test below, which would target the name just dropped;
                // the dialog closes only when DropAction succeeds.
                case DatabaseAction.Drop:
                    this.Credentials.DatabaseName = this.DatabaseName;

                    if (this.DropAction())
                    {
                        this.CloseAction();
                    }

                    return;

                // An unrecognised action fails without a message and leaves the dialog open.
                default:
                    result = false;
                    break;
            }

            if (!result)
            {
                return;
            }

            // Uses the stored Credentials, so the database name the case set above is part of the
            // check.
            bool connectResult = this.CanConnectToInstance();

            if (connectResult)
            {
                this.CloseAction();
            }
            else
            {
                this.ShowMessage("Connection failed!");
            }
        }

        /// <summary>
        /// CanExecute predicate of OKCommand. Drop and any other action always pass; CanConnect is
        /// not part of it and is checked when OK runs.
        /// </summary>
        public bool IsOkayEnabled
        {
            get
            {
                // Select or create needs an item selected in the list or a new name typed. OK
                // stays disabled until one of the two is given.
                if (this.DatabaseAction == DatabaseAction.SelectOrCreate && this.SelectedDatabase == null && string.IsNullOrEmpty(this.DatabaseName))
                {
                    return false;
                }

                if (this.DatabaseAction == DatabaseAction.ExecuteSQLScript && string.IsNullOrEmpty(this.ExecuteFile))
                {
                    return false;
                }

                // Attach needs both the file and the logical name; the AttachFile setter usually
                // fills the latter.
                if (this.DatabaseAction == DatabaseAction.Attach && (string.IsNullOrEmpty(this.AttachFile) || string.IsNullOrEmpty(this.LogicalName)))
                {
                    return false;
                }
                
                return true;
            }
        }

        /// <summary>
        /// Does nothing if the view is not visible; otherwise a true DialogResult marks the dialog
        /// as accepted before it closes.
        /// </summary>
        private void CloseAction()
        {
            if (this.View.IsVisible)
            {
                this.View.DialogResult = true;
                this.View.Close();
            }
        }

        public ICommand CancelCommand
        {
            get { return this.cancelCommand; }
        }

        /// <summary>
        /// Same as CloseAction but with a false DialogResult.
        /// </summary>
        private void CancelAction()
        {
            if (this.View.IsVisible)
            {
                this.View.DialogResult = false;
                this.View.Close();
            }
        }

        public ICommand DetachCommand
        {
            get { return this.detachCommand; }
        }

        /// <summary>
        /// Does nothing without a selected database. Only DatabaseToolException is caught and
        /// shown; any other exception leaves the command.
        /// </summary>
        private void DetachAction()
        {
            if (this.SelectedDatabase == null)
            {
                return;
            }

            try
            {
                this.Detach();
            }
            catch (Telerik.Sdk.DatabaseEngine.DatabaseToolException ex)
            {
                this.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Detaches SelectedDatabase, not the typed DatabaseName, then reloads the list
        /// synchronously on the calling thread.
        /// </summary>
        protected internal virtual void Detach()
        {
            var credentials = this.GetServerConnectCredentials();
            var dbEngine = new Telerik.Sdk.DatabaseEngine.DatabaseEngine
            {
                ConnectionString = credentials.ToString(),
                DatabaseName = this.SelectedDatabase.DatabaseName
            };

            dbEngine.Detach();
            this.AvailableDatabases = DatabaseUtils.GetDatabaseInstances(credentials.ToString());
        }

        public ICommand TestConnectionCommand
        {
            get { return this.testConnectionCommand; }
        }

        /// <summary>
        /// With Select or create and a name already on the server, the test includes that database.
        /// A new name, or any other action, tests the server alone, because that database is not
        /// there to open.
        /// </summary>
        protected internal void TestConnectionAction()
        {
            var credentials = this.GetServerConnectCredentials();

            if (this.DatabaseAction == DatabaseAction.SelectOrCreate && !this.EnteredDatabaseIsNew)
            {
                credentials.DatabaseName = this.DatabaseName;
            }

            string result = this.TestConnection(credentials);
            this.ShowMessage(result);
        }

        /// <summary>
        /// True when there is no list, the list is empty, or no non-null entry has exactly the
        /// typed name. The == comparison is ordinal and case-sensitive, so Northwind listed and
        /// northwind typed counts as new.
        /// </summary>
        protected internal bool EnteredDatabaseIsNew
        {
            get
            {
                return this.AvailableDatabases == null || this.AvailableDatabases.Count == 0 ||
                       this.AvailableDatabases.Where(t => t != null && t.DatabaseName == this.DatabaseName).FirstOrDefault() == null;
            }
        }

        /// <summary>
        /// Returns DatabaseUtils' result text, which TestConnectionAction shows unchanged.
        /// </summary>
        protected internal virtual string TestConnection(ServerCredentials credentials)
        {
            return DatabaseUtils.TestConnection(credentials.ToString());
        }

        /// <summary>
        /// Builds new credentials from the current selection on each call, so a caller can add a
        /// database name without affecting others. IsLocal is true when the user fields are
        /// disabled, and a missing server becomes an empty name.
        /// </summary>
        private ServerCredentials GetServerConnectCredentials()
        {
            var credentials = new ServerCredentials
                                  {
                                      ServerName = this.SelectedServer != null ? this.SelectedServer : string.Empty,
                                      ConnectionTimeout = 2,
                                      IsLocal = !this.InputEnabled,
                                      UserName = this.UserName,
                                      Password = this.Password
                                  };

            return credentials;
        }

        protected internal virtual void UpdateAvailableDatabases()
        {
            // When connecting is not possible, the list is cleared at once instead of searched.
            if (this.CanConnect)
            {
                // A running lookup is not restarted. Changes made meanwhile are picked up only if
                // its DoWork has not yet read the properties.
                if (!this.databaseDiscoveryWorker.IsBusy)
                {
                    this.IsBusy = true;
                    this.BusyIndicatorText = "Searching for Databases...";
                    this.databaseDiscoveryWorker.RunWorkerAsync();
                }
            }
            else
            {
                this.AvailableDatabases = null;
            }
        }

        private void databaseDiscoveryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reads the view model's properties from the worker thread when the work starts, not
            // when the lookup was requested.
            var credentials = this.GetServerConnectCredentials();

            string connectionString = credentials.ToString();
            var availableDatabases = DatabaseUtils.GetDatabaseInstances(connectionString);

            e.Result = availableDatabases;
        }

        /// <summary>
        /// Like the server handler, a failed worker or a non-list result clears AvailableDatabases.
        /// </summary>
        private void databaseDiscoveryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that failed (reading e.Result would rethrow its error) or returned a
            // non-list clears AvailableDatabases. EnteredDatabaseIsNew then treats any entered
            // name as new.
            IList<DatabaseInstance> dbs = e.Error == null ? e.Result as IList<DatabaseInstance> : null;

            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                                                     {
                                                         this.AvailableDatabases = dbs;
                                                         // Raised only after the new list is in place, so
                                                         // handlers see the databases of the current server.
                                                         this.OnSelectedServerChanged();

                                                         this.IsBusy = false;
                                                         this.BusyIndicatorText = string.Empty;

                                                         // Makes WPF's CommandManager raise RequerySuggested,
                                                         // so commands listening to it re-check CanExecute,
                                                         // OK with IsOkayEnabled among them.
                                                         CommandManager.InvalidateRequerySuggested();
                                                     }));
        }

        public string BusyIndicatorText
        {
            get { return this.busyIndicatorText; }
            set
            {
                this.busyIndicatorText = value;
                OnPropertyChanged("BusyIndicatorText");
            }
        }

        /// <summary>
        /// Blocks until the dialog closes; the outcome is in the view's DialogResult and in
        /// Credentials.
        /// </summary>
        public void Run()
        {
            this.View.ShowDialog();
        }

        /// <summary>
        /// Reads the Credentials OKAction stored, so it must run after OKAction set them; with null
        /// Credentials the ToString call throws.
        /// </summary>
        protected internal virtual bool CanConnectToInstance()
        {
            return DatabaseUtils.CanConnect(this.Credentials.ToString());
        }

        /// <summary>
        /// A missing file returns false with no message, so OK simply leaves the dialog open. After
        /// that the extension is checked, and only a DatabaseToolException from Attach becomes a
        /// message.
        /// </summary>
        protected internal virtual bool AttachAction()
        {
            if (!System.IO.File.Exists(this.AttachFile))
            {
                return false;
            }

            var fileInfo = new System.IO.FileInfo(this.AttachFile);
            // The extension check ignores case, as Windows file names do.
            if (!fileInfo.Extension.Equals(".mdf", StringComparison.OrdinalIgnoreCase))
            {
                this.ShowMessage("The file has an extension different from .mdf.");
                return false;
            }

            try
            {
                this.Attach();
                return true;
            }
            catch (Telerik.Sdk.DatabaseEngine.DatabaseToolException ex)
            {
                this.ShowMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Attaches AttachFile under LogicalName through DatabaseEngine.Execute, then reloads the
        /// database list on the calling thread.
        /// </summary>
        protected internal virtual void Attach()
        {
            var credentials = this.GetServerConnectCredentials();
            var databaseEngine = new Telerik.Sdk.DatabaseEngine.DatabaseEngine
            {
                ConnectionString = credentials.ToString(),
                DatabaseName = this.LogicalName,
                Path = this.AttachFile
            };

            databaseEngine.Execute();

            this.AvailableDatabases = DatabaseUtils.GetDatabaseInstances(credentials.ToString());
        }

        /// <summary>
        /// Follows AttachAction for scripts: a missing file is a silent false and a non-.sql file
        /// is rejected with a message.
        /// </summary>
        protected internal virtual bool ExecuteSQLAction()
        {
            if (!System.IO.File.Exists(this.ExecuteFile))
            {
                return false;
            }

            var fileInfo = new System.IO.FileInfo(this.ExecuteFile);
            // The extension check ignores case, as Windows file names do.
            if (!fileInfo.Extension.Equals(".sql", StringComparison.OrdinalIgnoreCase))
            {
                this.ShowMessage("The file has an extension different from .sql.");
                return false;
            }

            try
            {
                this.ExecuteSQL();
                return true;
            }
            catch (Telerik.Sdk.DatabaseEngine.DatabaseToolException ex)
            {
                this.ShowMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// No DatabaseName is given to the engine, so the script runs on the connection the
        /// credentials describe, with no database chosen.
        /// </summary>
        protected internal virtual void ExecuteSQL()
        {
            var credentials = this.GetServerConnectCredentials();
            var databaseEngine = new Telerik.Sdk.DatabaseEngine.DatabaseEngine
            {
                ConnectionString = credentials.ToString(),
                Path = this.ExecuteFile
            };

            databaseEngine.Execute();

            this.AvailableDatabases = DatabaseUtils.GetDatabaseInstances(credentials.ToString());
        }

        /// <summary>
        /// Turns a DatabaseToolException from CreateDatabase into a message and false; OKAction
        /// then skips the connection test.
        /// </summary>
        protected internal virtual bool CreateAction()
        {
            try
            {
                this.CreateDatabase();
                return true;
            }
            catch (Telerik.Sdk.DatabaseEngine.DatabaseToolException ex)
            {
                this.ShowMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates DatabaseName on the selected server and refreshes AvailableDatabases, so
        /// EnteredDatabaseIsNew no longer reports that name as new.
        /// </summary>
        protected internal virtual void CreateDatabase()
        {
            var credentials = this.GetServerConnectCredentials();
            var databaseEngine = new Telerik.Sdk.DatabaseEngine.DatabaseEngine
            {
                ConnectionString = credentials.ToString(),
                DatabaseName = this.DatabaseName
            };

            databaseEngine.Create();

            this.AvailableDatabases = DatabaseUtils.GetDatabaseInstances(credentials.ToString());
        }

        /// <summary>
        /// Turns a DatabaseToolException from DropDatabase into a message and false; OKAction then
        /// leaves the dialog open.
        /// </summary>
        protected internal virtual bool DropAction()
        {
            try
            {
                this.DropDatabase();
                return true;
            }
            catch (Telerik.Sdk.DatabaseEngine.DatabaseToolException ex)
            {
                this.ShowMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Drops the typed DatabaseName, unlike Detach which uses SelectedDatabase, then reloads
        /// the list.
        /// </summary>
        protected internal virtual void DropDatabase()
        {
            var credentials = this.GetServerConnectCredentials();
            var databaseEngine = new Telerik.Sdk.DatabaseEngine.DatabaseEngine
            {
                ConnectionString = credentials.ToString(),
                DatabaseName = this.DatabaseName
            };

            databaseEngine.Drop();

            this.AvailableDatabases = DatabaseUtils.GetDatabaseInstances(credentials.ToString());
        }

        /// <summary>
        /// Every user message in this class passes through here; a subclass can override it to
        /// replace the Windows Forms message box.
        /// </summary>
        protected internal virtual void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Unhooks each handler before disposing its worker, so a completion raised afterwards no
        /// longer calls into this object. With disposeManaged false nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                if (this.serverDiscoveryWorker != null)
                {
                    this.serverDiscoveryWorker.DoWork -= this.serverDiscoveryWorker_DoWork;
                    this.serverDiscoveryWorker.RunWorkerCompleted -= this.serverDiscoveryWorker_RunWorkerCompleted;
                    this.serverDiscoveryWorker.Dispose();
                }

                if (this.databaseDiscoveryWorker != null)
                {
                    this.databaseDiscoveryWorker.DoWork -= this.databaseDiscoveryWorker_DoWork;
                    this.databaseDiscoveryWorker.RunWorkerCompleted -= this.databaseDiscoveryWorker_RunWorkerCompleted;
                    this.databaseDiscoveryWorker.Dispose();
                }
            }
        }

        /// <summary>
        /// Copying the delegate first keeps the null check and the call on the same set of
        /// handlers.
        /// </summary>
        protected void OnDbServerDiscoveryCompleted()
        {
            EventHandler handler = this.DbServerDiscoveryCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup; the class declares no finalizer that would call the false
            // path.
            this.Dispose(true);
        }
    }
}
