/*
 * Logging contract shared by the aggregator and plugins. Exceptions or plain text are written,
 * with text severity defaulting to Information. LogConfiguration exposes the current settings.
 */
using System;
using System.Diagnostics;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;

namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Журнал агрегатора и плагинов.
    /// </summary>
    public interface ILog
    {
        LogConfiguration LogConfiguration { get; }

        void WriteToLog(Exception exception, string additionalInfo = null);

        void WriteToLog(string additionalInfo, TraceEventType severity = TraceEventType.Information);

        void LogDebug(string message);

        void UpdateConfiguration();
    }
}
