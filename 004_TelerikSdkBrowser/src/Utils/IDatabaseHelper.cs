/*
 * Returns local DatabaseInstance objects as an IList from one query method.
 */
using System.Collections.Generic;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IDatabaseHelper
    {
        IList<DatabaseInstance> GetLocalDatabases();
    }
}
