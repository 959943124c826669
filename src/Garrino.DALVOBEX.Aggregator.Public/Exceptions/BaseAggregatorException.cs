/*
 * An exception that carries an ErrorCode and a ModuleCode along with its message. The shorter
 * constructors all chain to the four-argument one. Both codes survive runtime serialization:
 * GetObjectData writes them as integers, and the protected constructor reads them back under the
 * same keys.
 */
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    /// <summary>
    /// Ошибка агрегатора с кодом ошибки и кодом модуля.
    /// </summary>
    [Serializable]
    public class BaseAggregatorException : Exception
    {
        /// <summary>
        /// These names must match between GetObjectData and the serialization constructor, because
        /// GetInt32 throws when a key is missing.
        /// </summary>
        private const string ERROR_CODE_KEY = "ErrorCode";
        private const string MODULE_CODE_KEY = "ModuleCode";

        public BaseAggregatorException(string message, Exception innerException, ErrorCode errorCode, ModuleCode moduleCode)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            ModuleCode = moduleCode;
        }

        public BaseAggregatorException(string message, ErrorCode errorCode, ModuleCode moduleCode)
            : this(message, null, errorCode, moduleCode)
        {
        }

        /// <summary>
        /// Without a message, errorCode.ToString() is used, which gives the enum member name, or
        /// the bare number for an unnamed value.
        /// </summary>
        public BaseAggregatorException(ErrorCode errorCode, ModuleCode moduleCode)
            : this(errorCode.ToString(), null, errorCode, moduleCode)
        {
        }

        protected BaseAggregatorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorCode = (ErrorCode)info.GetInt32(ERROR_CODE_KEY);
            ModuleCode = (ModuleCode)info.GetInt32(MODULE_CODE_KEY);
        }

        public ErrorCode ErrorCode { get; private set; }

        public ModuleCode ModuleCode { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored as int, so the cast in the serialization constructor restores any value,
            // including one without a named member.
            info.AddValue(ERROR_CODE_KEY, (int)ErrorCode);
            info.AddValue(MODULE_CODE_KEY, (int)ModuleCode);
        }
    }
}
