/*
 * Groups named configuration items under one key and keeps item names unique within the group.
 * Adding an item first removes any item with the same name, and every change to the list or lookup
 * in it runs under one lock. The set writes its key and item list to serialization data and reads
 * them back in its serialization constructor.
 */
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Configuration.Objects
{
	[Serializable]
	/// <summary>
	/// Represents a ConfigurationSet class that contains set of configuration items.
	/// </summary>
	public class ConfigurationSet : ConfigurationObjectBase
	{
		private const string KEY = "Key";

		private const string CONFIG_ITEMS_KEY = "ConfigurationItems";

		/// <summary>
		/// Guards configurationItems. The field initializer also runs in the serialization
		/// constructor, so deserialized sets have a lock as well.
		/// </summary>
		private object locker = new object();

		private List<ConfigurationItem> configurationItems = new List<ConfigurationItem>();

		/// <summary>
		/// Gets the list of configuration items in this configuration set.
		/// </summary>
		public List<ConfigurationItem> ConfigurationItems
		{
			// Returns the internal list itself, not a copy, so changes made through it alter the
			// set directly.
			get
			{
				return configurationItems;
			}
		}

		/// <summary>
		/// Gets or sets the unique identifier of this configuration set.
		/// </summary>
		public Guid ConfigurationKey { get; set; }

		/// <summary>
		/// Initiates a new instance of ConfigurationSet class without any parameters.
		/// </summary>
		public ConfigurationSet()
			: base()
		{
		}

		/// <summary>
		/// Initiates a new instance of ConfigurationSet class with specified key.
		/// </summary>
		/// <param name="key">Unique identifier of configuration set</param>
		public ConfigurationSet(Guid key)
			: base()
		{
			ConfigurationKey = key;
		}

		/// <summary>
		/// Deserializes configuration items.
		/// </summary>
		/// <param name="info">SerializationInfo object to get configuration data from</param>
		/// <param name="context">Streaming context to get data from</param>
		protected ConfigurationSet(SerializationInfo info, StreamingContext context)
			: base()
		{
			ConfigurationKey = (Guid)info.GetValue(KEY, typeof(Guid));
			// Replaces the list created by the field initializer with the deserialized one.
			configurationItems = info.GetValue(CONFIG_ITEMS_KEY, typeof(List<ConfigurationItem>)) as List<ConfigurationItem>;
		}

		/// <summary>
		/// Adds ConfigurationItem to ConfigurationSet.
		/// </summary>
		/// <param name="name">Name of configuration item</param>
		/// <param name="isEncryptable">Flag that shows whether configuration item should be encryptable or not.</param>
		/// <param name="value">Value of configuration item</param>
		public void AddConfigurationItem(string name, bool isEncryptable, object value)
		{
			// Null and empty names are rejected because the name is the item's only identity
			// within the set.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			lock (locker)
			{
				// Removal and addition happen under one lock, so no caller sees the name missing
				// or duplicated in between; adding Timeout=30 and then Timeout=60 leaves a single
				// item with 60.
				RemoveExistingItem(name);
				configurationItems.Add(new ConfigurationItem(name, isEncryptable, value));
			}
		}

		/// <summary>
		/// Removes the configuration item from the list of items in the set by specified name.
		/// </summary>
		/// <param name="name">Name of configuration item to be removed</param>
		public void RemoveConfigurationItem(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			lock (locker)
			{
				RemoveExistingItem(name);
			}
		}

		/// <summary>
		/// Gets ConfigurationItem by its name.
		/// </summary>
		/// <param name="name">Name of configuration item</param>
		/// <returns>ConfigurationItem matching the specified name</returns>
		public ConfigurationItem FindConfigurationItemByName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			lock (locker)
			{
				// Linear search using case-sensitive ordinal comparison; null entries are skipped.
				foreach (ConfigurationItem item in configurationItems)
				{
					if (item != null && item.Name == name)
					{
						return item;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Writes the set's key and items into the serialization data.
		/// </summary>
		/// <param name="info">SerializationInfo object to save data into</param>
		/// <param name="context">Streaming context to save data into</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(KEY, ConfigurationKey, typeof(Guid));
			info.AddValue(CONFIG_ITEMS_KEY, configurationItems, typeof(List<ConfigurationItem>));
		}

		/// <summary>
		/// Both callers already hold locker. The lookup takes the same lock again, which Monitor
		/// allows for the thread that owns it.
		/// </summary>
		private void RemoveExistingItem(string name)
		{
			ConfigurationItem item = FindConfigurationItemByName(name);
			if (item != null)
			{
				configurationItems.Remove(item);
			}
		}
	}
}
