/*
 * Same shape as the Word format but fixed to Pdf with no subformats: GetIssue returns the base's
 * GetBaseIssue result, and the write-only property hands the web-service client to the base's
 * Client.
 */
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.FormatImplementations
{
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
