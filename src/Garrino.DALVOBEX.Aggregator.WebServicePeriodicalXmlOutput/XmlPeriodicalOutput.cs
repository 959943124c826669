/*
 * Output plugin that handles each new item by downloading the issue once for every enabled XML
 * subformat and writing it as a zip. ProcessItem reads the configuration and calls SaveIssue three
 * times. Each call skips a disabled format, and otherwise fetches through BriraraWebServiceClient,
 * decodes the base64 content and writes the bytes. Configuration, the client and the other
 * settable properties are assigned from outside, and ProcessItem needs both the configuration and
 * the client to be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalXmlOutput
{
    /// <summary>
    /// Сохраняет каждый новый выпуск в каждом включённом формате (NewsML, NewsML-G2, NITF) в папку
    /// этого формата.
    /// </summary>
    public class XmlPeriodicalOutput : IOutputFormat
    {
        /// <summary>
        /// XmlPeriodicalOutputConfiguration.ConfigurationKey returns this same key, so the
        /// configuration and the plugin carry one identity.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("5D3E7B92-0A41-4C6F-8E2D-6B1F9A4C3E58");

        private static readonly Guid WebServicePeriodicalDSPluginKey = new Guid("78DA2D18-1C15-44F1-B347-550CFE9D42B6");

        /// <summary>
        /// Fixed, not configurable: this output only pairs with the data source plugin that has
        /// this key.
        /// </summary>
        public Guid DataSourceKey
        {
            get { return WebServicePeriodicalDSPluginKey; }
        }

        public IDataSource DataSource { get; set; }

        public SmtpSettings SmtpSettings { get; set; }

        public Guid UniqueKey
        {
            get { return OutputFormatKey; }
        }

        public string PluginName
        {
            get { return "XML"; }
        }

        public string ConfigurationUIString
        {
            get
            {
                // Using as gives null for a missing configuration or one of another type, which
                // the checks below treat as nothing enabled. Example: NewsML and NITF enabled
                // gives "NewsML, NITF", and none enabled gives the not-configured text.
                var configuration = Configuration as XmlPeriodicalOutputConfiguration;
                var formats = new List<string>();
                if (configuration != null && configuration.IsUseNewsmlFormat)
                {
                    formats.Add("NewsML");
                }

                if (configuration != null && configuration.IsUseNewsmlG2Format)
                {
                    formats.Add("NewsML-G2");
                }

                if (configuration != null && configuration.IsUseNitfFormat)
                {
                    formats.Add("NITF");
                }

                return formats.Count > 0 ? string.Join(", ", formats) : "Плагин не настроен";
            }
        }

        public Configuration Configuration { get; set; }

        public CultureInfo CurrentCulture { get; set; }

        public IWebProxy ProxySettings { get; set; }

        public ILog Logger { get; set; }

        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        public Configuration GetDefaultConfiguration()
        {
            return new XmlPeriodicalOutputConfiguration();
        }

        public ConfigurationControlBase GetConfigurationControl()
        {
            return new PeriodicalOutputConfigurationControl(Configuration as XmlPeriodicalOutputConfiguration);
        }

        public void SyncConfiguration()
        {
        }

        public void ProcessItem(NewsProductInfo item)
        {
            // Direct cast: a configuration of another type throws InvalidCastException here, and a
            // null configuration throws NullReferenceException on the next line.
            var configuration = (XmlPeriodicalOutputConfiguration)Configuration;
            // The subformat names sent to the server ("Newsml", "NewsmlG2", "Nitf") differ from
            // the display names in ConfigurationUIString. Each enabled format costs one request,
            // and an exception in one call skips the formats after it.
            SaveIssue(item.Id, configuration.IsUseNewsmlFormat, configuration.NewsmlFolder, "Newsml");
            SaveIssue(item.Id, configuration.IsUseNewsmlG2Format, configuration.NewsmlG2Folder, "NewsmlG2");
            SaveIssue(item.Id, configuration.IsUseNitfFormat, configuration.NitfFolder, "Nitf");
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Запрашивает выпуск в формате Xml с одним подформатом и сохраняет
        /// его архив как «выпуск.zip». Формат, которого на сервере нет, клиент записывает в журнал
        /// и возвращает null: тогда ничего не сохраняется.
        /// </summary>
        private void SaveIssue(string issueId, bool isUsed, string folder, string subformat)
        {
            if (!isUsed)
            {
                return;
            }

            // Asks for the "Xml" format narrowed to just this one subformat.
            string response = BriraraWebServiceClient.PeriodicGetIssue(issueId, "Xml", new List<string> { subformat });
            if (string.IsNullOrEmpty(response))
            {
                return;
            }

            // CreateDirectory does nothing if the folder exists, and an earlier zip with the same
            // issue id is overwritten.
            Directory.CreateDirectory(folder);
            // The content value is base64, so a malformed value throws FormatException before any
            // file is written.
            File.WriteAllBytes(Path.Combine(folder, issueId + ".zip"), Convert.FromBase64String(XmlHelper.GetValue(response, "content")));
        }
    }
}
