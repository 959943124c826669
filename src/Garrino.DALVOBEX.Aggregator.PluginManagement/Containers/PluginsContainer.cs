using System;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
    /// <summary>
    /// Контейнер плагинов для передачи в application domain
    /// </summary>
    public class PluginsContainer : IDisposable
    {
        #region Properties

        /// <summary>
        /// Список плагинов
        /// </summary>
        public PluginWrapper[] Plugins { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Родительский домен приложения для плагинов
        /// </summary>
        private AppDomain appDomain;

        #endregion

        #region Constructors

        /// <summary>
        /// Создает и инициализирует экземпляр класса
        /// </summary>
        /// <param name="plugins">Список плагинов</param>
        /// <param name="appDomain">Домен приложения плагинов</param>
        public PluginsContainer(PluginWrapper[] plugins, AppDomain appDomain)
        {
            // The container takes ownership of the domain; it unloads it on Dispose or, failing
            // that, in the finalizer.
            this.appDomain = appDomain;
            Plugins = plugins;
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Деструктор
        /// </summary>
        ~PluginsContainer()
        {
            // The finalizer is a fallback when Dispose was not called; it unloads the domain from
            // the finalizer thread.
            UnloadAppDomain();
        }

        #endregion

        /// <summary>
        /// Метод возвращает плагин по его ключу
        /// </summary>
        public PluginWrapper GetPluginByKey(Guid pluginKey)
        {
            foreach (var plugin in Plugins)
            {
                if (plugin.PluginKey == pluginKey)
                {
                    return plugin;
                }
            }

            return null;
        }

        /// <summary>
        /// Dispose logic execution
        /// </summary>
        public void Dispose()
        {
            UnloadAppDomain();

            // After an explicit Dispose the finalizer is suppressed so the domain is not unloaded
            // twice.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Выгрузка родительского домена безопасности плагинов
        /// </summary>
        private void UnloadAppDomain()
        {
            // Plugins is cleared first, so GetPluginByKey throws after disposal instead of calling
            // into an unloaded domain.
            Plugins = null;

            if (appDomain != null)
            {
                AppDomain.Unload(appDomain);
                appDomain = null;
            }
        }
    }
}
