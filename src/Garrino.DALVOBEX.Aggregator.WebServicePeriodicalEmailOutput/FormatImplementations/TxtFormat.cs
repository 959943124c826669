/*
 * Turns an issue into Base64-encoded plain text. GetIssue fetches the issue as Xml with the Newsml
 * subformat and unzips the Newsml entry from the Base64 content. ToTxt then builds an HTML string
 * from a header plus each NewsComponent's headline and body, and Aspose.Words converts that string
 * to plain text. The text is encoded as is in code page 1251, or, with txt3 formatting, justified
 * to 72 columns and encoded in code page 866. BriraraWebServiceClient must be set before GetIssue,
 * because the base class uses it to fetch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Ionic.Zip;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations
{
	internal class TxtFormat : BaseFormat, IFormatIssue
	{
		private bool txt3FormattingEnable;

		public IBriraraWebServiceClient BriraraWebServiceClient
		{
			set
			{
				// This property is write-only; it passes the client to BaseFormat, which is the
				// only place it is read.
				base.Client = value;
			}
		}

		public TxtFormat(string issueId, bool txt3FormattingEnable = false)
			: base(issueId, PeriodicalOutputFormat.Xml, new List<string>
			{
				PeriodicalOutputFormat.Newsml.ToString()
			})
		{
			this.txt3FormattingEnable = txt3FormattingEnable;
		}

		public Issue GetIssue()
		{
			Issue issue = GetBaseIssue();
			// The stream is owned here and disposed once its bytes have been decoded as UTF-8.
			using (MemoryStream memoryStream = ExtractFromZip(issue.Content))
			{
				string xml = new UTF8Encoding(false).GetString(memoryStream.ToArray());
				issue.Content = ToTxt(xml, issue);
			}
			return issue;
		}

		private string GetHeadForTxtFormat(Issue issue)
		{
			StringBuilder headLine = new StringBuilder();
			string expressMark = "Express";
			// Dates default to month-first; RU and GE switch to day-first with dots, and any other
			// language keeps the English express mark.
			string dateTimeMark = DateTime.Parse(issue.PubDate).Date.ToString("MM/dd/yyyy");
			switch (issue.ProductLang)
			{
				case "RU":
					expressMark = "Экспресс №";
					dateTimeMark = DateTime.Parse(issue.PubDate).Date.ToString("dd.MM.yyyy");
					break;
				case "GE":
					expressMark = "Express Ausgabe";
					dateTimeMark = DateTime.Parse(issue.PubDate).Date.ToString("dd.MM.yyyy");
					break;
			}
			headLine.AppendLine(issue.ProductName);
			headLine.AppendLine(dateTimeMark);
			if (issue.IsExpress)
			{
				headLine.Append(expressMark);
			}
			headLine.Append(issue.YearNumber);
			if (!string.IsNullOrEmpty(issue.GlobalNumber))
			{
				headLine.Append(string.Format("({0})", issue.GlobalNumber));
			}
			// The header ends with an extra paragraph break, and line breaks are turned into HTML
			// paragraphs because the text goes to InsertHtml. For example, name X, not express,
			// year number 12 and global number 345 give X<P></P>date<P></P>12(345)<P></P><P></P>.
			headLine.AppendLine("<P></P>");
			headLine.Replace("\r\n", "<P></P>");
			return headLine.ToString();
		}

		private string TxtToText3(string inputText, int stringLength)
		{
			StringBuilder result = new StringBuilder();
			// A line break followed by a tab joins the next line onto the current paragraph, so
			// tabs mark sub-paragraphs within one split entry. The split drops blank lines.
			inputText = inputText.Replace("\r\n\t", "\t");
			string[] splittedInput = inputText.Split(new string[]
			{
				"\r\n"
			}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string newsParagraph in splittedInput)
			{
				StringBuilder formatedInput = new StringBuilder();
				foreach (string inputString in newsParagraph.Split(new char[]
				{
					'\t'
				}))
				{
					// The eight leading spaces reserve room on the first wrapped line. TrimStart
					// then removes them, along with any other leading whitespace, and a tab takes
					// their place.
					string wrapped = StringToText3(string.Format("        {0}", inputString), stringLength);
					formatedInput.Append(string.Format("\t{0}", wrapped.TrimStart(new char[0])));
				}
				result.AppendLine(formatedInput.ToString());
			}
			return result.ToString();
		}

		private string StringToText3(string inputString, int stringLength)
		{
			StringBuilder result = new StringBuilder();
			while (inputString.Length != 0)
			{
				if (inputString.Length <= stringLength)
				{
					result.AppendLine(inputString);
					inputString = string.Empty;
				}
				else
				{
					// The search runs back from position stringLength to position 1, so a break
					// falls within the first stringLength + 1 characters. A space at position 0
					// counts as no space, and the line is then cut hard at stringLength.
					int idx = inputString.LastIndexOf(' ', stringLength, stringLength);
					int searchIdx = 0;
					if (idx > 0)
					{
						string line = inputString.Substring(0, idx);
						if (line[0] == ' ')
						{
							line = line.Remove(0, 1);
						}
						// Justifies the line: each counted pass inserts one extra space at the
						// next gap at least two characters past the previous one, wrapping back to
						// the line start. With stringLength 72 and idx 68, four spaces are added.
						// Gaps that follow a period, as in "3. ", are left alone, and a pass that
						// finds no usable gap appends a trailing space without counting.
						for (int j = 0; j < stringLength - idx; j++)
						{
							if (searchIdx + 2 > line.Length || searchIdx < 0)
							{
								searchIdx = 0;
							}
							searchIdx = line.IndexOf(' ', searchIdx + 2);
							if (searchIdx > 0 && searchIdx < line.Length && !new Regex("\\d*[.]\\s").IsMatch(line.Substring(searchIdx - 2, 3)))
							{
								line = line.Insert(searchIdx, " ");
							}
							else
							{
								line += " ";
								j--;
							}
						}
						result.AppendLine(line);
						// Removes the emitted text together with the space the line broke on.
						inputString = inputString.Remove(0, idx + 1);
					}
					else
					{
						result.AppendLine(inputString.Substring(0, stringLength));
						inputString = inputString.Remove(0, stringLength);
					}
				}
			}
			return result.ToString();
		}

		private string ToTxt(string source, Issue issue)
		{
			StringBuilder data = new StringBuilder();
			data.AppendLine(GetHeadForTxtFormat(issue));
			foreach (string item in XmlHelper.Read(source, "NewsComponent", true))
			{
				GetNewsFromXml(item, ref data);
			}
			// CDATA markers are stripped so the markup inside them reaches InsertHtml as HTML.
			data.Replace("<![CDATA[", "");
			data.Replace("]]>", "");
			// The license is loaded from the file Aspose.Words.lic each time a text is built.
			SetAsposeLicense();
			Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder();
			builder.InsertHtml(data.ToString());
			string result;
			using (MemoryStream stream = new MemoryStream())
			{
				builder.Document.Save(stream, Aspose.Words.SaveFormat.Text);
				string textResult = Encoding.UTF8.GetString(stream.ToArray());
				if (txt3FormattingEnable)
				{
					string txt3Format = TxtToText3(textResult, 72);
					result = Convert.ToBase64String(Encoding.GetEncoding(866).GetBytes(txt3Format));
				}
				else
				{
					result = Convert.ToBase64String(Encoding.GetEncoding(1251).GetBytes(textResult));
				}
			}
			return result;
		}

		private void SetAsposeLicense()
		{
			Aspose.Words.License license = new Aspose.Words.License();
			license.SetLicense("Aspose.Words.lic");
		}

		private void GetNewsFromXml(string node, ref StringBuilder result)
		{
			using (IEnumerator<string> enumerator = XmlHelper.Read(node, "NewsComponent", true).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string item = enumerator.Current;
					// Empty items returned by XmlHelper.Read are skipped.
					if (!(item == ""))
					{
						result.AppendLine(XmlHelper.GetValue(item, "HeadLine"));
						string data = XmlHelper.GetValueOfThisNode(item);
						// Body text is added only when the component's own value holds no nested
						// NewsComponent. The recursion then visits the nested components, so a
						// headline comes before its nested components' text.
						if (!data.Contains("NewsComponent"))
						{
							result.AppendLine(XmlHelper.GetValue(item, "DataContent"));
						}
						GetNewsFromXml(item, ref result);
					}
				}
			}
		}

		private MemoryStream ExtractFromZip(string source)
		{
			using (MemoryStream zipStream = new MemoryStream(Convert.FromBase64String(source)))
			{
				using (ZipFile archive = ZipFile.Read(zipStream))
				{
					MemoryStream result = new MemoryStream();
					// The archive must hold an entry named issue-Newsml.xml. The stream is rewound
					// so the caller reads from the start, and the caller disposes it.
					archive["issue-Newsml.xml"].Extract(result);
					result.Position = 0L;
					return result;
				}
			}
		}
	}
}
