// Stands in for the ORM's context (Telerik.OpenAccess.OpenAccessContext and its base), Database.GetContext,
// IObjectContext and IObjectScope. The database is kept in memory, one per connection string, shared
// by every context opened on it; SaveChanges checks optimistic concurrency by each type's strategy.
namespace Telerik.OpenAccess
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Telerik.OpenAccess.Metadata;
	using Telerik.OpenAccess.SPI;
	using Telerik.OpenAccess.SPI.dataobjects;

	public enum OptimisticConcurrencyControlStrategy
	{
		NotSet,
		None,
		Changed,
		All,
		Version,
		ForceVersion,
		Timestamp
	}

	public enum ConcurrencyConflictsProcessingMode
	{
		/// <summary>Every conflict of a commit is gathered into one failure.</summary>
		AggregateAll
	}

	public interface IObjectContext
	{
	}

	public interface IObjectScope : IObjectContext
	{
	}

	public static class Database
	{
		/// <summary>The context managing the instance, or null when it is not managed.</summary>
		public static IObjectContext GetContext( object entity )
		{
			return ( (PersistenceCapable)entity ).OpenAccessEnhancedGetPersistenceManager() as IObjectContext;
		}
	}

	public abstract class OpenAccessContextBase : IObjectScope, IPersistenceManager, IDisposable
	{
		private sealed class Row
		{
			internal Dictionary<string, object> Values;
			internal int Version;
		}

		/// <summary>The stored rows of each database, by connection string.</summary>
		private static readonly Dictionary<string, Dictionary<ObjectKey, Row>> databases = new Dictionary<string, Dictionary<ObjectKey, Row>>();

		private readonly Dictionary<ObjectKey, Row> rows;
		private readonly Dictionary<ObjectKey, ManagedState> managed = new Dictionary<ObjectKey, ManagedState>();
		private readonly List<PersistenceCapable> added = new List<PersistenceCapable>();

		protected OpenAccessContextBase( string connectionString, MetadataContainer metadata )
		{
			Metadata = metadata;
			lock( databases )
			{
				if( !databases.TryGetValue( connectionString, out rows ) )
					databases[ connectionString ] = rows = new Dictionary<ObjectKey, Row>();
			}
		}

		public MetadataContainer Metadata { get; private set; }

		/// <summary>
		/// GetAll here loads every stored instance whose type name equals T's full name at once and
		/// returns that list as a queryable, so any filter runs in memory; the ORM's GetAll gives a
		/// deferred query that is translated for the database.
		/// </summary>
		public IQueryable<T> GetAll<T>()
		{
			lock( rows )
			{
				return rows.Keys.Where( k => k.TypeName == typeof( T ).FullName ).ToList()
					.Select( k => (T)Load( k ) ).ToList().AsQueryable();
			}
		}

		public object GetObjectByKey( ObjectKey key )
		{
			lock( rows )
			{
				if( !managed.ContainsKey( key ) && !rows.ContainsKey( key ) )
					throw new InvalidOperationException( "No object with key " + key + " is stored." );
				return Load( key );
			}
		}

		/// <summary>Schedules a new instance for insert; adding a managed or already added one does nothing.</summary>
		public void Add( object entity )
		{
			PersistenceCapable pc = (PersistenceCapable)entity;
			if( FindState( pc ) == null && !added.Contains( pc ) )
				added.Add( pc );
		}

		public void Delete( object entity )
		{
			PersistenceCapable pc = (PersistenceCapable)entity;
			if( added.Remove( pc ) )
				return;
			ManagedState state = FindState( pc );
			if( state == null )
				throw new InvalidOperationException( "The object is not managed by this context." );
			state.Deleted = true;
		}

		/// <summary>
		/// The mode argument is ignored. Every conflict is gathered before anything is written, so
		/// one conflict leaves all rows, versions and pending inserts as they were. The failure is
		/// a plain InvalidOperationException, not the ORM's own concurrency exception.
		/// </summary>
		public void SaveChanges( ConcurrencyConflictsProcessingMode mode )
		{
			lock( rows )
			{
				List<string> conflicts = new List<string>();
				List<ManagedState> changed = new List<ManagedState>();
				foreach( ManagedState state in managed.Values )
				{
					Dictionary<string, object> current = ReadValues( state.Type, state.Entity );
					IEnumerable<string> dirty = current.Keys.Where( m => !Equals( current[ m ], state.Original[ m ] ) ).ToList();
					if( !state.Deleted && !dirty.Any() )
						continue;
					changed.Add( state );
					Row row;
					if( !rows.TryGetValue( state.Key, out row ) )
						conflicts.Add( state.Key + " was deleted" );
					else if( IsVersioned( state.Type ) ? row.Version != state.Version : ConflictMembers( state, dirty, row ).Any() )
						conflicts.Add( state.Key + " was changed" );
				}
				foreach( PersistenceCapable pc in added )
				{
					if( !IsNewIdentity( pc ) && rows.ContainsKey( ObjectKey.Create( pc ) ) )
						conflicts.Add( ObjectKey.Create( pc ) + " already exists" );
				}
				if( conflicts.Count > 0 )
					throw new InvalidOperationException( "Optimistic concurrency conflicts: " + string.Join( "; ", conflicts ) );

				foreach( ManagedState state in changed )
				{
					if( state.Deleted )
					{
						rows.Remove( state.Key );
						managed.Remove( state.Key );
						state.Entity.OpenAccessEnhancedReplaceStateManager( null );
						continue;
					}
					Row row = rows[ state.Key ];
					row.Values = ReadValues( state.Type, state.Entity );
					row.Version++;
					state.Original = new Dictionary<string, object>( row.Values );
					state.Version = row.Version;
				}
				foreach( PersistenceCapable pc in added )
				{
					MetaPersistentType type = MetadataContainer.Find( pc.GetType() );
					if( IsNewIdentity( pc ) )
						AssignIdentity( type, pc );
					ObjectKey key = new ObjectKey( type, pc );
					rows[ key ] = new Row { Values = ReadValues( type, pc ), Version = 1 };
					Manage( key, type, pc );
				}
				added.Clear();
			}
		}

		/// <summary>
		/// The stamp is this store's own row counter. It starts at 1 and rises on each save, for
		/// Version, ForceVersion and Timestamp alike, rather than coming from a version or
		/// timestamp column.
		/// </summary>
		object IPersistenceManager.getOptimisticLockingValue( object pc )
		{
			ManagedState state = FindState( (PersistenceCapable)pc );
			if( state == null || !IsVersioned( state.Type ) )
				return null;
			return state.Version;
		}

		/// <summary>
		/// Dispose here only forgets this context's managed and pending instances. Those instances
		/// keep their state manager, and the shared rows stay, since there is no connection to
		/// close.
		/// </summary>
		public void Dispose()
		{
			managed.Clear();
			added.Clear();
		}

		/// <summary>The type's own strategy, or the mapping's default when it sets none.</summary>
		private OptimisticConcurrencyControlStrategy StrategyOf( MetaPersistentType type )
		{
			OptimisticConcurrencyControlStrategy cc = type.OptimisticConcurrencyControlStrategy;
			return cc == OptimisticConcurrencyControlStrategy.NotSet ? Metadata.DefaultMapping.OptimisticConcurrencyControlStrategy : cc;
		}

		private bool IsVersioned( MetaPersistentType type )
		{
			OptimisticConcurrencyControlStrategy cc = StrategyOf( type );
			return cc == OptimisticConcurrencyControlStrategy.Version || cc == OptimisticConcurrencyControlStrategy.ForceVersion
				|| cc == OptimisticConcurrencyControlStrategy.Timestamp;
		}

		/// <summary>Members whose stored value is no longer the one this context loaded: the changed ones, or all of them.</summary>
		private IEnumerable<string> ConflictMembers( ManagedState state, IEnumerable<string> dirty, Row row )
		{
			OptimisticConcurrencyControlStrategy cc = StrategyOf( state.Type );
			if( cc == OptimisticConcurrencyControlStrategy.None )
				return Enumerable.Empty<string>();
			IEnumerable<string> members = cc == OptimisticConcurrencyControlStrategy.Changed && !state.Deleted ? dirty : row.Values.Keys;
			return members.Where( m => !Equals( row.Values[ m ], state.Original[ m ] ) );
		}

		private ManagedState FindState( PersistenceCapable pc )
		{
			ObjectKey key = pc.OpenAccessEnhancedGetObjectId() as ObjectKey;
			ManagedState state;
			if( key != null && managed.TryGetValue( key, out state ) && ReferenceEquals( state.Entity, pc ) )
				return state;
			return null;
		}

		/// <summary>The instance managed under the key, made from its stored row on first use.</summary>
		private object Load( ObjectKey key )
		{
			ManagedState state;
			if( managed.TryGetValue( key, out state ) )
				return state.Entity;
			MetaPersistentType type = Metadata.PersistentTypes.First( t => t.FullName == key.TypeName );
			PersistenceCapable pc = (PersistenceCapable)Activator.CreateInstance( type.ClrType );
			Row row = rows[ key ];
			foreach( KeyValuePair<string, object> v in row.Values )
				type.ClrType.GetProperty( v.Key ).SetValue( pc, v.Value, null );
			Manage( key, type, pc ).Version = row.Version;
			return pc;
		}

		private ManagedState Manage( ObjectKey key, MetaPersistentType type, PersistenceCapable pc )
		{
			ManagedState state = new ManagedState( this, key, type, pc );
			state.Original = ReadValues( type, pc );
			pc.OpenAccessEnhancedReplaceStateManager( state );
			managed[ key ] = state;
			return state;
		}

		private static Dictionary<string, object> ReadValues( MetaPersistentType type, object entity )
		{
			return type.Columns.ToDictionary( m => m.PropertyName, m => type.ClrType.GetProperty( m.PropertyName ).GetValue( entity, null ) );
		}

		/// <summary>A single integer identity left at 0 is given by the store.</summary>
		private static bool IsNewIdentity( PersistenceCapable pc )
		{
			object[] values = new ObjectKey( MetadataContainer.Find( pc.GetType() ), pc ).KeyValues;
			return values.Length == 1 && Equals( values[ 0 ], 0 );
		}

		private void AssignIdentity( MetaPersistentType type, PersistenceCapable pc )
		{
			// A new integer key is one more than the largest stored key of the type, so the first
			// insert gets 1. It does not come from the ORM's key generator.
			int next = 1 + rows.Keys.Where( k => k.TypeName == type.FullName ).Select( k => (int)k.KeyValues[ 0 ] ).DefaultIfEmpty( 0 ).Max();
			type.ClrType.GetProperty( type.Columns.First().PropertyName ).SetValue( pc, next, null );
		}

		/// <summary>What this context knows of one managed instance: its key, loaded values and version.</summary>
		private sealed class ManagedState : StateManager
		{
			internal readonly OpenAccessContextBase Context;
			internal readonly ObjectKey Key;
			internal readonly MetaPersistentType Type;
			internal readonly PersistenceCapable Entity;
			internal Dictionary<string, object> Original;
			internal int Version;
			internal bool Deleted;

			internal ManagedState( OpenAccessContextBase context, ObjectKey key, MetaPersistentType type, PersistenceCapable entity )
			{
				Context = context;
				Key = key;
				Type = type;
				Entity = entity;
			}

			StateManager StateManager.ReplacingStateManager( PersistenceCapable pc, StateManager sm ) { return sm; }
			IPersistenceManager StateManager.GetPersistenceManager( PersistenceCapable pc ) { return Context; }
			IObjectId StateManager.GetObjectId( PersistenceCapable pc ) { return Key; }
			short StateManager.ReplacingFlags( PersistenceCapable pc ) { return PersistenceCapable_Fields.READ_WRITE_OK; }

			// The members below serve the enhancer's field access and state queries, which hand-written entities do not use.
			T StateManager.GetField<T>( PersistenceCapable pc, int field, T currentValue ) { throw new NotSupportedException(); }
			T? StateManager.GetNullableField<T>( PersistenceCapable pc, int field, T? currentValue ) { throw new NotSupportedException(); }
			void StateManager.SetField<T>( PersistenceCapable pc, int field, T currentValue, T newValue ) { throw new NotSupportedException(); }
			void StateManager.SetNullableField<T>( PersistenceCapable pc, int field, T? currentValue, T? newValue ) { throw new NotSupportedException(); }
			void StateManager.ProvidedField<T>( PersistenceCapable pc, int field, T currentValue ) { throw new NotSupportedException(); }
			void StateManager.ProvidedNullableField<T>( PersistenceCapable pc, int field, T? currentValue ) { throw new NotSupportedException(); }
			T StateManager.ReplacingField<T>( PersistenceCapable pc, int field ) { throw new NotSupportedException(); }
			T? StateManager.ReplacingNullableField<T>( PersistenceCapable pc, int field ) { throw new NotSupportedException(); }
			object StateManager.GetObjectField( PersistenceCapable pc, int field, object currentValue ) { throw new NotSupportedException(); }
			string StateManager.GetStringField( PersistenceCapable pc, int field, string currentValue ) { throw new NotSupportedException(); }
			bool StateManager.IsLoaded( PersistenceCapable pc, int field ) { throw new NotSupportedException(); }
			bool StateManager.IsDeleted( PersistenceCapable pc ) { throw new NotSupportedException(); }
			bool StateManager.IsPersistent( PersistenceCapable pc ) { throw new NotSupportedException(); }
			bool StateManager.IsNew( PersistenceCapable pc ) { throw new NotSupportedException(); }
			bool StateManager.IsDirty( PersistenceCapable pc, string fieldName ) { throw new NotSupportedException(); }
			bool StateManager.IsTransactional( PersistenceCapable pc ) { throw new NotSupportedException(); }
			void StateManager.MakeDirty( PersistenceCapable pc, string fieldName ) { throw new NotSupportedException(); }
			void StateManager.PreSerialize( PersistenceCapable pc ) { throw new NotSupportedException(); }
			void StateManager.ProvidedObjectField( PersistenceCapable pc, int field, object currentValue ) { throw new NotSupportedException(); }
			void StateManager.ProvidedStringField( PersistenceCapable pc, int field, string currentValue ) { throw new NotSupportedException(); }
			object StateManager.ReplacingObjectField( PersistenceCapable pc, int field ) { throw new NotSupportedException(); }
			string StateManager.ReplacingStringField( PersistenceCapable pc, int field ) { throw new NotSupportedException(); }
			void StateManager.SetObjectField( PersistenceCapable pc, int field, object currentValue, object newValue ) { throw new NotSupportedException(); }
			void StateManager.SetStringField( PersistenceCapable pc, int field, string currentValue, string newValue ) { throw new NotSupportedException(); }
		}
	}

	public abstract class OpenAccessContext : OpenAccessContextBase
	{
		/// <param name="connectionString">Names the in-memory database; contexts on the same name share it.</param>
		protected OpenAccessContext( string connectionString, MetadataContainer metadata )
			: base( connectionString, metadata )
		{
		}
	}
}
