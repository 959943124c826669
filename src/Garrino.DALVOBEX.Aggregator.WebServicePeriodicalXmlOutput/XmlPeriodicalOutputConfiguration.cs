/*
 * Settings for the XML output. ConfigurationKey returns the plugin's OutputFormatKey so the two
 * are matched. Each of the three formats has an on/off flag paired with its folder, defaulting to
 * false and null.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalXmlOutput
{
    /// <summary>
    /// Форматы, в которых сохраняются выпуски (NewsML, NewsML-G2, NITF), и папка каждого.
    /// </summary>
    public class XmlPeriodicalOutputConfiguration : Configuration
    {
        public override Guid ConfigurationKey
        {
            get { return XmlPeriodicalOutput.OutputFormatKey; }
        }

        public bool IsUseNewsmlFormat { get; set; }

        public string NewsmlFolder { get; set; }

        public bool IsUseNewsmlG2Format { get; set; }

        public string NewsmlG2Folder { get; set; }

        public bool IsUseNitfFormat { get; set; }

        public string NitfFolder { get; set; }
    }
}
