/*
 * Registers the news gateway as an automatically started Windows service running under the
 * LocalSystem account. It takes the service name constant from NewsGateService, so the installed
 * name and the runtime name agree.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Garrino.BRIRARA.Aggregator.WindowsService
{
    /// <summary>
    /// Регистрирует службу в Windows (installutil, см. batch.exe install).
    /// </summary>
    [RunInstaller(true)]
    public class NewsGateServiceInstaller : Installer
    {
        public NewsGateServiceInstaller()
        {
            // One process installer sets the account for every service it hosts.
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller
            {
                ServiceName = NewsGateService.NEWS_GATE_SERVICE_NAME,
                DisplayName = "Garrino News Gateway",
                StartType = ServiceStartMode.Automatic
            });
        }
    }
}
