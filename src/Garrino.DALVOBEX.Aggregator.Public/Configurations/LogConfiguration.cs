/*
 * Logging settings, persisted through the shared Configuration base: which outputs are on (file,
 * email, event log), whether debug details are written, and where log files and emails go.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public.Configurations
{
    /// <summary>
    /// Настройки журнала: файл, электронная почта, журнал событий.
    /// </summary>
    public class LogConfiguration : Configuration
    {
        /// <summary>
        /// Static and read-only, so every LogConfiguration instance reports the same key and they
        /// all map to one stored entry.
        /// </summary>
        private static readonly Guid KEY = new Guid("5B0C7A1E-3F4D-4C2B-9E8A-1D6F0B2C4A71");

        public override Guid ConfigurationKey
        {
            get { return KEY; }
        }

        public bool UseFileLog { get; set; }

        public bool UseEmailLog { get; set; }

        public bool UseEventLog { get; set; }

        public bool LogDebugInfo { get; set; }

        public bool DeleteLogFile { get; set; }

        /// <summary>
        /// Срок хранения файлов журнала, в днях.
        /// </summary>
        public int LogFileTime { get; set; }

        public string LogCatalog { get; set; }

        public string LogEmailTo { get; set; }
    }
}
