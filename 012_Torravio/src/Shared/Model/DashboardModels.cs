/*
 * Immutable record types carry dashboard data: a year-and-month point with a decimal amount, plus
 * task, event, note and change entries. Records compare by value, so two instances with equal
 * fields are equal.
 */
using System;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Datum is computed on each read, so a Mesic outside 1–12 throws ArgumentOutOfRangeException
    /// only when Datum is read, not at construction.
    /// </summary>
    public sealed record CistaMzdaBodDto(int Rok, int Mesic, decimal CistaMzda)
    {
        /// <summary>Datum pro osu X grafu – první den daného období.</summary>
        public DateTime Datum => new(Rok, Mesic, 1);

        /// <summary>Popisek pro zobrazení, např. "04/2026".</summary>
        public string Obdobi => $"{Mesic:00}/{Rok}";
    }

    /// <summary>
    /// Cislo and Termin may be null, and Prubeh has no range check.
    /// </summary>
    public sealed record NastenkaUkolDto(
        int Oid,
        int? Cislo,
        string Nazev,
        string Stav,
        string ZakazkaText,
        DateTime? Termin,
        bool VysokaPriorita,
        int Prubeh);

    public sealed record NastenkaUdalostDto(
        int Oid,
        string Nazev,
        DateTime Od,
        DateTime Do,
        bool Celodenni,
        string Poridil,
        string Umisteni,
        string Kategorie);

    public sealed record NastenkaPoznamkaDto(
        int Oid,
        string Nazev,
        string Text,
        DateTime Datum,
        string Autor);

    public sealed record NastenkaZmenaDto(
        int Oid,
        string Typ,
        int OidObjektu,
        string Popis,
        DateTime Datum,
        string Uzivatel,
        string TypZmeny);

}
