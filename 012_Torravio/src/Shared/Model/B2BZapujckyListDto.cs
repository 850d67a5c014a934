using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Detail jedné zapůjčovky pro B2B zákazníka.
    /// </summary>
    public sealed record B2BZapujckaDetailDto(
        int Oid,
        string Kod,
        string Stav,
        string StavKind,
        string? Odberatel,
        DateTime? RezervaceOd,
        DateTime? RezervaceDo,
        DateTime? Zahajeni,
        DateTime? UkonceniPlan,
        DateTime? Ukonceni,
        decimal CenaZaDen,
        decimal Cena,
        decimal CenaSDph,
        int? SmlouvaOid,
        string? SmlouvaKod,
        IReadOnlyList<B2BZapujckaRadekDto> Radky,
        IReadOnlyList<B2BZapujckaDokladDto> Doklady,
        Guid? Guid = null,
        string? ObrazekUrl = null,
        string? Adresa = null,
        double? Latitude = null,
        double? Longitude = null);

    /// <summary>Jedna položka rámcové smlouvy v B2B listu.</summary>
    public sealed record B2BSmlouvaRowDto(
        int Oid,
        string? Kod,
        string? Nazev,
        string? Odberatel,
        DateTime? PlatnostOd,
        DateTime? PlatnostDo,
        int PocetZakazek);

    /// <summary>Stránkovaný výsledek pro B2B seznam rámcových smluv.</summary>
    public sealed record B2BSmlouvyListDto(
        IReadOnlyList<B2BSmlouvaRowDto> Polozky,
        int Celkem);
}
