/*
 * Copies values between a typed configuration object and the key-value sets held by the
 * configuration manager, using reflection over the object's public properties.
 * UpdateConfigurationManager makes sure a set exists for the object's key, then adds, replaces or
 * removes one item per property. LoadConfigurationByKey creates a new instance of the requested
 * type and fills its writable properties from items of the same name. Property names are the only
 * link between an object and its stored items.
 */
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;
using Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces;
using Garrino.DALVOBEX.Aggregator.Configuration.Exceptions;
using Garrino.DALVOBEX.Aggregator.Configuration.Objects;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using System;
using System.Reflection;

namespace Garrino.DALVOBEX.Aggregator.Configuration
{
	[Serializable]
	/// <summary>
	/// Represents a ConfigurationConverter class that implements
	/// IConfigurationConverter interface members.
	/// It is used as a bridge between configuration manager and specific configuration types.
	/// </summary>
	public class ConfigurationConverter : IConfigurationConverter
	{
		private IConfigurationManager configurationManager;

		/// <summary>
		/// Initializes a new instance of the ConfigurationConverter class.
		/// Requires reference to a configuration manager to get and set configuration data.
		/// </summary>
		/// <param name="configurationManager">Configuration manager to initiate configuration data with</param>
		internal ConfigurationConverter(IConfigurationManager configurationManager)
		{
			this.configurationManager = configurationManager;
		}

		/// <summary>
		/// Update the configuration manager with data derived from the specified configuration object.
		/// </summary>
		/// <param name="configurationObject">Configuration object with data to update configuration manager with</param>
		public void UpdateConfigurationManager(Public.BaseTypes.Configuration configurationObject)
		{
			if (configurationObject == null)
			{
				throw new ArgumentNullException("configurationObject");
			}

			// AddConfiguration only adds a set when none exists for the key, so calling it first
			// lets the following lookup succeed whether or not the key was stored before.
			configurationManager.AddConfiguration(configurationObject.ConfigurationKey);
			ConfigurationSet set = configurationManager.FindConfigurationByKey(configurationObject.ConfigurationKey) as ConfigurationSet;
			if (set != null)
			{
				foreach (PropertyInfo pi in configurationObject.GetType().GetProperties())
				{
					// Not updating Configuration Items configured as obsolete or or runtime only in the shared referenced type assemblies
					if (HasAttribute(typeof(ObsoleteAttribute), pi) || HasAttribute(typeof(RuntimeOnlyPropertyAttribute), pi))
					{
						// Removing, rather than skipping, also clears any value stored earlier
						// under this name, so such properties never remain in the saved data.
						set.RemoveConfigurationItem(pi.Name);
					}
					else
					{
						// Adds or replaces the item named after the property, using the value read
						// from the object now; for example, a property Timeout holding 30 becomes
						// item Timeout with value 30.
						set.AddConfigurationItem(pi.Name, HasAttribute(typeof(EncryptablePropertyAttribute), pi), pi.GetValue(configurationObject, null));
					}
				}
			}
		}

		/// <summary>
		/// Loads the configuration object from configuration manager with properties initialized by specified key.
		/// </summary>
		/// <param name="configurationKey">Configuration key to initiate retrieved configuration with</param>
		/// <param name="configurationType">Type of configuration object to be created</param>
		/// <returns>Instance of configuration object initiated by configuration key</returns>
		public Public.BaseTypes.Configuration LoadConfigurationByKey(Guid configurationKey, Type configurationType)
		{
			if (configurationKey == Guid.Empty)
			{
				throw new ArgumentNullException("configurationKey");
			}

			if (configurationType == null)
			{
				throw new ArgumentNullException("configurationType");
			}

			// The created instance is cast to the Configuration base type below, so only types
			// derived from it are accepted here.
			if (!typeof(Public.BaseTypes.Configuration).IsAssignableFrom(configurationType))
			{
				throw new ArgumentException("Type of configurationType should be derived from Garrolor.DALVOBEX.Aggregator.Public.BaseTypes.Configuration");
			}

			ConfigurationSet set = configurationManager.FindConfigurationByKey(configurationKey) as ConfigurationSet;
			ConfigurationItem item = null;

			if (set == null)
			{
				throw new ConfigurationNotFoundException(configurationKey, Public.ModuleCode.Common);
			}

			// Requires a public parameterless constructor; properties with no stored item keep
			// whatever value that constructor gives them.
			Public.BaseTypes.Configuration config = (Public.BaseTypes.Configuration)Activator.CreateInstance(configurationType);
			foreach (PropertyInfo pi in configurationType.GetProperties())
			{
				// Read-only properties are skipped, so values saved for them are stored but never
				// restored.
				if (pi.CanWrite)
				{
					item = set.FindConfigurationItemByName(pi.Name);
					if (item != null)
					{
						// The stored value must be assignable to the property's type, otherwise
						// SetValue throws.
						pi.SetValue(config, item.Value, null);
					}
				}
			}

			return config;
		}

		/// <summary>
		/// Compares exact runtime types, so an attribute class derived from attributeType does not
		/// count; attributes inherited by the member are included in the search.
		/// </summary>
		private bool HasAttribute(Type attributeType, MemberInfo memberInfo)
		{
			foreach (object att in memberInfo.GetCustomAttributes(true))
			{
				if (att.GetType() == attributeType)
				{
					return true;
				}
			}

			return false;
		}
	}
}
