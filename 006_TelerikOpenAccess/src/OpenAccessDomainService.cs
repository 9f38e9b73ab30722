using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.ServiceModel.DomainServices.Server;

using Telerik.OpenAccess.Ria;


namespace Telerik.OpenAccess
{

	/// <summary>
	/// An abstract class that can be derived to create a DomainService class specifically for exposing 
	/// application domain objects to client applications via WCF RIA Services.
	/// </summary>
	[DomainServiceDescriptionProvider( typeof( OpenAccessDomainServiceDescriptionProvider ) )]
	public abstract class OpenAccessDomainService<TContext> : DomainService where TContext : OpenAccessContext, new()
	{
		#region Member declarations

		/// <summary>
		/// Error code applied to exceptions resulting from inability to use or access a persistent entity. This
		/// may indicate the entity has been deleted, or its concurrency control version member cannot be accessed.
		/// (In the latter case, ObjectStateException may reported as an inner or nested exception).
		/// </summary>
		/// <remarks>
		/// This error code may also indicate that a graph of persistent entities to store was not closed under a
		/// required navigation property. For example, an entity may have a non-optional relationship to its
		/// parent in the object-oriented model, but that optional member was not included in the client submit changeset.
		///
		/// The error code may indicate a data provider limitation, insufficient security permissions, connectivity
		/// problem with host or database, etc.
		///
		/// It is not expected this error will be reported often. If it is, some investigation is warranted. For 
		/// example, if an entity is lost due to serialization issues let OpenAccess ORM time to cache its data
		/// before sending it to the client.
		/// </remarks>
		public const int Error_ObjectNotAccessible = 1001;
		/// <summary>
		/// Error code applied to exceptions resulting from concurrency control errors. This is
		/// reported when an update or delete fails because another user or process has changed the row in
		/// the database. This exception typically is not reported to clients individually, rather it
		/// provokes conflict resolution processing.
		/// </summary>
		public const int Error_ObjectVersionMismatch = 1002;
		/// <summary>
		/// Error code applied to exceptions resulting from inability to add an entity from client to object-relational
		/// context. This exception is raised after the ChangeSet has been prepared, but before store
		/// operations have been applied. This exception typically indicates some unexpected datastore
		/// problem (not a concurrency error).
		/// </summary>
		public const int Error_ObjectNotAdded = 1003;
		/// <summary>
		/// Error code applied to exceptions resulting from inability to schedule an entity for removal
		/// from the object-relational context. This exception is raised after the ChangeSet has been prepared, but before 
		/// store operations have been applied. This exception typically indicates some unexpected datastore
		/// problem (not a concurrency error). Note, the provider typically will not remove objects with a
		/// relational cascade delete option from the data context.
		/// </summary>
		public const int Error_ObjectNotDeleted = 1004;
		/// <summary>
		/// Error code applied to exceptions resulting from inability to create a new instance of an object relational type.
		/// This likely indicates an invalid assumption about the object-relational store, or a datastore problem.
		/// </summary>
		public const int Error_ObjectNotCreated = 1005;

		/// <summary>
		/// Error code for when an exception is thrown while trying to read an entity member. This is rare, but
		/// can indicate a problem with data access or provider interception, or incorrect use of deferred fetch.
		/// </summary>
		public const int Error_MemberRead = 1010;
		/// <summary>
		/// Error code for when an exception is thrown while trying to write an entity member. This is rare.
		/// </summary>
		public const int Error_MemberWrite = 1011;
		/// <summary>
		/// Error code for when store and client entities do not hold the same value for a member. This is rare. It
		/// may indicate a problem with a custom class got code, or problem with serialization or caching.
		/// It could be the member type does not properly implement Equals? (probably not)
		/// </summary>
		public const int Error_MemberCompare = 1012;

		/// <summary>
		/// Name of the optimistic locking property injected in the entity metadata when loaded as 
		/// part of a query.
		/// </summary>
		/// <remarks>
		/// This name contains a space in order to avoid conflicts with any normal entity members.
		/// </remarks>
		public const string VersionField = "OpenAccess Version";




