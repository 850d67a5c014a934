namespace Torravio.Shared.Model;

/// <summary>FREQ části RRULE (written from RecurrenceRule, which prints the name upper-cased).</summary>
public enum RecurrenceFreq
{
    Daily,
    Weekly,
    Monthly,
    Yearly,
}

/// <summary>Dny týdne jako bitové příznaky (BYDAY u týdenního opakování).</summary>
[Flags]
public enum RecurrenceWeekdays
{
    None = 0,
    Mon = 1,
    Tue = 2,
    Wed = 4,
    Thu = 8,
    Fri = 16,
    Sat = 32,
    Sun = 64,
}

/// <summary>Měsíční opakování: konkrétní den v měsíci, nebo n-tý den týdne.</summary>
public enum RecurrenceMonthMode
{
    DayOfMonth,
    Weekday,
}

/// <summary>Pořadí dne týdne v měsíci; hodnota se zapisuje do BYDAY (poslední = -1 podle RFC 5545).</summary>
public enum RecurrenceOrdinal
{
    First = 1,
    Second = 2,
    Third = 3,
    Fourth = 4,
    Last = -1,
}

/// <summary>Konec opakování: nikdy, po počtu výskytů, nebo k datu.</summary>
public enum RecurrenceEnd
{
    Never,
    Count,
    Until,
}
