/*
 * Exception for update failures; it carries an ErrorCode and always uses ModuleCode.None.
 */
using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions
{
    /// <summary>
    /// Ошибка проверки, загрузки или установки обновления приложения.
    /// </summary>
    [Serializable]
    public class ApplicationUpdateException : BaseAggregatorException
    {
        /// <summary>
        /// Keeps the underlying failure as the inner exception.
        /// </summary>
        public ApplicationUpdateException(string message, Exception innerException, ErrorCode errorCode)
            : base(message, innerException, errorCode, ModuleCode.None)
        {
        }

        public ApplicationUpdateException(string message, ErrorCode errorCode)
            : base(message, errorCode, ModuleCode.None)
        {
        }

        /// <summary>
        /// Serialization constructor, which rebuilds the exception from serialized data as the
        /// Serializable attribute requires.
        /// </summary>
        protected ApplicationUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
