namespace Telerik.OpenAccess.Upgrade.Engine.Services.Logging
{
	/// <summary>
	/// Holds constant values related to the logging process.
	/// </summary>
	public class LoggingConstants
	{
		/// <summary>
		/// Log file name
		/// </summary>
		public const string UpgradeReferencesLogFileName = "Log_OpenAccessUpdateReferences.xml";

		/// <summary>
		/// Logging supplementary files directory
		/// </summary>
		public const string UpgradeReferencesFilesDirectory = "_ConvertModelWizard_Files";

		/// <summary>
		/// Resources path
		/// </summary>
		public const string ResourcesPath = "Telerik.OpenAccess.Upgrade.Engine.Resources.";

		/// <summary>
		/// CSS style sheet file name
		/// </summary>
		public const string UpgradeReferencesLogCSSFileName = "UpgradeReferences.css";

		/// <summary>
		/// XSLT template file name
		/// </summary>
		public const string UpgradeReferencesLogXSLTFileName = "UpgradeReferences.xslt";

		/// <summary>
		/// Minus sign gif file name
		/// </summary>
		public const string UpgradeReferencesMinusGifFileName = "ConversionWizard_Minus.gif";

		/// <summary>
		/// Plus sign gif file name
		/// </summary>
		public const string UpgradeReferencesPlusGifFileName = "ConversionWizard_Plus.gif";

		/// <summary>
		/// Warning sign PNG file name
		/// </summary>
		public const string UpgradeReferencesWarningPngFileName = "Warning.png";

		/// <summary>
		/// Error sign PNG file name
		/// </summary>
		public const string UpgradeReferencesErrorPngFileName = "Error.png";

		/// <summary>
		/// Success sign PNG file name
		/// </summary>
		public const string UpgradeReferencesSuccessPngFileName = "Success.png";

		/// <summary>
		/// Unknown sign PNG file name
		/// </summary>
		public const string UpgradeReferencesUnknownPngFileName = "Unknown.png";
	}
}
