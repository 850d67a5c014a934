/*
 * Immutable records holding service rows and two integer counts, meant for transfer.
 */
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// StrojOid defaults to null, so callers may omit it.
/// </summary>
public sealed record B2BServisRowDto(
    int Oid,
    string? Kod,
    string? Stroj,
    string? Stav,
    string? StavKind,
    System.DateTime DatumVzniku,
    System.DateTime? DatumUkonceni,
    string? Popis,
    int? StrojOid = null);

public sealed record B2BServisListDto(
    IReadOnlyList<B2BServisRowDto> Polozky,
    int Celkem,
    int Otevrene);
