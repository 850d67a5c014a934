namespace Torravio.Shared.Model;

/// <summary>
/// Preset opakování s lidsky čitelným názvem pro selector v UI.
/// </summary>
/// <param name="Name">Lidsky čitelný název.</param>
/// <param name="Rrule">RFC 5545 RRULE řetězec.</param>
public sealed record RecurrencePreset(string Name, string Rrule);
