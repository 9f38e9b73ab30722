/*
 * View model for the documents list, created through MEF with its view imported. It keeps the
 * selected document and exposes two commands, one that opens a document's local file and one that
 * opens its online address. Each command is created on first read and takes the document as its
 * parameter. Failures while opening are shown in an error message box instead of being thrown to
 * the caller.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    using Telerik.Sdk.Browser.Contracts;
    using Telerik.Sdk.Browser.Models;
    using Telerik.Sdk.Browser.Utils;
    using Telerik.Sdk.DatabaseToolUi.Utils;

    [Export]
    public class DocumentsViewModel : ViewModelBase<IDocumentsView>
    {
        private Document selectedDocument;
        private ICommand viewDocumentCommand;
        private ICommand viewDocumentOnlineCommand;

        [ImportingConstructor]
        public DocumentsViewModel(IDocumentsView view)
            : base(view)
        {
        }

        public Document SelectedDocument
        {
            get
            {
                return this.selectedDocument;
            }

            set
            {
                if (this.selectedDocument != value)
                {
                    this.selectedDocument = value;
                }

                // PropertyChanged is raised even when the value is unchanged, so bindings refresh
                // on every assignment.
                this.OnPropertyChanged("SelectedDocument");
            }
        }

        public ICommand ViewDocumentCommand
        {
            get
            {
                if (this.viewDocumentCommand == null)
                {
                    // A parameter that is not a Document becomes null through the as cast, and a
                    // null document disables the command.
                    this.viewDocumentCommand = new RelayCommand(
                        o => this.ViewDocument(o as Document),
                        p => this.CanViewDocument(p as Document));
                }

                return this.viewDocumentCommand;
            }
        }

        private void ViewDocument(Document document)
        {
            if (document != null)
            {
                try
                {
                    // The file is opened by starting a process on ActualPath, not inside the
                    // browser.
                    SystemUtil.Instance.StartProcess(new ProcessStartInfo(document.ActualPath));
                }
                catch (FileNotFoundException ex)
                {
                    // A missing file gets its own caption; its message text is shown as the
                    // exception gives it.
                    MessageBox.Show(ex.Message, "File not found!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    // Walks down to the innermost exception, so the message shown is the root
                    // cause and not a wrapper's. For example, a wrapper around a file-access error
                    // shows the file-access message.
                    Exception innerException = ex;
                    while (innerException.InnerException != null)
                    {
                        innerException = innerException.InnerException;
                    }

                    MessageBox.Show(innerException.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private bool CanViewDocument(Document document)
        {
            // File.Exists is checked each time the command's availability is queried, so a file
            // deleted after the list was loaded disables the command.
            return document != null && File.Exists(document.ActualPath);
        }

        public ICommand ViewDocumentOnlineCommand
        {
            get
            {
                if (this.viewDocumentOnlineCommand == null)
                {
                    this.viewDocumentOnlineCommand = new RelayCommand(
                        o => this.ViewDocumentOnline(o as Document),
                        p => this.CanViewDocumentOnline(p as Document));
                }

                return this.viewDocumentOnlineCommand;
            }
        }

        private void ViewDocumentOnline(Document document)
        {
            if (document != null)
            {
                try
                {
                    SystemUtil.Instance.StartProcess(new ProcessStartInfo(document.Url));
                }
                catch (Exception ex)
                {
                    // Same unwrapping as ViewDocument, so the innermost exception's message is
                    // shown.
                    Exception innerException = ex;
                    while (innerException.InnerException != null)
                    {
                        innerException = innerException.InnerException;
                    }

                    MessageBox.Show(innerException.Message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private bool CanViewDocumentOnline(Document document)
        {
            // Only a non-empty Url enables the online command; the address itself is not checked.
            return document != null && !string.IsNullOrEmpty(document.Url);
        }
    }
}
