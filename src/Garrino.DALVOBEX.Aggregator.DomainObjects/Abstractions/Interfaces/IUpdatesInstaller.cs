namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Проверяет и загружает обновления приложения.
    /// </summary>
    public interface IUpdatesInstaller
    {
        bool CheckUpdate();

        void InstallUpdate();
    }
}
