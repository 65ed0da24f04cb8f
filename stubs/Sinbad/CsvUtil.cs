// Stand-in for the Sinbad CsvUtil library: reads CSV rows into objects through CsvHelper.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;

namespace Sinbad
{
    public static class CsvUtil
    {
        /// <summary>
        /// One T per row; a column fills the public field of the same name. Missing columns leave
        /// the field as constructed; with strict, a column that matches no field is logged.
        /// </summary>
        public static List<T> LoadObjects<T>(TextReader reader, bool strict = true) where T : new()
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                MemberTypes = MemberTypes.Fields,
                HeaderValidated = null,
                MissingFieldFound = null
            };
            using (var csv = new CsvReader(reader, config))
            {
                if (!csv.Read())
                {
                    return new List<T>();
                }
                csv.ReadHeader();
                if (strict)
                {
                    var fields = typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Select(x => x.Name).ToList();
                    foreach (var column in csv.HeaderRecord.Where(x => !fields.Contains(x)))
                    {
                        Log.Warning("Column " + column + " matches no field of " + typeof(T).Name, "CsvUtil");
                    }
                }
                return csv.GetRecords<T>().ToList();
            }
        }
    }
}
