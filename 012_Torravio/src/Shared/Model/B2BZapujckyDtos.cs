using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>Jeden řádek v seznamu zápůjček B2B odběratele.</summary>
    public sealed record B2BZapujckaRowDto(
        int Oid,
        string Kod,
        string Odberatel,
        string? Stav,
        string? StavKind,
        DateTime? Od,
        DateTime? Do,
        int PocetPolozek,
        decimal CastkaSDph);

    /// <summary>Stránkovaný seznam zápůjček + souhrn aktivních.</summary>
    public sealed record B2BZapujckyListDto(
        IReadOnlyList<B2BZapujckaRowDto> Polozky,
        int Celkem,
        int Aktivni);

    /// <summary>Jeden řádek zápůjčky (= detail pozice).</summary>
    public sealed record B2BZapujckaRadekDto(
        int Oid,
        string Produkt,
        string Stroj,
        double Mnozstvi,
        decimal Dny,
        decimal Cena,
        decimal Castka,
        string? Stav,
        string? StavKind,
        DateTime? DatumZapujcky,
        DateTime? DatumVratky,
        int? StrojOid = null,
        string? ObrazekUrl = null);

    /// <summary>Doklad navázaný na aktivní zápůjčku (faktura).</summary>
    public sealed record B2BZapujckaDokladDto(
        int Oid,
        string Kod,
        string Druh,
        DateTime? Datum,
        int? FakturaOid,
        string? FakturaKod,
        B2BFakturaDetailDto? Faktura = null);
}
