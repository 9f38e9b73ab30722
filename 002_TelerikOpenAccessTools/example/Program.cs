using System;
using System.IO;
using Telerik.OpenAccess.Tools;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Upgrade.Engine.Services.Logging;

namespace UpgradeSolution
{
    /// <summary>
    /// Upgrades, file-based, the ORM's assembly references of the solution given on the command
    /// line to the assemblies of the product folder given after it (the installed one when left
    /// out), and prints where the log is.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: UpgradeSolution <solution.sln> [product folder]");
                return 1;
            }

            string solution = Path.GetFullPath(args[0]);
            ReferenceUpgradeManager manager = args.Length > 1
                ? new ReferenceUpgradeManager(solution, args[1])
                : new ReferenceUpgradeManager(solution);

            bool isForUpgrade = manager.IsForUpgrade;
            bool succeeded = !isForUpgrade || manager.UpgradeProject();
            Console.WriteLine(!isForUpgrade ? "Nothing to upgrade." : succeeded ? "Upgraded." : "Upgraded with errors.");

            string log = Path.Combine(Path.GetDirectoryName(solution), LoggingConstants.UpgradeReferencesLogFileName);
            ((ILoggerService)manager.Context.GetService(typeof(ILoggerService))).SaveLog(log);
            Console.WriteLine("Log: " + log);
            return succeeded ? 0 : 2;
        }
    }
}