		/// <summary>
		/// Created on first use by DataContext, and disposed only if it was ever created.
		/// </summary>
		private TContext _dataContext;

		/// <summary>
		/// Non-null only inside Submit. Every helper below treats null as success or as a no-op, so
		/// calling one outside a submit changes nothing.
		/// </summary>
		private AttachChanges _attach;

		/// <summary>
		/// Both manual flags default to false, so the Automatic* properties default to true and
		/// client instances are not kept.
		/// </summary>
		private bool _useClientInstances = false;
		private bool _manualAddRemove = false;
		private bool _manualCopy = false;

				#endregion

		#region Constructors

		/// <summary>
		/// Called by a derived class to initialize a new instance of this class.
		/// </summary>
		protected OpenAccessDomainService()
			: base()
		{
		}

		/// <summary>
		/// Called by the framework to dispose this instance.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( _dataContext != null ) )
				_dataContext.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the OpenAcces data context instance that this DomainService operates on.
		/// This instance is initialized on first use with a new data context instance.
		/// </summary>
		protected virtual TContext DataContext
		{
			get
			{
				if( _dataContext == null )
				{
					// Goes through the virtual CreateDataContext so a derived service can supply a
					// configured context.
					_dataContext = CreateDataContext();
				}
				return _dataContext;
			}
		}

