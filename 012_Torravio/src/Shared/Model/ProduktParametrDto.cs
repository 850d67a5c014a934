namespace Torravio.Shared.Model;

/// <summary>
/// Hodnota parametru produktu.
/// </summary>
/// <param name="Poradi">Pořadí parametru.</param>
/// <param name="Kod">Identifikátor parametru.</param>
/// <param name="Nazev">Název parametru.</param>
/// <param name="Hodnota">Hodnota parametru jako text.</param>
/// <param name="Jednotka">Jednotka hodnoty, může chybět.</param>
public sealed record ProduktParametrDto(
    int     Poradi,
    string  Kod,
    string  Nazev,
    string  Hodnota,
    string? Jednotka);
