/*
 * Runs the aggregator as a Windows service. OnStart subscribes to the shared Aggregator.Current
 * instance's error and update-downloaded events and then initializes it, and OnStop stops that
 * same instance. Errors go to the aggregator's own logger. A downloaded update launches the
 * updater executable from the application folder, passing it this service's name, and then the
 * service stops itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;

namespace Garrino.BRIRARA.Aggregator.WindowsService
{
    using Aggregator = Garrino.DALVOBEX.Aggregator.Common.Aggregator;

    /// <summary>
    /// Служба шлюза новостей: запускает агрегатор и останавливает его; загруженное обновление
    /// передаёт программе обновления.
    /// </summary>
    public class NewsGateService : ServiceBase
    {
        /// <summary>
        /// The installer registers the service under this same name, and the updater receives it as
        /// -appExeName.
        /// </summary>
        public const string NEWS_GATE_SERVICE_NAME = "GarrinoNewsGate";

        public NewsGateService()
        {
            ServiceName = NEWS_GATE_SERVICE_NAME;
        }

        protected override void OnStart(string[] args)
        {
            var aggregator = Aggregator.Current;
            aggregator.HandledExceptionOccurs += (sender, e) => LogError(e);
            // Both handlers are attached before Initialize, so events raised once Initialize
            // starts polling are not missed.
            aggregator.ApplicationUpdateDowloaded += (sender, e) => StartUpdater();

            // Загружает настройки, журнал и плагины; опрос начинается сам, если заданы адрес,
            // имя пользователя и пароль.
            aggregator.Initialize();
        }

        protected override void OnStop()
        {
            Aggregator.Current.Stop();
        }

        private static void LogError(AggregatorExceptionEventArgs e)
        {
            // An error that carries an exception is logged with it; an error with only a message
            // is logged at Error level.
            if (e.Exception != null)
            {
                Aggregator.Current.Logger.WriteToLog(e.Exception, e.Message);
            }
            else
            {
                Aggregator.Current.Logger.WriteToLog(e.Message, TraceEventType.Error);
            }
        }

        private void StartUpdater()
        {
            // Backslashes in the updater path are replaced with the platform's separator before
            // the process starts.
            Process.Start(FileSystemHelper.GetPathForItemInAppFolder(Constants.UPDATER_EXE_NAME).Replace('\\', Path.DirectorySeparatorChar),
                string.Format("-appType WindowsService -appExeName {0}", NEWS_GATE_SERVICE_NAME));
            // ServiceBase.Stop ends in OnStop, which stops the aggregator, so only the started
            // updater keeps running.
            Stop();
        }
    }
}
