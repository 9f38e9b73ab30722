namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// Represents the options to the upgrade of assembly references.
    /// </summary>
    public enum ReferenceUpgradeOption
    {
        /// <summary>
        /// AllAssemblies is 0 and is therefore the default for an unset field.
        /// </summary>
        AllAssemblies = 0,
        OpenAccessAssemblies,
        SilverlightAssemblies
    }
}
