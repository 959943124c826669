using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations
{
    /// <summary>
    /// Fetches plain text and converts line breaks to CRLF; the Text3 mode also appends an end
    /// marker.
    /// </summary>
    public class TxtFormat : BaseFormat, IFormatIssue
    {
        private bool EnableText3;

        public TxtFormat(string issueId, bool enableText3)
            : base(issueId)
        {
            EnableText3 = enableText3;
        }

        public Issue GetIssue()
        {
            Issue issue = GetBaseIssue();
            // A text that already has "\r\n" becomes "\r\r\n".
            issue.Content = issue.Content.Replace("\n", "\r\n");
            if (EnableText3)
            {
                char byteChar = Convert.ToChar(128);
                // The second Replace turns each "\r\n" made above into "\r\r\n". Char 128 is added
                // after a final CRLF as the last character.
                issue.Content = issue.Content.Replace("\n", "\r\n") + "\r\n" + byteChar;
                return issue;
            }
            else
                return issue;
        }

        public Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient BriraraWebServiceClient
        {
            set { Client = value; }
        }

    }

    /// <summary>
    /// Asks the service for Xml with one subformat name, such as "Nitf", taken from the enum's
    /// name.
    /// </summary>
    public class XmlFormat : BaseFormat, IFormatIssue
    {
        public XmlFormat(string issueId, List<string> subformats)
            : base(issueId, PeriodicalOutputFormat.Xml, subformats)
        {
        }

        public Issue GetIssue()
        {
            return GetBaseIssue();
        }

        public Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient BriraraWebServiceClient
        {
            set { Client = value; }
        }

    }

    /// <summary>
    /// Passes no subformats; the base fetches the Word file as is.
    /// </summary>
    public class DocFormat : BaseFormat, IFormatIssue
    {
        public DocFormat(string issueId)
            : base(issueId, PeriodicalOutputFormat.Doc, null)
        {
        }

        public Issue GetIssue()
        {
            return GetBaseIssue();
        }

        public Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient BriraraWebServiceClient
        {
            set { Client = value; }
        }
    }

    public class PdfFormat : BaseFormat, IFormatIssue
    {
        public PdfFormat(string issueId)
            : base(issueId, PeriodicalOutputFormat.Pdf, null)
        {
        }

        public Issue GetIssue()
        {
            return GetBaseIssue();
        }

        public Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient BriraraWebServiceClient
        {
            set { Client = value; }
        }
    }
}
