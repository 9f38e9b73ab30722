/*
 * Runs the domain service over the rental model against a freshly seeded database for each test,
 * then checks what a query returns, what the service description carries and what a submit stores
 * or reports. TestService gives its base class a RentalContext built from the test's database
 * name. Its change methods store nothing themselves; they only record the instance they receive in
 * Received, and UpdateCar also looks up that instance's change set entry. Each test makes
 * client-side copies of stored entities with Program.ToClient and sends them in a ChangeSet
 * through Submit. Another user's change is imitated by saving through a separate context before
 * the submit. Results are then read back through yet another context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ServiceModel.DomainServices.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RentalExample;
using Telerik.OpenAccess;

namespace Telerik.OpenAccess.Ria.Extensions.Tests
{
	/// <summary>A domain service over the example's model that records the instances its change methods get.</summary>
	public class TestService : OpenAccessDomainService<RentalContext>
	{
		/// <summary>
		/// Name handed to every RentalContext this service creates, so the service and the test's
		/// own contexts use the same seeded database.
		/// </summary>
		private readonly string database;
		/// <summary>
		/// Every instance the change methods were given, in call order. The tests compare these by
		/// reference with the client instance and with the change set entry's entity to learn which
		/// instance the service was handed.
		/// </summary>
		public readonly List<object> Received = new List<object>();
		/// <summary>
		/// Set only by UpdateCar; it stays null in tests that send no car update.
		/// </summary>
		public ChangeSetEntry FoundEntry;

		public TestService( string database )
		{
			this.database = database;
		}

		/// <summary>
		/// The query methods below read through DataContext, which this context backs.
		/// </summary>
		protected override RentalContext CreateDataContext()
		{
			return new RentalContext( database );
		}

		/// <summary>
		/// Returned as an IQueryable, so a query description's client query can be composed on top
		/// of it; the first test relies on this.
		/// </summary>
		public IQueryable<Car> GetCars()
		{
			return DataContext.GetAll<Car>();
		}

		public IQueryable<Category> GetCategories()
		{
			return DataContext.GetAll<Category>();
		}

		public IQueryable<Customer> GetCustomers()
		{
			return DataContext.GetAll<Customer>();
		}

		/// <summary>
		/// Only records the car. The insert test still finds the car stored, and the test that
		/// turns AutomaticContextOperations off finds it absent, so the storing happens outside
		/// this method.
		/// </summary>
		public void InsertCar( Car car )
		{
			Received.Add( car );
		}

		public void UpdateCar( Car car )
		{
			Received.Add( car );
			// Passes the instance the service received; the last test checks that the entry found
			// is the submitted update.
			TryGetChangeSetEntry( car, out FoundEntry );
		}

		public void DeleteCar( Car car )
		{
			Received.Add( car );
		}

		public void UpdateCategory( Category category )
		{
			Received.Add( category );
		}

		public void UpdateCustomer( Customer customer )
		{
			Received.Add( customer );
		}
	}

	[TestClass]
	public class OpenAccessDomainServiceTests
	{
		/// <summary>
		/// Built once from TestService's type and shared by all tests; Client uses it for
		/// conversion, and the attribute tests read the type descriptors from it.
		/// </summary>
		private static readonly DomainServiceDescription description = DomainServiceDescription.GetDescription( typeof( TestService ) );
		private string database;
		private TestService service;

		[TestInitialize]
		public void Seed()
		{
			// A new GUID for each test, so every test starts from the seeded data and sees nothing
			// another test saved.
			database = Guid.NewGuid().ToString();
			Program.Seed( new RentalContext( database ) );
			service = new TestService( database );
		}

		/// <summary>
		/// A new context on each call, so the value read is what was saved, not an instance cached
		/// by the service; it returns null when no car has that id.
		/// </summary>
		private Car StoredCar( int id )
		{
			return new RentalContext( database ).GetAll<Car>().SingleOrDefault( c => c.Id == id );
		}

		private static T Client<T>( T entity ) where T : new()
		{
			return Program.ToClient( description, entity );
		}

		private ChangeSet Submit( params ChangeSetEntry[] entries )
		{
			// The entries keep their argument order; the tests read ChangeSetEntries by index.
			ChangeSet changeSet = new ChangeSet( entries );
			service.Submit( changeSet );
			// Returned so the tests can inspect the entries after the submit: errors, conflict
			// members and the entity handed back.
			return changeSet;
		}

		/// <summary>Car 1 (Fiat Panda) sent back with its make changed to Lancia, after the concurrent change if any.</summary>
		private ChangeSet SubmitCarUpdate( out Car client, Action<Car> concurrentChange = null )
		{
			// The original is read before any concurrent change, so it holds the values the client
			// started from.
			Car original = Client( StoredCar( 1 ) );
			// A second copy is made, so editing the client leaves the original's values as they
			// were for the change set entry.
			client = Client( original );
			client.Make = "Lancia";
			// Applied after the original was read and before the submit, as when another user
			// saves in between.
			if( concurrentChange != null )
				Change( database, concurrentChange );
			return Submit( new ChangeSetEntry( client, original, DomainOperation.Update ) );
		}

		private static void Change<T>( string database, Action<T> change ) where T : RentalEntity
		{
			RentalContext other = new RentalContext( database );
			change( other.GetAll<T>().First() );
			// Saved through its own context, so the service meets this change only as a concurrent
			// one.
			other.SaveChanges( ConcurrencyConflictsProcessingMode.AggregateAll );
		}

		[TestMethod]
		public void QueryAppliesTheClientQueryAndCountsWithoutPaging()
		{
			IEnumerable<ValidationResult> errors;
			int total;
			// The array is empty; only the query's expression is used. It filters to category 1,
			// orders by make, skips one and takes one, so the result is the second car by make in
			// that category: Ford.
			IQueryable<Car> query = new Car[ 0 ].AsQueryable().Where( c => c.CategoryId == 1 ).OrderBy( c => c.Make ).Skip( 1 ).Take( 1 );
			List<Car> cars = service.Query( new QueryDescription( "GetCars", null, true, query ), out errors, out total ).Cast<Car>().ToList();

			Assert.AreEqual( "Ford", cars.Single().Make );
			// A total of 3 is the count of category 1 cars before Skip and Take, while the page
			// holds just one car.
			Assert.AreEqual( 3, total );
		}

		[TestMethod]
		public void DescriptionCarriesKeysConcurrencyMembersHiddenKeyAndAssociation()
		{
			PropertyDescriptorCollection car = description.GetTypeDescriptor( typeof( Car ) ).GetProperties();
			PropertyDescriptorCollection category = description.GetTypeDescriptor( typeof( Category ) ).GetProperties();

			Assert.IsNotNull( car[ "Id" ].Attributes[ typeof( KeyAttribute ) ] );
			Assert.IsNull( car[ "Make" ].Attributes[ typeof( KeyAttribute ) ] );
			// Make is a concurrency member but not a key, and its length is limited to 32.
			Assert.IsNotNull( car[ "Make" ].Attributes[ typeof( ConcurrencyCheckAttribute ) ] );
			Assert.AreEqual( 32, ( (StringLengthAttribute)car[ "Make" ].Attributes[ typeof( StringLengthAttribute ) ] ).MaximumLength );
			// Categories are checked by version: their members travel back but are not checked.
			Assert.IsNull( category[ "Name" ].Attributes[ typeof( ConcurrencyCheckAttribute ) ] );
			Assert.IsNotNull( category[ "Name" ].Attributes[ typeof( RoundtripOriginalAttribute ) ] );

			// Hidden property that carries the key and version as a string array.
			PropertyDescriptor hidden = car[ "OpenAccessGenerated" ];
			Assert.AreEqual( typeof( string[] ), hidden.PropertyType );
			Assert.IsNotNull( hidden.Attributes[ typeof( RoundtripOriginalAttribute ) ] );
			// The descriptor itself is writable, which the round-trip test needs for SetValue, yet
			// it carries a ReadOnlyAttribute that says read-only.
			Assert.IsTrue( hidden.IsReadOnly == false && ( (ReadOnlyAttribute)hidden.Attributes[ typeof( ReadOnlyAttribute ) ] ).IsReadOnly );
			Assert.IsFalse( ( (DisplayAttribute)hidden.Attributes[ typeof( DisplayAttribute ) ] ).AutoGenerateField );

			// On the car side of Car_Category, ThisKey names the Category member itself and the
			// attribute is the foreign key end.
			AssociationAttribute association = (AssociationAttribute)car[ "Category" ].Attributes[ typeof( AssociationAttribute ) ];
			Assert.AreEqual( "Car_Category", association.Name );
			Assert.AreEqual( "Category", association.ThisKey );
			Assert.IsTrue( association.IsForeignKey );
		}

		[TestMethod]
		public void TheOtherEndOfAnAssociationNamesItsOwnMemberFirst()
		{
			PropertyDescriptor cars = description.GetTypeDescriptor( typeof( Category ) ).GetProperties()[ "Cars" ];
			AssociationAttribute association = (AssociationAttribute)cars.Attributes[ typeof( AssociationAttribute ) ];

			Assert.AreEqual( "Car_Category", association.Name );
			// On the category side, ThisKey is this end's member, Cars, and OtherKey names the
			// car's Category member.
			Assert.AreEqual( "Cars", association.ThisKey );
			Assert.AreEqual( "Category", association.OtherKey );
			Assert.IsFalse( association.IsForeignKey );
		}

		[TestMethod]
		public void HiddenKeyAndVersionGoOutAndComeBack()
		{
			PropertyDescriptor hidden = description.GetTypeDescriptor( typeof( Category ) ).GetProperties()[ "OpenAccessGenerated" ];
			Category stored = new RentalContext( database ).GetAll<Category>().First();
			// Read from a stored category: element 0 must contain "Category" and element 1 must be
			// "1".
			string[] sent = (string[])hidden.GetValue( stored );
			Category received = new Category();
			hidden.SetValue( received, sent );

			StringAssert.Contains( sent[ 0 ], "Category" );
			Assert.AreEqual( "1", sent[ 1 ] );
			// Setting the array on a new Category and reading it back gives the same elements, so
			// the key and version survive a trip to the client and back.
			CollectionAssert.AreEqual( sent, (string[])hidden.GetValue( received ) );
		}

		[TestMethod]
		public void InsertStoresANewInstanceAndHandsBackItsKey()
		{
			// A new car with no id. The entity handed back must be another instance, the one the
			// service received, and it carries the id 5 that the seeded data leads to.
			Car client = new Car { Make = "Skoda", Model = "Fabia", CategoryId = 1 };
			ChangeSet changeSet = Submit( new ChangeSetEntry( client, null, DomainOperation.Insert ) );

			Car returned = (Car)changeSet.ChangeSetEntries[ 0 ].Entity;
			Assert.AreNotSame( client, returned );
			Assert.AreSame( returned, service.Received.Single() );
			Assert.AreEqual( 5, returned.Id );
			Assert.AreEqual( "Skoda", StoredCar( 5 ).Make );
		}

		[TestMethod]
		public void UpdateCopiesOnlyChangedValuesIntoTheStoredInstance()
		{
			// Another user changes the model; cars are checked on their changed members only.
			Car client;
			// Another user saves the model as Punto, and the client changes only the make to
			// Lancia. No conflict arises, and both values end up stored, which shows that only the
			// changed make was copied over the stored instance.
			ChangeSet changeSet = SubmitCarUpdate( out client, c => c.Model = "Punto" );

			Assert.IsFalse( changeSet.HasError );
			// The service got the stored instance named in the change set entry, not the client's
			// copy.
			Assert.AreNotSame( client, service.Received.Single() );
			Assert.AreSame( changeSet.ChangeSetEntries[ 0 ].Entity, service.Received.Single() );
			Assert.AreEqual( "Lancia", StoredCar( 1 ).Make );
			Assert.AreEqual( "Punto", StoredCar( 1 ).Model );
		}

		[TestMethod]
		public void UpdateReplacesTheItemsOfAStoredCollection()
		{
			// The stored extras are first set to GPS, so the original read next already holds that
			// one item.
			Change<Car>( database, c => c.Extras = new List<string> { "GPS" } );
			Car original = Client( StoredCar( 1 ) );
			Car client = Client( original );
			client.Extras = new List<string> { "GPS", "Child seat" };
			Submit( new ChangeSetEntry( client, original, DomainOperation.Update ) );

			// The received instance holds both items in the client's order, not the stored list
			// with items added to it.
			CollectionAssert.AreEqual( new[] { "GPS", "Child seat" }, ( (Car)service.Received.Single() ).Extras );
		}

		[TestMethod]
		public void DeleteRemovesTheStoredInstance()
		{
			// A delete needs no original; car 2 must be gone afterwards.
			ChangeSet changeSet = Submit( new ChangeSetEntry( Client( StoredCar( 2 ) ), null, DomainOperation.Delete ) );

			Assert.IsFalse( changeSet.HasError );
			Assert.IsNull( StoredCar( 2 ) );
		}

		[TestMethod]
		public void VersionAndFieldConflictsAreReportedWithTheirMembers()
		{
			// Both originals are read before the concurrent changes below, so both entries are out
			// of date when submitted.
			Category category = Client( new RentalContext( database ).GetAll<Category>().First() );
			Customer customer = Client( new RentalContext( database ).GetAll<Customer>().First() );
			// Categories are version-checked, so another user's name change conflicts even with an
			// edit of the same member.
			Change<Category>( database, c => c.Name = "Small" );
			// Customers are checked on all members: another user's change to the phone conflicts with a new name.
			Change<Customer>( database, c => c.Phone = "555-0199" );
			Category newCategory = Client( category );
			newCategory.Name = "Mini";
			Customer newCustomer = Client( customer );
			newCustomer.Name = "Ann Smith";
			ChangeSet changeSet = Submit( new ChangeSetEntry( newCategory, category, DomainOperation.Update ),
				new ChangeSetEntry( newCustomer, customer, DomainOperation.Update ) );

			// The category's conflict is reported under the version member, and the customer's
			// under the member the other user changed.
			CollectionAssert.AreEqual( new[] { "OpenAccess Version" }, changeSet.ChangeSetEntries[ 0 ].ConflictMembers.ToArray() );
			CollectionAssert.AreEqual( new[] { "Phone" }, changeSet.ChangeSetEntries[ 1 ].ConflictMembers.ToArray() );
			// Both entries conflicted, and neither UpdateCategory nor UpdateCustomer was called.
			Assert.AreEqual( 0, service.Received.Count );
		}

		[TestMethod]
		public void WithClientInstancesTheServiceGetsTheClientInstance()
		{
			// With client instances on, the service receives the client's own copy, and the make
			// still reaches storage.
			service.UseClientInstancesDuringSubmit = true;
			Car client;
			SubmitCarUpdate( out client );

			Assert.AreSame( client, service.Received.Single() );
			Assert.AreEqual( "Lancia", StoredCar( 1 ).Make );
		}

		[TestMethod]
		public void WithoutAutomaticContextOperationsNothingIsAddedOrDeleted()
		{
			// With automatic context operations off, both change methods still run (2 received),
			// but no car 5 is added and car 2 stays.
			service.AutomaticContextOperations = false;
			Submit( new ChangeSetEntry( new Car { Make = "Skoda" }, null, DomainOperation.Insert ),
				new ChangeSetEntry( Client( StoredCar( 2 ) ), null, DomainOperation.Delete ) );

			Assert.AreEqual( 2, service.Received.Count );
			Assert.IsNull( StoredCar( 5 ) );
			Assert.IsNotNull( StoredCar( 2 ) );
		}

		[TestMethod]
		public void WithoutAutomaticCopyOperationsTheClientValuesAreNotCopied()
		{
			// With automatic copying off, the received instance keeps the stored Fiat and the
			// Lancia edit is stored nowhere.
			service.AutomaticCopyOperations = false;
			Car client;
			SubmitCarUpdate( out client );

			Assert.AreEqual( "Fiat", ( (Car)service.Received.Single() ).Make );
			Assert.AreEqual( "Fiat", StoredCar( 1 ).Make );
		}

		[TestMethod]
		public void TryGetChangeSetEntryFindsTheEntryOfTheStoredInstance()
		{
			Car client;
			ChangeSet changeSet = SubmitCarUpdate( out client );

			// The entry found for the received instance is the same object as the submitted entry.
			Assert.AreSame( changeSet.ChangeSetEntries[ 0 ], service.FoundEntry );
		}
	}
}
