/*
 * Turns the plugin manager's installed plugins and the installer's server list into
 * PluginDataModel objects for a settings window, and carries that window's actions back. Active
 * plugins come straight from the manager. Inactive ones come in disposable containers, which each
 * method disposes after reading. Server offers are merged in only on request, skipping any plugin
 * already installed or active. Install, activate and deactivate change both the manager and the
 * model, and activate and deactivate also refresh the aggregator's active plugin keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.PluginManagement;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Containers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.Common
{
    /// <summary>
    /// Плагины для окна настроек: установленные (активные и нет) и предлагаемые сервером,
    /// их включение, настройка и установка.
    /// </summary>
    public class AggregatorPluginsConfigurator
    {
        private readonly PluginManager pluginManager;
        private readonly IPluginsInstaller pluginsInstaller;
        private readonly ILog logger;

        public AggregatorPluginsConfigurator(PluginManager pluginManager, IPluginsInstaller pluginsInstaller, ILog logger)
        {
            this.pluginManager = pluginManager;
            this.pluginsInstaller = pluginsInstaller;
            this.logger = logger;
        }

        /// <summary>
        /// Every model built here is marked both installed and active.
        /// </summary>
        public PluginDataModel[] GetActiveDataSources()
        {
            return pluginManager.GetActiveDataSources().Select(wrapper => CreateModel(wrapper, true)).ToArray();
        }

        /// <summary>
        /// Неактивные установленные источники; с includeAvailable — и те, что предлагает сервер.
        /// </summary>
        public PluginDataModel[] GetInactiveDataSources(bool includeAvailable)
        {
            // From the server list, only data sources are kept.
            return GetInactive(pluginManager.GetIncativeDataSources(), includeAvailable, model => model.IsDataSource);
        }

        public PluginDataModel[] GetActiveFormatsForDataSource(Guid dataSourceKey)
        {
            return pluginManager.GetActiveFormatsForDataSource(dataSourceKey).Select(wrapper => CreateModel(wrapper, true)).ToArray();
        }

        /// <summary>
        /// Неактивные установленные форматы источника; с includeAvailable — и те, что предлагает сервер.
        /// </summary>
        public PluginDataModel[] GetInactiveOutputFormats(Guid dataSourceKey, bool includeAvailable)
        {
            // From the server list, only output formats whose parent key equals dataSourceKey are
            // kept; a format offered for another source is dropped.
            return GetInactive(pluginManager.GetInactiveOutputFormats(dataSourceKey), includeAvailable,
                model => !model.IsDataSource && model.ParentPluginKey == dataSourceKey);
        }

        /// <summary>
        /// The model is left unchanged when the plugin is not active, because only active plugins
        /// are looked up.
        /// </summary>
        public void UpdatePluginConfigurationUIString(PluginDataModel model)
        {
            var plugin = pluginManager.FindActivePluginByKey(model.PluginKey);
            if (plugin != null)
            {
                model.ConfigurationUIString = plugin.ConfigurationUIString;
            }
        }

        public void UpdatePluginModelStatus(PluginDataModel model)
        {
            model.IsActive = pluginManager.FindActivePluginByKey(model.PluginKey) != null;
            // The inactive container is only tested for null and then disposed; a plugin counts as
            // installed if it is active or such a container exists.
            using (var container = pluginManager.GetInactivePlugin(model.PluginKey))
            {
                model.IsInstalled = model.IsActive || container != null;
            }
        }

        /// <summary>
        /// Открывает окно настроек плагина; true, если настройки сохранены,
        /// и тогда модель получает новую строку настроек плагина.
        /// </summary>
        public bool ConfigurePlugin(PluginDataModel model, Size maxWindowSize)
        {
            // An active plugin is configured in place, and the model's string is refreshed only
            // when the settings were saved.
            if (pluginManager.FindActivePluginByKey(model.PluginKey) != null)
            {
                bool saved = pluginManager.ConfigurePlugin(maxWindowSize, model.PluginKey);
                if (saved)
                {
                    UpdatePluginConfigurationUIString(model);
                }
                return saved;
            }

            using (var container = pluginManager.GetInactivePlugin(model.PluginKey))
            {
                // A plugin that is neither active nor available as an inactive container cannot be
                // configured, so false is returned.
                if (container == null || !pluginManager.ConfigureInactivePlugin(container, maxWindowSize, model.PluginKey))
                {
                    return false;
                }
                // The new string is read while the container is still open, before the using block
                // disposes it.
                model.ConfigurationUIString = container.GetPluginByKey(model.PluginKey).ConfigurationUIString;
                return true;
            }
        }

        /// <summary>
        /// Загружает плагин с сервера в папку плагинов и добавляет его в список установленных.
        /// </summary>
        public bool InstallPlugin(PluginDataModel model)
        {
            try
            {
                // A false result or any exception from the installer leaves the manager and the
                // model untouched; exceptions are logged and reported as false.
                if (!pluginsInstaller.InstallPlugin(model))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.WriteToLog(ex);
                return false;
            }

            // The plugin is added to the manager only after a successful install; IsActive is left
            // as it was.
            pluginManager.AddNewPlugin(model);
            model.IsInstalled = true;
            return true;
        }

        /// <summary>
        /// Загружает плагин; ключи активных плагинов агрегатора обновляются.
        /// </summary>
        public void ActivatePlugin(PluginDataModel model)
        {
            // The model is marked active only after LoadPlugin returns, so if LoadPlugin throws,
            // the model and the aggregator's keys stay unchanged.
            pluginManager.LoadPlugin(model.PluginKey);
            model.IsActive = true;
            Aggregator.Current.UpdateActivePluginKeys();
        }

        /// <summary>
        /// Выгружает плагин; ключи активных плагинов агрегатора обновляются.
        /// </summary>
        public void DeactivatePlugin(PluginDataModel model)
        {
            pluginManager.UnloadPlugin(model.PluginKey);
            model.IsActive = false;
            Aggregator.Current.UpdateActivePluginKeys();
        }

        /// <summary>
        /// Asks the aggregator to refresh its information about plugins on the server.
        /// </summary>
        public void UpdateAvailablePluginsList()
        {
            Aggregator.Current.UpdateServerPluginsInfo();
        }

        /// <summary>
        /// Builds the list in two stages: installed plugins from the container first, then, on
        /// request, server plugins that pass the filter. A server plugin is skipped if it is
        /// flagged installed, if its key is already in the list, or if it is active. For example,
        /// an offered plugin whose key matches an inactive installed one appears once, as
        /// installed.
        /// </summary>
        private PluginDataModel[] GetInactive(PluginsContainer container, bool includeAvailable, Func<PluginDataModel, bool> filter)
        {
            var result = new List<PluginDataModel>();
            // A null container means there are no inactive plugins; a non-null container is
            // disposed as soon as its plugins are read.
            if (container != null)
            {
                using (container)
                {
                    result.AddRange(container.Plugins.Select(wrapper => CreateModel(wrapper, false)));
                }
            }

            if (includeAvailable)
            {
                // If reading the server list fails, the error is logged and the installed plugins
                // gathered so far are still returned.
                try
                {
                    result.AddRange(pluginsInstaller.GetAvailablePlugins(false)
                        .Where(model => filter(model) && !model.IsInstalled && result.All(installed => installed.PluginKey != model.PluginKey)
                                        && pluginManager.FindActivePluginByKey(model.PluginKey) == null));
                }
                catch (Exception ex)
                {
                    logger.WriteToLog(ex);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Models built from wrappers are always marked installed; the wrapper's type decides
        /// whether the model is a data source.
        /// </summary>
        private static PluginDataModel CreateModel(PluginWrapper wrapper, bool isActive)
        {
            return new PluginDataModel
            {
                PluginKey = wrapper.PluginKey,
                ParentPluginKey = wrapper.ParentPluginKey,
                PluginName = wrapper.PluginName,
                ConfigurationUIString = wrapper.ConfigurationUIString,
                IsDataSource = wrapper is DataSourceWrapper,
                IsInstalled = true,
                IsActive = isActive
            };
        }
    }
}
