using System;

namespace Torravio.Shared.Model;

/// <summary>
/// Zápujčka stroje do zákazníka.
/// Stav: text stavu, StavKind: druh stavu.
/// </summary>
public sealed record B2BStrojZapujckaDto(int Oid, string Kod, string Stav, string StavKind, DateTime? Od, DateTime? Do);
