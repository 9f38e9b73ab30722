/*
 * Chooses which Visual Studio utility to create. A version key picks that version when it is
 * installed. An unknown key, or a key whose version is missing, falls back to the newest installed
 * version among 2012, 2010 and 2008. When none is installed, a NotSupportedException is thrown.
 */
using System;
using Telerik.OpenAccess.Tools;
using Telerik.Sdk.Browser.Properties;

namespace Telerik.Sdk.Browser.Utils
{
    public static class VsUtilityFactory
    {
        public static IVSUtility GetVsUtility()
        {
            // The key comes from the VisualStudio user setting.
            string vsUtility = Telerik.Sdk.Browser.Properties.Settings.Default.VisualStudio;
            return VsUtilityFactory.GetVsUtility(vsUtility);
        }

        public static IVSUtility GetVsUtility(string vsUtilityKey)
        {
            IRequirementsChecker requirementsChecker = RequirementsChecker.Instance;

            // Each version accepts two keys; a match whose version isn't installed breaks out to
            // the fallback below.
            switch (vsUtilityKey)
            {
                case VsVersionConsts.Vs2012Key1:
                case VsVersionConsts.Vs2012Key2:
                {
                    if (requirementsChecker.IsVisualStudio2012Installed)
                    {
                        return new Vs2012Utility(requirementsChecker);
                    }
                    break;
                }
                case VsVersionConsts.Vs2010Key1:
                case VsVersionConsts.Vs2010Key2:
                {
                    if (requirementsChecker.IsVisualStudio2010Installed)
                    {
                        return new Vs2010Utility(requirementsChecker);
                    }
                    break;
                }
                case VsVersionConsts.Vs2008Key1:
                case VsVersionConsts.Vs2008Key2:
                {
                    if (requirementsChecker.IsVisualStudio2008Installed)
                    {
                        return new Vs2008Utility(requirementsChecker);
                    }
                    break;
                }
            }
            // e.g. key Vs2010Key1 with only VS 2012 installed returns a Vs2012Utility.
            if (requirementsChecker.IsVisualStudio2012Installed)
            {
                return new Vs2012Utility(requirementsChecker);
            }
            if (requirementsChecker.IsVisualStudio2010Installed)
            {
                return new Vs2010Utility(requirementsChecker);
            }
            if (requirementsChecker.IsVisualStudio2008Installed)
            {
                return new Vs2008Utility(requirementsChecker);
            }           
            throw new NotSupportedException("Could not find installation of Visual Studio!");
        }
    }
}
