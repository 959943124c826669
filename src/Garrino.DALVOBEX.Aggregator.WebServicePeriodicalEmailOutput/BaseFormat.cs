/*
 * Fetches one issue from the web service client and unpacks the XML response into an Issue for
 * format classes to build on. A subclass sets the issue id, requested format and subformats
 * through the constructor, and must assign Client before calling GetBaseIssue.
 */
using System.Collections.Generic;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
	public abstract class BaseFormat
	{
		private PeriodicalOutputFormat outputFormat;

		private List<string> subformats;

		protected BaseFormat(string issueId, PeriodicalOutputFormat outputFormat, List<string> subformats = null)
		{
			this.issueId = issueId;
			this.outputFormat = outputFormat;
			this.subformats = subformats;
		}

		/// <summary>
		/// Only BaseFormat reads the client; subclasses can only set it.
		/// </summary>
		protected Public.Interfaces.IBriraraWebServiceClient Client { private get; set; }

		private string issueId;

		protected Issue GetBaseIssue()
		{
			string response = Client.PeriodicGetIssue(issueId, outputFormat.ToString(), subformats);
			Issue issue = new Issue();
			// An empty or null response gives an Issue with every field left at its default.
			if (!string.IsNullOrEmpty(response))
			{
				issue.Content = XmlHelper.GetValue(response, "content");
				issue.ProductLang = XmlHelper.GetValue(response, "productlang");
				issue.GlobalNumber = XmlHelper.GetValue(response, "globalnumber");
				issue.YearNumber = XmlHelper.GetValue(response, "yearnumber");
				issue.PubDate = XmlHelper.GetValue(response, "pubdate");
				// The express value must parse as true or false, or bool.Parse throws.
				issue.IsExpress = bool.Parse(XmlHelper.GetValue(response, "express"));
				issue.ProductName = XmlHelper.GetValue(response, "productname");
			}
			return issue;
		}
	}
}
