/*
 * Holds the token that a connection string may use in place of the application's data directory.
 */
namespace Telerik.Sdk.DatabaseEngine
{
    public static class ConnectionStringSpecialAttributes
    {
        public static readonly string DataDirectory = "|DataDirectory|";
    }
}
