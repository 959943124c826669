/*
 * Holds one email forwarding rule: the recipients, the subject template, the storage time and the
 * selected feed. A rule can be built empty, from a "#;"-separated string, or through custom
 * serialization. Serialization stores four values under fixed keys and leaves out NewsFeeds, so
 * that property comes back null. Clone and CopyTo pass the same object references on to the copy.
 */
using System;
using System.Runtime.Serialization;

using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

using RuntimeOnlyPropertyAttribute = Garrino.DALVOBEX.Aggregator.Public.Attributes.RuntimeOnlyPropertyAttribute;


namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput
{
	/// <summary>
	/// Конфигурационное правило.
	/// </summary>
	[Serializable]
	public class EmailConfigurationRule : ImmortalMarshalByRefObject, ISerializable, ICloneable
	{
		#region Конструктор

		/// <summary>
		/// Новый экземпляр конфигурационного правила.
		/// </summary>
		public EmailConfigurationRule()
		{
			// The default subject holds the headline placeholder that EmailNewsOutput fills in. A
			// StorageTime of 0 lets through only news dated at or after plugin start.
			SubjectTemplate = "Сообщение НовостиПлюс: {ЗАГОЛОВОК}";
			StorageTime = 0;
		}

		/// <summary>
		/// Создает конфигурационное правило из сериализованной строки
		/// </summary>
		/// <param name="serializedRule">сериализованная строка</param>
		public EmailConfigurationRule(string serializedRule)
		{
			// The parts must come in this order: storage time, recipients, subject template, feed
			// name. Fewer than four parts throws IndexOutOfRangeException. For example,
			// "30#;x#;y#;z" gives StorageTime 30, MessageTo x, SubjectTemplate y and a feed named
			// z. Decimal.Parse reads the number with the current culture.
			var ruleParameters = serializedRule.Split(new[] { "#;" }, StringSplitOptions.None);
			StorageTime = Decimal.Parse(ruleParameters[0]);
			MessageTo = ruleParameters[1];
			SubjectTemplate = ruleParameters[2];
			// Only the feed's Name comes from the string, so Id and FeedType keep whatever a new
			// NewsFeed holds.
			SelectedFeed = new NewsFeed();
			SelectedFeed.Name = ruleParameters[3];
		}

		#endregion

		#region Реализация ISerializable/IDeserializationCallback

		private const string STORAGE_TIME_KEY = "StorageTime";
		private const string MESSAGE_TO_KEY = "MessageTo";
		private const string SUBJECT_TEMPLATE_KEY = "SubjectTemplate";
		private const string SELECTED_FEED_KEY = "SelectedFeed";

		/// <summary>
		/// Reads back the four keys written by GetObjectData. NewsFeeds is not among them and stays
		/// null.
		/// </summary>
		protected EmailConfigurationRule(SerializationInfo info, StreamingContext context)
		{
			StorageTime = info.GetDecimal(STORAGE_TIME_KEY);
			MessageTo = info.GetString(MESSAGE_TO_KEY);
			SubjectTemplate = info.GetString(SUBJECT_TEMPLATE_KEY);
			SelectedFeed = (NewsFeed)info.GetValue(SELECTED_FEED_KEY, typeof(NewsFeed));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(STORAGE_TIME_KEY, StorageTime);
			info.AddValue(MESSAGE_TO_KEY, MessageTo);
			info.AddValue(SUBJECT_TEMPLATE_KEY, SubjectTemplate);
			info.AddValue(SELECTED_FEED_KEY, SelectedFeed);
		}

		#endregion

		#region Public properties

		public decimal StorageTime { get; set; }
		public string MessageTo { get; set; }
		public string SubjectTemplate { get; set; }
		
		[RuntimeOnlyProperty]
		public NewsFeed[] NewsFeeds { get; set; }
		
		public NewsFeed SelectedFeed { get; set; }
		
		#endregion

		#region Служебные свойства и поля

		[RuntimeOnlyProperty]
		public string SelectedFeedName
		{
			// Null while no feed is selected.
			get { return SelectedFeed == null ? null : SelectedFeed.Name; }
		}

		#endregion 

		#region Implementation of ICloneable

		/// <summary>
		/// Создает копию правила.
		/// </summary>
		/// <returns>Копия правила.</returns>
		public object Clone()
		{
			// This is a shallow copy, so the clone shares the same SelectedFeed object and
			// NewsFeeds array.
			return MemberwiseClone();
		}

		/// <summary>
		/// Overwrites an existing rule in place, including the runtime-only NewsFeeds, and shares
		/// references rather than copying them.
		/// </summary>
		internal void CopyTo(EmailConfigurationRule target)
		{
			if (target == null)
			{
				throw new ArgumentNullException();
			}

			target.MessageTo = MessageTo;
			target.NewsFeeds = NewsFeeds;
			target.SelectedFeed = SelectedFeed;
			target.StorageTime = StorageTime;
			target.SubjectTemplate = SubjectTemplate;
		}

		#endregion
	}
}
