/*
 * Decides whether a sample can be opened by checking each of its declared requirements against
 * machine state. Every requirement code is mapped to one or more properties of a shared
 * RequirementsChecker. When any requirement is unmet, a modal dialog lists those requirements, and
 * the dialog's result decides whether the caller goes on. All members are static, so every caller
 * shares the same Checker.
 */
namespace Telerik.Sdk.Browser.Utils
{
    #region Namespaces.

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telerik.Sdk.Browser.Models;
    using Telerik.Sdk.Browser.Views;
    using Telerik.Sdk.Browser.ViewModels;

    #endregion

    /// <summary>
    /// This class provides checking functions for the samples requirements.
    /// </summary>
    public class RequirementsValidator
    {
        #region Properties.

        /// <summary>
        /// Gets or sets the requirements checker.
        /// </summary>
        public static RequirementsChecker Checker { get; set; }

        #endregion

        #region Methods.

        /// <summary>
        /// Runs once before the class is first used. This Checker is a separate object from
        /// RequirementsChecker.Instance, and because the property is publicly settable, a
        /// replacement affects all later checks.
        /// </summary>
        static RequirementsValidator()
        {
            Checker = new RequirementsChecker();
        }

        /// <summary>
        /// Check the sample requirements and shows report one if they are not met
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <param name="checkTestRequirements">if set to <c>true</c> [check test requirements].</param>
        /// <returns>true if all requirements are met or the user chose to go on; false otherwise</returns>
        public static bool AreRequirementsMet(Sample sample, bool checkTestRequirements)
        {
            // Failures are gathered in order, main requirements first and then test requirements.
            // A code listed in both lists appears twice.
            List<Requirement> requirementsNotMet = new List<Requirement>();

            foreach (Requirement requirement in sample.Requirements)
            {
                if (!IsRequirementMet(requirement))
                {
                    requirementsNotMet.Add(requirement);
                }
            }

            // Test requirements count only when the caller asks for them; otherwise they never
            // cause the dialog to appear.
            if (checkTestRequirements)
            {
                foreach (Requirement requirement in sample.TestRequirements)
                {
                    if (!IsRequirementMet(requirement))
                    {
                        requirementsNotMet.Add(requirement);
                    }
                }
            }

            // A sample with no failing requirements, including one with empty lists, returns true
            // without showing any UI.
            if (!requirementsNotMet.Any())
            {
                return true;
            }

            RequirementsMissingViewModel viewModel = new RequirementsMissingViewModel(new RequirementsMissing());
            // The dialog is owned by the application's main window so it stays in front of it.
            // This needs a running WPF Application with a main window.
            viewModel.View.Owner = Application.Current.MainWindow;
            viewModel.Requirements = requirementsNotMet;

            // ShowDialog blocks until the dialog closes. A null result counts as false, so closing
            // it without a positive answer means not proceeding.
            return viewModel.View.ShowDialog().GetValueOrDefault();
        }

        /// <summary>
        /// Determines whether the sample could be run on the current state of the machine.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>Always true.</returns>
        public static bool CanRunSample(Sample sample)
        {
            return true;
        }

        /// <summary>
        /// Every call reads the checker's properties afresh, and several of those properties query
        /// the registry or the file system on each read.
        /// </summary>
        private static bool IsRequirementMet(Requirement requirement)
        {
            switch (requirement.Code)
            {
                case Requirement.RequirementCheckSilverlight40:
                    return Checker.AreSilverligth4ToolsInstalled;
                case Requirement.RequirementCheckSilverlight50:
                    return Checker.AreSilverlight5ToolsInstalled;
                case Requirement.RequirementCheckVS2012:
                    return Checker.IsVisualStudio2012Installed;
                case Requirement.RequirementCheckVS2010:
                    // A newer Visual Studio satisfies an older requirement: VS2010 is met by 2010
                    // or 2012, and VS2008 by any of the three.
                    return Checker.IsVisualStudio2010Installed || Checker.IsVisualStudio2012Installed;
                case Requirement.RequirementCheckVS2008:
                    return Checker.IsVisualStudio2008Installed || Checker.IsVisualStudio2010Installed || Checker.IsVisualStudio2012Installed;
                case Requirement.RequirementCheckDataServices2:
                    return Checker.AreDataServices2Installed;
                case Requirement.RequirementCheckNET45:
                    return Checker.IsDotNet45Installed;
                case Requirement.RequirementCheckNET40:
                    return Checker.IsDotNet40Installed;
                case Requirement.RequirementCheckMSSQL:
                    // The generic SQL Server requirement accepts 2005, 2008 or 2012, while the
                    // versioned codes accept that version or newer.
                    return Checker.IsSqlServer2005Installed || Checker.IsSqlServer2008Installed || Checker.IsSqlServer2012Installed;
                case Requirement.RequirementCheckMSSQL2008:
                    return Checker.IsSqlServer2008Installed || Checker.IsSqlServer2012Installed;
                case Requirement.RequirementCheckMSSQL2012:
                    return Checker.IsSqlServer2012Installed;
                case Requirement.RequirementCheckSilverlightTookit4:
                    return Checker.IsSilverLightToolkit4Installed;
                case Requirement.RequirementCheckSilverlightTookit5:
                    return Checker.IsSilverLightToolkit5Installed;
                case Requirement.RequirementCheckMVC3:
                    // Having VS2012 installed alone satisfies the MVC3 and MVC4 codes; the MVC
                    // checks run only when VS2012 is absent.
                    return Checker.IsVisualStudio2012Installed || Checker.IsMVC3Installed;
                case Requirement.RequirementCheckMVC4:
                    return Checker.IsVisualStudio2012Installed || Checker.IsMVC4Installed;
                case Requirement.RequirementCheckDataService5:
                    return Checker.AreDataServices5Installed;
                case Requirement.RequirementCheckNuGetPackagesRestoreAllowed:
                    return Checker.IsNuGetPackagesRestoreAllowed;
            }

            // A code with no case here counts as met, so it never blocks a sample.
            return true;
        }

        /// <summary>
        /// Checks if others require Visual Studio 2010
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// true if others require VS 2010; false otherwise
        /// </returns>
        public static bool RequiresVisualStudio2010(Sample sample)
        {
            // Only the main Requirements list is searched, and only the exact VS2010 code matches,
            // so a sample requiring only VS2008 gives false.
            return sample.Requirements.Any(x => x.Code.Equals(Requirement.RequirementCheckVS2010));
        }

        #endregion
    }
}
