/*
 * Exposes a sequence of Document models for callers to enumerate.
 */
using System.Collections.Generic;
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IDocumentsProvider
    {
        IEnumerable<Document> Documents { get; }
    }
}
