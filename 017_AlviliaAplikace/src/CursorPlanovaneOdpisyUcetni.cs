/*
 * Holds one row of a planned accounting depreciation listing: year and date range, plan-or-actual
 * kind, note, change-type name and the five amounts. It has no logic and the same shape as
 * CursorPlanovaneOdpisyDanove, so both can be filled the same way.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class CursorPlanovaneOdpisyUcetni
    {
        public int KalendarniRok { get; set; }

        public DateTime DatumOd { get; set; }

        public DateTime DatumDo { get; set; }

        public OdpisPlanSkutecnostEnum Druh { get; set; }

        public string Poznamka { get; set; }

        public string DruhZmenyNazev { get; set; }

        public decimal CenaPorizeni { get; set; }

        public decimal Zhodnoceni { get; set; }

        public decimal OdpisDrive { get; set; }

        public decimal Odpis { get; set; }

        public decimal Zustatek { get; set; }
    }
}
