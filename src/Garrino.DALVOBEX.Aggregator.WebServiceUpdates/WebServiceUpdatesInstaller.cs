/*
 * Checks a web service for a newer application version and downloads its files into the configured
 * update folder. CheckUpdate compares the remote version with the running one and caches the info
 * only when there is something to install. InstallUpdate reuses that cache or runs CheckUpdate
 * itself, empties the folder, fetches the file contents through the repository and writes each
 * file under that folder. All failures reach callers as ApplicationUpdateException.
 */
using System;
using System.IO;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.Utilites.FileSystem;
using Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServiceUpdates
{
	/// <summary>
	///     Загрузчик обновлений приложения с веб-сервиса
	/// </summary>
	public class WebServiceUpdatesInstaller : IUpdatesInstaller
	{
		private readonly ILog logger;

		private ApplicationUpdateInfo cachedUpdateInfo;
		private IUpdatesRepository updatesRepository;

		public WebServiceUpdatesInstaller(ILog logger)
		{
			if (logger == null)
				throw new ArgumentNullException("logger");

			this.logger = logger;
		}

		public IUpdatesRepository UpdatesRepository
		{
			get
			{
				// Created on first read from the configured service URL and proxy.
				if (updatesRepository == null)
					updatesRepository = new BriraraUpdatesWebServiceClient(Settings.Default.AggregatorUpdatesWebServiceUrl,
																	   ApplicationSettingsContext.Current.ProxyConfiguration.Proxy);

				return updatesRepository;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				
				// Any earlier read of the getter has already filled the field, so a replacement
				// must be assigned before the first check or install.
				if (updatesRepository != null)
					throw new InvalidOperationException("UpdatesRepository уже задан");

				updatesRepository = value;
			}
		}

		public bool CheckUpdate()
		{
			try
			{
				var updateInfo = UpdatesRepository.GetUpdateInfo();
				// A newer version with an empty file list counts as no update.
				var hasUpdate = (updateInfo.ApplicationVersion > ApplicationSettingsContext.Current.ApplicationVersion)
					   && (updateInfo.UpdateFilesInfo.Length > 0);
				// Only an update to install is kept for InstallUpdate, which asks again otherwise.
				cachedUpdateInfo = hasUpdate ? updateInfo : null;
				return hasUpdate;
			}
			catch (Exception e)
			{
				throw new ApplicationUpdateException(Resource.UpdatesCheckFailedMessage, e,
													 ErrorCode.UpdatesLoadingFailed);
			}
		}

		public void InstallUpdate()
		{
			try
			{
				// When CheckUpdate returns true it has filled cachedUpdateInfo, so the later use
				// of the cache is non-null.
				if ((cachedUpdateInfo == null) && !CheckUpdate())
					throw new ApplicationUpdateException(Resource.NoUpdatesMessage, ErrorCode.UpdatesInstallationFailed);

				var updateDirectory = Directory.Exists(ApplicationSettingsContext.Current.UpdateFolder)
										  ? new DirectoryInfo(ApplicationSettingsContext.Current.UpdateFolder)
										  : Directory.CreateDirectory(ApplicationSettingsContext.Current.UpdateFolder);

				// Leftovers from an earlier download are removed before any file is written.
				FileSystemHelper.ClearDirectory(updateDirectory);

				var files = UpdatesRepository.GetUpdateFilesContent(cachedUpdateInfo.UpdateFilesInfo);

				foreach (var fullFileInfo in files)
				{
					if (fullFileInfo != null)
					{
						// Resolving the full path turns a relative path such as ..\x into one
						// outside the folder, which the check below rejects. A rejected entry or a
						// null entry clears the folder, so no partial update is left behind.
						var filePath = Path.GetFullPath(String.Format("{0}\\{1}", updateDirectory.FullName, fullFileInfo.RelativeFilePath));
						if (!IsInsideDirectory(updateDirectory.FullName, filePath))
						{
							FileSystemHelper.ClearDirectory(updateDirectory);
							throw new ApplicationUpdateException(Resource.UpdateFileLoadFailedMessage,
																 ErrorCode.UpdatesInstallationFailed);
						}

						FileSystemHelper.CreateSubfolderForFile(updateDirectory.FullName, fullFileInfo);
						File.WriteAllBytes(filePath, fullFileInfo.Content);

					}
					else
					{
						FileSystemHelper.ClearDirectory(updateDirectory);
						throw new ApplicationUpdateException(Resource.UpdateFileLoadFailedMessage,
															 ErrorCode.UpdatesInstallationFailed);
					}
				}
			}
			catch (ApplicationUpdateException)
			{
				// Rethrown unchanged so its specific message and code are not rewrapped as a
				// generic load failure.
				throw;
			}
			catch (Exception e)
			{
				throw new ApplicationUpdateException(Resource.UpdateLoadFailedMessage, e,
													 ErrorCode.UpdatesInstallationFailed);
			}
		}

		private static bool IsInsideDirectory(string directoryPath, string filePath)
		{
			// The trailing separator is appended to prevent prefix clashes. For C:\Upd the base
			// becomes C:\Upd\, so C:\Upd2\a.dll fails the check while C:\Upd\a.dll passes.
			var basePath = Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
						   + Path.DirectorySeparatorChar;
			return filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}
	}
}
