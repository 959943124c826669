using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    /// <summary>
    /// Читает документ новости (элемент mbn: h — заголовок, sl — слаглайн, pd — время публикации,
    /// b — текст в HTML) и выдаёт его в нужном виде.
    /// </summary>
    public class NewsFormatHelper
    {
        private const int TEXT3_PAGE_WIDTH = 72;

        private readonly XmlElement news;

        public NewsFormatHelper(byte[] newsContent)
        {
            var document = new XmlDocument { XmlResolver = null };
            using (var stream = new MemoryStream(newsContent))
            {
                document.Load(stream);
            }

            news = document.DocumentElement;
        }

        public string Header
        {
            get { return GetValue("h"); }
        }

        public string Slugline
        {
            get { return GetValue("sl"); }
        }

        public string Date
        {
            get { return GetLocalDateTime().ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Время публикации в местном времени; время без пояса считается UTC.
        /// </summary>
        public DateTime GetLocalDateTime()
        {
            return DateTimeOffset.Parse(GetValue("pd"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).LocalDateTime;
        }

        public string GetHtml()
        {
            return string.Format(
                "<html><body><h1>{0}</h1><p><i>{1}</i></p>{2}</body></html>",
                HttpUtility.HtmlEncode(Header),
                HttpUtility.HtmlEncode(Slugline),
                GetValue("b"));
        }

        /// <summary>
        /// Текст в 72 колонки: строки длиннее переносятся по словам.
        /// </summary>
        public string GetText3()
        {
            var text = new HtmlToTextConvertor().HtmlToASOIText(GetHtml());
            var columns = new SourceTables(string.Empty, TEXT3_PAGE_WIDTH);
            return string.Join("\r", text.Split('\r')
                .SelectMany(line => line.Length < TEXT3_PAGE_WIDTH ? new List<string> { line } : columns.FormatColumn(line, TEXT3_PAGE_WIDTH)));
        }

        private string GetValue(string name)
        {
            var node = news[name];
            return node == null ? string.Empty : node.InnerText;
        }
    }
}
