/*
 * Holds a visit recurrence as an RFC 5545 RRULE string, together with look-ahead days and a daily
 * time window, and stores it as camel-case JSON. FromJson accepts empty input and bare RRULE text
 * as well as JSON. BuildEnglishDescription parses the rule into a key/value map with ParseRrule.
 * It then builds an English phrase from the frequency, the interval, weekdays through MapDay, the
 * window, COUNT, UNTIL through TryParseIcalDate, and the look-ahead days. The helpers are static
 * and share only the serializer options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Torravio.Model.GSM
{
    /// <summary>
    /// Opakování visitu na subjektu (např. přichází pondělí + středa přes celý měsíc).
    /// </summary>
    public class AxRecurrenceInfo
    {
        /// <summary>
        /// One shared instance for ToJson and FromJson, so both use the same camel-case names; null
        /// properties are left out on write.
        /// </summary>
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        };

        /// <summary>RFC 5545 RRULE, např. "FREQ=WEEKLY;BYDAY=MO,WE".</summary>
        public string Rrule { get; set; }

        /// <summary>Kolik dní dopředu se vytvoří visity po uložení.</summary>
        public int LookAheadDays { get; set; }

        /// <summary>Od hodiny, do které se vytvoří plánovaný PracovniVykaz.</summary>
        public TimeSpan WindowFrom { get; set; }

        /// <summary>Do hodiny.</summary>
        public TimeSpan WindowTo { get; set; }

        /// <summary>Lidský popis (anglicky), generuje se z RRULE.</summary>
        public string Description { get; set; }

        /// <summary>
        /// Excluded from JSON; a rule that is only whitespace counts as empty.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrWhiteSpace(Rrule);

        /// <summary>
        /// Copies each property. They are all strings, integers or TimeSpan values, so the copy
        /// shares no mutable state with the source.
        /// </summary>
        public AxRecurrenceInfo Clone()
        {
            return new AxRecurrenceInfo
            {
                Rrule = Rrule,
                LookAheadDays = LookAheadDays,
                WindowFrom = WindowFrom,
                WindowTo = WindowTo,
                Description = Description
            };
        }

        public string ToJson()
        {
            return JsonSerializer.Serialize(this, JsonOptions);
        }

        public static AxRecurrenceInfo FromJson(string json)
        {
            // Null or blank input gives a default object rather than null.
            if (string.IsNullOrWhiteSpace(json))
                return new AxRecurrenceInfo();

            try
            {
                // A JSON literal null deserialises to null, so it is replaced with an empty
                // object.
                return JsonSerializer.Deserialize<AxRecurrenceInfo>(json, JsonOptions) ?? new AxRecurrenceInfo();
            }
            catch (JsonException)
            {
                // Text that is not valid JSON is treated as a raw rule. For example, FREQ=DAILY
                // gives an object with only Rrule set.
                return new AxRecurrenceInfo { Rrule = json };
            }
        }

        /// <summary>
        /// Lidský popis v ANGLIČTINĚ z RRULE — neladí s časovým pásmem ani s jazykem
        /// přihlášeného uživatele, takže se ukládá do DB v pevném jazyce bez ohledu na UI.
        /// Podporuje běžné FREQ/INTERVAL/BYDAY/COUNT/UNTIL.
        /// </summary>
        public static string BuildEnglishDescription(AxRecurrenceInfo info)
        {
            // Returns an empty string, never null, when there is no rule.
            if (info == null || info.IsEmpty)
                return string.Empty;

            var rruleMap = ParseRrule(info.Rrule);
            var sb = new StringBuilder();

            // A missing FREQ defaults to DAILY; the value is upper-cased, so lower-case rules
            // still match.
            var freq = rruleMap.TryGetValue("FREQ", out var f) ? f.ToUpperInvariant() : "DAILY";
            // An INTERVAL that is missing, not numeric, zero or negative falls back to 1.
            var interval = rruleMap.TryGetValue("INTERVAL", out var iv) && int.TryParse(iv, out var n) && n > 0 ? n : 1;

            // Any other frequency, such as HOURLY, is described in days.
            var unit = freq switch
            {
                "DAILY"   => "day",
                "WEEKLY"  => "week",
                "MONTHLY" => "month",
                "YEARLY"  => "year",
                _         => "day",
            };
            // Example: FREQ=WEEKLY;INTERVAL=2 gives "Every 2 weeks", while interval 1 gives "Every
            // week".
            sb.Append(interval == 1 ? $"Every {unit}" : $"Every {interval} {unit}s");

            // Weekdays are described only for weekly rules; BYDAY in a monthly rule is ignored.
            if (freq == "WEEKLY" && rruleMap.TryGetValue("BYDAY", out var byday) && !string.IsNullOrWhiteSpace(byday))
            {
                // Unknown day codes map to null and are dropped, so MO,XX,WE yields "Mon, Wed".
                var days = byday.Split(',', StringSplitOptions.RemoveEmptyEntries)
                                .Select(MapDay)
                                .Where(d => d != null);
                var dayList = string.Join(", ", days);
                // When every code was unknown the list is empty and no " on" is appended.
                if (dayList.Length > 0)
                    sb.Append(" on ").Append(dayList);
            }

            // Different bounds print a range such as ", 08:00–12:00"; equal non-zero bounds print
            // ", at 08:00"; two zero bounds print nothing.
            if (info.WindowFrom != info.WindowTo)
                sb.Append($", {Fmt(info.WindowFrom)}–{Fmt(info.WindowTo)}");
            else if (info.WindowFrom != TimeSpan.Zero)
                sb.Append($", at {Fmt(info.WindowFrom)}");

            // COUNT must parse as a positive integer; 1 gives "1 occurrence" and 3 gives "3
            // occurrences".
            if (rruleMap.TryGetValue("COUNT", out var count) && int.TryParse(count, out var c) && c > 0)
                sb.Append($", {c} occurrence{(c == 1 ? "" : "s")}");

            // An UNTIL that cannot be parsed is skipped; a parsed one prints as yyyy-MM-dd without
            // its time.
            if (rruleMap.TryGetValue("UNTIL", out var until) && TryParseIcalDate(until, out var d))
                sb.Append($", until {d:yyyy-MM-dd}");

            if (info.LookAheadDays > 0)
                sb.Append($", {info.LookAheadDays} days ahead");

            // Example: FREQ=WEEKLY;BYDAY=MO,WE with a window of 08:00 to 10:00 and 14 look-ahead
            // days gives "Every week on Mon, Wed, 08:00–10:00, 14 days ahead".
            return sb.ToString();
        }

        /// <summary>
        /// hh is the hour within a day, so a 25-hour span prints as 01:00 and whole days are not
        /// shown.
        /// </summary>
        static string Fmt(TimeSpan t) => t.ToString(@"hh\:mm", System.Globalization.CultureInfo.InvariantCulture);

        static Dictionary<string, string> ParseRrule(string rrule)
        {
            // Keys match case-insensitively, so freq and FREQ reach the same entry.
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(rrule))
                return map;

            // Splitting on both CR and LF handles either line ending; blank lines produce no
            // parts.
            foreach (var rawLine in rrule.Split('\n', '\r'))
            {
                var line = rawLine.Trim();
                // An optional RRULE: prefix is stripped, so full iCalendar lines parse the same
                // way as bare rules.
                if (line.StartsWith("RRULE:", StringComparison.OrdinalIgnoreCase))
                    line = line.Substring("RRULE:".Length);
                // DTSTART lines are skipped, so their values never enter the map.
                if (line.StartsWith("DTSTART", StringComparison.OrdinalIgnoreCase))
                    continue;

                foreach (var part in line.Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    // Limited to two parts so that a value containing '=' stays whole; parts
                    // without '=' are ignored, and a repeated key keeps its last value.
                    var kv = part.Split('=', 2);
                    if (kv.Length == 2)
                        map[kv[0].Trim()] = kv[1].Trim();
                }
            }
            return map;
        }

        static string MapDay(string code)
        {
            // RRULE dní v týdnu může mít offset, např. "1MO" — vezmi poslední 2 znaky
            var c = code.Length >= 2 ? code.Substring(code.Length - 2) : code;
            // Example: "1MO" and "-1mo" both reduce to MO and map to Mon; a one-character code
            // stays as it is and maps to null.
            return c.ToUpperInvariant() switch
            {
                "MO" => "Mon",
                "TU" => "Tue",
                "WE" => "Wed",
                "TH" => "Thu",
                "FR" => "Fri",
                "SA" => "Sat",
                "SU" => "Sun",
                _ => null
            };
        }

        static bool TryParseIcalDate(string value, out DateTime result)
        {
            // Tried in order: a timestamp with a trailing Z, a timestamp without it, then a date
            // only. The Z is matched as literal text and AssumeLocal applies, so the time is kept
            // as written.
            string[] formats = { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd'T'HHmmss", "yyyyMMdd" };
            foreach (var f in formats)
            {
                if (DateTime.TryParseExact(value, f, System.Globalization.CultureInfo.InvariantCulture,
                                           System.Globalization.DateTimeStyles.AssumeLocal, out result))
                    return true;
            }
            // The out value must be set on failure, and default is DateTime.MinValue.
            result = default;
            return false;
        }
    }
}
