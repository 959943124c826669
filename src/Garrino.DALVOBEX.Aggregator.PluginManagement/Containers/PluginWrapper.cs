using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Containers
{
	/// <summary>
	/// Класс, инкапсулирующий плагин
	/// </summary>
	public abstract class PluginWrapper : ImmortalMarshalByRefObject
	{
		/// <summary>
		/// Сборка, содержащая плагин
		/// </summary>
		private Assembly pluginAssembly;

		/// <summary>
		/// Таймер "сна" плагина
		/// </summary>
		private System.Threading.Timer _sleepTimer;

		/// <summary>
		/// Менеджер конфигурации
		/// </summary>
		private IConfigurationManager configurationManager;

		/// <summary>
		/// Объект синхронизации
		/// </summary>
		protected object syncRoot = new object();

		/// <summary>
		/// Ссылка на плагин
		/// </summary>
		public abstract IPlugin PluginRef { get; }

		/// <summary>
		/// Уникальный идентификатор плагина
		/// </summary>
		public abstract Guid PluginKey { get; }

		/// <summary>
		/// Уникальный идентификатор плагина-родителя
		/// </summary>
		public abstract Guid ParentPluginKey { get; }

		/// <summary>
		/// Имя плагина
		/// </summary>
		public abstract String PluginName { get; }

		/// <summary>
		/// Строка, выводимая в пользовательском интерфейсе
		/// </summary>
		public abstract String ConfigurationUIString { get; }

		/// <summary>
		/// Имеются ли ошибочно обработанные новости
		/// </summary>
		public abstract Boolean HasFailedNews { get; }

		/// <summary>
		/// Признак того, что объект спит
		/// </summary>
		protected Boolean IsSleeping { get; private set; }

		/// <summary>
		/// Конфигурация плагина
		/// </summary>
		protected abstract Configuration PluginConfiguration { get; set; }

		/// <summary>
		/// Логгер
		/// </summary>
		internal ILog Logger { get; set; }

		/// <summary>
		/// Клиент DALVOBEX WebService
		/// </summary>
		internal abstract IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

		/// <summary>
		/// Имя файла сборки, содержащей плагин
		/// </summary>
		internal String AssemblyFileName
		{
			get
			{
				if (this.pluginAssembly != null)
				{
					return Path.GetFileName(this.pluginAssembly.Location);
				}

				return null;
			}
		}

		/// <summary>
		/// Тип плагина
		/// </summary>
		internal abstract PluginTypes PluginType { get; }

		/// <summary>
		/// Тип конфигурации
		/// </summary>
		protected abstract Type ConfigurationType { get; }

		/// <summary>
		/// Устанавливает настройки прокси
		/// </summary>
		/// <param name="proxyConfiguration">Настройки прокси</param>
		public abstract void SetProxySettings(DomainObjects.Configuration.ProxyConfiguration proxyConfiguration);

		/// <summary>
		/// Устанавливает настройки SMTP-сервера
		/// </summary>
		public abstract void SetSmtpSettings(SmtpSettings smtpSettings);

		/// <summary>
		/// Устанавливает настройки логгирования
		/// </summary>
		public abstract void SetLogSettings(ILog log);

		/// <summary>
		/// Устанавливает культуру
		/// </summary>
		/// <param name="culture">Культура</param>
		public abstract void SetCulture(CultureInfo culture);

		/// <summary>
		/// Добавляет идентификатор новости в список ошибочных для способа вывода
		/// </summary>
		/// <param name="newsId">Идентификатор новости</param>
		public abstract void AddFailedNewsId(String newsId);

		/// <summary>
		/// Удаляет идентификатор новости в списка ошибочных для способа вывода
		/// </summary>
		/// <param name="newsId">Идентификатор новости</param>
		public abstract void RemoveFailedNewsId(String newsId);

		/// <summary>
		/// Устанавливает ссылку на плагин-родитель. 
		/// Для источников данных метод пустой.
		/// </summary>
		/// <param name="parentPlugin">Плагин-родитель</param>
		public abstract void SetParentPluginRef(IPlugin parentPlugin);

		/// <summary>
		/// Получает визуальный контрол для настройки плагинов на форме aggregatorsetup
		/// </summary>
		/// <returns>Визуальный контрол плагина</returns>
		internal abstract Public.Forms.ConfigurationControlBase GetConfigControl();


		/// <summary>
		/// Subscribes before the subclass constructor runs, so a plugin that raises
		/// ConfigurationUpdated this early reaches a handler whose configuration manager is still
		/// null until LoadConfiguration has run.
		/// </summary>
		protected PluginWrapper(IPlugin plugin)
		{
			plugin.ConfigurationUpdated += this.PluginOnConfigurationUpdated;
			this.pluginAssembly = plugin.GetType().Assembly;
		}

		/// <summary>
		/// Выполняет синхронизацию конфигурации плагина
		/// </summary>
		public void SyncConfiguration()
		{
			this.PluginRef.SyncConfiguration();
		}

		/// <summary>
		/// "Усыпляет" плагин на заданное время
		/// </summary>
		/// <param name="timeoutSeconds">Таймаут (в секундах)</param>
		public void Sleep(Int32 timeoutSeconds)
		{
			// The flag is set before the timer exists, so ProcessNews and GetProducts turn work
			// away from this point on.
			this.SetSleepStatus(true);

			// A sleep still pending is replaced, so its timer neither wakes the plugin early nor
			// stays undisposed.
			if (this._sleepTimer != null)
				this._sleepTimer.Dispose();

			// A zero period makes the timer fire once. The callback clears the flag, logs the
			// wake-up and disposes its own timer, which starts only once it is stored, so a zero
			// timeout finds it too. For example, Sleep(90) keeps the plugin asleep for one and a
			// half minutes.
			System.Threading.Timer sleepTimer = null;
			sleepTimer = this._sleepTimer = new System.Threading.Timer
				(
					(o) =>
					{
						this.SetSleepStatus(false);
						this.Logger.WriteToLog(String.Format("Plugin {0} is awaked", this.PluginName),
							TraceEventType.Information);
						sleepTimer.Dispose();
					},
					null,
					Timeout.Infinite,
					Timeout.Infinite
				);
			sleepTimer.Change(new TimeSpan(0, 0, 0, timeoutSeconds), TimeSpan.Zero);
		}

		#region Методы для работы с конфигурацией

		/// <summary>
		/// Загружает конфигурацию текущего плагина из database
		/// </summary>
		internal void LoadConfiguration(IConfigurationManager cfgManager)
		{
			// Keeps the manager for later saves that the plugin starts through
			// ConfigurationUpdated.
			if (cfgManager == null)
				throw new ArgumentNullException("cfgManager");

			this.configurationManager = cfgManager;

			// Falls back to a fresh default configuration when loading by key fails, so the plugin
			// always gets a configuration object.
			this.PluginConfiguration = GetConfiguration(cfgManager);
		}

		/// <summary>
		/// Вызывает окно конфигурации плагина
		/// </summary>
		/// <param name="cfgManager">Менеджер конфигурации</param>
		/// <param name="maxWindowSize">Максимальные размеры диалогового окна</param>
		/// <returns>Признак успешного сохранения конфигурации плагина</returns>
		internal Boolean ConfigurePlugin(IConfigurationManager cfgManager, Size maxWindowSize)
		{
			if (cfgManager == null)
				throw new ArgumentNullException("cfgManager");

			// скопируем текущую конфигурацию плагина (если еще были изменения, но были отменены ОК в диалоге SetupApp - вернемся к последней сохраненной конфигурации)
			ConfigurationControlBase configControl = GetConfigControl();

			// Keeps the reference held before the dialog opens, so a cancelled dialog can put it
			// back on the control.
			Configuration copyCfg = configControl.Configuration;

			// создаем диалоговое окно и настраиваем плагин
			Form configDialog = GetConfigurationForm(maxWindowSize, configControl);

			Boolean configUpdated = false;
			// Blocks until the user closes the modal dialog. OK or Cancel come from the control's
			// buttons, which are wired in GetConfigurationForm.
			if (configDialog.ShowDialog() == DialogResult.OK)
			{
				// синхронизируем конфигурацию для плагина и сохраняем её
				this.PluginRef.SyncConfiguration();
				// A failed save returns false and is logged rather than thrown, so the caller only
				// sees the flag.
				configUpdated = SaveConfiguration(cfgManager, configControl.Configuration);
			}
			else
			{
				// вернем значение конфигурации плагина
				configControl.Configuration = copyCfg;
			}

			return configUpdated;
		}

		/// <summary>
		/// Обработчик события, реализуемого в плагине при изменении конфигурации
		/// </summary>
		/// <param name="sender">Отправитель сообщения - плагин</param>
		/// <param name="eventArgs">Аргументы</param>
		private void PluginOnConfigurationUpdated(object sender, EventArgs eventArgs)
		{
			// Saves through the manager stored by LoadConfiguration, taking the configuration
			// object straight from the plugin.
			this.SaveConfiguration(this.configurationManager, this.PluginRef.Configuration);
		}

		/// <summary>
		/// Получает конфигурацию плагина
		/// </summary>
		/// <param name="cfgManager">Конфигурационный менеджер</param>
		/// <returns>Конфигурация плагина</returns>
		private Configuration GetConfiguration(IConfigurationManager cfgManager)
		{
			if (cfgManager == null)
				throw new ArgumentNullException("cfgManager");

			// Any load failure, such as a missing record or an unreadable one, falls back to a new
			// instance of ConfigurationType. That type must therefore have a public parameterless
			// constructor.
			try
			{
				return cfgManager.GetConverter().LoadConfigurationByKey(this.PluginKey, this.ConfigurationType);
			}
			catch
			{
				// The as cast yields null if ConfigurationType does not derive from Configuration.
				return Activator.CreateInstance(this.ConfigurationType) as Configuration;
			}
		}

		/// <summary>
		/// Возвращает текущую конфигурацию плагина
		/// </summary>
		/// <returns>Текущая конфигурация</returns>
		public Configuration GetCurrentConfiguration()
		{
			return this.PluginConfiguration;
		}

		/// <summary>
		/// Сохраняет конфигурацию плагина в database
		/// </summary>
		/// <param name="cfgManager">Менеджер конфигурации</param>
		/// <param name="configuration">Конфигурация</param>
		/// <returns>Признак успешного сохранения конфигурации</returns>
		private Boolean SaveConfiguration(IConfigurationManager cfgManager, Configuration configuration)
		{
			// Assigns the configuration to the plugin before saving, so the plugin keeps the new
			// values even if the save then fails.
			this.PluginConfiguration = configuration;
			return this.SaveCurrentConfiguration(cfgManager);
		}

		/// <summary>
		/// Сохраняет текущую конфигурацию плагина в database
		/// </summary>
		/// <param name="cfgManager">Менеджер конфигурации</param>
		/// <returns>Признак успешного сохранения конфигурации</returns>
		internal Boolean SaveCurrentConfiguration(IConfigurationManager cfgManager)
		{
			if (cfgManager == null)
				throw new ArgumentNullException("cfgManager");

			try
			{
				// Persists whatever PluginConfiguration holds at this moment, which may differ
				// from an earlier snapshot.
				cfgManager.GetConverter().UpdateConfigurationManager(this.PluginConfiguration);
				return true;
			}
			catch (Exception ex)
			{
				Logger.WriteToLog(
					new Public.Exceptions.BaseAggregatorException(null, ex, Public.ErrorCode.CannotSave,
						Public.ModuleCode.ConfigurationManager), null);
				return false;
			}
		}

		/// <summary>
		/// Получает диалоговое окно с конфигурацией
		/// </summary>
		/// <param name="maxWindowSize">Максимальные размеры диалогового окна</param>
		/// <param name="configControl">Визуальный контрол конфигурации плагина</param>
		/// <returns>Форма с конфигурацией</returns>
		private Form GetConfigurationForm(Size maxWindowSize, ConfigurationControlBase configControl)
		{
			// Padding of 10 by 30 pixels leaves room for the border and the caption around the
			// control. For example, a 400x300 control gives a 410x330 form, capped by
			// maxWindowSize, with scrolling beyond that.
			Form configForm = new Form()
				{
					StartPosition = FormStartPosition.CenterParent,
					MaximumSize = maxWindowSize,
					Size = new System.Drawing.Size(configControl.Size.Width + 10, configControl.Size.Height + 30),
					AutoScroll = true,
					SizeGripStyle = SizeGripStyle.Hide,
					FormBorderStyle = FormBorderStyle.FixedSingle
				};

			configForm.MaximizeBox = configForm.MinimizeBox = false;
			configForm.ShowIcon = false;
			configForm.Text = this.PluginName;
			configForm.Controls.Add(configControl);

			// Enter and Esc act through the control's own buttons, so they close the dialog with
			// the same DialogResult as a click.
			configForm.AcceptButton = configControl.OkButton;
			configForm.CancelButton = configControl.CancelButton;

			return configForm;
		}

        #endregion методы для работы с конфигурацией

        /// <summary>
        /// Устанавливает признак того, что объект спит
        /// </summary>
        /// <param name="isSleeping">Признак сна</param>
        private void SetSleepStatus(Boolean isSleeping)
        {
            // The same lock also guards the failed-news lists in OutputFormatWrapper, so a flag
            // change waits for any list update in progress.
            lock (this.syncRoot)
            this.IsSleeping = isSleeping;
        }
    }
}
