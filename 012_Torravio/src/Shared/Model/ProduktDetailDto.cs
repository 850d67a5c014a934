using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Plný detail produktu včetně popisu, parametrů, skladů a fotek.
/// </summary>
public sealed record ProduktDetailDto(
    int Oid,
    string? Kod,
    string? Nazev,
    string? Nazev2,
    string? PopisHtml,
    decimal Cena,
    string? Jednotka,
    string? ObrazekUrl,
    string? Ean,
    string? Vyrobce,
    string? Dodavatel,
    string? KodVyrobce,
    string? KodDodavatele,
    IReadOnlyList<ProduktParametrDto> Parametry,
    IReadOnlyList<ProduktSkladDto> Sklady,
    IReadOnlyList<FotogalerieFotoDto> Fotky,
    IReadOnlyList<B2BStrojSouborDto> Dokumenty);
