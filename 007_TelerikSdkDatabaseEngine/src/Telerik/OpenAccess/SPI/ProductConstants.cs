/*
 * Groups fixed strings that describe a product and its assemblies: a version, build details, a key
 * token, and pairs of assembly names with readable descriptions. Nothing here computes anything.
 * Each member is a public const string, so the compiler copies its value into any assembly that
 * reads it, and a change here takes effect there only once that assembly is rebuilt. Several
 * members repeat another member's text as a separate literal, so related values have to be edited
 * together.
 */
using System.ComponentModel;

namespace Telerik.OpenAccess.SPI
{
	/// <summary>
	/// EditorBrowsableState.Never hides the class from IntelliSense completion lists in other
	/// projects, though it stays public and can still be used by name.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ProductConstants
	{
		/// <summary>
		/// Written out again inside AssemblyQualification; the two literals are not linked, so
		/// editing one leaves the other unchanged.
		/// </summary>
		public const string AssemblyVersion = "2013.2.611.1";
		public const string TFSVersion = "2013.2.73.0447";
		public const string BuildVersion = "11062013";
		public const string BuildConfiguration = "Build Definition 'CI-Release' executed on Machine 'buildhost.example' from URI 'vstfs:///Build/Build/716690' with TFS sources id '730447'.";
		/// <summary>
		/// Also embedded as literal text in AssemblyQualification, after PublicKeyToken=.
		/// </summary>
		public const string PKToken = "7ce17eeaf1d59342";
		public const string TagPrefix = "telerik";
		/// <summary>
		/// Most entries below come in pairs: an ...AssemblyName constant holding a simple assembly
		/// name, followed by a matching ...AssemblyDescription text. The pairing exists only in the
		/// naming; nothing in the class ties a name to its description, and a few names have no
		/// partner.
		/// </summary>
		public const string APIAssemblyName = "Telerik.OpenAccess";
        public const string APIAssemblyDescription = "Telerik OpenAccess ORM .NET 2.0 and .NET 3.0 API assembly.";
		public const string RIAAssemblyName = "Telerik.OpenAccess.Ria.Extensions";
        public const string RIAAssemblyDescription = "Telerik OpenAccess ORM Ria Extensions for Silverlight 4.";
		public const string IntellitraceAssemblyName = "Telerik.OpenAccess.Intellitrace";
        public const string IntellitraceAssemblyDescription = "Telerik OpenAccess ORM Intellitrace Integration.";
		public const string DataServicesAssemblyName = "Telerik.OpenAccess.DataServices";
        public const string DataServicesAssemblyDescription = "Telerik OpenAccess ORM Data Services.";
		public const string RIADesignAssemblyName = "Telerik.OpenAccess.Ria.Extensions.Design";
        public const string RIADesignAssemblyDescription = "Telerik OpenAccess ORM Ria Extensions for Silverlight 4 Designer.";
		public const string API40AssemblyName = "Telerik.OpenAccess.40.Extensions";
        public const string API40AssemblyDescription = "Telerik OpenAccess ORM .NET 4.0 API assembly.";
		public const string API35AssemblyName = "Telerik.OpenAccess.35.Extensions";
        public const string API35AssemblyDescription = "Telerik OpenAccess ORM .NET 3.5 API assembly.";
		public const string RuntimeAssemblyName = "Telerik.OpenAccess.Runtime";
        public const string RuntimeAssemblyDescription = "Telerik OpenAccess ORM Runtime assembly. Used in connected scenarios.";
		public const string AddinAssemblyName = "Telerik.OpenAccess.SDK.AddIn";
        public const string AddinAssemblyDescription = "Telerik OpenAccess ORM Visual Studio Addin. Contains Visual Studio designer implementations.";
		public const string AddinMenuAssemblyName = "Telerik.OpenAccess.SDK.AddIn.Menu";
        public const string AddinMenuAssemblyDescription = "Telerik OpenAccess ORM Visual Studio Addin Menu Helper. Contains functionality to dynamically add and remove menues inside Visual Studio.";
		public const string DesignAssemblyName = "Telerik.OpenAccess.Design";
        public const string DesignAssemblyDescription = "Telerik OpenAccess ORM Design. Contains all common designer implementations.";
		public const string CommonUIAssemblyName = "Telerik.OpenAccess.Common.UI";
        public const string CommonUIAssemblyDescription = "Telerik OpenAccess Common UI. Contains all common user interface implementations.";
		/// <summary>
		/// Unlike most names here, these three have no dotted prefix.
		/// </summary>
		public const string SchemaToolAssemblyName = "vschema";
        public const string SchemaToolAssemblyDescription = "Telerik OpenAccess ORM Schema Tool. Creates or updates database schemata.";
		public const string NewEnhancerAssemblyName = "enhancer";
        public const string NewEnhancerAssemblyDescription = "Telerik OpenAccess ORM Enhancer for Metadata container usage. Injects change tracking and lazy loading code into assembly.";
		public const string EnhancerAssemblyName = "venhance";
        public const string EnhancerAssemblyDescription = "Telerik OpenAccess ORM Enhancer. Injects change tracking and lazy loading code into assembly.";
		public const string Adonet2GenericAssemblyName = "Telerik.OpenAccess.Adonet2";
        public const string Adonet2GenericAssemblyDescription = "Telerik OpenAccess ORM ADO.NET driver. Generic driver adapter implementation for .NET ADO drivers.";
		/// <summary>
		/// Its description partner is NtdsAssemblyDescription further down, which is spelled with
		/// different casing and whose text is the assembly name itself rather than a sentence.
		/// </summary>
		public const string NTDSAssemblyName = "Telerik.OpenAccess.NTDS";
		public const string MySqlAssemblyName = "Telerik.OpenAccess.MySql.Data";
        public const string MySqlAssemblyDescription = "Telerik OpenAccess ORM MySql driver. Code derived from MySql driver version 1.0.7.";
        public const string NtdsAssemblyDescription = "Telerik.OpenAccess.NTDS";
		public const string ReverseEngineeringAssemblyName = "ReverseEngineering";
        public const string ReverseEngineeringAssemblyDescription = "Telerik OpenAccess ORM standalone reverse engineering tool.";
		public const string AddinInstallerAssemblyName = "Telerik.OpenAccess.AddinInstaller";
        public const string AddinInstallerAssemblyDescription = "Telerik OpenAccess ORM Visual Studio Addin installer. Used to install and check the Visual Studio Addin.";
		public const string SDKAssemblyName = "Telerik.OpenAccess.SDK";
        public const string SDKAssemblyDescription = "Telerik OpenAccess ORM SDK. Contains tools required for the build process.";
		public const string VsPackageAssemblyName = "Telerik.OpenAccess.SDK.VSPackage";
        public const string VsPackageAssemblyDescription = "Telerik OpenAccess ORM Visual Studio Package. Contains splash screen and product info implementation.";
		public const string ProfilerAssemblyName = "Telerik.OpenAccess.Profiler";
        public const string ProfilerAssemblyDescription = "OpenAccess Profiler executable.";
		/// <summary>
		/// Has no description constant of its own.
		/// </summary>
		public const string ConfigAssemblyName = "Telerik.OpenAccess.Config";
		/// <summary>
		/// LongProductName repeats, as a separate literal, the text that most descriptions begin
		/// with; the descriptions do not reference it, so renaming the product means editing each
		/// string.
		/// </summary>
		public const string LongProductName = "Telerik OpenAccess ORM";
		public const string ProductName = "OpenAccess";
		public const string CompanyName = "Telerik AD";
		public const string CopyrightMessage = "Copyright (C) 1996-2013 Telerik AD";
		/// <summary>
		/// The leading comma and space let this be appended right after an assembly name, e.g.
		/// APIAssemblyName + AssemblyQualification gives a full display name of the form Name,
		/// Version=..., Culture=neutral, PublicKeyToken=.... The version and token are literal
		/// copies of AssemblyVersion and PKToken, so all three must change together.
		/// </summary>
		public const string AssemblyQualification = ", Version=2013.2.611.1, Culture=neutral, PublicKeyToken=7ce17eeaf1d59342";
		public const string HyperdriveAssemblyName = "Telerik.OpenAccess.Hyperdrive";
        public const string HyperdriveAssemblyDescription = "Telerik OpenAccess ORM Hyperdrive for hyperdrive performance";
		public const string WinUIAssemblyName = "Telerik.OpenAccess.Windows";
        public const string WinUIAssemblyDescription = "Telerik OpenAccess ORM Windows Forms Binding";
		public const string WebAssemblyName = "Telerik.OpenAccess.Web";
        public const string WebAssemblyDescription = "Telerik OpenAccess ORM Web Binding";
		public const string WebAssembly40Name = "Telerik.OpenAccess.Web.40";
        public const string WebAssembly40Description = "Telerik OpenAccess ORM addtional Web Binding for .NET 4.0 projects.";
		public const string WebDesignAssembly40Name = "Telerik.OpenAccess.Web.Design";
        public const string WebDesignAssembly40Description = "Telerik OpenAccess ORM Web design time assembly.";
		public const string VsFileGeneratorAssemblyName = "Telerik.OpenAccess.Dsl.FileGenerator";
        public const string VsFileGeneratorAssemblyDescription = "Telerik OpenAccess ORM Visual Studio T4 code generation adapter.";
		public const string DslAssemblyName = "Telerik.OpenAccess.Dsl";
		/// <summary>
		/// The Dsl entries end their descriptions in ...AssemblyNameDescription rather than
		/// ...AssemblyDescription, so a search by the usual suffix misses them.
		/// </summary>
		public const string DslAssemblyNameDescription = "Contains Telerik OpenAccess ORM Dsl actual implementation.";
		public const string DslPackageAssemblyName = "Telerik.OpenAccess.Dsl.DslPackage";
        /// <summary>
        /// A suffixed variant of DslPackageAssemblyName with no description of its own; the
        /// description on the next line is named after the unsuffixed DslPackage name.
        /// </summary>
        public const string DslPackageAssemblyName10 = "Telerik.OpenAccess.Dsl.DslPackage.10";
		public const string DslPackageAssemblyNameDescription = "Telerik OpenAccess ORM Dsl Package.";
		public const string DslDesignAssemblyName = "Telerik.OpenAccess.Dsl.Design";
		public const string DslDesignAssemblyNameDescription = "Contains Dsl dialogs, Visual Studio helper classes, wizards.";
		public const string CodeGenerationAssemblyName = "Telerik.OpenAccess.CodeGeneration";
		public const string CodeGenerationAssemblyNameDescription = "Contains CodeGen model and various code generation helpers.";
		/// <summary>
		/// Unlike its neighbours, this holds a namespace-qualified type name rather than an
		/// assembly name.
		/// </summary>
		public const string AddinBaseTypeName = "Telerik.OpenAccess.Sdk.Addin.VSAddin.BaseAddin";
		public const string CacheClusterAssemblyName = "cachecluster";
        public const string CacheClusterAssemblyDescription = "Telerik OpenAccess ORM 2nd level cache cluster control UI.";
		public const string LINQPadAssemblyName = "Telerik.OpenAccess.LINQPad";
        public const string LINQPadAssemblyDescription = "Telerik OpenAccess ORM LINQPad integration.";
		public const string DswAssemblyName = "Telerik.OpenAccess.DSW";
        public const string DswAssemblyDescription = "Telerik OpenAccess Domain Services Wizard.";
		public const string ExtensibilityAssemblyName = "Telerik.OpenAccess.Extensibility";
        public const string ExtensibilityAssemblyDescription = "Telerik OpenAccess Extensibility Core.";
		public const string ExtensibilityContractsAssemblyName = "Telerik.OpenAccess.Extensibility.Contracts";
        public const string ExtensibilityContractsAssemblyDescription = "Telerik OpenAccess Extensibility Contracts.";
		/// <summary>
		/// Has no description partner.
		/// </summary>
		public const string BatchOperationsDialogTestsAssemblyName = "Telerik.OpenAccess.Tests.BatchOperationsDialog";
	}
}
