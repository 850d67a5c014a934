using System;

namespace Torravio.Shared.Model;

/// <summary>
/// Zakázka servisu navázaná na stroj.
/// Stav: text stavu, StavKind: druh stavu.
/// </summary>
public sealed record B2BStrojServisDto(int Oid, string Kod, string Stav, string StavKind, DateTime Datum, string Popis);
