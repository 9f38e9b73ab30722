/*
 * A list of HttpHandler whose copy constructor clones each handler into the new list.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class HttpHandlers : List<HttpHandler>         
    {
        public HttpHandlers()
        {
        }

        public HttpHandlers(IEnumerable<HttpHandler> httpHandlers)
        {
            foreach (HttpHandler httpHandler in httpHandlers)
                this.Add(new HttpHandler(httpHandler));
        }
    }
}
