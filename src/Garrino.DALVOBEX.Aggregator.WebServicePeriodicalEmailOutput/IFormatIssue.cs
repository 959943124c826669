/*
 * Defines what each format object provides, an issue plus a settable web service client, and the
 * periodical output formats.
 */
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
    public interface IFormatIssue
    {
        Issue GetIssue();
        Garrino.DALVOBEX.Aggregator.Public.Interfaces.IBriraraWebServiceClient BriraraWebServiceClient { set; }
    }

    public enum PeriodicalOutputFormat { Pdf, Doc, Txt, Text3, Newsml, NewsmlG2, Nitf, Xml }
}
