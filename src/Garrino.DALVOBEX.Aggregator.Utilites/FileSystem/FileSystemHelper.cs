/*
 * Path helpers around the application folder: resolving an item's path, deleting a folder's
 * contents, and creating the subfolder that a file's relative path needs.
 */
using System;
using System.IO;
using System.Reflection;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;

namespace Garrino.DALVOBEX.Aggregator.Utilites.FileSystem
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// An empty name returns the process's current directory; otherwise the item is joined to
        /// the executing assembly's folder, and the two can differ.
        /// </summary>
        public static string GetPathForItemInAppFolder(string fileSystemItemName)
        {
            if (string.IsNullOrEmpty(fileSystemItemName))
            {
                return Directory.GetCurrentDirectory();
            }

            return string.Format("{0}\\{1}", CurrentAssemblyFolder, fileSystemItemName);
        }

        /// <summary>
        /// Deletes only top-level entries and ignores any failure. DirectoryInfo.Delete() throws on
        /// a non-empty subfolder, so such folders stay.
        /// </summary>
        public static void ClearDirectory(DirectoryInfo directoryInfo)
        {
            if (directoryInfo == null)
            {
                throw new ArgumentNullException("directoryInfo");
            }

            foreach (var fileSystemInfo in directoryInfo.GetFileSystemInfos())
            {
                try
                {
                    fileSystemInfo.Delete();
                }
                catch
                {
                    
                }
            }
        }

        private static string CurrentAssemblyFolder
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static void CreateSubfolderForFile(string parentFolder, FullFileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                throw new ArgumentNullException("fileInfo");
            }

            string subFolder = string.Format("{0}\\{1}", parentFolder, fileInfo.RelativeFilePath.Remove(fileInfo.RelativeFilePath.Length - fileInfo.FileName.Length));

            if (!Directory.Exists(subFolder))
            {
                // Creates any missing intermediate folders as well.
                Directory.CreateDirectory(subFolder);
            }
        }
    }
}
