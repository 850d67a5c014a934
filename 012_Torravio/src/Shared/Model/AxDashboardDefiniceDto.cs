/*
 * Immutable record holding string fields and a read-only Dlazdice list, with value-based equality.
 */
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Equality compares Dlazdice by list reference, not by its items; Popis and NadrazenyKod may
    /// be null.
    /// </summary>
    public sealed record AxDashboardDefiniceDto(
        string Kod,
        string Nazev,
        string? Popis,
        string? NadrazenyKod,
        IReadOnlyList<AxDlazdiceDefiniceDto> Dlazdice);
}
