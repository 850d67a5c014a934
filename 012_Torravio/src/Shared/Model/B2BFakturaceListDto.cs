/*
 * Immutable record bundling a read-only B2BFakturaRowDto list with two integer counts and a
 * decimal KUhrade amount.
 */
using System.Collections.Generic;
namespace Torravio.Shared.Model;
public sealed record B2BFakturaceListDto(IReadOnlyList<B2BFakturaRowDto> Polozky, int Celkem, int Neuhrazene, decimal KUhrade);
