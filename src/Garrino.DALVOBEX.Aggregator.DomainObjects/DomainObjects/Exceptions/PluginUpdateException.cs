/*
 * Exception for failures of the plugin list or of a plugin install; every constructor passes
 * ModuleCode.None.
 */
using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions
{
    /// <summary>
    /// Ошибка обновления списка плагинов или установки плагина.
    /// </summary>
    [Serializable]
    public class PluginUpdateException : BaseAggregatorException
    {
        /// <summary>
        /// Takes only a code; no message is passed to the base.
        /// </summary>
        public PluginUpdateException(ErrorCode errorCode)
            : base(errorCode, ModuleCode.None)
        {
        }

        public PluginUpdateException(string message, ErrorCode errorCode)
            : base(message, errorCode, ModuleCode.None)
        {
        }

        /// <summary>
        /// Rebuilds the exception when it is deserialized.
        /// </summary>
        protected PluginUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
