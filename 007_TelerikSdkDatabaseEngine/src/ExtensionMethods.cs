/*
 * Adds a DataRow check that treats both a null reference and DBNull.Value as an absent value.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace Telerik.Sdk.DatabaseEngine
{
    public static class ExtensionMethods
    {
        public static bool IsNullOrDbNullValue(
            this DataRow row,
            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#", Justification = "Name is used to be explicit about the input parameter.")] string columnName)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("ColumnName should not be null or Empty String", "columnName");
            }

            // The DataRow indexer throws ArgumentException when the table has no column by that
            // name, so a missing column is an error rather than a null.
            object value = row[columnName];

            if (value == null || value == DBNull.Value)
            {
                return true;
            }

            return false;
        }
    }
}
