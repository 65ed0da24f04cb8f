/*
 * Splits identifiers into lowercase words joined by underscores, and turns empty strings into
 * null.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Utils
{
    public static class StringExtensions
    {
        public static string ToUnderscoreCase(this string s)
        {
            // For example, "HTTPServer2Error" yields http_server_2_error; characters no group
            // matches, such as spaces, are dropped.
            var matches = new Regex("([A-Z][a-z]+)|(\\d*[a-z]+)|(\\d+[A-Z]?(?=[A-Z][a-z]+|$))|(\\d+)|([A-Z]+(?=[A-Z][a-z]+))|([A-Z]+)").Matches(s).OfType<Match>();
            return string.Join("_", matches).ToLower();
        }
        
        public static string AsNullIfEmpty(this string str)
        {
            return string.IsNullOrEmpty(str) ? null : str;
        }
    }
}
