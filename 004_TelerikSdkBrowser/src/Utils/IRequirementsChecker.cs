/*
 * Read-only report of installed prerequisites: bool flags for .NET versions, MSBuild, Visual
 * Studio, SQL Server, Silverlight tooling, MVC and IIS Express, plus string install paths for
 * MSBuild, Visual Studio, Cassini and IIS Express. Every member is a getter only, so nothing can
 * change this state through the contract.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IRequirementsChecker
    {
        bool AreDataServices2Installed { get; }
        bool AreSilverligth4ToolsInstalled { get; }
        bool IsDotNet20Installed { get; }
        bool IsDotNet35Installed { get; }
        bool IsDotNet40Installed { get; }
        bool IsDotNet45Installed { get; }
        bool IsMSBuild35Installed { get; }
        bool IsMSBuild40Installed { get; }
        bool IsVisualStudio2008Installed { get; }
        bool IsVisualStudio2010Installed { get; }
        bool IsVisualStudio2012Installed { get; }
        bool IsSqlServer2005Installed { get; }
        bool IsSqlServer2008Installed { get; }
        bool IsSqlServer2012Installed { get; }

        string MSBuild35Path { get; }
        string MSBuild40Path { get; }
        string VisualStudio2008Path { get; }
        string VisualStudio2010Path { get; }
        /// <summary>
        /// This name uses the internal version number rather than the year; VsVersionConsts maps
        /// "11.0" to Visual Studio 2012, which pairs it with IsVisualStudio2012Installed.
        /// </summary>
        string VisualStudio11Path { get; }
        string Cassini11Path { get; }
        string Cassini10Path { get; }
        string Cassini09Path { get; }
        string IISExpressPath { get; }

        bool IsSilverLightToolkit4Installed { get;}
        bool IsMVC3Installed { get;}
        bool AreSilverlight5ToolsInstalled { get;}
        bool IsSilverLightToolkit5Installed { get; }
        bool IsIISExpress80Installed { get; }
        bool IsIISExpress75Installed { get; }
    }
}
