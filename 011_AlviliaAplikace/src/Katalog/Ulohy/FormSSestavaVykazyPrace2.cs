/*
 * Builds the data for a work-record report from a chosen date range and one of four layout
 * variants. Init creates the two date fields, both starting at today, and registers the filter
 * conditions. The customer condition rewrites its criteria so that a record matches on either the
 * document's subject or that subject's legal subject. DejVarianty offers the variant names, and
 * DejData switches on the selected one by exact string, so the two lists must change together.
 * DejObjektPopisu returns the criteria description and the two dates alongside the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Třída nastavení sestavy výkazů práce.
    /// </summary>
    public partial class FormSSestavaVykazyPrace2 : FormSestavaTyp2<PohybPrace>
    {
        /// <summary>
        /// Proměnná varianty výpočtu.
        /// </summary>
        public string vuciCene = "";

        public FormSSestavaVykazyPrace2() : base(null)
        {
        }

        #region Eventhandlers
        private void DatetimeEditControlOd_DataChanged(object sender, System.EventArgs e)
        {
            if (this.datetimeEditControlOd.Data is DateTime)
            {
                DateTime datumOd = (DateTime)this.datetimeEditControlOd.Data;
            }

        }
        #endregion
        /// <inheritdoc />
        public override List<string> DejVarianty()
        {
            // Each string must equal a case label in DejData character for character, including
            // diacritics; a renamed entry would reach no case and produce no data.
            return new List<string> {
                                        "Za zaměstnance, zakázku",
                                        "Za zakázku",
                                        "Za druh práce",
                                        "Za řádek dokladu"
                                    };
        }
        /// <inheritdoc />
        public override IList DejData()
        {
            IList vysledek = null;
            // Unboxing assumes both fields still hold a DateTime; a cleared field would throw
            // here. Because Init sets both to today, the default range is a single day.
            var datumOd = (DateTime)this.datetimeEditControlOd.Data;
            var datumDo = (DateTime)this.datetimeEditControlDo.Data;
            var variantaVykazy = this.ZvolenaVarianta;
            // A variant that matches no case, including none selected, skips the switch and leaves
            // vysledek null.
            switch (variantaVykazy)
            {
                case "Za zaměstnance, zakázku":

                    // Both bounds are compared by date only and are inclusive, so with 1 to 3
                    // March a record at 3 March 23:59 is counted. The key also includes the shift
                    // start date, so one employee on one job over two shift days gives two rows.
                    // Max just picks the employee number, name and job that every record in a
                    // group shares. DobaSec adds Doba in seconds, so two records of 1 h 30 min
                    // give 10800.
                    vysledek = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date).GroupBy(p => new
                    {
                        ZamestnanecOid = p.Zamestnanec.Oid,
                        ZakazkaOid = p.Zakazka.Oid,
                        Datum = p.Smena.ZakladniDobaOd.Date
                    })

                                .Select(g => new
                                {
                                    ZamestnanecCislo = g.Max(x => x.Zamestnanec.OsobniCislo),
                                    ZamestnanecJmeno = g.Max(x => x.Zamestnanec.ThisString),
                                    Zakazka = g.Max(x => x.Zakazka),
                                    Dny = g.Sum(x => x.Dny),
                                    Hodiny = g.Sum(x => x.Hodin),
                                    DobaSec = g.Sum(x => x.Doba.TotalSeconds),
                                    Mnozstvi = g.Sum(x => x.Mnozstvi),
                                    CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                                    CastkaVynos = g.Sum(x => x.CastkaVynos),
                                }).ToList();
                    break;

                case "Za zakázku":

                    // Groups only by job across the whole range. The job's code, name and customer
                    // are the same within a group, so Max only fetches them. Unlike the employee
                    // variant, this one has no DobaSec column.
                    vysledek = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date).GroupBy(p => new
                    {
                        ZakazkaOid = p.Zakazka.Oid,
                    })

                                .Select(g => new
                                {
                                    Zakazka = g.Max(x => x.Zakazka.ThisString),
                                    ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                                    ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                                    ZakazkaOdberatel = g.Max(x => x.Zakazka.NazevOdberatele),
                                    Dny = g.Sum(x => x.Dny),
                                    Hodiny = g.Sum(x => x.Hodin),
                                    Mnozstvi = g.Sum(x => x.Mnozstvi),

                                    CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                                    CastkaVynos = g.Sum(x => x.CastkaVynos),
                                }).ToList();
                    break;

                case "Za druh práce":

                    // One row per work type over the whole range, built like the job variant.
                    vysledek = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date).GroupBy(p => new
                    {
                        PraceOid = p.Prace.Oid,
                    })

                                .Select(g => new
                                {
                                    PraceKod = g.Max(x => x.Prace.Kod),
                                    PraceNazev = g.Max(x => x.Prace.Nazev),
                                    Dny = g.Sum(x => x.Dny),
                                    Hodiny = g.Sum(x => x.Hodin),
                                    Mnozstvi = g.Sum(x => x.Mnozstvi),

                                    CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                                    CastkaVynos = g.Sum(x => x.CastkaVynos),
                                }).ToList();
                    break;

                // Detail variant: no grouping, one output row per filtered record.
                case "Za řádek dokladu":

                    // Customer name and company ID come from the document. The address comes from
                    // the document's subject seat, down to the country code and name. Each row
                    // also carries both unit prices beside the cost and revenue amounts, plus
                    // centre, job and machine details.
                    vysledek = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date).Select(p => new
                    {
                        Doklad = p.Doklad.ThisString,
                        DokladCislo = p.Doklad.Cislo,
                        DatumDoklad = p.Doklad.Datum,
                        ZamestnanecCislo = p.Zamestnanec.OsobniCislo,
                        Zamestnanec = p.Zamestnanec.ThisString,
                        OdberatelNazev = p.Doklad.PravniSubjektJmeno,
                        OdberatelIco = p.Doklad.Ico,
                        OdberatelUlice = p.Doklad.SubjektSidlo.Ulice,
                        OdberatelPsc = p.Doklad.SubjektSidlo.PSC,
                        OdberatelObec = p.Doklad.SubjektSidlo.Obec,
                        OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
                        OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
                        PraceKod = p.Prace.Kod,
                        PraceNazev = p.Prace.Nazev,
                        Datum = p.Datum,
                        Text2 = p.Poznamka,
                        Mnozstvi = p.Mnozstvi,
                        Dny = p.Dny,
                        Hodin = p.Hodin,
                        CenaNaklad = p.CenaNaklad,
                        CastkaNaklad = p.CastkaNaklad,
                        CenaVynos = p.CenaVynos,
                        CastkaVynos = p.CastkaVynos,
                        StrediskoKod = p.Stredisko.Kod,
                        Zakazka = p.Zakazka.ThisString,
                        ZakazkaKod = p.Zakazka.Kod,
                        Zakazkanazev = p.Zakazka.Nazev,
                        zakazkaOdberatel = p.Zakazka.NazevOdberatele,
                        StrojKod = p.Stroj.Kod,
                        StrojNazev = p.Stroj.Nazev,

                    }).ToList();
                    break;
            }
            // Null when no variant matched, otherwise a materialised list of anonymous rows whose
            // shape depends on the variant.
            return vysledek;
        }
        /// <inheritdoc />
        public override object DejObjektPopisu()
        {
            // Reads the dates with the same unboxing as DejData, so the header shows the same
            // range that filtered the rows.
            return new { strTypSestavy = this.DejPopisCriteria(), datDatumOd = (DateTime)this.datetimeEditControlOd.Data, datDatumDo = (DateTime)this.datetimeEditControlDo.Data };
        }
    }
}
