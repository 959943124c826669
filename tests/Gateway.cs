using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Garrino.DALVOBEX.Aggregator.Common.Configuration;
using Garrino.DALVOBEX.Aggregator.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;

namespace BackEnd.Tests
{
    /// <summary>
    /// Runs the gateway as its users do: the news web service stand-in on a data folder, the
    /// configuration written through 003, the service under mono-service in a copy of bin/.
    /// </summary>
    internal sealed class Gateway : IDisposable
    {
        public const string Url = "http://127.0.0.1:8090/NewsService";
        /// <summary>
        /// Used as the section name in the service's exe.config, so it must be the full name of the
        /// settings class.
        /// </summary>
        public const string CommonSettings = "Garrino.DALVOBEX.Aggregator.Common.Properties.Settings";
        public const int SmtpPort = 2525;
        /// <summary>
        /// Plugin key of the news source; tests put it in ActivePluginsKeys next to an output's
        /// key.
        /// </summary>
        public static readonly Guid NewsSource = new Guid("1528280F-484D-412E-B63D-5ACC90ACE83D");
        /// <summary>
        /// Every process started through Start goes in here, so Dispose can kill the ones still
        /// running.
        /// </summary>
        private readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// Filled from the process's output event thread while tests read it, so every access takes
        /// its lock.
        /// </summary>
        private readonly List<string> standInOutput = new List<string>();

        /// <summary>
        /// Each Gateway works on its own copy of the install folder, so exe.config edits and lock
        /// files never reach the shared build. The user line "editor:secret" is what Configure's
        /// "secret" password matches, and selection 7 holds product 10.
        /// </summary>
        public Gateway()
        {
            Install = TestFolders.NewTemp();
            Data = TestFolders.NewTemp();
            Logs = TestFolders.NewTemp();
            CopyFolder(TestFolders.InstallFolder, Install);
            File.WriteAllText(Path.Combine(Data, "users.txt"), "editor:secret\n");
            File.WriteAllText(Path.Combine(Data, "products.txt"), "10|Экономика\n11|Спорт\n");
            File.WriteAllText(Path.Combine(Data, "selections.txt"), "7|Моя подборка|10\n");
            Directory.CreateDirectory(Path.Combine(Data, "news"));
        }

        public string Install { get; private set; }
        public string Data { get; private set; }
        public string Logs { get; private set; }

        public string[] StandInOutput
        {
            // Returns a copy taken under the lock, so callers can enumerate it while new lines
            // arrive.
            get { lock (standInOutput) { return standInOutput.ToArray(); } }
        }

        public string LogText
        {
            get { return LogTextIn(Logs); }
        }

        /// <summary>
        /// The log files of a folder, read while NLog keeps them open.
        /// </summary>
        public static string LogTextIn(string folder)
        {
            // FileShare.ReadWrite lets the read go ahead while the writer still holds the file
            // open. The files are joined with newlines in the order GetFiles returns them.
            return string.Join("\n", Directory.GetFiles(folder).Select(file =>
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }));
        }

        /// <summary>
        /// A news id as the web service makes them: the item's time, then a number.
        /// </summary>
        public static string NewsId(int number)
        {
            // The minute stamp from year to minute, then the number padded to four digits.
            // NewsId(1) ends in "-0001", so ids made in the same minute differ only by their
            // number.
            return DateTime.Now.ToString("yyyyMMddHHmm") + "-" + number.ToString("0000");
        }

