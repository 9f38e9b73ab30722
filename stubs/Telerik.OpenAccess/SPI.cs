// Stands in for the ORM's service provider interface (Telerik.OpenAccess.SPI and .SPI.dataobjects):
// the contract between a persistent class and the state manager that owns it. The ORM's enhancer,
// which writes PersistenceCapable into each persistent class, cannot be had: entities implement it by hand.
namespace Telerik.OpenAccess.SPI
{
	/// <summary>Identity of a persistent instance, as its state manager reports it.</summary>
	public interface IObjectId
	{
	}

	public interface IPersistenceManager
	{
		/// <summary>The version stamp the instance was loaded with, or null when its type is not versioned.</summary>
		object getOptimisticLockingValue( object pc );
	}
}

namespace Telerik.OpenAccess.SPI.dataobjects
{
	using Telerik.OpenAccess.SPI;

	public interface PersistenceCapable
	{
		/// <summary>Hands the instance to another state manager (null detaches it).</summary>
		void OpenAccessEnhancedReplaceStateManager( StateManager sm );
		void OpenAccessEnhancedReplaceFlags();
		IObjectId OpenAccessEnhancedGetObjectId();
		IPersistenceManager OpenAccessEnhancedGetPersistenceManager();
		PersistenceCapable OpenAccessEnhancedNewInstance( StateManager sm );
	}

	public static class PersistenceCapable_Fields
	{
		/// <summary>Flags letting the instance read and write its fields without asking its state manager.</summary>
		public const short READ_WRITE_OK = 0;
	}

	public interface StateManager
	{
		StateManager ReplacingStateManager( PersistenceCapable pc, StateManager sm );
		IPersistenceManager GetPersistenceManager( PersistenceCapable pc );
		T GetField<T>( PersistenceCapable pc, int field, T currentValue );
		T? GetNullableField<T>( PersistenceCapable pc, int field, T? currentValue ) where T : struct;
		void SetField<T>( PersistenceCapable pc, int field, T currentValue, T newValue );
		void SetNullableField<T>( PersistenceCapable pc, int field, T? currentValue, T? newValue ) where T : struct;
		void ProvidedField<T>( PersistenceCapable pc, int field, T currentValue );
		void ProvidedNullableField<T>( PersistenceCapable pc, int field, T? currentValue ) where T : struct;
		T ReplacingField<T>( PersistenceCapable pc, int field );
		T? ReplacingNullableField<T>( PersistenceCapable pc, int field ) where T : struct;
		object GetObjectField( PersistenceCapable pc, int field, object currentValue );
		IObjectId GetObjectId( PersistenceCapable pc );
		string GetStringField( PersistenceCapable pc, int field, string currentValue );
		bool IsDeleted( PersistenceCapable pc );
		bool IsDirty( PersistenceCapable pc, string fieldName );
		bool IsLoaded( PersistenceCapable pc, int field );
		bool IsNew( PersistenceCapable pc );
		bool IsPersistent( PersistenceCapable pc );
		bool IsTransactional( PersistenceCapable pc );
		void MakeDirty( PersistenceCapable pc, string fieldName );
		void PreSerialize( PersistenceCapable pc );
		void ProvidedObjectField( PersistenceCapable pc, int field, object currentValue );
		void ProvidedStringField( PersistenceCapable pc, int field, string currentValue );
		short ReplacingFlags( PersistenceCapable pc );
		object ReplacingObjectField( PersistenceCapable pc, int field );
		string ReplacingStringField( PersistenceCapable pc, int field );
		void SetObjectField( PersistenceCapable pc, int field, object currentValue, object newValue );
		void SetStringField( PersistenceCapable pc, int field, string currentValue, string newValue );
	}
}
