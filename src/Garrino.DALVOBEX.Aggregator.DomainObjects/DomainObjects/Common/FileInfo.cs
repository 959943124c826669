/*
 * Serializable description of one application file: its name, folder, timestamps and version. The
 * type shares its name with System.IO.FileInfo, so a file that imports both namespaces needs a
 * qualified name.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Common
{
    /// <summary>
    /// Описание файла приложения.
    /// </summary>
    [Serializable]
    public class FileInfo
    {
        public string FileName { get; set; }

        /// <summary>
        /// Папка файла.
        /// </summary>
        public string FilePath { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public Version Version { get; set; }
    }
}
