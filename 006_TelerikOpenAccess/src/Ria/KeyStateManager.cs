namespace Telerik.OpenAccess.Ria
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;

	using Telerik.OpenAccess.SPI;
	using Telerik.OpenAccess.SPI.dataobjects;


	/// <summary>
	/// State manager that holds object key and version information until connected to a
	/// persistence manager instance.
	/// </summary>
	internal sealed class KeyStateManager : Telerik.OpenAccess.SPI.dataobjects.StateManager, IObjectId
	{
		#region Instance members

		/// <summary>
		/// Node of a singly linked list mapping a field slot to its value. New nodes go to the
		/// head, SetValue reuses an existing node, so each slot appears at most once and lookups
		/// are linear.
		/// </summary>
		private sealed class KV
		{
			internal int slot;
			internal object value;
			internal KV next;
		};

		private readonly string version;
		private readonly ObjectKey key;
		/// <summary>
		/// This is the only instance this manager serves. Check makes every StateManager call for
		/// any other instance throw.
		/// </summary>
		private readonly PersistenceCapable detached;
		private KV values;

		/// <summary>
		/// v must be a string[] with at least two entries, as built by GetClientValue: [0] is the
		/// XML form of the ObjectKey and [1] is the version text. Any other type fails the cast,
		/// and a shorter array fails the indexing.
		/// </summary>
		internal KeyStateManager( object v, PersistenceCapable o )
		{
			// load the key and version information
			string[] sx = (string[])v;
			key = DeserializeKey( sx[ 0 ] );
			version = sx[ 1 ];
			detached = o;
		}

		/// <summary>
		/// The string form of this manager is the version stamp, not the key.
		/// </summary>
		public override string ToString()
		{
			return version;
		}

		/// <summary>
		/// Retrieves the object id attached to the persistence capable instance.
		/// </summary>
		/// <param name="pc">PC object</param>
		/// <returns>the object id.</returns>
		internal static ObjectKey GetFrom( PersistenceCapable pc )
		{
			// Returns null for a managed instance, or for a detached instance carrying no
			// KeyStateManager.
			KeyStateManager s = pc.OpenAccessEnhancedGetObjectId() as KeyStateManager;
			if( s != null )
				return s.key;
			else
				return null;
		}

		internal string GetClientVersion()
		{
			return version;
		}

		/// <summary>
		/// Retrieves the value for optimistic locking on the persistence capable instance. 
		/// </summary>
		/// <param name="pc">PC object</param>
		/// <returns>the version string</returns>
		internal static string GetVersion( PersistenceCapable pc )
		{
			// "+" stands for the version whenever there is no persistence manager or no optimistic
			// locking value.
			string ver = "+";
			object val = null;
			IPersistenceManager pm = pc.OpenAccessEnhancedGetPersistenceManager();
			if( pm != null )
				val = pm.getOptimisticLockingValue( pc );

			if( val != null )
			{
				// A DateTime stamp is sent as its tick count, so the text does not depend on date
				// formatting. For example, one second is 10000000 ticks.
				if( val is DateTime )
					ver = ( ( (DateTime)val ).Ticks.ToString() );
				else
					ver = val.ToString();
			}

			return ver;
		}

		/// <summary>
		/// Creates the object to send on the client for this server data object instance.
		/// </summary>
		/// <param name="persistenceCapable">the PC instance</param>
		/// <returns>a string[] with correct serialization information. This should be registered with the serializer.</returns>
		internal static object GetClientValue( object persistenceCapable )
		{
			// make sure we have an object id and version stamp for the object.
			PersistenceCapable p = persistenceCapable as PersistenceCapable;
			if( p == null )
				throw new ArgumentException( "Object not persistence capable.", "persistenceCapable" );

			// Both entries stay null when a detached instance has no KeyStateManager to copy from.
			string[] sx = new string[ 2 ];
			// there are two possible states. Either the pc is managed and still associated with 
			// a persistence manager, or the pc is detached and is hitchhiking with the 
			// object id and version contained in a URI.
			if( p.OpenAccessEnhancedGetPersistenceManager() != null )
			{
				// managed object; determine the URI, which contains the object id and version
				sx[ 0 ] = SerializeKey( ObjectKey.Create( persistenceCapable ) );
				sx[ 1 ] = GetVersion( p );
			}
			else
			{
				// detached state. Do the KSM dance.
				KeyStateManager ksm = p.OpenAccessEnhancedGetObjectId() as KeyStateManager;
				if( ksm != null )
				{
					sx[ 0 ] = SerializeKey( ksm.key );
					sx[ 1 ] = ksm.version;
				}
			}

			return sx;
		}

		#region StateManager methods
		StateManager StateManager.ReplacingStateManager( PersistenceCapable pc, StateManager sm )
		{
			Check( pc );
			// Hands over to the incoming manager, so the ORM can take the instance back from this
			// holder.
			return sm;
		}

		IPersistenceManager StateManager.GetPersistenceManager( PersistenceCapable pc )
		{
			Check( pc );
			// Null is how a detached instance reports that no persistence manager owns it.
			return null;
		}

		T StateManager.GetField<T>( PersistenceCapable pc, int field, T currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		T? StateManager.GetNullableField<T>( PersistenceCapable pc, int field, T? currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.SetField<T>( PersistenceCapable pc, int field, T currentValue, T newValue )
		{
			Check( pc );
			// Values written while detached are kept by slot so the Replacing* calls can return
			// them later.
			StoreValue( field, newValue );
		}

		void StateManager.SetNullableField<T>( PersistenceCapable pc, int field, T? currentValue, T? newValue )
		{
			Check( pc );
			if( newValue.HasValue )
				StoreValue( field, newValue.Value );
			else
				StoreValue( field, null );
		}

		void StateManager.ProvidedField<T>( PersistenceCapable pc, int field, T currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.ProvidedNullableField<T>( PersistenceCapable pc, int field, T? currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		T StateManager.ReplacingField<T>( PersistenceCapable pc, int field )
		{
			Check( pc );
			// Throws ArgumentOutOfRangeException for a slot never stored. A slot stored as null
			// cannot be unboxed to a non-nullable value type T.
			return (T)FindValue( field ).value;
		}

		T? StateManager.ReplacingNullableField<T>( PersistenceCapable pc, int field )
		{
			Check( pc );
			return (T?)FindValue( field ).value;
		}

		#region Methods for read-only access through 4.4 API. Generic methods above are preferable.
		object StateManager.GetObjectField( PersistenceCapable pc, int field, object currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		IObjectId StateManager.GetObjectId( PersistenceCapable pc )
		{
			Check( pc );
			return this;
		}

		string StateManager.GetStringField( PersistenceCapable pc, int field, string currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		bool StateManager.IsDeleted( PersistenceCapable pc )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		bool StateManager.IsDirty( PersistenceCapable pc, string fieldName )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reports every field as loaded, for any instance. This is the one member here that does
		/// not call Check.
		/// </summary>
		bool StateManager.IsLoaded( PersistenceCapable pc, int field )
		{
			return true;
		}

		bool StateManager.IsNew( PersistenceCapable pc )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		bool StateManager.IsPersistent( PersistenceCapable pc )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		bool StateManager.IsTransactional( PersistenceCapable pc )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.MakeDirty( PersistenceCapable pc, string fieldName )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.PreSerialize( PersistenceCapable pc )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.ProvidedObjectField( PersistenceCapable pc, int field, object currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		void StateManager.ProvidedStringField( PersistenceCapable pc, int field, string currentValue )
		{
			Check( pc );
			throw new NotImplementedException();
		}

		short StateManager.ReplacingFlags( PersistenceCapable pc )
		{
			Check( pc );
			// These flags let the enhanced class read and write its fields directly, without
			// routing each access through this manager.
			return PersistenceCapable_Fields.READ_WRITE_OK;
		}

		object StateManager.ReplacingObjectField( PersistenceCapable pc, int field )
		{
			Check( pc );
			return FindValue( field ).value;
		}

		string StateManager.ReplacingStringField( PersistenceCapable pc, int field )
		{
			Check( pc );
			return (string)FindValue( field ).value;
		}

		void StateManager.SetObjectField( PersistenceCapable pc, int field, object currentValue, object newValue )
		{
			Check( pc );
			StoreValue( field, newValue );
		}

		void StateManager.SetStringField( PersistenceCapable pc, int field, string currentValue, string newValue )
		{
			Check( pc );
			StoreValue( field, newValue );
		}
		#endregion
		#endregion

		/// <summary>
		/// Compares by reference, so an equal but different instance is rejected.
		/// </summary>
		private void Check( PersistenceCapable x )
		{
			if( Object.ReferenceEquals( this.detached, x ) )
				return;
			throw new InvalidOperationException( "Wrong PC" );
		}

		private KV GetValue( int key )
		{
			for( KV kv = values; kv != null; kv = kv.next )
			{
				if( kv.slot == key )
					return kv;
			}
			return null;
		}

		private KV FindValue( int key )
		{

			KV kv = GetValue( key );
			if( kv != null )
				return kv;
			throw new ArgumentOutOfRangeException( "key", key, "Unknown field value accessed." );
		}

		// Gets the node of the slot, or adds a new one if none exists
		private KV GetOrAddValue( int key )
		{
			KV kv = GetValue( key );
			if( kv != null )
				return kv;
			kv = new KV();
			kv.next = values;
			kv.slot = key;
			values = kv;
			return kv;
		}

		// Adds or overrides a value with the index
		private void StoreValue( int key, object v )
		{
			// Adds the slot if absent, otherwise overwrites its value, including with null.
			KV kv = this.GetOrAddValue( key );
			kv.value = v;
		}
		#endregion

		#region Static members

		/// <summary>
		/// Wire type of the hidden key property. It must match what GetClientValue returns and what
		/// the constructor casts to.
		/// </summary>
		internal static readonly Type ClientType = typeof( string[] );

		/// <summary>
		/// Creates an ObjectKey instance from its xml presentation.
		/// </summary>
		/// <param name="entityId">the xml string presentation of the object key.</param>
		/// <returns>an instance of ObjectKey</returns>
		private static ObjectKey DeserializeKey( String entityId )
		{
			ObjectKey ret = null;
			XmlSerializer ser = new XmlSerializer( typeof( ObjectKey ) );
			XmlReaderSettings settings = new XmlReaderSettings();
			// The key XML arrives from the client, so DTDs are refused and no resolver is set.
			// This means no external entity can be fetched or expanded while reading it.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			using( StringReader reader = new StringReader( entityId ) )
			using( XmlReader xmlReader = XmlReader.Create( reader, settings ) )
			{
				ret = (ObjectKey)ser.Deserialize( xmlReader );
			}
			return ret;
		}

		/// <summary>
		/// Creates an xml string presentation from and ObjectKey instace.
		/// </summary>
		/// <param name="key">an ObjectKey instance.</param>
		/// <returns>a string presentation of the object key.</returns>
		private static String SerializeKey( ObjectKey key )
		{
			String ret = null;
			XmlSerializer ser = new XmlSerializer( typeof( ObjectKey ) );
			using( StringWriter writer = new StringWriter() )
			{
				// The output must stay readable by DeserializeKey, which uses the same serializer
				// type.
				ser.Serialize( writer, key );
				ret = writer.ToString();
			}
			return ret;
		}

		#endregion

	}
}
