using System;

namespace Garrino.DALVOBEX.Aggregator.Abstractions.Interfaces
{
    /// <summary>
    /// Переносит объекты настроек в хранилище и обратно.
    /// </summary>
    public interface IConfigurationConverter
    {
        void UpdateConfigurationManager(Public.BaseTypes.Configuration configurationObject);

        Public.BaseTypes.Configuration LoadConfigurationByKey(Guid configurationKey, Type configurationType);
    }
}
