using Torravio.Data;

namespace Torravio.Shared.Model;

/// <summary>
/// Jedna možnost (hodnota + popis) pro dropdown v UI
/// </summary>
public sealed record NastaveniMoznostDto(string Hodnota, string Text);

/// <summary>
/// Jeden záznam nastavení připravený pro zobrazení na klientovi
/// </summary>
public sealed record NastaveniPolozkaDto
{
    public required string Klic { get; init; }
    public required string Nazev { get; init; }
    public required string Kategorie { get; init; }
    public string? Popis { get; init; }
    public NastaveniTypHodnoty Typ { get; init; }
    public string Hodnota { get; init; } = "";
    /// <summary>
    /// Options for a dropdown; null when the setting has none. Hodnota defaults to an empty string
    /// rather than null.
    /// </summary>
    public IReadOnlyList<NastaveniMoznostDto>? Moznosti { get; init; }
}
