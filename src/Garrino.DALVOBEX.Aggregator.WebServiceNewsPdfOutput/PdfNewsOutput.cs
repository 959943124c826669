using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Globalization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsPdfOutput.Properties;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsPdfOutput
{
    /// <summary>
    /// Класс, инкапсулирующий логику плагина вывода новостей по web-сервису в формате PDF.
    /// </summary>
    public class PdfNewsOutput : IOutputFormat, IPlugin, IConfigurable
    {
        #region Входящие параметры
        /// <summary>
        /// Интерфейс web-сервиса для пересылки данных
        /// </summary>
        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        /// <summary>
        /// Интерфейс логирования.
        /// </summary>
        public ILog Logger { get; set; }
        #endregion Входящие параметры

        #region Реализация интерфейсов

        /// <summary>
        /// Ключ плагина вывода в формате PDF.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("6EC6A40F-1E3A-4E3A-804C-5A7DB3B299AB");

        /// <summary>
        ///  Ключ плагина получения данных из web-сервиса(необходим для определения процесса регистрации параметров фильтра).
        /// </summary>
        private static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        /// <summary>
        /// Конструктор, подключающий загрузку внешней для данного плагина библиотеки.
        /// </summary>
        public PdfNewsOutput()
        {
            // Each new instance adds another AssemblyResolve handler to the AppDomain.
            LoadReferenceAssemblies();
        }

        /// <summary>
        /// Метод-помощник для загрузки библиотеки Aspose.Words.dll чтобы не приходилось включать dll'ку в настройки инсталлера.
        /// </summary>
        private void LoadReferenceAssemblies()
        {
            // Serves any assembly the runtime cannot find from an embedded resource named "<this
            // assembly's simple name>.Resources.<requested simple name>.dll". Example: a request
            // for "Aspose.Words, Version=..." from assembly "X" looks up
            // "X.Resources.Aspose.Words.dll".
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var assembly = Assembly.GetExecutingAssembly();
                var nameSpace = assembly.FullName.Split(',')[0];
                var resourceName = string.Format("{0}.Resources.{1}.dll", nameSpace, args.Name.Split(',')[0]);

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    // Returning null lets the resolution fail normally or fall through to other
                    // handlers.
                    if (stream == null) return null;

                    var length = stream.Length;
                    var assemblyData = new byte[length];
                    stream.Read(assemblyData, 0, (int)length);
                    return Assembly.Load(assemblyData);
                }
            };
        }

        /// <summary>
        /// Уникальный ключ плагина вывода.
        /// </summary>
        public Guid UniqueKey
        {
            get
            {
                return PdfNewsOutput.OutputFormatKey;
            }
        }

        /// <summary>
        /// Ключ плагина получения данных из web-сервиса(необходим для определения процесса регистрации параметров фильтра).
        /// </summary>
        public Guid DataSourceKey
        {
            get
            {
                return PdfNewsOutput.WebServiceNewsDSPluginKey;
            }
        }

        /// <summary>
        /// Объект получения данных.
        /// </summary>
        public IDataSource DataSource { get; set; }

        /// <summary>
        /// Конфигурация плагина.
        /// </summary>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Строка конфигурации, отображаемая в контекстном меню агрегатора
        /// </summary>
        public string ConfigurationUIString
        {
            get
            {
                return GetInfoMessage();
            }
        }

        /// <summary>
        /// Метод, возвращающий конфигурацию плагина, которая будет использоваться агрегатором в случае,
        /// если у плагина не существует настроек.
        /// </summary>
        /// <returns>Конфигурация плагина вывода новостей по формату PDF</returns>
        public Configuration GetDefaultConfiguration()
        {
            return new PdfNewsOutputConfiguration();
        }

        /// <summary>
        /// Метод, возвращающий элемент управления для ввода конфигурации плагина.
        /// </summary>
        /// <returns>Элемент конфигурации </returns>
        public ConfigurationControlBase GetConfigurationControl()
        {
            // The "all news" entry is always first. If the web service fails with a
            // BaseAggregatorException, the control still opens with that entry alone. Other
            // exception types propagate.
            var feeds = new List<NewsFeed>() { NewsFeed.AllNewsFeed };

            try
            {
                feeds.AddRange(BriraraWebServiceClient.GetAllSelections());
            }
            catch (BaseAggregatorException)
            {
            }

            ((PdfNewsOutputConfiguration)Configuration).Feeds = feeds.ToArray();

            return new RulesListControl(Configuration as PdfNewsOutputConfiguration);
        }

        /// <summary>
        /// Событие, инициализируемое при обновлении конфигурации
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// Метод, вызывающийся после изменениия конфигурации.
        /// </summary>
        public void SyncConfiguration()
        {
            var pdfConfig = Configuration as PdfNewsOutputConfiguration;

            if (pdfConfig != null && DataSource != null)
            {
                // Removes everything previously registered under this plugin's key, so deleted
                // rules leave no filters behind. Only feeds of type Selection are then registered
                // again.
                DataSource.ClearParameters(this.UniqueKey);

                foreach (var rule in pdfConfig.ConfigurationRules)
                {
                    if (rule != null && rule.SelectedFeed != null && rule.SelectedFeed.FeedType == FeedTypes.Selection)
                    {
                        DataSource.RegisterProductParameter(
                            Constants.SELECTION_ID_PARAM_NAME, rule.SelectedFeed.Id, this.UniqueKey);
                    }
                }
            }
        }

        /// <summary>
        /// Имя плагина.
        /// </summary>
        public string PluginName
        {
            get
            {
                return "PDF";
            }
        }

        /// <summary>
        /// Настройки прокси-сервера.
        /// </summary>
        public IWebProxy ProxySettings { get; set; }

        /// <summary>
        /// Настройки почтового сервера
        /// </summary>
        public SmtpSettings SmtpSettings { get; set; }

        /// <summary>
        /// Метод обработки новости, полученной из новостного агрегатора.
        /// </summary>
        /// <param name="item">Экземпляр новости</param>
        public void ProcessItem(NewsProductInfo item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // The content is later read as byte[] and must be present.
            if (item.FullContent == null)
                throw new Exception("Неверный формат данных");

            // Runs on every item. The actual deletion happens at most once per calendar day, and
            // it runs on the thread pool, so the item is not delayed.
            ClearArchiveNews(false);

            var configuration = (PdfNewsOutputConfiguration)Configuration;
            // ConfigurationRules never returns null. When it is empty, nothing is written.
            if (configuration.ConfigurationRules != null)
                foreach (var rule in configuration.ConfigurationRules)
                    this.SendIfInFeeds(item, rule.SelectedFeed, rule.NewsFolder, rule.PutInSeparateFolder);
        }
        
        /// <summary>
        /// Writes the item at most once per rule, even if it belongs to several feeds. Id "0"
        /// matches any item with at least one feed, and an item with no feeds is never written.
        /// targetFeed must not be null.
        /// </summary>
        private void SendIfInFeeds(NewsProductInfo item, NewsFeed targetFeed, string path, bool putInSeparateFolder)
        {
            foreach (var newsFeed in item.Feeds)
            {
                if ((targetFeed.Id == newsFeed.Id) || (targetFeed.Id == "0"))
                {
                    ProcessDocument(item, path, putInSeparateFolder);
                    return;
                }
            }
        }

        private void ProcessDocument(NewsProductInfo item, string path, bool putInSeparateFolder)
        {
            try
            {
                // The subfolder layout comes from DirectoryHelper.GetDir. CreateDirectory does
                // nothing if the folder already exists.
                var di = Directory.CreateDirectory(Path.Combine(path, DirectoryHelper.GetDir(item.Id, putInSeparateFolder)));

                var newsHelper = new NewsFormatHelper(item.FullContent as byte[]);
                var builder = new Aspose.Words.DocumentBuilder();
                builder.InsertHtml(newsHelper.GetHtml());
                // The file is named after the item id, so a repeated item overwrites its earlier
                // PDF.
                builder.Document.Save(string.Format(@"{0}\{1}.pdf", di.FullName, item.Id));
            }
            catch (IOException ex)
            {
                // Only IOException is logged and wrapped in NewsOutputException. Other exceptions
                // propagate unchanged.
                Logger.WriteToLog(ex, null);
                throw new NewsOutputException(item.Id, ex.Message, ModuleCode.None);
            }
        }

        /// <summary>
        /// Метод очистки архива новостей.
        /// </summary>
        public void Cleanup()
        {
            // Forced cleanup skips the once-a-day check.
            ClearArchiveNews(true);
        }
        #endregion Реализация интерфейсов

        #region Clear
        private bool isClearing = false;
        private object locker = new Object();
        private void ClearArchiveNews(bool forceClear)
        {
            // isClearing is true from queuing a cleanup until it has run. It is set under the lock
            // before the worker is queued, and this check returns early without taking the lock.
            if (isClearing)
                return;

            lock (locker)
            {
                if (isClearing)
                    return;

                try
                {
                    var configuration = (PdfNewsOutputConfiguration)Configuration;
                    isClearing = true;

                    // Cleanup runs on the thread pool. The captured configuration is the instance
                    // current at queuing time.
                    ThreadPool.QueueUserWorkItem((state) =>
                    {
                        try
                        {
                            // Per-rule settings take precedence. The configuration-level folder is
                            // cleaned only when there are no rules.
                            if (configuration.ConfigurationRules != null && configuration.ConfigurationRules.Length > 0)
                            {
                                foreach (var rule in configuration.ConfigurationRules)
                                {
                                    if (rule.DeleteOldFiles)
                                    {
                                        // The new date is stored on the shared rule object, so it
                                        // persists in the configuration.
                                        rule.LastClearOperationDate = CleanUpHelper(rule.NewsFolder, rule.LastClearOperationDate,
                                                                                    forceClear, rule.StoragePeriod);
                                    }
                                }
                            }
                            else if (configuration.IsClearFile)
                            {
                                configuration.LastClearOperationDate =  CleanUpHelper(configuration.NewsFolder, configuration.LastClearOperationDate,
                                                                                forceClear, configuration.StoragePeriod);
                            }
                        }
                        finally
                        {
                            isClearing = false;
                        }
                    });
                }
                catch (NotSupportedException ex)
                {
                    // QueueUserWorkItem throws NotSupportedException when the host does not allow
                    // thread pool work. The cleanup is then skipped and only logged.
                    isClearing = false;
                    Logger.WriteToLog(ex, null);
                }
            }
        }

        private DateTime CleanUpHelper(string path, DateTime lastOperationTime, bool forceClear, int storagePeriod)
        {
            // Runs when the last clear was on an earlier calendar day, or when forced. For
            // example, a clear at 23:50 followed by a call at 00:10 the next day runs again. The
            // cut-off is now minus storagePeriod days: a period of 5 at noon on day 10 gives noon
            // on day 5.
            if (lastOperationTime.Date < DateTime.Now.Date || forceClear)
            {
                try
                {
                    DirectoryHelper.ClearNewsFolders(path, DateTime.Now.AddDays(-1 * storagePeriod));
                }
                catch (Exception ex)
                {
                    Logger.WriteToLog(ex, 
                        string.Format("Ошибка при очистке плагина {0}", this.PluginName));
                }
            }

            // Returns the current time even when cleanup was skipped or failed. A failed clean is
            // therefore not retried until the next day unless forced.
            return DateTime.Now;
        }

        /// <summary>
        /// Сообщение о количестве настроенных правил
        /// </summary>
        private string GetInfoMessage()
        {
            var configuration = this.Configuration as PdfNewsOutputConfiguration;
            // Shown when the configuration has no rules or is of another type.
            var message = Resources.PluginNotConfigured;
            if (configuration != null && configuration.ConfigurationRules != null)
            {
                var configurationRulesCount = configuration.ConfigurationRules.Length;
                // The noun form is chosen from three forms according to the count.
                if (configurationRulesCount > 0)
                    message = string.Format("Настроено {0} {1} пересылки", configurationRulesCount,
                        WordForm.PluralForm(configurationRulesCount, "правило", "правила", "правил"));
            }

            return message;
        }

        /// <summary>
        /// Установка обрабатываемой культуры
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                return Resources.Culture;
            }
            set
            {
                // Resources.Culture is static, so setting it affects every instance of the plugin.
                Resources.Culture = value;
            }
        }
        #endregion Cleanup
    }
}
