namespace Telerik.Sdk.Browser.Models
{
    /// <summary>
    /// Represents an SDKSample Asset element.
    /// </summary>
    public class Asset
    {
        /// <summary>
        /// Gets or sets the Name Asset.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Filename Asset.
        /// </summary>
        public string FileName { get; set; }
    }
}
