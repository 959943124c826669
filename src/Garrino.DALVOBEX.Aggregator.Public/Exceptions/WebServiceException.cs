/*
 * Base exception for failed web-service calls. It requires a message, an error code and a module
 * code, and it offers no overload for an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    /// <summary>
    /// Любая ошибка при вызове метода веб-сервиса.
    /// </summary>
    [Serializable]
    public class WebServiceException : BaseAggregatorException
    {
        public WebServiceException(string message, ErrorCode errorCode, 
            ModuleCode moduleCode) 
            : base(message, errorCode, moduleCode)
        {
        }

        #region [ ctor's ]

        /// <summary>
        /// This serialization constructor is also the one that IssueFormatNotFoundException chains
        /// to.
        /// </summary>
        protected WebServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
