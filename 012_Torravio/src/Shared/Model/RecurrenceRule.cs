/*
 * Models a subset of iCalendar RRULE recurrence. Parse reads a rule string into the settable
 * properties, ToRRule writes them back, Describe builds a Czech summary, and Occurrences lazily
 * enumerates the matching dates. All four work from the same properties, and Freq decides which of
 * the others matter: ByDay for weekly rules, MonthMode with DayOfMonth or Ordinal plus PositionDay
 * for monthly and yearly rules, Month for yearly rules, and End with Count or Until for where the
 * rule stops. The DayMap table links each weekday flag to its RRULE code and Czech short name, and
 * parsing, serialization and description all use it. Occurrences works out each date through
 * SafeDate and NthWeekday, which return null for a period with no matching day, so that period is
 * skipped.
 */
using System.Text;

namespace Torravio.Shared.Model;

/// <summary>
/// Strukturovaný model opakování (podmnožina RRULE / RFC 5545).
/// Umí serializovat do RRULE řetězce a zpět.
/// </summary>
public sealed class RecurrenceRule
{
    // ---------------------------------------------------------------- Pole

    public RecurrenceFreq Freq { get; set; } = RecurrenceFreq.Weekly;

    /// <summary>INTERVAL — každých N týdnů/měsíců/…</summary>
    public int Interval { get; set; } = 1;

    // Výběr dnů týdne (pro WEEKLY, bitflags)
    public RecurrenceWeekdays ByDay { get; set; }

    // Měsíc: konkrétní den (BYMONTHDAY=15) vs. pořadí (BYDAY=2TU)
    public RecurrenceMonthMode MonthMode { get; set; }
    /// <summary>
    /// DayOfMonth is used when MonthMode is DayOfMonth, and Ordinal with PositionDay when it is
    /// Weekday. Parse switches MonthMode to match whichever of BYMONTHDAY or positional BYDAY it
    /// read, and the unused pair keeps its old values.
    /// </summary>
    public int DayOfMonth { get; set; } = 1;
    public RecurrenceOrdinal Ordinal { get; set; } = RecurrenceOrdinal.First;
    public RecurrenceWeekdays PositionDay { get; set; } = RecurrenceWeekdays.Mon;

    // Rok: kterého měsíce se to týká
    public int Month { get; set; } = 1;

    // Konec
    public RecurrenceEnd End { get; set; }
    /// <summary>
    /// Count is read only when End is Count, and Until only when End is Until. Changing End does
    /// not clear the other value.
    /// </summary>
    public int Count { get; set; } = 1;
    public DateTime? Until { get; set; }

    // ---------------------------------------------------------------- Helpers pro UI

    private static readonly (RecurrenceWeekdays d, string rrule, string name)[] DayMap =
    {
        (RecurrenceWeekdays.Mon, "MO", "Po"),
        (RecurrenceWeekdays.Tue, "TU", "Út"),
        (RecurrenceWeekdays.Wed, "WE", "St"),
        (RecurrenceWeekdays.Thu, "TH", "Čt"),
        (RecurrenceWeekdays.Fri, "FR", "Pá"),
        (RecurrenceWeekdays.Sat, "SA", "So"),
        (RecurrenceWeekdays.Sun, "SU", "Ne"),
    };

    /// <summary>
    /// Describe indexes this by Month - 1, after checking that Month is in the range 1–12.
    /// </summary>
    public static readonly string[] MonthNames =
    {
        "leden","únor","březen","duben","květen","červen",
        "červenec","srpen","září","říjen","listopad","prosinec",
    };

    /// <summary>
    /// Returns the DayMap rows in Monday-to-Sunday order, for example to build a day picker.
    /// </summary>
    public static IReadOnlyList<(RecurrenceWeekdays Day, string Rrule, string Name)> Weekdays => DayMap;

