using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.SharedForms;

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

            // Настройки, журнал и плагины загружаются, опрос не начинается.
            var aggregator = Aggregator.Current;
            aggregator.Initialize(false);

            Application.Run(new ApplicationSettingsForm(aggregator.GetPluginsConfigurator()));

            // Как обещает подвал окна: настройки сохраняются и отправляются на сервер.
            aggregator.SaveConfiguration(true);
        }
    }
}
