namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Каталог плагинов, которые можно установить.
    /// </summary>
    public interface IPluginsInstaller
    {
        void GetAvailablePlugins(bool forceRefresh);
    }
}
