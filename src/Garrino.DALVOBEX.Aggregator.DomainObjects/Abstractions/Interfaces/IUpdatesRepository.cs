using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;

namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Источник сведений об обновлении и файлов обновления.
    /// </summary>
    public interface IUpdatesRepository
    {
        ApplicationUpdateInfo GetUpdateInfo();

        FullFileInfo[] GetUpdateFilesContent(FileInfo[] updateFilesInfo);
    }
}
