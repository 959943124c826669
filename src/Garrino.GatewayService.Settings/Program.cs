using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.SharedForms;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;
using Garrino.DALVOBEX.Aggregator.Utilites.UI;

namespace Garrino.GatewayService.Settings
{
    /// <summary>
    /// Окно настроек шлюза: настройки, которые служба прочтёт при следующем запуске.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            int idleWorkers, ports;
            ThreadPool.GetAvailableThreads(out idleWorkers, out ports);

            // Настройки, журнал и плагины загружаются, опрос не начинается.
            var aggregator = Aggregator.Current;
            aggregator.Initialize(false);

            var window = new ApplicationSettingsForm(aggregator.GetPluginsConfigurator());
            aggregator.ApplicationUpdateDowloaded += (sender, e) => StartUpdater(window);
            Application.Run(window);

            // Как обещает подвал окна: настройки сохраняются и отправляются на сервер.
            aggregator.SaveConfiguration(true);
            WaitForThreadPool(idleWorkers);
        }

        /// <summary>
        /// Загруженное обновление применяет программа обновления: она ждёт закрытия окна и снова
        /// запускает программу настроек.
        /// </summary>
        private static void StartUpdater(Form window)
        {
            Process.Start(FileSystemHelper.GetPathForItemInAppFolder(Constants.UPDATER_EXE_NAME).Replace('\\', Path.DirectorySeparatorChar),
                string.Format("-appType DesktopApplication -appExeName {0}", Path.GetFileName(typeof(Program).Assembly.Location)));
            window.InvokeActionInUiThread(window.Close);
        }

        /// <summary>
        /// Настройки плагинов уходят на сервер в потоке пула: программа завершается, когда пул
        /// снова занят не больше, чем при её запуске.
        /// </summary>
        private static void WaitForThreadPool(int idleWorkers)
        {
            int workers, ports;
            do
            {
                Thread.Sleep(100);
                ThreadPool.GetAvailableThreads(out workers, out ports);
            } while (workers < idleWorkers);
        }
    }
}
