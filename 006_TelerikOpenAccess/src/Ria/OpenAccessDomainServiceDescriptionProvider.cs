using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.ServiceModel.DomainServices.Server;
using System.Text;

namespace Telerik.OpenAccess.Ria
{
	/// <summary>
	/// Internal class that metadata provider for an OpenAccessDomainService.
	/// </summary>
	internal class OpenAccessDomainServiceDescriptionProvider : DomainServiceDescriptionProvider
	{
		/// <summary>
		/// One descriptor per type, built on first request and reused for later ones.
		/// </summary>
		private readonly Dictionary<Type, ICustomTypeDescriptor> _descriptors;
		private OpenAccessTypeDescriptionContext _typeDescriptionContext;

		private readonly Type domainServiceType;

		public OpenAccessDomainServiceDescriptionProvider( Type domainServiceType, DomainServiceDescriptionProvider parent )
			: base( domainServiceType, parent )
		{
			_descriptors = new Dictionary<Type, ICustomTypeDescriptor>();
			this.domainServiceType = domainServiceType;
		}

		/// <summary>
		/// Walks up the base types to the closed OpenAccessDomainService&lt;TContext&gt; and builds
		/// a context for TContext. Reaching object or null gives null.
		/// </summary>
		private static OpenAccessTypeDescriptionContext FindContext( Type t )
		{
			if( t == null || t == typeof( object ) )
				return null;

			if( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( OpenAccessDomainService<> ) )
				return new OpenAccessTypeDescriptionContext( t.GetGenericArguments()[ 0 ] );

			return FindContext( t.BaseType );
		}

		/// <summary>
		/// Gets the custom type descriptor for the specified type.
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		public override ICustomTypeDescriptor GetTypeDescriptor( Type objectType, ICustomTypeDescriptor parent )
		{
			ICustomTypeDescriptor ret = null;
			// Types that are not persistent are cached too, with the plain base descriptor, so
			// each type is resolved only once.
			if( !this._descriptors.TryGetValue( objectType, out ret ) )
			{
				ret = base.GetTypeDescriptor( objectType, parent );

				if( TypeDescriptionContext != null )
				{
					Metadata.MetaPersistentType mpt = this.GetMetaPersistentType( objectType );
					if( mpt != null )
						ret = new OpenAccessTypeDescriptor( TypeDescriptionContext, mpt, ret );
				}

				this._descriptors[ objectType ] = ret;
			}
			return ret;
		}



		/// <summary>
		/// Interface query for client code to find attributes on an entity type.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public override bool LookupIsEntityType( Type type )
		{
			return null != GetMetaPersistentType( type );
		}


		/// <summary>
		/// Given a type, find the MetaPersistentType
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private Metadata.MetaPersistentType GetMetaPersistentType( Type type )
		{
			if( null == type )
				throw new ArgumentNullException( "type" );

			// Only enhanced PersistenceCapable types can match. The match is by FullName, and the
			// first match wins.
			if( typeof( OpenAccess.SPI.dataobjects.PersistenceCapable ).IsAssignableFrom( type ) )
			{
				return ( from c in TypeDescriptionContext.MetaModel.PersistentTypes 
						 where c.FullName.Equals( type.FullName )
										 select c ).FirstOrDefault<Metadata.MetaPersistentType>();
			}

			return null;
		}

		/// <summary>
		/// Get the OpenAccessTypeDescriptionContext for the current service type.
		/// </summary>
		private OpenAccessTypeDescriptionContext TypeDescriptionContext
		{
			get
			{
				// Only a non-null context is kept. A null result makes every later access call
				// FindContext again.
				if( _typeDescriptionContext == null )
				{
					try
					{
						_typeDescriptionContext = FindContext( domainServiceType );
					}
					catch( Exception e )
					{
						throw new Exception( "RIA code generation failed to construct OpenAccess context: " + e.Message, e );
					}
				}

				return _typeDescriptionContext;
			}
		}

	}

