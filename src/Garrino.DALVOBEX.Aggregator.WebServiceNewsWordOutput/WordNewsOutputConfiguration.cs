using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput
{
    /// <summary>
    /// Реализует общую конфигурацию для плагинов, работающих с текстовым выводом информации
    /// </summary>
    public class WordNewsOutputConfiguration : Configuration
    {
        /// <summary>
        /// The feed list is fetched from the service when the settings screen opens. It is not kept
        /// in the saved configuration.
        /// </summary>
        [NonSerialized]
        private NewsFeed[] feeds;

        private List<WordConfigurationRule> configurationRules;

        /// <summary>
        /// Параметры для глобального конфига
        /// </summary>
        public WordNewsOutputConfiguration()
        {
            // These defaults are the top-level folder settings, used only when there are no rules.
            NewsFolder = "C:\\garrino\\News\\WORD";
            StoragePeriod = 5;
            LastClearOperationDate = DateTime.MinValue;
            IsClearFile = true;
            configurationRules = new List<WordConfigurationRule>();
        }

        /// <summary>
        /// ключ конфигруации
        /// </summary>
        public override Guid ConfigurationKey
        {
            get { return WordNewsOutput.OutputFormatKey; }
        }

        /// <summary>
        /// Папка для сохранения файла с новостями
        /// </summary>
        public string NewsFolder { get; set; }

        /// <summary>
        /// длительность хранения новостей
        /// </summary>
        public int StoragePeriod { get; set; }

        /// <summary>
        /// Признак необходимости хранения архива новостей
        /// </summary>
        public bool IsClearFile { get; set; }
        
        /// <summary>
        /// Дата последней очистки
        /// </summary>
        public DateTime LastClearOperationDate { get; set; }

        /// <summary>
        /// Новостные ленты
        /// </summary>
        [RuntimeOnlyProperty]
        public NewsFeed[] Feeds
        {
            get
            {
                // Never returns null: a null value becomes an empty array.
                return feeds ?? (feeds = new NewsFeed[0]) ;
            }
            set
            {
                feeds = value;
            }
        }

        /// <summary>
        /// выбранная лента
        /// </summary>
        public NewsFeed SelectedFeed { get; set; }

        /// <summary>
        /// сохранять в отдельную папку 
        /// </summary>
        public bool PutInSeparateFolder { get; set; }

        /// <summary>
        /// Строка с правилами пересылки новостей (с сохранением).
        /// </summary>
        public string SerializedConfigurationRules
        {
            get
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(WordConfigurationRule[]));

                using (TextWriter textWriter = new StringWriter())
                {
                    // ConfigurationRules always returns an array, so the result is never a null
                    // element.
                    xmlSerializer.Serialize(textWriter, ConfigurationRules);
                    return textWriter.ToString();
                }
            }
            set
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(WordConfigurationRule[]));

                using (TextReader textreader = new StringReader(value))
                {
                    // Assigning goes through the ConfigurationRules setter, which copies the array
                    // and turns null into an empty list.
                    ConfigurationRules = (WordConfigurationRule[])xmlSerializer.Deserialize(textreader);
                }
            }
        }

        /// <summary>
        /// Массив правил пересылки новостей
        /// </summary>
        internal WordConfigurationRule[] ConfigurationRules
        {
            // Returns a new array each time; adding to or removing from it does not change the
            // configuration. The rule objects themselves are shared.
            get { return configurationRules.ToArray(); }
            set 
            {
                configurationRules = value == null
                                         ? new List<WordConfigurationRule>()
                                         : new List<WordConfigurationRule>(value);
            }
        }
    }
}
