/*
 * Maps a small rental model of categories, cars and customers for Telerik OpenAccess. RentalEntity
 * implements PersistenceCapable by hand, so every entity keeps a state manager that the runtime
 * installs and that answers identity and persistence-manager questions for it. RentalContext
 * passes one statically built metadata container to the base context. The container names each
 * persistent type's members, string lengths and identity key, and ties Car.Category and
 * Category.Cars together as one foreign-key association.
 */
namespace RentalExample
{
	using System;
	using System.Collections.Generic;
	using Telerik.OpenAccess;
	using Telerik.OpenAccess.Metadata;
	using Telerik.OpenAccess.SPI;
	using Telerik.OpenAccess.SPI.dataobjects;

	/// <summary>
	/// What the ORM's enhancer would write into each persistent class, written by hand: the instance
	/// answers for its identity and persistence manager through its state manager.
	/// </summary>
	public abstract class RentalEntity : PersistenceCapable
	{
		private StateManager stateManager;
		private short flags;

		void PersistenceCapable.OpenAccessEnhancedReplaceStateManager( StateManager sm )
		{
			// The first manager, or a null one, is stored as given; a later one goes through the
			// current manager's ReplacingStateManager, which decides what is kept.
			stateManager = stateManager == null || sm == null ? sm : stateManager.ReplacingStateManager( this, sm );
		}

		void PersistenceCapable.OpenAccessEnhancedReplaceFlags()
		{
			flags = stateManager.ReplacingFlags( this );
		}

		IObjectId PersistenceCapable.OpenAccessEnhancedGetObjectId()
		{
			// An instance with no state manager, such as one just created with new, has no object
			// id; the same holds for the persistence manager below.
			return stateManager == null ? null : stateManager.GetObjectId( this );
		}

		IPersistenceManager PersistenceCapable.OpenAccessEnhancedGetPersistenceManager()
		{
			return stateManager == null ? null : stateManager.GetPersistenceManager( this );
		}

		PersistenceCapable PersistenceCapable.OpenAccessEnhancedNewInstance( StateManager sm )
		{
			// The instance is created from the runtime type, so a Car yields a Car; each entity
			// therefore needs a public parameterless constructor.
			RentalEntity pc = (RentalEntity)Activator.CreateInstance( GetType() );
			pc.stateManager = sm;
			return pc;
		}
	}

	public class Category : RentalEntity
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public IList<Car> Cars { get; set; }
	}

	public class Car : RentalEntity
	{
		public int Id { get; set; }
		public string Make { get; set; }
		public string Model { get; set; }
		public int CategoryId { get; set; }
		public Category Category { get; set; }
		public List<string> Extras { get; set; }
	}

	public class Customer : RentalEntity
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Phone { get; set; }
	}

	/// <summary>
	/// Categories are checked by version, cars by their changed members, customers by all members.
	/// </summary>
	public class RentalContext : OpenAccessContext
	{
		/// <summary>
		/// Built once, when the type is first used, and shared by every context.
		/// </summary>
		private static readonly MetadataContainer metadata = CreateMetadata();

		public RentalContext()
			: this( "RentalDatabase" )
		{
		}

		public RentalContext( string connectionString )
			: base( connectionString, metadata )
		{
		}

		private static MetadataContainer CreateMetadata()
		{
			MetaNavigationMember carCategory = new MetaNavigationMember( "Category" );
			MetaNavigationMember categoryCars = new MetaNavigationMember( "Cars" );
			new MetaForeignKeyAssociation( "Car_Category", carCategory, categoryCars );
			return new MetadataContainer( OptimisticConcurrencyControlStrategy.Changed,
				new MetaPersistentType( typeof( Category ), OptimisticConcurrencyControlStrategy.Version,
					new MetaPrimitiveMember( "Id", isIdentity: true ), new MetaPrimitiveMember( "Name", length: 40 ), categoryCars ),
				new MetaPersistentType( typeof( Car ), OptimisticConcurrencyControlStrategy.Changed,
					new MetaPrimitiveMember( "Id", isIdentity: true ), new MetaPrimitiveMember( "Make", length: 32 ),
					new MetaPrimitiveMember( "Model", length: 32 ), new MetaPrimitiveMember( "CategoryId" ), new MetaPrimitiveMember( "Extras" ), carCategory ),
				new MetaPersistentType( typeof( Customer ), OptimisticConcurrencyControlStrategy.All,
					new MetaPrimitiveMember( "Id", isIdentity: true ), new MetaPrimitiveMember( "Name", length: 64 ),
					new MetaPrimitiveMember( "Phone", length: 20 ) ) );
		}
	}
}
