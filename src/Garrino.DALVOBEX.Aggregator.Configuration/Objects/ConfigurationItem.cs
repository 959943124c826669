/*
 * Stores one named configuration value and controls how it is written to and read back from
 * serialization data. When IsEncryptable is set, GetObjectData saves encoded bytes produced from
 * the value's text form, and the serialization constructor decodes those bytes back. Only what
 * ToString returns is kept across a save and load. Values that are not encryptable are stored as
 * they are.
 */
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;
using Garrino.DALVOBEX.Aggregator.Utilites.Cryptography;
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Configuration.Objects
{
	[Serializable]
	/// <summary>
	/// Represents a ConfigurationItem class - base class for the set of items in Key-Value format.
	/// </summary>
	public class ConfigurationItem : ConfigurationObjectBase
	{
		private const string NAME_KEY = "Name";

		private const string ENCRYPTED_KEY = "E";

		private const string VALUE_KEY = "Value";

		/// <summary>
		/// Gets or sets Name, which now is like a key in a dictionary.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets flag of encryption support for this item.
		/// </summary>
		public bool IsEncryptable { get; set; }

		/// <summary>
		/// Gets or sets Value of the configuration item. At serialization it invokes Encryption if it is an encryptable item.
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// Initiates a new instance of ConfigurationItem class without any parameters.
		/// </summary>
		public ConfigurationItem()
			: base()
		{
		}

		/// <summary>
		/// Initiates a new instance of ConfigurationItem class with values.
		/// </summary>
		/// <param name="name">Name of the item</param>
		/// <param name="isEncryptable">Flag if the item is encryptable</param>
		/// <param name="value">Value of the item</param>
		public ConfigurationItem(string name, bool isEncryptable, object value)
			: base()
		{
			Name = name;
			IsEncryptable = isEncryptable;
			Value = value;
		}

		/// <summary>
		/// Serializable constructor of class ConfigurationItem.
		/// Deserialization invokes Decryption for encryptable items.
		/// </summary>
		/// <param name="info">SerializationInfo object to get configuration data from</param>
		/// <param name="context">Streaming context to get data from</param>
		protected ConfigurationItem(SerializationInfo info, StreamingContext context)
			: base()
		{
			// These keys must match the ones written in GetObjectData.
			Name = info.GetString(NAME_KEY);
			IsEncryptable = info.GetBoolean(ENCRYPTED_KEY);

			// The flag is read before the value because it decides whether the value was written
			// as bytes or as a plain object.
			if (IsEncryptable)
			{
				// A null entry, which is written for an encryptable item whose value was null,
				// leaves Value null.
				SetValueDecrypted((byte[])info.GetValue(VALUE_KEY, typeof(byte[])));
			}
			else
			{
				Value = info.GetValue(VALUE_KEY, typeof(object));
			}
		}

		/// <summary>
		/// Writes the item's data into the serialization data.
		/// Encrypts Value filed if Item is encryptable.
		/// </summary>
		/// <param name="info">SerializationInfo object to save data into</param>
		/// <param name="context">Streaming context to save data into</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(NAME_KEY, Name);
			info.AddValue(ENCRYPTED_KEY, IsEncryptable);

			object valueToSave = Value;
			if (IsEncryptable)
			{
				// For example, an encryptable value of 42 is saved as the encoding of the text
				// "42".
				valueToSave = GetValueEncrypted();
			}

			info.AddValue(VALUE_KEY, valueToSave);
		}

		private byte[] GetValueEncrypted()
		{
			// Null is stored as null rather than encoded, and the reading side matches this by
			// skipping decoding.
			if (Value == null)
			{
				return null;
			}

			return CryptoHelper.EncodeTripleDesString(Value.ToString());
		}

		private void SetValueDecrypted(byte[] encryptedValue)
		{
			if (encryptedValue != null)
			{
				Value = CryptoHelper.DecodeTripleDesData(encryptedValue);
			}
		}
	}
}
