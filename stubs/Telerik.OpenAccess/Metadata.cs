// Stands in for the ORM's metadata model (Telerik.OpenAccess.Metadata): the persistent types of a
// context, their members, associations and concurrency strategy, as 006 reads them.
namespace Telerik.OpenAccess.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class MetadataContainer
	{
		/// <summary>Every persistent type any container has described, by its class (the enhancer keeps this in the class).</summary>
		private static readonly Dictionary<Type, MetaPersistentType> known = new Dictionary<Type, MetaPersistentType>();

		public MetadataContainer( OptimisticConcurrencyControlStrategy defaultStrategy, params MetaPersistentType[] persistentTypes )
		{
			DefaultMapping = new DefaultMapping { OptimisticConcurrencyControlStrategy = defaultStrategy };
			PersistentTypes = persistentTypes.ToList().AsReadOnly();
			lock( known )
			{
				foreach( MetaPersistentType t in persistentTypes )
					known[ t.ClrType ] = t;
			}
		}

		public IList<MetaPersistentType> PersistentTypes { get; private set; }

		public DefaultMapping DefaultMapping { get; private set; }

		internal static MetaPersistentType Find( Type clrType )
		{
			lock( known )
			{
				MetaPersistentType t;
				if( known.TryGetValue( clrType, out t ) )
					return t;
			}
			throw new InvalidOperationException( "Type " + clrType.FullName + " is not persistent." );
		}
	}

	public class DefaultMapping
	{
		public OptimisticConcurrencyControlStrategy OptimisticConcurrencyControlStrategy { get; set; }
	}

	public class MetaPersistentType
	{
		public MetaPersistentType( Type clrType, OptimisticConcurrencyControlStrategy strategy, params MetaMember[] members )
		{
			ClrType = clrType;
			OptimisticConcurrencyControlStrategy = strategy;
			Members = members.ToList().AsReadOnly();
		}

		internal Type ClrType { get; private set; }

		public string FullName
		{
			get { return ClrType.FullName; }
		}

		public OptimisticConcurrencyControlStrategy OptimisticConcurrencyControlStrategy { get; private set; }

		public IList<MetaMember> Members { get; private set; }

		/// <summary>The members held in the store, identity members first.</summary>
		internal IEnumerable<MetaPrimitiveMember> Columns
		{
			get { return Members.OfType<MetaPrimitiveMember>().OrderBy( m => m.IsIdentity ? 0 : 1 ); }
		}
	}

	public abstract class MetaMember
	{
		protected MetaMember( string propertyName )
		{
			PropertyName = propertyName;
		}

		public string Name
		{
			get { return PropertyName; }
		}

		public string PropertyName { get; private set; }
	}

	public class MetaPrimitiveMember : MetaMember
	{
		/// <param name="length">The column length of a string member; 0 when unbounded.</param>
		public MetaPrimitiveMember( string propertyName, bool isIdentity = false, bool isVersion = false, int length = 0 )
			: base( propertyName )
		{
			IsIdentity = isIdentity;
			IsVersion = isVersion;
			Length = length;
		}

		public bool IsIdentity { get; private set; }

		public bool IsVersion { get; private set; }

		public int Length { get; private set; }
	}

	public class MetaNavigationMember : MetaMember
	{
		public MetaNavigationMember( string propertyName )
			: base( propertyName )
		{
		}

		public MetaAssociation Association { get; internal set; }
	}

	public class MetaAssociation
	{
		/// <param name="targetEnd">The member on the other side, or null when the association is navigable one way.</param>
		public MetaAssociation( string name, MetaNavigationMember sourceEnd, MetaNavigationMember targetEnd )
		{
			Name = name;
			SourceEnd = sourceEnd;
			TargetEnd = targetEnd;
			sourceEnd.Association = this;
			if( targetEnd != null )
				targetEnd.Association = this;
		}

		public string Name { get; private set; }

		public MetaNavigationMember SourceEnd { get; private set; }

		public MetaNavigationMember TargetEnd { get; private set; }
	}

	/// <summary>An association held by a foreign key column of the source end's type.</summary>
	public class MetaForeignKeyAssociation : MetaAssociation
	{
		public MetaForeignKeyAssociation( string name, MetaNavigationMember sourceEnd, MetaNavigationMember targetEnd )
			: base( name, sourceEnd, targetEnd )
		{
		}
	}
}
