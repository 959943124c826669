/*
 * Delivers news items as email, following a list of forwarding rules. SyncConfiguration registers
 * the feed ids the rules need with the data source. ProcessItem renders each item once, as HTML or
 * text, and hands it to SendEmailToFeed for every rule. That method filters by age and by feed,
 * fills in the subject template, and calls SendMail. SendMail goes through a single SmtpClient
 * that is built lazily. The constructor records the start time that age checks measure against,
 * and it hooks assembly resolution so that DLLs embedded in the plugin can be loaded.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput.Properties;
using WordForm = Garrino.DALVOBEX.Aggregator.Public.Helpers.WordForm;
using ModuleCode = Garrino.DALVOBEX.Aggregator.Public.ModuleCode;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput
{
    /// <summary>
    /// 	Модуль работы по доставке новостей в формате Email.
    /// </summary>
    public class EmailNewsOutput : IOutputFormat, IPlugin, IConfigurable
    {
        #region Публичные функции и свойства

        /// <summary>
        /// 	Конструктор.
        /// </summary>
        public EmailNewsOutput()
        {
            // SendEmailToFeed measures each rule's storage window back from this moment, so a
            // restart moves the window forward.
            timeStart = DateTime.Now;

            LoadReferenceAssemblies();
        }

        /// <summary>
        /// 	Возвращает экземпляр конфигурации выводимых новостей и символов.
        /// </summary>
        /// <returns> Экземпляр конфигурации выводимых новостей и символов. </returns>
        public Configuration GetDefaultConfiguration()
        {
            return new EmailNewsOutputConfiguration();
        }

        /// <summary>
        /// 	Возвращает графический интерфейс управления конфигурацией модуля
        /// </summary>
        /// <returns> Графический интерфейс управления конфигурацией. </returns>
        public ConfigurationControlBase GetConfigurationControl()
        {
            // The "all news" entry always comes first, so the list still has one entry when the
            // service call below fails.
            var feeds = new List<NewsFeed> { NewsFeed.AllNewsFeed };

            try
            {
                // A BaseAggregatorException from the service is swallowed, and the control then
                // offers only the "all news" entry.
                feeds.AddRange(BriraraWebServiceClient.GetAllSelections());
            }
            catch (BaseAggregatorException)
            {
            }

            ((EmailNewsOutputConfiguration)Configuration).Feeds = feeds.ToArray();

            // Configuration must be an EmailNewsOutputConfiguration; the cast on the line above
            // throws otherwise.
            return new RulesListContol(Configuration as EmailNewsOutputConfiguration);
        }

        /// <summary>
        /// 	Инициирует процедуру пересчета конфигурации.
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// 	Формат вывода идентифицируется своим уникальным ключом.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("0627EEE6-58EF-486D-86AA-AED0ABD83559");

        private static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        /// <summary>
        /// 	Вызывается при каждой синхронизации конфигурации с сервисом новостей.
        /// </summary>
        public void SyncConfiguration()
        {
            // When either the configuration or DataSource is missing, nothing is done, and
            // parameters registered earlier are not cleared.
            var config = Configuration as EmailNewsOutputConfiguration;
            if (config != null && DataSource != null)
            {
                // Registrations are cleared first so that feeds dropped from the rules stop being
                // requested.
                DataSource.ClearParameters(UniqueKey);
                foreach (var rule in config.ConfigurationRules)
                {
                    if (rule != null && rule.SelectedFeed != null)
                    {
                        //если выбранная лента - не все ленты и её тип - лента
                        if (rule.SelectedFeed != null && rule.SelectedFeed.FeedType == FeedTypes.Feed)
                        {
                            // Only rules whose feed type is Feed register an id, so other feed
                            // types add no parameter.
                            DataSource.RegisterProductParameter(Constants.SELECTION_ID_PARAM_NAME, rule.SelectedFeed.Id, UniqueKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 	Название модуля.
        /// </summary>
        public string PluginName
        {
            get { return "E-mail"; }
        }

        /// <summary>
        /// 	Настройки адреса прокси-сервера.
        /// </summary>
        public IWebProxy ProxySettings { get; set; }

        /// <summary>
        /// 	Журнал модуля.
        /// </summary>
        public ILog Logger { get; set; }

        public CultureInfo CurrentCulture
        {
            // This gets and sets the culture of the static Resources class, which drives strings
            // such as PluginNotConfigured.
            get { return Resources.Culture; }
            set { Resources.Culture = value; }
        }

        /// <summary>
        /// 	Настройки Smtp-сервера, отвечающие за отправку сообщений.
        /// </summary>
        public SmtpSettings SmtpSettings { get; set; }

        /// <summary>
        /// 	Вызывается при остановке агрегатора.
        /// </summary>
        public void Cleanup()
        {
        }

        #endregion

        #region Implementation of IOutputFormat

        /// <summary>
        /// 	Клиент для работы с новостями.
        /// </summary>
        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        #endregion

        #region Обработка выводимых новостей

        /// <summary>
        /// 	Обработка выводимых новостей
        /// </summary>
        /// <param name="item"> Выводимая новость. </param>
        public void ProcessItem(NewsProductInfo item)
        {
            // FullContent is passed only when it is a byte array; otherwise the helper receives
            // null.
            var news = new NewsFormatHelper(item.FullContent as byte[]);
            var configuration = (EmailNewsOutputConfiguration)Configuration;

            var newsTime = news.GetLocalDateTime();

            //convert news body to approriate output format
            string newsBody = string.Empty;
            // Any other format leaves the body as an empty string.
            switch (configuration.NewsFormatType)
            {
                case NewsOutputFormatTypes.Html:
                    newsBody = news.GetHtml();
                    break;
                case NewsOutputFormatTypes.Text:
                    newsBody = news.GetText3();
                    break;
            }

            // The body is rendered even when there are no rules to send it to.
            if (configuration.ConfigurationRules == null || configuration.ConfigurationRules.Length == 0)
                return;

            var newsInfo = new NewsInfo { Date = news.Date, Slugline = news.Slugline, Headline = news.Header, Body = newsBody };
            foreach (var rule in configuration.ConfigurationRules)
            {
                SendEmailToFeed(item, newsInfo, rule, newsTime);
            }
        }

        /// <summary>
        /// Only SmtpException is wrapped into NewsOutputException with the news id; other
        /// exceptions pass through unchanged. Disposing the message releases it once the send ends.
        /// </summary>
        private void SendMail(string toAddress, string subject, string body, string newsId)
        {
            // The rule form offers commas or semicolons between addresses; MailMessage reads commas.
            using (var message = new MailMessage(SmtpSettings.From, toAddress.Replace(';', ','), subject, body))
            {
                SetMainMessageSettings(message);

                try
                {
                    // This line is logged before the send, so a failed send leaves both this entry
                    // and the failure entry below.
                    Logger.LogDebug(string.Format("Сообщение {0} отправлено на адрес {1}. Тема {2}", newsId, toAddress, subject));

                    SmtpClient.Send(message);
                }
                catch (SmtpException ex)
                {
                    Logger.LogDebug(string.Format("Не удалось отправить сообщение. {0}", ex.Message));

                    throw new NewsOutputException(newsId, ex.Message, ModuleCode.AggregatorServiceOutputExceptions);
                }

            }


        }

        private void SetMainMessageSettings(MailMessage message)
        {
            // HTML uses UTF-8. Text uses code page 20866 for both subject and body. Any other
            // format keeps the MailMessage defaults.
            switch ((Configuration as EmailNewsOutputConfiguration).NewsFormatType)
            {
                case NewsOutputFormatTypes.Html:
                    {
                        message.SubjectEncoding = Encoding.UTF8;
                        message.BodyEncoding = Encoding.UTF8;
                        message.IsBodyHtml = true;

                        break;
                    }

                case NewsOutputFormatTypes.Text:
                    {
                        Encoding newsContentEncoding = Encoding.GetEncoding(20866);
                        message.SubjectEncoding = newsContentEncoding;
                        message.BodyEncoding = newsContentEncoding;
                        message.IsBodyHtml = false;

                        break;
                    }
            }
        }

        /// <summary>
        /// Holds the parts of a rendered news item that every rule reuses.
        /// </summary>
        private class NewsInfo
        {
            public string Date { get; set; }
            public string Slugline { get; set; }
            public string Headline { get; set; }
            public string Body { get; set; }
        }

        private void SendEmailToFeed(NewsProductInfo newsItem, NewsInfo newsInfo, EmailConfigurationRule configurationRule, DateTime newsTime)
        {
            // A rule with no feed, which SyncConfiguration skips too, sends nothing.
            if (configurationRule.SelectedFeed == null)
                return;

            // The break below limits each rule to one email per item, even when the item belongs
            // to several matching feeds.
            foreach (var currentFeed in newsItem.Feeds)
            {
                //извлекаем время хранения из конфигурации 
                var storageTime = new TimeSpan(0, 0, Convert.ToInt32(configurationRule.StorageTime), 0);

                //сравниваем время новости с заданным валидным диапазоном
                if (newsTime >= timeStart - storageTime)
                {
                    // A rule whose feed Id is "0" matches any feed of the item.
                    if (configurationRule.SelectedFeed.Id == currentFeed.Id || configurationRule.SelectedFeed.Id == "0")
                    {
                        // Both placeholders are replaced literally, and any other brace text in
                        // the template is left as it is.
                        var subject = configurationRule.SubjectTemplate.Replace(HEADER_TEMPLATE_PART, newsInfo.Headline);
                        subject = subject.Replace(SLUGLINE_TEMPLATE_PART, newsInfo.Slugline);

                        SendMail(configurationRule.MessageTo, subject, newsInfo.Body, newsItem.Id);

                        break;
                    }
                }
            }
        }

        #endregion

        #region Служебные функции и свойства


        /// <summary>
        /// The field is volatile so the double-checked locking in SmtpClient sees a fully built
        /// client.
        /// </summary>
        private volatile SmtpClient smtpClient;

        #endregion

        #region Служебные функции и свойства

        private void LoadReferenceAssemblies()
        {
            // Every new instance adds another handler to the current AppDomain. Each handler looks
            // for the requested DLL among this assembly's embedded resources.
            AppDomain.CurrentDomain.AssemblyResolve += ((sender, args) =>
            {
				var thisAssembly = Assembly.GetExecutingAssembly();
            	var thisAssemblyName = thisAssembly.FullName.Split(',')[0];
				// For a request "Foo, Version=..." the handler looks for "<this assembly's short
				// name>.Resources.Foo.dll".
				var resourceName = string.Format("{0}.Resources.{1}.dll", thisAssemblyName, args.Name.Split(',')[0]);
                var stream = thisAssembly.GetManifestResourceStream(resourceName);

                try
                {
                    if (stream == null)
                    {
                        // Returning null lets other resolvers try, or lets the load fail as usual.
                        return null;
                    }

                    var data = new byte[stream.Length];
                    stream.Read(data, 0, (int)stream.Length);

                    return Assembly.Load(data);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// 	SMTP-клиент для отправки сообщений.
        /// </summary>
        private SmtpClient SmtpClient
        {
            get
            {
                if (smtpClient == null)
                {
                    // A second check inside the lock stops two threads from each creating a
                    // client.
                    lock (smtpClientLocker)
                    {
                        if (smtpClient == null)
                        {
                            // Host, port and credentials are read from SmtpSettings only once.
                            // Later changes to SmtpSettings do not reach the client already built.
                            smtpClient = new SmtpClient(SmtpSettings.Host, SmtpSettings.Port)
                            {
                                UseDefaultCredentials = string.IsNullOrEmpty(SmtpSettings.Login) && string.IsNullOrEmpty(SmtpSettings.Password),
                                Credentials = new NetworkCredential(SmtpSettings.Login, SmtpSettings.Password),
                                EnableSsl = SmtpSettings.EnableSsl,
                                DeliveryMethod = SmtpDeliveryMethod.Network
                            };
                        }
                    }
                }

                return smtpClient;
            }
        }

        private const string HEADER_TEMPLATE_PART = "{ЗАГОЛОВОК}";
        private const string SLUGLINE_TEMPLATE_PART = "{СЛАГЛАЙН}";

        /// <summary>
        /// Builds the status text for ConfigurationUIString. With no configuration or no rules, it
        /// returns the "not configured" resource string. Otherwise it states the rule count, with
        /// the noun form chosen by WordForm.PluralForm.
        /// </summary>
        private string GetInfoMessage()
        {
            var config = Configuration as EmailNewsOutputConfiguration;

            var configMessage = Resources.PluginNotConfigured;
            if (config != null && config.ConfigurationRules != null)
            {
                int rulesCount = config.ConfigurationRules.Length;
                if (rulesCount > 0)
                {
                    configMessage = string.Format(
                        "Настроено {0} {1} пересылки",
                        rulesCount,
                        WordForm.PluralForm(rulesCount, "правило", "правила", "правил"));
                }
            }

            return configMessage;
        }

        private readonly object smtpClientLocker = new object();
        /// <summary>
        /// This is set once in the constructor and never changed.
        /// </summary>
        private readonly DateTime timeStart;

        #endregion

        #region Implementation of IOutputFormat

        /// <summary>
        /// 	Ключ модуля источника данных, с которым работает формат вывода.
        /// </summary>
        public Guid DataSourceKey
        {
            get
            {
                // Ties this output to the web-service news data source plugin.
                return WebServiceNewsDSPluginKey;
            }
        }

        /// <summary>
        /// 	Источник данных для модуля вывода.
        /// </summary>
        public IDataSource DataSource { get; set; }

        /// <summary>
        /// 	Уникальный ключ модуля
        /// </summary>
        public Guid UniqueKey
        {
            get
            {
                return OutputFormatKey;
            }
        }

        public Configuration Configuration { get; set; }

        #endregion



        #region IConfigurable Members

        /// <summary>
        /// 	Строка, описывающая состояние настройки модуля
        /// </summary>
        public string ConfigurationUIString
        {
            get
            {
                return GetInfoMessage();
            }
        }

        #endregion

    }
}
