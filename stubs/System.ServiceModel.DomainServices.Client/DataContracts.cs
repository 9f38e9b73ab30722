// Stand-in for the WCF RIA Services types that cross the wire between DomainContext and
// DomainService: query results, change set entries, the fault, and the round-trip marker.
namespace System.ServiceModel.DomainServices.Client
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "DomainServices")]
    public sealed class QueryResult<T>
    {
        [DataMember]
        public IEnumerable<T> RootResults { get; set; }
    }

    [DataContract(Namespace = "DomainServices")]
    public sealed class ChangeSetEntry
    {
    }

    [DataContract(Namespace = "DomainServices")]
    public sealed class DomainServiceFault
    {
    }

    /// <summary>
    /// Marks a member whose original value is sent back with an update.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}
