/*
 * WebServiceException subtype for an issue format that cannot be found. Unlike several base types,
 * it requires all three arguments and takes no inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    [Serializable]
    public class IssueFormatNotFoundException : WebServiceException
    {
        public IssueFormatNotFoundException(string message, ErrorCode errorCode,
            ModuleCode moduleCode)
            : base(message, errorCode, moduleCode)
        {
        }

        /// <summary>
        /// Needed so the serialized state is restored through WebServiceException.
        /// </summary>
        protected IssueFormatNotFoundException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
