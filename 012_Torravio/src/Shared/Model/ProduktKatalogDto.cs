namespace Torravio.Shared.Model;

/// <summary>
/// dto pro katalog produktů (stránkování)
/// </summary>
public sealed record ProduktKatalogDto(
    IReadOnlyList<ProduktNahledDto> Polozky,
    int Celkem,
    int Strana,
    int PocetStran
);
