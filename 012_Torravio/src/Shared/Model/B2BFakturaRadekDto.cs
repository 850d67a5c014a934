/*
 * Immutable line record; the four trailing Zakazka fields are optional and default to null when
 * omitted.
 */
namespace Torravio.Shared.Model;
public sealed record B2BFakturaRadekDto(string Text, double Mnozstvi, string Jednotka, decimal Cena, decimal Castka, int? ZakazkaOid = null, string? ZakazkaKod = null, string? ZakazkaNazev = null, string? ZakazkaTyp = null);
