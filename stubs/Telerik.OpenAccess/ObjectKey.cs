// Stands in for the ORM's ObjectKey: the identity of a persistent instance (its type and key values),
// serializable to XML as 006's KeyStateManager sends it to the client and reads it back.
namespace Telerik.OpenAccess
{
	using System;
	using System.Linq;
	using Telerik.OpenAccess.Metadata;
	using Telerik.OpenAccess.SPI;
	using Telerik.OpenAccess.SPI.dataobjects;

	public class ObjectKey : IObjectId
	{
		/// <summary>For the XML serializer.</summary>
		public ObjectKey()
		{
		}

		internal ObjectKey( MetaPersistentType type, object entity )
		{
			TypeName = type.FullName;
			KeyValues = type.Columns.Where( m => m.IsIdentity )
				.Select( m => entity.GetType().GetProperty( m.PropertyName ).GetValue( entity, null ) ).ToArray();
		}

		public string TypeName { get; set; }

		public object[] KeyValues { get; set; }

		/// <summary>The key of a managed instance, or the one its identity members hold.</summary>
		public static ObjectKey Create( object entity )
		{
			ObjectKey key = ( (PersistenceCapable)entity ).OpenAccessEnhancedGetObjectId() as ObjectKey;
			return key ?? new ObjectKey( MetadataContainer.Find( entity.GetType() ), entity );
		}

		public override bool Equals( object obj )
		{
			ObjectKey other = obj as ObjectKey;
			return other != null && other.TypeName == TypeName && other.KeyValues.SequenceEqual( KeyValues );
		}

		public override int GetHashCode()
		{
			return KeyValues.Aggregate( TypeName.GetHashCode(), ( h, v ) => h * 31 + ( v == null ? 0 : v.GetHashCode() ) );
		}

		public override string ToString()
		{
			return TypeName + "(" + string.Join( ",", KeyValues ) + ")";
		}
	}
}
