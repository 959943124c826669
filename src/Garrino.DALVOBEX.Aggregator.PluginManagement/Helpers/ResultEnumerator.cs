using System;
using System.Collections.Generic;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.PluginManagement.Properties;

namespace Garrino.DALVOBEX.Aggregator.PluginManagement.Helpers
{
    /// <summary>
    /// Represents result enumerator for result set
    /// which returns from data source.
    /// </summary>
    /// <remarks>
    /// The value under result enumeration is composite news product instance.
    /// </remarks>
    public class ResultEnumerator : ImmortalMarshalByRefObject, IDisposable
    {
        #region PropertiesAndFields

        /// <summary>
        /// The list which stores obtained news product results.
        /// </summary>
        private List<NewsProductInfo> buffer;

        /// <summary>
        /// Current news product in results.
        /// </summary>
        private NewsProductInfo current;

        /// <summary>
        /// The function for getting next item from data source.
        /// </summary>
        private ResultObtainer getResultDelegate;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginManagement.Helpers.ResultEnumerator"/> class.
        /// </summary>
        /// <param name="getResultDelegate">The function for obtaining next item from data source.</param>
        public ResultEnumerator(ResultObtainer getResultDelegate)
        {
            // Items are pulled lazily: nothing is fetched until MoveNext is called.
            this.getResultDelegate = getResultDelegate;
            this.buffer = new List<NewsProductInfo>();
        }

        #region Public Members

        /// <summary>
        /// Gets current news product in results.
        /// </summary>
        /// <returns>Instance of news product <see cref="Public.BaseTypes.NewsProductInfo"/>.</returns>
        public NewsProductInfo Current
        {
            get { return current; }
        }

        /// <summary>
        /// Gets count of obtained results.
        /// </summary>
        /// <returns>Count of obtained records.</returns>
        public Int32 CurrentCount
        {
            get { return buffer.Count; }
        }

        /// <summary>
        /// Move to next item in results.
        /// </summary>
        /// <returns><c>true</c> if a next item was obtained, otherwise <c>false</c>.</returns>
        public Boolean MoveNext()
        {
            // Current is overwritten even at the end, so after MoveNext returns false Current is
            // null.
            current = getResultDelegate();

            // The data source has no more results.
            if (current == null)
            {
                return false;
            }

            // Every fetched item is kept, so GetRange can only reach items already pulled by
            // MoveNext.
            buffer.Add(current);
            return true;
        }

        /// <summary>
        /// Get range of results.
        /// </summary>
        /// <param name="fromIndex">Starting search index.</param>
        /// <param name="count">Count of items to get.</param>
        /// <returns>Array of obtained news products.</returns>
        public NewsProductInfo[] GetRange(Int32 fromIndex, Int32 count)
        {
            // With nothing fetched yet the result is null, not an empty array, and the index
            // checks below are skipped.
            if (CurrentCount == 0)
            {
                return null;
            }

            // An index equal to the fetched count is already past the end; for example fromIndex 5
            // with 5 items fetched throws.
            if (CurrentCount <= fromIndex)
            {
                throw new IndexOutOfRangeException(
                    String.Format(Resources.IndexOutOfRangeTemplate, fromIndex, CurrentCount));
            }

            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            var results = new List<NewsProductInfo>();

            // The count is trimmed to what remains; for example 10 items fetched, fromIndex 7 and
            // count 5 gives 3 items, indexes 7 to 9.
            if (CurrentCount - fromIndex < count)
            {
                count = CurrentCount - fromIndex;
            }

            for (Int32 i = fromIndex; i < fromIndex + count; i++)
            {
                results.Add(buffer[i]);
            }

            return results.ToArray();
        }

        /// <summary>
        /// Clear resources.
        /// </summary>
        public void Dispose()
        {
            // After disposal any further MoveNext, CurrentCount or GetRange call fails with a
            // NullReferenceException.
            buffer = null;
            current = null;
            getResultDelegate = null;
        }

        #endregion

        #endregion
    }
}
