/*
 * Runs a round trip through a RIA domain service over the OpenAccess model. Main seeds the
 * database and lets the service apply a client-composed query to GetCars. It then submits one
 * insert, one update and one delete as a change set and lists the stored cars with a fresh
 * context. Entities handed to the submit are copies made through the service's type description,
 * as a client would send them.
 */
namespace RentalExample
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;
	using System.ServiceModel.DomainServices.Server;
	using Telerik.OpenAccess;

	/// <summary>A domain service over the rental model: the base does the submit work.</summary>
	public class RentalService : OpenAccessDomainService<RentalContext>
	{
		public IQueryable<Car> GetCars()
		{
			return DataContext.GetAll<Car>();
		}

		public void InsertCar( Car car )
		{
			Console.WriteLine( "  inserting " + car.Make + " " + car.Model );
		}

		public void UpdateCar( Car car )
		{
			Console.WriteLine( "  updating car " + car.Id );
		}

		public void DeleteCar( Car car )
		{
			Console.WriteLine( "  deleting car " + car.Id );
		}
	}

	public static class Program
	{
		public static void Main()
		{
			Seed( new RentalContext() );

			List<Car> cars;
			using( RentalService service = new RentalService() )
			{
				IEnumerable<ValidationResult> errors;
				int total;
				// The empty array only supplies a query expression; the service replays its
				// filter, ordering and Take on GetCars. On a database holding just the seed rows,
				// Fiat, Ford and Opel sort by make and the first two, Fiat and Ford, come back.
				IQueryable<Car> clientQuery = new Car[ 0 ].AsQueryable().Where( c => c.CategoryId == 1 ).OrderBy( c => c.Make ).Take( 2 );
				cars = service.Query( new QueryDescription( "GetCars", null, true, clientQuery ), out errors, out total ).Cast<Car>().ToList();
				Console.WriteLine( "Query: " + cars.Count + " of " + total + " compact cars: " + string.Join( ", ", cars.Select( c => c.Make ) ) );
			}

			DomainServiceDescription description = DomainServiceDescription.GetDescription( typeof( RentalService ) );
			// The update entry pairs this edited copy with a second, unedited copy of the same car
			// as its original values.
			Car changed = ToClient( description, cars[ 0 ] );
			changed.Model = "Estate";
			ChangeSet changeSet = new ChangeSet( new[]
			{
				new ChangeSetEntry( new Car { Make = "Skoda", Model = "Fabia", CategoryId = 1 }, null, DomainOperation.Insert ),
				new ChangeSetEntry( changed, ToClient( description, cars[ 0 ] ), DomainOperation.Update ),
				new ChangeSetEntry( ToClient( description, cars[ 1 ] ), null, DomainOperation.Delete )
			} );
			Console.WriteLine( "Submit:" );
			using( RentalService service = new RentalService() )
			{
				bool ok = service.Submit( changeSet );
				// Reads the Id of the car from the insert entry after the submit has run.
				Console.WriteLine( "Submitted: " + ok + ", new car id " + ( (Car)changeSet.ChangeSetEntries[ 0 ].Entity ).Id );
			}

			// A new context reads the rows back from the database, ordered by id.
			foreach( Car car in new RentalContext().GetAll<Car>().OrderBy( c => c.Id ) )
				Console.WriteLine( "  " + car.Id + " " + car.Make + " " + car.Model );
		}

		public static void Seed( RentalContext context )
		{
			context.Add( new Category { Name = "Compact" } );
			context.Add( new Category { Name = "Large" } );
			context.Add( new Car { Make = "Fiat", Model = "Panda", CategoryId = 1 } );
			context.Add( new Car { Make = "Ford", Model = "Fiesta", CategoryId = 1 } );
			context.Add( new Car { Make = "Volvo", Model = "XC90", CategoryId = 2 } );
			context.Add( new Car { Make = "Opel", Model = "Corsa", CategoryId = 1 } );
			context.Add( new Customer { Name = "Ann Lee", Phone = "555-0100" } );
			context.SaveChanges( ConcurrencyConflictsProcessingMode.AggregateAll );
		}

		/// <summary>
		/// The entity as the client gets it: a new instance with every member RIA sees, the hidden key
		/// and version included.
		/// </summary>
		public static T ToClient<T>( DomainServiceDescription description, T entity ) where T : new()
		{
			T copy = new T();
			foreach( PropertyDescriptor pd in description.GetTypeDescriptor( typeof( T ) ).GetProperties() )
				pd.SetValue( copy, pd.GetValue( entity ) );
			return copy;
		}
	}
}
