using System;
using System.Diagnostics;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
    /// <summary>
    /// Wraps an output plugin. It holds news back while the plugin sleeps, and when news is
    /// reloaded it only processes items whose ids are on the failed list.
    /// </summary>
    public class OutputFormatWrapper:PluginWrapper
    {
	    /// <summary>
	    /// Способ вывода
	    /// </summary>
	    public IOutputFormat OutputFormat { get; private set; }

	    /// <summary>
	    /// Конструктор класса
	    /// </summary>
	    /// <param name="outputFormat">Ссылка на формат вывода</param>
	    internal OutputFormatWrapper(IOutputFormat outputFormat)
		    : base(outputFormat)
	    {
		    if (outputFormat == null)
			    throw new ArgumentNullException("outputFormat");

		    this.OutputFormat = outputFormat;
	    }

	    /// <summary>
	    /// Передает продукт новости на обработку способу вывода
	    /// </summary>
	    /// <param name="newsItem">Новость</param>
	    /// <returns>Признак успешной обработки новости</returns>
	    public bool ProcessNews(NewsProductInfo newsItem)
	    {
		    // While asleep the news counts as not processed, so the caller can treat it as failed.
		    if (this.IsSleeping)
			    return false;

		    try
		    {
			    if (this.OutputFormat != null)
			    {
				    // Fresh news always goes through. Reloaded news goes through only if this
				    // output has listed its id as failed, so outputs that already handled it are
				    // not fed it again. The list is read under the lock its writers take.
				    Boolean isListedFailed;
				    lock (this.syncRoot)
				    {
					    isListedFailed = this.OutputFormat.Configuration.FailedNewsIds != null &&
					                     this.OutputFormat.Configuration.FailedNewsIds.Contains(newsItem.Id);
				    }

				    if (!newsItem.IsReloaded || isListedFailed)
				    {
					    this.OutputFormat.ProcessItem(newsItem);
				    }
				    // Reloaded news that this output skips still reports success.
				    return true;
			    }
		    }
		    catch (NewsOutputException ex)
		    {
			    // рапортуем на первом уровне, что упало в плагине
			    this.Logger.WriteToLog(ex, this.PluginName);
		    }
		    catch (Exception ex)
		    {
			    // рапортуем на первом уровне, что упало в плагине
			    this.Logger.WriteToLog(ex, this.PluginName);
		    }

		    // Reached when an exception was logged, or when no output is set.
		    return false;
	    }

	    /// <summary>
	    /// Выполняет очистку существующих новостей в выводе
	    /// </summary>
	    public void PerformCleanup()
	    {
		    try
		    {
			    if (this.OutputFormat != null)
				    this.OutputFormat.Cleanup();
		    }
		    catch (Exception e)
		    {
			    Logger.WriteToLog(new BaseAggregatorException(null, e, ErrorCode.CleanupOutputError, ModuleCode.OutputFormat),
				    this.PluginName);
		    }
	    }

	    /// <summary>
	    /// Ссылка на плагин
	    /// </summary>
	    public override IPlugin PluginRef
	    {
		    get
		    {
			    return this.OutputFormat;
		    }
	    }

	    /// <summary>
	    /// Уникальный идентификатор плагина
	    /// </summary>
	    public override Guid PluginKey
	    {
		    get
		    {
			    // Guid.Empty stands for "no plugin" here and in ParentPluginKey.
			    return (this.OutputFormat != null)
				    ? this.OutputFormat.UniqueKey
				    : Guid.Empty;
		    }
	    }

	    /// <summary>
	    /// Уникальный идентификатор плагина-родителя
	    /// </summary>
	    public override Guid ParentPluginKey
	    {
		    get
		    {
			    // The parent of an output is the data source that feeds it.
			    return this.OutputFormat != null
				    ? this.OutputFormat.DataSourceKey
				    : Guid.Empty;
		    }
	    }

	    /// <summary>
	    /// Имя плагина
	    /// </summary>
	    public override String PluginName
	    {
		    get
		    {
			    return this.OutputFormat.PluginName;
		    }
	    }

	    /// <summary>
	    /// Строка, выводимая в пользовательском интерфейсе
	    /// </summary>
	    public override string ConfigurationUIString
	    {
		    get
		    {
			    return this.OutputFormat.ConfigurationUIString;
		    }
	    }

	    /// <summary>
	    /// Имеются ли ошибочно обработанные новости
	    /// </summary>
	    public override Boolean HasFailedNews
	    {
		    get
		    {
			    // A null list and an empty list both mean there is no failed news.
			    return this.OutputFormat.Configuration.FailedNewsIds != null &&
			           this.OutputFormat.Configuration.FailedNewsIds.Count > 0;
		    }
	    }

	    /// <summary>
		/// Конфигурация плагина
		/// </summary>
		protected override Configuration PluginConfiguration
		{
			get { return this.OutputFormat.Configuration; }
			set { this.OutputFormat.Configuration = value; }
		}

	    /// <summary>
	    /// Устанавливает культуру
	    /// </summary>
	    /// <param name="culture">Культура</param>
	    public override void SetCulture(System.Globalization.CultureInfo culture)
	    {
		    this.OutputFormat.CurrentCulture = culture;
	    }

	    /// <summary>
	    /// Добавляет идентификатор новости в список ошибочных для способа вывода
	    /// </summary>
	    /// <param name="newsId">Идентификатор новости</param>
	    public override void AddFailedNewsId(String newsId)
	    {
		    // An empty string is also rejected, though the exception is ArgumentNullException.
		    if (String.IsNullOrEmpty(newsId))
			    throw new ArgumentNullException("newsId");

		    // Uses the base syncRoot, which also guards the sleep flag.
		    lock (this.syncRoot)
		    {
			    if (this.OutputFormat != null && this.OutputFormat.Configuration != null)
			    {
				    // The list is created on first use, so it only exists after the first failure.
				    if (this.OutputFormat.Configuration.FailedNewsIds == null)
					    this.OutputFormat.Configuration.FailedNewsIds = new System.Collections.Generic.List<String>();

				    // Duplicates are not stored, so each id is listed and logged once.
				    if (!this.OutputFormat.Configuration.FailedNewsIds.Contains(newsId))
				    {
					    this.OutputFormat.Configuration.FailedNewsIds.Add(newsId);
					    this.Logger.WriteToLog(String.Format("Новость {0} добавлена в список ошибочных для формата вывода", newsId), TraceEventType.Information);
				    }
			    }
		    }

	    }

	    /// <summary>
	    /// Удаляет идентификатор новости в списка ошибочных для способа вывода
	    /// </summary>
	    /// <param name="newsId">Идентификатор новости</param>
	    public override void RemoveFailedNewsId(String newsId)
	    {
		    if (String.IsNullOrEmpty(newsId))
			    throw new ArgumentNullException("newsId");

		    lock (this.syncRoot)
		    {
			    // An id that is absent or unknown is silently ignored.
			    if (this.OutputFormat != null && this.OutputFormat.Configuration != null &&
			        this.OutputFormat.Configuration.FailedNewsIds != null &&
			        this.OutputFormat.Configuration.FailedNewsIds.Contains(newsId))
			    {
				    this.OutputFormat.Configuration.FailedNewsIds.Remove(newsId);
				    this.Logger.WriteToLog(String.Format("Новость {0} удалена из списка ошибочных для формата вывода", newsId),
					    TraceEventType.Information);
			    }
		    }
	    }

	    /// <summary>
	    /// Устанавливает ссылку на плагин-родитель
	    /// </summary>
	    /// <param name="parentPlugin">Плагин-родитель</param>
	    public override void SetParentPluginRef(IPlugin parentPlugin)
	    {
		    // Only a data source can be the parent. Any other plugin, and null, raises
		    // ArgumentException.
		    IDataSource ds = parentPlugin as IDataSource;
		    if (ds == null)
		    {
			    throw new ArgumentException("parentPlugin не является IDataSource");
		    }

		    this.OutputFormat.DataSource = ds;
	    }

	    /// <summary>
	    /// Получает визуальный контрол для настройки плагинов на форме aggregatorsetup
	    /// </summary>
	    /// <returns>Визуальный контрол плагина</returns>
	    internal override Public.Forms.ConfigurationControlBase GetConfigControl()
	    {
		    return this.OutputFormat.GetConfigurationControl();
	    }

	    /// <summary>
	    /// Тип плагина
	    /// </summary>
	    internal override PluginTypes PluginType
	    {
		    get { return PluginTypes.OutputFormat; }
	    }

	    /// <summary>
	    /// Тип конфигурации
	    /// </summary>
	    protected override Type ConfigurationType
	    {
		    // Builds a default configuration just to learn its runtime type. GetConfiguration
		    // creates an instance of this type when loading fails.
		    get { return this.OutputFormat.GetDefaultConfiguration().GetType(); }
	    }

	    /// <summary>
	    /// Клиент DALVOBEX WebService
	    /// </summary>
	    internal override IBriraraWebServiceClient BriraraWebServiceClient
	    {
		    get { return this.OutputFormat.BriraraWebServiceClient; }
		    set { this.OutputFormat.BriraraWebServiceClient = value; }
	    }

		/// <summary>
		/// Устанавливает настройки прокси
		/// </summary>
		/// <param name="proxyConfiguration">Настройки прокси</param>
		public override void SetProxySettings(ProxyConfiguration proxyConfiguration)
		{
			this.OutputFormat.ProxySettings = proxyConfiguration.Proxy;
		}

		/// <summary>
		/// Устанавливает настройки SMTP-сервера
		/// </summary>
		public override void SetSmtpSettings(SmtpSettings smtpSettings)
		{
			this.OutputFormat.SmtpSettings = smtpSettings;
		}

		/// <summary>
		/// Устанавливает настройки логгирования
		/// </summary>
		public override void SetLogSettings(ILog log)
		{
			this.OutputFormat.Logger = log;
		}
	}
}
