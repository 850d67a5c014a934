/*
 * Immutable positional records carry ERP data: a detail record with one linked list, a flat row
 * record with counts, and a detail record with two linked lists.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Guid defaults to null, so callers may omit it.
/// </summary>
public sealed record B2BErpOsobaDetailDto(
    int Oid,
    string Kod,
    string Jmeno,
    string Pozice,
    string Email,
    string Telefon,
    int? FirmaOid,
    string Firma,
    DateTime? PosledniAktivita,
    IReadOnlyList<B2BErpVazbaDto> Servisy,
    Guid? Guid = default
);

/// <summary>
/// Carries PocetStroju and PocetZapujcek counts rather than the Stroje and Zapujcky lists held by
/// B2BErpProduktDetailDto.
/// </summary>
public sealed record B2BErpProduktRowDto(
    int Oid,
    string Kod,
    string Nazev,
    string Nazev2,
    decimal Cena,
    string Jednotka,
    bool JePlatny,
    int PocetStroju,
    int PocetZapujcek
);

public sealed record B2BErpProduktDetailDto(
    int Oid,
    string Kod,
    string Nazev,
    string Nazev2,
    string PopisHtml,
    decimal Cena,
    string Jednotka,
    bool JePlatny,
    string ObrazekUrl,
    IReadOnlyList<B2BErpVazbaDto> Stroje,
    IReadOnlyList<B2BErpVazbaDto> Zapujcky,
    Guid? Guid = default
);
