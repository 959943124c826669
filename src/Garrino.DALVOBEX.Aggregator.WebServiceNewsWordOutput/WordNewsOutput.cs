using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Aspose.Words;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties;
using System.Text.RegularExpressions;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput
{
    /// <summary>
    /// Описывает плагин для записи Новостей в WORD-формат в файловой системе
    /// </summary>
    public class WordNewsOutput : IOutputFormat, IPlugin, IConfigurable
    {

        #region Выходной формат

        /// <summary>
        /// Глобальный идентификатор выходного формата
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("A458707C-7011-4BC9-999F-099F50FE4368");

        /// <summary>
        /// Уникальный ключ выходного формата
        /// </summary>
        public Guid UniqueKey { get { return OutputFormatKey; } }

        #endregion

        #region Источник данных

        /// <summary>
        /// Identifies the data source whose items this output accepts; exposed through
        /// DataSourceKey.
        /// </summary>
        private static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        /// <summary>
        /// Уникальный ключ источника данных
        /// </summary>
        public Guid DataSourceKey { get { return WebServiceNewsDSPluginKey; } }

        /// <summary>
        /// Источник данных
        /// </summary>
        public IDataSource DataSource { get; set; }

        #endregion

        #region Группа полей для работы с конфигом

        /// <summary>
        /// Конфигурация плагина
        /// </summary>
        public Configuration Configuration { get; set; }

        /// <summary>
        /// Возвращает строку с сообщением, предназначенным для вывода пользователю
        /// </summary>
        public string ConfigurationUIString { get { return GetInfoMessage(); } }

        /// <summary>
        /// Событие, вызывающееся в случае изменения конфигурации
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// Возвращает конфигурацию плагина по умолчанию
        /// </summary>
        /// <returns></returns>
        public Configuration GetDefaultConfiguration()
        {
            return new WordNewsOutputConfiguration();
        }

        /// <summary>
        /// Возвращает элемент управления визуализации конфигурации плагина
        /// </summary>
        /// <returns></returns>
        public ConfigurationControlBase GetConfigurationControl()
        {
            // "All feeds" comes first, so the list still has one usable choice when the service
            // call below fails.
            var selections = new NewsFeed[] { NewsFeed.AllNewsFeed }.ToList();

            try
            {
                // A failure to reach the service is swallowed here, so the settings screen still
                // opens, offering only the "all feeds" entry.
                selections.AddRange(BriraraWebServiceClient.GetAllSelections());
            }
            catch (BaseAggregatorException)
            {
            }

            ((WordNewsOutputConfiguration)Configuration).Feeds = selections.ToArray();

            // Feeds is assigned before the control is built, so the control sees the current list
            // of feeds.
            return new RulesListControl(Configuration as WordNewsOutputConfiguration);
        }

        /// <summary>
        /// Синхронизирует конфигурацию плагина вывода Новостей в WORD-формат с источников данных NewsProductType
        /// </summary>
        public void SyncConfiguration()
        {
            // A configuration of any other type, or no data source, leaves the registered
            // parameters as they are.
            var wordConfiguration = Configuration as WordNewsOutputConfiguration;
            if (wordConfiguration != null && DataSource != null)
            {
                // This clears the old parameters before registering new ones, so removed or
                // changed rules leave no stale SelectionId behind.
                DataSource.ClearParameters(UniqueKey);
                foreach (WordConfigurationRule wordConfigurationRule in wordConfiguration.ConfigurationRules)
                {
                    // Only selection feeds get a SelectionId parameter; the "all feeds" entry and
                    // other feed types register nothing.
                    if (wordConfigurationRule != null && wordConfigurationRule.SelectedFeed != null && wordConfigurationRule.SelectedFeed.FeedType == FeedTypes.Selection)
                    {
                        DataSource.RegisterProductParameter(Constants.SELECTION_ID_PARAM_NAME, wordConfigurationRule.SelectedFeed.Id, UniqueKey);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Значение culture info (локаль), которое используется для отображения сторок
        /// </summary>
        /// <remarks>Необходимо для билда приложений, которые поддерживают разные языки интерфейса</remarks>
        public CultureInfo CurrentCulture
        {
            get { return Resources.Culture; }
            set { Resources.Culture = value; }
        }

        /// <summary>
        /// Наименование плагина
        /// </summary>
        public string PluginName { get { return "WORD"; } }

        /// <summary>
        /// Настройки прокси сервера для текущего сеанса
        /// </summary>
        public System.Net.IWebProxy ProxySettings { get; set; }

        /// <summary>
        /// Настройки SMTP
        /// </summary>
        public SmtpSettings SmtpSettings { get; set; }

        /// <summary>
        /// Объект для блокировок
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Обработчик элементов
        /// </summary>
        /// <param name="item">Полный текст новости</param>
        /// <exception cref="NewsOutputException">
        /// вывод файла новости был неудачен и ошибка не связана с аутентификацией на удаленном сервере
        /// </exception>
        /// <exception cref="ArgumentNullException">в случае, если item равен null</exception>
        public void ProcessItem(NewsProductInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // This is a plain Exception, not NewsOutputException, so callers that catch only the
            // documented type will not catch it.
            if (item.FullContent == null)
            {
                throw new Exception("Неверный формат данных");
            }
            // Every item can start cleanup; CleanUpHelper itself limits deletion to once per
            // calendar day unless forced.
            ClearArchiveNews(false);
            // The license is set again on every item, before any DocumentBuilder is created.
            var licence = new License();
            licence.SetLicense("Aspose.Words.lic");
            var config = (WordNewsOutputConfiguration)Configuration;

            // With no rules, the item is accepted but no file is written.
            if (config.ConfigurationRules != null)
            {
                // Rules run independently; an item matching several rules is written once into
                // each rule's folder.
                foreach (WordConfigurationRule configurationRule in config.ConfigurationRules)
                {
                    SendIfInFeeds(item,
                                    configurationRule.SelectedFeed,
                                    configurationRule.NewsFolder,
                                    configurationRule.PutInSeparateFolder);
                }
            }
        }

        /// <summary>
        /// Отправляет новость, если она принадлежит одной из лент
        /// </summary>
        /// <param name="item"></param>
        /// <param name="targetFeed"></param>
        /// <param name="path">путь назначения. Файл будет записан с именем NewsProductInfo.Id</param>
        /// <param name="putInSeparateFolder">Если true, папка с файлом будет помещена в подпапку по идентификатору темы документа</param>
        private void SendIfInFeeds(NewsProductInfo item, NewsFeed targetFeed, string path, bool putInSeparateFolder)
        {
            // A rule with no feed, which SyncConfiguration skips too, sends nothing.
            if (targetFeed == null)
            {
                return;
            }

            foreach (NewsFeed itemFeed in item.Feeds)
            {
                // Feed id "0" matches every item. The method returns after the first match, so one
                // rule writes a file at most once.
                if (targetFeed.Id == itemFeed.Id || targetFeed.Id == "0")
                {
                    ProcessDocument(item, path, putInSeparateFolder);
                    return;
                }
            }
        }

        /// <summary>
        /// Выполняет convert и сохранение новости
        /// </summary>
        /// <param name="item"></param>
        /// <param name="path">путь назначения. Документ будет записан с именем NewsProductInfo.Id</param>
        /// <param name="putInSeparateFolder">Если true, папка с файлом будет помещена в подпапку по идентификатору темы документа</param>
        private void ProcessDocument(NewsProductInfo item, string path, bool putInSeparateFolder)
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists and returns its info
                // either way. The subfolder comes from DirectoryHelper.GetDir.
                var folder = Directory.CreateDirectory(Path.Combine(path, DirectoryHelper.GetDir(item.Id, putInSeparateFolder)));
                var builder = new DocumentBuilder();
                var html = new NewsFormatHelper(item.FullContent as byte[]).GetHtml();
                // Every <table tag gets border and cellspacing attributes added, so tables keep
                // visible borders after HTML import. The match ignores case.
                html = Regex.Replace(html, "<table",
                    "<table border=\"1\" cellspacing=\"0\" cellpadding=\"0\" ",
                    RegexOptions.IgnoreCase);

                builder.InsertHtml(html);
                // The file name is the item id, so saving the same item again overwrites its
                // earlier file.
                builder.Document.Save(string.Format("{0}\\{1}.doc", folder.FullName, item.Id), SaveFormat.Doc);

            }
            catch (IOException ex)
            {
                // Only IOException is logged and wrapped in NewsOutputException; other exceptions
                // reach the caller unchanged.
                Logger.WriteToLog(ex);
                throw new NewsOutputException(item.Id, ex.Message, ModuleCode.NewsOutputModule);
            }

        }

        /// <summary>
        /// логгер ошибок
        /// </summary>
        public ILog Logger { get; set; }

        /// <summary>
        /// Метод, выполняющий очистку ресурсов плагина
        /// </summary>
        public void Cleanup()
        {
            ClearArchiveNews(true);
        }

        /// <summary>
        /// Клиент для доступа к сетевым методам сервиса. Хранится в вызывающей оборке, поэтому 
        /// логически отвязан от WordNewsOutput
        /// </summary>
        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        #region Очистка устаревших новостей

        /// <summary>
        /// флаг запущенной очистки
        /// </summary>
        private bool isClearing;

        /// <summary>
        /// Deletes expired files for each rule with deletion on. If forceClear is true, the
        /// once-a-day check is skipped.
        /// </summary>
        private void ClearArchiveNews(bool forceClear)
        {
            // защита от накладывания очистки
            if (isClearing)
            {
                // Quick check without the lock; it is repeated inside the lock below.
                return;
            }

            lock (locker)
            {
                if (isClearing)
                {
                    return;
                }

                try
                {
                    isClearing = true;
                    WordNewsOutputConfiguration configuration = (WordNewsOutputConfiguration)Configuration;

                    // Deletion runs on a pool thread, so ProcessItem and Cleanup return without
                    // waiting for it.
                    ThreadPool.QueueUserWorkItem(
                        delegate
                        {
                            try
                            {
                                // есди определены правила, то применяем только их
                                if (configuration.ConfigurationRules != null && configuration.ConfigurationRules.Length >
                                    0)
                                {
                                    // The rules take priority; the top-level folder settings are used
                                    // only when no rules exist.
                                    foreach (WordConfigurationRule wordConfigurationRule in configuration.ConfigurationRules)
                                    {
                                        // если удаление выключено, то правило игнорится
                                        if (wordConfigurationRule.DeleteOldFiles)
                                        {
                                            // The date is written back to the rule, and the next run
                                            // compares against it.
                                            wordConfigurationRule.LastClearOperationDate =
                                                CleanUpHelper(wordConfigurationRule.NewsFolder,
                                                            wordConfigurationRule.LastClearOperationDate,
                                                            forceClear,
                                                            wordConfigurationRule.StoragePeriod);
                                        }
                                    }
                                }
                                else //fallback
                                {
                                    // Fallback for a configuration with no rules; it uses the
                                    // top-level folder and storage period.
                                    if (configuration.IsClearFile)
                                    {
                                        configuration.LastClearOperationDate =
                                            CleanUpHelper(configuration.NewsFolder,
                                                          configuration.LastClearOperationDate,
                                                          forceClear,
                                                          configuration.StoragePeriod);
                                    }
                                }
                            }
                            finally
                            {
                                // Set until the deletion ends, so items processed meanwhile
                                // queue no second pass.
                                isClearing = false;
                            }
                        });
                }
                catch (NotSupportedException ex)
                {
                    // Reached only if queuing the work item throws NotSupportedException.
                    isClearing = false;
                    Logger.WriteToLog(ex);
                }
            }
        }

        private DateTime CleanUpHelper(string path, DateTime lastOperationTime, bool forceClear, int storagePeriod)
        {
            // Runs at most once per calendar day. A date of DateTime.MinValue, the default, always
            // passes the check.
            if (lastOperationTime.Date < DateTime.Now.Date || forceClear)
            {
                try
                {
                    // Cutoff is now minus storagePeriod days. For example, with 5 at noon on the
                    // 10th, the cutoff is noon on the 5th.
                    DirectoryHelper.ClearNewsFolders(path, DateTime.Now.AddDays(-1 * storagePeriod));
                }
                catch (Exception ex)
                {
                    // Errors here are logged, not thrown, so one bad folder does not stop the
                    // other rules.
                    Logger.WriteToLog(ex, string.Format("Ошибка при очистке плагина {0}", PluginName));
                }
            }

            // Now is returned even when nothing ran, so a skipped or failed pass still counts as
            // today's run.
            return DateTime.Now;
        }

        #endregion

        /// <summary>
        /// Строка сообщения для плагина
        /// </summary>
        /// <returns></returns>
        private string GetInfoMessage()
        {
            var config = Configuration as WordNewsOutputConfiguration;
            string message = Resources.PluginNotConfigured;
            if (config != null && config.ConfigurationRules != null)
            {
                int n = config.ConfigurationRules.Length;
                if (n > 0)
                {
                    // The noun form follows the number, e.g. 1 "правило", 3 "правила", 5 "правил".
                    message = String.Format("Настроено {0} {1} пересылки", n,
                                            WordForm.PluralForm(n, "правило", "правила", "правил"));
                }
            }

            return message;
        }

        /// <summary>
        /// Загружает зависимые сборки
        /// </summary>
        private static void LoadReferenceAssemblies()
        {
            // When a dependency cannot be found, it is loaded from a resource embedded in this
            // assembly.
            AppDomain.CurrentDomain.AssemblyResolve += ((sender, args) =>
                                                            {
                                                                var executingAssembly = Assembly.GetExecutingAssembly();
                                                                var thisAssemblyName =
                                                                    executingAssembly.FullName.Split(new[] { ',' })[0];

                                                                // Example: assembly "A" asks for "B, Version=…"; the
                                                                // lookup is for the resource "A.Resources.B.dll".
                                                                var resourceName =
                                                                    String.Format("{0}.Resources.{1}.dll", thisAssemblyName,
                                                                                  args.Name.Split(new[] { ',' })[0]);

                                                                using (var stream = executingAssembly.GetManifestResourceStream(resourceName))
                                                                {
                                                                    // Returning null lets the runtime continue with its
                                                                    // other resolvers.
                                                                    if (stream == null)
                                                                    {
                                                                        return null;
                                                                    }
                                                                    long byteLength = stream.Length;
                                                                    var byteAssemblyArray = new byte[byteLength];

                                                                    // The stream length is cast to int, so an embedded
                                                                    // assembly is limited to int.MaxValue bytes.
                                                                    stream.Read(byteAssemblyArray, 0, (int)byteLength);
                                                                    return Assembly.Load(byteAssemblyArray);
                                                                }
                                                            });
        }

        /// <summary>
        /// Статический конструктор
        /// </summary>
        static WordNewsOutput()
        {
            // The handler is added to the AppDomain once, when the type is first used, however
            // many instances are created.
            LoadReferenceAssemblies();
        }
    }
}
