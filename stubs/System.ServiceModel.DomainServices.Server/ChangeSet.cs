// Stands in for WCF RIA Services' ChangeSet, ChangeSetEntry, DomainOperation and ValidationResultInfo:
// the client's changes handed to DomainService.Submit, with the errors and conflicts found on them.
namespace System.ServiceModel.DomainServices.Server
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	public enum DomainOperation
	{
		None,
		Insert,
		Update,
		Delete
	}

	public sealed class ChangeSet
	{
		private readonly List<Action> transforms = new List<Action>();
		private readonly List<KeyValuePair<object, object>> replacements = new List<KeyValuePair<object, object>>();

		public ChangeSet( IEnumerable<ChangeSetEntry> changeSetEntries )
		{
			ChangeSetEntries = changeSetEntries.ToList().AsReadOnly();
		}

		public ReadOnlyCollection<ChangeSetEntry> ChangeSetEntries { get; private set; }

		public bool HasError
		{
			get { return ChangeSetEntries.Any( e => e.ConflictMembers != null || ( e.ValidationErrors != null && e.ValidationErrors.Any() ) ); }
		}

		/// <summary>Registers a transform run after the changes are persisted, to bring the client entity up to the stored one.</summary>
		public void Associate<TEntity, TStoreEntity>( TEntity clientEntity, TStoreEntity storeEntity, Action<TEntity, TStoreEntity> storeToClientTransform )
		{
			transforms.Add( () => storeToClientTransform( clientEntity, storeEntity ) );
		}

		/// <summary>Has the returned entity sent back to the client in place of the client entity.</summary>
		public void Replace( object clientEntity, object returnedEntity )
		{
			replacements.Add( new KeyValuePair<object, object>( clientEntity, returnedEntity ) );
		}

		internal void Complete()
		{
			foreach( Action transform in transforms )
				transform();
			foreach( KeyValuePair<object, object> r in replacements )
			{
				foreach( ChangeSetEntry entry in ChangeSetEntries.Where( e => ReferenceEquals( e.Entity, r.Key ) ) )
					entry.Entity = r.Value;
			}
		}
	}

	public sealed class ChangeSetEntry
	{
		/// <param name="originalEntity">The entity as the client first had it, for updates; else null.</param>
		public ChangeSetEntry( object entity, object originalEntity, DomainOperation operation )
		{
			Entity = entity;
			OriginalEntity = originalEntity;
			Operation = operation;
		}

		public object Entity { get; set; }

		public object OriginalEntity { get; private set; }

		public object StoreEntity { get; set; }

		public DomainOperation Operation { get; private set; }

		/// <summary>For each association member, the positions in the change set of the entities it refers to.</summary>
		public IDictionary<string, int[]> Associations { get; set; }

		public IEnumerable<ValidationResultInfo> ValidationErrors { get; set; }

		public IEnumerable<string> ConflictMembers { get; set; }

		public bool IsDeleteConflict { get; set; }
	}

	public sealed class ValidationResultInfo
	{
		public ValidationResultInfo( string message, int errorCode, string stackTrace, IEnumerable<string> sourceMemberNames )
		{
			Message = message;
			ErrorCode = errorCode;
			StackTrace = stackTrace;
			SourceMemberNames = sourceMemberNames;
		}

		public string Message { get; private set; }

		public int ErrorCode { get; private set; }

		public string StackTrace { get; private set; }

		public IEnumerable<string> SourceMemberNames { get; private set; }
	}
}
