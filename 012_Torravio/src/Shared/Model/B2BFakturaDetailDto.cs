using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Detail faktury pro kartu v B2B portálu.
/// </summary>
/// <param name="Oid">XAF Oid — interní klíč pro HTTP routing.</param>
/// <param name="Kod">Kód faktury.</param>
/// <param name="Datum">Datum vystavení.</param>
/// <param name="Splatnost">Datum splatnosti.</param>
/// <param name="DatumUhrady">Datum úhrady.</param>
/// <param name="CastkaBezDph">Částka bez DPH.</param>
/// <param name="CastkaDph">DPH částka.</param>
/// <param name="Castka">Celková částka s DPH.</param>
/// <param name="Uhrazeno">Uhrazeno (skutečná platba v CRM).</param>
/// <param name="ZbyvaUhradit">Zbývá uhradit — pokud >0, bude platit doplatek QR.</param>
/// <param name="VariabilniSymbol">Variabilní symbol.</param>
/// <param name="Odberatel">Kontakt odběratele.</param>
/// <param name="QrPng">Base64 data URI s PNG QR (CZ standard) — pro inline render do HTML karty.</param>
/// <param name="Radky">Řádky faktury — jednotlivé položky s DPH.</param>
/// <param name="RadkyDph">Rekapitulace DPH po sazbách.</param>
/// <param name="Platby">Historie plateb faktury.</param>
/// <param name="Guid">Veřejný UUID faktury — použití v URL místo čísla XAF Oid (#3).</param>
/// <param name="EvidencniCislo">Evidenční číslo faktury.</param>
/// <param name="BankovniUcet">Bankovní účet pro úhradu.</param>
/// <param name="OdberatelIco">Odběratel — IČO.</param>
/// <param name="OdberatelDic">Odběratel — DIČ.</param>
/// <param name="OdberatelUlice">Odběratel — ulice.</param>
/// <param name="OdberatelObec">Odběratel — obec.</param>
/// <param name="Duzp">Datum uskutečnění zdanitelného plnění (DUZP) pro VAT invoice compliance.</param>
/// <param name="DodavatelNazev">Dodavatel — název (Torravio firma).</param>
/// <param name="DodavatelIco">Dodavatel — IČO.</param>
/// <param name="DodavatelDic">Dodavatel — DIČ (null pro neplátce DPH).</param>
public sealed record B2BFakturaDetailDto(
    int Oid,
    string Kod,
    DateTime Datum,
    DateTime? Splatnost,
    DateTime? DatumUhrady,
    decimal CastkaBezDph,
    decimal CastkaDph,
    decimal Castka,
    decimal Uhrazeno,
    decimal ZbyvaUhradit,
    string VariabilniSymbol,
    string Odberatel,
    string? QrPng,
    IReadOnlyList<B2BFakturaRadekDto> Radky,
    IReadOnlyList<B2BFakturaDphDto> RadkyDph,
    IReadOnlyList<B2BFakturaPlatbaDto> Platby,
    Guid? Guid = null,
    string? EvidencniCislo = null,
    string? BankovniUcet = null,
    string? OdberatelIco = null,
    string? OdberatelDic = null,
    string? OdberatelUlice = null,
    string? OdberatelObec = null,
    DateTime? Duzp = null,
    string? DodavatelNazev = null,
    string? DodavatelIco = null,
    string? DodavatelDic = null);
