namespace Torravio.Shared.Model;

/// <summary>
/// CZ: Jeden řádek „Usneseno v ERP" z B2B pohledu — atomický nákup, který požadavek
/// uvolnil (JednaPR), nebo položka objednávky pokrytá zboží skladu (JednaOD). Serializuje
/// se mezi B2B a VeraModel; DTO drží univerzální schéma (Kind + sjednocená pole), aby se
/// v budoucnu snadno rozšířilo o další druhy vazby.
/// </summary>
public sealed record B2BErpVazbaDto(
    string Kind,
    int Oid,
    string? Kod,
    string? Nazev,
    string? Stav,
    string? StavTone,
    DateTime? Datum,
    decimal Castka = 0m);
