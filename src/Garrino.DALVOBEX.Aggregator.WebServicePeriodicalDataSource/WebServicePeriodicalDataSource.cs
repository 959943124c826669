/*
 * Adapts an injected web-service client to the aggregator's IDataSource contract for periodical
 * issues. The host assigns Configuration, Logger, ProxySettings and BriraraWebServiceClient before
 * use. GetProductsIdsList asks the client for issue ids. GetProductById fetches one issue's XML
 * text, and GetHeadline turns its fields into a language-dependent headline. Display strings come
 * from Resource, so their language follows CurrentCulture.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalDataSource.Properties;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalDataSource
{
    public class WebServicePeriodicalDataSource : ImmortalMarshalByRefObject, IDataSource
    {
        #region константы и переменные
        /// <summary>
        /// The same key is returned by WebServicePeriodicalConfiguration.ConfigurationKey, which
        /// ties a saved configuration to this source.
        /// </summary>
        internal static readonly Guid DataSourceKey = new Guid("78DA2D18-1C15-44F1-B347-550CFE9D42B6");

        private WebServicePeriodicalConfiguration configuration = null;

        #endregion

        #region - реализация IDataSource -

        public ILog Logger {get; set;}

        /// <summary>
        /// текущая культура для отображения локализованных строковых ресурсов
        /// </summary>
        public  System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return Resource.Culture;
            }
            set
            {
                // Sets the culture on Resource, so later reads of PluginName and
                // PluginNotConfigured come back in that language.
                Resource.Culture = value;
            }
        }

        public Guid UniqueKey
        {
            get
            {
                return DataSourceKey;
            }
        }

        public Configuration Configuration { get; set; }

        public string ConfigurationUIString
        {
            get
            {
                // Priority is the client's current user name, then the configured UserName, then
                // the localized "not configured" text. For example, with no client and UserName
                // "reader", the result is "reader".
                string configurationUIString = Resource.PluginNotConfigured;
                if(BriraraWebServiceClient != null && !string.IsNullOrEmpty(BriraraWebServiceClient.CurrentUserName))
                {
                    configurationUIString = BriraraWebServiceClient.CurrentUserName;
                }
                else if(Configuration is WebServicePeriodicalConfiguration)
                {
                    WebServicePeriodicalConfiguration conf = (WebServicePeriodicalConfiguration)Configuration;
                    if(!string.IsNullOrEmpty(conf.UserName))
                        configurationUIString = conf.UserName;
                }
                return configurationUIString; 
            }
        }

        /// <summary>
        /// возвращает конфигурацию источника по умолчанию, если необходимо
        /// </summary>
        /// <returns>конфигурация по умолчанию</returns>
        public Configuration GetDefaultConfiguration()
        {
            return new WebServicePeriodicalConfiguration();
        }

        /// <summary>
        /// возвращает UI для ввода параметров конфигурации пользователем
        /// </summary>
        /// <returns>UI для ввода параметров конфигурации пользователем</returns>
        public ConfigurationControlBase GetConfigurationControl()
        {
            // If Configuration is missing or of another type, the control receives null for the
            // configuration.
            return new DataSourceConfigurationControl(Configuration as WebServicePeriodicalConfiguration, BriraraWebServiceClient);
        }

        /// <summary>
        /// событие, извещающее об изменении конфигурации плагина
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// метод, синхронизирующий конфигурацию с основной конфигурацией агрегатора
        /// </summary>
        public void SyncConfiguration()
        { }

        public string PluginName
        {
            get { return Resource.PluginName; }
        }

        public System.Net.IWebProxy ProxySettings { get; set; }

        /// <summary>
        /// метод возвращает список доступных ID продуктов
        /// </summary>
        /// <returns>список ID всех доступных продуктов</returns>
        public string[] GetProductsIdsList(ref string updateMark)
        {
            // Falls back to default settings when no configuration of this type has been assigned.
            configuration = Configuration as WebServicePeriodicalConfiguration ?? new WebServicePeriodicalConfiguration();
            // The update mark goes to the client by reference, so any value the client writes back
            // reaches the caller. Calling this before BriraraWebServiceClient is assigned throws
            // NullReferenceException.
            List<string> list = BriraraWebServiceClient.PeriodicGetIssueList(ref updateMark);
            return list.ToArray();
        }

        /// <summary>
        /// метод возвращает информацию о выпуске по его Id
        /// </summary>
        /// <param name="issueId">Id выпуска</param>
        /// <returns>информация о выпуске с заголовком</returns>
        public NewsProductInfo GetProductById(string issueId)
        {
            string issueInf = BriraraWebServiceClient.PeriodicGetIssue(issueId, null, null);
            NewsProductInfo issue = new NewsProductInfo();
            issue.Id = issueId;
            // The publication time is the local time of this call; the pubdate field from the
            // issue XML is only used in the headline.
            issue.PublicationTime = DateTime.Now;
            issue.Headline = GetHeadline(issueInf);
            return issue;
        }

        /// <summary>
        /// Регистрирует в плагине имя и значение параметра, 
        /// который будет заменен в маске именований фалов для новостей.
        /// Ключ для этого параметра обязательно должен быть айдишником дочернего плагина
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <param name="value">значение</param>
        public void RegisterProductParameter(string name, string value, Guid childPluginId)
        { }

        /// <summary>
        /// Очищает все список параметров для данного дочернего плагина
        /// </summary>
        public void ClearParameters(Guid childPluginId)
        { }

        /// <summary>
        /// Reads the issue fields from the XML text with XmlHelper and builds a one-line headline:
        /// product name, optional express suffix, year number, global number in parentheses, and
        /// the date.
        /// </summary>
        private string GetHeadline(string issueInf)
        {
            Issue expandedInfo = new Issue();
            if (issueInf != null)
            {
                expandedInfo.ProductName = XmlHelper.GetValue(issueInf, "productname");
                expandedInfo.Content = XmlHelper.GetValue(issueInf, "content");
                expandedInfo.ProductLang = XmlHelper.GetValue(issueInf, "productlang");
                expandedInfo.GlobalNumber = XmlHelper.GetValue(issueInf, "globalnumber");
                expandedInfo.YearNumber = XmlHelper.GetValue(issueInf, "yearnumber");
                expandedInfo.PubDate = XmlHelper.GetValue(issueInf, "pubdate");
                // bool.Parse throws unless the "express" value reads as true or false, so a
                // malformed or missing flag makes GetProductById fail.
                expandedInfo.IsExpress = bool.Parse(XmlHelper.GetValue(issueInf, "express"));
            }
            StringBuilder sb = new StringBuilder();
            // English wording is the default and is used for any language code other than RU or
            // GE.
            string express = " Express";
            string from = "from";

            switch (expandedInfo.ProductLang)
            {
                case "RU":
                    express = " Экспресс-выпуск";
                    from = "от";
                    break;
                case "GE":
                    // German omits the "from" word, so the date then follows two spaces.
                    from = String.Empty;
                    express = " Express Ausgabe";
                    break;
            }

            sb.Append(expandedInfo.ProductName);
            if (expandedInfo.IsExpress)
            {
                sb.Append(express);
            }
            if (!String.IsNullOrEmpty(expandedInfo.YearNumber))
            {
                // Example for English with IsExpress true, YearNumber "12" and GlobalNumber "345":
                // "Weekly Express №12(345)", then " from " and the date.
                sb.Append(string.Format(" №{0}", expandedInfo.YearNumber));
            }
            if (!String.IsNullOrEmpty(expandedInfo.GlobalNumber))
            {
                sb.Append(string.Format("({0})", expandedInfo.GlobalNumber));
            }
            DateTime pubDate;
            // The TryParse result is ignored. The date part is added whenever the raw text is
            // non-empty, and an unparsable value leaves pubDate at DateTime's default value.
            DateTime.TryParse(expandedInfo.PubDate, out pubDate);
            if (!string.IsNullOrEmpty(expandedInfo.PubDate))
            {
                // The date is always printed as day, month and four-digit year separated by dots,
                // whatever the source format.
                sb.Append(String.Format(" {0} {1}", from, pubDate.ToString("dd.MM.yyyy")));
            }
            return sb.ToString();
        }

        public event EventHandler<NewsLoadedEventArgs> NewsLoaded;

        private void OnNewsLoaded(NewsLoadedEventArgs e)
        {
            // The event is raised only when at least one handler is attached, which avoids
            // invoking a null delegate.
            if (NewsLoaded != null)
                NewsLoaded(this, e);
        }

        #endregion


        /// <summary>
        /// Set by the host. Among the members here, only ConfigurationUIString checks it for null.
        /// </summary>
        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }
    }
}
