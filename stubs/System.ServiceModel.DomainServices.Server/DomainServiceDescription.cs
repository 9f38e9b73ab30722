// Stands in for WCF RIA Services' DomainServiceDescription, DomainServiceDescriptionProvider with its
// attribute, and RoundtripOriginalAttribute: the entities a domain service exposes and the type
// descriptors through which RIA sees their members.
namespace System.ServiceModel.DomainServices.Server
{
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;

	/// <summary>The member's original value travels back from the client with its changes.</summary>
	[AttributeUsage( AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true )]
	public sealed class RoundtripOriginalAttribute : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = true )]
	public sealed class DomainServiceDescriptionProviderAttribute : Attribute
	{
		public DomainServiceDescriptionProviderAttribute( Type domainServiceDescriptionProviderType )
		{
			DomainServiceDescriptionProviderType = domainServiceDescriptionProviderType;
		}

		public Type DomainServiceDescriptionProviderType { get; private set; }

		/// <summary>Creates the provider for the service type; the provider class takes (Type, DomainServiceDescriptionProvider).</summary>
		public DomainServiceDescriptionProvider CreateProvider( Type domainServiceType, DomainServiceDescriptionProvider parent )
		{
			return (DomainServiceDescriptionProvider)Activator.CreateInstance( DomainServiceDescriptionProviderType,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { domainServiceType, parent }, null );
		}
	}

	public abstract class DomainServiceDescriptionProvider
	{
		private readonly DomainServiceDescriptionProvider parent;

		protected DomainServiceDescriptionProvider( Type domainServiceType, DomainServiceDescriptionProvider parent )
		{
			this.parent = parent;
		}

		/// <summary>The descriptor of the parent provider, or the given one when there is none.</summary>
		public virtual ICustomTypeDescriptor GetTypeDescriptor( Type type, ICustomTypeDescriptor parent )
		{
			return this.parent != null ? this.parent.GetTypeDescriptor( type, parent ) : parent;
		}

		public virtual bool LookupIsEntityType( Type type )
		{
			return this.parent != null && this.parent.LookupIsEntityType( type );
		}
	}

	public sealed class DomainServiceDescription
	{
		private static readonly Dictionary<Type, DomainServiceDescription> descriptions = new Dictionary<Type, DomainServiceDescription>();

		private readonly Dictionary<Type, ICustomTypeDescriptor> entityDescriptors = new Dictionary<Type, ICustomTypeDescriptor>();

		/// <summary>
		/// Entities are the element types of the service's query methods and the parameter types of its
		/// change methods; the provider named on the service type decides which are entities and describes them.
		/// </summary>
		private DomainServiceDescription( Type domainServiceType )
		{
			DomainServiceDescriptionProviderAttribute attribute = (DomainServiceDescriptionProviderAttribute)Attribute.GetCustomAttribute(
				domainServiceType, typeof( DomainServiceDescriptionProviderAttribute ), true );
			DomainServiceDescriptionProvider provider = attribute == null ? null : attribute.CreateProvider( domainServiceType, null );

			foreach( MethodInfo method in domainServiceType.GetMethods( BindingFlags.Instance | BindingFlags.Public ) )
			{
				if( method.DeclaringType.IsAssignableFrom( typeof( DomainService ) ) || method.IsSpecialName )
					continue;
				Type enumerable = method.ReturnType.IsGenericType && typeof( IEnumerable ).IsAssignableFrom( method.ReturnType ) ? method.ReturnType : null;
				ParameterInfo[] parameters = method.GetParameters();
				Type candidate = enumerable != null ? enumerable.GetGenericArguments()[ 0 ]
					: parameters.Length == 1 && DomainService.IsChangeMethod( method.Name ) ? parameters[ 0 ].ParameterType : null;
				if( candidate != null && !entityDescriptors.ContainsKey( candidate ) && ( provider == null || provider.LookupIsEntityType( candidate ) ) )
				{
					ICustomTypeDescriptor reflected = TypeDescriptor.GetProvider( candidate ).GetTypeDescriptor( candidate );
					entityDescriptors[ candidate ] = provider == null ? reflected : provider.GetTypeDescriptor( candidate, reflected );
				}
			}
		}

		public static DomainServiceDescription GetDescription( Type domainServiceType )
		{
			lock( descriptions )
			{
				DomainServiceDescription description;
				if( !descriptions.TryGetValue( domainServiceType, out description ) )
					descriptions[ domainServiceType ] = description = new DomainServiceDescription( domainServiceType );
				return description;
			}
		}

		/// <summary>How RIA sees the members of an entity type; null when the service exposes no such entity.</summary>
		public ICustomTypeDescriptor GetTypeDescriptor( Type entityType )
		{
			ICustomTypeDescriptor descriptor;
			return entityDescriptors.TryGetValue( entityType, out descriptor ) ? descriptor : null;
		}
	}
}
