/*
 * Holds one rule for writing news to files: the target folder, how many days files are kept, the
 * last cleanup date, the chosen feed, whether old files are deleted and whether files go to
 * separate folders. A rule is stored in three ways. It can be binary serialized through
 * GetObjectData and the SerializationInfo constructor, using the keys below. It can be turned into
 * a "#;"-separated string by ToString and read back by the string constructor. It can be copied by
 * Clone or CopyTo. NewsFeeds is kept by none of the stored forms and is carried only by the
 * copies.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput
{
    /// <summary>
    /// Описывает правило передачи новостей в файлы
    /// </summary>
    [Serializable]
    public class WordConfigurationRule : ImmortalMarshalByRefObject, ISerializable, ICloneable
    {
        #region информация для сериализации

        /// <summary>
        /// GetObjectData and the serialization constructor both use these names, so renaming one
        /// breaks reading values that were already stored.
        /// </summary>
        private const string NEWS_FOLDER_KEY = "NewsFolder";
        private const string SELECTED_FEED_KEY = "SelectedFeed";
        private const string DELETE_OLD_FILES_KEY = "DeleteOldFiles";
        private const string LAST_CLEAR_DATE_KEY = "LastClearOperationDate";
        private const string PUT_IN_SEPARATE_FOLDER_KEY = "PutInSeparateFolder";
        private const string STORAGE_PERIOD_KEY = "StoragePeriod";

        #endregion

        /// <summary>
        /// По умолчанию
        /// </summary>
        public WordConfigurationRule()
        {
            // SelectedFeed is left null and PutInSeparateFolder false here, while the string
            // constructor defaults that flag to true.
            NewsFolder = "C:\\garrino\\News\\WORD";
            StoragePeriod = 5;
            LastClearOperationDate = DateTime.MinValue;
            DeleteOldFiles = true;
        }

        /// <summary>
        /// Called during binary deserialization. Every key must be present or the Get call throws,
        /// and NewsFeeds stays null because it is never written.
        /// </summary>
        public WordConfigurationRule(SerializationInfo info, StreamingContext context)
        {
            NewsFolder = info.GetString(NEWS_FOLDER_KEY);
            SelectedFeed = (NewsFeed)info.GetValue(SELECTED_FEED_KEY, typeof(NewsFeed));
            DeleteOldFiles = info.GetBoolean(DELETE_OLD_FILES_KEY);
            LastClearOperationDate = info.GetDateTime(LAST_CLEAR_DATE_KEY);
            PutInSeparateFolder = info.GetBoolean(PUT_IN_SEPARATE_FOLDER_KEY);
            StoragePeriod = info.GetInt32(STORAGE_PERIOD_KEY);
        }

        /// <summary>
        /// конструктор копирования
        /// </summary>
        /// <remarks>NewsFeeds приходят в виде строки</remarks>
        public WordConfigurationRule(string source, string[] newsFeeds)
        {
            // Expects the layout written by ToString, for example
            // "C:\\News#;5#;<date>#;Feed#;True#;False#;". The trailing separator gives a seventh,
            // empty element. Fewer than five parts makes the indexing below throw.
            string[] parameters = source.Split(new[] { "#;" }, StringSplitOptions.None);
            NewsFolder = parameters[0];
            StoragePeriod = Int32.Parse(parameters[1]);
            // Reads the date with the current culture, matching how ToString formats it, so the
            // string must be parsed under the culture it was written in.
            LastClearOperationDate = DateTime.Parse(parameters[2]);
            // Only the feed name is restored; its Id keeps whatever NewsFeed's constructor gives
            // it.
            SelectedFeed = new NewsFeed();
            SelectedFeed.Name = parameters[3];
            DeleteOldFiles = Boolean.Parse(parameters[4]);
            bool putInSeparateFolder = true;
            if (parameters.Length > 5 && !Boolean.TryParse(parameters[5], out putInSeparateFolder))
            {
                putInSeparateFolder = true;
            }
            PutInSeparateFolder = putInSeparateFolder;
            // Each name becomes a NewsFeed holding only that name; a null array stays null.
            NewsFeeds = newsFeeds == null ? null : newsFeeds.Select(name => new NewsFeed { Name = name }).ToArray();
        }

        #region public

        /// <summary>
        /// Папка для сохранения файла с новостями
        /// </summary>
        public string NewsFolder { get; set; }

        /// <summary>
        /// длительность хранения новостей
        /// </summary>
        public int StoragePeriod { get; set; }

        /// <summary>
        /// удалять старые новости
        /// </summary>
        public bool DeleteOldFiles { get; set; }

        /// <summary>
        /// Дата последней очистки
        /// </summary>
        public DateTime LastClearOperationDate { get; set; }

        /// <summary>
        /// Новостные ленты
        /// </summary>
        [RuntimeOnlyProperty]
        public NewsFeed[] NewsFeeds { get; set; }

        /// <summary>
        /// выбранная лента
        /// </summary>
        public NewsFeed SelectedFeed { get; set; }

        /// <summary>
        /// Выбранная лента
        /// </summary>
        [RuntimeOnlyProperty]
        public string SelectedFeedName { get { return SelectedFeed == null ? null : SelectedFeed.Name; } }

        /// <summary>
        /// сохранять в отдельную папку
        /// </summary>
        public bool PutInSeparateFolder { get; set; }

        #endregion
        #region Сериализация

        /// <summary>
        /// Выводит строку в формате класса
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // A null NewsFolder is written empty, keeping its separator, so the later fields keep
            // their positions.
            sb.Append((NewsFolder ?? String.Empty) + "#;");
            sb.Append(StoragePeriod + "#;");
            // DateTime concatenation uses the current culture's format, which the string
            // constructor parses back.
            sb.Append(LastClearOperationDate + "#;");
            // The feed's name is written, as the string constructor reads it; a null feed is
            // written empty the same way.
            sb.Append((SelectedFeed == null ? String.Empty : SelectedFeed.Name) + "#;");
            sb.Append(DeleteOldFiles + "#;");
            sb.Append(PutInSeparateFolder + "#;");

            return sb.ToString();
        }

        /// <summary>
        /// Клонирует объект
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // A shallow copy: the clone shares the same SelectedFeed and NewsFeeds objects with
            // the original.
            return MemberwiseClone();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NEWS_FOLDER_KEY, NewsFolder);
            info.AddValue(SELECTED_FEED_KEY, SelectedFeed);
            info.AddValue(DELETE_OLD_FILES_KEY, DeleteOldFiles);
            info.AddValue(LAST_CLEAR_DATE_KEY, LastClearOperationDate);
            info.AddValue(PUT_IN_SEPARATE_FOLDER_KEY, PutInSeparateFolder);
            info.AddValue(STORAGE_PERIOD_KEY, StoragePeriod);
        }

        #endregion


        /// <summary>
        /// Copies every property, including the runtime-only NewsFeeds. Feed objects are assigned
        /// by reference, not duplicated.
        /// </summary>
        internal void CopyTo(WordConfigurationRule target)
        {
            if (target == null)
            {
                throw new ArgumentNullException();
            }

            target.NewsFolder = NewsFolder;
            target.NewsFeeds = NewsFeeds;
            target.SelectedFeed = SelectedFeed;
            target.DeleteOldFiles = DeleteOldFiles;
            target.LastClearOperationDate = LastClearOperationDate;
            target.PutInSeparateFolder = PutInSeparateFolder;
            target.StoragePeriod = StoragePeriod;
        }
    }
}
