/*
 * Exposes Sample models as a List rather than as a read-only sequence.
 */
using System.Collections.Generic;
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface ISamplesProvider
    {
        List<Sample> Samples { get; }
    }
}
