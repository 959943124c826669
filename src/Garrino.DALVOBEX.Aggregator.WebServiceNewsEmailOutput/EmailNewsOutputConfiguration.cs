/*
 * Holds the settings for an email news output: the output format (HTML by default), a set of feeds
 * used only at runtime, and a list of email configuration rules. The rules live in a private list
 * and are exposed as array copies through ConfigurationRules. SerializedConfigurationRules
 * round-trips that array through XML so the rules can be stored as one string value. An obsolete
 * string-array property accepts older rule entries and rebuilds the list from them, but always
 * reads back null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput
{
    public class EmailNewsOutputConfiguration : Configuration
    {
        [NonSerialized]
        private NewsFeed[] feeds;

        public override Guid ConfigurationKey
        {
            get { return EmailNewsOutput.OutputFormatKey; }
        }

        private List<EmailConfigurationRule> configurationRules;

        public EmailNewsOutputConfiguration()
        {
            configurationRules = new List<EmailConfigurationRule>();
            NewsFormatType = NewsOutputFormatTypes.Html;
        }

        #region public properties
        public NewsOutputFormatTypes NewsFormatType { get; set; }

        [RuntimeOnlyProperty]
        public NewsFeed[] Feeds
        {
            // A null field, including one set to null, is lazily replaced by an empty array, so
            // readers never get null.
            get { return feeds ?? (feeds = new NewsFeed[0]); }
            set { feeds = value; }
        }

        #endregion public properties

        #region Property for storing Configuration rules in MultyXml Value

        ///<summary>
        /// Service property for storing configuration rules as XML
        ///</summary>
        public string SerializedConfigurationRules
        {
            get
            {
                var xmlSerializer = new XmlSerializer(typeof(EmailConfigurationRule[]));

                using (TextWriter writer = new StringWriter())
                {
                    xmlSerializer.Serialize(writer, ConfigurationRules);
                    return writer.ToString();
                }
            }

            set
            {
                var xmlSerializer = new XmlSerializer(typeof(EmailConfigurationRule[]));
                // A null value makes the StringReader constructor throw; otherwise the
                // deserialized array replaces every existing rule.
                using (TextReader reader = new StringReader(value))
                {
                    ConfigurationRules = (EmailConfigurationRule[])xmlSerializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// For backward compatibility
        /// </summary>
        [Obsolete]
        public string[] PersonalItem
        {
            get { return null; }
            set
            {
                // Null leaves the current rules untouched.
                if (value == null)
                {
                    return;
                }
                
                List<EmailConfigurationRule> emailConfigurationList = new List<EmailConfigurationRule>();
                foreach (string configurationRuleEntry in value)
                {
                    emailConfigurationList.Add(new EmailConfigurationRule(configurationRuleEntry));
                }

                // Each string becomes one rule, and the whole list is replaced rather than
                // appended to.
                this.configurationRules = emailConfigurationList;
            }
        }

        internal EmailConfigurationRule[] ConfigurationRules
        {
            get
            {
                // Returns a new array, so changes to it do not reach the stored list.
                return configurationRules.ToArray();
            }
            set
            {
                // Null resets the rules to an empty list, and the caller's array is copied rather
                // than kept.
                this.configurationRules = value == null ?  new List<EmailConfigurationRule>() : new List<EmailConfigurationRule>(value);
            }
        }

        #endregion Property for storing Configuration rules in XML Value
    }
}
