// Stand-in for the maker's scheduler resources: a named resource of a type, and an
// appointment's resource list that can be searched by type. Stands on no WPF type.
namespace Telerik.Windows.Controls.Scheduler
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public interface IResource
    {
        string ResourceName { get; }

        string ResourceType { get; }
    }

    public class Resource : IResource
    {
        public Resource(string resourceName, string resourceType)
        {
            this.ResourceName = resourceName;
            this.ResourceType = resourceType;
        }

        public string ResourceName { get; private set; }

        public string ResourceType { get; private set; }
    }

    public class ResourceCollection : ObservableCollection<IResource>
    {
        /// <summary>
        /// The resources of that type, read afresh from the list each time they are enumerated.
        /// </summary>
        public IEnumerable<IResource> GetResourcesByType(string resourceType)
        {
            return this.Where(r => r.ResourceType == resourceType);
        }
    }
}
