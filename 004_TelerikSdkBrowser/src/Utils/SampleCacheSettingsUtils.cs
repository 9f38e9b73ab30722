/*
 * Lets the user pick the root folder for the sample cache and stores it. EditSettings shows a text
 * prompt filled with the current root. When the dialog is accepted, it saves the root together
 * with a cache folder made from that root and a default folder name. When an already initialized
 * root is changed, the new settings are saved first, and only then is the user asked whether to
 * delete the old cache folder. The question goes through an overridable method, so a subclass can
 * answer it without showing a message box.
 */
using System.IO;
using System.Windows;
using Telerik.Sdk.Browser.ViewModels;
using Telerik.Sdk.Browser.Views;
namespace Telerik.Sdk.Browser.Utils
{
    public class SampleCacheSettingsUtils : ISampleCacheSettingsUtils
    {
        /// <summary>
        /// Created on first read of Instance; the internal setter lets code in the same assembly
        /// swap in another implementation, and setting null makes the next read build a new default
        /// one.
        /// </summary>
        private static ISampleCacheSettingsUtils instance;

        public static ISampleCacheSettingsUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SampleCacheSettingsUtils();
                }
                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Returns true whenever the dialog is accepted, even if the entered root equals the stored
        /// one and nothing is saved; returns false on cancel.
        /// </summary>
        public bool EditSettings()
        {
            MainSettingsProvider settings = new MainSettingsProvider();
            TextPromptView view = new TextPromptView();
            TextPromptViewModel vm = new TextPromptViewModel(view);
            vm.Prompt= "Choose where to place a samples folder";
            vm.Input = settings.SamplesCacheFolderRoot;
            // GetValueOrDefault turns a null dialog result into false, so a closed dialog counts
            // as a cancel.
            if (vm.View.ShowDialog().GetValueOrDefault() == true)
            {
                // On first use the chosen folder is stored with the initialized flag; there is no
                // old cache to ask about yet.
                if (!settings.IsSampleCacheFolderInitialized)
                {
                    settings.IsSampleCacheFolderInitialized = true;
                    settings.SamplesCacheFolderRoot = vm.Input;
                    // The cache folder is always the root plus the fixed default name, e.g. root
                    // "D:\Work" gives Path.Combine("D:\Work", default name).
                    settings.SamplesCacheFolder = Path.Combine(vm.Input, settings.SamplesCacheFolderDefaultName);
                    settings.Save();
                }
                else if (settings.IsSampleCacheFolderInitialized && vm.Input != settings.SamplesCacheFolderRoot)
                {
                    // Path was changed - we need to delete existing samples.
                    string oldCacheDirectory = settings.SamplesCacheFolder;
                    // The new location is saved before the delete question, so it is kept whatever
                    // the user answers and even if deleting the old folder throws.
                    settings.SamplesCacheFolderRoot = vm.Input;
                    string newCacheDirectory = Path.Combine(vm.Input, settings.SamplesCacheFolderDefaultName);
                    settings.SamplesCacheFolder = newCacheDirectory;
                    settings.Save();
                    // Only an old folder that still exists on disk triggers the question;
                    // otherwise the change is silent.
                    if (FileSystem.Instance.DirectoryExists(oldCacheDirectory))
                    {

                        MessageBoxResult answerToDelete = this.ConfirmDeleteOldFolder(oldCacheDirectory);
                        if (answerToDelete == MessageBoxResult.Yes)
                        {
                            DirectoryUtils dirUtils = new DirectoryUtils();
                            dirUtils.DeleteDirectory(oldCacheDirectory);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// No is the default button, so pressing Enter keeps the old folder; being protected
        /// virtual, a subclass can return a fixed answer instead.
        /// </summary>
        protected virtual MessageBoxResult ConfirmDeleteOldFolder(string oldCachePath)
        {
            return MessageBox.Show(string.Format("Do you want to delete previous SDK Cache folder found at \r\n {0}?", oldCachePath), "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
        }
    }    
}
