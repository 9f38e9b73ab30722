using System;
using System.Collections.Generic;
using System.Xml;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Models
{
    /// <summary>
    /// Every list is set to an empty list by SampleDeserializer.Deserialize, but a sample with no
    /// SDKSample element keeps them null.
    /// </summary>
    public class Sample
    {
        public string SampleXmlPath
        {
            get;
            set;
        }

        /// <summary>
        /// DateTime.MinValue means no parseable history date was found.
        /// </summary>
        public DateTime LastModified
        {
            get;
            set;
        }

        public string ShortName
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Parsed from the XML with int.Parse, so a missing or non-numeric value fails the whole
        /// load.
        /// </summary>
        public int Complexity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the areas. It is possible that a value of List of Areas will be set for the areas property. 
        /// </summary>
        /// <value>The areas.</value>
        public List<string> Areas
        {
            get;
            set;
        }

        public string DocumentPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Documentation URL. Documentation URL refers to the online documentation.
        /// </summary>
        public string DocumentUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Language.
        /// </summary>
        public string Language
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Folder.
        /// </summary>
        public string Folder
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets SampleSolution.
        /// </summary>
        public string SampleSolution
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Folder where Unit Tests are stored on the file system.
        /// </summary>
        /// <value>The unique name of the folder that stores the Unit Tests of the sample.</value>
        public string FolderUnitTest
        {
            get;
            set;
        }

        public string UnitTestStartup
        {
            get;
            set;
        }

        public List<string> UpgradePaths
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the projects to run.
        /// </summary>
        /// <value>The projects to run.</value>
        public List<string> ProjectsToRun
        {
            get;
            set;
        }

        public List<string> WebProjectsToRun
        {
            get;
            set;
        }

        public List<string> WebSiteReferences
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the keywords.
        /// </summary>
        /// <value>The keywords.</value>
        public List<string> Keywords
        {
            get;
            set;
        }

        /// <summary>
        /// Stores information about the sample Assets.
        /// </summary>
        public List<Asset> Assets { get; set; }

        /// <summary>
        /// Contains the list of requirements:
        /// </summary>
        /// <remarks>
        /// Microsoft Visual Studio 2010
        /// Microsoft SQL Server 2008 (any version, including SQL Server Express)
        /// </remarks>
        public List<Requirement> Requirements { get; set; }

        /// <summary>
        /// Contains the list of requirements for executing the Unit Tests:
        /// </summary>
        /// <remarks>
        /// Microsoft Visual Studio 2010
        /// Microsoft SQL Server 2008 (any version, including SQL Server Express)
        /// </remarks>
        public List<Requirement> TestRequirements { get; set; }

        /// <summary>
        /// Computed from State on every read, the same way as Area.ImageUrl.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return UIHelper.GetStateImageUrl(this.State);
            }
        }

        /// <summary>
        /// Gets or sets the XML document which contains sample information.
        /// </summary>
        /// <value>The XML document which contains sample information.</value>
        public XmlDocument XmlDocument
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the xml manager that resolves namespaces for the sample's XmlDocument.
        /// </summary>
        /// <value>The xml manager.</value>
        public XmlNamespaceManager XmlManager
        {
            get;
            set;
        }
    }
}
