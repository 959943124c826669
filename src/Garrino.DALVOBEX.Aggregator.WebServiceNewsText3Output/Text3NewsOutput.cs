/*
 * Output plugin that writes each incoming news item as a text file into the folder of every
 * configured rule whose feed the item belongs to, and purges old files from those folders.
 * ProcessItem first queues a non-forced purge, then passes each rule to SendIfInFeeds, which calls
 * ProcessDocument to convert the item's bytes and save them. Cleanup queues a forced purge. The
 * purge runs on a thread-pool thread guarded by isClearing and locker, and it updates the stored
 * last-purge dates. The configuration UI gets its feed list from the web service client, and
 * SyncConfiguration registers personal-selection ids with the data source.
 */
#region using

using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Aspose.Words;
using System.IO;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsText3Output.Properties;
using System.Text;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsText3Output
{
    public class Text3NewsOutput : IOutputFormat, IPlugin, IConfigurable
    {
        /// <summary>
        /// Returned as UniqueKey, and also used as the key under which this plugin's data source
        /// parameters are cleared and registered.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("D2558A14-4C82-4A6A-BD7A-80F873895E0F");
        static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        static Text3NewsOutput()
        {
            // Once per AppDomain, however many instances are created.
            LoadReferenceAssemblies();
        }

        private static void LoadReferenceAssemblies()
        {
            // The runtime calls the handler only for assemblies it could not find; it serves the
            // ones embedded in this assembly's resources.
            AppDomain.CurrentDomain.AssemblyResolve +=
                (sender, args) =>
                {
                    Assembly thisAssembly = Assembly.GetExecutingAssembly();
                    string[] names = thisAssembly.FullName.Split(',');
                    // Built from simple names: a request for "Foo, Version=..." from an assembly
                    // named "Bar, ..." looks for the resource "Bar.Resources.Foo.dll".
                    string resourceName = String.Format("{0}.Resources.{1}.dll", names[0], args.Name.Split(',')[0]);

                    using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
                    {
                        // Returning null lets resolution go on to other handlers, or fail as
                        // usual.
                        if (stream == null)
                            return null;

                        long nStreamLength = stream.Length;
                        byte[] arrBufferForData = new byte[nStreamLength];

                        stream.Read(arrBufferForData, 0, (int)nStreamLength);

                        return Assembly.Load(arrBufferForData);
                    }
                };
        }

        public Guid UniqueKey
        {
            get { return OutputFormatKey; }
        }

        /// <summary>
        /// идентификатор IDataSourcePlugin
        /// </summary>
        public Guid DataSourceKey
        {
            get
            {
                return WebServiceNewsDSPluginKey;
            }
        }

        public IDataSource DataSource
        {
            get;
            set;
        }

        #region IConfigurable Members

        public Configuration Configuration
        {
            get;
            set;
        }

        public string ConfigurationUIString
        {
            get
            {
                return GetInfoMessage();
            }
        }

        public Configuration GetDefaultConfiguration()
        {
            return new Text3NewsOutputConfiguration();
        }

        public ConfigurationControlBase GetConfigurationControl()
        {
            // The all-feeds entry always comes first, so the list is never empty, even when the
            // service call fails.
            List<NewsFeed> feeds = new List<NewsFeed> { NewsFeed.AllNewsFeed };

            try
            {
                // A BaseAggregatorException from the service is swallowed and the control opens
                // with the all-feeds entry only; other exceptions propagate.
                feeds.AddRange(BriraraWebServiceClient.GetAllSelections());
            }
            catch (BaseAggregatorException)
            {
            }

            ((Text3NewsOutputConfiguration)Configuration).Feeds = feeds.ToArray();
            // Feeds are set on the configuration before the control is built, because the control
            // hands them to new rules as their list of choices.
            return new RulesListControl(Configuration as Text3NewsOutputConfiguration);
        }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        public void SyncConfiguration()
        {
            var config = Configuration as Text3NewsOutputConfiguration;
            // Without a Text3NewsOutputConfiguration or a data source, nothing is cleared or
            // registered.
            if ((config != null) && (DataSource != null))
            {
                //Чистим и регистрируем заново все параметры, т.к. пользователь может выбирать разные Рассылки
                DataSource.ClearParameters(UniqueKey);
                foreach (var rCfg in config.ConfigurationRules)
                {
                    // Only a rule whose feed is a personal selection registers that feed's Id
                    // under SELECTION_ID_PARAM_NAME; a null rule or feed is skipped.
                    if ((rCfg != null) && (rCfg.SelectedFeed != null) &&
                        (rCfg.SelectedFeed.FeedType == FeedTypes.PersonalSelection))
                        DataSource.RegisterProductParameter(Constants.SELECTION_ID_PARAM_NAME, rCfg.SelectedFeed.Id, UniqueKey);
                }
            }
        }

        #endregion

        #region IPlugin Members

        public string PluginName
        {
            get
            {
                return "Text3";
            }
        }

        public IWebProxy ProxySettings
        {
            get;
            set;
        }

        /// <summary>
        /// Клиент для доступа к WebService
        /// </summary>
        public IBriraraWebServiceClient BriraraWebServiceClient
        {
            get;
            set;
        }

        public SmtpSettings SmtpSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Guards only the check-and-queue step of ClearArchiveNews, not the purge itself.
        /// </summary>
        readonly object locker = new object();

        /// <summary>
        /// Метод передачи новостной единицы на обработку формату вывода
        /// </summary>
        /// <param name="item">информация о новостном продукте</param>
        public void ProcessItem(NewsProductInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // ProcessDocument later reads FullContent as a byte array.
            if (item.FullContent == null)
            {
                throw new Exception("Неверный формат данных");
            }

            // The purge is queued, not run, so it may run while this item is being written.
            ClearArchiveNews(false);

            Aspose.Words.License license = new Aspose.Words.License();

            // The license is applied on every call, before any document is built.
            license.SetLicense("Aspose.Words.lic");
            Text3NewsOutputConfiguration config = (Text3NewsOutputConfiguration)(Configuration);
            // With no rules array nothing is written, though the purge queued above then takes its
            // no-rules branch.
            if (config.ConfigurationRules != null)
            {
                foreach (Text3ConfigurationRule rule in config.ConfigurationRules)
                {
                    // Each rule is checked on its own, so one item can be saved into several
                    // folders.
                    SendIfInFeeds(item, rule.SelectedFeed, rule.NewsFolder, rule.PutInSeparateFolder);
                }
            }
        }

        /// <summary>
        /// Сохраняет документ на винчестере
        /// </summary>
        /// <param name="targetFeed">лента новостей</param>
        /// <param name="item">новостной объект</param>
        /// <param name="path">путь первичного сохранения</param>
        private void SendIfInFeeds(NewsProductInfo item, NewsFeed targetFeed, string path, bool putInSeparateFolder)
        {
            // The method returns on the first match, so each matching rule writes the item once
            // even when it belongs to several feeds. A rule with feed Id "0" matches any item that
            // has at least one feed. An item with no feeds is never saved, nor by a rule with no
            // feed, which SyncConfiguration skips too.
            if (targetFeed == null)
                return;
            foreach (var feed in item.Feeds)
            {
                if ((targetFeed.Id == feed.Id) || (targetFeed.Id == "0"))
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
                // CreateDirectory does nothing if the folder already exists. The subfolder comes
                // from DirectoryHelper.GetDir for the item id and the separate-folder flag.
                DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(path, DirectoryHelper.GetDir(item.Id, putInSeparateFolder)));
                // If FullContent is not a byte array, the helper receives null.
                NewsFormatHelper newsHelper = new NewsFormatHelper(item.FullContent as byte[]);
                DocumentBuilder destinationFileDocBuilder = new DocumentBuilder();
                // The encoding is set on the document's save options before Save, so it applies to
                // the text export.
                destinationFileDocBuilder.Document.SaveOptions.TxtExportEncoding = Encoding.GetEncoding(866);
                destinationFileDocBuilder.Write(newsHelper.GetText3());
                destinationFileDocBuilder.Document.Save(dir.FullName + "\\" + item.Id + ".txt", SaveFormat.Text);
            }
            catch (IOException ex)
            {
                Logger.WriteToLog(ex);
                // Only IOException is logged and wrapped with the item id.
                // UnauthorizedAccessException and other errors propagate unchanged.
                throw new NewsOutputException(item.Id, ex.Message);
            }
        }

        /// <summary>
        /// Плагин завершил работу
        /// </summary>
        public void Cleanup()
        {
            // This purge is also only queued: Cleanup returns before it finishes, and if a purge
            // is already running, the forced one is skipped.
            ClearArchiveNews(true);
        }

        #endregion

        #region Auxiliary Methods

        private bool isClearing;

        private void ClearArchiveNews(bool forceClear)
        {
            // This first check runs without the lock to stay cheap. It is repeated under the lock,
            // so two callers cannot both queue a purge.
            if (isClearing)
            {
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

                    Text3NewsOutputConfiguration configuration = (Text3NewsOutputConfiguration)Configuration;

                    ThreadPool.QueueUserWorkItem(
                           delegate
                           {
                               try
                               {
                                   if (configuration.ConfigurationRules != null && configuration.ConfigurationRules.Length > 0)
                                   {
                                       foreach (var ruleCfg in configuration.ConfigurationRules)
                                       {
                                           // Rules with DeleteOldFiles false are skipped and keep
                                           // their date.
                                           if (ruleCfg.DeleteOldFiles)
                                               ruleCfg.LastClearOperationDate = CleanUpHelper(ruleCfg.NewsFolder, ruleCfg.LastClearOperationDate, forceClear, ruleCfg.StoragePeriod);
                                       }

                                   }
                                   else
                                   {
                                       //Старый вариант, при котором нет правил вывода, выводить в одну папку 
                                       if (configuration.IsClearFile)
                                           configuration.LastClearOperationDate = CleanUpHelper(configuration.NewsFolder, configuration.LastClearOperationDate, forceClear, configuration.StoragePeriod);
                                   }
                               }
                               finally
                               {
                                   // The flag stays set until the purge ends, so items processed
                                   // meanwhile queue no second purge.
                                   isClearing = false;
                               }
                           });
                }
                catch (NotSupportedException ex)
                {
                    // If queueing fails, the worker never reaches its finally block, so the flag
                    // is cleared here; otherwise no purge could start again.
                    isClearing = false;
                    Logger.WriteToLog(ex);
                }
            }
        }

        private DateTime CleanUpHelper(string path, DateTime lastOperationTime, bool forceClear, int storagePeriod)
        {
            // Runs at most once per calendar day unless forced: a folder last purged earlier today
            // is skipped.
            if ((lastOperationTime.Date < DateTime.Now.Date) || forceClear)
            {
                try
                {
                    // Example: with storagePeriod 5, a run at noon on day 10 passes a cutoff of
                    // noon on day 5.
                    DirectoryHelper.ClearNewsFolders(path, DateTime.Now.AddDays(-1 * storagePeriod));
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so one folder's failure does not stop
                    // the remaining rules.
                    Logger.WriteToLog(ex, String.Format("Ошибка при очистке плагина {0}", PluginName));
                }
            }

            // Now is returned whether the purge ran, was skipped or failed, so a failed purge is
            // retried only on a later day or when forced.
            return DateTime.Now;
        }

        private string GetInfoMessage()
        {
            var config = Configuration as Text3NewsOutputConfiguration;
            // This default text stays for a missing configuration, a null rule array or zero
            // rules.
            string message = Resources.PluginNotConfigured;
            if ((config != null) && (config.ConfigurationRules != null))
            {
                int rulesCount = config.ConfigurationRules.Length;
                if (rulesCount > 0)
                {
                    // PluralForm picks one of the three word forms according to rulesCount.
                    message = string.Format("Настроено {0} {1} пересылки", rulesCount, WordForm.PluralForm(rulesCount, "правило", "правила", "правил"));
                }
            }
            return message;
        }

        public ILog Logger
        {
            get;
            set;
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                // Forwards to the resource class's culture, which selects the language of strings
                // such as PluginNotConfigured.
                return Resources.Culture;
            }
            set
            {
                Resources.Culture = value;
            }
        }


        #endregion
    }
}
