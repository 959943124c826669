using System;
using System.Diagnostics;
using System.IO;

namespace BackEnd.Tests
{
    /// <summary>
    /// Temporary folders, the install folder that the build made, and program runs under mono.
    /// </summary>
    internal static class TestFolders
    {
        public static string NewTemp()
        {
            var path = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string InstallFolder
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Directory.Build.props")))
                {
                    dir = dir.Parent;
                }

                return Path.Combine(dir.FullName, "bin");
            }
        }

        /// <summary>
        /// Runs an exe under mono in the given folder and waits for it to end.
        /// </summary>
        public static Process RunMono(string exe, string arguments, string workingFolder, int timeoutSeconds = 120)
        {
            return RunProgram("mono", "\"" + exe + "\" " + arguments, workingFolder, timeoutSeconds);
        }

        /// <summary>
        /// Runs a program in the given folder and waits for it to end.
        /// </summary>
        public static Process RunProgram(string program, string arguments, string workingFolder, int timeoutSeconds = 120)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = workingFolder,
                UseShellExecute = false
            };
            return Run(info, timeoutSeconds);
        }

        /// <summary>
        /// Runs a program and returns what it printed.
        /// </summary>
        public static string ReadOutput(string program, string arguments, string workingFolder)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = workingFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            var process = Process.Start(info);
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private static Process Run(ProcessStartInfo info, int timeoutSeconds)
        {
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var process = Process.Start(info);
            if (!process.WaitForExit(timeoutSeconds * 1000))
            {
                process.Kill();
                throw new TimeoutException(info.FileName + " did not end");
            }

            return process;
        }
    }
}
