namespace Torravio.Shared.Model;

/// <summary>B2B ERP / CRM — řádek výpisu firem pro tabulku.</summary>
public sealed record B2BErpFirmaRowDto(
    int Oid,
    string Kod,
    string Nazev,
    string? Ico,
    string? Email,
    string? Telefon,
    string? Obec,
    int PocetStroju,
    int OtevreneServisy,
    int AktivniZapujcky,
    decimal ObratZapujcek
);

/// <summary>B2B ERP / CRM — detail firmy včetně kolekcí.</summary>
public sealed record B2BErpFirmaDetailDto(
    int Oid,
    string Kod,
    string? Nazev,
    string? Ico,
    string? Dic,
    string? Email,
    string? Telefon,
    string? Adresa,
    bool JeOdberatel,
    bool JeDodavatel,
    DateTime? PosledniAktivita,
    IReadOnlyList<B2BErpVazbaDto> Stroje,
    IReadOnlyList<B2BErpVazbaDto> Servisy,
    IReadOnlyList<B2BErpVazbaDto> Zapujcky,
    IReadOnlyList<B2BErpVazbaDto> Osoby,
    Guid? Guid = null
);

/// <summary>B2B ERP / CRM — řádek výpisu kontaktních osob.</summary>
public sealed record B2BErpOsobaRowDto(
    int Oid,
    string Kod,
    string Jmeno,
    string? Pozice,
    string? Email,
    string? Telefon,
    int? FirmaOid,
    string? Firma
);
