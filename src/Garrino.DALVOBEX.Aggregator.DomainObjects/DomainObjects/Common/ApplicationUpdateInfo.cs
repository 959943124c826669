/*
 * Describes an available update: the version it brings and the files that make it up. It is
 * serializable, and both values are set once in the constructor.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Common
{
    /// <summary>
    /// Сведения о доступном обновлении: версия и список файлов.
    /// </summary>
    [Serializable]
    public class ApplicationUpdateInfo
    {
        public ApplicationUpdateInfo(Version applicationVersion, FileInfo[] updateFilesInfo)
        {
            ApplicationVersion = applicationVersion;
            UpdateFilesInfo = updateFilesInfo;
        }

        public Version ApplicationVersion { get; private set; }

        public FileInfo[] UpdateFilesInfo { get; private set; }
    }
}
