/*
 * Holds one downloaded update file together with its bytes; all values are fixed at construction
 * and serialized with the object.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Common
{
    /// <summary>
    /// Загруженный файл обновления: путь относительно папки приложения и содержимое.
    /// </summary>
    [Serializable]
    public class FullFileInfo
    {
        public FullFileInfo(string fileName, string relativeFilePath, byte[] content)
        {
            FileName = fileName;
            RelativeFilePath = relativeFilePath;
            // The array is stored as given, not copied, so later changes made by the caller show
            // through Content.
            Content = content;
        }

        public string FileName { get; private set; }

        public string RelativeFilePath { get; private set; }

        public byte[] Content { get; private set; }
    }
}
