/*
 * Lists and installs plugins from the updates web service into the Plugins folder of the
 * application folder. GetAvailablePlugins caches the server's list and marks entries whose file
 * already exists locally. InstallPlugin downloads one file, writes it there and updates the model
 * it was given. Every server call goes through a new client built from the configured updates URL
 * and the current proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;
using Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServiceUpdates
{
	/// <summary>
	///     Установщик плагинов, которые предлагает веб-сервис, в папку Plugins папки приложения
	/// </summary>
	public class WebServicePluginsInstaller : IPluginsInstaller
	{
		private const string PLUGINS_FOLDER_NAME = "Plugins";

		private readonly ILog logger;
		private PluginDataModel[] availablePlugins;

		public WebServicePluginsInstaller(ILog logger)
		{
			if (logger == null)
				throw new ArgumentNullException("logger");

			this.logger = logger;
		}

		private static string PluginsFolder
		{
			get { return FileSystemHelper.GetPathForItemInAppFolder(PLUGINS_FOLDER_NAME); }
		}

		/// <summary>
		/// Built on each access, so the proxy is read again for every server call.
		/// </summary>
		private static BriraraUpdatesWebServiceClient Client
		{
			get
			{
				return new BriraraUpdatesWebServiceClient(Settings.Default.AggregatorUpdatesWebServiceUrl,
														  ApplicationSettingsContext.Current.ProxyConfiguration.Proxy);
			}
		}

		public PluginDataModel[] GetAvailablePlugins(bool forceRefresh)
		{
			// The list is fetched only the first time or when forceRefresh is true. Otherwise the
			// cached array is returned as is, including any IsInstalled flags set since.
			if (availablePlugins == null || forceRefresh)
			{
				var plugins = Client.GetPluginsList();
				foreach (var plugin in plugins)
				{
					plugin.IsInstalled = File.Exists(Path.Combine(PluginsFolder, plugin.FileName));
				}

				availablePlugins = plugins;
			}

			return availablePlugins;
		}

		public bool InstallPlugin(PluginDataModel plugin)
		{
			// Only the file name part is kept, so "x/y.dll" is requested as "y.dll" and written
			// directly into Plugins.
			var fileName = Path.GetFileName(plugin.FileName);
			var filePath = Path.Combine(PluginsFolder, fileName);

			Directory.CreateDirectory(PluginsFolder);
			File.WriteAllBytes(filePath, Client.GetPluginFile(fileName));

			// From here on FileName holds the full local path, not the server's name.
			plugin.FileName = filePath;
			plugin.IsInstalled = true;
			logger.WriteToLog(string.Format("Установлен плагин {0} ({1})", plugin.PluginName, filePath), TraceEventType.Information);
			// Always true: a failed download or write throws instead of returning false.
			return true;
		}
	}
}
