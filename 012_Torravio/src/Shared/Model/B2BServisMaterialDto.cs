/*
 * Two immutable value-equality records, whose string fields and Datum may be null.
 */
using System;

namespace Torravio.Shared.Model
{
    public sealed record B2BServisUkonDto(string? Nazev, bool Proveden, string? Poznamka);
    /// <summary>
    /// Mnozstvi is a double, so fractional amounts are allowed.
    /// </summary>
    public sealed record B2BServisMaterialDto(string? Kod, string? Nazev, double Mnozstvi, string? Jednotka, DateTime? Datum);
}
