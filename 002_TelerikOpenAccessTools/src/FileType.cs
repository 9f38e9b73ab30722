namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// Represents the type of file.
    /// </summary>
    internal enum FileType
    {
        /// <summary>
        /// Represents an unknown or not defiined file type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Represents a Visual Studio solution file.
        /// </summary>
        Solution,

        /// <summary>
        /// Represents a C# project file.
        /// </summary>
        CSProject,

        /// <summary>
        /// Represents a Visual Basic project file.
        /// </summary>
        VBProject,

        /// <summary>
        /// Represents a Javascript project file.
        /// </summary>
        JSProject,

        /// <summary>
        /// Represents a C++ project file.
        /// </summary>
        VCProject,

        /// <summary>
        /// Represents a website file.
        /// </summary>
        WebSite,

        /// <summary>
        /// Represents a web page file.
        /// </summary>
        WebPage,

        /// <summary>
        /// Represents a config file.
        /// </summary>
        Config,

        /// <summary>
        /// Resource keeps its value between Config and BinFolder, so reordering would shift
        /// BinFolder and Content.
        /// </summary>
        Resource,

        /// <summary>
        /// Represents a folder that contain the built assemblies (bin folder).
        /// </summary>
        BinFolder,

        /// <summary>
        /// Content is the last member. New members added after it keep the existing numeric values.
        /// </summary>
        Content
    }
}
