namespace Torravio.Shared.Model;

/// <summary>
/// Náhled produktu pro katalog
/// </summary>
public sealed record ProduktNahledDto(
    int Oid,
    string Kod,
    string Nazev,
    string Nazev2,
    string PopisHtml,
    decimal Cena,
    string Jednotka,
    string ObrazekUrl,
    string? Ean = null
) : IOid;
