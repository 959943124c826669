/*
 * Talks to a news web service over XML. Each operation authenticates through the inherited
 * session, fills a request template from the application settings, and creates an HttpWebRequest
 * that carries the shared sessionCookies. It then hands WebServiceCall a lambda that parses the
 * response and whose result WebServiceCall returns. A news id travels as one string: the news id
 * followed by selection ids, each prefixed by SEPARATOR. GetEntireNews splits that string back
 * apart and resolves the selection ids against the cached Feeds array, so GetNewsList or
 * GetAllSelections must have filled Feeds first. Changing credentials through UpdateSettings
 * discards the session cookies and raises SettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.Common.Net
{
	public class BriraraWebServiceClient : BriraraWebServiceClientBase, IBriraraWebServiceClient
	{
		#region Private Classes

		/// <summary>
		/// Holds the response node found by a parsing lambda, or null when none was found, so the
		/// caller can tell a missing node from a returned one.
		/// </summary>
		private class NewsXmlResult
		{
			public XmlNode NewsXml { get; set; }

			public NewsXmlResult()
			{
				NewsXml = null;
			}

			public NewsXmlResult(XmlNode newsXml)
			{
				NewsXml = newsXml;
			}
		}

		#endregion

		#region Consts

		/// <summary>
		/// Joins a news id with its selection ids into one string; news 123 with selections 7 and 9
		/// becomes "123#;7#;9".
		/// </summary>
		private const string SEPARATOR = "#;";

		#endregion

		#region Constructors

		public BriraraWebServiceClient(string webServiceUrl, IWebProxy proxy, string userName, string password)
			: base(webServiceUrl, proxy)
		{
			CurrentUserName = userName;
			CurrentUserPassword = password;

			// On every application settings change, the current proxy configuration is passed to
			// UpdateProxy.
			ApplicationSettingsContext.Current.SettingsChanged += (_, __) => UpdateProxy(ApplicationSettingsContext.Current.ProxyConfiguration.Proxy);
		}

		#endregion

		#region Properties

		public string CurrentUserName { get; private set; }

		public string CurrentUserPassword { get; private set; }

		public string CurrentWebServiceUrl
		{
			get { return webServiceUrl; }
		}

		#endregion

		#region Operations

		/// <summary>
		/// User name and URL are compared ignoring case, but the password is compared exactly. For
		/// example, "Admin" to "admin" with the same password and URL changes nothing and raises no
		/// event. Only when something differs are all three values replaced and subscribers
		/// notified.
		/// </summary>
		public void UpdateSettings(string webServiceUrl, string userName, string password)
		{
			if (
				string.Compare(CurrentUserName, userName, true, CultureInfo.InvariantCulture) != 0 ||
				string.Compare(CurrentUserPassword, password, false, CultureInfo.InvariantCulture) != 0 ||
				string.Compare(this.webServiceUrl, webServiceUrl, true, CultureInfo.InvariantCulture) != 0
				)
			{
				CurrentUserName = userName;
				CurrentUserPassword = password;
				this.webServiceUrl = webServiceUrl;
				// Drops the cookies of the session opened with the old credentials.
				sessionCookies = null;

				OnCredentialsChanged(new SettingsChangedEventArgs(userName, webServiceUrl));
			}
		}

		/// <summary>
		/// Double-checked under locker: a caller that waited on the lock checks IsAuthentificated
		/// again before calling OpenSession. Returns OpenSession's result when a session is opened,
		/// otherwise true.
		/// </summary>
		private bool Authentificate()
		{
			if (!IsAuthentificated)
			{
				lock (locker)
				{
					if (!IsAuthentificated)
					{
						return OpenSession(CurrentUserName, CurrentUserPassword);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Guards session opening in Authentificate.
		/// </summary>
		private readonly object locker = new object();

		/// <summary>
		/// Each call reloads Feeds from the server, with two requests, before asking for news, so
		/// GetEntireNews can later resolve selection ids. On return, updateMark holds the server's
		/// mbnup text, or an empty string when mbnup is absent. It holds null when no grnmresp node
		/// is found.
		/// </summary>
		public List<string> GetNewsList(ref string updateMark, string[] userSelectionsIds)
		{
			Authentificate();

			Feeds = GetAllSelectionsInternal();

			var selectionsXml = new StringBuilder();
			selectionsXml.Append(Properties.Settings.Default.SelectionArrayOpenTag);
			// With no ids, the array consists of only the opening and closing tags.
			foreach (var id in userSelectionsIds)
			{
				selectionsXml.AppendFormat(Properties.Settings.Default.SelectionArrayItemTemplate, id);
			}

			selectionsXml.Append(Properties.Settings.Default.SelectionArrayClosingTag);

			string request = string.Format(Properties.Settings.Default.GetRealtimeNewsByProductWithSelectionsRequest, updateMark, selectionsXml);

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			if (proxy != null)
			{
				webRequest.Proxy = proxy;
			}
			webRequest.CookieContainer = sessionCookies;

			// Written inside the lambda, because a ref parameter cannot be used in a lambda; it is
			// copied to updateMark after the call.
			string updateMarkTemp = null;

			List<string> news = WebServiceCall(response =>
			                                   {
			                                   	List<string> newsIds = new List<string>();
			                                   	using (var reader = new StreamReader(response.GetResponseStream()))
			                                   	{
			                                   		string result = reader.ReadToEnd();

			                                   		var doc = new XmlDocument();
			                                   		doc.XmlResolver = null;
			                                   		XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(doc.NameTable);
			                                   		doc.LoadXml(result);

			                                   		// get result node and with that namespace
			                                   		XmlNode resultNode = doc.FirstChild;
			                                   		// Follows only the first-child chain, so grnmresp
			                                   		// must be reachable by always taking the first child
			                                   		// from the document root.
			                                   		while (resultNode != null && resultNode.Name != "grnmresp")
			                                   		{
			                                   			resultNode = resultNode.FirstChild;
			                                   		}

			                                   		if (resultNode  != null)
			                                   		{
			                                   			// Binds prefix "s" to the namespace of the response
			                                   			// element, so the XPath queries below match elements
			                                   			// in that namespace.
			                                   			namespaceMgr.AddNamespace("s", resultNode.NamespaceURI);

			                                   			var newsRoot = resultNode.SelectSingleNode("descendant::s:mbnl", namespaceMgr);
			                                   			XmlNodeList nodes = null;
			                                   			if (newsRoot != null)
			                                   			{
			                                   				nodes = newsRoot.ChildNodes;
			                                   			}

			                                   			var updateMarkNode = resultNode.SelectSingleNode("descendant::s:mbnup", namespaceMgr);
			                                   			updateMarkTemp = updateMarkNode != null ? updateMarkNode.InnerText : string.Empty;

			                                   			if (nodes != null)
			                                   			{
			                                   				foreach (XmlNode node in nodes)
			                                   				{
																// Entries without an i node are skipped. With i =
																// 123 and sids children 7 and 9, the entry adds
																// "123#;7#;9".
																var idNode = node.SelectSingleNode("descendant::s:i", namespaceMgr);
			                                   					XmlNode selectionIdsNode = node.SelectSingleNode("descendant::s:sids",
			                                   					                                   namespaceMgr);
			                                   					XmlNodeList ids = null;
			                                   					if (selectionIdsNode != null)
			                                   					{
			                                   						ids = selectionIdsNode.ChildNodes;
			                                   					}

			                                   					var sb = new StringBuilder();
																if (idNode != null)
																{
																	sb.Append(idNode.InnerText);

																	if (ids != null)
																	{
																		foreach (XmlNode id in ids)
																		{
																			sb.Append(SEPARATOR + id.InnerText);
																		}
																	}

																	newsIds.Add(sb.ToString());
																}
			                                   				}
			                                   			}
			                                   		}
			                                   	}
			                                   	return newsIds;
			                                   }, webRequest, "GetRealtimeNewsByProductWithSelections", request);

			// Copied only after WebServiceCall returns, because the lambda has filled
			// updateMarkTemp by then.
			updateMark = updateMarkTemp;
			return news;
		}

		/// <summary>
		/// Returns null when the response has no mbn node. Only the part before the first separator
		/// is sent, so "123#;7#;9" requests news 123. The inner texts of the children of each
		/// direct "p" child are passed to GetFeeds as product ids.
		/// </summary>
		public NewsProductInfo GetEntireNews(string newsId)
		{
			var id = newsId.Split(new[] { SEPARATOR }, StringSplitOptions.None)[0];

			Authentificate();

			string request = string.Format(Properties.Settings.Default.GetEntireNewsRequest, id);

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			if (proxy != null)
			{
				webRequest.Proxy = proxy;
			}
			webRequest.CookieContainer = sessionCookies;

			NewsXmlResult result = WebServiceCall(response =>
			                                      {
			                                      	using (var reader = new StreamReader(response.GetResponseStream()))
			                                      	{
			                                      		string xml = reader.ReadToEnd();

			                                      		var doc = new XmlDocument();
			                                      		doc.XmlResolver = null;
			                                      		doc.LoadXml(xml);

			                                      		// get result node
			                                      		XmlNode resultNode = doc.FirstChild;
			                                      		// The mbn node must lie on the first-child chain
			                                      		// from the document root.
			                                      		while (resultNode != null && resultNode.Name != "mbn")
			                                      		{
			                                      			resultNode = resultNode.FirstChild;
			                                      		}

			                                      		return new NewsXmlResult(resultNode);
			                                      	}
			                                      }, webRequest, "GetEntireNewsByID", request);

			var newsXml = result.NewsXml;
			if (newsXml != null)
			{
				var textStrings = new List<string>();
				foreach (XmlNode node in newsXml.ChildNodes)
				{
					if (node.Name == "p")
					{
						foreach (XmlNode innerNode in node.ChildNodes)
						{
							textStrings.Add(innerNode.InnerText);
						}
					}
				}

				var newsProductId = newsId.Split(new[] { SEPARATOR }, StringSplitOptions.None)[0];
				// The full mbn node is serialized as the content bytes. Feeds come from the
				// selection ids packed in newsId plus the product ids read above.
				return new NewsProductInfo(newsProductId, GetNewsHeadline(newsXml), GetPublicationTime(newsXml), GetXmlNodeContentBytes(newsXml), GetFeeds(newsId, textStrings));
			}

			return null;
		}

		/// <summary>
		/// Needs Feeds to be filled. Selection ids after the first separator are matched first,
		/// then the product ids; each is matched by exact Id and skipped when nothing matches.
		/// Nothing is de-duplicated, so for "123#;7" with product ids ["7"] feed 7 is added twice.
		/// </summary>
		private NewsFeed[] GetFeeds(string newsId, List<string> newsProductsIds)
		{
			var userSelectionsIds = newsId.Split(new[] { SEPARATOR }, StringSplitOptions.None);

			var feeds = new List<NewsFeed>();
			if (userSelectionsIds.Length > 1)
			{
				for (int i = 1; i < userSelectionsIds.Length; i++)
				{
					var feed = Array.Find(Feeds, feedp => feedp.Id == userSelectionsIds[i]);
					if (feed != null)
					{
						feeds.Add(feed);
					}
				}
			}

			if (newsProductsIds != null)
			{
				foreach (var productId in newsProductsIds)
				{
					var feed = Array.Find(Feeds, feedp => feedp.Id == productId);
					if (feed != null)
					{
						feeds.Add(feed);
					}
				}
			}

			return feeds.ToArray();
		}

		/// <summary>
		/// Cache of user selections followed by product feeds; GetNewsList replaces it on every
		/// call.
		/// </summary>
		private NewsFeed[] Feeds { get; set; }

		public NewsFeed[] GetAllSelections()
		{
			// Fetches only while the cache is null.
			return Feeds ?? (Feeds = GetAllSelectionsInternal());
		}

		/// <summary>
		/// Two requests: user selections from gasmresp/mbs, then products from GetPrereferedFeed.
		/// User feeds come first, so Array.Find in GetFeeds returns the user feed when both share
		/// an id.
		/// </summary>
		private NewsFeed[] GetAllSelectionsInternal()
		{
			Authentificate();

			string request = string.Format(Properties.Settings.Default.GetAllSelectionsRequest);

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			if (proxy != null)
			{
				webRequest.Proxy = proxy;
			}
			webRequest.CookieContainer = sessionCookies;

			var feeds = WebServiceCall(response =>
			                           {
			                           	List<NewsFeed> newsfeeds = new List<NewsFeed>();
			                           	using (var reader = new StreamReader(response.GetResponseStream()))
			                           	{
			                           		string result = reader.ReadToEnd();

			                           		var doc = new XmlDocument();
			                           		doc.XmlResolver = null;
			                           		XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(doc.NameTable);
			                           		doc.LoadXml(result);

			                           		// get result node
			                           		XmlNode resultNode = doc.FirstChild;
			                           		while (resultNode != null && resultNode.Name != "gasmresp")
			                           		{
			                           			resultNode = resultNode.FirstChild;                           			
			                           		}

									
									if (resultNode != null)
									{
							
			                           			namespaceMgr.AddNamespace("s", resultNode.NamespaceURI);

			                           			var feedRoot = resultNode.SelectSingleNode("descendant::s:mbs", namespaceMgr);
			                           			XmlNodeList nodes = null;
			                           			if (feedRoot != null)
			                           			{
			                           				nodes = feedRoot.ChildNodes;
			                           			}

			                           			if (nodes != null)
			                           			{
			                           				foreach (XmlNode node in nodes)
			                           				{
			                           					// An entry's name comes from t and its id from i;
			                           					// entries without i are skipped.
			                           					var nameNode = node.SelectSingleNode("descendant::s:t", namespaceMgr);
			                           					var id = node.SelectSingleNode("descendant::s:i", namespaceMgr);

																if (id != null)
			                           					{
			                           						newsfeeds.Add(new NewsFeed(id.InnerText, nameNode.InnerText, FeedTypes.User));
			                           					}
			                           				}
			                           			}
			                           		}
			                           	}
			                           	return newsfeeds;
			                           }, webRequest, "GetAllSelections", request);

			// Appended after the user selections.
			feeds.AddRange(GetPrereferedFeed());

			return feeds.ToArray();
		}

		/// <summary>
		/// Sends the GetProductsList request and reads the product list from its "gpmresp" node.
		/// </summary>
		private IEnumerable<NewsFeed> GetPrereferedFeed()
		{
			Authentificate();

			string request = string.Format(Properties.Settings.Default.GetProductsListRequest);

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			if (proxy != null)
			{
				webRequest.Proxy = proxy;
			}
			webRequest.CookieContainer = sessionCookies;

			var feeds = WebServiceCall(response =>
			                           {
			                           	List<NewsFeed> newsfeeds = new List<NewsFeed>();
			                           	using (var reader = new StreamReader(response.GetResponseStream()))
			                           	{
			                           		string result = reader.ReadToEnd();

			                           		var doc = new XmlDocument();
			                           		doc.XmlResolver = null;
			                           		XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(doc.NameTable);
			                           		doc.LoadXml(result);

			                           		// get result node
			                           		XmlNode resultNode = doc.FirstChild;
			                           		while (resultNode != null && resultNode.Name != "gpmresp")
			                           		{
			                           			resultNode = resultNode.FirstChild;                           			
			                           		}

			                           		if (resultNode != null)
									{							
			                           			namespaceMgr.AddNamespace("s", resultNode.NamespaceURI);

			                           			var feedRoot = resultNode.SelectSingleNode("descendant::s:mbpl", namespaceMgr);
			                           			XmlNodeList nodes = null;
			                           			if (feedRoot != null)
			                           			{
			                           				nodes = feedRoot.ChildNodes;
			                           			}

			                           			if (nodes != null)
			                           			{
			                           				foreach (XmlNode node in nodes)
			                           				{
			                           					// Product entries take their name from n, where
			                           					// selection entries use t; entries without i are
			                           					// skipped.
			                           					var nameNode = node.SelectSingleNode("descendant::s:n", namespaceMgr);
			                           					var id = node.SelectSingleNode("descendant::s:i", namespaceMgr);

																if (id != null)
			                           					{
			                           						newsfeeds.Add(new NewsFeed(id.InnerText, nameNode.InnerText, FeedTypes.Prefered));
			                           					}
			                           				}
			                           			}
			                           		}
			                           	}
			                           	return newsfeeds;
			                           }, webRequest, "GetProductsList", request);

			return feeds.ToArray();
		}

		/// <summary>
		/// The request template is sent as stored, with nothing substituted. The result lists every
		/// value XmlHelper.Read returns for "id" in the raw response.
		/// </summary>
		public List<string> PeriodicGetProductList()
		{
			Authentificate();

			string request = Properties.Settings.Default.PeriodicGetProductListRequest;

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			webRequest.CookieContainer = sessionCookies;

			return WebServiceCall(response =>
			                      {
			                      	List<string> productIds = new List<string>();
			                      	using (var reader = new StreamReader(response.GetResponseStream()))
			                      	{
			                      		string result = reader.ReadToEnd();

			                      		foreach (var id in XmlHelper.Read(result, "id", false))
			                      		{
			                      			productIds.Add(id);
			                      		}
			                      	}
			                      	return productIds;
			                      }, webRequest, "PeriodicGetProductList", request);
		}

		/// <summary>
		/// Asks for issues from now minus PeriodicalProductsPeriodDays up to now, both in local
		/// time and written in the sortable pattern yyyy-MM-ddTHH:mm:ss. With 7 days, the window
		/// covers the last seven days. On return, updateMark holds the response's updatemark, or an
		/// empty string when XmlHelper.GetValue yields null.
		/// </summary>
		public List<string> PeriodicGetIssueList(ref string updateMark)
		{
			Authentificate();

			string request = string.Format(Properties.Settings.Default.PeriodicGetIssueListRequest, (DateTime.Now - new TimeSpan(Properties.Settings.Default.PeriodicalProductsPeriodDays, 0, 0, 0)).ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern), DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern), updateMark);

			var webRequest = (HttpWebRequest) WebRequest.Create(webServiceUrl);
			webRequest.CookieContainer = sessionCookies;

			string newUpdateMark = null;

			var issueIds = WebServiceCall(response =>
			                                {
			                                	List<string> ids = new List<string>();
			                                	using (var reader = new StreamReader(response.GetResponseStream()))
			                                	{
			                                		string result = reader.ReadToEnd();

			                                		foreach (var id in XmlHelper.Read(result, "id", false))
			                                		{
			                                			ids.Add(id);
			                                		}

			                                		newUpdateMark = XmlHelper.GetValue(result, "updatemark") ?? string.Empty;
			                                	}
			                                	return ids;
			                                }, webRequest, "PeriodicGetIssueList", request);
			// Assigned after the call, because the ref parameter cannot be written from the
			// lambda.
			updateMark = newUpdateMark;
			return issueIds;
		}

		/// <summary>
		/// Response parser for PeriodicGetIssue: wraps the periodicgetissueresp node found on the
		/// first-child chain, or null when it is absent.
		/// </summary>
		private static NewsXmlResult ProcessGetIssueResponse(HttpWebResponse response)
		{
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				string result = reader.ReadToEnd();

				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(result);

				// get result node
				XmlNode resultNode = doc.FirstChild;
				while (resultNode != null && resultNode.Name != "periodicgetissueresp")
				{
					resultNode = resultNode.FirstChild;
				}

				return new NewsXmlResult(resultNode);
			}
		}

		/// <summary>
		/// Template arguments are the format fragment, issueId and the subformats fragment, in that
		/// order; absent format or subformats become empty strings. Returns the OuterXml of the
		/// response node, or null when no node is found or the format is reported missing.
		/// </summary>
		public String PeriodicGetIssue(string issueId, string format = null, List<String> subformats = null)
		{
			Authentificate();

			NewsXmlResult newsXmlWrapper = null;
			
			try
			{
				StringBuilder subformatsString = new StringBuilder();
				if (subformats != null && subformats.Count > 0)
				{
					// Each subformat is inserted as given, wrapped in its own subformat element.
					subformatsString.Append("<subformats>");

					foreach (var subformat in subformats)
						subformatsString.Append(String.Format("<subformat>{0}</subformat>", subformat));


					subformatsString.Append("</subformats>");
				}

				string formatString = String.Empty;

				if (!String.IsNullOrEmpty(format))
					formatString = String.Format("<format>{0}</format>", format);

				string request = String.Format(Properties.Settings.Default.PeriodicGetIssueRequest, formatString, issueId, subformatsString);

				var webRequest = (HttpWebRequest)WebRequest.Create(webServiceUrl);
				webRequest.CookieContainer = sessionCookies;

				// Goes to the catch blocks below when WebServiceCall throws.
				newsXmlWrapper = WebServiceCall(ProcessGetIssueResponse, webRequest, "PeriodicGetIssue", request);
			}
			catch (IssueFormatNotFoundException)
			{
				// The title is read from the issue asked for without a format, which the server
				// answers without content and never reports missing.
				var productXml = PeriodicGetIssue(issueId);
				var productTitle = XmlHelper.GetValue(productXml, "productname");

				var message = String.Format(
					Properties.Resources.IssueFormatNotFound,
					issueId,
					productTitle,
					format);


				// The missing format is logged as an error and the caller gets null instead of an
				// exception.
				Aggregator.Current.Logger.WriteToLog(message, TraceEventType.Error);

				return null;
			}
			catch (WebServiceException)
			{
				//May be session is invalid
				sessionCookies = null;
				// Rethrown after the cookies are cleared.
				throw;
			}

			if ((newsXmlWrapper != null) && (newsXmlWrapper.NewsXml != null))
				return newsXmlWrapper.NewsXml.OuterXml;

			return null;
		}

		public event EventHandler<SettingsChangedEventArgs> SettingsChanged;

		/// <summary>
		/// The buffer is encoded as UTF-8 and then Base64, so any text fits inside the XML
		/// template; "abc" is sent as "YWJj". Returns true only when the mbr value parses as a
		/// boolean true, with bool.TryParse ignoring case. A missing or unparsable mbr gives false.
		/// </summary>
		public bool StoreConfig(string buffer)
		{
			Authentificate();

			var request = String.Format(Properties.Settings.Default.SaveClientAppSettings,
				System.Convert.ToBase64String(Encoding.UTF8.GetBytes(buffer)));

			var webRequest = (HttpWebRequest)WebRequest.Create(webServiceUrl);
			webRequest.CookieContainer = sessionCookies;

			return WebServiceCall(response =>
			{
				bool res = false;
				
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					var responseText = reader.ReadToEnd();

					var resultText = XmlHelper.GetValue(responseText, "mbr") ?? string.Empty;

					bool.TryParse(resultText, out res);
				}
				
				return res;
			}, webRequest, "SaveClientAppSettings", request);
		}

		#endregion

		#region Implementation of IBriraraWebServiceClient

		/// <summary>
		/// Copies the delegate to a local first, so an unsubscribe between the null check and the
		/// call cannot leave it null.
		/// </summary>
		public void OnCredentialsChanged(SettingsChangedEventArgs e)
		{
			var handler = SettingsChanged;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// The base mapping takes precedence. Only when it yields null, and the content holds
		/// "IssueFormatNotFound" (IndexOf greater than zero, ignoring case), is an
		/// IssueFormatNotFoundException created. PeriodicGetIssue catches that exception
		/// separately.
		/// </summary>
		protected override WebServiceException ProcessWebException(string exceptionContent)
		{
			var webServiceException = base.ProcessWebException(exceptionContent);

			if ((webServiceException == null)
				&& (!String.IsNullOrEmpty(exceptionContent))
				&& (exceptionContent.IndexOf("IssueFormatNotFound", StringComparison.InvariantCultureIgnoreCase) > 0))
				webServiceException = new IssueFormatNotFoundException("", (ErrorCode)500, ModuleCode.Security);

			return webServiceException;
		}

		#endregion

		/// <summary>
		/// Reads the direct child pd with DateTime.TryParse in the current culture. Returns
		/// DateTime.MinValue when pd is missing, empty or unparsable.
		/// </summary>
		private DateTime GetPublicationTime(XmlNode newsNode)
		{
			DateTime publicationTime = DateTime.MinValue;

			string publicationTimeString = GetChildNodeValue("pd", newsNode);

			if (!string.IsNullOrEmpty(publicationTimeString) && DateTime.TryParse(publicationTimeString, out publicationTime))
			{
				return publicationTime;
			}

			return publicationTime;
		}

		/// <summary>
		/// Text of the direct child h, or null when there is none.
		/// </summary>
		private string GetNewsHeadline(XmlNode newsNode)
		{
			return GetChildNodeValue("h", newsNode);
		}

		/// <summary>
		/// Copies the node into a new XmlDocument through an XmlNodeReader and returns the bytes
		/// XmlDocument.Save writes for it.
		/// </summary>
		private byte[] GetXmlNodeContentBytes(XmlNode node)
		{
			using (var stream = new MemoryStream())
			{
				using (var xmlReader = new XmlNodeReader(node))
				{
					var newDoc = new XmlDocument();
					newDoc.Load(xmlReader);
					newDoc.Save(stream);
					// Rewinds the stream, because Save leaves the position at the end and Read
					// would otherwise return nothing.
					stream.Seek(0, SeekOrigin.Begin);
					var result = new byte[stream.Length];
					stream.Read(result, 0, (int) stream.Length);
					return result;
				}
			}
		}


		/// <summary>
		/// Returns the inner text of the first direct child of newsNode with the given name, or
		/// null.
		/// </summary>
		private string GetChildNodeValue(string childNodeName, XmlNode newsNode)
		{
			// An empty name is rejected as well as null.
			if (string.IsNullOrEmpty(childNodeName))
			{
				throw new ArgumentNullException("childNodeName");
			}

			if (newsNode == null || newsNode.ChildNodes.Count == 0)
			{
				return null;
			}

			var childNode = newsNode.FirstChild;

			// Only direct children are searched, and the first match wins.
			while (childNode != null && childNode.Name != childNodeName)
			{
				childNode = childNode.NextSibling;
			}

			if (childNode == null)
			{
				return null;
			}

			return childNode.InnerText;
		}
	}
}
