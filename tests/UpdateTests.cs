/*
 * Tests the application update path end to end. A Gateway fixture serves a version number and
 * files from its data folder. The aggregator checks that version and downloads the files into the
 * Update folder, and the settings program's update link starts the updater. The updater is also
 * run under mono, where a failed relaunch or a failed copy must leave the old install files in
 * place. Because the class is in the "Configuration file" xUnit collection, its tests never run in
 * parallel with other tests of that collection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.SharedForms;
using Garrino.DALVOBEX.Aggregator.WebServiceUpdates;
using Xunit;
using FileInfo = Garrino.DALVOBEX.Aggregator.DomainObjects.Common.FileInfo;

namespace BackEnd.Tests
{
    /// <summary>
    /// Application updates: the check against the stand-in, the download into Update/, and the
    /// updater's rollback.
    /// </summary>
    [Collection("Configuration file")]
    public class UpdateTests
    {
        [Fact]
        public void ANewerVersionFillsTheUpdateFolderAndRaisesTheEventAnEqualOneNeither()
        {
            using (var gateway = new Gateway())
            {
                // This creates update/files/Plugins under the gateway data folder. Parent returns
                // update/files, the root of the files offered for download, so one call makes both
                // folders.
                var files = Directory.CreateDirectory(Path.Combine(gateway.Data, "update", "files", "Plugins")).Parent.FullName;
                File.WriteAllText(Path.Combine(files, "release-notes.txt"), "version 9");
                File.WriteAllText(Path.Combine(files, "Plugins", "extra.txt"), "new plug-in data");
                gateway.Configure("secret");
                gateway.StartStandIn();
                // CheckForUpdates is static and takes no parameters. The data folder therefore
                // reaches it through SettingsDomain.Argument and is read back under the name
                // "argument".
                SettingsDomain.Argument = gateway.Data;
                SettingsDomain.Run(CheckForUpdates);
            }
        }

        private static void CheckForUpdates()
        {
            SettingsDomain.Guard(() =>
            {
                // version.txt holds the version the gateway offers. Each step below rewrites it
                // before calling UpdateApplication.
                var version = Path.Combine((string)AppDomain.CurrentDomain.GetData("argument"), "update", "version.txt");
                Aggregator.Current.Initialize(false);
                var update = ApplicationSettingsContext.Current.UpdateFolder;
                // An Update folder left by an earlier run is removed, so the checks below see only
                // what these two calls download.
                if (Directory.Exists(update))
                {
                    Directory.Delete(update, true);
                }

                var raised = 0;
                Aggregator.Current.ApplicationUpdateDowloaded += (sender, e) => raised++;

                // Offering exactly the running version must not raise the event or download
                // anything. The assertion accepts either no Update folder or an empty one.
                File.WriteAllText(version, ApplicationSettingsContext.Current.ApplicationVersion.ToString());
                Aggregator.Current.UpdateApplication();
                Assert.Equal(0, raised);
                Assert.False(Directory.Exists(update) && Directory.GetFileSystemEntries(update).Length > 0);

                File.WriteAllText(version, "9.0.0.0");
                Aggregator.Current.UpdateApplication();
                Assert.Equal(1, raised);
                Assert.Equal("version 9", File.ReadAllText(Path.Combine(update, "release-notes.txt")));
                Assert.Equal("new plug-in data", File.ReadAllText(Path.Combine(update, "Plugins", "extra.txt")));
                // The downloaded update is removed so later tests in the collection start without
                // it.
                Directory.Delete(update, true);
            });
        }

        [Fact]
        public void AnUpdateFoundFromTheSettingsWindowStartsTheUpdaterForTheSettingsProgramAndClosesTheWindow()
        {
            using (var gateway = new Gateway())
            {
                var files = Directory.CreateDirectory(Path.Combine(gateway.Data, "update", "files")).FullName;
                File.WriteAllText(Path.Combine(files, "release-notes.txt"), "version 9");
                // The offered version is written before anything starts, so the settings program's
                // very first check already finds 9.0.0.0.
                File.WriteAllText(Path.Combine(gateway.Data, "update", "version.txt"), "9.0.0.0");
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(CheckForUpdatesInTheSettingsProgram);
            }
        }

        /// <summary>
        /// Runs the settings program's Main and follows its "Check for updates" link; a script in
        /// place of the updater writes down its arguments.
        /// </summary>
        private static void CheckForUpdatesInTheSettingsProgram()
        {
            SettingsDomain.Guard(() =>
            {
                var updater = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater")).FullName;
                var arguments = Path.Combine(updater, "arguments.txt");
                var script = Path.Combine(updater, Garrino.DALVOBEX.Aggregator.Updater.Constants.UPDATER_EXE_NAME);
                File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + arguments + "\n");
                // Without the execute bit, the script could not be started as the updater program.
                TestFolders.RunProgram("chmod", "+x " + script, updater);
                try
                {
                    var closedByTest = false;
                    SettingsDomain.WhenDialogOpens<ApplicationSettingsForm>(window =>
                    {
                        // The private click handler is invoked directly, with a null sender and
                        // null event arguments.
                        window.GetType().GetMethod("lnkCheckUpdate_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(window, new object[] { null, null });
                        // If the program never closes its own window, this timer closes it after
                        // 60 seconds and sets closedByTest. Main then returns and the assertion
                        // below fails instead of hanging.
                        var timeout = new System.Windows.Forms.Timer { Interval = 60000 };
                        timeout.Tick += (sender, e) => { closedByTest = true; window.Close(); };
                        timeout.Start();
                    });
                    // Main is private, static and takes no parameters. It runs on this thread, so
                    // the test continues only after the settings window has closed.
                    Assembly.Load("Garrino.GatewayService.Settings").GetType("Garrino.GatewayService.Settings.Program")
                        .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                    Assert.False(closedByTest);
                    // The updater is a separate process, so the arguments file is polled until it
                    // has content. The expected arguments name the settings program, not the
                    // aggregator client, as the program to relaunch.
                    Gateway.WaitFor(() => File.Exists(arguments) && File.ReadAllText(arguments).Length > 0, "the updater to start");
                    Assert.Equal("-appType DesktopApplication -appExeName Garrino.GatewayService.Settings.exe", File.ReadAllText(arguments).Trim());
                }
                finally
                {
                    // Both the updater folder and the downloaded update are removed even when an
                    // assertion fails, so later tests do not find them.
                    Directory.Delete(updater, true);
                    Directory.Delete(ApplicationSettingsContext.Current.UpdateFolder, true);
                }
            });
        }

        /// <summary>
        /// A repository offering a file outside the Update folder.
        /// </summary>
        private class EscapingRepository : IUpdatesRepository
        {
            public ApplicationUpdateInfo GetUpdateInfo()
            {
                // FilePath "..\\" places escape.txt in the parent of the Update folder.
                return new ApplicationUpdateInfo(new Version(9, 0), new[] { new FileInfo { FileName = "escape.txt", FilePath = "..\\" } });
            }

            public FullFileInfo[] GetUpdateFilesContent(FileInfo[] updateFilesInfo)
            {
                // The returned content carries the same escaping relative path, "..\\escape.txt".
                return new[] { new FullFileInfo("escape.txt", "..\\escape.txt", Encoding.UTF8.GetBytes("outside")) };
            }
        }

        [Fact]
        public void AFileWhosePathLeavesTheUpdateFolderIsRefused()
        {
            // A settings context is set first because the installer and the assertions below read
            // UpdateFolder from ApplicationSettingsContext.Current.
            ApplicationSettingsContext.Current = new AggregatorSettingsContext(ProxyConfiguration.NoProxy, new SmtpSettings());
            var installer = new WebServiceUpdatesInstaller(new Garrino.DALVOBEX.Aggregator.Logging.Log(new Garrino.DALVOBEX.Aggregator.Configuration.ConfigurationManager()))
            {
                UpdatesRepository = new EscapingRepository()
            };

            // The install must throw, and nothing may be written beside the Update folder.
            Assert.Throws<ApplicationUpdateException>(() => installer.InstallUpdate());
            var update = ApplicationSettingsContext.Current.UpdateFolder;
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(update), "escape.txt")));
            // GetFileSystemEntries throws if the folder is missing, so this also requires the
            // Update folder to exist after the refusal, as well as be empty.
            Assert.Empty(Directory.GetFileSystemEntries(update));
        }

        [Fact]
        public void ARelaunchOfAProgramThatIsNotThereRollsBack()
        {
            var install = UpdaterTests.CreateInstallFolder();
            // missing.exe does not exist in the install folder, so the relaunch fails.
            // settings.txt must then hold its old content again.
            RunUpdaterUntilTheUpdateIsDeleted(install, "missing.exe");
            Assert.Equal("old", File.ReadAllText(Path.Combine(install, "settings.txt")));
        }

        /// <summary>
        /// The update brings a folder where the install folder has a file of that name: the copy
        /// stops there, and the files copied before it are put back.
        /// </summary>
        [Fact]
        public void ACopyThatFailsPartwayRollsBack()
        {
            var install = UpdaterTests.CreateInstallFolder();
            // Templates exists as a file in the install folder, while Update brings a Templates
            // folder containing news.txt. Creating that folder over the file fails partway through
            // the copy.
            File.WriteAllText(Path.Combine(install, "Templates"), "old templates");
            Directory.CreateDirectory(Path.Combine(install, "Update", "Templates"));
            File.WriteAllText(Path.Combine(install, "Update", "Templates", "news.txt"), "new template");
            RunUpdaterUntilTheUpdateIsDeleted(install, Garrino.DALVOBEX.Aggregator.Updater.Constants.AGGREGATOR_CLIENT_EXE_NAME);
            Assert.Equal("old", File.ReadAllText(Path.Combine(install, "settings.txt")));
        }

        /// <summary>
        /// Runs the updater until it has deleted the Update folder; after a failure its window
        /// stays open, so it is ended then.
        /// </summary>
        private static void RunUpdaterUntilTheUpdateIsDeleted(string install, string program)
        {
            // The updater runs under mono with the same argument form the settings program passes,
            // from the install folder as its working directory.
            var info = new ProcessStartInfo("mono", Path.Combine(install, "Updater", "Garrino.DALVOBEX.Aggregator.Updater.exe") + " -appType DesktopApplication -appExeName " + program)
            {
                WorkingDirectory = install,
                UseShellExecute = false
            };
            // MONO_IOMAP=all lets mono resolve Windows-style paths and differently cased file
            // names.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                try
                {
                    // The Update folder disappears whether the run succeeded or rolled back, so
                    // its removal marks the end of the updater's work.
                    Gateway.WaitFor(() => !Directory.Exists(Path.Combine(install, "Update")), "the updater to end its work");
                }
                finally
                {
                    process.Kill();
                }
            }
        }
    }
}
