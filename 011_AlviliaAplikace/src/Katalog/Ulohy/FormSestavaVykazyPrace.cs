/*
 * Builds a work-record report over PohybPrace rows for a from–to date range, with a set of
 * optional filter conditions and five layouts. Init creates the two date fields and registers the
 * conditions on the inherited Podminky collection. The customer condition gets a CustomCriteria
 * handler that widens its comparison to the document's legal subject as well. DejData reads both
 * dates, limits the query returned by DejQuery to that range, and then groups or flattens the rows
 * according to the variant chosen from DejVarianty. NastavSubjekt lets a caller preselect an
 * employee and month and then opens the preview directly.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaVykazyPrace : FormSestavaTyp2<PohybPrace>
    {
        /// <summary>
        /// Start of the reported range. DejData and DejObjektPopisu read it, and NastavSubjekt
        /// moves it to the first day of the requested month.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// End of the reported range, inclusive. NastavSubjekt leaves it unchanged, so it keeps
        /// whatever date it already holds.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlDo;

        /// <summary>
        /// Kept as a field so NastavSubjekt can switch this condition on and fill its value without
        /// looking it up again by name.
        /// </summary>
        private PodminkaSestavy<Zamestnanec> podminkazam;
        public string vuciCene = "";

        public FormSestavaVykazyPrace() : base(null)
        {
        }

        protected override void Init()
        {
            // The base initialisation runs first, and only then are the date fields and conditions
            // added to the form.
            base.Init();
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            // Both dates start at today's date, so an untouched form reports on the current day
            // only.
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            Add(datetimeEditControlDo);

            // The second argument is the property path on PohybPrace that the condition filters
            // on. It is built with nameof, so renaming the property keeps the path valid.
            podminkazam = Podminky.PridejPodminku<Zamestnanec>(
                        "Zamestnanec",
                        nameof(PohybPrace.Zamestnanec),
                        "Zaměstnanec",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>(
                        "Zodpovedna osoba",
                        nameof(PohybPrace.Subjekt),
                        "Zodpovědná osoba",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<PolozkaPrace>(
                        "PolozkaPrace",
                        "PolozkaPrace",
                        "Položka",
                        VariantaPodminkySestavyEnum.Where);
            // The returned condition is kept only to attach the custom criteria handler below.
            var podmin = Podminky.PridejPodminku<Subjekt>(
                        "Odberatel",
                        $"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Subjekt)}",
                        "Odběratel subjekt",
                        VariantaPodminkySestavyEnum.Where);
            // Without this handler the customer condition would compare only Doklad.Subjekt. With
            // it, records whose subject's PravniSubjekt is the chosen subject also match.
            podmin.CustomCriteria += SestavaOdberatelSubjekt_CustomCriteria;
            Podminky.PridejPodminku<string>(
                        "JmenoOdberatele",
                        $"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.PravniSubjektJmeno)}",
                        "Jméno odběratele",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<int>(
                        "ČísloDokladu",
                        $"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Cislo)}",
                        "Číslo výkazu práce",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<RadaDokladu>(
                        "RadaDokladu",
                        $"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Rada)}",
                        "Řada výkazu práce",
                        VariantaPodminkySestavyEnum.Where);
            // This filters on the series code text through Doklad.Rada.Rada, whereas the previous
            // condition filters on the series object itself.
            Podminky.PridejPodminku<string>(
                        "KodRadyDokladu",
                        $"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Rada)}.{nameof(RadaDokladu.Rada)}",
                        "Kód řady výkazu práce",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stredisko>(
                        "Stredisko",
                        nameof(PohybPrace.Stredisko),
                        "Středisko",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Zakazka>(
                        "Zakazka",
                        nameof(PohybPrace.Zakazka),
                        "Zakázka",
                        VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stroj>(
                        "Stroj",
                        nameof(PohybPrace.Stroj),
                        "Stroj",
                        VariantaPodminkySestavyEnum.Where);
        }
        /// <summary>
        /// A null, zero or negative oid makes the comparison false, so nothing happens. Otherwise
        /// the first Zamestnanec whose Osoba has that Oid is placed in the employee condition. If
        /// no employee matches, the condition is set to null. The data is then selected and the
        /// preview is shown.
        /// </summary>
        public void NastavSubjekt(int? oid, DateTime mesic)
        {
            if (oid > 0)
            {
                podminkazam.Vybrana = true;
                // The indexer sets the first value slot of the condition. FirstOrDefault yields
                // null when no employee is linked to the person.
                podminkazam[0] = DataSpace.Session.Query<Zamestnanec>().Where(x => x.Osoba.Oid == oid).FirstOrDefault();
                // Any day of the given month becomes its first day, for example the 17th becomes
                // the 1st. Only the start date moves.
                datetimeEditControlOd.Data = new DateTime(mesic.Year, mesic.Month, 1);
                VybratData(true);
                UkazNahled();
            }
        }

        /// <summary>
        /// Rewrites the criterion only when the customer condition is selected, has a non-null
        /// value and arrives as a BinaryOperator. In every other case e.Criteria is left as the
        /// framework built it.
        /// </summary>
        private void SestavaOdberatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("Odberatel"))
            {
                var pomOdb = Podminky.DejHotnotuPodminy<Subjekt>("Odberatel");
                if (pomOdb != null)
                {
                    if (e.Criteria is BinaryOperator criteria)
                    {
                        // For NotEqual the two comparisons are joined with AND, because a record
                        // is excluded if either its subject or that subject's legal subject is the
                        // chosen one. Every other operator joins them with OR, so matching either
                        // path is enough.
                        if (criteria.OperatorType == BinaryOperatorType.NotEqual)
                        {
                            e.Criteria = new BinaryOperator($"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Subjekt)}", pomOdb, criteria.OperatorType)
                                & new BinaryOperator($"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Subjekt)}.{nameof(Subjekt.PravniSubjekt)}", pomOdb, criteria.OperatorType);
                        }
                        else e.Criteria = new BinaryOperator($"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Subjekt)}", pomOdb, criteria.OperatorType)
                                    | new BinaryOperator($"{nameof(PohybPrace.Doklad)}.{nameof(Doklad.Subjekt)}.{nameof(Subjekt.PravniSubjekt)}", pomOdb, criteria.OperatorType);

                    }
                }
            }
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (datetimeEditControlOd.Data is DateTime d)
            {

            }
        }

        /// <summary>
        /// These strings must match the case labels in DejData exactly. A variant name missing from
        /// the switch makes DejData return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za zodpovědnou osobu", "Za zaměstnance", "Za zakázku", "Za druh práce","Za řádek dokladu" };
        }
        public override IList DejData()
        {
            IList result = null;
            // Both date fields must hold a DateTime here, because the unboxing cast throws on
            // null.
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

            // Only the five names from DejVarianty produce data. Any other value leaves result
            // null.
            switch (ZvolenaVarianta)
            {
                case "Za zodpovědnou osobu":
                    // Comparing only the date parts makes both ends inclusive: a record at 23:30
                    // on the end day is still counted. Rows are grouped by subject Oid. Max picks
                    // the number and name, which are the same within a group. Days, hours,
                    // quantity and both amounts are summed per subject.
                    result = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date)
                        .GroupBy(p => new
                        {
                            SubjektOid = p.Subjekt.Oid
                        })
                        .Select(g => new
                        {
                            SubjektCislo = g.Max(x => x.Subjekt.Oid),
                            SubjektJmeno = g.Max(x => x.Subjekt.ThisString),
                            Dny = g.Sum(x => x.Dny),
                            Hodiny = g.Sum(x => x.Hodin),
                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                            CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                            CastkaVynos= g.Sum(x => x.CastkaVynos)
                        })
                        .ToList();

                    break;

                case "Za zaměstnance":
                    // Groups by employee Oid and shows the personal number and name, with the same
                    // five totals as the other grouped variants.
                    result = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date)
                        .GroupBy(p => new
                        {
                            ZamestnanecOid = p.Zamestnanec.Oid
                        })
                        .Select(g => new
                        {
                            ZamestnanecCislo = g.Max(x => x.Zamestnanec.OsobniCislo),
                            ZamestnanecJmeno = g.Max(x => x.Zamestnanec.ThisString),
                            Dny = g.Sum(x => x.Dny),
                            Hodiny = g.Sum(x => x.Hodin),
                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                            CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                            CastkaVynos = g.Sum(x => x.CastkaVynos)
                        })
                        .ToList();
                    break;

                case "Za zakázku":
                    // Groups by order Oid and takes code, name and customer name through Max, so
                    // each order gives one row of totals.
                    result = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date)
                    .GroupBy(p => new
                    {
                        ZakazkaOid = p.Zakazka.Oid
                    })
                    .Select(g => new
                    {
                        Zakazka = g.Max(x => x.Zakazka.ThisString),
                        ZakazkaKod= g.Max(x => x.Zakazka.Kod),
                        ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                        ZakazkaOdberatel = g.Max(x => x.Zakazka.NazevOdberatele),
                        Dny = g.Sum(x => x.Dny),
                        Hodiny = g.Sum(x => x.Hodin),
                        Mnozstvi = g.Sum(x => x.Mnozstvi),
                        CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                        CastkaVynos = g.Sum(x => x.CastkaVynos)
                    })
                    .ToList();
                    break;

                case "Za druh práce":
                    // Groups by the work type referenced by Prace and totals the same figures for
                    // each type.
                    result = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date)
                    .GroupBy(p => new
                    {
                        PraceOid = p.Prace.Oid
                    })
                    .Select(g => new
                    {
                        PraceKod = g.Max(x => x.Prace.Kod),
                        PraceNazev = g.Max(x => x.Prace.Nazev),
                        Dny = g.Sum(x => x.Dny),
                        Hodiny = g.Sum(x => x.Hodin),
                        Mnozstvi = g.Sum(x => x.Mnozstvi),
                        CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                        CastkaVynos = g.Sum(x => x.CastkaVynos)
                    })
                    .ToList();
                    break;

                case "Za řádek dokladu":
                    // This variant does no grouping, so each record in the range gives one flat
                    // row. The row carries the document, employee, the customer address from the
                    // document's SubjektSidlo, prices and amounts. Poznamka is exposed under the
                    // name Text2.
                    result = DejQuery().Where(p => p.Datum.Date >= datumOd.Date && p.Datum.Date <= datumDo.Date)
                    .Select(p => new
                    {
                        Doklad = p.Doklad.ThisString,
                        DokladCislo = p.Doklad.Cislo,
                        DatumDoklad = p.Doklad.Datum,
                        ZamestnanecCislo= p.Zamestnanec.OsobniCislo,
                        Zamestnanec = p.Zamestnanec.ThisString,
                        OdberatelNazev = p.Doklad.PravniSubjektJmeno,
                        OdberatelIco=p.Doklad.Ico,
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
                        StrojNazev = p.Stroj.Nazev
                    }).ToList();
                    break;
            }
 
            return result;
        }
        /// <summary>
        /// Supplies the report header with the description of the chosen conditions and the date
        /// range. It needs the same DateTime values that DejData needs.
        /// </summary>
        public override object DejObjektPopisu()
            => new
            {
                PopisCriteria = DejPopisCriteria(),
                Od = (DateTime)datetimeEditControlOd.Data,
                Do = (DateTime)datetimeEditControlDo.Data
            };
    }
}
