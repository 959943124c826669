using System;
using System.Globalization;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;

namespace Garrino.DALVOBEX.Aggregator.Common
{
    /// <summary>
    /// Настройки агрегатора: версия и язык приложения, прокси, SMTP и папка обновления.
    /// </summary>
    public class AggregatorSettingsContext : ApplicationSettingsContext
    {
        private const string UPDATE_FOLDER_NAME = "Update";

        public AggregatorSettingsContext(ProxyConfiguration proxyConfiguration, SmtpSettings smtpSettings)
            : base(proxyConfiguration, smtpSettings)
        {
        }

        public override CultureInfo CultureInfo
        {
            get { return CultureInfo.CurrentCulture; }
        }

        /// <summary>
        /// Версия установленных сборок агрегатора.
        /// </summary>
        public override Version ApplicationVersion
        {
            get { return typeof(AggregatorSettingsContext).Assembly.GetName().Version; }
        }

        /// <summary>
        /// Папка Update в папке установки: её читает программа обновления.
        /// </summary>
        public override string UpdateFolder
        {
            get { return FileSystemHelper.GetPathForItemInAppFolder(UPDATE_FOLDER_NAME); }
        }
    }
}
