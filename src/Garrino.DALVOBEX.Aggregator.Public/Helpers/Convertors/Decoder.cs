using System.Text;
using System.Web;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors
{
    internal static class Decoder
    {
        #region Static Methods

        /// <summary>
        /// Декодировать строку
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string HtmlDecode(string s)
        {
            return HttpUtility.HtmlDecode(s);
        }

        /// <summary>
        /// Кадировать строку
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string HtmlEncode(string s)
        {
            return HttpUtility.HtmlEncode(s);
        }
        #endregion
    }
}
