/*
 * Carries only a message, never an inner exception, so callers see just the text.
 */
using System;

namespace Telerik.Sdk.DatabaseEngine
{
    [Serializable]
    public class DatabaseToolException : Exception
    {
        public DatabaseToolException(string message)
            : base(message)
        {
        }
    }
}
