/*
 * A list of render extensions whose second constructor adds a new copy of each source extension,
 * each copy with its own parameter list object.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class RenderExtensions : List<RenderExtension>
    {
        #region Constructor(s)
        public RenderExtensions() { }

        public RenderExtensions(IEnumerable<RenderExtension> renderExtensions)
        {
            foreach (RenderExtension renderExtension in renderExtensions)
            {
                this.Add(new RenderExtension(renderExtension));
            }
        }
        #endregion
    }
}
