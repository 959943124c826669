/*
 * Builds a Version from the major, minor, build and revision values read out of XML text; any
 * missing or unparsable part counts as zero.
 */
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using System;

namespace Garrino.DALVOBEX.Aggregator.Utilites
{
    public static class DataHelpers
    {
        public static Version GetApplicationVersionFromXml(string xmlContent)
        {
            // For example, major "2", minor "x", no build and revision "5" give 2.0.0.5. A
            // negative parsed number makes the Version constructor throw.
            return new Version(ParseResultOrZero(XmlHelper.GetValue(xmlContent, "major")), 
                               ParseResultOrZero(XmlHelper.GetValue(xmlContent, "minor")), 
                               ParseResultOrZero(XmlHelper.GetValue(xmlContent, "build")), 
                               ParseResultOrZero(XmlHelper.GetValue(xmlContent, "revision")));
        }

        /// <summary>
        /// Returns 0 for null, empty or non-integer text, and the parsed value otherwise.
        /// </summary>
        public static int ParseResultOrZero(string str)
        {
            int result = 0;

            if (!string.IsNullOrEmpty(str))
            {
                int converted = 0;

                if (int.TryParse(str, out converted))
                {
                    result = converted;
                }
            }

            return result;
        }
    }
}
