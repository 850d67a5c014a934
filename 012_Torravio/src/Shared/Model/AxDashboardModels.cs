/*
 * Dashboard tile kinds and fulltext result categories; the categories have explicit values 0 to 7,
 * with Ostatni as 0.
 */
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    public enum AxDlazdiceTyp
    {
        Metrika, Rozpad, Kolac, Trend, Porovnani, Tabulka
    }

#pragma warning disable CS1591
    public enum FulltextDruhEnum
    {
        Ostatni = 0,
        Navigace = 1,
        Doklad = 2,
        Subjekt = 3,
        Produkt = 4,
        Zakazka = 5,
        Aktivita = 6,
        Saldokonto = 7,
    }
#pragma warning restore CS1591
}
