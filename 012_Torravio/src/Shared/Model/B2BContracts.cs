using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Element type for the Servisy and Zapujcky lists of B2BSmlouvaDetailDto, carrying ready-to-render
/// values: a target URL and an icon CSS class, alongside Stav and StavKind.
/// </summary>
public sealed record B2BSmlouvaClenDto(
    string Kind,
    int Oid,
    string Kod,
    string Nazev,
    string Stav,
    string StavKind,
    DateTime? Datum,
    string TargetUrl,
    string IconCssClass);

/// <summary>
/// The three trailing company fields default to null, so positional construction may omit them.
/// </summary>
public sealed record B2BSmlouvaDetailDto(
    int Oid,
    string Kod,
    string Nazev,
    string? Odberatel,
    DateTime? PlatnostOd,
    DateTime? PlatnostDo,
    string? Popis,
    IReadOnlyList<B2BSmlouvaClenDto> Servisy,
    IReadOnlyList<B2BSmlouvaClenDto> Zapujcky,
    IReadOnlyList<B2BDokumentDto> Dokumenty,
    string? AdresaFirmy = null,
    double? LatitudeFirmy = null,
    double? LongitudeFirmy = null);

/// <summary>
/// Datum is required while Splatnost and VariabilniSymbol may be null; amounts use decimal.
/// </summary>
public sealed record B2BFakturaRowDto(
    int Oid,
    string Kod,
    DateTime Datum,
    DateTime? Splatnost,
    decimal Castka,
    decimal ZbyvaUhradit,
    string? VariabilniSymbol);
