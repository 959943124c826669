/*
 * Builds a throwaway install folder holding a copy of the built updater, runs the updater under
 * mono against it, and checks the backup, the copy and the relaunch. It also checks how
 * command-line arguments are parsed into UpdaterParameters. CreateInstallFolder is shared with the
 * rollback tests in UpdateTests.
 */
using System.IO;
using Garrino.DALVOBEX.Aggregator.Updater;
using Xunit;

namespace BackEnd.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// An install folder with the updater in Updater/, old files, an Update folder and a
        /// program to relaunch.
        /// </summary>
        internal static string CreateInstallFolder()
        {
            var install = TestFolders.NewTemp();
            var updater = Directory.CreateDirectory(Path.Combine(install, "Updater")).FullName;
            // Every file of the built updater is copied, so the updater runs from the Updater
            // subfolder of the install folder it changes.
            foreach (var file in Directory.GetFiles(Path.Combine(TestFolders.InstallFolder, "Updater")))
            {
                File.Copy(file, Path.Combine(updater, Path.GetFileName(file)));
            }

            // settings.txt reads "old" at the root and "new" in Update. A successful run should
            // therefore leave "new", and a rollback "old".
            Directory.CreateDirectory(Path.Combine(install, "Update", "Plugins"));
            File.WriteAllText(Path.Combine(install, "settings.txt"), "old");
            File.WriteAllText(Path.Combine(install, "Update", "settings.txt"), "new");
            File.WriteAllText(Path.Combine(install, "Update", "Plugins", "plugin.txt"), "new plugin");
            return install;
        }

        [Fact]
        public void UpdaterBacksUpCopiesTheUpdateAndRelaunchesTheProgram()
        {
            var install = CreateInstallFolder();
            var program = Path.Combine(install, "relaunch.sh");
            // The script writes its arguments to relaunched.txt in its working directory, then
            // stays alive for two seconds.
            File.WriteAllText(program, "#!/bin/sh\necho \"$@\" > relaunched.txt\nsleep 2\n");
            TestFolders.RunProgram("chmod", "+x " + program, install);

            var process = TestFolders.RunMono(Path.Combine(install, "Updater", Constants.UPDATER_EXE_NAME),
                "-appType DesktopApplication -appExeName relaunch.sh -returnParams --after-update", install);

            // ExitCode is read at once, so RunMono must return only after the updater process has
            // exited.
            Assert.Equal(0, process.ExitCode);
            var relaunched = Path.Combine(install, "relaunched.txt");
            // The relaunched script runs on its own, so its file is polled up to 50 times at 100
            // ms, about five seconds.
            for (int i = 0; i < 50 && !File.Exists(relaunched); i++)
            {
                System.Threading.Thread.Sleep(100);
            }

            // Only the text after -returnParams reaches the relaunched program. The update's files
            // replace the old ones, and the Update folder is gone.
            Assert.Equal("--after-update", File.ReadAllText(relaunched).Trim());
            Assert.Equal("new", File.ReadAllText(Path.Combine(install, "settings.txt")));
            Assert.Equal("new plugin", File.ReadAllText(Path.Combine(install, "Plugins", "plugin.txt")));
            Assert.False(Directory.Exists(Path.Combine(install, "Update")));
            // Exactly one folder under Backup must exist, holding the old settings.txt.
            var backup = Directory.GetDirectories(Path.Combine(install, "Backup"));
            Assert.Single(backup);
            Assert.Equal("old", File.ReadAllText(Path.Combine(backup[0], "settings.txt")));
        }

        [Fact]
        public void ArgumentsAreReadInNameValuePairs()
        {
            // With no arguments, the updater defaults to a desktop application and the aggregator
            // client executable.
            var defaults = UpdaterParameters.CreateFromArgs(new string[0]);
            Assert.Equal(ApplicationType.DesktopApplication, defaults.ParentApplicationType);
            Assert.Equal(Constants.AGGREGATOR_CLIENT_EXE_NAME, defaults.ParentProcessName);

            // -returnParams given last, with no value after it, leaves ReturnParameters null.
            var service = UpdaterParameters.CreateFromArgs(new[] { "-appType", "WindowsService", "-appExeName", "GarrinoNewsGate", "-returnParams" });
            Assert.Equal(ApplicationType.WindowsService, service.ParentApplicationType);
            Assert.Equal("GarrinoNewsGate", service.ParentProcessName);
            Assert.Null(service.ReturnParameters);

            // "windowsservice" in lower case does not select WindowsService, so the type stays
            // DesktopApplication. "-x" is taken as the value of -returnParams even though it
            // starts with a dash, since each name takes the token after it.
            var unknown = UpdaterParameters.CreateFromArgs(new[] { "-appType", "windowsservice", "-returnParams", "-x" });
            Assert.Equal(ApplicationType.DesktopApplication, unknown.ParentApplicationType);
            Assert.Equal("-x", unknown.ReturnParameters);
        }
    }
}
