/*
 * Declares a settings store that adds configurations by key, finds them by that same key, saves
 * them, and supplies a converter.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects;

namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Хранилище настроек.
    /// </summary>
    public interface IConfigurationManager
    {
        IConfigurationConverter GetConverter();

        void SaveConfiguration();

        void AddConfiguration(Guid key);

        ConfigurationObjectBase FindConfigurationByKey(Guid key);
    }
}
