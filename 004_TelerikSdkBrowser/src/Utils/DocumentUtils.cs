/*
 * Turns document paths from sample data into absolute file paths and supplies icons for documents.
 * The icons come from the shell through GuiUtil and are held per file extension for the lifetime
 * of the instance. GetActualPath resolves three forms of path: rooted paths, paths carrying the
 * documents-root token, and paths relative to the executable's folder. GetImage relies on
 * Document.ActualPath already being resolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Consists various methods working on <see cref="Document"/>
    /// </summary>
    public class DocumentUtils : IDocumentUtils
    {
        /// <summary>
        /// Icon cache keyed by upper-case extension, or by "folder" for directories. Entries are
        /// never removed.
        /// </summary>
        private Dictionary<string, ImageSource> imageSources;
        /// <summary>
        /// The token is matched case-insensitively anywhere in a path and is replaced by the
        /// documents root read through RegistryUtils.
        /// </summary>
        public static readonly string DocumentsRootPathToken = "%DOCUMENTSROOTPATH%";
        private static IDocumentUtils instance;
        /// <summary>
        /// The instance is created on first read; the internal setter lets another IDocumentUtils
        /// replace it.
        /// </summary>
        public static IDocumentUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DocumentUtils();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        internal DocumentUtils()
        {
            this.imageSources = new Dictionary<string, ImageSource>();
        }

        /// <summary>
        /// Gets the actual path
        /// </summary>
        /// <param name="path">the relative path</param>
        /// <returns>the actual, combined path</returns>
        public string GetActualPath(string path)
        {
            // Null and empty both give null rather than a combined path.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // A rooted path such as C:\docs\a.pdf is returned untouched, without separator
            // normalisation.
            if (System.IO.Path.IsPathRooted(path))
            {
                return path;
            }

            // Both slash forms become the platform separator, so "Help/a.pdf" and "Help\a.pdf"
            // resolve alike.
            string tempPath = path.Replace('/', System.IO.Path.DirectorySeparatorChar);
            tempPath = tempPath.Replace('\\', System.IO.Path.DirectorySeparatorChar);

            int indexOfRootPathToken = tempPath.IndexOf(DocumentsRootPathToken, StringComparison.InvariantCultureIgnoreCase);
            if (indexOfRootPathToken >= 0 && indexOfRootPathToken < tempPath.Length)
            {
                // Everything before and including the token is discarded. For example
                // "%DocumentsRootPath%\Help\a.pdf" leaves "\Help\a.pdf".
                string relativePath = tempPath.Substring(indexOfRootPathToken + DocumentsRootPathToken.Length);

                if (relativePath.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // The leading separator must go, because Path.Combine would otherwise treat
                    // "\Help\a.pdf" as rooted and ignore the documents root.
                    relativePath = relativePath.TrimStart(System.IO.Path.DirectorySeparatorChar);
                }

                return System.IO.Path.Combine(RegistryUtils.Instance.GetDocumentsRootPath(), relativePath);
            }

            // Without the token, the path is taken relative to the executing directory.
            return System.IO.Path.Combine(CacheSettings.ExecutingDirectory, tempPath);
        }

        public ImageSource GetImage(Document document)
        {
            return this.GetImageSource(document.ActualPath, false);
        }

        /// <summary>
        /// Gets the system image for a path.
        /// </summary>
        /// <param name="path">The path that will be used to find the system image.</param>
        /// <returns>An <see cref="ImageSource"/> that was retrieved using the specified path. If anything goes wrong, the method will return a <b>null</b> reference.</returns>
        internal ImageSource GetImageSource(string path, bool isFolder)
        {
            // Keys are upper-cased, so ".pdf" and ".PDF" share one entry. All files without an
            // extension share the empty-string key and therefore one icon.
            string extension = isFolder ? "folder" : System.IO.Path.GetExtension(path).ToUpperInvariant();

            if (this.imageSources.Keys.Contains(extension))
            {
                return this.imageSources[extension];
            }

            // The icon is looked up by extension only, so the file does not have to exist.
            Icon icon = isFolder ? GuiUtil.GetSystemFolderIcon(path) : GuiUtil.GetSystemFileIcon(path);
            ImageSource imageSource = UIHelper.GetImageSourceFromIcon(icon);
            // A failed lookup is not cached, so the same extension is asked for again on the next
            // call.
            if (imageSource != null)
            {
                this.imageSources[extension] = imageSource;
                return imageSource;
            }

            return null;
        }
    }
}
