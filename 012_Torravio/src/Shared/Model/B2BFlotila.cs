/*
 * Immutable records hold one row per machine, with its identifiers, open-service count, loan and
 * retirement flags and next service date, plus a list of rows with a total.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// The last four parameters are optional and default to null or zero, so callers can leave them
/// out.
/// </summary>
public sealed record B2BStrojRowDto(
    int Oid,
    string Kod,
    string Nazev,
    string VyrobniCislo,
    string RegZnacka,
    string TypProduktu,
    int OtevreneServisy,
    bool JeZapujcen,
    bool JeVyrazen,
    DateTime? PristiServis,
    DateTime? DatumZarazeni = null,
    double? Motohodiny = null,
    int PocetServisu = 0,
    int PocetZapujcek = 0);

public sealed record B2BStrojeListDto(
    IReadOnlyList<B2BStrojRowDto> Polozky,
    int Celkem);
