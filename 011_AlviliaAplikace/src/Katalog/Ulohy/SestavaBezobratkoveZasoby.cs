/*
 * Holds one row of a stock turnover listing: item, unit, warehouse, account, type and supplier
 * identifiers, opening, receipt, issue and closing amount and quantity pairs, and the fields of a
 * single posting. The turnover figures are not stored on the row. They are read through from an
 * attached calculation result, each with its own default when none is attached. The task class
 * beside it only sets its caption and hands out a new report form on request.
 */
using System;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class RadekObratoveSoupisky
    {
        public int ProduktOid { get; set; }
        public string PolozkaKod { get; set; }
        public string PolozkaNazev { get; set; }
        public string JednotkaKod { get; set; }
        public string MSKod { get; set; }
        public string MSNazev { get; set; }
        public string MSUcetKod { get; set; }
        public string TypKod { get; set; }
        public string TypNazev { get; set; }
        public string DodavatelNazev { get; set; }

        /// <summary>
        /// Amounts are decimal while quantities are double, so arithmetic that mixes them needs an
        /// explicit cast.
        /// </summary>
        public decimal PocatekCastka { get; set; }
        public double PocatekMnozstvi { get; set; }

        public decimal PrijemCastka { get; set; }
        public double PrijemMnozstvi { get; set; }

        public decimal VydejCastka { get; set; }
        public double VydejMnozstvi { get; set; }

        public decimal ZustatekCastka { get; set; }
        public double ZustatekMnozstvi { get; set; }

        public string Doklad { get; set; }
        public DateTime Datum { get; set; }
        public string SkladKod { get; set; }
        public string DPKod { get; set; }
        public DruhPrijemVydejEnum Strana { get; set; }
        public double Mnozstvi { get; set; }
        public decimal Cena { get; set; }
        public decimal Castka { get; set; }



        /// <summary>
        /// Only code in the same assembly can attach this result. Until it does, the read-only
        /// properties below return their defaults.
        /// </summary>
        internal VysledekObratkovostiZasob VypocetObratkovosti { get; set; }

        // Všechny metody používají výhradně data z VypocetObratkovosti

        public double PrumernaZasobaMnozstvi
        {
            // When no result is attached this yields 0.0 instead of throwing.
            get { return VypocetObratkovosti?.PrumernaZasobaMnozstvi ?? 0.0; }
        }

        public double ObratVydejMnozstvi
        {
            get { return VypocetObratkovosti?.ObratVydejMnozstvi ?? 0.0; }
        }

        public double? Obratkovost
        {
            // There is no fallback here. Null passes through, so a missing value stays distinct
            // from a computed zero.
            get { return VypocetObratkovosti?.Obratkovost; }
        }

        public double? DobaObratuDny
        {
            get { return VypocetObratkovosti?.DobaObratuDny; }
        }

        public string ObratkovostPoznamka
        {
            // When no result is attached, or its note is null, the fixed Czech text is shown
            // instead.
            get { return VypocetObratkovosti?.Poznamka ?? "Nulová skladová zásoba"; }
        }

        public string Analytika { get; set; } = "";

    }



    public class SestavaBezobratkoveZasoby : Uloha
    {

        public SestavaBezobratkoveZasoby()
        {
            this.Caption = "Bezobrátkové zásoby";
        }

        /// <summary>
        /// Builds a new form instance on every call rather than reusing one.
        /// </summary>
        protected override object GetFormInternal()
        {
         return new FormSestavaBezobratkoveZasoby();
        }

    }
}
