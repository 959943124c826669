namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Garrino.DALVOBEX.Aggregator.Public.Attributes;
    using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

    using System.Xml.Serialization;
    using System.IO;

    /// <summary>
    /// Defines configuration of XML output format
    /// </summary>
    public class XmlNewsOutputConfiguration : Configuration
    {
        /// <summary>
        /// List of feeds is hold as runtime only setting
        /// </summary>
        [NonSerialized]
        private NewsFeed[] feeds;

        /// <summary>
        /// Rules are persisted only through SerializedConfigurationRules.
        /// </summary>
        private List<XmlConfigurationRule> configurationRules;

        #region Constructors

        /// <summary>
        /// Initializes a new instance  of the XmlNewsOutputConfiguration class.
        /// </summary>
        public XmlNewsOutputConfiguration()
        {
            this.NewsFolder = @"C:\garrino\News\XML";
            // Files are kept 5 days by default.
            this.StoragePeriod = 5;
            // DateTime.MinValue marks that no clear operation has run yet.
            this.LastClearOperationDate = DateTime.MinValue;
            this.IsClearFile = true;
            this.configurationRules = new List<XmlConfigurationRule>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a unique value of the configuration object
        /// </summary>
        public override Guid ConfigurationKey
        {
            // The key is shared with XmlNewsOutput.OutputFormatKey, so this configuration is bound
            // to that output format.
            get
            {
                return XmlNewsOutput.OutputFormatKey;
            }
        }

        /// <summary>
        /// Gets or sets the  path to news folder
        /// </summary>
        public string NewsFolder { get; set; }

        /// <summary>
        /// Gets or sets news storage period in days
        /// </summary>
        public int StoragePeriod { get; set; }

        /// <summary>
        /// Gets or sets flag is need to delete file after news posting
        /// </summary>
        public bool IsClearFile { get; set; }

        /// <summary>
        /// Gets or sets last date of deleting files in news folder
        /// </summary>
        public DateTime LastClearOperationDate { get; set; }

        /// <summary>
        /// Gets or sets the collection of feeds
        /// </summary>
        [RuntimeOnlyProperty]
        public NewsFeed[] Feeds
        {
            get
            {
                // Creates an empty array on first read, because the field is not serialized and
                // stays null after deserialization.
                return this.feeds ?? (this.feeds = new NewsFeed[0] { });
            }

            set
            {
                this.feeds = value;
            }
        }

        /// <summary>
        /// Gets or sets selected feed
        /// </summary>
        public NewsFeed SelectedFeed { get; set; }

        /// <summary>
        /// Gets or sets whether to put NewsFeed into a separate folder
        /// </summary>
        public bool PutInSeparateFolder { get; set; }

        /// <summary>
        /// Gets or sets serialized XmlConfigurationRules. This property is used to save configuration rules after
        /// changes. The outer system makes serializetion and deserializetion on every access to modified configuration.
        /// When this class is built as executable, some problems with serialization of inner serializable types occure.
        /// Specifically, outer serializer doesn't serialize change of a serializable type znassigned to serializable parent field.
        /// This lead to a situation , when configuration rule modification was not serialized and presisted after close opened
        /// form. This problem is worked around with serializing this property as string instead of array type.
        /// </summary>
        public string SerializedConfigurationRules
        {
            // Serializes a copy of the rules as an XmlConfigurationRule[] XML document, so the
            // outer serializer stores plain text and picks up every change to a rule.
            get
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XmlConfigurationRule[]));
                using (TextWriter textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, this.ConfigurationRules);
                    return textWriter.ToString();
                }
            }

            set
            {
                // Replaces all rules with the deserialized array; a null value passed to
                // StringReader throws, and malformed XML throws from Deserialize.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XmlConfigurationRule[]));
                using (TextReader textReader = new StringReader(value))
                {
                    ConfigurationRules = (XmlConfigurationRule[])xmlSerializer.Deserialize(textReader);
                }
            }
        }

        /// <summary>
        /// Gets or sets collection of configuration rules
        /// </summary>
        internal XmlConfigurationRule[] ConfigurationRules
        {
            // Returns a copy, so changing the returned array does not change the stored rules;
            // callers must assign the array back to persist edits.
            get
            {
                return this.configurationRules.ToArray();
            }
            
            set
            {
                // A null array becomes an empty list, so the getter and
                // SerializedConfigurationRules never see null.
                if (value == null)
                {
                    this.configurationRules = new List<XmlConfigurationRule>();
                }
                else
                {
                    // Copies the given array into a new list, so later changes to the caller's
                    // array do not reach this configuration.
                    this.configurationRules = new List<XmlConfigurationRule>(value);
                }
            }
        }

        #endregion
    }
}
