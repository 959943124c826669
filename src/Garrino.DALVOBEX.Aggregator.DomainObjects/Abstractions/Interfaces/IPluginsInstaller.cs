using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;

namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Каталог плагинов, которые можно установить.
    /// </summary>
    public interface IPluginsInstaller
    {
        /// <summary>
        /// Плагины, которые предлагает сервер; forceRefresh запрашивает список заново.
        /// </summary>
        PluginDataModel[] GetAvailablePlugins(bool forceRefresh);

        /// <summary>
        /// Загружает файл плагина в папку плагинов и записывает его путь в plugin.FileName.
        /// </summary>
        bool InstallPlugin(PluginDataModel plugin);
    }
}
