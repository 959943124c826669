/*
 * Issue format for Word files: the constructor fixes the format to Doc, GetIssue returns what the
 * base's GetBaseIssue builds, and the write-only property stores the web-service client in the
 * base's Client.
 */
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations
{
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
}