	/// <summary>
	/// Adapter property descriptor to surface an object's OpenAccess OID information.
	/// </summary>
	/// <remarks>
	/// Used as the Dto.Key element on client end.
	/// </remarks>
	internal sealed class OpenAccessGeneratedPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// RoundtripOriginal makes the key and version travel back with the original entity on
		/// submit. The display settings hide the property from generated UI.
		/// </summary>
		internal OpenAccessGeneratedPropertyDescriptor( OpenAccessTypeDescriptor tdb )
			: base( "OpenAccessGenerated", new Attribute[]	// this field holds transient data; skip all serialzation, display, etc.
			{
				new RoundtripOriginalAttribute(),
				new DisplayAttribute()
				{
					AutoGenerateField = false,
					AutoGenerateFilter = false,
					Description = "OpenAccess Key",
					Name = "-ID-"
				},
				new ReadOnlyAttribute(true)
			} )
		{
		}


		public override bool CanResetValue( object component )
		{
			return true;
		}

		public override Type ComponentType
		{
			get
			{
				// this can be anything because no value is kept here: the backing field
				// for this member is managed in the StateManager instance below.
				return typeof( Object );
			}
		}

		public override object GetValue( object component )
		{
			OpenAccess.SPI.dataobjects.PersistenceCapable pc = component as OpenAccess.SPI.dataobjects.PersistenceCapable;
			// Throws ArgumentException when component is not persistence capable.
			return KeyStateManager.GetClientValue( pc );
		}

		public override bool IsReadOnly
		{
			// Stays writable even though ReadOnlyAttribute is set, because SetValue must restore
			// the key on incoming instances.
			get { return false; }
		}

		public override Type PropertyType
		{
			get { return KeyStateManager.ClientType; }
		}

		public override void ResetValue( object component )
		{
			OpenAccess.SPI.dataobjects.PersistenceCapable pc = component as OpenAccess.SPI.dataobjects.PersistenceCapable;

			// detach from any data store values
			pc.OpenAccessEnhancedReplaceStateManager( null );
		}

		public override void SetValue( object component, object value )
		{
			OpenAccess.SPI.dataobjects.PersistenceCapable pc = component as OpenAccess.SPI.dataobjects.PersistenceCapable;

			// value must be the string[] produced by GetValue. The state manager has to be
			// installed first, because replacing the flags asks it for them.
			pc.OpenAccessEnhancedReplaceStateManager( new KeyStateManager( value, pc ) );
			pc.OpenAccessEnhancedReplaceFlags(); // primary key fields require this to be called
		}

