namespace Torravio.Shared.Model;

/// <summary>
/// Stav skladu pro daný produkt.
/// </summary>
public sealed record ProduktSkladDto(
    int    Oid,
    string Kod,
    string Nazev,
    double Zustatek,
    double Objednano,
    double Rezervovano);
