using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Containers;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Exceptions;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement
{
    /// <summary>
    /// Обработка плагинов.
    /// </summary>
    public class PluginManager
    {

        #region Fields

        /// <summary>
        /// Объект синхронизации потоков.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Информацию об используемых доменах приложения.
        /// </summary>
        private readonly Dictionary<Guid, AppDomain> activeAppDomains = new Dictionary<Guid, AppDomain>();

        /// <summary>
        /// Список загруженных плагинов.
        /// </summary>
        private readonly List<PluginWrapper> activePlugins = new List<PluginWrapper>();
        
        /// <summary>
        /// Кэш плагинов.
        /// </summary>
        private PluginsCache pluginsCache = new PluginsCache();

        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILog logger;

        /// <summary>
        /// Менеджер конфигурации.
        /// </summary>
        private readonly IConfigurationManager configurationManager;

        /// <summary>
        /// Клиент BRIRARA Web Service.
        /// </summary>
        private readonly IBriraraWebServiceClient briraraWebServiceClient;

        #endregion


        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        public PluginManager(ILog logger, IConfigurationManager cfgManager, IBriraraWebServiceClient briraraWebServiceClient)
        {
            this.logger = logger;

            configurationManager = cfgManager;

            this.briraraWebServiceClient = briraraWebServiceClient;
        }


        /// <summary>
        /// Создает экземпляр класса и загружает плагины(формат+тип) согласно переданным активным плагинам.
        /// </summary>
        /// <param name="pluginsPath">Путь к папке с плагинами</param>
        public PluginManager(string pluginsPath, IEnumerable<Guid> activePluginKeys, IConfigurationManager cfgManager, 
            ILog logger, IBriraraWebServiceClient briraraWebServiceClient)
            : this(logger, cfgManager, briraraWebServiceClient)
        {
            // The key list is copied into a new List so later Contains checks run against a
            // snapshot, not the caller's sequence.
            LoadActivePlugins(pluginsPath, new List<Guid>(activePluginKeys));
        }

        #endregion

        #region  Отдает информацию о плагинах


        /// <summary>
        /// Массив ключей активных плагинов.
        /// </summary>
        public Guid[] ActivePluginsKeys
        {
            get
            {
                var result = new List<Guid>();

                foreach (PluginWrapper plugin in activePlugins)
                {
                    result.Add(plugin.PluginKey);
                }

                return result.ToArray();
            }
        }



        /// <summary>
        /// Отдает информацию обо всех активных основных плагинах(типы - DataSource)
        /// </summary>
        /// <returns>Информацию об активных основных плагинах</returns>
        public IEnumerable<DataSourceWrapper> GetActiveDataSources()
        {
            var dataSourcePlugins = activePlugins.FindAll(wrapper => wrapper.PluginType == PluginTypes.DataSource);

            foreach (var dataSourcePlugin in dataSourcePlugins)
            {
                yield return dataSourcePlugin as DataSourceWrapper;
            }
        }


        /// <summary>
        /// Возвращает массив активных плагинов(формат) для определенного основного плагина
        /// </summary>
        /// <param name="dataSourceKey">Ключ основного плагина(тип)</param>
        /// <returns>
        /// Массив активных плагинов(формат) для определенного основного плагина
        /// </returns>
        public IEnumerable<OutputFormatWrapper> GetActiveFormatsForDataSource(Guid dataSourceKey)
        {
            var formatsForDataSource = 
                activePlugins.FindAll(wrapper => wrapper.PluginType == PluginTypes.OutputFormat 
                    && wrapper.ParentPluginKey == dataSourceKey);

            foreach (var format in formatsForDataSource)
            {
                yield return format as OutputFormatWrapper;
            }
        }

        /// <summary>
        /// Отдает контейнер с неактивными плагинами, относящимися к определенному плагину-типу.
        /// </summary>
        /// <param name="dataSourceKey">Ключ плагина-типа</param>
        /// <returns>Контейнер неактивных плагинов</returns>
        public PluginsContainer GetInactiveOutputFormats(Guid dataSourceKey)
        {
            PluginsCache.PluginInfo[] inactiveFormatsInfo = GetInactivePluginsInfo(pluginsCache.GetChildPlugins(dataSourceKey));

            return GetPluginContainerByCacheInfo(inactiveFormatsInfo);
        }



        /// <summary>
        /// Возвращает неактивные основные плагины(тип).
        /// </summary>
        /// <returns>Неактивные плагины(тип)</returns>
        public PluginsContainer GetIncativeDataSources()
        {
            PluginsCache.PluginInfo[] inactiveDataSourcesInfo = 
                GetInactivePluginsInfo(pluginsCache.GetPluginsByType(PluginTypes.DataSource));

            return GetPluginContainerByCacheInfo(inactiveDataSourcesInfo);
        }

        /// <summary>
        /// Возвращает неактивный плагин по его ключу.
        /// </summary>
        /// <param name="pluginKey">Ключ плагина</param>
        /// <returns>Неактивный плагин</returns>
        public PluginsContainer GetInactivePlugin(Guid pluginKey)
        {
            PluginsCache.PluginInfo pluginInfo = pluginsCache.GetPluginInfoByKey(pluginKey);

            if (pluginInfo != null)
            {
                return GetPluginContainerByCacheInfo(new [] { pluginInfo });
            }

            return null;
        }

        #endregion  Отдает информацию о плагинах

        #region Обработка плагинов


        /// <summary>
        /// Метод добавляет информацию о новом плагине в кэш.
        /// </summary>
        /// <param name="newPlugin">Информация о плагине</param>
        public void AddNewPlugin(PluginDataModel newPlugin)
        {
            if(newPlugin == null)
            {
                throw new ArgumentNullException("newPlugin");
            }

            pluginsCache.AddPluginInfo(newPlugin.FileName, newPlugin.PluginKey, newPlugin.ParentPluginKey, 
                                      newPlugin.IsDataSource ? PluginTypes.DataSource : PluginTypes.OutputFormat, false);
        }


        /// <summary>
        /// Загрузка плагина.
        /// </summary>
        /// <param name="pluginKey">Ключ плагина</param>
        public void LoadPlugin(Guid pluginKey)
        {
            // An unknown key does nothing. The parent is loaded first so that the child, when
            // loaded by path, finds it in activePlugins and gets its parent reference.
            PluginsCache.PluginInfo plugin = pluginsCache.GetPluginInfoByKey(pluginKey);

            if (plugin != null)
            {
                PluginsCache.PluginInfo parentPlugin = pluginsCache.GetPluginInfoByKey(plugin.ParentPluginKey);

                // если родительский плагин не загружен, загружаем его
                if (parentPlugin != null && !parentPlugin.IsActive)
                {
                    LoadPlugin(parentPlugin.PluginKey);
                }

                LoadPlugin(plugin.AssemblyFileName);
            }
        }


        /// <summary>
        /// Загружает плагин по указанному пути.
        /// </summary>
        /// <param name="assemblyPath">Путь к плагину.</param>
        public void LoadPlugin(string assemblyPath)
        {
            if (string.IsNullOrEmpty(assemblyPath))
            {
                throw new ArgumentNullException("assemblyPath");
            }

            // Every load gets a fresh domain with a unique name, so one plugin's assemblies can be
            // dropped later with AppDomain.Unload without touching the others.
            AppDomain appDomain = AppDomain.CreateDomain(string.Format("Domain_{0}", Guid.NewGuid()));
            try
            {
                //Загружаем плагин в новый домен приложения
                var pluginFactory = appDomain.CreateInstanceAndUnwrap(
                    Assembly.GetExecutingAssembly().FullName, typeof(PluginWrapperFactory).FullName) as PluginWrapperFactory;


                // The factory lives in the new domain, so the plugin assembly is loaded there and
                // the returned wrapper is used across the domain boundary.
                PluginWrapper pluginRemote = pluginFactory.GetWrapper(assemblyPath);

                if (pluginRemote == null)
                {
                    throw new Exception("Неизвестная ошибка");
                }

                // Проверяем, что плагин уже не загружен
                lock (locker)
                {
                    // The duplicate check runs only after the assembly is already loaded in its
                    // domain; a duplicate throws here and the catch below unloads that domain, so
                    // the first copy stays active.
                    if (PluginIsLoaded(pluginRemote.PluginKey))
                    {
                        throw new Exception("Плагин уже загружен");
                    }

                    //Инициализируем загруженный плагин
                    pluginRemote.Logger = logger;
                    pluginRemote.BriraraWebServiceClient = briraraWebServiceClient;

                    // Configuration and culture are pushed before the wrapper is added to
                    // activePlugins, so other locked callers never see a half-initialised plugin.
                    pluginRemote.LoadConfiguration(configurationManager);
                    pluginRemote.SetCulture(ApplicationSettingsContext.Current.CultureInfo);

                    // A format finds its parent only among already active plugins; if the parent
                    // is not loaded yet, the parent links it when it loads (below).
                    PluginWrapper parentPlugin = activePlugins.Find(plugin => plugin.PluginKey == pluginRemote.ParentPluginKey);
                    if (parentPlugin != null)
                    {
                        try
                        {
                            pluginRemote.SetParentPluginRef(parentPlugin.PluginRef);
                            pluginRemote.SyncConfiguration();
                        }
                        catch (ArgumentException)
                        {
                            // A parent of the wrong type is only logged; the format is still
                            // registered as active without a parent reference.
                            logger.WriteToLog("Тип родительского плагина не соответствует ожидаемому", System.Diagnostics.TraceEventType.Error);
                        }
                    }

                    // A data source links the formats that the folder listed before it.
                    foreach (OutputFormatWrapper childPlugin in GetActiveFormatsForDataSource(pluginRemote.PluginKey))
                    {
                        childPlugin.SetParentPluginRef(pluginRemote.PluginRef);
                        childPlugin.SyncConfiguration();
                    }


                    //Сохраняем информацию о загруженном плагине
                    activePlugins.Add(pluginRemote);
                    // activePlugins, activeAppDomains and the cache are updated together under the
                    // lock; UnloadPlugin relies on the domain map and the list holding the same
                    // keys.
                    activeAppDomains.Add(pluginRemote.PluginKey, appDomain);

                    // добавляем информацию о загруженном плагине в кэш
                    pluginsCache.AddPluginInfo(assemblyPath, pluginRemote.PluginKey,
                        pluginRemote.ParentPluginKey, pluginRemote.PluginType, true);
                }
            }
                // триггерим PluginLoadException чтобы не попасть в блок for common exceptions
            catch (PluginLoadException)
            {
                // A PluginLoadException is rethrown as is, so it is not wrapped a second time by
                // the general handler below; both paths unload the domain created above.
                AppDomain.Unload(appDomain);
                throw;
            }
            catch (Exception ex)
            {
                AppDomain.Unload(appDomain);

                // Any other failure, including the duplicate and null-wrapper cases, reaches
                // callers as PluginLoadException; LoadAllPlugins catches only that type.
                throw new PluginLoadException(ex, assemblyPath, ModuleCode.Common);
            }
        }


        /// <summary>
        /// Выгрузка плагина.
        /// </summary>
        /// <param name="pluginKey">Ключ плагина</param>
        public void UnloadPlugin(Guid pluginKey)
        {
            // The lock is re-entrant for the same thread, so the recursive call that unloads the
            // parent does not deadlock.
            lock (locker)
            {
                try
                {
                    // проверяем, загружен ли плагин, если нет - завершаем выполнение метода
                    if (!activeAppDomains.ContainsKey(pluginKey))
                    {
                        // Unloading a key that is not loaded is a silent no-op, which lets
                        // LoadActivePlugins unload a parent that an earlier child unload already
                        // removed.
                        return;
                    }

                    AppDomain domain = activeAppDomains[pluginKey];

                    //вытаскиваем родительский плагин, если текущий плагин - вторичный
                    Guid? parentPluginKey = null;

                    if (domain == null)
                    {
                        throw new PluginUnloadException("Не найден домен приложения", pluginKey, ModuleCode.Common);
                    }

                    PluginWrapper pluginToUnload = FindActivePluginByKey(pluginKey);

                    if (pluginToUnload == null)
                    {
                        throw new PluginUnloadException("Не найден плагин", pluginKey, ModuleCode.Common);
                    }

                    // Only formats remember their parent; unloading a data source never cascades,
                    // and its formats stay active.
                    if (pluginToUnload.PluginType == PluginTypes.OutputFormat)
                    {
                        parentPluginKey = pluginToUnload.ParentPluginKey;
                    }

                    // De-initialize if needed and/or unload the object from memory
                    activePlugins.Remove(pluginToUnload);

                    // The wrapper is removed from the list before its domain is unloaded, so no
                    // other code under the lock reaches a proxy whose domain is gone.
                    AppDomain.Unload(domain);
                    activeAppDomains.Remove(pluginKey);

                    pluginsCache.UpdatePluginStatus(pluginKey, false);

                    // если в активных плагинах не осталось вторичных плагинов,
                    // относящихся к основному плагину, то выгружаем и основной плагин тоже
                    if (parentPluginKey.HasValue && !CheckActiveFormatsForDataSource(parentPluginKey.Value))
                    {
                        // When the last format of a data source goes, the data source itself is
                        // unloaded too.
                        UnloadPlugin(parentPluginKey.Value);
                    }
                }
                catch (PluginUnloadException exception)
                {
                    // Lookup failures are only logged as a probable earlier unload; any other
                    // error is wrapped and rethrown to the caller.
                    logger.WriteToLog(exception, "Возможно плагин был выгружен ранее");
                }
                catch (Exception ex)
                {
                    throw new PluginUnloadException(ex, pluginKey, ModuleCode.Common);
                }
            }
        }

        /// <summary>
        /// Проверяет наличие активных плагинов вторичного типа для определенного основного плагина.
        /// </summary>
        /// <param name="dataSourceKey">Ключ основного плагина</param>
        /// <returns>
        /// Наличие активных плагинов, относящихся к определенному основному плагину.
        /// </returns>
        private bool CheckActiveFormatsForDataSource(Guid dataSourceKey)
        {
            // Any active plugin whose parent key matches counts, regardless of its type.
            return activePlugins.FindAll(wrapper => wrapper.ParentPluginKey == dataSourceKey).Count > 0;
        }

        /// <summary>
        /// Обновляет конфигурацию плагина.
        /// </summary>
        /// <param name="pluginWrapper">Плагин</param>
        public void UpdatePluginConfiguration(PluginWrapper pluginWrapper)
        {
            lock (locker)
            {
                pluginWrapper.LoadConfiguration(configurationManager);
            }
        }


        /// <summary>
        /// Открывает на редактирование конфигурационную форму плагина.
        /// </summary>
        /// <param name="maxWindowSize">Размер главного окна аггрегатора.</param>
        /// <param name="pluginKey">Ключ плагина</param>
        public bool ConfigurePlugin(Size maxWindowSize, Guid pluginKey)
        {
            return ConfigurePlugin(FindActivePluginByKey(pluginKey), maxWindowSize);
        }

        /// <summary>
        /// Открывает на редактирование конфигурационную форму неактивного плагина.
        /// </summary>
        /// <param name="maxWindowSize">Размер главного окна аггрегатора.</param>
        /// <param name="pluginKey">Ключ плагина</param>
        public bool ConfigureInactivePlugin(PluginsContainer inactivePluginsContainer, Size maxWindowSize, Guid pluginKey)
        {
            if (inactivePluginsContainer == null)
            {
                throw new ArgumentNullException("inactivePluginsContainer");
            }

            PluginWrapper plugin = inactivePluginsContainer.GetPluginByKey(pluginKey);

            // Returns false when no plugin with that key is in the container.
            if (ConfigurePlugin(plugin, maxWindowSize))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Открывает на редактирование конфигурационную форму плагина.
        /// </summary>
        /// <param name="maxWindowSize">Размер главного окна аггрегатора.</param>
        /// <param name="plugin">Плагин</param>
        public bool ConfigurePlugin(PluginWrapper plugin, Size maxWindowSize)
        {
            if(plugin != null)
            {
                lock (locker)
                {
                    return plugin.ConfigurePlugin(configurationManager, maxWindowSize);
                }
            }

            return false;
        }


        /// <summary>
        /// Метод сохраняет конфигурацию плагина.
        /// </summary>
        /// <param name="plugin">Плагин</param>
        public bool SavePluginConfiguration(PluginWrapper plugin)
        {
            if(plugin != null)
            {
                lock (locker)
                {
                    return plugin.SaveCurrentConfiguration(configurationManager);
                }
            }

            return false;
        }


        /// <summary>
        /// Метод сохраняет конфигурации всех плагинов.
        /// </summary>
        public void SavePluginsConfigurations()
        {
            // The loop holds the lock that loading and unloading take; the nested lock inside
            // SavePluginConfiguration is re-entrant.
            lock (locker)
            {
                foreach (PluginWrapper plugin in activePlugins)
                {
                    SavePluginConfiguration(plugin);
                }
            }
        }


        /// <summary>
        /// Обновляет конфигурации плагинов
        /// </summary>
        public void UpdatePluginsConfigurations()
        {
            lock (locker)
            {
                foreach (PluginWrapper pluginWrapper in activePlugins)
                {
                    // The nested lock inside UpdatePluginConfiguration is re-entrant and harmless.
                    UpdatePluginConfiguration(pluginWrapper);
                }
            }
        }

        /// <summary>
        /// Отдает плагин с указанным ключем pluginKey из списка активных плагинов
        /// </summary>
        /// <param name="pluginKey">Ключ плагина</param>
        /// <returns>Плагин с указанным ключем pluginKey или null, если в спсике нет плагина с таким ключем</returns>
        public PluginWrapper FindActivePluginByKey(Guid pluginKey)
        {
            return activePlugins.Find(wrapper => wrapper.PluginKey == pluginKey);
        }


        /// <summary>
        /// Загружает все плагины, но выгружает плагины, которые не являются активными
        /// </summary>
        private void LoadActivePlugins(string pluginsPath, List<Guid> activePluginsKeys)
        {
            // Every dll in the folder is loaded first, so the cache learns about all plugins,
            // including inactive ones, and the unwanted ones are then unloaded.
            LoadAllPlugins(pluginsPath);

            // так как список, по которому делается foreach, подвергается изменению, делаем копию материнского списка
            var tempSourceList = new List<PluginWrapper>(activePlugins);

            // выгружаем плагины, которые не являются активными
            foreach (PluginWrapper activePlugin in tempSourceList)
            {
                if (!activePluginsKeys.Contains(activePlugin.PluginKey))
                {
                    // Unloading can also remove a parent from activePlugins, which is why the loop
                    // walks a copy.
                    UnloadPlugin(activePlugin.PluginKey);
                }
            }
        }

        /// <summary>
        /// Метод загружает все плагины, расположенные в папке.
        /// </summary>
        private void LoadAllPlugins(string pluginsPath)
        {
            foreach (var plugin in Directory.GetFiles(pluginsPath))
            {
                var fileInfo = new FileInfo(plugin);

                // The comparison ignores letter case, so a file ending in ".DLL" is loaded too.
                if (string.Equals(fileInfo.Extension, ".dll", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        LoadPlugin(plugin);
                    }
                    catch (PluginLoadException exception)
                    {
                        // One broken plugin is logged and skipped so the rest of the folder still
                        // loads.
                        logger.WriteToLog(exception, null);
                    }
                }
            }
        }

        /// <summary>
        /// Отдает контейнер плагинов по информации, полученной из списка PluginsCache.
        /// </summary>
        /// <param name="pluginsInfo">Массив записей кэширующего списка плагинов</param>
        /// <returns>Кнтейнер с плагинами, созданный по информации</returns>
        private PluginsContainer GetPluginContainerByCacheInfo(PluginsCache.PluginInfo[] pluginsInfo)
        {
            if (pluginsInfo != null && pluginsInfo.Length > 0)
            {
                // Returns null when every entry is marked active in the cache, so no temporary
                // domain is created for nothing.
                if (!HasInactivePlugins(pluginsInfo))
                {
                    return null;
                }

                // All wrappers share one temporary domain, whose lifetime passes to the returned
                // container; the caller must dispose it to unload the domain.
                var tempAppDomain = AppDomain.CreateDomain(string.Format("Temp_domain_{0}", Guid.NewGuid()));

                var pluginFactory =
                    tempAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName,
                                                          typeof(PluginWrapperFactory).FullName) as PluginWrapperFactory;

                var wrappers = new List<PluginWrapper>();

                foreach (var plugin in pluginsInfo)
                {
                    try
                    {
                        // A plugin that fails to load is logged and left out, so the container can
                        // hold fewer plugins than pluginsInfo, or none at all.
                        PluginWrapper pluginRemote = pluginFactory.GetWrapper(plugin.AssemblyFileName);

                        if (pluginRemote != null)
                        {
                            pluginRemote.LoadConfiguration(configurationManager);
                            pluginRemote.BriraraWebServiceClient = briraraWebServiceClient;

                            wrappers.Add(pluginRemote);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.WriteToLog(new BaseAggregatorException(null, ex,
                            ErrorCode.PluginNotLoaded, ModuleCode.PluginManagement), null);
                    }
                }

                return new PluginsContainer(wrappers.ToArray(), tempAppDomain);
            }

            return null;
        }

        /// <summary>
        /// Метод проверяет наличие неактивных плагинов.
        /// </summary>
        /// <param name="pluginsInfo">Информация о плагинах</param>
        /// <returns>Наличие неактивных плагинов в массиве</returns>
        private bool HasInactivePlugins(PluginsCache.PluginInfo[] pluginsInfo)
        {
            foreach (var plugin in pluginsInfo)
            {
                if (!plugin.IsActive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Метод проверяет, загружен ли плагин.
        /// </summary>
        /// <param name="pluginKey">Ключ плагина</param>
        /// <returns>Статус плагина</returns>
        private bool PluginIsLoaded(Guid pluginKey)
        {
            return FindActivePluginByKey(pluginKey) != null;
        }

        /// <summary>
        /// Отдает информацию о неактивных плагинах среди информации о всех плагинах.
        /// </summary>
        /// <param name="allPluginsInfo">Информация о всех плагинах</param>
        /// <returns>Информация о неактивных плагинах</returns>
        private PluginsCache.PluginInfo[] GetInactivePluginsInfo(PluginsCache.PluginInfo[] allPluginsInfo)
        {
            var inactivePluginsInfo = new List<PluginsCache.PluginInfo>();

            if (allPluginsInfo != null)
            {
                foreach (var plugin in allPluginsInfo)
                {
                    // Inactive here means absent from activePlugins, not the cache flag that
                    // HasInactivePlugins reads.
                    if (FindActivePluginByKey(plugin.PluginKey) == null)
                    {
                        inactivePluginsInfo.Add(plugin);
                    }
                }
            }

            return inactivePluginsInfo.ToArray();
        }

        #endregion

        #region Методы для обновления настроек плагинов

        /// <summary>
        /// Обновляет настройки proxy для плагинов.
        /// </summary>
        public void SetPluginsProxySettings(ProxyConfiguration proxyConfiguration)
        {
            foreach (PluginWrapper activePlugin in activePlugins)
            {
                activePlugin.SetProxySettings(proxyConfiguration);
            }
        }

        /// <summary>
        /// Обновляет настройки SMTP для плагинов.
        /// </summary>
        public void SetPluginsSmtpSettings(SmtpSettings smtpSettings)
        {
            foreach (PluginWrapper activePlugin in activePlugins)
            {
                activePlugin.SetSmtpSettings(smtpSettings);
            }
        }

        /// <summary>
        /// Обновляет настройки логирования для плагинов.
        /// </summary>
        public void SetPluginLogSettings(ILog log)
        {
            foreach (PluginWrapper activePlugin in activePlugins)
            {
                activePlugin.SetLogSettings(log);
            }
        }
        
        #endregion

        
        /// <summary>
        /// Метод получает детализированную информацию о плагине.
        /// </summary>
        /// <param name="assemblyPath">Путь к плагину</param>
        /// <returns>Сводная информация о плагине</returns>
        public static PluginDataModel GetShortPluginInfo(string assemblyPath)
        {
            if (string.IsNullOrEmpty(assemblyPath))
            {
                throw new ArgumentNullException("assemblyPath");
            }

            AppDomain tempAppDomain = null;
            try
            {
                AppDomainSetup ads = new AppDomainSetup();
                // get the location of the plugin factory assembly so ads.ApplicationBase is assembly-independent
                string localPath = typeof (PluginWrapperFactory).Assembly.CodeBase;
                localPath = new Uri(localPath).LocalPath; // this gives us the path in local file system format
                ads.ApplicationBase = Path.GetDirectoryName(localPath);

                Evidence evidence = AppDomain.CurrentDomain.Evidence;
                tempAppDomain = AppDomain.CreateDomain("tempDomain", evidence, ads);

                var pluginData = new PluginDataModel();

                var pluginFactory =
                    (PluginWrapperFactory)tempAppDomain.CreateInstanceAndUnwrap(typeof (PluginWrapperFactory).Assembly.GetName().Name,
                                                          typeof (PluginWrapperFactory).FullName);

                PluginWrapper plugin = pluginFactory.GetWrapper(assemblyPath);

                // A null wrapper gives an empty model instead of null; null is returned only when
                // an exception is thrown.
                if (plugin != null)
                {
                    pluginData.PluginName = plugin.PluginName;
                    pluginData.PluginKey = plugin.PluginKey;
                    pluginData.ParentPluginKey = plugin.ParentPluginKey;
                }

                return pluginData;
            }
            catch
            {
                return null;
            }
            finally
            {
                // The temporary domain is unloaded on every path, including the catch path that
                // returns null.
                if (tempAppDomain != null)
                {
                    AppDomain.Unload(tempAppDomain);
                }
            }
        }
        public ConfigurationObjectBase GetConfigurationObject(Configuration configuration)
        {
            return configurationManager.FindConfigurationByKey(configuration.ConfigurationKey);
        }
    }
}
