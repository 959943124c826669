/*
 * A plugin that receives news items one at a time through ProcessItem. Its data source and SMTP
 * settings are assigned through write-only properties.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public.Interfaces
{
    /// <summary>
    /// Формат вывода.
    /// </summary>
    public interface IOutputFormat : IPlugin
    {
        Guid DataSourceKey { get; }

        IDataSource DataSource { set; }

        SmtpSettings SmtpSettings { set; }

        void ProcessItem(NewsProductInfo item);

        void Cleanup();
    }
}
