/*
 * Immutable record of one dated amount, with optional Typ and Doklad.
 */
using System;
namespace Torravio.Shared.Model;
public sealed record B2BFakturaPlatbaDto(DateTime Datum, decimal Castka, string? Typ, string? Doklad);
