/*
 * A list of ExtensionParameter whose copy constructor clones each parameter into the new list.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ExtensionParameters : List<ExtensionParameter>
    {
        public ExtensionParameters()
        {
        }

        public ExtensionParameters(IEnumerable<ExtensionParameter> extensionParameters)
        {
            foreach (ExtensionParameter extensionParameter in extensionParameters)
                this.Add(new ExtensionParameter(extensionParameter));
        }
    }
}
