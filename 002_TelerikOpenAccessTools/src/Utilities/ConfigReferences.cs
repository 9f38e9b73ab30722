/*
 * A list of ConfigReference whose copy constructor clones each element, so edits to the copy never
 * reach the source.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ConfigReferences : List<ConfigReference>
    {
        public ConfigReferences()
        {
        }

        public ConfigReferences(IEnumerable<ConfigReference> configReferences)
        {
            foreach (ConfigReference configReference in configReferences)
                this.Add(new ConfigReference(configReference));
        }
    }
}
