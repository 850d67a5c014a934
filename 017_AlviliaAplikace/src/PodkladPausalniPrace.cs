/*
 * Holds one plain row of values with no behaviour: two integer ids, a date, an optional approval
 * flag, a billing flag, two optional codes, two optional ids, hours as double and cost as decimal.
 */
using System;

namespace Alvilia.Aplikace;

internal sealed class PodkladPausalniPrace
{
    public int PohybOid { get; set; }

    public int ZakazkaOid { get; set; }

    public DateTime Datum { get; set; }
    public bool? Schvaleno { get; set; }
    public bool Fakturovat { get; set; }
    public string? ProduktTypuPraceKod { get; set; }
    public string? KodKataloguPrace { get; set; }
    public int? PozadavekOid { get; set; }
    public int? StrediskoOid { get; set; }
    public double Hodin { get; set; }
    public decimal CenaNaklad { get; set; }
}