    /// <summary>
    /// Any value outside the five named ordinals gives an empty string.
    /// </summary>
    public static string OrdinalName(RecurrenceOrdinal o) => o switch
    {
        RecurrenceOrdinal.First => "první",
        RecurrenceOrdinal.Second => "druhý",
        RecurrenceOrdinal.Third => "třetí",
        RecurrenceOrdinal.Fourth => "čtvrtý",
        RecurrenceOrdinal.Last => "poslední",
        _ => "",
    };

    /// <summary>
    /// FirstOrDefault on a tuple array returns a default tuple whose name is null when no row
    /// matches. That happens for None or for several combined flags, and the empty-string fallback
    /// covers it.
    /// </summary>
    public static string DayShort(RecurrenceWeekdays d) =>
        DayMap.FirstOrDefault(x => x.d == d).name ?? "";

    // ---------------------------------------------------------------- Parse

    public static RecurrenceRule Parse(string? rrule)
    {
        // A null or blank input returns a rule that holds only the property defaults: weekly, with
        // an interval of 1.
        var r = new RecurrenceRule();
        if (string.IsNullOrWhiteSpace(rrule)) return r;

        var s = rrule.Trim();
        // The prefix is cut only when the text starts with RRULE and contains a colon, so
        // "RRULE:FREQ=DAILY" becomes "FREQ=DAILY". Text without that prefix is split as it stands.
        int colon = s.IndexOf(':');
        if (s.StartsWith("RRULE", StringComparison.OrdinalIgnoreCase) && colon >= 0)
            s = s.Substring(colon + 1);

        // Parts are applied in order. A repeated key keeps the last value, and when both COUNT and
        // UNTIL appear, the later one sets End. Keys not handled below are ignored.
        foreach (var part in s.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            // eq <= 0 skips parts that have no '=' and parts whose key is empty.
            if (eq <= 0) continue;
            string key = part.Substring(0, eq).Trim().ToUpperInvariant();
            string val = part.Substring(eq + 1).Trim();

            switch (key)
            {
                case "FREQ":
                    // An unknown FREQ value keeps the current frequency instead of failing.
                    r.Freq = val.ToUpperInvariant() switch
                    {
                        "DAILY" => RecurrenceFreq.Daily,
                        "WEEKLY" => RecurrenceFreq.Weekly,
                        "MONTHLY" => RecurrenceFreq.Monthly,
                        "YEARLY" => RecurrenceFreq.Yearly,
                        _ => r.Freq,
                    };
                    break;
                case "INTERVAL":
                    // Only a positive integer is accepted. Zero, negative or non-numeric values
                    // leave Interval unchanged.
                    if (int.TryParse(val, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int iv) && iv > 0)
                        r.Interval = iv;
                    break;
                case "BYDAY":
                    ParseByDay(r, val);
                    break;
                case "BYMONTHDAY":
                    // Any integer is stored, with no range check. If the day does not exist in a
                    // given month, SafeDate returns null and Occurrences skips that month.
                    if (int.TryParse(val, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int dom))
                    {
                        r.DayOfMonth = dom;
                        r.MonthMode = RecurrenceMonthMode.DayOfMonth;
                    }
                    break;
                case "BYMONTH":
                    // A month outside 1–12 is dropped, and Month keeps its value.
                    if (int.TryParse(val, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int m) && m is >= 1 and <= 12)
                        r.Month = m;
                    break;
                case "COUNT":
                    if (int.TryParse(val, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int c) && c > 0)
                    {
                        r.Count = c;
                        r.End = RecurrenceEnd.Count;
                    }
                    break;
                case "UNTIL":
                    // TryParseUntil accepts a date-only value or a form with a time part. Only a
                    // successful parse switches End to Until.
                    if (TryParseUntil(val, out var u))
                    {
                        r.Until = u;
                        r.End = RecurrenceEnd.Until;
                    }
                    break;
            }
        }
        return r;
    }

