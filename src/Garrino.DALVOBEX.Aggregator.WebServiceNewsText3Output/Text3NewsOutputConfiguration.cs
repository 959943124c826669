using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using System.IO;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsText3Output
{
    /// <summary>
    /// Класс, инкапуслирующий настройки плагина Text3.
    /// </summary>
    public class Text3NewsOutputConfiguration : Configuration
    {
        /// <summary>
        /// Конструктор класса Text3NewsOutputConfiguration.
        /// </summary>
        public Text3NewsOutputConfiguration()
        {
            // Defaults for a new configuration. LastClearOperationDate starts at
            // DateTime.MinValue, which is always before today, so the first cleanup check always
            // runs.
            NewsFolder = @"C:\garrino\News\TEXT3";
            StoragePeriod = 5;
            LastClearOperationDate = DateTime.MinValue;
            IsClearFile = true;
            configurationRules = new List<Text3ConfigurationRule>();
        }

        /// <summary>
        /// Ключ настроек плагина Text3.
        /// </summary>
        public override Guid ConfigurationKey
        {
            get { return Text3NewsOutput.OutputFormatKey; }
        }

        /// <summary>
        /// Путь сохранения архива новостей.
        /// </summary>
        public string NewsFolder { get; set; }

        /// <summary>
        /// Срок хранения архива новостей(в днях).
        /// </summary>
        public int StoragePeriod { get; set; }

        /// <summary>
        /// Производить ли очистку выходных каталогов.
        /// </summary>
        public bool IsClearFile { get; set; }

        /// <summary>
        /// Время последней очистки архивных каталогов.
        /// </summary>
        public DateTime LastClearOperationDate { get; set; }

        /// <summary>
        /// Текущие ленты новостей, загруженные в приложение. (Не сериализуется)
        /// </summary>
        [RuntimeOnlyProperty]
        public NewsFeed[] Feeds
        {
            // Never returns null. A missing array is replaced by an empty one, so callers can
            // enumerate it without a check.
            get { return feeds ?? (feeds = new NewsFeed[0]); }
            set { feeds = value; }
        }

        [NonSerialized]
        [RuntimeOnlyProperty]
        private NewsFeed[] feeds;

        #region SerializableSettings

        /// <summary>
        /// Сереализованные правила пересылки. Необходимо для хранения правил в виде XML в настройка приложения.
        /// </summary>
        public string SerializedConfigurationRules
        {
            // Rebuilt on every read from the current rule list as an XML array of
            // Text3ConfigurationRule.
            get 
            {
                XmlSerializer xs = new XmlSerializer(typeof(Text3ConfigurationRule[]));
                using (TextWriter textWriter = new StringWriter())
                {
                    xs.Serialize(textWriter, ConfigurationRules);
                    return textWriter.ToString();
                }
            }
            set
            {
                XmlSerializer xs = new XmlSerializer(typeof(Text3ConfigurationRule[]));
                // StringReader throws ArgumentNullException for null, so the stored XML must not
                // be null.
                using (TextReader textReader = new StringReader(value))
                {
                    // Replaces the whole rule list with the deserialized rules.
                    ConfigurationRules = (Text3ConfigurationRule[])xs.Deserialize(textReader);
                }
            }
        }

        private List<Text3ConfigurationRule> configurationRules;

        #endregion

        /// <summary>
        /// Получение и установка правил пересылки
        /// </summary>
        internal Text3ConfigurationRule[] ConfigurationRules
        {
            // Returns a new array on each call. Adding or removing elements does not touch the
            // list, but the rule objects are shared, so changes to a rule's properties persist.
            get { return configurationRules.ToArray(); }
            set
            {
                // Null becomes an empty list, so the getter never fails and never returns null.
                configurationRules = value == null
                                         ? new List<Text3ConfigurationRule>()
                                         : new List<Text3ConfigurationRule>(value);
            }
        }
    }
}
