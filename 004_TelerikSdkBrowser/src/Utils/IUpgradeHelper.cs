/*
 * Runs an upgrade over a list of ServerCredentials for one SampleCache.
 */
using System.Collections.Generic;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IUpgradeHelper
    {
        void ExecuteUpgrade(List<ServerCredentials> connections, SampleCache sampleCache);
    }
}
