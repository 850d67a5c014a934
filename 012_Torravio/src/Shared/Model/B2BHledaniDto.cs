/*
 * Immutable records: B2BHledaniDto holds Dotaz, a read-only list of B2BHledaniPolozkaDto items,
 * and a Celkem count.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

public sealed record B2BHledaniPolozkaDto(
    string Kind,
    string Agenda,
    string IconCssClass,
    string Kod,
    string Nazev,
    string Popis,
    string Stav,
    string StavKind,
    DateTime? Datum,
    string Cesta);

/// <summary>
/// Nothing in the record ties Celkem to Polozky.Count, so the two can differ.
/// </summary>
public sealed record B2BHledaniDto(
    string Dotaz,
    IReadOnlyList<B2BHledaniPolozkaDto> Polozky,
    int Celkem);
