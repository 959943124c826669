using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Exceptions
{
    /// <summary>
    /// Исключение, информирующее о сбое при выгрузке плагина
    /// </summary>
    [Serializable]
    public class PluginUnloadException : BaseAggregatorException
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        private const ErrorCode errorCode = ErrorCode.PluginUnloadError;

        /// <summary>
        /// Уникальный идентификатор плагина
        /// </summary>
        public Guid PluginKey { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="pluginKey">Уникальный идентификатор плагина</param>
        /// <param name="moduleCode">Код модуля</param>        
        public PluginUnloadException(String message, Guid pluginKey, ModuleCode moduleCode = default(ModuleCode))
            : base(message, errorCode, moduleCode)
        {
            // Calls the message constructor of the base class with the fixed PluginUnloadError
            // code. The module code defaults to the first value of ModuleCode.
            this.PluginKey = pluginKey;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="innerException">Вложенное исключение</param>
        /// <param name="pluginKey">Уникальный идентификатор плагина</param>
        /// <param name="moduleCode">Код модуля</param>
        public PluginUnloadException(Exception innerException, Guid pluginKey, ModuleCode moduleCode = default(ModuleCode))
            : base(String.Format("Ошибка выгрузки плагина {0}", pluginKey), innerException, errorCode, moduleCode)
        {
            // The message is built from the key, for example "Ошибка выгрузки плагина
            // 00000000-0000-0000-0000-000000000001".
            this.PluginKey = pluginKey;
        }

        /// <summary>
        /// Конструктор, используемый при сериализации
        /// </summary>
        /// <param name="info">Контейнер сведений об исключении</param>
        /// <param name="context">Источник и целевой объект для потока</param>
        protected PluginUnloadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already run with info by this point.
            if(info == null)
                throw new ArgumentNullException("info");

            // Reads the key stored under the name "PluginKey". GetObjectData writes it under that
            // same name.
            this.PluginKey = new Guid(info.GetString("PluginKey"));
        }

        /// <summary>
        /// Сериализовать
        /// </summary>
        /// <param name="info">Контейнер сведений об исключении</param>
        /// <param name="context">Источник и целевой объект для потока</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Called after the base class, so the base state is written first and the key is added
            // under the name read back when deserializing.
            info.AddValue("PluginKey", this.PluginKey);
        }
    }
}
