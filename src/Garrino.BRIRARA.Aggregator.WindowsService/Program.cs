using System.ServiceProcess;

namespace Garrino.BRIRARA.Aggregator.WindowsService
{
    static class Program
    {
        /// <summary>
        /// Запуск службы шлюза новостей.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new NewsGateService() });
        }
    }
}
