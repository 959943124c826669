using System;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsPdfOutput
{
    /// <summary>
    /// Конфигурация маршрутов пересылки репортов
    /// </summary>
    [Serializable]
    public class PdfConfigurationRule : ImmortalMarshalByRefObject, ISerializable, ICloneable
    {
        #region Serialization info keys
        /// <summary>
        /// These keys must match between GetObjectData and the serialization constructor. Renaming
        /// one makes previously serialized rules unreadable.
        /// </summary>
        private const string NEWS_FOLDER_KEY = "NewsFolder";
        private const string SELECTED_FEED_KEY = "SelectedFeed";
        private const string DELETE_OLD_FILES_KEY = "DeleteOldFiles";
        private const string LAST_CLEAR_DATE_KEY = "LastClearOperationDate";
        private const string PUT_IN_SEPARATE_FOLDER_KEY = "PutInSeparateFolder";
        private const string STORAGE_PERIOD_KEY = "StoragePeriod";
        #endregion

        /// <summary>
        /// Конструктор класса PdfConfigurationRule.
        /// </summary>
        public PdfConfigurationRule()
        {
            // Same defaults as PdfNewsOutputConfiguration.
            NewsFolder = @"C:\garrino\News\PDF";
            StoragePeriod = 5;
            LastClearOperationDate = DateTime.MinValue;
            DeleteOldFiles = true;
        }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public PdfConfigurationRule(SerializationInfo info, StreamingContext context)
        {
            // Every key must be present. SerializationInfo throws SerializationException for an
            // absent key.
            NewsFolder = info.GetString(NEWS_FOLDER_KEY);
            SelectedFeed = (NewsFeed)info.GetValue(SELECTED_FEED_KEY, typeof(NewsFeed));
            DeleteOldFiles = info.GetBoolean(DELETE_OLD_FILES_KEY);
            LastClearOperationDate = info.GetDateTime(LAST_CLEAR_DATE_KEY);
            PutInSeparateFolder = info.GetBoolean(PUT_IN_SEPARATE_FOLDER_KEY);
            StoragePeriod = info.GetInt32(STORAGE_PERIOD_KEY);
        }

        /// <summary>
        /// Создание правила из строки.
        /// </summary>
        public PdfConfigurationRule(string source, string[] newsFeeds)
        {
            // Fields are separated by "#;" in this order: folder, storage period, last clear date,
            // feed name, delete flag, and an optional separate-folder flag. Example:
            // "D:\Out#;7#;<date>#;Sport#;true" gives a 7-day period and PutInSeparateFolder =
            // true. Fewer than five fields throws IndexOutOfRangeException, and a bad number, date
            // or flag throws FormatException.
            string[] properties = source.Split(new string[] { "#;" }, StringSplitOptions.None);
            NewsFolder = properties[0];
            StoragePeriod = int.Parse(properties[1]);
            // Parsed with the current culture, so the date text must match the culture it was
            // written in.
            LastClearOperationDate = DateTime.Parse(properties[2]);
            // Only the feed name is restored from the string.
            SelectedFeed = new NewsFeed();
            SelectedFeed.Name = properties[3];
            DeleteOldFiles = bool.Parse(properties[4]);
            bool putInSeparateFolder = true;
            // The sixth field is optional. If it is missing or not a valid bool, the flag is true.
            // A failed TryParse sets putInSeparateFolder to false, which is why it is reset.
            if (properties.Length > 5 && !bool.TryParse(properties[5], out putInSeparateFolder))
            {
                putInSeparateFolder = true;
            }
            PutInSeparateFolder = putInSeparateFolder;
        }

        #region Properties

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
        public bool DeleteOldFiles { get; set; }

        /// <summary>
        /// Время последней очистки архивных каталогов.
        /// </summary>
        public DateTime LastClearOperationDate { get; set; }

        #endregion Properties


        #region Runtime-only settings
        /// <summary>
        /// Доступные ленты новостей
        /// </summary>
        [RuntimeOnlyProperty]
        public NewsFeed[] NewsFeeds { get; set; }

        /// <summary>
        /// Выбранная лента новостей
        /// </summary>
        public NewsFeed SelectedFeed { get; set; }

        /// <summary>
        /// Имя выбранной ленты новостей
        /// </summary>
        [RuntimeOnlyProperty]
        public string SelectedFeedName { get { return SelectedFeed == null ? null : SelectedFeed.Name; } }

        #endregion Runtime-only settings

        /// <summary>
        /// Сохранять в отдельную папку.
        /// </summary>
        public bool PutInSeparateFolder { get; set; }

        #region Copy, Clone

        /// <summary>
        /// Реализация сериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // NewsFeeds is runtime-only and is not written.
            info.AddValue(NEWS_FOLDER_KEY, NewsFolder);
            info.AddValue(SELECTED_FEED_KEY, SelectedFeed);
            info.AddValue(DELETE_OLD_FILES_KEY, DeleteOldFiles);
            info.AddValue(LAST_CLEAR_DATE_KEY, LastClearOperationDate);
            info.AddValue(PUT_IN_SEPARATE_FOLDER_KEY, PutInSeparateFolder);
            info.AddValue(STORAGE_PERIOD_KEY, StoragePeriod);
        }

        /// <summary>
        /// Реализация интерфейса ICloneable
        /// </summary>
        public object Clone()
        {
            // Shallow copy. SelectedFeed and NewsFeeds are shared with the original.
            return MemberwiseClone();
        }

        /// <summary>
        /// Метод-помощник для копирования
        /// </summary>
        /// <param name="target">Целевое правило</param>
        internal void CopyTo(PdfConfigurationRule target)
        {
            if (target == null)
                throw new ArgumentNullException();

            // Copies feed references, not the feeds themselves.
            target.NewsFolder = NewsFolder;
            target.NewsFeeds = NewsFeeds;
            target.SelectedFeed = SelectedFeed;
            target.DeleteOldFiles = DeleteOldFiles;
            target.LastClearOperationDate = LastClearOperationDate;
            target.PutInSeparateFolder = PutInSeparateFolder;
            target.StoragePeriod = StoragePeriod;
        }
        #endregion
    }
}