    /// <summary>
    /// A single token with a numeric prefix, such as "2TU", is read as a positional day in the
    /// month: it sets MonthMode to Weekday, sets the ordinal, and returns. Any other list, such as
    /// "MO,WE,FR", replaces ByDay with the OR of the codes it recognizes. Unrecognized codes add
    /// nothing, and that includes prefixed tokens in a list of more than one.
    /// </summary>
    private static void ParseByDay(RecurrenceRule rule, string val)
    {
        // Pozicionální: "1FR", "2TU", "-1SU"
        var items = val.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (items.Length == 1)
        {
            var token = items[0].Trim().ToUpperInvariant();
            if (HasOrdinalPrefix(token, out var ord, out var day))
            {
                rule.MonthMode = RecurrenceMonthMode.Weekday;
                rule.Ordinal = ord;
                // If the two-letter code matches no DayMap row, PositionDay keeps its previous
                // value, but Ordinal has still been set.
                foreach (var (d, code, _) in DayMap)
                    if (code == day) rule.PositionDay = d;
                return;
            }
        }
        // ByDay is cleared first so that parsed days replace the existing flags rather than
        // merging with them.
        rule.ByDay = RecurrenceWeekdays.None;
        foreach (var part in items)
        {
            var code = part.Trim().ToUpperInvariant();
            foreach (var (d, rrule, _) in DayMap)
                if (code == rrule) rule.ByDay |= d;
        }
    }

    /// <summary>
    /// Takes the last two characters as the day code and parses the rest as an integer. For
    /// example, "-1SU" gives Last with "SU", and "3FR" gives Third with "FR". A token of two or
    /// fewer characters has no prefix and returns false. Integers outside 1–5 and -1, such as 0 or
    /// -2, still return true but map to First.
    /// </summary>
    private static bool HasOrdinalPrefix(string token, out RecurrenceOrdinal ord, out string dayCode)
    {
        ord = RecurrenceOrdinal.First;
        dayCode = token.Length >= 2 ? token.Substring(token.Length - 2) : token;
        var numPart = token.Length >= 2 ? token.Substring(0, token.Length - 2) : "";
        if (string.IsNullOrEmpty(numPart)) return false;
        if (!int.TryParse(numPart, System.Globalization.NumberStyles.Integer,
            System.Globalization.CultureInfo.InvariantCulture, out int n)) return false;
        ord = n switch
        {
            1 => RecurrenceOrdinal.First,
            2 => RecurrenceOrdinal.Second,
            3 => RecurrenceOrdinal.Third,
            4 => RecurrenceOrdinal.Fourth,
            -1 or 5 => RecurrenceOrdinal.Last,
            _ => RecurrenceOrdinal.First,
        };
        return true;
    }

    // ---------------------------------------------------------------- Serializace

