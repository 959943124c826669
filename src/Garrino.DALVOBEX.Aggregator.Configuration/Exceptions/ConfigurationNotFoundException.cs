/*
 * Defines the exception raised when aggregator configuration is missing, either for a given key or
 * because the configuration file is absent; both cases carry error code 300 and an optional module
 * code.
 */
using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.Configuration.Exceptions {
    [Serializable]
    public class ConfigurationNotFoundException : BaseAggregatorException {
        private const ErrorCode errorCode = ErrorCode._300_ConfigurationNotFound;

        /// <summary>
        /// Puts the missing key into the message.
        /// </summary>
        public ConfigurationNotFoundException(Guid configurationKey, ModuleCode moduleCode = ModuleCode.None)
            : base(string.Format("Конфигурация с ключом {0} не найдена", configurationKey), ErrorCode._300_ConfigurationNotFound, moduleCode) {} 

        /// <summary>
        /// Used when no file exists, for example on a first start.
        /// </summary>
        public ConfigurationNotFoundException(ModuleCode moduleCode = ModuleCode.None)
            : base("Файл конфигурации не найден. Возможно сервис запускается впервые.", ErrorCode._300_ConfigurationNotFound, moduleCode) {}

        /// <summary>
        /// Lets the base class rebuild the exception during deserialization.
        /// </summary>
        protected ConfigurationNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context) {}
    }
}
