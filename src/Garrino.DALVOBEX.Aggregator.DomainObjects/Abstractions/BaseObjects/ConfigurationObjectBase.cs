using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Abstractions.BaseObjects
{
    /// <summary>
    /// Базовый класс объектов хранилища настроек; сохраняется в файл настроек и передаётся
    /// в домены плагинов по ссылке.
    /// </summary>
    [Serializable]
    public abstract class ConfigurationObjectBase : ImmortalMarshalByRefObject, ISerializable
    {
        protected ConfigurationObjectBase()
        {
        }

        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);
    }
}
