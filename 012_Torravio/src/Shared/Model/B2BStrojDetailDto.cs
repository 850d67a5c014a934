/*
 * Immutable record combining one item's scalar fields with the non-nullable nested lists
 * ServisniHistorie and Zapujcky and several optional extras.
 */
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Guid, ObrazekUrl, Fotky, Soubory and Faktury default to null and may be omitted, so readers must
/// handle null for these lists.
/// </summary>
public sealed record B2BStrojDetailDto(
    int Oid,
    string? Kod,
    string? Nazev,
    string? VyrobniCislo,
    string? RegZnacka,
    string? TypProduktu,
    string? Vlastnik,
    System.DateTime? DatumKoupe,
    System.DateTime? ZarukaDo,
    double? Motohodiny,
    System.DateTime? PristiServis,
    bool JeVyrazen,
    bool JeZapujcen,
    IReadOnlyList<B2BStrojServisDto> ServisniHistorie,
    IReadOnlyList<B2BStrojZapujckaDto> Zapujcky,
    System.Guid? Guid = null,
    string? ObrazekUrl = null,
    IReadOnlyList<FotogalerieFotoDto>? Fotky = null,
    IReadOnlyList<B2BStrojSouborDto>? Soubory = null,
    IReadOnlyList<B2BFakturaRowDto>? Faktury = null);
