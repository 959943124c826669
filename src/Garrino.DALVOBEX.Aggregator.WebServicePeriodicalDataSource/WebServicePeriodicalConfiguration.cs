using System;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalDataSource
{
    /// <summary>
	/// Настройки источника - веб-сервис (периодические издания)
	/// </summary>
	public class WebServicePeriodicalConfiguration : Configuration
	{
        /// <summary>
        /// уникальный ключ конфигурации - используется для определения,
        /// конфигурация для какого именно плагина и/или сервиса сохранена
        /// (если в этой конфигурации ключ, например, Guid.Empty, то конфигурация 
        /// сохраняется для любого плагина и/или сервиса),
        /// этот ключ используется в процессе записи/чтения конфигурации из файла
        /// (или в процессе записи/чтения конфигурации в/из БД для агрегатора)
        /// </summary>
        public override Guid ConfigurationKey
        {
            // Returns the data source's key, so saved settings are matched to this plug-in.
            // Changing that key leaves previously saved configurations unmatched.
            get { return WebServicePeriodicalDataSource.DataSourceKey; }
        }

        #region - настройки источника -
        /// <summary>
        /// периодичность опроса сервиса
        /// </summary>
		public TimeSpan PeriodicalPeriod { get; set; }

        /// <summary>
        /// WebService URL
        /// </summary>
        public string BRIRARAWebServiceUrl { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        [EncryptableProperty]
        public string Password { get; set; }
        #endregion

        #region - конструктор -
        /// <summary>
        /// конструктор
        /// </summary>
        public WebServicePeriodicalConfiguration()
        {
            // The default polling period is seven days; the arguments are days, hours, minutes and
            // seconds.
            PeriodicalPeriod = new TimeSpan(7, 0, 0, 0);
            // Credentials start empty, not null. With an empty user name and no user on the
            // client, the source reports itself as not configured.
            UserName = String.Empty;
            Password = String.Empty;
            BRIRARAWebServiceUrl = "http://services.newsfeed.example/DataService.svc";
        }
        #endregion
    }
}
