// Stands in for Visual Studio with one solution open: the automation object DTE, which is also the
// OLE service provider that the shell's services are asked of (SDTE, SVsSolution); its source
// control, a workspace that keeps a file under source control read-only until it is checked out;
// and ItemOperations.Navigate, which opens a page in the IDE's web browser window.
namespace VisualStudio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Microsoft.VisualStudio.Shell.Interop;
    using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

    public class Ide : Automation
    {
        private const int E_NOINTERFACE = unchecked((int)0x80004002);
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        public Ide(string solutionFile)
            : base(typeof(EnvDTE.DTE), typeof(IOleServiceProvider))
        {
            Solution = new Solution(this, solutionFile);
        }

        public EnvDTE.DTE DTE
        {
            get { return (EnvDTE.DTE)Interop; }
        }

        public Solution Solution { get; }

        public SourceControl SourceControl { get; } = new SourceControl();

        public ItemOperations ItemOperations { get; } = new ItemOperations();

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            object service = guidService == typeof(SDTE).GUID ? Interop
                : guidService == typeof(SVsSolution).GUID ? Solution.Interop : null;
            Guid iid = riid;
            if (service == null || (iid != IID_IUnknown && !service.GetType().GetInterfaces().Any(type => type.GUID == iid)))
            {
                return E_NOINTERFACE;
            }

            // In one process the object's IUnknown carries it: the caller's GetObjectForIUnknown
            // gives the object back, to be cast to the interface asked for.
            ppvObject = Marshal.GetIUnknownForObject(service);
            return 0;
        }
    }

    public class SourceControl : Automation
    {
        private readonly HashSet<string> controlled = new HashSet<string>();

        internal SourceControl()
            : base(typeof(EnvDTE.SourceControl))
        {
        }

        /// <summary>
        /// The files checked out, each with the text it had then (the base of its pending edit).
        /// </summary>
        public Dictionary<string, string> PendingEdits { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Puts files under source control as a check-in leaves them: read-only, with no pending edit.
        /// </summary>
        public void CheckIn(params string[] files)
        {
            foreach (string file in files.Select(Path.GetFullPath))
            {
                controlled.Add(file);
                PendingEdits.Remove(file);
                File.SetAttributes(file, File.GetAttributes(file) | FileAttributes.ReadOnly);
            }
        }

        public bool IsItemUnderSCC(string ItemName)
        {
            return controlled.Contains(Path.GetFullPath(ItemName));
        }

        public bool IsItemCheckedOut(string ItemName)
        {
            return PendingEdits.ContainsKey(Path.GetFullPath(ItemName));
        }

        public bool CheckOutItems(ref object[] ItemNames)
        {
            string[] files = ItemNames.Select(name => Path.GetFullPath((string)name)).ToArray();
            if (!files.All(controlled.Contains))
            {
                return false;
            }

            foreach (string file in files.Where(file => !PendingEdits.ContainsKey(file)))
            {
                PendingEdits[file] = File.ReadAllText(file);
                File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
            }
            return true;
        }
    }

    public class ItemOperations : Automation
    {
        internal ItemOperations()
            : base(typeof(EnvDTE.ItemOperations))
        {
        }

        /// <summary>
        /// The IDE's web browser window, once a page was opened.
        /// </summary>
        public WebBrowser Browser { get; private set; }

        /// <summary>
        /// Opens the page in the web browser window (its one window, whatever the options).
        /// </summary>
        public WebBrowser Navigate(string URL, EnvDTE.vsNavigateOptions Options)
        {
            Browser = new WebBrowser(URL);
            return Browser;
        }
    }

    public class WebBrowser : Automation
    {
        internal WebBrowser(string url)
            : base(typeof(EnvDTE.Window))
        {
            Url = url;
            Page = File.ReadAllText(new Uri(url).LocalPath);
        }

        public string Url { get; }

        public string Page { get; }
    }
}
