/*
 * Carries an error reported by the aggregator: a message and, optionally, the exception behind it.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.DomainObjects
{
    /// <summary>
    /// Ошибка, о которой агрегатор сообщает подписчикам.
    /// </summary>
    public class AggregatorExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Message-only form: Exception stays null, and NewsGateService then logs the message at
        /// Error level.
        /// </summary>
        public AggregatorExceptionEventArgs(string message)
            : this(null, message)
        {
        }

        public AggregatorExceptionEventArgs(Exception exception, string message)
        {
            Exception = exception;
            Message = message;
        }

        public Exception Exception { get; private set; }

        public string Message { get; private set; }
    }
}
