/*
 * Exception for a send configuration that is missing required parameters. It adds no state or
 * behaviour and only forwards its arguments to BaseAggregatorException, which keeps the error code
 * and module code.
 */
#region using

using System;
using System.Runtime.Serialization;

#endregion

namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    /// <summary>
    /// Конфигурация отправки не содержит всей необходимой информации.
    /// </summary>
    [Serializable]
    public class CriticalParametersNotSetException : BaseAggregatorException
    {
        #region ctor's

        /// <summary>
        /// Wraps an underlying failure. When the caller names no module, moduleCode defaults to
        /// ModuleCode.None.
        /// </summary>
        public CriticalParametersNotSetException(string message, Exception innerException,
            ErrorCode errorCode, ModuleCode moduleCode = ModuleCode.None)
            : base(message, innerException, errorCode, moduleCode)
        {
        }

        public CriticalParametersNotSetException(string message,
            ErrorCode errorCode, ModuleCode moduleCode = ModuleCode.None)
            : base(message, errorCode, moduleCode)
        {
        }

        /// <summary>
        /// Takes no message, so any message text is left to the base class.
        /// </summary>
        public CriticalParametersNotSetException(ErrorCode errorCode, ModuleCode moduleCode = ModuleCode.None)
            : base(errorCode, moduleCode)
        {
        }

        #endregion ctor's

        #region [ ctor's ]

        /// <summary>
        /// This serialization constructor lets the [Serializable] exception be rebuilt from
        /// SerializationInfo when it is deserialized.
        /// </summary>
        protected CriticalParametersNotSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
