using System;
using System.IO;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The e-mail output through Debian's aiosmtpd and the printer output through CUPS' cups-pdf
    /// queue, with news from the stand-in.
    /// </summary>
    [Collection("Configuration file")]
    public class EmailAndPrinterTests
    {
        /// <summary>
        /// Id "7" matches the line "7|Моя подборка|10" that the Gateway writes to selections.txt,
        /// so this feed takes the items added with product "10".
        /// </summary>
        private static readonly NewsFeed Selection = new NewsFeed("7", "Моя подборка", FeedTypes.Feed);
        /// <summary>
        /// Plugin keys of the two outputs. Configure puts one of them in ActivePluginsKeys beside
        /// Gateway.NewsSource.
        /// </summary>
        private static readonly Guid EmailOutput = new Guid("0627EEE6-58EF-486D-86AA-AED0ABD83559");
        private static readonly Guid PrinterOutput = new Guid("033B54ED-ACC2-46C8-8053-82EED8F8699D");

        /// <summary>
        /// The rules go into the configuration as one XML string, made by serializing them as an
        /// EmailConfigurationRule array, not as objects.
        /// </summary>
        private static EmailNewsOutputConfiguration EmailConfiguration(NewsOutputFormatTypes format, params EmailConfigurationRule[] rules)
        {
            var configuration = new EmailNewsOutputConfiguration { NewsFormatType = format };
            using (var writer = new StringWriter())
            {
                new System.Xml.Serialization.XmlSerializer(typeof(EmailConfigurationRule[])).Serialize(writer, rules);
                configuration.SerializedConfigurationRules = writer.ToString();
            }

            return configuration;
        }

        /// <summary>
        /// Items older than storageMinutes (30 by default) are not mailed. The subject placeholders
        /// are filled from the item. For "Курс рубля", AddNews writes the sl element "Слаглайн Курс
        /// рубля", giving the subject "Новость: Курс рубля (Слаглайн Курс рубля)".
        /// </summary>
        private static EmailConfigurationRule Rule(string to, decimal storageMinutes = 30)
        {
            return new EmailConfigurationRule
            {
                MessageTo = to,
                SelectedFeed = Selection,
                StorageTime = storageMinutes,
                SubjectTemplate = "Новость: {ЗАГОЛОВОК} ({СЛАГЛАЙН})"
            };
        }

        /// <summary>
        /// The password is the one users.txt grants to the user "editor". Only the news source and
        /// the one output are activated. NewsLoadPeriodSeconds set to 1 makes the service poll
        /// every second, so the waits stay short.
        /// </summary>
        private static void Configure(Gateway gateway, int smtpPort, Guid output, Configuration plugin)
        {
            gateway.Configure("secret", configuration =>
            {
                configuration.ActivePluginsKeys = new[] { Gateway.NewsSource, output }.ToList();
                Gateway.SetSmtp(configuration, smtpPort);
            }, plugin);
            gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
        }

        [Fact]
        public void ANewsItemSendsOneHtmlMailPerRuleWithTheSubjectTemplateFilledIn()
        {
            using (var gateway = new Gateway())
            {
                var id = Gateway.NewsId(1);
                gateway.AddNews(id, "Курс рубля", "10", DateTime.Now.AddMinutes(-5));
                var maildir = gateway.StartSmtpServer(Gateway.SmtpPort);
                Configure(gateway, Gateway.SmtpPort, EmailOutput, EmailConfiguration(NewsOutputFormatTypes.Html,
                    Rule("editor@news.test"), Rule("desk@news.test, archive@news.test"), Rule("tv@news.test; sport@news.test")));
                gateway.StartStandIn();
                gateway.StartService();

                // The wait stops at three mails. The exact count asserted next only shows that no
                // fourth mail had arrived by then.
                Gateway.WaitFor(() => Mail.Read(maildir).Length >= 3, "three mails");
                var mails = Mail.Read(maildir);
                Assert.Equal(3, mails.Length);
                Assert.All(mails, mail => Assert.Equal("Новость: Курс рубля (Слаглайн Курс рубля)", mail.Headers["Subject"]));
                Assert.All(mails, mail => Assert.Contains("text/html", mail.Headers["Content-Type"]));
                Assert.All(mails, mail => Assert.Contains("<p>Текст новости Курс рубля</p>", mail.Body));
                Assert.Contains(mails, mail => mail.Headers["To"].Contains("archive@news.test"));
                // X-RcptTo is the envelope recipient list that the aiosmtpd Mailbox handler adds,
                // so this shows that both addresses of the semicolon-separated rule were sent to.
                Assert.Contains(mails, mail => mail.Headers["X-RcptTo"] == "tv@news.test, sport@news.test");
            }
        }

        [Fact]
        public void TextMailsAreSentOnlyForItemsWithinTheStorageTimeAndARuleWithoutAFeedIsSkipped()
        {
            using (var gateway = new Gateway())
            {
                var recent = Gateway.NewsId(1);
                gateway.AddNews(recent, "Свежая", "10", DateTime.Now.AddMinutes(-5));
                // This item is two hours old, past the 30-minute storage time, so it must produce
                // no mail.
                gateway.AddNews(Gateway.NewsId(2), "Старая", "10", DateTime.Now.AddHours(-2));
                var maildir = gateway.StartSmtpServer(Gateway.SmtpPort);
                var withoutFeed = Rule("x@news.test");
                withoutFeed.SelectedFeed = null;
                Configure(gateway, Gateway.SmtpPort, EmailOutput, EmailConfiguration(NewsOutputFormatTypes.Text, Rule("editor@news.test"), withoutFeed));
                gateway.StartStandIn();
                gateway.StartService();

                Gateway.WaitFor(() => Mail.Read(maildir).Length >= 1, "the mail");
                Gateway.WaitFor(() => gateway.StandInOutput.Count(line => line.Contains("grnmreq")) >= 3, "more passes");
                var mail = Mail.Read(maildir).Single();
                Assert.Contains("text/plain", mail.Headers["Content-Type"]);
                Assert.Contains("Текст новости Свежая", mail.Body);
                Assert.DoesNotContain("<p>", mail.Body);
                Assert.DoesNotContain("добавлена в список ошибочных", gateway.LogText);
            }
        }

        [Fact]
        public void AnUnreachableSmtpServerMarksTheItemFailed()
        {
            using (var gateway = new Gateway())
            {
                var id = Gateway.NewsId(1);
                gateway.AddNews(id, "Курс рубля", "10", DateTime.Now.AddMinutes(-5));
                // No SMTP server is started on port 2599, so sending fails and the service logs
                // the item as failed.
                Configure(gateway, 2599, EmailOutput, EmailConfiguration(NewsOutputFormatTypes.Html, Rule("editor@news.test")));
                gateway.StartStandIn();
                gateway.StartService();

                Gateway.WaitFor(() => gateway.LogText.Contains("Новость " + id + " добавлена в список ошибочных"), "the item marked failed");
            }
        }

        [Fact]
        public void TheLoggerMailsErrorsToLogEmailTo()
        {
            using (var gateway = new Gateway())
            {
                var maildir = gateway.StartSmtpServer(Gateway.SmtpPort);
                // The password "wrong" does not match users.txt, so the web service refuses the
                // service. With UseEmailLog set, that error is mailed to LogEmailTo through the
                // SMTP server started above.
                gateway.Configure("wrong", configuration =>
                {
                    Gateway.SetSmtp(configuration, Gateway.SmtpPort);
                }, new LogConfiguration { UseFileLog = true, LogCatalog = gateway.Logs, UseEmailLog = true, LogEmailTo = "admin@news.test" });
                gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
                gateway.StartStandIn();
                gateway.StartService();

                Gateway.WaitFor(() => Mail.Read(maildir).Length >= 1, "the error mail");
                var mail = Mail.Read(maildir).First();
                Assert.Equal("admin@news.test", mail.Headers["To"]);
                Assert.Contains("Доступ к веб-сервису запрещён", mail.Body);
            }
        }

        [Fact]
        public void ThePrinterPrintsAnItemThatArrivedAfterItStartedAndSkipsAnOlderOne()
        {
            // The cups-pdf queue "PDF" writes each printed job as a PDF into ~/PDF, so the number
            // of files there counts printed items.
            var printed = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Func<int> pages = () => Directory.Exists(printed) ? Directory.GetFiles(printed, "*.pdf").Length : 0;
            using (var gateway = new Gateway())
            {
                // Published an hour ago and present before the service starts, so the printer
                // output must not print it.
                gateway.AddNews(Gateway.NewsId(1), "Old news item", "10", DateTime.Now.AddHours(-1));
                Configure(gateway, Gateway.SmtpPort, PrinterOutput, new PrinterNewsOutputConfiguration { PrinterName = "PDF", NumOfMinutesForWait = 15 });
                gateway.StartStandIn();
                // Taken before the service starts, so only files printed during this test raise
                // the count.
                var before = pages();
                gateway.StartService();

                Gateway.WaitFor(() => gateway.StandInOutput.Any(line => line.Contains("gnmreq")), "the old item");
                // The fresh item is added after the service has started and is published a minute
                // ahead, so it counts as new and is printed.
                gateway.AddNews(Gateway.NewsId(2), "Fresh news item", "10", DateTime.Now.AddMinutes(1));
                Gateway.WaitFor(() => pages() > before, "the printed page", 90);
                // Allows time for a late second PDF, such as the old item, to appear before the
                // count is checked exactly.
                System.Threading.Thread.Sleep(5000);
                Assert.Equal(before + 1, pages());
            }
        }
    }
}
