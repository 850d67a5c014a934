/*
 * Immutable records hold one document's metadata, its source references and a download URL, plus a
 * list of documents with a total count.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

public sealed record B2BDokumentDto(
    int Oid,
    string Nazev,
    string Pripona,
    long Velikost,
    DateTime? Zmena,
    string ZdrojKind,
    string ZdrojAgenda,
    string ZdrojKod,
    int ZdrojOid,
    string ZdrojCesta,
    string StahnoutUrl);

/// <summary>
/// Celkem is set on its own, so it need not equal Polozky.Count.
/// </summary>
public sealed record B2BDokumentyDto(
    IReadOnlyList<B2BDokumentDto> Polozky,
    int Celkem);
