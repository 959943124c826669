using System;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Содержит контент параграфа(Issue)
    /// </summary>
    [Serializable]
    public class Issue
    {
        /// <summary>
        /// Plain data class; all values are strings and are stored as given.
        /// </summary>
        public string ProductLang { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Сквозной номер
        /// </summary>
        public string GlobalNumber { get; set; }
        /// <summary>
        /// Номер с начала года
        /// </summary>
        public string YearNumber { get; set; }
        /// <summary>
        /// Дата в формате yyyyMMdd
        /// </summary>
        public string PubDate { get; set; }
        /// <summary>
        /// Контент
        /// </summary>
        public string Content { get; set; }
        public bool IsExpress { get; set; }
    }
}
