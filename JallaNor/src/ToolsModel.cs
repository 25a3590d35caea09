/*
 * Static helpers for Unix time conversion, lenient number parsing and rewriting the gathered-count
 * attribute text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using JallaNor.Services;

namespace JallaNor
{
    public class ToolsModel
    {
        /// <summary>
        /// Adds the seconds to the epoch, then adds the local UTC offset for that instant. For unix
        /// 0 at UTC+1 the result is 1970-01-01 01:00 with Unspecified kind.
        /// </summary>
        public static DateTime ParseIntToUnixDateTime(int unix)
        {
            var dt = new DateTime(1970, 01, 01);
            dt = dt.AddSeconds(unix);
            dt = dt.Add(TimeZoneInfo.Local.GetUtcOffset(DateTime.SpecifyKind(dt, DateTimeKind.Utc)));
            return dt;
        }

        public static double ParseDateTimeToUnixInt(DateTime date)
        {
            return (date - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static double ParseToDouble(String value)
        {
            try
            {
                var culture = new CultureInfo("en-US");
                // Commas become decimal points and non-breaking spaces become en-US group
                // separators, so "1 234,5" parses as 1234.5. Any failure, including null, is
                // rethrown with the value and target type.
                return Double.Parse(value.Replace(",", ".").Replace('\u00A0', ',').Trim(), culture);
            }
            catch (Exception ex)
            {
                throw ParseFailed(value, typeof(double), ex);
            }
        }

        private static Exception ParseFailed(string value, Type dataType, Exception ex)
        {
            return new Exception($"Wartość ({value}) jest niepoprawna dla spodziewanego typu danych {dataType.FullName}.", ex);
        }

        /// <summary>
        /// Replaces the name, digits and comma with the new count, or prepends "{name}{zebrano}, "
        /// when absent. With name N, "N2, red" becomes "N3, red" for zebrano 3.
        /// </summary>
        public static string ChangeZebranoAttribute(string oldAttribute, string zebrano)
        {
            var name = SetOrderProductAttributeParams.AttributeName;
            var match = Regex.Match(oldAttribute, $"{name}\\d*,", RegexOptions.IgnoreCase);
            if (!match.Success)
                return $"{name}{zebrano}, {oldAttribute}";
            return oldAttribute.Replace(match.Value, $"{name}{zebrano},");
        }
    }
}