		/// <summary>
		///  Gets or sets a value that determines if the persistent entities created by the object-relational provider 
		///  are used during the ChangeSet submit process.
		/// </summary>
		/// <remarks>If setting is false, RIA services will always see client changes as overwriting what is in the database.
		/// If setting is true, RIA services will apply the OpenAccess ORM concurrency behavior, except when explicitly in conflict 
		/// resolution context. The client changeset entities will be replaced by instances from the object-relational
		/// context, and the store changes will be preserved (the client data will not override existing data from other users).
		/// 
		/// This property is only evaluated once per submit process. Client changes that cannot be incorporated into the store entity
		/// (concurrency versions, client/server version mismatches, etc.) will be reported in RIA validation, causing the overall submit 
		/// to be aborted, pending interaction with the client. Client entities are only accessed in RIA validation
		/// callbacks.
		///
		/// The default is for object-relational store entities to be used in this context.
		/// </remarks>
		public bool UseClientInstancesDuringSubmit
		{
			get
			{
				return _useClientInstances;
			}
			set
			{
				_useClientInstances = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if AddChainChange and DeleteChainChange operations should use default processing.
		/// The value is true by default.
		/// </summary>
		public bool AutomaticContextOperations
		{
			get
			{
				return !_manualAddRemove;
			}
			set
			{
				_manualAddRemove = !value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if CopyChange operations should use default processing.
		/// The value is true by default.
		/// </summary>
		public bool AutomaticCopyOperations
		{
			get
			{
				return !_manualCopy;
			}
			set
			{
				_manualCopy = !value;
			}
		}


		#endregion

		#region Service Methods

		/// <summary>
		/// Initializes the domain service with the given context.
		/// </summary>
		/// <param name="context">The domain service context, which provides user state.</param>
		public override void Initialize(
			System.ServiceModel.DomainServices.Server.DomainServiceContext context)
		{
			base.Initialize( context );
		}

		/// <summary>
		/// Durring a query, the framework reads entities from the object-relational store and entity graph 
		/// servers. This method fixes up the entities and also any Extra metadata items (besides the
		/// InvokeOp requests that may follow).
		/// </summary>
		/// <param name="queryDescription"></param>
		/// <param name="validationErrors"></param>
		/// <param name="totalCount"></param>
		/// <returns></returns>
		public override IEnumerable Query(
			System.ServiceModel.DomainServices.Server.QueryDescription queryDescription,
			out IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> validationErrors,
			out int totalCount )
		{
			return base.Query( queryDescription, out validationErrors, out totalCount );
		}

		/// <summary>
		/// Provides support for efficient RIA queries computing entity counts.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="query"></param>
		/// <returns></returns>
		protected override int Count<T>( IQueryable<T> query )
		{
			return query.Count();
		}


		/// <summary>
		/// Invokes the specified operation and returns its result.
		/// </summary>
		/// <param name="invokeDescription">The description of the operation to perform.</param>
		/// <param name="validationErrors">Any validation errors.</param>
		/// <returns>The result of invoking the operation.</returns>
		public override object Invoke(
			System.ServiceModel.DomainServices.Server.InvokeDescription invokeDescription,
			out IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> validationErrors )
		{
			return base.Invoke( invokeDescription, out validationErrors );
		}

		#region Change processing
		/// <summary>
		/// First called during submit of a ChangeSet. If false, the Submit process does nothing, and the ChangeSet
		/// entities will be entirely unmodified.
		/// </summary>
		/// <returns></returns>
		protected override bool AuthorizeChangeSet()
		{
			return base.AuthorizeChangeSet();
		}

		/// <summary>
		/// Executes the change set.
		/// </summary>
		/// <returns>true if the method succeeds, false if it fails.</returns>
		protected override bool ExecuteChangeSet()
		{
			bool ret = true;

			// OpenAccess ORM process before changes applied in database
			// Add entities to data context not already present; delete entities for removal
			if( AutomaticCopyOperations )
				ret = ExecuteCopyOperations();

			if( ret && AutomaticContextOperations )
				ret = ExecuteContextOperations();

			// swap RIA entities to be store instances
			if( ret && !UseClientInstancesDuringSubmit )
				SwapAllStoreEntities();

			if( ret )
				ret = base.ExecuteChangeSet();

			return ret;
		}


		/// <summary>
		/// Calls user's PersistChangeSet implementation, or the default key fixup implementation if not defined.
		/// </summary>
		/// <returns></returns>
		protected override bool PersistChangeSet()
		{
			// Always ends in CommitChanges, which returns true or throws, never false.
			return CommitChanges();
		}

		/// <summary>
		/// Provides an integration point for synchronizing client and server entities after Submit processing
		/// end to end. Can also support changes made from the server.
		/// </summary>
		/// <param name="changeSet"></param>
		/// <returns></returns>
		public override bool Submit( global::System.ServiceModel.DomainServices.Server.ChangeSet changeSet )
		{
			bool ret = false;
			try
			{
				// create a helper class to synchronize entities with client entities
				this._attach = new AttachChanges( changeSet, DataContext, FinalSwap, OnConcurrencyConflict, OnInaccessibleEntity, this.ServiceDescription );

				ret = base.Submit( changeSet );
			}
			finally
			{
				_attach = null;
			}
			return ret;
		}

		protected override bool ValidateChangeSet()
		{
			bool ret = false;
			// check user validation (with access to client entities)
			if( ret = ValidateChangeSetRules() )
			{
				// check concurrency control issues...
				if( ret = ValidateStoreEntities() )
					ret = ValidateConcurrencyControl();
			}

			return ret;
		}
		/// <summary>
		/// Invokes the default behavior for performing validation of the current change set.
		/// </summary>
		/// <returns></returns>
		protected bool ValidateChangeSetRules()
		{
			return base.ValidateChangeSet();
		}

		#endregion
		#endregion


		#region Support methods

		/// <summary>
		/// Called automatically when a new DataContext instance is necessary. Instantiates the
		/// provided OpenAccessContext instance.
		/// </summary>
		/// <returns></returns>
		protected virtual TContext CreateDataContext()
		{
			return new TContext();
		}

		/// <summary>
		/// Default method used to check concurrency control. Returns false if concurrency issues
		/// exist, and must be resolved in order to continue the Submit process.
		/// Delegates to the context instance by default.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ValidateConcurrencyControl()
		{
			// With no helper, no concurrency conflict is reported.
			return null == _attach ? true : _attach.CheckConcurrencyControl();
		}

		/// <summary>
		/// Default method used to assure that store facing entities are available to replace
		/// client entities during the Submit process.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ValidateStoreEntities()
		{
			return null == _attach ? true : _attach.ConfirmStoreEntities();
		}

		/// <summary>
		/// Default method to apply copy operations between detached entities and entities in 
		/// the object-relational context. This method applies only when AutomaticCopyOperations is true.
		/// Delegates to a helper class.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ExecuteCopyOperations()
		{
			return null == _attach ? true : _attach.CopyChanges();
		}

		/// <summary>
		/// Default method used to Commit a transaction during the Submit process.
		/// </summary>
		/// <returns></returns>
		public virtual bool CommitChanges()
		{
			try
			{
				// AggregateAll asks the context to gather every concurrency conflict in the
				// commit, instead of stopping at the first one.
				DataContext.SaveChanges(ConcurrencyConflictsProcessingMode.AggregateAll);
			}
			catch( Exception err )
			{
				// Failures raised through reflection arrive wrapped, so the inner exception is
				// rethrown to surface the real cause.
				TargetInvocationException t = err as TargetInvocationException;
				if( t != null )
					err = t.InnerException;
				throw err;
			}

			return true;
		}

		/// <summary>
		/// Default method used to apply change operations to the OpenAccess context. This method
		/// only applies when AutomaticContextOperations is true.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ExecuteContextOperations()
		{
			return null == _attach ? true : _attach.PerformAddRemove();
		}

		/// <summary>
		/// Default method to create copies of client change instances using store entities.
		/// </summary>
		protected virtual void SwapAllStoreEntities()
		{
			if( null != _attach )
				_attach.SwapAllEntities();
		}

		/// <summary>
		/// Default method to provide an opportunity replace a client change instance with a store entity.
		/// Only occurs when UseClientInstancesDuringSubmit is false.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="final"></param>
		protected virtual void SwapStoreEntity( ChangeSetEntry entry, bool final )
		{
			if( null != _attach )
				_attach.SwapEntity( entry, final );
		}

		/// <summary>
		/// Utility method to access the ChangeSetEntry corresponding with a client entity instance.
		/// May be called as a side affect of an instance access.
		/// </summary>
		/// <param name="clientOrStoreEntity">client entity value to find</param>
		/// <param name="changeSetEntry">change set store entry, if found. set null first.</param>
		/// <returns>TRUE if the entity was found.</returns>
		protected bool TryGetChangeSetEntry( object clientOrStoreEntity, out ChangeSetEntry changeSetEntry )
		{
			// Cleared first, so a false result always comes with a null entry.
			changeSetEntry = null;
			if( null != _attach )
				changeSetEntry = _attach.FindChangeSetEntry( clientOrStoreEntity );
			return null != changeSetEntry;
		}

		/// <summary>
		/// Callback intended to be overriden by domain service implementations. Called toward the end of
		/// the Submit process to replace store entities with client instances after synchronization
		/// has completed. Only called when UseClientInstanceDuringSubmit is true.
		/// </summary>
		/// <param name="clientEntity">Client entity instance</param>
		/// <param name="entry">ChangeSetEntry member holding client and original entities.</param>
		protected virtual void FinalSwap( object clientEntity, ChangeSetEntry entry )
		{
			// Passes final = true to tell the swap that synchronization has finished.
			SwapStoreEntity( entry, true );
		}

		/// <summary>
		/// Callback action for adding operations to the ChangeSet.
		/// </summary>
		/// <param name="entry">CS entry with client changes</param>
		/// <param name="conflictMembers">Members that have concurrency conflict versions with store members.</param>
		/// <returns></returns>
		protected virtual bool OnConcurrencyConflict( ChangeSetEntry entry, IEnumerable<string> conflictMembers )
		{
			return null == _attach ? true : _attach.ReportConcurrencyConflict( entry, conflictMembers );
		}

		/// <summary>
		/// Invoked when RIA services wishes to resolve something inaccessible in the object-relational 
		/// context, or that was not able to be attached to such a context. This is might be because
		/// the object is scheduled for delete, or reveals a concurrency control version mismatch. Provides
		/// an opportunity for error reporting or exception remembering. 
		/// </summary>
		/// <param name="entry">RIA ChangeSet entry marked as inaccessible</param>
		/// <param name="exception">the internal exception explaining why the entity was not available</param>
		/// <returns></returns>
		protected virtual bool OnInaccessibleEntity( ChangeSetEntry entry, Exception exception )
		{
			return null == _attach ? true : _attach.ReportUnresolvable( entry, exception );
		}
		#endregion

	}
}
