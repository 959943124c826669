using System;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Configuration;
using System.IO;

namespace Garrino.BRIRARA.Aggregator.WindowsService.Batch
{
    class Program
    {
        static void Main(string[] args)
        {
            // The executable's own folder, whatever the file is named.
            string currentPath =Path.GetDirectoryName(System.Reflection .Assembly .GetExecutingAssembly ().Location);
            string fileName = "install.bat";

            StringBuilder sb = new StringBuilder();
            // Any argument other than "install" or "uninstall", or none, leaves the script empty,
            // but an empty "install.bat" is still written and run.
            if (args.Length > 0 && args[0] == "install")
            {
                // move to the current folder
                sb.AppendLine(string.Format("cd \"{0}\"", currentPath));

                //Run installation file
                sb.AppendLine("%SystemRoot%\\Microsoft.NET\\Framework\\v2.0.50727\\installutil.exe Garrino.BRIRARA.Aggregator.WindowsService.exe");
            }
            else if (args.Length > 0 && args[0] == "uninstall")
            {
                //Stop and uninstall the WindowsService
                sb.AppendLine("sc stop GarrinoNewsGate");
                // Stop must come before delete so the service is removed without waiting for it to
                // end.
                sb.AppendLine("sc delete GarrinoNewsGate");
                //batch file name
                fileName = "uninstall.bat";
            }

            try
            {
                //Save batch file in application folder
                File.WriteAllText(currentPath + string.Format("\\{0}",fileName), sb.ToString(), Encoding.ASCII);

                // Initializing the process which runs the batch file
                System.Diagnostics.Process p = new System.Diagnostics.Process();

                p.StartInfo.WorkingDirectory  = currentPath;
                // Relative name works because WorkingDirectory points at the folder the script was
                // just written to.
                p.StartInfo.FileName = fileName;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Blocks until the script finishes, so the program exits only after registration
                // or removal completes.
                p.WaitForExit();
                                            
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception Occurred :{0},{1}", ex.Message, ex.StackTrace);
            }
        }

        private static void DeleteCfg()
        {
            // appData is computed but the path actually deleted comes from ConfigurationFilePath.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string cfgPath =Garrino.DALVOBEX.Aggregator.Configuration.ConfigurationManager.ConfigurationFilePath;
            FileInfo objFileInfo = new FileInfo(cfgPath);
            try
            {
                objFileInfo.Delete();
            }
            catch (IOException ioe)
            {
                Console.WriteLine("Exception Occurred :{0},{1}", ioe.Message, ioe.StackTrace);
            }
        }
    }
}
