/*
 * Client for the updates web service, built on fixed SOAP envelopes from Settings. Every public
 * method sends one request through Call, which posts via the base's WebServiceCall to
 * webServiceUrl and reads the whole reply as a string. List replies are parsed into elements by
 * tag name; file replies take the base64 content value and decode it to bytes. File paths and
 * names are XML-escaped before being put into the request templates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.WebServiceUpdates.Properties;
using FileInfo = Garrino.DALVOBEX.Aggregator.DomainObjects.Common.FileInfo;

namespace Garrino.DALVOBEX.Aggregator.WebServiceUpdates
{
	/// <summary>
	///     Клиент веб-сервиса обновлений: сведения об обновлении, файлы обновления и плагины
	/// </summary>
	public class BriraraUpdatesWebServiceClient : BriraraWebServiceClientBase, IUpdatesRepository
	{
		public BriraraUpdatesWebServiceClient(string webServiceUrl, IWebProxy proxy)
			: base(webServiceUrl, proxy)
		{
		}

		public ApplicationUpdateInfo GetUpdateInfo()
		{
			var response = Call("GetUpdateInfo", Settings.Default.GetUpdateInfoRequest);
			// Each file element needs name and path children. If one is missing, the indexer gives
			// null and InnerText throws NullReferenceException.
			var files = GetElements(response, "file")
				.Select(file => new FileInfo { FileName = file["name"].InnerText, FilePath = file["path"].InnerText })
				.ToArray();

			// The Version constructor throws on a malformed version string.
			return new ApplicationUpdateInfo(new Version(XmlHelper.GetValue(response, "version")), files);
		}

		/// <summary>
		///     Загружает каждый файл; его путь относительно папки приложения — папка и имя файла
		/// </summary>
		public FullFileInfo[] GetUpdateFilesContent(FileInfo[] updateFilesInfo)
		{
			// One request per file, sent in order as ToArray enumerates. Path "Plugins/" plus name
			// "a.dll" gives "Plugins/a.dll" as both the requested path and the full path, so
			// FilePath must carry its own trailing separator.
			return updateFilesInfo
				.Select(file => new FullFileInfo(file.FileName, file.FilePath + file.FileName,
					GetContent("GetUpdateFile", string.Format(Settings.Default.GetUpdateFileRequest, SecurityElement.Escape(file.FilePath + file.FileName)))))
				.ToArray();
		}

		/// <summary>
		///     Плагины, которые предлагает сервер
		/// </summary>
		public PluginDataModel[] GetPluginsList()
		{
			// An empty parentkey maps to Guid.Empty. The key must be a valid GUID and datasource
			// must read "true" or "false" (any case), or the Guid constructor or bool.Parse
			// throws.
			return GetElements(Call("GetPluginsList", Settings.Default.GetPluginsListRequest), "plugin")
				.Select(plugin => new PluginDataModel
				{
					PluginKey = new Guid(plugin["key"].InnerText),
					ParentPluginKey = string.IsNullOrEmpty(plugin["parentkey"].InnerText) ? Guid.Empty : new Guid(plugin["parentkey"].InnerText),
					PluginName = plugin["name"].InnerText,
					FileName = plugin["file"].InnerText,
					IsDataSource = bool.Parse(plugin["datasource"].InnerText)
				})
				.ToArray();
		}

		public byte[] GetPluginFile(string fileName)
		{
			return GetContent("GetPluginFile", string.Format(Settings.Default.GetPluginFileRequest, SecurityElement.Escape(fileName)));
		}

		private byte[] GetContent(string methodName, string request)
		{
			return Convert.FromBase64String(XmlHelper.GetValue(Call(methodName, request), "content"));
		}

		private string Call(string methodName, string request)
		{
			return WebServiceCall(response =>
			{
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}, (HttpWebRequest)WebRequest.Create(webServiceUrl), methodName, request);
		}

		private static IEnumerable<XmlElement> GetElements(string xml, string name)
		{
			// With XmlResolver set to null, loading a reply never fetches external DTDs or
			// entities.
			var document = new XmlDocument { XmlResolver = null };
			document.LoadXml(xml);
			// Matches elements at any depth in document order, and ToList takes a fixed copy of
			// the matches.
			return document.GetElementsByTagName(name).Cast<XmlElement>().ToList();
		}
	}
}
