using System;
using System.Drawing;
using System.Globalization;
using System.Management;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Aspose.Words;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput
{
    public class PrinterNewsOutput : IOutputFormat
    {
        #region Attributes
        /// <summary>
        /// Returned as UniqueKey and as the configuration's ConfigurationKey, linking the plugin
        /// with its settings.
        /// </summary>
        internal static readonly Guid OutputFormatKey = new Guid("033B54ED-ACC2-46C8-8053-82EED8F8699D");
        /// <summary>
        /// Reported as DataSourceKey: the data source this output is paired with.
        /// </summary>
        private static readonly Guid WebServiceNewsDSPluginKey = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");
        /// <summary>
        /// Set once in the constructor; until the first recovery after a printer error, news dated
        /// before this moment is not printed.
        /// </summary>
        private readonly DateTime TimeStart;

        /// <summary>
        /// True from a failed printer check until the next successful one, which is when the
        /// recovery time is taken.
        /// </summary>
        private bool isPrintError = false;
        /// <summary>
        /// Starts as default(DateTime), which equals DateTime.MinValue, and MinValue selects the
        /// start-time rule in ProcessItem.
        /// </summary>
        private DateTime TimeSuccesPrint;

        #endregion

        #region Properties

        /// <summary>
        /// ссыдлка на созданный обьект класса ILog
        /// </summary>
        public ILog Logger { get; set; }

        public CultureInfo CurrentCulture
        {
            get { return Resources.Culture; }
            set { Resources.Culture = value; }
        }

        private TimeSpan timeWait
        {
            // Convert.ToInt32 rounds a fractional decimal to the nearest integer with ties to
            // even, so 2.5 gives 2 minutes; the cast throws if Configuration is not a
            // PrinterNewsOutputConfiguration.
            get { return new TimeSpan(0, 0, Convert.ToInt32(((PrinterNewsOutputConfiguration)this.Configuration).NumOfMinutesForWait), 0); }
        }

        private string PrinterName
        {
            get { return ((PrinterNewsOutputConfiguration)this.Configuration).PrinterName; }
        }

        public IWebProxy ProxySettings { get; set; }

        public SmtpSettings SmtpSettings { get; set; }
        #endregion

        public PrinterNewsOutput()
        {
            TimeStart = DateTime.Now;
            // Registered here so dependencies embedded as resources can be found when the runtime
            // fails to locate them on disk.
            LoadReferenceAssemblies();
        }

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
            get { return Resources.PluginName; }
        }

        public Configuration Configuration { get; set; }

        public string ConfigurationUIString
        {
            get
            {
                // The not-configured text remains when there is no configuration, when it is
                // another type, or when its printer name is empty.
                var outputFormat = Resources.PluginNotConfigured;
                if (Configuration != null)
                {
                    var printerConfiguration = Configuration as PrinterNewsOutputConfiguration;
                    if (printerConfiguration != null && !string.IsNullOrEmpty(printerConfiguration.PrinterName))
                    {
                        outputFormat = printerConfiguration.PrinterName;
                    }
                }
                return outputFormat;
            }
        }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        public Configuration GetDefaultConfiguration()
        {
            return new PrinterNewsOutputConfiguration();
        }

        public ConfigurationControlBase GetConfigurationControl()
        {
            // The as-cast hands the control null when Configuration is missing or of another type.
            return new NewsOutputConfigurationControl(Configuration as PrinterNewsOutputConfiguration);
        }

        public void SyncConfiguration()
        {
        }

        public void ProcessItem(NewsProductInfo item)
        {
            // An error job on the printer makes this item fail and clears the recovery time, so
            // the next good check opens a new catch-up window.
            if (!CheckPrinter())
            {
                isPrintError = true;
                TimeSuccesPrint = DateTime.MinValue;
                throw new NewsOutputException(item.Id, string.Format("Принтер {0} в данный момент недоступен", PrinterName),
                                              ModuleCode.NewsOutputBase);
            }
            else
            {
                if (isPrintError)
                {
                    // First good check after an error: this moment becomes the recovery time used
                    // below.
                    TimeSuccesPrint = DateTime.Now;
                    isPrintError = false;
                }
            }
            // FullContent is expected as a byte array; the as-cast passes null for any other type.
            var news = new NewsFormatHelper(item.FullContent as byte[]);

            DateTime NewsTimePrint = news.GetLocalDateTime();

            if (TimeSuccesPrint!=DateTime.MinValue)
            {
                // Example: recovery at 12:00 with 30 minutes configured skips news dated 11:29 and
                // prints news dated 11:30 or later.
                if (NewsTimePrint < TimeSuccesPrint - timeWait)
                {
                    return;
                }
            }
            else
            {
                // No recovery seen yet, so only news dated at or after plugin construction is
                // printed.
                if (NewsTimePrint < TimeStart)
                {
                    return;
                }
            }
            PrintNews(news);

        }

        public void Cleanup()
        {
           
        }

        public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }
        #region private methods

        /// <summary>
        /// Метод печатает новость на принтере
        /// </summary>
        /// <param name="news">Новость</param>
        private void PrintNews(NewsFormatHelper news)
        {

            var builder = new DocumentBuilder();

            var doc = new Document();
            var footer = new HeaderFooter(doc, HeaderFooterType.FooterPrimary);
            var paragraph = new Paragraph(doc);
            builder.Document = doc;
            doc.FirstSection.HeadersFooters.Add(footer);

            paragraph.ParagraphFormat.Alignment = ParagraphAlignment.Left;
            paragraph.ParagraphFormat.Style.Font.Color = Color.DarkGray;
            paragraph.ParagraphFormat.Style.Font.Size = 10;
            footer.Paragraphs.Add(paragraph);

            // The year comes from the clock at print time.
            paragraph.Runs.Add(new Run(doc, string.Format("Copyright © 1989 - {0} Northwind News", DateTime.Now.Year)));

            // Inserted at the builder's cursor in the document body, after the footer has been
            // attached to the first section.
            builder.InsertHtml(news.GetHtml());

            builder.Document.Print(PrinterName);
        }

        private bool CheckPrinter()
        {
            // Without a configuration, the default printer of a fresh configuration is checked.
            var conf = (Configuration ?? GetDefaultConfiguration()) as PrinterNewsOutputConfiguration;
            // Lists every print job on the machine; jobs for other printers are filtered out by
            // name below.
            var wmiQuery = string.Format("SELECT * from Win32_PrintJob");
            using (var searcher = new ManagementObjectSearcher(wmiQuery))
            using (var results = searcher.Get())
            {
                foreach (ManagementObject mo in results)
                {
                   // A print job in error reports the printer as unavailable only when its printer,
                   // the part of its Name before ", <job id>", is the configured printer.
                   if ((mo.GetPropertyValue("Status").ToString()=="Error")&&(mo.GetPropertyValue("Name").ToString().Split(',')[0]==conf.PrinterName))
                   {
                       return false;
                   }
                }
            }
            // Having no error job for this printer, including having no jobs at all, counts as
            // available.
            return true;
        }


        /// <summary>
        /// метод подгружает сборки из встроенных ресурсов
        /// </summary>
        private void LoadReferenceAssemblies()
        {
            // Подписка на событие, которое подгружает сборки с зашитого файла ресурсов


            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly exeAssembly = Assembly.GetExecutingAssembly();
                string executingAssemblyName = exeAssembly.FullName.Split(',')[0];

                // Example: a request for "Aspose.Words, Version=..., Culture=neutral" looks for
                // the resource "<this assembly's simple name>.Resources.Aspose.Words.dll".
                string resourceName = string.Format("{0}.Resources.{1}.dll", executingAssemblyName, args.Name.Split(',')[0]);

                using (var stream = exeAssembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        // Returning null lets other resolve handlers or the normal load failure
                        // take over for assemblies that are not embedded.
                        return null;
                    }

                    long streamLength = stream.Length;
                    var rawAssembly = new byte[streamLength];

                    stream.Read(rawAssembly, 0, (int)streamLength);

                    // Loaded from bytes, so the assembly comes from the embedded copy rather than
                    // a file on disk.
                    return Assembly.Load(rawAssembly);
                }
            };
        }

        #endregion
    }
}
