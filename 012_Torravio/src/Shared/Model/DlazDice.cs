namespace Torravio.Shared.Model;

/// <summary>
/// Definice dlaždice: kód, název, popis, ikona, typ a volitelné pole filtru,
/// kód drillu a příznak široké dlaždice.
/// </summary>
public sealed record AxDlazdiceDefiniceDto(
    string Kod,
    string Nazev,
    string Popis,
    string Ikona,
    AxDlazdiceTyp Typ,
    string? FiltrPole = null,
    string? DrillKod = null,
    bool Siroka = false);

/// <summary>
/// Vypočtený výsledek dlaždice: hodnota, volitelný podtitul, položky rozpadu,
/// řady hodnot a podklad.
/// </summary>
public sealed record AxDlazdiceDataDto(
    string Kod,
    string Hodnota,
    string? Podtitul = null,
    IReadOnlyList<AxDlazdicePolozkaDto>? Polozky = null,
    IReadOnlyList<AxRadaDto>? Rady = null,
    AxPodkladDto? Tabulka = null);

/// <summary>
/// Jedna položka rozpadu (řádek / sloupec výpisu). Klíč umožňuje kliknutí.
/// Obsazené <see cref="Hodnota2"/>/<see cref="Podil2"/>/<see cref="Cislo2"/> tvoří dvojici ke stejnému popisku;
/// <see cref="Barva"/> volitelně určuje barvu položky.
/// </summary>
public sealed record AxDlazdicePolozkaDto(
    string Klic,
    string Nazev,
    string Hodnota,
    double Podil,
    decimal Cislo = 0M,
    string? Hodnota2 = null,
    double Podil2 = 0,
    decimal Cislo2 = 0M,
    string? Barva = null);

/// <summary>
/// Pojmenovaná řada hodnot s barvou.
/// </summary>
public sealed record AxRadaDto(string Nazev, string Barva, IReadOnlyList<AxBodDto> Body);

/// <summary>
/// Bod řady: popisek, číselná hodnota a volitelný text.
/// </summary>
public sealed record AxBodDto(string Popisek, decimal Hodnota, string? Text = null);
