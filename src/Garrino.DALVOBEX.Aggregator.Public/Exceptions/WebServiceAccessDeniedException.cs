/*
 * Signals that the web service denied access: the constructor passes the localized
 * AccessDeniedException resource text and its ErrorCode to WebServiceException, with a module code
 * that defaults to None.
 */
using System;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.Properties;


namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    [Serializable]
    public class WebServiceAccessDeniedException : WebServiceException
    {
        #region Const

        private const ErrorCode ERROR_CODE = ErrorCode.WebServiceAccessDeniedException;

        #endregion


        #region Methods

        public WebServiceAccessDeniedException(ModuleCode moduleCode = ModuleCode.None)
            : base(Resources.AccessDeniedException, ErrorCode.WebServiceAccessDeniedException, moduleCode)
        { }

        #region Serialization

        /// <summary>
        /// Deserialization constructor the runtime uses to rebuild this [Serializable] exception;
        /// all stored state is restored by the base class.
        /// </summary>
        protected WebServiceAccessDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        #endregion
    }
}
