/*
 * Keeps every configuration set in one in-memory list guarded by a single lock, and persists the
 * whole manager as one binary file under the user's application data folder. LoadConfiguration
 * reads that file back and falls back to an empty manager, while SaveConfiguration writes the
 * current state over it. Sets are created through AddConfiguration and found by key, and
 * GetConverter returns a converter bound to this instance.
 */
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.Configuration.Exceptions;
using Garrino.DALVOBEX.Aggregator.Configuration.Objects;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Garrino.DALVOBEX.Aggregator.Configuration
{
	[Serializable]
	/// <summary>
	/// Represents a ConfigurationManager class that implements
	/// IConfiguration interface members.
	/// It is an entry point for configuration modifications.
	/// </summary>
	public class ConfigurationManager : ImmortalMarshalByRefObject, IConfigurationManager, ISerializable
	{
		private const string CONFIGURATION_SETS_KEY = "ConfigurationSets";

		/// <summary>
		/// Guards the configurations list while sets are added, searched or serialized.
		/// </summary>
		private object locker = new object();

		private List<ConfigurationSet> configurations = new List<ConfigurationSet>();

		/// <summary>
		/// Get the path where configuration objects are stored.
		/// </summary>
		public static string ConfigurationFilePath
		{
			get
			{
				// The path is the application data folder, then the configured subfolder, then the
				// configured file name, all read from the settings on every call.
				return Path.Combine(Path.Combine(ApplicationDataFolder, Properties.Settings.Default.ConfigurationSubfolder), Properties.Settings.Default.ConfigurationFileName);
			}
		}

		private static string ConfigurationFolderPath
		{
			get
			{
				return Path.Combine(ApplicationDataFolder, Properties.Settings.Default.ConfigurationSubfolder);
			}
		}

		private static string ApplicationDataFolder
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			}
		}

		/// <summary>
		/// Converstion accessor
		/// </summary>
		public IConfigurationConverter GetConverter()
		{
			// Each call creates a new converter that reads and writes this same manager instance.
			return new ConfigurationConverter(this);
		}
		/// <summary>
		/// Initiate ConfigurationManager with default values.
		/// </summary>
		public ConfigurationManager()
			: base()
		{
		}

		/// <summary>
		/// Deserializes the ConfigurationManager's configuration items.
		/// </summary>
		/// <param name="info">SerializationInfo object to get configuration data from</param>
		/// <param name="context">Streaming context to get data from</param>
		protected ConfigurationManager(SerializationInfo info, StreamingContext context)
			: base()
		{
			// Restores the list that GetObjectData wrote under the same key.
			configurations = info.GetValue(CONFIGURATION_SETS_KEY, typeof(List<ConfigurationSet>)) as List<ConfigurationSet>;
		}

		/// <summary>
		/// Writes the configuration sets into the serialization data.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue(CONFIGURATION_SETS_KEY, configurations, typeof(List<ConfigurationSet>));
		}

		/// <summary>
		/// Saves the configuration manager in a binary file
		/// </summary>
		public void SaveConfiguration()
		{
			if (!Directory.Exists(ConfigurationFolderPath))
			{
				// The folder must exist before FileStream can create the file inside it.
				Directory.CreateDirectory(ConfigurationFolderPath);
			}

			// FileMode.Create truncates an existing file, so each save replaces all of the
			// previous contents.
			using (FileStream stream = new FileStream(ConfigurationFilePath, FileMode.Create))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// Holding the lock stops AddConfiguration from changing the list while it is being
				// written.
				lock (locker)
				{
					formatter.Serialize(stream, this);
				}
			}
		}

		/// <summary>
		/// Deserializes binary file and creates a current instance of configuration manager based on that file.
		/// </summary>
		/// <returns>Instance of configuration manager based on binary file with default file name</returns>
		public static ConfigurationManager LoadConfiguration()
		{
			try
			{
				ConfigurationManager configurationManager = null;
				using (FileStream stream = new FileStream(ConfigurationFilePath, FileMode.Open))
				{
					// An empty file leaves configurationManager null, and the code falls through
					// to a new empty manager below.
					if (stream.Length > 0)
					{
						BinaryFormatter formatter = new BinaryFormatter();
						try
						{
							configurationManager = (ConfigurationManager)formatter.Deserialize(stream);
						}
						catch // In case configuration file got broken, delete it
						{
							// The stream is closed first so the file is no longer held open when
							// it is deleted.
							stream.Close();
							File.Delete(ConfigurationFilePath);
						}
					}
				}

				// Returns an empty manager when the file was empty or could not be read as a
				// manager.
				return configurationManager ?? new ConfigurationManager();
			}
			catch (IOException)
			{
				// Any IOException, including the one FileMode.Open raises for a missing file or
				// folder, is reported as ConfigurationNotFoundException.
				throw new ConfigurationNotFoundException(Public.ModuleCode.Common);
			}
		}

		/// <summary>
		/// Adds configuration based on specified key.
		/// </summary>
		/// <param name="key">Key of the configuration to be added.</param>
		public void AddConfiguration(Guid key)
		{
			if (key == Guid.Empty)
			{
				throw new ArgumentNullException("key");
			}

			lock (locker)
			{
				// Adding a key that already exists does nothing, so keys stay unique and repeated
				// calls cause no harm. The lookup takes the same lock again, which Monitor allows
				// for the thread that already holds it.
				if (FindConfigurationByKey(key) == null)
				{
					configurations.Add(new ConfigurationSet(key));
				}
			}
		}

		/// <summary>
		/// Gets the configuration object based on key.
		/// </summary>
		/// <param name="key">Key of the configuration to be found.</param>
		/// <returns>ConfigurationSet matching the key.</returns>
		public ConfigurationObjectBase FindConfigurationByKey(Guid key)
		{
			lock (locker)
			{
				foreach (ConfigurationSet set in configurations)
				{
					// The first match wins. Guid.Empty never matches a set created through
					// AddConfiguration, because that method rejects it.
					if (set.ConfigurationKey == key)
					{
						return set;
					}
				}
			}

			return null;
		}
	}
}
