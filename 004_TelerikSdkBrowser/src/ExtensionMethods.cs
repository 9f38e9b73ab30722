/*
 * Walks the InnerException chain to its last link; an exception with no inner exception returns
 * itself.
 */
using System;

namespace Telerik.Sdk.Browser
{
    public static class ExtensionMethods
    {
        public static Exception GetInnerMostException(this Exception exception)
        {
            var exc = exception;
            while (exc.InnerException != null)
            {
                exc = exc.InnerException;
            }

            return exc;
        }
    }
}
