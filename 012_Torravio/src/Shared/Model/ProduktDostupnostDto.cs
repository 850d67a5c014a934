using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>
/// Stav dostupnosti jednoho produktu na dodavateli (<c>ProduktDostupnost</c>).
/// </summary>
public sealed record ProduktDostupnostDto(
    int    ProduktOid,
    bool   JeDostupny,
    double KDispozici,
    double Kapacita,
    bool   VzdyNabizet);

/// <summary>
/// Dostupnost produktů katalogu za období <c>Od</c>–<c>Do</c>.
/// </summary>
public sealed record ProduktDostupnostKataloguDto(
    DateTime                          Od,
    DateTime?                         Do,
    IReadOnlyList<ProduktDostupnostDto> Polozky);
