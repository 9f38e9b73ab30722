/*
 * Keeps a dependencies folder, whose location comes from the given Settings, in step with the
 * version of the running App assembly. EnsureDependencies is the entry point. It copies the folder
 * from CacheSettings.DependenciesSourceFolder when the folder is absent. It rebuilds the folder
 * when the SDKVersion.xml marker inside it is missing or holds a different version. Copying always
 * finishes by writing that marker, so the marker records which assembly version filled the folder.
 */
using System;
using System.IO;
using Telerik.Sdk.Browser.Utils.Interfaces;
using System.Threading;
using Telerik.Sdk.Browser.Properties;
using System.Xml.Linq;

namespace Telerik.Sdk.Browser.Utils 
{
    public class DependenciesManager : IDependenciesManager 
    {
        private readonly Settings settings;

        /// <summary>
        /// The public constructor binds to Settings.Default; the internal one lets a different
        /// Settings object decide the dependencies folder.
        /// </summary>
        public DependenciesManager() : this(Settings.Default) {}

        private string sdkVersionXML = "SDKVersion.xml";

        internal DependenciesManager(Settings settings) 
        {
            this.settings = settings;
            this.AssemblySDKVersion = typeof(App).Assembly.GetName().Version.ToString();
        }

        internal Settings Settings 
        {
            get 
            {
                return this.settings;
            }
        }

        public virtual string AssemblySDKVersion { get; set; }

        public virtual string AssemblySDKVersionFileName 
        {
            // The marker sits inside the folder it describes, so deleting the folder also deletes
            // the marker.
            get { return Path.Combine(this.DependenciesFolder, this.sdkVersionXML); }
        }

        public virtual string DependenciesFolder 
        {
            get 
            {
                return CacheSettings.GetDependenciesFolder(this.settings);
            }
        }

        public virtual void EnsureDependencies() 
        {
            // A missing folder is copied fresh. An existing folder is reset both when the marker
            // is absent and when its text differs from AssemblySDKVersion.
            if (!FileSystem.Instance.DirectoryExists(this.DependenciesFolder)) 
            {
                this.CopyDependencies();
            }
            else 
            {
                var fileExists = FileSystem.Instance.FileExists(this.AssemblySDKVersionFileName);

                if (fileExists) 
                {
                    if (!this.CompareXMLFilesWithVersion()) 
                    {
                        this.ResetDependencies();
                    }
                }
                else 
                {
                    this.ResetDependencies();
                }
            }
        }

        public virtual void ResetDependencies() 
        {
            DirectoryUtils directoryUtils =  new DirectoryUtils();
            // DirectoryUtils returns false when the user cancels its retry prompt. In that case
            // the old folder is left as it was and nothing is copied.
            bool isResetSucceded = directoryUtils.DeleteDirectory(this.DependenciesFolder);
            
            if (isResetSucceded)
            {
                Thread.Sleep(750);
                this.CopyDependencies();
            }
        }

        public virtual void CopyDependencies() 
        {
            // FileSystem.DirectoryCopy never overwrites, so this only succeeds into a folder that
            // does not yet hold the same files. Both callers ensure that by copying only when the
            // folder is missing or was just deleted.
            FileSystem.Instance.DirectoryCopy(CacheSettings.DependenciesSourceFolder, this.DependenciesFolder);
            // The marker is written after the copy. If copying throws, no marker exists, and the
            // next EnsureDependencies sees a folder without one and resets it.
            this.CreateFileWithVersion();
        }

        public virtual void CreateFileWithVersion()
        {
            XElement elem = new XElement("SDKVersion");
            elem.Value = this.AssemblySDKVersion;
            elem.Save(this.AssemblySDKVersionFileName);
        }

        public virtual bool CompareXMLFilesWithVersion()
        {
            // The marker is a single SDKVersion element whose text is the version. A file that is
            // not well-formed XML makes XElement.Load throw here.
            XElement elem = XElement.Load(this.AssemblySDKVersionFileName);
            String savedVersion = elem.Value;
            // String.Compare is case-sensitive and checks for equality only. Any difference,
            // whether older or newer, counts as a mismatch and leads to a reset.
            return String.Compare(this.AssemblySDKVersion, savedVersion) == 0;
        }
    }
}
