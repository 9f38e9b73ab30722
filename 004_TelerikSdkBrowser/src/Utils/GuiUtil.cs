using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// A class containing various UI-related methods
    /// </summary>
    internal static class GuiUtil
    {
        /// <summary>
        /// Gets the system folder icon.
        /// </summary>
        /// <param name="fileOrFolderName">Name of the file or folder.</param>
        /// <remarks>From the icon size only the 16x16 (small) icon is used.</remarks>
        /// <returns>An <see cref="Icon"/> instance containing the small folder icon.</returns>
        internal static Icon GetSystemFolderIcon(string fileOrFolderName)
        {
            int attributes = (int)NativeMethods.FileAttributes.Directory;
            return GetSystemSmallImage(fileOrFolderName, attributes, false);
        }

        /// <summary>
        /// Gets the system file icon.
        /// </summary>
        /// <param name="fileOrFolderName">Name of the file or folder.</param>
        /// <returns>An <see cref="Icon"/> instance containing the small folder icon.</returns>
        internal static Icon GetSystemFileIcon(string fileOrFolderName)
        {
            int attributes = (int)NativeMethods.FileAttributes.Normal;
            return GetSystemSmallImage(fileOrFolderName, attributes, false);
        }

        /// <summary>
        /// Gets the system small image.
        /// </summary>
        /// <param name="fileOrFolderName">Name of the file or folder.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="useLargeIcons">if set to <c>true</c> [use large icons].</param>
        /// <remarks>From the icon size only the 16x16 (small) icon is used.</remarks>
        /// <returns>An <see cref="Icon"/> instance containing the small folder icon.</returns>
        internal static Icon GetSystemSmallImage(string fileOrFolderName, int attributes, bool useLargeIcons)
        {
            if (String.IsNullOrEmpty(fileOrFolderName))
            {
                return null;
            }

            // Shell lookups use a "*.ext" pattern together with UseFileAttributes, so the file
            // does not have to exist on disk; for example "C:\x\Doc.PDF" becomes "*.pdf".
            string processedName = Path.GetExtension(fileOrFolderName);

            if (!String.IsNullOrEmpty(processedName))
            {
                processedName = "*" + processedName.ToLowerInvariant();
            }
            else
            {
                // Without an extension, the lower-cased bare name is used, or the raw input when
                // it ends in a separator.
                processedName = Path.GetFileName(fileOrFolderName);

                if (!String.IsNullOrEmpty(processedName))
                {
                    processedName = processedName.ToLowerInvariant();
                }
                else
                {
                    processedName = fileOrFolderName;
                }
            }

            var shfi = new NativeMethods.ShFileInfo();
            shfi.hIcon = IntPtr.Zero;
            shfi.iIcon = 0;
            shfi.dwAttributes = 0;
            shfi.szDisplayName = string.Empty;
            shfi.szTypeName = string.Empty;

            // Calling SHGetFileInfo with these flags gives back an icon handle that the caller has
            // to destroy.
            var flags =
                NativeMethods.SHGFI.UseFileAttributes |     //use the file or folder attributes instead of reading the ones from the disk
                (useLargeIcons ? NativeMethods.SHGFI.LargeIcon : NativeMethods.SHGFI.SmallIcon) |   //obtain either the small or the large icon
                NativeMethods.SHGFI.IconLocation |
                NativeMethods.SHGFI.Icon;

            // Zero from SHGetFileInfo means failure, and null is returned.
            var ret = NativeMethods.SHGetFileInfo(processedName, attributes, ref shfi, Marshal.SizeOf(shfi), (int)flags);

            if (ret == IntPtr.Zero)
            {
                return null;
            }

            Icon smallIcon = null;
            if (shfi.hIcon != System.IntPtr.Zero)
            {
                // Get a copy that doesn't use the original handle
                smallIcon = (Icon)(Icon.FromHandle(shfi.hIcon).Clone());
                // The handle is destroyed only after cloning, because the clone has to stay valid
                // once the system handle is released.
                NativeMethods.DestroyIcon(shfi.hIcon);  // Cleanup original system reference
            }

            return smallIcon;
        }
    }
}
