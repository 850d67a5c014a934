/*
 * Defines immutable records that carry task and activity rows for a read-only B2B screen. Each
 * record redeclares its positional parameters as init-only properties set from them, so instances
 * can be built positionally and copied with with-expressions. The collection record groups
 * activities of one kind under an owner Oid. It derives its open-item count from each item's
 * StavTone instead of storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Shared.Model;

/// <summary>Ukol zakazky pro B2B obrazovku ukolu (read-only).</summary>
public sealed record B2BErpUkolDto(
    int Oid,
    int? Cislo,
    string Nazev,
    string Stav,
    string StavTone,
    DateTime? Termin,
    int Prubeh,
    string Resitele,
    int? ZakazkaOid,
    string ZakazkaText,
    int? KlientOid,
    string Klient,
    string ZakazkaKind = null
    )
{
    public int Oid { get; init; } = Oid;
    public int? Cislo { get; init; } = Cislo;
    public string Nazev { get; init; } = Nazev;
    public string Stav { get; init; } = Stav;
    public string StavTone { get; init; } = StavTone;
    /// <summary>
    /// Nullable, so a task may have no deadline.
    /// </summary>
    public DateTime? Termin { get; init; } = Termin;
    public int Prubeh { get; init; } = Prubeh;
    public string Resitele { get; init; } = Resitele;
    public int? ZakazkaOid { get; init; } = ZakazkaOid;
    public string ZakazkaText { get; init; } = ZakazkaText;
    public int? KlientOid { get; init; } = KlientOid;
    public string Klient { get; init; } = Klient;
    /// <summary>
    /// The only optional parameter; it defaults to null, so callers can omit it.
    /// </summary>
    public string ZakazkaKind { get; init; } = ZakazkaKind;
}

/// <summary>
/// Aktivita pro B2B obrazovku ukolu.
/// </summary>
public sealed record B2BErpAktivitaDto(
    int Oid,
    string Typ,
    string Ikona,
    string Nazev,
    string Text,
    DateTime DatumOd,
    DateTime? DatumDo,
    bool Celodenni,
    string Uzivatel,
    string Stav,
    string StavTone,
    bool MaPrilohy,
    string Kontext
    )
{
    public int Oid { get; init; } = Oid;
    public string Typ { get; init; } = Typ;
    public string Ikona { get; init; } = Ikona;
    public string Nazev { get; init; } = Nazev;
    public string Text { get; init; } = Text;
    public DateTime DatumOd { get; init; } = DatumOd;
    /// <summary>
    /// The end is nullable while the start is required, so an activity may have no end time.
    /// </summary>
    public DateTime? DatumDo { get; init; } = DatumDo;
    public bool Celodenni { get; init; } = Celodenni;
    public string Uzivatel { get; init; } = Uzivatel;
    public string Stav { get; init; } = Stav;
    /// <summary>
    /// In the collection's open count, only the values "warn" and "accent" count as open. Any other
    /// value, including null, counts as finished.
    /// </summary>
    public string StavTone { get; init; } = StavTone;
    public bool MaPrilohy { get; init; } = MaPrilohy;
    public string Kontext { get; init; } = Kontext;
}

/// <summary>Kolekce aktivit jednoho druhu.</summary>
public sealed record B2BErpAktivityDto(
    string Kind,
    int Oid,
    string Nazev,
    IReadOnlyList<B2BErpAktivitaDto> Polozky
    )
{
    public string Kind { get; init; } = Kind;
    public int Oid { get; init; } = Oid;
    public string Nazev { get; init; } = Nazev;
    /// <summary>
    /// May be null. The open count then returns 0 instead of throwing.
    /// </summary>
    public IReadOnlyList<B2BErpAktivitaDto> Polozky { get; init; } = Polozky;

    /// <summary>Pocet nedokoncenych polozek (warn/accent badge).</summary>
    public int Otevrenych => Polozky?.Count(x => x.StavTone is "warn" or "accent") ?? 0;
}
