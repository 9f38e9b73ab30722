// Stands in for WCF RIA Services' DomainService with DomainServiceContext, QueryDescription and
// InvokeDescription: runs a derived service's query, invoke and change methods, found by name, and
// a submit in RIA's order (authorize, validate, execute, persist, then the associated transforms).
namespace System.ServiceModel.DomainServices.Server
{
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Reflection;

	/// <summary>The host's context for one request; the stand-in host has nothing to put in it.</summary>
	public sealed class DomainServiceContext
	{
	}

	public sealed class QueryDescription
	{
		/// <param name="query">The client's query, composed over an empty queryable of the entity type; null for none.</param>
		public QueryDescription( string methodName, object[] parameterValues, bool includeTotalCount, IQueryable query )
		{
			MethodName = methodName;
			ParameterValues = parameterValues;
			IncludeTotalCount = includeTotalCount;
			Query = query;
		}

		public string MethodName { get; private set; }

		public object[] ParameterValues { get; private set; }

		public bool IncludeTotalCount { get; private set; }

		public IQueryable Query { get; private set; }
	}

	public sealed class InvokeDescription
	{
		public InvokeDescription( string methodName, object[] parameterValues )
		{
			MethodName = methodName;
			ParameterValues = parameterValues;
		}

		public string MethodName { get; private set; }

		public object[] ParameterValues { get; private set; }
	}

	public abstract class DomainService : IDisposable
	{
		private static readonly string[][] changePrefixes =
		{
			new[] { "Insert", "Add", "Create" },
			new[] { "Update", "Change", "Modify" },
			new[] { "Delete", "Remove" }
		};

		protected DomainService()
		{
		}

		protected ChangeSet ChangeSet { get; private set; }

		protected DomainServiceDescription ServiceDescription
		{
			get { return DomainServiceDescription.GetDescription( GetType() ); }
		}

		public virtual void Initialize( DomainServiceContext context )
		{
		}

		/// <summary>
		/// Runs the query method and the client's query over its result. The total count, when asked
		/// for, is of the client's query without its paging (Skip and Take); -1 otherwise.
		/// </summary>
		public virtual IEnumerable Query( QueryDescription queryDescription, out IEnumerable<ValidationResult> validationErrors, out int totalCount )
		{
			validationErrors = null;
			totalCount = -1;
			IEnumerable result = (IEnumerable)Call( queryDescription.MethodName, queryDescription.ParameterValues );
			IQueryable source = result as IQueryable;
			if( source == null )
				return result;

			Expression query = queryDescription.Query == null ? source.Expression : new Rebase( source.Expression ).Visit( queryDescription.Query.Expression );
			if( queryDescription.IncludeTotalCount )
			{
				Expression unpaged = query;
				MethodCallExpression call;
				while( ( call = unpaged as MethodCallExpression ) != null && call.Method.DeclaringType == typeof( Queryable )
					&& ( call.Method.Name == "Skip" || call.Method.Name == "Take" ) )
					unpaged = call.Arguments[ 0 ];
				IQueryable all = source.Provider.CreateQuery( unpaged );
				MethodInfo count = typeof( DomainService ).GetMethod( "Count", BindingFlags.Instance | BindingFlags.NonPublic );
				totalCount = (int)Unwrap( () => count.MakeGenericMethod( all.ElementType ).Invoke( this, new object[] { all } ) );
			}
			return source.Provider.CreateQuery( query );
		}

		protected virtual int Count<T>( IQueryable<T> query )
		{
			return query.Count();
		}

		public virtual object Invoke( InvokeDescription invokeDescription, out IEnumerable<ValidationResult> validationErrors )
		{
			validationErrors = null;
			return Call( invokeDescription.MethodName, invokeDescription.ParameterValues );
		}

		/// <summary>Stops with false at the first step that fails; true when no entry has errors or conflicts.</summary>
		public virtual bool Submit( ChangeSet changeSet )
		{
			ChangeSet = changeSet;
			if( !AuthorizeChangeSet() || !ValidateChangeSet() || !ExecuteChangeSet() || !PersistChangeSet() )
				return false;
			changeSet.Complete();
			return !changeSet.HasError;
		}

		/// <summary>Every change must have its method on the service.</summary>
		protected virtual bool AuthorizeChangeSet()
		{
			return ChangeSet.ChangeSetEntries.All( e => e.Operation == DomainOperation.None || FindChangeMethod( e ) != null );
		}

		/// <summary>Checks the data annotations of the inserted and updated entities.</summary>
		protected virtual bool ValidateChangeSet()
		{
			foreach( ChangeSetEntry entry in ChangeSet.ChangeSetEntries )
			{
				if( entry.Operation != DomainOperation.Insert && entry.Operation != DomainOperation.Update )
					continue;
				List<ValidationResult> results = new List<ValidationResult>();
				if( !Validator.TryValidateObject( entry.Entity, new ValidationContext( entry.Entity, null, null ), results, true ) )
					entry.ValidationErrors = results.Select( r => new ValidationResultInfo( r.ErrorMessage, 0, null, r.MemberNames ) ).ToList();
			}
			return !ChangeSet.HasError;
		}

		/// <summary>Calls the service's change method of each entry with the entry's entity.</summary>
		protected virtual bool ExecuteChangeSet()
		{
			foreach( ChangeSetEntry entry in ChangeSet.ChangeSetEntries.Where( e => e.Operation != DomainOperation.None ) )
			{
				MethodInfo method = FindChangeMethod( entry );
				Unwrap( () => method.Invoke( this, new[] { entry.Entity } ) );
			}
			return !ChangeSet.HasError;
		}

		protected virtual bool PersistChangeSet()
		{
			return true;
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
		}

		internal static bool IsChangeMethod( string name )
		{
			return changePrefixes.Any( p => p.Any( name.StartsWith ) );
		}

		private MethodInfo FindChangeMethod( ChangeSetEntry entry )
		{
			string[] prefixes = changePrefixes[ (int)entry.Operation - 1 ];
			return GetType().GetMethods( BindingFlags.Instance | BindingFlags.Public ).FirstOrDefault( m => prefixes.Any( m.Name.StartsWith )
				&& m.GetParameters().Length == 1 && m.GetParameters()[ 0 ].ParameterType == entry.Entity.GetType() );
		}

		private object Call( string methodName, object[] parameterValues )
		{
			MethodInfo method = GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public );
			if( method == null )
				throw new InvalidOperationException( "The domain service has no operation " + methodName + "." );
			return Unwrap( () => method.Invoke( this, parameterValues ) );
		}

		/// <summary>Rethrows what a method called through reflection threw.</summary>
		private static object Unwrap( Func<object> call )
		{
			try
			{
				return call();
			}
			catch( TargetInvocationException e )
			{
				throw e.InnerException;
			}
		}

		/// <summary>Puts the query method's result in place of the empty source the client composed on.</summary>
		private sealed class Rebase : ExpressionVisitor
		{
			private readonly Expression source;

			internal Rebase( Expression source )
			{
				this.source = source;
			}

			protected override Expression VisitConstant( ConstantExpression node )
			{
				return node.Value is IQueryable ? source : node;
			}
		}
	}
}
