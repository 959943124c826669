/*
 * An output plugin that saves the XML content of each incoming news item to files in the folders
 * of matching forwarding rules, and deletes old files in a background pass. ProcessItem first
 * requests a non-forced cleanup pass, then checks each rule's feed against the item's feeds and
 * copies the XML into a file named after the item's "i" element. SyncConfiguration registers the
 * rules' actual feed ids with the data source. ProcessItem, GetConfigurationControl and the
 * cleanup pass cast Configuration directly, so it must be an XmlNewsOutputConfiguration before
 * they run.
 */
using System.Text;
using System.Xml.Schema;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Xml;

	public class XmlNewsOutput : IOutputFormat
    {
        /// <summary>
        /// Guards the queuing of cleanup passes together with isClearing.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Returned as UniqueKey, and used as the key under which SyncConfiguration clears and
        /// registers data source parameters.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("3570A081-FED7-4EE0-B1C0-CC028B40E93C");
        private static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");

        #region ctor

        public XmlNewsOutput()
        {
        }

        #endregion ctor

        #region IPlugin

        public Guid DataSourceKey
        {
            get { return WebServiceNewsDSPluginKey; }
        }

        public IDataSource DataSource { get; set; }

        public Guid UniqueKey
        {
            get { return OutputFormatKey; }
        }

        public string PluginName
        {
            get { return "XML"; }
        }
        public IWebProxy ProxySettings { get; set; }
        public ILog Logger { get; set; }
        /// <summary>
        /// Reads and writes Resources.Culture, so setting it changes the culture used for this
        /// assembly's resource strings, such as PluginNotConfigured.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return Resources.Culture; }
            set { Resources.Culture = value; }
        }

        #endregion

        #region IConfigurable

        public SmtpSettings SmtpSettings { get; set; }
        public Configuration Configuration { get; set; }

        public string ConfigurationUIString
        {
            get
            {
                return GetInfoMessage();
            }
        }

        public Configuration GetDefaultConfiguration()
        {
            return new XmlNewsOutputConfiguration();
        }

        public ConfigurationControlBase GetConfigurationControl()
        {
            // The list always starts with NewsFeed.AllNewsFeed. If the web service call throws
            // BaseAggregatorException, the control offers only that entry.
            var availableFeeds = new List<NewsFeed>{NewsFeed.AllNewsFeed};
            try
            {
                availableFeeds.AddRange(BriraraWebServiceClient.GetAllSelections());
            }
            catch (BaseAggregatorException)
            {
            }
            ((XmlNewsOutputConfiguration)Configuration).Feeds = availableFeeds.ToArray();
            return new RulesListControl(Configuration as XmlNewsOutputConfiguration);
        }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        /// <summary>
        /// Clears every parameter registered under UniqueKey, then registers one selection id for
        /// each rule whose feed has FeedType Actual. Rules with a null feed or another feed type
        /// add nothing. Nothing happens when Configuration is not an XmlNewsOutputConfiguration or
        /// DataSource is null.
        /// </summary>
        public void SyncConfiguration()
        {
            XmlNewsOutputConfiguration conf = (Configuration as XmlNewsOutputConfiguration);
            if (conf != null)
            {
                if (DataSource != null)
                {
                    DataSource.ClearParameters(UniqueKey);
                    foreach (var rule in conf.ConfigurationRules)
                    {
                        if ((rule != null) && (rule.SelectedFeed != null) && (rule.SelectedFeed.FeedType == FeedTypes.Actual))
                        {
                            DataSource.RegisterProductParameter(Constants.SELECTION_ID_PARAM_NAME, rule.SelectedFeed.Id, UniqueKey);
                        }
                    }
                }
            }
        }

        #endregion

        #region IOutputFormat

        /// <summary>
        /// Rules are handled independently, so one item may be written to several folders, once for
        /// each matching rule.
        /// </summary>
        public void ProcessItem(NewsProductInfo item)
        {
            if (item == null) throw new ArgumentNullException("item");

            if (item.FullContent == null)
            {
                throw new Exception("Неверный формат данных");
            }

            ClearArchiveNews(false);

            XmlNewsOutputConfiguration cfg = (XmlNewsOutputConfiguration)Configuration;
            if (cfg.ConfigurationRules != null)
            {
                foreach (var rule in cfg.ConfigurationRules)
                {
                    SendIfInFeeds(item, rule.SelectedFeed, rule.NewsFolder, rule.PutInSeparateFolder);
                }
            }
        }

        private void SendIfInFeeds(NewsProductInfo item, NewsFeed targetFeed, string path, bool putInSeparateFolder)
        {
            // A rule with no feed, which SyncConfiguration skips too, matches no item.
            if (targetFeed == null) return;
            foreach (NewsFeed feed in item.Feeds)
            {
                // A target feed Id of "0" matches any item that lists at least one feed. Otherwise
                // the id must equal one of the item's feed ids. An item with no feeds matches
                // nothing. The break keeps the write to one per rule, even when the item lists the
                // same feed twice.
                if ((targetFeed.Id == feed.Id) || (targetFeed.Id == "0"))
                {
                    ProcessDocument(item, path, putInSeparateFolder);
                    break;
                }
            }
        }

        /// <summary>
        /// Content that is not a byte array throws a plain Exception, which is not wrapped. Only an
        /// IOException is logged and rethrown as a NewsOutputException carrying the item id.
        /// </summary>
        private void ProcessDocument(NewsProductInfo item, string path, bool putInSeparateFolder)
        {
            try
            {
                byte[] source = item.FullContent as byte[];
                if (source == null)
                {
                    throw new Exception("Неверный формат данных");
                }
                // A null id formats as an empty string, so an item without an "i" element is
                // written to a file named ".xml".
                string newsId = GetNewsId(source);

                using (Stream stream = new MemoryStream(source))
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    // CreateDirectory creates every missing level and returns the existing
                    // directory when it is already there. The subfolder comes from
                    // DirectoryHelper.GetDir for the item id and the separate-folder flag.
                    var dir = Directory.CreateDirectory(Path.Combine(path, DirectoryHelper.GetDir(item.Id, putInSeparateFolder)));
                    // GetFullPath resolves ".." segments in the id. For example, dir C:\N\a and id
                    // "..\b" give C:\N\b.xml. That path does not start with "C:\N\a\", so the
                    // check below refuses it.
                    string fileName = Path.GetFullPath(String.Format("{0}\\{1}.xml", dir.FullName, newsId));
                    // baseDir ends in exactly one separator, so a sibling such as C:\N\ab cannot
                    // pass as being inside C:\N\a.
                    string baseDir = dir.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (!fileName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("Недопустимое имя файла новости");
                    }
                    // With a null resolver, no external DTDs or entities are fetched while
                    // reading.
                    using (XmlReader reader = new XmlTextReader(stream) { XmlResolver = null })
                    {
                        // Opening the writer on a file name replaces any existing file with the
                        // same news id.
                        using (XmlTextWriter textWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
                        {
                            textWriter.WriteStartDocument();
                            // The source's own declaration is skipped, as the writer has written
                            // one. This copies the root element node by node, and the writer
                            // re-encodes it as UTF-8 whatever the source encoding is.
                            reader.MoveToContent();
                            textWriter.WriteNode(reader, true);
                            textWriter.WriteEndDocument();
                            textWriter.Close();
                        }
                    }
                }
            }
            catch (IOException ioe)
            {
                Logger.WriteToLog(ioe);
                throw new NewsOutputException(item.Id, ioe.Message, ModuleCode.XMLFilePlugin);
            }
        }

        public void Cleanup()
        {
            ClearArchiveNews(true);
        }

        #endregion

        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

        /// <summary>
        /// Parses the buffer separately from the copy in ProcessDocument, so the content is read
        /// twice. It returns the value of the node just after the first element whose qualified
        /// name is "i": "123" for &lt;i&gt;123&lt;/i&gt;. The result is null when there is no such
        /// element, and an empty string when that next node has no value, for example a child
        /// element.
        /// </summary>
        private string GetNewsId(byte[] newsContentBuffer)
        {
            using (Stream incomingStream = new MemoryStream(newsContentBuffer))
            {
                using (XmlReader reader = new XmlTextReader(incomingStream) { XmlResolver = null })
                {
                    string result = null;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "i")
                        {
                            reader.Read();
                            result = reader.Value;
                            break;
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Set under the lock before a pass is queued and cleared by the worker when it ends, so no
        /// second pass is queued while one is waiting or running.
        /// </summary>
        private bool isClearing;

        /// <summary>
        /// The unlocked check skips the lock while a pass is already queued, and the second check
        /// under the lock stops two callers from both queuing. A call made while a pass is pending
        /// or running is dropped, even a forced one from Cleanup.
        /// </summary>
        private void ClearArchiveNews(bool forceClear)
        {
            if (isClearing) return;
            lock (locker)
            {
                if (isClearing) return;
                try
                {
                    // Captured before queuing, so the worker cleans the configuration that was
                    // current when the pass was requested.
                    var configuration = (XmlNewsOutputConfiguration)Configuration;
                    isClearing = true;
                    // run in separate thread to prevent blocking
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            // When there are rules, only rules with DeleteOldFiles set are
                            // cleaned, and the others keep their dates. The configuration's own
                            // folder is cleaned only when there are no rules and IsClearFile is
                            // set.
                            if (configuration.ConfigurationRules != null && configuration.ConfigurationRules.Length > 0)
                            {
                                foreach (var rule in configuration.ConfigurationRules)
                                {
                                    if (rule.DeleteOldFiles)
                                    {
                                        rule.LastClearOperationDate = CleanUpHelper(rule.NewsFolder, rule.LastClearOperationDate, forceClear, rule.StoragePeriod);
                                    }
                                }
                            }
                            else if (configuration.IsClearFile)
                            {
                                configuration.LastClearOperationDate = CleanUpHelper(configuration.NewsFolder, configuration.LastClearOperationDate, forceClear, configuration.StoragePeriod);
                            }
                        }
                        finally
                        {
                            isClearing = false;
                        }
                    });
                }
                catch (NotSupportedException e)
                {
                    // The worker never started, so the flag is reset here; otherwise no later pass
                    // could be queued.
                    isClearing = false;
                    Logger.WriteToLog(e);
                }
            }
        }

        /// <summary>
        /// Deletes at most once per calendar day unless forced. With storagePeriod 5 at noon on the
        /// 10th, the cutoff passed to ClearNewsFolders is noon on the 5th. Failures are logged, not
        /// thrown, and the current time is returned anyway, so a failed clean is not retried until
        /// the next day.
        /// </summary>
        private DateTime CleanUpHelper(string path, DateTime lastOperationTime, bool forceClear, int storagePeriod)
        {
            if (lastOperationTime.Date < DateTime.Now.Date || forceClear)
            {
                try
                {
                    DirectoryHelper.ClearNewsFolders(path, DateTime.Now.AddDays(-1 * storagePeriod));
                }
                catch (Exception e)
                {
                    Logger.WriteToLog(e, String.Format("Ошибка при очистке плагина {0}", PluginName));
                }
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Returns Resources.PluginNotConfigured when the configuration has another type or has no
        /// rules. Otherwise it formats the rule count with the word form that WordForm.PluralForm
        /// picks for that count.
        /// </summary>
        private string GetInfoMessage()
        {
            XmlNewsOutputConfiguration config = Configuration as XmlNewsOutputConfiguration;
            var infoMessage = Resources.PluginNotConfigured;
            if (config != null)
            {
                var rulesCount = config.ConfigurationRules == null ? 0 : config.ConfigurationRules.Length;
                if (rulesCount > 0)
                {
                    infoMessage = string.Format("Настроено {0} {1} пересылки", rulesCount, WordForm.PluralForm(rulesCount, "правило", "правила", "правил"));
                }
            }
            return infoMessage;
        }

    }
}
