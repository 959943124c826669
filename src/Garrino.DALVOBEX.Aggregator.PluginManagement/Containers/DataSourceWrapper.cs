using System;
using System.Collections.Generic;
using System.Diagnostics;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Configuration;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
	/// <summary>
	/// Класс объекта, содержащего ссылку на экземпляр плагина "источник данных"
	/// </summary>
	public class DataSourceWrapper : PluginWrapper
	{
		/// <summary>
		/// Источник данных
		/// </summary>
		public IDataSource DataSource { get; private set; }

		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="dataSource">Ссылка на источник данных</param>
		internal DataSourceWrapper(IDataSource dataSource)
			: base(dataSource)
		{
			if (dataSource == null)
				throw new ArgumentNullException("dataSource");

			this.DataSource = dataSource;

			this.DataSource.NewsLoaded += this.DataSourceOnNewsLoaded;
		}

		/// <summary>
		/// Обработчик события, транслирующего нижнее событие плагина
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="newsLoadedEventArgs">Аргументы события</param>
		private void DataSourceOnNewsLoaded(object sender, NewsLoadedEventArgs newsLoadedEventArgs)
		{
			this.OnNewsLoaded(newsLoadedEventArgs);
		}

		/// <summary>
		/// Ссылка на плагин
		/// </summary>
		public override IPlugin PluginRef
		{
			get
			{
				return this.DataSource;
			}
		}

		/// <summary>
		/// Уникальный идентификатор плагина
		/// </summary>
		public override Guid PluginKey
		{
			get
			{
				return (this.DataSource != null)
					? this.DataSource.UniqueKey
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
				return Guid.Empty;
			}
		}
		
		/// <summary>
		/// Имя плагина
		/// </summary>
		public override String PluginName
		{
			get
			{
				return this.DataSource.PluginName;
			}
		}

		/// <summary>
		/// Строка, выводимая в пользовательском интерфейсе
		/// </summary>
		public override string ConfigurationUIString
		{
			get
			{
				return this.DataSource.ConfigurationUIString;
			}
		}

		/// <summary>
		/// Имеются ли ошибочно обработанные новости
		/// </summary>
		public override Boolean HasFailedNews
		{
			get
			{
				return this.DataSource.Configuration.FailedNewsIds != null &&
				       this.DataSource.Configuration.FailedNewsIds.Count > 0;
			}
		}

		/// <summary>
		/// Конфигурация плагина
		/// </summary>
		protected override Configuration PluginConfiguration
		{
			get { return this.DataSource.Configuration; }
			set { this.DataSource.Configuration = value; }
		}

		/// <summary>
		/// Клиент DALVOBEX WebService
		/// </summary>
		internal override IBriraraWebServiceClient BriraraWebServiceClient
		{
			get { return this.DataSource.BriraraWebServiceClient; }
			set { this.DataSource.BriraraWebServiceClient = value; }
		}

		/// <summary>
		/// Получает визуальный контрол для настройки плагинов на форме aggregatorsetup
		/// </summary>
		internal override Public.Forms.ConfigurationControlBase GetConfigControl()
		{
			return this.DataSource.GetConfigurationControl();
		}

		/// <summary>
		/// Очередь продуктов новостей (создается специально для каждого запроса перезагрузки)
		/// </summary>
		private Queue<NewsProductInfo> productsQueue;

		/// <summary>
		/// Guards both the failed-news list and the products queue of this wrapper. This is
		/// separate from the base syncRoot.
		/// </summary>
		private object locker = new object();

		/// <summary>
		/// Отметка обновления для Update-запросов
		/// </summary>
		private string UpdateMark
		{
			get
			{
				if (this.DataSource != null && this.DataSource.Configuration != null)
				{
					return this.DataSource.Configuration.UpdateMark;
				}
				return null;
			}
			set
			{
				if (this.DataSource != null && this.DataSource.Configuration != null)
				{
					this.DataSource.Configuration.UpdateMark = value;
				}
			}
		}


		/// <summary>
		/// Получает перечислитель продуктов новостей, загружаемых из источника данных
		/// </summary>
		/// <returns>Перечислитель продуктов или null, если продуктов нет либо плагин спит</returns>
		public ResultEnumerator GetProducts()
		{
			// A sleeping source yields null, the same as a source with no products, so callers
			// cannot tell the two apart.
			if (this.IsSleeping)
			{
				this.Logger.WriteToLog(String.Format("Plugin {0} is sleeping", this.PluginName), TraceEventType.Information);
				return null;
			}

			// Works on a local copy so the stored mark only changes after the source has returned
			// a list.
			string updateMarkLocalCopy = UpdateMark;

			string[] productsIds = DataSource.GetProductsIdsList(ref updateMarkLocalCopy);

			// A null list leaves UpdateMark untouched, so the next request repeats from the same
			// mark.
			if (productsIds == null)
			{
				return null;
			}

			UpdateMark = updateMarkLocalCopy; //проставляем отметку обновления в случае успеха

			// A new queue is made for each request. Capacity covers the new ids only, since
			// reloaded failed ids are added as well.
			productsQueue = new Queue<NewsProductInfo>(productsIds.Length);

			Action<string[]> productsLoader = FillProductsQueue;
			// Products are fetched on a thread-pool thread while the caller already pulls results
			// from the enumerator.
			IAsyncResult productLoaderResult = productsLoader.BeginInvoke(productsIds, null, null);

			return new ResultEnumerator(() =>
				{
					NewsProductInfo nitem = null;

					// Keeps polling until the loader has finished and the queue is drained. Only
					// then is the end signalled with null.
					while (!productLoaderResult.IsCompleted || this.productsQueue.Count > 0)
					{
						try
						{
							lock (locker)
							{
								if (this.productsQueue.Count > 0)
								{
									nitem = this.productsQueue.Dequeue();
								}
							}
						}
						catch
						{
							continue;
						}

						if (nitem != null)
							return nitem;
					}

					// EndInvoke rethrows any exception raised inside FillProductsQueue to the
					// consumer.
					productsLoader.EndInvoke(productLoaderResult);
					return null;
				});
		}

		/// <summary>
		/// Устанавливает культуру
		/// </summary>
		/// <param name="culture">Культура</param>
		public override void SetCulture(System.Globalization.CultureInfo culture)
		{
			this.DataSource.CurrentCulture = culture;
		}

		/// <summary>
		/// Добавляет идентификатор новости в список ошибочных источника данных
		/// </summary>
		/// <param name="newsId">Идентификатор новости</param>
		public override void AddFailedNewsId(String newsId)
		{
			if (String.IsNullOrEmpty(newsId))
				throw new ArgumentNullException("newsId");

			lock (locker)
			{
				if (this.DataSource != null && this.DataSource.Configuration != null)
				{
					if (this.DataSource.Configuration.FailedNewsIds == null)
						this.DataSource.Configuration.FailedNewsIds = new List<String>();

					if (!this.DataSource.Configuration.FailedNewsIds.Contains(newsId))
					{
						this.DataSource.Configuration.FailedNewsIds.Add(newsId);
						this.Logger.WriteToLog(String.Format("Новость {0} добавлена в список ошибочных для источника данных", newsId),
							TraceEventType.Information);
					}
				}
			}
		}

		/// <summary>
		/// Удаляет идентификатор новости из списка ошибочных источника данных
		/// </summary>
		/// <param name="newsId">Идентификатор новости</param>
		public override void RemoveFailedNewsId(String newsId)
		{
			if (String.IsNullOrEmpty(newsId))
				throw new ArgumentNullException("newsId");

			lock (locker)
			{
				if (this.DataSource != null && this.DataSource.Configuration != null &&
				    this.DataSource.Configuration.FailedNewsIds != null &&
				    this.DataSource.Configuration.FailedNewsIds.Contains(newsId))
				{
					this.DataSource.Configuration.FailedNewsIds.Remove(newsId);
					this.Logger.WriteToLog(String.Format("Новость {0} удалена из списка ошибочных для источника данных", newsId),
						TraceEventType.Information);
				}
			}
		}

		/// <summary>
		/// Устанавливает ссылку на плагин-родитель. Для источников данных метод пустой.
		/// </summary>
		/// <param name="parentPlugin">Плагин-родитель</param>
		public override void SetParentPluginRef(IPlugin parentPlugin)
		{
		}

		/// <summary>
		/// Событие, сообщающее о загрузке новости
		/// </summary>
		public event EventHandler<NewsLoadedEventArgs> NewsLoaded;

		/// <summary>
		/// Событие, сообщающее о загрузке новости
		/// </summary>
		public void OnNewsLoaded(NewsLoadedEventArgs e)
		{
			// Copies the delegate first, so a handler removed on another thread between the check
			// and the call cannot cause a null call.
			var handler = this.NewsLoaded;

			// Raises the event with a null sender rather than the wrapper or the plugin.
			if (handler != null)
				handler(null, e);
		}

		/// <summary>
		/// Метод загрузки новостей в очередь
		/// </summary>
		/// <param name="productsIds">Идентификаторы продуктов</param>
		private void FillProductsQueue(String[] productsIds)
		{
			// Failed ids are queued first, marked as reloaded. The list is cleared up front, so an
			// id is only listed again if an output reports it anew through AddFailedNewsId.
			if (this.DataSource.Configuration.FailedNewsIds != null &&
			    this.DataSource.Configuration.FailedNewsIds.Count > 0)
			{
				// Takes a snapshot before clearing, because the list is emptied before the items
				// are fetched; both under the lock that AddFailedNewsId takes.
				String[] failedIds;
				lock (locker)
				{
					failedIds = this.DataSource.Configuration.FailedNewsIds.ToArray();
					this.DataSource.Configuration.FailedNewsIds.Clear();
				}
				FillProductsQueue(failedIds, true);
			}

			FillProductsQueue(productsIds, false);
		}

		/// <summary>
		/// Метод загрузки новостей в очередь с признаком перезагрузки
		/// </summary>
		/// <param name="productsIds">Идентификаторы продуктов</param>
		/// <param name="isReloaded">Признак перезагрузки</param>
		private void FillProductsQueue(String[] productsIds, Boolean isReloaded)
		{
			NewsProductInfo nitem = null;


			foreach (var s in productsIds)
			{
				nitem = this.DataSource.GetProductById(s);

				// Ids the source cannot resolve are dropped without being logged or listed.
				if (nitem != null)
				{
					nitem.IsReloaded = isReloaded;
					// Enqueue runs under the lock because the consumer dequeues from another
					// thread.
					lock (locker)
					{
						this.productsQueue.Enqueue(nitem);
					}
				}
			}
		}

		/// <summary>
		/// Тип плагина
		/// </summary>
		internal override PluginTypes PluginType
		{
			get { return PluginTypes.DataSource; }
		}

		/// <summary>
		/// Тип конфигурации
		/// </summary>
		protected override Type ConfigurationType
		{
			get { return this.DataSource.GetDefaultConfiguration().GetType(); }
		}

		/// <summary>
		/// Устанавливает настройки прокси
		/// </summary>
		/// <param name="proxyConfiguration">Настройки прокси</param>
		public override void SetProxySettings(ProxyConfiguration proxyConfiguration)
		{
			this.DataSource.ProxySettings = proxyConfiguration.Proxy;
		}

		/// <summary>
		/// Устанавливает настройки SMTP-сервера
		/// </summary>
		public override void SetSmtpSettings(SmtpSettings smtpSettings)
		{
		}

		/// <summary>
		/// Устанавливает настройки логгирования
		/// </summary>
		public override void SetLogSettings(Public.Interfaces.ILog log)
		{
            DataSource.Logger = this.Logger;
        }
	}
}