    public string ToRRule()
    {
        // The output has no RRULE: prefix. FREQ is the Freq member name in upper case, and
        // INTERVAL is written only when it is above 1, which matches Parse's default of 1.
        var sb = new StringBuilder();
        sb.Append("FREQ=").Append(Freq.ToString().ToUpperInvariant());
        if (Interval > 1) sb.Append(";INTERVAL=").Append(Interval.ToString(System.Globalization.CultureInfo.InvariantCulture));

        switch (Freq)
        {
            case RecurrenceFreq.Weekly:
                // Codes follow DayMap order, so flags set as Fri|Mon are written as MO,FR.
                if (ByDay != RecurrenceWeekdays.None)
                    sb.Append(";BYDAY=").Append(string.Join(",",
                        DayMap.Where(d => ByDay.HasFlag(d.d)).Select(d => d.rrule)));
                break;
            case RecurrenceFreq.Monthly:
                AppendMonthDay(sb);
                break;
            // Yearly rules always write BYMONTH, followed by the same day part as monthly rules.
            // Daily rules get no day part.
            case RecurrenceFreq.Yearly:
                sb.Append(";BYMONTH=").Append(Month.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AppendMonthDay(sb);
                break;
        }

        switch (End)
        {
            case RecurrenceEnd.Count:
                // A Count of zero or less, or a null Until, writes no end part, and the rule then
                // has no end.
                if (Count > 0) sb.Append(";COUNT=").Append(Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                break;
            case RecurrenceEnd.Until:
                // UNTIL is written as a date only. Parse reads it back through the exact yyyyMMdd
                // branch of TryParseUntil.
                if (Until is not null)
                    sb.Append(";UNTIL=").Append(Until.Value.ToString("yyyyMMdd",
                        System.Globalization.CultureInfo.InvariantCulture));
                break;
        }
        return sb.ToString();
    }

    private void AppendMonthDay(StringBuilder sb)
    {
        if (MonthMode == RecurrenceMonthMode.DayOfMonth)
        {
            sb.Append(";BYMONTHDAY=").Append(DayOfMonth.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        else
        {
            // When PositionDay matches no row, the default tuple's null code is replaced with MO.
            var code = DayMap.FirstOrDefault(d => d.d == PositionDay).rrule ?? "MO";
            // The prefix is the numeric value of Ordinal. Parse maps the prefixes 1 to 4, and -1
            // or 5, back to ordinals, and any other integer comes back as First.
            sb.Append(";BYDAY=").Append(((int)Ordinal).ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(code);
        }
    }

    public string Describe()
    {
        var sb = new StringBuilder();
        // An interval above 1 gives "každých N" followed by the unit for the frequency. Otherwise
        // a single adverb is used.
        var freqName = Interval > 1
            ? Freq switch { RecurrenceFreq.Daily => $"každých {Interval} dní", RecurrenceFreq.Weekly => $"každých {Interval} týdnů", RecurrenceFreq.Monthly => $"každých {Interval} měsíců", RecurrenceFreq.Yearly => $"každých {Interval} let", _ => "" }
            : Freq switch { RecurrenceFreq.Daily => "denně", RecurrenceFreq.Weekly => "týdně", RecurrenceFreq.Monthly => "měsíčně", RecurrenceFreq.Yearly => "ročně", _ => "" };
        sb.Append(freqName);

        if (Freq == RecurrenceFreq.Weekly && ByDay != RecurrenceWeekdays.None)
        {
            sb.Append(" (")
              .Append(string.Join(", ", DayMap.Where(d => ByDay.HasFlag(d.d)).Select(d => d.name)))
              .Append(')');
        }
        if (Freq is RecurrenceFreq.Monthly or RecurrenceFreq.Yearly)
        {
            if (Freq == RecurrenceFreq.Yearly && Month is >= 1 and <= 12) sb.Append(' ').Append(MonthNames[Month - 1]);
            // Day-of-month mode prints the day number. Weekday mode joins OrdinalName and
            // DayShort, so Second with Tue gives "druhý Út".
            sb.Append(MonthMode == RecurrenceMonthMode.DayOfMonth
                ? $", den {DayOfMonth}"
                : ", " + OrdinalName(Ordinal) + " " + DayShort(PositionDay));
        }
        switch (End)
        {
            case RecurrenceEnd.Count:
                if (Count > 0) sb.Append($", {Count}×");
                break;
            case RecurrenceEnd.Until:
                // The d format uses the short date pattern of the current culture.
                if (Until is not null) sb.Append($", do {Until:d}");
                break;
        }
        return sb.ToString();
    }

    // ---------------------------------------------------------------- Rozbalení výskytů

    /// <summary>
    /// Iterátor výskytů počínaje <paramref name="start"/> včetně.
    /// Užitečné pro "zobrazit příštích N" nebo kontrolu konfliktů.
    /// </summary>
    public IEnumerable<DateTime> Occurrences(DateTime start)
    {
        // Because this is an iterator, nothing here runs until enumeration begins, and each new
        // enumeration starts over. Truncating start to its date makes the comparisons with the
        // date-only until work by whole days.
        start = start.Date;
        // An Interval below 1 is treated as 1, so every loop moves forward.
        var interval = Math.Max(1, Interval);
        int limit = End == RecurrenceEnd.Count ? Math.Max(1, Count) : int.MaxValue;
        // When there is no Until, until is null, and every lifted comparison d > until is false.
        // Only the count limit or a loop guard then ends the sequence.
        DateTime? until = End == RecurrenceEnd.Until ? Until?.Date : null;
        int emitted = 0;

        switch (Freq)
        {
            case RecurrenceFreq.Daily:
            {
                // The daily case has no guard. Without Count or Until it never ends, so callers
                // must take only as many dates as they need.
                for (var d = start; ; d = d.AddDays(interval))
                {
                    if (emitted >= limit || d > until) yield break;
                    yield return d;
                    emitted++;
                }
            }

            case RecurrenceFreq.Weekly:
            {
                var days = WeekdaySet();
                // With no days selected, the start date's weekday is used, so an empty ByDay
                // repeats weekly on that day.
                if (days.Count == 0) days.Add(start.DayOfWeek);
                // Steps back to the Monday of the start's week. Unary minus binds before %, and
                // the C# remainder keeps the sign of the dividend: a Wednesday (3) gives -(9) % 7
                // = -2, a Sunday (0) gives -6, and a Monday (1) gives 0.
                var week = start.AddDays(-((int)start.DayOfWeek + 6) % 7);
                // The guard stops a weekly rule after 5000 scanned weeks.
                for (int guard = 0; guard < 5000; guard++)
                {
                    bool any = false;
                    for (int i = 0; i < 7; i++)
                    {
                        var d = week.AddDays(i);
                        // Selected days before start in the first week are skipped. Within each
                        // week, days come out from Monday to Sunday.
                        if (d < start || !days.Contains(d.DayOfWeek)) continue;
                        if (emitted >= limit || d > until) yield break;
                        yield return d;
                        emitted++;
                        any = true;
                    }
                    if (emitted >= limit) yield break;
                    // Stops after scanning a week that begins past until and produced no date.
                    if (week > until && !any) yield break;
                    week = week.AddDays(7 * interval);
                }
                break;
            }

            case RecurrenceFreq.Monthly:
            {
                // Scanning begins on the first of the start's month. Any occurrence earlier in
                // that month is removed by the d >= start check.
                var month = new DateTime(start.Year, start.Month, 1);
                for (int guard = 0; guard < 2400; guard++)
                {
                    var d = MonthOccurrence(month.Year, month.Month);
                    // A null result skips the month without counting it. Examples are day 31 in a
                    // 30-day month, or a fifth weekday the month does not have.
                    if (d is not null && d.Value >= start)
                    {
                        if (emitted >= limit || d.Value > until) yield break;
                        yield return d.Value;
                        emitted++;
                    }
                    if (emitted >= limit) yield break;
                    // Stops once the first day of the scanned month is past until.
                    if (month > until) yield break;
                    month = month.AddMonths(interval);
                }
                break;
            }

            case RecurrenceFreq.Yearly:
            {
                int year = start.Year;
                for (int guard = 0; guard < 2400; guard++)
                {
                    // Every scanned year uses the single Month property, so a yearly rule yields
                    // at most one date per year.
                    var d = YearOccurrence(year);
                    if (d is not null && d.Value >= start)
                    {
                        if (emitted >= limit || d.Value > until) yield break;
                        yield return d.Value;
                        emitted++;
                    }
                    if (emitted >= limit) yield break;
                    // Stops once the scanned year is later than the year of until.
                    if (until is not null && year > until.Value.Year) yield break;
                    year += interval;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Converts the ByDay flags into DayOfWeek values so the weekly loop can test each date
    /// directly.
    /// </summary>
    private HashSet<DayOfWeek> WeekdaySet()
    {
        var set = new HashSet<DayOfWeek>();
        if (ByDay.HasFlag(RecurrenceWeekdays.Mon)) set.Add(DayOfWeek.Monday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Tue)) set.Add(DayOfWeek.Tuesday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Wed)) set.Add(DayOfWeek.Wednesday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Thu)) set.Add(DayOfWeek.Thursday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Fri)) set.Add(DayOfWeek.Friday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Sat)) set.Add(DayOfWeek.Saturday);
        if (ByDay.HasFlag(RecurrenceWeekdays.Sun)) set.Add(DayOfWeek.Sunday);
        return set;
    }

    private DateTime? MonthOccurrence(int year, int month)
    {
        if (MonthMode == RecurrenceMonthMode.DayOfMonth)
            return SafeDate(year, month, DayOfMonth);
        return NthWeekday(year, month, Ordinal, PositionDay);
    }

    private DateTime? YearOccurrence(int year)
    {
        if (MonthMode == RecurrenceMonthMode.DayOfMonth)
            return SafeDate(year, Month, DayOfMonth);
        return NthWeekday(year, Month, Ordinal, PositionDay);
    }

    /// <summary>
    /// Returns null instead of throwing when the month is outside 1–12 or the day is outside the
    /// month, such as day 30 in February.
    /// </summary>
    private static DateTime? SafeDate(int year, int month, int day)
    {
        if (month is < 1 or > 12) return null;
        if (day is < 1 || day > DateTime.DaysInMonth(year, month)) return null;
        return new DateTime(year, month, day);
    }

    /// <summary>
    /// Collects every date in the month that falls on the weekday, in order. It returns the last
    /// one for Last, or otherwise the entry at the ordinal's numeric value minus one, and null when
    /// that index is past the end of the list. Any flag other than Mon through Sat, including
    /// combined flags, is treated as Sunday.
    /// </summary>
    private static DateTime? NthWeekday(int year, int month, RecurrenceOrdinal ord, RecurrenceWeekdays day)
    {
        if (month is < 1 or > 12) return null;
        var dow = day switch
        {
            RecurrenceWeekdays.Mon => DayOfWeek.Monday,
            RecurrenceWeekdays.Tue => DayOfWeek.Tuesday,
            RecurrenceWeekdays.Wed => DayOfWeek.Wednesday,
            RecurrenceWeekdays.Thu => DayOfWeek.Thursday,
            RecurrenceWeekdays.Fri => DayOfWeek.Friday,
            RecurrenceWeekdays.Sat => DayOfWeek.Saturday,
            _ => DayOfWeek.Sunday,
        };
        int dim = DateTime.DaysInMonth(year, month);
        var all = new List<DateTime>();
        for (int d = 1; d <= dim; d++)
        {
            var dt = new DateTime(year, month, d);
            if (dt.DayOfWeek == dow) all.Add(dt);
        }
        if (all.Count == 0) return null;
        if (ord == RecurrenceOrdinal.Last) return all[^1];
        int idx = (int)ord - 1;
        if (idx >= all.Count) return null;
        return all[idx];
    }

    /// <summary>
    /// Cuts the text at a T that is not the first character, so a value of the form
    /// yyyyMMddThhmmssZ is reduced to its date, and then tries an exact yyyyMMdd parse. If that
    /// fails, the full uncut string goes to invariant-culture TryParse. If both fail, the method
    /// returns false.
    /// </summary>
    private static bool TryParseUntil(string val, out DateTime until)
    {
        until = default;
        // Odřízni případné "T…Z" část
        var v = val;
        int t = v.IndexOf('T');
        if (t > 0) v = v.Substring(0, t);
        if (DateTime.TryParseExact(v, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out until))
            return true;
        return DateTime.TryParse(val, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out until);
    }
}
