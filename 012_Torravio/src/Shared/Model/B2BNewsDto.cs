/*
 * Immutable record for one item, and unlike the other records its Publikovano date is required.
 */
using System;

namespace Torravio.Shared.Model;

public sealed record B2BNewsDto(
    string Kategorie,
    string Nadpis,
    string Perex,
    DateTime Publikovano);
