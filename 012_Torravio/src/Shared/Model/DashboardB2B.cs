namespace Torravio.Shared.Model;

/// <summary>Jedna položka distribuce pro výběr na nástěnce (ERP).</summary>
public sealed record B2BErpVyberDto(
    string Kind,
    int Pocet,
    decimal Castka,
    string CastkaPopis,
    IReadOnlyList<string> Ukazky);

/// <summary>B2B metrika pro ERP nástěnku.</summary>
public sealed record B2BErpMetrikaDto(
    string Kod,
    string Titulek,
    string Hodnota,
    string Popis,
    string Tone,
    string IconCssClass,
    string Cesta);

/// <summary>Jeden bod distribuce pro ERP nástěnku.</summary>
public sealed record B2BErpBodDto(string Popis, int Pocet, decimal Castka = 0);

/// <summary>Kompletní nástěnka B2B z ERP.</summary>
public sealed record B2BErpNastenkaDto(
    IReadOnlyList<B2BErpMetrikaDto> Metriky,
    IReadOnlyList<B2BErpBodDto> ServisPodleStavu,
    IReadOnlyList<B2BErpBodDto> ZapujckyPodleMesicu,
    IReadOnlyList<B2BErpVazbaDto> KVyrizeni);

/// <summary>Dlaždice metriky na nástěnce B2B klienta.</summary>
public sealed record B2BMetricTileDto(
    string Kind,
    string Title,
    string Value,
    string Caption,
    string TargetUrl,
    string IconCssClass);
