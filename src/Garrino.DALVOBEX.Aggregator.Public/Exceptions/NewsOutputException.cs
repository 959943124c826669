/*
 * Exception that names the news item whose output failed and says whether news should be reloaded.
 * ReloadNews is true unless the second constructor passes false. Serialization adds both values to
 * the base data, and the protected constructor reads them back under the same keys.
 */
using System;
using System.Runtime.Serialization;

namespace Garrino.DALVOBEX.Aggregator.Public.Exceptions
{
    [Serializable]
    public class NewsOutputException : BaseAggregatorException
    {
        private const string failedNewsIdPropertyName = "FailedNewsId";
        private const string reloadNewsPropertyName = "ReloadNews";

        /// <summary>
        /// Specific error code for this exception type.
        /// </summary>
        private const ErrorCode errorCode = ErrorCode.NewsOutputException;

        public bool ReloadNews { get; private set; }
        public string FailedNewsId { get; private set; }
        public NewsOutputException(string failedNewsId, string message, ModuleCode moduleCode = ModuleCode.None)
            : base(message, ErrorCode.NewsOutputException, moduleCode)
        {
            FailedNewsId = failedNewsId;
            ReloadNews = true;
        }

        /// <summary>
        /// Runs the first constructor, which sets ReloadNews to true, and then overwrites it.
        /// </summary>
        public NewsOutputException(string failedNewsId, string message, bool reloadNews, ModuleCode moduleCode = ModuleCode.None)
            : this(failedNewsId, message, moduleCode)
        {
            ReloadNews = reloadNews;
        }

        protected NewsOutputException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            ReloadNews = info.GetBoolean(reloadNewsPropertyName);
            FailedNewsId = info.GetString(failedNewsIdPropertyName);
        }

        /// <summary>
        /// Base data is written first, so the base constructor can restore it before the two values
        /// added here are read back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(reloadNewsPropertyName, ReloadNews);
            info.AddValue(failedNewsIdPropertyName, FailedNewsId);
        }
    }
}
