using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The service under mono-service against the news web service stand-in.
    /// </summary>
    [Collection("Configuration file")]
    public class ServiceTests
    {
        private const string UpdatesSettings = "Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties.Settings";

        [Fact]
        public void ServiceLogsInUploadsItsPluginConfigurationAndPollsForNews()
        {
            using (var gateway = new Gateway())
            {
                gateway.AddNews("202612140930-0001", "Первая", "10", DateTime.Now.AddMinutes(-5));
                gateway.Configure("secret");
                gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
                gateway.StartStandIn();
                // The started service process is kept so that it can be stopped at the end.
                var service = gateway.StartService();

                var uploaded = Path.Combine(gateway.Data, "settings", "editor.xml");
                Gateway.WaitFor(() => File.Exists(uploaded), "the plug-in configuration upload");
                // The uploaded configuration must contain this plug-in key.
                Assert.Contains("1528280f-484d-412e-b63d-5acc90ace83d", File.ReadAllText(uploaded));
                // At least two request lines show that polling repeats at the one-second period,
                // not only once at startup.
                Gateway.WaitFor(() => gateway.StandInOutput.Count(line => line.Contains("grnmreq")) >= 2, "two news passes");
                Assert.Contains(gateway.StandInOutput, line => line.Contains("gnmreq"));

                // Stop must report true for the running service.
                Assert.True(Gateway.Stop(service));
            }
        }

        [Fact]
        public void WrongPasswordEndsInLoginFailedAndALoggedError()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("wrong");
                gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
                gateway.StartStandIn();
                var service = gateway.StartService();

                // The service has to log the login failure, found by this exact text in the log.
                Gateway.WaitFor(() => gateway.LogText.Contains("Доступ к веб-сервису запрещён"), "the logged login error");
                // A failed login does not end the service process.
                Assert.False(service.HasExited);
                Assert.True(Gateway.Stop(service));
            }
        }

        [Fact]
        public void DailyUpdateCheckDownloadsTheNewerVersionAndHandsOverToTheUpdater()
        {
            using (var gateway = new Gateway())
            {
                // Creates update/files/Plugins; Parent then gives the files folder, which is
                // copied over the install.
                var files = Directory.CreateDirectory(Path.Combine(gateway.Data, "update", "files", "Plugins")).Parent.FullName;
                // Any version newer than the installed one makes the service take the update.
                File.WriteAllText(Path.Combine(gateway.Data, "update", "version.txt"), "9.0.0.0");
                File.WriteAllText(Path.Combine(files, "release-notes.txt"), "version 9");
                File.WriteAllText(Path.Combine(files, "Plugins", "extra.txt"), "new plug-in data");
                gateway.Configure("secret");
                // UpdateTime is set ten seconds ahead, written as HH:mm:ss, so the daily check
                // fires soon after the service starts.
                gateway.SetServiceSettings(Gateway.CommonSettings, "UpdateTime", DateTime.Now.AddSeconds(10).ToString("HH:mm:ss"), "NewsLoadPeriodSeconds", "1");
                gateway.SetServiceSettings(UpdatesSettings, "AggregatorUpdatesWebServiceUrl", Gateway.Url);
                gateway.StartStandIn();
                gateway.StartService();

                // The service downloads into Update/, starts the updater and stops polling; the
                // updater backs up the install folder and copies the update over it.
                var installed = Path.Combine(gateway.Install, "Plugins", "extra.txt");
                // Download, hand-over and copy take longer than the default wait, so the wait is
                // raised to 90 seconds.
                Gateway.WaitFor(() => File.Exists(installed), "the updater to copy the update", 90);
                Assert.Equal("version 9", File.ReadAllText(Path.Combine(gateway.Install, "release-notes.txt")));
                Assert.True(Directory.Exists(Path.Combine(gateway.Install, "Backup")));

                // If the request count taken here is unchanged three seconds later, the service
                // has stopped polling after the hand-over.
                var polls = gateway.StandInOutput.Count(line => line.Contains("grnmreq"));
                System.Threading.Thread.Sleep(3000);
                Assert.Equal(polls, gateway.StandInOutput.Count(line => line.Contains("grnmreq")));
            }
        }
    }
}
