/*
 * Runs the periodical outputs through the service. Each test adds one issue to a Gateway,
 * activates the periodical source and one output, and polls a maildir, the output folders, the
 * service log or the server's request log. The e-mail test starts an SMTP server before
 * StartStandIn and the service, so the mail has somewhere to go. Issues can be added without some
 * formats to show how a missing format is logged. The Text3 layout is checked by calling the
 * non-public TxtToText3 of an internal format type through reflection, since the e-mail output
 * stops at the licence refusal.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalXmlOutput;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Periodical issues from the stand-in through the service's passes into the e-mail and XML
    /// outputs.
    /// </summary>
    [Collection("Configuration file")]
    public class PeriodicalTests
    {
        /// <summary>
        /// These keys turn on the periodical source and an output through ActivePluginsKeys.
        /// </summary>
        private static readonly Guid PeriodicalSource = new Guid("78DA2D18-1C15-44F1-B347-550CFE9D42B6");
        private static readonly Guid EmailOutput = new Guid("36540236-912D-4904-A6CC-21EA69FF9369");
        private static readonly Guid XmlOutput = new Guid("5D3E7B92-0A41-4C6F-8E2D-6B1F9A4C3E58");

        private static Gateway StartGateway(Guid output, Garrino.DALVOBEX.Aggregator.Public.BaseTypes.Configuration plugin, params string[] withoutFormats)
        {
            var gateway = new Gateway();
            // The issue id carries the current time to the minute. withoutFormats names formats
            // the issue lacks, such as "Xml-Nitf".
            gateway.AddIssue("W1-" + DateTime.Now.ToString("yyyyMMddHHmm"), withoutFormats);
            gateway.Configure("secret", configuration =>
            {
                configuration.ActivePluginsKeys = new[] { PeriodicalSource, output }.ToList();
                // Every configuration points the e-mail settings at SmtpPort, including the XML
                // tests that send no mail.
                Gateway.SetSmtp(configuration, Gateway.SmtpPort);
            }, plugin);
            gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
            // Neither the server nor the service is started here, so each test can start an SMTP
            // server first.
            return gateway;
        }

        /// <summary>
        /// Each format is paired with its file extension and the bytes the file must start with:
        /// "%PDF" for PDF, "{\rtf" for RTF saved as .doc, and "PK" for the zip holding NewsML.
        /// </summary>
        [Theory]
        [InlineData(PeriodicalOutputFormat.Pdf, ".pdf", "%PDF")]
        [InlineData(PeriodicalOutputFormat.Doc, ".doc", "{\\rtf")]
        [InlineData(PeriodicalOutputFormat.Newsml, ".zip", "PK")]
        public void ANewIssueIsMailedWithItsAttachmentInTheConfiguredFormat(PeriodicalOutputFormat format, string extension, string start)
        {
            var configuration = new EmailPeriodicalOutputConfiguration { MessageTo = "reader@news.test", OutputFormat = (int)format };
            using (var gateway = StartGateway(EmailOutput, configuration))
            {
                // The SMTP server must be listening before the first pass sends mail.
                var maildir = gateway.StartSmtpServer(Gateway.SmtpPort);
                gateway.StartStandIn();
                gateway.StartService();

                Gateway.WaitFor(() => Mail.Read(maildir).Length > 0, "the mail");
                // Single asserts that exactly one mail arrived and exactly one of its parts has a
                // file name.
                var attachment = Mail.Read(maildir).Single().Parts.Single(part => part.FileName != "");
                // The name is built from the issue title, its numbers and today's date as
                // MM_dd_yyyy, with two spaces before "from".
                Assert.Equal("Example Weekly №12 (345)  from " + DateTime.Now.ToString("MM_dd_yyyy") + extension, attachment.FileName);
                // Content decodes the base64 part, and ASCII is enough to read the format's
                // leading signature bytes.
                Assert.StartsWith(start, Encoding.ASCII.GetString(attachment.Content));
            }
        }

        /// <summary>
        /// Text3 stops at the licence refusal; behind it, its layout wraps the text at 72 columns.
        /// </summary>
        [Fact]
        public void Text3StopsAtTheLicenceRefusalAndBehindItWrapsAt72Columns()
        {
            var configuration = new EmailPeriodicalOutputConfiguration { MessageTo = "reader@news.test", OutputFormat = (int)PeriodicalOutputFormat.Text3 };
            using (var gateway = StartGateway(EmailOutput, configuration))
            {
                gateway.StartStandIn();
                gateway.StartService();
                // The licence refusal comes first, and the second wait checks that the issue is
                // then marked failed. No SMTP server is started because no mail is expected.
                Gateway.WaitFor(() => gateway.LogText.Contains("No Aspose.Words licence"), "the licence refusal");
                Gateway.WaitFor(() => gateway.LogText.Contains("добавлена в список ошибочных"), "the issue marked failed");
            }

            // TxtFormat is internal, so it is found by its full name and then built with an issue
            // id and true.
            var format = typeof(EmailPeriodicalOutput).Assembly.GetType("Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations.TxtFormat");
            var txt = Activator.CreateInstance(format, "W1-1", true);
            // Each sentence is 42 characters, so eight of them with spaces make a 343-character
            // paragraph, and two paragraphs wrapped at 72 columns must give more than four lines.
            var paragraph = string.Join(" ", Enumerable.Repeat("Центральный банк сохранил ключевую ставку.", 8));
            var text = (string)format.GetMethod("TxtToText3", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(txt, new object[] { paragraph + "\r\n" + paragraph + "\r\n", 72 });
            var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.True(lines.Length > 4);
            // Tabs and trailing spaces are not counted toward the 72 columns.
            Assert.All(lines, line => Assert.True(line.Replace("\t", "").TrimEnd().Length <= 72, line));
            // Encoding to code page 866 and back replaces any character the page lacks, so getting
            // the same string back shows every character fits the page.
            Assert.Equal(text, Encoding.GetEncoding(866).GetString(Encoding.GetEncoding(866).GetBytes(text)));
        }

        [Fact]
        public void XmlOutputSavesEachFormatTurnedOnAndLogsAFormatTheServerLacks()
        {
            var newsml = TestFolders.NewTemp();
            var newsmlG2 = TestFolders.NewTemp();
            var nitf = TestFolders.NewTemp();
            var configuration = new XmlPeriodicalOutputConfiguration
            {
                IsUseNewsmlFormat = true, NewsmlFolder = newsml,
                IsUseNewsmlG2Format = false, NewsmlG2Folder = newsmlG2,
                IsUseNitfFormat = true, NitfFolder = nitf
            };

            // The issue lacks "Xml-Nitf", so the NITF format that is turned on is expected to be
            // missing while NewsML is written.
            using (var gateway = StartGateway(XmlOutput, configuration, "Xml-Nitf"))
            {
                gateway.StartStandIn();
                gateway.StartService();

                Gateway.WaitFor(() => Directory.GetFiles(newsml).Length > 0, "the NewsML file");
                // The missing format is logged rather than treated as a failure, which the last
                // assertion checks.
                Gateway.WaitFor(() => gateway.LogText.Contains("в формате Xml не найден"), "the missing format logged");
                // The saved NewsML file is a zip, so it begins with "PK".
                Assert.StartsWith("PK", Encoding.ASCII.GetString(File.ReadAllBytes(Directory.GetFiles(newsml).Single())));
                // NewsML-G2 is turned off and NITF is missing, so both folders stay empty.
                Assert.Empty(Directory.GetFiles(newsmlG2));
                Assert.Empty(Directory.GetFiles(nitf));
                Assert.DoesNotContain("добавлена в список ошибочных", gateway.LogText);
            }
        }

        /// <summary>
        /// An issue that lacks the format asked for, NewsML here, is logged missing with its title,
        /// and the passes go on.
        /// </summary>
        [Fact]
        public void AnIssueWithoutNewsmlIsLoggedWithItsTitleAndThePassesGoOn()
        {
            var newsml = TestFolders.NewTemp();
            var configuration = new XmlPeriodicalOutputConfiguration { IsUseNewsmlFormat = true, NewsmlFolder = newsml };
            using (var gateway = StartGateway(XmlOutput, configuration, "Xml-Newsml"))
            {
                gateway.StartStandIn();
                var service = gateway.StartService();

                Gateway.WaitFor(() => gateway.LogText.Contains("издания «Example Weekly» в формате Xml не найден"), "the missing format logged");
                // Counting issue-list requests at this point means the next wait ends only on a
                // pass that starts after the missing format was logged.
                var passes = gateway.StandInOutput.Count(line => line.Contains("periodicgetissuelistreq"));
                Gateway.WaitFor(() => gateway.StandInOutput.Count(line => line.Contains("periodicgetissuelistreq")) > passes, "the next pass");
                // The service must still be running after the missing format, and nothing must be
                // saved for the issue.
                Assert.False(service.HasExited);
                Assert.Empty(Directory.GetFiles(newsml));
            }
        }
    }
}
