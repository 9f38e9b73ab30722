/*
 * Kinds of input file that DatabaseUtils.GetAssetType reports; Unknown also covers missing files.
 */
namespace Telerik.Sdk.DatabaseEngine
{
    public enum AssetType
    {
        Sql,
        Mdf,
        Unknown
    }
}
