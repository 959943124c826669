/*
 * Supplies issues in the XML output format: the constructor hands the issue id and subformats to
 * BaseFormat with PeriodicalOutputFormat.Xml, GetIssue returns BaseFormat's issue as is, and a
 * write-only property stores the web-service client in the inherited Client.
 */
using System.Collections.Generic;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations
{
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
}
