/*
 * Describes a news feed by id, name and type, with custom binary serialization and value equality.
 * GetObjectData and the serialization constructor write and read the same three keys, and the type
 * is stored as an int. Equals and GetHashCode use all three values, so a copy made by
 * deserialization equals the original, including the shared AllNewsFeed instance.
 */
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    [Serializable]
    public class NewsFeed : ISerializable
    {
        #region Fields

        /// <summary>
        /// Shared by every caller; because equality is by value, any feed with id "0", this name
        /// and type Newswire equals it.
        /// </summary>
        public static readonly NewsFeed AllNewsFeed = new NewsFeed(
            "0",
            "(Все новости)",
            FeedTypes.Newswire
            );

        private const string ID_KEY = "Id";
        private const string NAME_KEY = "Name";
        private const string FEED_TYPE_KEY = "FeedType";
        #endregion Fields

        #region Properties

        public string Id { get; set; }
        public string Name { get; set; }
        public FeedTypes FeedType { get; set; }
        #endregion

        #region Constructors

        public NewsFeed()
        {
        }

        /// <summary>
        /// Empty strings are rejected as well as null, both with ArgumentNullException; the
        /// parameterless constructor skips these checks.
        /// </summary>
        public NewsFeed(string id, string name, FeedTypes feedType)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            Id = id;
            Name = name;
            FeedType = feedType;
        }

        public NewsFeed(SerializationInfo info, StreamingContext context)
        {
            Id = info.GetString(ID_KEY);
            Name = info.GetString(NAME_KEY);
            // Enum.ToObject also accepts ints that match no FeedTypes member, so such a value is
            // kept as it is.
            FeedType = (FeedTypes)Enum.ToObject(
                typeof(FeedTypes),
                info.GetInt32(FEED_TYPE_KEY)
                );
        }
        #endregion Constructors

        #region Public Methods
        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(ID_KEY, Id);
            info.AddValue(NAME_KEY, Name);
            info.AddValue(FEED_TYPE_KEY, (int)FeedType);
        }

        #endregion ISerializable Members

        /// <summary>
        /// Equal when id, type and name all match; equal feeds have equal hash codes.
        /// </summary>
        public override bool Equals(object obj)
        {
            var feed = obj as NewsFeed;

            if (feed == null)
            {
                return false;
            }

            return Id == feed.Id && FeedType == feed.FeedType && Name == feed.Name;
        }

        public override int GetHashCode()
        {
            // A null Id or Name hashes as an empty string, so feeds made by the parameterless
            // constructor do not throw here.
            return (Id ?? string.Empty).GetHashCode() ^ FeedType.GetHashCode() ^ (Name ?? string.Empty).GetHashCode();
        }
        #endregion Public Methods
    }
}
