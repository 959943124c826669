using System;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    /// <summary>
    /// Provides text info message
    /// </summary>
    public static class InfoMessageFormatter
    {
        /// <summary>
        /// Generates info message in russian
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string GetInfoMessage(int count)
        {
            // PluralForm picks the form for count: 1 "правило", 3 "правила", 5 "правил".
            return String.Format("Настроено {0} {1} сохранения", count, WordForm.PluralForm(count, "правило", "правила", "правил"));
        }
    }
}
