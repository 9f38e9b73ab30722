/*
 * A list of Register directives whose second constructor adds a new copy of each source directive,
 * so the list can change without altering the source's objects.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class RegisterDirectives : List<RegisterDirective>
	{
        #region Constructor(s)
        public RegisterDirectives() { }

        public RegisterDirectives(IEnumerable<RegisterDirective> registerDirectives)
        {
            foreach (RegisterDirective registerDirective in registerDirectives)
            {
                this.Add(new RegisterDirective(registerDirective));
            }
        }
        #endregion
    }
}