        public void AddNews(string id, string headline, string productId, DateTime published)
        {
            // The file name gives the item its id, and the file's last-write time becomes its
            // update mark. The body HTML is stored as escaped element text, and pd is written in
            // UTC with a trailing Z.
            File.WriteAllText(Path.Combine(Data, "news", id + ".xml"), new XElement("mbn",
                new XElement("i", id), new XElement("h", headline), new XElement("sl", "Слаглайн " + headline),
                new XElement("pd", published.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")),
                new XElement("p", new XElement("pi", productId)),
                new XElement("b", "<p>Текст новости " + headline + "</p>")).ToString());
        }

        /// <summary>
        /// The stand-in's example issue in every format, as a new issue of periodical W1.
        /// </summary>
        public void AddIssue(string id, params string[] withoutFormats)
        {
            // The example issue is found relative to the install folder. A format is left out when
            // its file name without extension equals one of withoutFormats.
            var example = Path.Combine(TestFolders.InstallFolder, "..", "stubs", "NewsWebService", "example-data", "issues", "W1-2026-12");
            var folder = Directory.CreateDirectory(Path.Combine(Data, "issues", id)).FullName;
            foreach (var file in Directory.GetFiles(example).Where(file => !withoutFormats.Contains(Path.GetFileNameWithoutExtension(file))))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            // Rewrites periodicals.txt with W1 alone on each call.
            File.WriteAllText(Path.Combine(Data, "periodicals.txt"), "W1\n");
        }

        /// <summary>
        /// Writes the configuration the service reads at its start, through 003 as the settings
        /// window does.
        /// </summary>
        public void Configure(string password, Action<AggregatorConfiguration> change = null,
            params Garrino.DALVOBEX.Aggregator.Public.BaseTypes.Configuration[] plugins)
        {
            var configuration = new AggregatorConfiguration
            {
                BRIRARAWebServiceUrl = Url,
                BRIRARAWebServiceUserName = "editor",
                BRIRARAWebServicePassword = password
            };
            // The caller's changes are applied before anything is handed to the manager, so they
            // can overwrite the URL and the credentials set above.
            if (change != null)
            {
                change(configuration);
            }

            var manager = new ConfigurationManager();
            manager.GetConverter().UpdateConfigurationManager(configuration);
            // The file log into Logs is always added. Plugin configurations are added after it, so
            // a LogConfiguration passed among them is given to the manager later.
            manager.GetConverter().UpdateConfigurationManager(new LogConfiguration { UseFileLog = true, LogCatalog = Logs });
            foreach (var plugin in plugins)
            {
                manager.GetConverter().UpdateConfigurationManager(plugin);
            }

            // Writes the single configuration file shared by every test in the "Configuration
            // file" collection.
            manager.SaveConfiguration();
        }

        /// <summary>
        /// Mono's SmtpClient refuses default credentials, so a login is set; the server asks
        /// for none.
        /// </summary>
        public static void SetSmtp(AggregatorConfiguration configuration, int port)
        {
            configuration.SmtpHost = "127.0.0.1";
            configuration.SmtpPort = port;
            configuration.SmtpFrom = "gateway@news.test";
            configuration.SmtpLogin = "gateway";
            configuration.SmtpPassword = "mail-secret";
        }

        /// <summary>
        /// Overrides application settings of the service in its exe.config.
        /// </summary>
        public void SetServiceSettings(string settingsClass, params string[] nameValues)
        {
            var file = Path.Combine(Install, "Garrino.BRIRARA.Aggregator.WindowsService.exe.config");
            var config = XDocument.Load(file);
            // Assembly-qualified suffix of System, needed for the section types to resolve.
            const string system = ", System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            // The section group and the applicationSettings element are created only when
            // configSections is absent. After that, each call only adds a section and its values.
            if (config.Root.Element("configSections") == null)
            {
                config.Root.AddFirst(new XElement("configSections", new XElement("sectionGroup",
                    new XAttribute("name", "applicationSettings"),
                    new XAttribute("type", "System.Configuration.ApplicationSettingsGroup" + system))));
                config.Root.Add(new XElement("applicationSettings"));
            }

            config.Root.Element("configSections").Element("sectionGroup").Add(new XElement("section",
                new XAttribute("name", settingsClass), new XAttribute("type", "System.Configuration.ClientSettingsSection" + system)));
            var values = new XElement(settingsClass);
            // nameValues alternates names and values: ("A", "1", "B", "2") gives two settings. An
            // odd count throws on the last name.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                values.Add(new XElement("setting", new XAttribute("name", nameValues[i]), new XAttribute("serializeAs", "String"),
                    new XElement("value", nameValues[i + 1])));
            }

            config.Root.Element("applicationSettings").Add(values);
            config.Save(file);
        }

        /// <summary>
        /// Debian's aiosmtpd on the port, delivering into a maildir; returns the maildir.
        /// </summary>
        public string StartSmtpServer(int port)
        {
            // Each call gets a new maildir. -n keeps aiosmtpd from switching user, -l sets the
            // listen address, and the Mailbox handler takes the maildir path.
            var maildir = Path.Combine(TestFolders.NewTemp(), "mail");
            Start("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + maildir, Data);
            // The process starts before it listens, so this retries a TCP connect until the port
            // accepts.
            WaitFor(() =>
            {
                try
                {
                    using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) { return true; }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    return false;
                }
            }, "the SMTP server");
            return maildir;
        }

        public void StartStandIn()
        {
            var exe = Path.Combine(TestFolders.InstallFolder, "..", "stubs", "NewsWebService", "out", "NewsWebService.exe");
            // The arguments are the data folder and the port, and stdout is redirected so the
            // lines can be collected below.
            var process = Start("mono", "\"" + exe + "\" \"" + Data + "\" 8090", Data, true);
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    lock (standInOutput) { standInOutput.Add(e.Data); }
                }
            };
            process.BeginOutputReadLine();
            WaitFor(() => StandInOutput.Any(line => line.Contains("listening")), "the stand-in to listen");
        }

        public Process StartService()
        {
            // --no-daemon keeps the service as a child process, so it can be tracked and killed.
            // The lock file sits in the per-test install copy.
            return Start("mono-service", "--no-daemon -l:" + Path.Combine(Install, "service.lock") + " Garrino.BRIRARA.Aggregator.WindowsService.exe", Install);
        }

        /// <summary>
        /// SIGTERM, as a service manager stops it; true when it ended within the time.
        /// </summary>
        public static bool Stop(Process service)
        {
            // Sends SIGTERM and waits up to 60 seconds for the service to end.
            TestFolders.RunProgram("kill", "-TERM " + service.Id, Path.GetTempPath());
            return service.WaitForExit(60000);
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 60)
        {
            // The condition is tested before the deadline, so one already true returns at once. It
            // is then polled every 200 ms until the given number of seconds passes.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Timed out waiting for " + what);
                }

                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            foreach (var process in processes.Where(p => !p.HasExited))
            {
                process.Kill();
            }

            // Also kills processes that were never added to the list but whose command line
            // contains the install path, such as those run from the copy.
            TestFolders.RunProgram("pkill", "-f " + Install, Path.GetTempPath());
        }

        private Process Start(string program, string arguments, string folder, bool readOutput = false)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = readOutput
            };
            // Mono's IO map makes path lookups ignore case and accept backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Under mono-service the plug-ins' AppDomains take the host's base folder; MONO_PATH
            // lets them find the gateway's assemblies.
            info.EnvironmentVariables["MONO_PATH"] = Install;
            var process = Process.Start(info);
            processes.Add(process);
            return process;
        }

        private static void CopyFolder(string source, string destination)
        {
            // Folders are created first so every file copy has its target folder. Each target path
            // is made by replacing source with destination.
            foreach (var directory in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(directory.Replace(source, destination));
            }

            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, file.Replace(source, destination));
            }
        }
    }
}
