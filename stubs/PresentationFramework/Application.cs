// Stand-in for WPF's Application, of which the Visual Studio shell (Microsoft.VisualStudio.Shell's
// ThreadHelper) reads Current to find the UI thread. Current is the application created in this
// AppDomain; where none was created, as under Visual Studio's stand-in, it is null, and the shell
// counts the caller as off the UI thread.
namespace System.Windows
{
    using System.Windows.Threading;

    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
    }
}
