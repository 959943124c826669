/*
 * Shared names: the updater executable's path relative to the app, and a machine-wide mutex name.
 */
namespace Garrino.DALVOBEX.Aggregator.Common
{
    public class Constants
    {
        //product constants
        public const string UPDATER_EXE_NAME = @"Updater\Garrino.DALVOBEX.Aggregator.Updater.exe";
        /// <summary>
        /// The "Global\\" prefix puts the mutex in the global kernel namespace, so every session
        /// sees it.
        /// </summary>
        public const string APP_MUTEX_NAME   = "Global\\AggregatorServerMutex";

    }
}
