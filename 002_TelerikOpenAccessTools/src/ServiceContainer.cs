/*
 * Maps a service type to the object registered for it, as a plain dictionary.
 */
namespace Telerik.OpenAccess.Tools
{
    using System;
    using System.Collections.Generic;

	internal class ServiceContainer : Dictionary<Type, object>
    {
    }
}
