namespace Garrino.DALVOBEX.Aggregator.Updater
{
    /// <summary>
    /// Names shared across the updater. The backup and update folder names are skipped when
    /// copying, so renaming them changes what gets copied.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Updater exe name
        /// </summary>
        public const string UPDATER_EXE_NAME = "Garrino.DALVOBEX.Aggregator.Updater.exe";

        /// <summary>
        /// Backup folder name
        /// </summary>
        public const string BACKUP_FOLDER_NAME = "Backup";

        /// <summary>
        /// Update folder name
        /// </summary>
        public const string UPDATE_FOLDER_NAME = "Update";

        /// <summary>
        /// Windows gateway service name
        /// </summary>
        public const string WINDOWS_SERVICE_NAME = "Garrino News Gateway";

        /// <summary>
        /// Client Gateway exe name
        /// </summary>
        public const string AGGREGATOR_CLIENT_EXE_NAME = "Garrino.DALVOBEX.Aggregator.exe";

        /// <summary>
        /// Server Gateway exe name
        /// </summary>
        public const string AGGREGATOR_SERVER_EXE_NAME = "Garrino.BRIRARA.Aggregator.WindowsService.exe";

        /// <summary>
        /// Server Gateway settings exe name
        /// </summary>
        public const string AGGREGATOR_SERVER_SETTINGS_EXE_NAME = "Garrino.GatewayService.Settings.exe";

        /// <summary>
        /// Gateway exe name
        /// </summary>
        public const string AGGREGATOR_EXE_NAME = "Garrino.DALVOBEX.Aggregator.exe";

        /// <summary>
        /// Aggregator application mutex name
        /// </summary>
        public const string APP_MUTEX_NAME = "AggregatorMutex";
    }
}
