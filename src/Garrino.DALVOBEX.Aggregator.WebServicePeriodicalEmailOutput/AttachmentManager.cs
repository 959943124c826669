/*
 * Builds an email attachment for one periodical issue. The constructor picks a format object for
 * the requested output format and gives it the web service client. GetAttachment then asks that
 * object for the issue and decodes its Base64 content. It either wraps the bytes directly or first
 * packs them into a single-entry zip, and GetFileName names both the attachment and the zip entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using Ionic.Zip;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
    public class AttachmentManager
    {
        private IFormatIssue FormatIssue;
        private string IssueId;
        private bool EnableZip;
        private PeriodicalOutputFormat OutputFormat;

        public AttachmentManager(Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient briraraWebServiceClient, string issueId, PeriodicalOutputFormat outputFormat, bool enableZip)
        {
            IssueId = issueId;
            OutputFormat = outputFormat;
            EnableZip = enableZip;
            // Txt and Text3 share TxtFormat and differ only by the flag; the three XML-style
            // formats share XmlFormat, each passing its own enum name as the only list entry.
            switch (outputFormat)
            {            
                case PeriodicalOutputFormat.Txt:
                    FormatIssue = new TxtFormat(issueId, false);
                    break;
                case PeriodicalOutputFormat.Text3:
                    FormatIssue = new TxtFormat(issueId, true);
                    break;
                case PeriodicalOutputFormat.Doc:
                    FormatIssue = new DocFormat(issueId);
                    break;
                case PeriodicalOutputFormat.Pdf:
                    FormatIssue = new PdfFormat(issueId);
                    break;
                case PeriodicalOutputFormat.Nitf:
                    FormatIssue = new XmlFormat(issueId, new List<string>() { PeriodicalOutputFormat.Nitf.ToString() });
                    break;
                case PeriodicalOutputFormat.NewsmlG2:
                    FormatIssue = new XmlFormat(issueId, new List<string>() { PeriodicalOutputFormat.NewsmlG2.ToString() });
                    break;
                case PeriodicalOutputFormat.Newsml:
                    FormatIssue = new XmlFormat(issueId, new List<string>() { PeriodicalOutputFormat.Newsml.ToString() });
                    break;
            }
            // The interface exposes the client only through a setter, so each format object
            // receives it here, before GetAttachment can call GetIssue.
            FormatIssue.BriraraWebServiceClient = briraraWebServiceClient;
        }

        public System.Net.Mail.Attachment GetAttachment()
        {
            Issue issue = FormatIssue.GetIssue();
            // Null or empty content yields a null attachment rather than an empty file, so callers
            // must handle null.
            if (string.IsNullOrEmpty(issue.Content))
                return null;
            // Zipping is skipped for Nitf, NewsmlG2 and Newsml even when enabled.
            if (EnableZip && (OutputFormat != PeriodicalOutputFormat.Nitf && OutputFormat != PeriodicalOutputFormat.NewsmlG2 && OutputFormat != PeriodicalOutputFormat.Newsml))
            {
                MemoryStream ms = ToZip(issue, OutputFormat);
                // Passing NewsmlG2 only gives the name a .zip extension; the entry inside keeps
                // the real format's extension.
                return new Attachment(ms, GetFileName(issue, PeriodicalOutputFormat.NewsmlG2));
            }
            else
            {
                // For the three XML-style formats, GetFileName still ends this unzipped name with
                // .zip.
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(issue.Content));
                return new Attachment(ms, GetFileName(issue, OutputFormat));
            }
        }

        private MemoryStream ToZip(Issue issue, PeriodicalOutputFormat outputFormat)
        {
            // Entry names are encoded with code page 866, a Cyrillic code page, which can hold the
            // Russian text GetFileName may produce.
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.GetEncoding(866)))
            {
                // The using block disposes only the zip; this stream is handed on to the returned
                // Attachment.
                MemoryStream memoryStream = new MemoryStream();
                zip.AddEntry(GetFileName(issue, outputFormat), Convert.FromBase64String(issue.Content));
                zip.Save(memoryStream);
                // Save leaves the position at the end, so without rewinding the Attachment would
                // read nothing.
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        /// <summary>
        /// Parts are appended in order: name, express suffix, " №year ", "(global) ", " from date",
        /// extension. For example, Weekly, YearNumber 5, GlobalNumber 120, no date and Pdf give
        /// "Weekly №5 (120) .pdf".
        /// </summary>
        private static string GetFileName(Issue issue, PeriodicalOutputFormat format)
        {
            StringBuilder sb = new StringBuilder();
            string expValue = " Express";
            string fromValue = "from";
            string dateFormat = "MM_dd_yyyy";
            // Unlisted languages keep the English defaults; GE empties the "from" word, leaving
            // two spaces before the date.
            switch (issue.ProductLang)
            {
                case "RU":
                    expValue = " Экспресс-выпуск";
                    fromValue = "от";
                    dateFormat = "dd_MM_yyyy";
                    break;
                case "GE":
                    expValue = " Express Ausgabe";
                    fromValue = "";
                    dateFormat = "dd_MM_yyyy";
                    break;
            }
            sb.Append(issue.ProductName);
            if (issue.IsExpress)
                sb.Append(expValue);
            if (!String.IsNullOrEmpty(issue.YearNumber))
                sb.Append(String.Format(" №{0} ", issue.YearNumber));
            if (!String.IsNullOrEmpty(issue.GlobalNumber))
                sb.Append(String.Format("({0}) ", issue.GlobalNumber));
            if (!String.IsNullOrEmpty(issue.PubDate))
                sb.Append(String.Format(" {0} {1}", fromValue, DateTime.Parse(issue.PubDate).Date.ToString(dateFormat)));

            // Text3 maps to .txt; other formats use their lowercased enum name, such as Doc to
            // .doc.
            if (format == PeriodicalOutputFormat.Nitf || format == PeriodicalOutputFormat.NewsmlG2 || format == PeriodicalOutputFormat.Newsml)
                sb.Append(".zip");
            else if (format == PeriodicalOutputFormat.Text3)
                sb.Append(".txt");
            else
                sb.Append(String.Format(".{0}", format.ToString().ToLower()));

            return sb.ToString();
        }
    }
}
