using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Torravio.Shared.Model;

/// <summary>
/// Detail zakázky servisu pro B2B portál.
/// </summary>
public sealed record B2BServisDetailDto(
    int Oid,
    string Kod,
    string Stav,
    string StavKind,
    string? Stroj,
    int? StrojOid,
    string? VyrobniCislo,
    string? Odberatel,
    string? KontaktniEmail,
    string? KontaktniTelefon,
    DateTime DatumVzniku,
    DateTime? PreferovanyTermin,
    DateTime? DatumZahajeni,
    DateTime? DatumUkonceni,
    int? Motohodiny,
    string Misto,
    int? SmlouvaOid,
    string? SmlouvaKod,
    string PopisZavady,
    string? Popis,
    decimal CastkaCelkem,
    IReadOnlyList<B2BServisUkonDto> Ukony,
    IReadOnlyList<B2BServisMaterialDto> Material,
    // GUID zakázky.
    // Nullable, aby DTO nerozbíjelo staré klienty pro které může být defaultně chybějící.
    Guid? Guid = null,
    string? StrojObrazekUrl = null,
    // Nová pole — všechna default null/0 pro zpětnou kompatibilitu.
    int? FakturaOid = null,
    string? FakturaKod = null,
    decimal CastkaSDph = 0m,
    string? Adresa = null,
    double? Latitude = null,
    double? Longitude = null);
