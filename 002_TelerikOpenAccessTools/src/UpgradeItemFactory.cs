/*
 * Chooses the implementation from the kind of input: DTE solutions and projects get DTE-based
 * wrappers, and a solution file name gets the file-based Solution. Both solution overloads return
 * ISolution, so callers such as the upgrade manager handle either backend the same way.
 */
using EnvDTE;
using Telerik.OpenAccess.Tools.Implementations.DTEBased;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Implementations.FileBased;

namespace Telerik.OpenAccess.Tools
{
    public class UpgradeItemFactory
    {
        public static ISolution CreateSolutionItem(EnvDTE.Solution solution)
        {
            return new Telerik.OpenAccess.Tools.Implementations.DTEBased.Solution(solution);
        }

        public static ISolution CreateSolutionItem(string slnFileName)
        {
            return new Telerik.OpenAccess.Tools.Implementations.FileBased.Solution(slnFileName);
        }

        public static IProject CreateProjectItem(EnvDTE.Project project)
        {
            return new Telerik.OpenAccess.Tools.Implementations.DTEBased.Project(project);
        }
    }
}
