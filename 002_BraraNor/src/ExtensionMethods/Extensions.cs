using System;
using System.Collections.Generic;
using System.Globalization;

namespace BraraNor.ExtensionMethods
{
    /// <summary>
    /// Conversions the stored entities and the screens share: nullable ids, tick strings, file names,
    /// dates and query strings.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Ids of 0 or less mean "none".
        /// </summary>
        public static int? ToNullableInt(this int value)
        {
            return value > 0 ? value : (int?)null;
        }

        /// <summary>
        /// Empty or non-numeric text gives null.
        /// </summary>
        public static int? ToNullableInt(this string value)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : (int?)null;
        }

        public static int ValueOrZeroIfNull(this int? value)
        {
            return value ?? 0;
        }

        public static string ValueOrNull(this int? value)
        {
            return value?.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing or unreadable tick string gives DateTime.MinValue.
        /// </summary>
        public static DateTime DateTimeFromTicksString(this string ticks)
        {
            return ticks.DateTimeNullableFromTicksString() ?? DateTime.MinValue;
        }

        public static DateTime? DateTimeNullableFromTicksString(this string ticks)
        {
            if (long.TryParse(ticks, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value)
                && value >= DateTime.MinValue.Ticks && value <= DateTime.MaxValue.Ticks)
            {
                return new DateTime(value);
            }

            return null;
        }

        /// <summary>
        /// The last part of a path or URL; null stays null.
        /// </summary>
        public static string ParseFileNameFromPath(this string path)
        {
            if (path == null)
            {
                return null;
            }

            var index = path.LastIndexOfAny(new[] { '/', '\\' });
            return index < 0 ? path : path.Substring(index + 1);
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
        }

        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// "Today", "Yesterday" or the date, with the time when asked for.
        /// </summary>
        public static string ToStringFriendly(this DateTime dateTime, bool includeTime = false)
        {
            string day;
            if (dateTime.Date == DateTime.Today)
            {
                day = "Today";
            }
            else if (dateTime.Date == DateTime.Today.AddDays(-1))
            {
                day = "Yesterday";
            }
            else
            {
                day = dateTime.ToString("d", CultureInfo.CurrentCulture);
            }

            return includeTime ? $"{day} {dateTime.ToString("t", CultureInfo.CurrentCulture)}" : day;
        }

        /// <summary>
        /// The query string of a URL as name/value pairs, decoded.
        /// </summary>
        public static Dictionary<string, string> ToQueryParams(this string url)
        {
            var result = new Dictionary<string, string>();
            var start = url?.IndexOf('?') ?? -1;
            if (start < 0)
            {
                return result;
            }

            foreach (var pair in url.Substring(start + 1).Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }

                var parts = pair.Split(new[] { '=' }, 2);
                result[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            }

            return result;
        }
    }
}
