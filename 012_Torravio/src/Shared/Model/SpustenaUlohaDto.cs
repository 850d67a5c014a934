/*
 * Describes one job run, deriving its waiting, running or finished state, percent progress and
 * elapsed time from the stored start and end times and counters.
 */
namespace Torravio.Shared.Model;

/// <summary>
/// Spuštěná úloha
/// </summary>
public sealed record SpustenaUlohaDto
{
    public int Id { get; init; }
    public required string Uloha { get; init; }
    public string? Skupina { get; init; }
    public DateTime Datum { get; init; }
    public DateTime? Zacatek { get; init; }
    public DateTime? Konec { get; init; }
    public int Done { get; init; }
    public int Todo { get; init; }
    public string? Hlaska { get; init; }
    public bool Chyba { get; init; }
    public bool Ceka => Zacatek == null && Konec == null;
    public bool Bezi => Zacatek != null && Konec == null;
    public bool Hotova => Konec != null;
    public double? Progress => Todo == 0 ? null : Konec != null ? 100.0 : (Done * 100.0 / Todo);
    /// <summary>
    /// A run that is still going is measured against the current local time, so the value grows
    /// between reads.
    /// </summary>
    public TimeSpan? Duration => Zacatek == null ? null : ((Konec ?? DateTime.Now) - Zacatek.Value);
}
