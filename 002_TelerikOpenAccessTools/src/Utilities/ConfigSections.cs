/*
 * A list of ConfigSection whose copy constructor clones each element into the new list.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ConfigSections : List<ConfigSection>        
    {
        public ConfigSections()
        {
        }

        public ConfigSections(IEnumerable<ConfigSection> configSections)
        {
            foreach (ConfigSection configSection in configSections)
                this.Add(new ConfigSection(configSection));
        }
    }
}
