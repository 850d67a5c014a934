using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Jedna sekce ICT přehledu v B2B portálu (Firma / Spojení / Cloud).
/// </summary>
/// <param name="Nadpis">Nadpis sekce (např. "Webhosting, VPS a ostatní služby").</param>
/// <param name="IkonaCssClass">CSS class ikony (např. "fa fa-building").</param>
/// <param name="Polozky">Sekce jednotlivých polek (popisek + hodnota).</param>
public sealed record B2BUcetSekceDto(
    string Nadpis,
    string IkonaCssClass,
    IReadOnlyList<B2BUcetPolozkaDto> Polozky);

/// <summary>
/// Jedna polka v sekci — popisek vlevo, hodnota vpravo.
/// </summary>
/// <param name="Popisek">Popisek (např. "API key").</param>
/// <param name="Hodnota">Hodnota (např. "API_KEY_PLACEHOLDER").</param>
/// <param name="Mono">Zda zobrazit v monospace (klíče, hashe).</param>
public sealed record B2BUcetPolozkaDto(string Popisek, string Hodnota, bool Mono);