		public override bool ShouldSerializeValue( object component )
		{
			return true;
		}
	}

	/// <summary>
	/// Base class for classes describing object-relational metadata with attachments supported RIA services.
	/// </summary>
	abstract class TypeDescriptionContextBase
	{
		protected TypeDescriptionContextBase() { }

		/// <summary>
		/// For example, {"A","B"} gives "A,B", and an empty list gives an empty string.
		/// </summary>
		protected static string FormatMemberList( IEnumerable<string> members )
		{
			string s = string.Empty;
			foreach( string member in members )
			{
				if( s.Length > 0 )
				{
					s = s + ",";
				}
				s = s + member;
			}
			return s;
		}

		/// <summary>
		/// For example, if "Name" and "Name1" already exist, the result is "Name2". The suggested
		/// name itself is returned when it is free.
		/// </summary>
		protected static string MakeUniqueName( string suggested, IEnumerable<string> existing )
		{
			int nc = 1;
			string s = suggested;
			while( existing.Contains( s ) )
			{
				s = suggested + ( nc++ ).ToString( System.Globalization.CultureInfo.InvariantCulture );
			}
			return s;
		}
	}

	/// <summary>
	/// Class describing an OpenAccess metamodel for use by OpenAccess RIA services.
	/// </summary>
	/// <remarks>
	/// A TypeDescriptionContext implmentation for OpenAccess.
	/// </remarks>
	class OpenAccessTypeDescriptionContext : TypeDescriptionContextBase
	{
		private Metadata.MetadataContainer _model;
		private OptimisticConcurrencyControlStrategy _ccStrategy;

		public OpenAccessTypeDescriptionContext( Type dataContextType )
			: base()
		{
			if( null == dataContextType )
				throw new ArgumentNullException( "dataContextType" );

			OpenAccessContext model = null;
			try
			{
				// allow event hook during initialization
				model = (OpenAccessContext)Activator.CreateInstance( dataContextType, null );
			}
			catch( TargetInvocationException err )
			{
				if( null != err.InnerException )
					throw err.InnerException;
				throw;
			}

			_model = model.Metadata;
			// The context was only needed for its metadata.
			model.Dispose();
			// Without metadata, the strategy falls back to All.
			_ccStrategy = _model != null ? _model.DefaultMapping.OptimisticConcurrencyControlStrategy : OptimisticConcurrencyControlStrategy.All;
		}

		public System.ComponentModel.DataAnnotations.AssociationAttribute CreateAssociationAttribute( Metadata.MetaMember member )
		{
			Metadata.MetaNavigationMember navProperty = member as Metadata.MetaNavigationMember;
			if( navProperty != null )
			{
				Metadata.MetaAssociation association = navProperty.Association;
				// The member's own end comes first; only the source end holds a foreign key.
				bool isSource = association.SourceEnd == navProperty;
				StringBuilder thisEnd = new StringBuilder();
				StringBuilder otherEnd = new StringBuilder();
				this.AppendPropertyNameToStringBuilder( thisEnd, isSource ? association.SourceEnd : association.TargetEnd );
				this.AppendPropertyNameToStringBuilder( otherEnd, isSource ? association.TargetEnd : association.SourceEnd );

				AssociationAttribute ret = new AssociationAttribute( association.Name, thisEnd.ToString(), otherEnd.ToString() );
				ret.IsForeignKey = isSource && association is Metadata.MetaForeignKeyAssociation;
				return ret;
			}
			return null;
		}

		private void AppendPropertyNameToStringBuilder( StringBuilder stringBuilder, Telerik.OpenAccess.Metadata.MetaNavigationMember navigationProperty )
		{
			if( stringBuilder == null || navigationProperty == null )
			{
				return;
			}
			// Appends later names after a comma, for example "A,B".
			if( stringBuilder.Length != 0 )
			{
				stringBuilder.Append( "," ).Append( navigationProperty.PropertyName );
				return;
			}
			stringBuilder.Append( navigationProperty.PropertyName );
		}

		public Metadata.MetadataContainer MetaModel
		{
			get { return this._model; }
		}

		internal OptimisticConcurrencyControlStrategy DefaultConcurrencyControl
		{
			get
			{
				return this._ccStrategy;
			}
		}

	}

	abstract class TypeDescriptorBase : CustomTypeDescriptor
	{
		internal TypeDescriptorBase( ICustomTypeDescriptor parent )
			: base( parent )
		{
		}

		private PropertyDescriptorCollection _properties;

		public sealed override PropertyDescriptorCollection GetProperties()
		{
			// Built once and cached. The method is sealed so derived descriptors only supply
			// attributes and the key.
			if( this._properties == null )
			{
				// determine if the parent supplies custom properties
				PropertyDescriptorCollection baseProperties = base.GetProperties();
				bool customized = false;

				List<PropertyDescriptor> pds = new List<PropertyDescriptor>();

				// apply attributes to discovered property metadata objects
				foreach( PropertyDescriptor baseProperty in baseProperties )
				{
					Attribute[] metadata = this.GetEntityMemberAttributes( baseProperty ).ToArray();

					// if metadata are wanted, replace the system's one
					if( metadata.Length > 0 )
					{
						// Only properties that receive extra attributes are wrapped. All others
						// pass through unchanged.
						pds.Add( new MetadataPropertyDescriptorWrapper( baseProperty, metadata ) );
						customized = true;
					}
					else
					{
						pds.Add( baseProperty );
					}
				}

				// add the extra key descriptor
				PropertyDescriptor pd = this.GetEntityKey();
				if( pd != null )
				{
					pds.Add( pd );
					customized = true;
				}

				// When nothing was added or wrapped, the base collection is returned as is.
				// Otherwise a new read-only collection is built.
				if( customized )
				{
					this._properties = new PropertyDescriptorCollection( pds.ToArray(), true );
				}
				else
				{
					this._properties = baseProperties;
				}

			}
			return this._properties;
		}

		protected abstract IEnumerable<Attribute> GetEntityMemberAttributes( PropertyDescriptor pd );

		protected abstract PropertyDescriptor GetEntityKey();

		/// <summary>
		/// Checks if a type is a Nullable type
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsNullableType( Type type )
		{
			// For example, int? gives true, while int and string give false.
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof( Nullable<> );
		}
	}

	/// <summary>
	/// Describes a persistent type to RIA: each mapped member gets its attributes from the ORM metadata
	/// and the concurrency strategy, and the hidden OpenAccessGenerated member carries key and version.
	/// </summary>
	class OpenAccessTypeDescriptor : TypeDescriptorBase
	{
		private readonly OpenAccessTypeDescriptionContext _context;
		private readonly Metadata.MetaPersistentType _type;

		internal OpenAccessTypeDescriptor( OpenAccessTypeDescriptionContext context, Metadata.MetaPersistentType type, ICustomTypeDescriptor parent )
			: base( parent )
		{
			_context = context;
			_type = type;
		}

		/// <summary>
		/// Every primitive member travels back with its original value; the concurrency strategy picks
		/// the ones that are checked: all of them, only the version member, or none.
		/// </summary>
		protected override IEnumerable<Attribute> GetEntityMemberAttributes( PropertyDescriptor pd )
		{
			Metadata.MetaMember member = AttachChanges.FindMetaMember( _type, pd.Name );
			Metadata.MetaPrimitiveMember primitive = member as Metadata.MetaPrimitiveMember;
			if( primitive != null )
			{
				if( primitive.IsIdentity )
					yield return new KeyAttribute();
				if( IsConcurrencyMember( primitive ) )
					yield return new ConcurrencyCheckAttribute();
				yield return new RoundtripOriginalAttribute();
				if( primitive.Length > 0 && pd.PropertyType == typeof( string ) )
					yield return new StringLengthAttribute( primitive.Length );
			}

			AssociationAttribute association = _context.CreateAssociationAttribute( member );
			if( association != null )
				yield return association;
		}

		private bool IsConcurrencyMember( Metadata.MetaPrimitiveMember member )
		{
			OptimisticConcurrencyControlStrategy cc = _type.OptimisticConcurrencyControlStrategy;
			if( cc == OptimisticConcurrencyControlStrategy.NotSet )
				cc = _context.DefaultConcurrencyControl;
			switch( cc )
			{
				case OptimisticConcurrencyControlStrategy.None:
					return false;
				case OptimisticConcurrencyControlStrategy.Version:
				case OptimisticConcurrencyControlStrategy.ForceVersion:
				case OptimisticConcurrencyControlStrategy.Timestamp:
					return member.IsVersion;
				default:
					return true;
			}
		}

		protected override PropertyDescriptor GetEntityKey()
		{
			return new OpenAccessGeneratedPropertyDescriptor( this );
		}
	}

	/// <summary>
	/// Passes everything through to the property descriptor it wraps, with the extra attributes.
	/// </summary>
	internal sealed class MetadataPropertyDescriptorWrapper : PropertyDescriptor
	{
		private readonly PropertyDescriptor _descriptor;

		public MetadataPropertyDescriptorWrapper( PropertyDescriptor descriptor, Attribute[] attrs )
			: base( descriptor, attrs )
		{
			_descriptor = descriptor;
		}

		public override Type ComponentType
		{
			get { return _descriptor.ComponentType; }
		}

		public override bool IsReadOnly
		{
			get { return _descriptor.IsReadOnly; }
		}

		public override Type PropertyType
		{
			get { return _descriptor.PropertyType; }
		}

		public override bool CanResetValue( object component )
		{
			return _descriptor.CanResetValue( component );
		}

		public override object GetValue( object component )
		{
			return _descriptor.GetValue( component );
		}

		public override void ResetValue( object component )
		{
			_descriptor.ResetValue( component );
		}

		public override void SetValue( object component, object value )
		{
			_descriptor.SetValue( component, value );
		}

		public override bool ShouldSerializeValue( object component )
		{
			return _descriptor.ShouldSerializeValue( component );
		}
	}
}
