/*
 * Carries one requirement of a sample. SampleDeserializer fills Code, Name, Description and Url
 * from the Code, Name, Description and URL child elements, and any element that is absent leaves
 * its property null.
 */
namespace Telerik.Sdk.Browser.Models
{
    public class Requirement
    {
        /// <summary>
        /// Fixed string codes for requirement checks. Code holds whatever text the sample XML
        /// gives, so it matches one of these only when the text is identical.
        /// </summary>
        public const string RequirementCheckSilverlightTookit4 = "Silverlight4Toolkit";
        public const string RequirementCheckSilverlightTookit5 = "Silverlight5Toolkit";
        public const string RequirementCheckSilverlight40 = "Silverlight40";
        public const string RequirementCheckSilverlight50 = "Silverlight50";
        public const string RequirementCheckVS2008 = "VS2008";
        public const string RequirementCheckVS2010 = "VS2010";
        public const string RequirementCheckVS2012 = "VS2012";
        public const string RequirementCheckDataServices2 = "DataServices2";
        public const string RequirementCheckNET40 = "NET40";
        public const string RequirementCheckNET45 = "NET45";
        public const string RequirementCheckMSSQL = "MSSQL";
        public const string RequirementCheckMSSQL2008 = "MSSQL2008";
        public const string RequirementCheckMSSQL2012 = "MSSQL2012";
        public const string RequirementCheckMVC3 = "MVC3";
        public const string RequirementCheckMVC4 = "MVC4";
        public const string RequirementCheckDataService5 = "DataServices5";
        public const string RequirementCheckNuGetPackagesRestoreAllowed = "NugetPackagesRestore";

        /// <summary>
        /// A display name rather than a check code.
        /// </summary>
        public const string RequirementNameMSSQLServer = "Microsoft SQL Server";
        public string Code
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }       
    }
}
