/*
 * Builds a monthly report of work records (PohybPrace) and shift totals in one of five named
 * variants. Init creates the date fields and registers the filter conditions. DejData reads only
 * the month field, derives the month's first and last day and the previous month, then groups the
 * filtered rows according to the chosen variant. The first two variants also join shift totals,
 * and the employee variant adds hour carry-overs as well. NastavSubjekt and ZaStrediska preset a
 * condition and the month and then run VybratData and UkazNahled, so they need Init to have run
 * first, because they use the fields Init assigns.
 */
#region using
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
#endregion
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Formulář sestavy výkazů práce a směn za zvolený měsíc
    /// </summary>
    public class FormSestavaVykazySmen : FormSestavaTyp2<PohybPrace>
    {

        /// <summary>
        /// Passes null to the base constructor; the date fields and the condition handles are only
        /// created later in Init, so they are null until then.
        /// </summary>
        public FormSestavaVykazySmen()
            : base(null)
        {
        }

        /// <summary>
        /// Start and end date fields. DejData never reads them, because the period comes from the
        /// month field alone; only DejObjektPopisu returns their values.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;

        /// <summary>
        /// Inicializace
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Both range fields start at today's date at midnight.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            {
                Caption = "Ode dne",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(this.datetimeEditControlOd);
            // Only the start field gets a change handler; the end field has none.
            this.datetimeEditControlOd.DataChanged += new EventHandler(this.DatetimeEditControlOd_DataChanged);

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "Po den",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(this.datetimeEditControlDo);

            // The month field defaults to today. DejData uses only its year and month, so the day
            // part it holds never matters.
            datetimeEditControlMesic = new AXDateTimeDataField(this, "datetimeEditControlMesic")
            {
                Caption = "Měsíc",
                Data = DateTime.Today,
                Enabled = true
            };
            this.datetimeEditControlMesic.Mask = "MMMM yyyy";
            this.Add(this.datetimeEditControlMesic);



            // Each condition gets a key, a property path on the work record and a caption. The
            // employee and centre conditions are kept in fields so that NastavSubjekt and
            // ZaStrediska can preselect them.
            podminkazam = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec");
            Podminky.PridejPodminku<PolozkaPrace>("PolozkaPrace", "PolozkaPrace", "Položka");
            // The customer condition's generated criteria are replaced in
            // SestavaOdberatelSubjekt_CustomCriteria so that a subject can also match through its
            // legal subject.
            var podminSubjekt = Podminky.PridejPodminku<Subjekt>("Odberatel", "Doklad.Subjekt", "Odběratel subjekt");
            podminSubjekt.CustomCriteria += SestavaOdberatelSubjekt_CustomCriteria;
            // This path and the document number and series paths below go through Doklad, so they
            // filter by the record's header document rather than by the record itself.
            Podminky.PridejPodminku<string>("JmenoOdberatele", "Doklad.PravniSubjektJmeno", "Jméno odběratele");

            Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo výkazu práce");
            Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada výkazu práce");
            Podminky.PridejPodminku<string>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady výkazu práce");

            // Filters by the employee's centre, not by the record's own Stredisko, which only the
            // line variant outputs.
            podminkastredisko = Podminky.PridejPodminku<Stredisko>("Stredisko", "Zamestnanec.Stredisko", "Středisko");
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj");

        }

        private AXDateTimeDataField datetimeEditControlMesic;

        /// <summary>
        /// Handles returned by PridejPodminku in Init; indexer slot 0 holds the selected value.
        /// </summary>
        PodminkaSestavy<Zamestnanec> podminkazam;
        PodminkaSestavy<Stredisko> podminkastredisko;

        /// <summary>
        /// oid is matched against the employee's Osoba Oid, not the employee Oid. A null or
        /// non-positive oid fails the lifted comparison, and then nothing at all happens: no month
        /// is set and no report runs. The variant is not changed, so whatever variant is currently
        /// chosen is used.
        /// </summary>
        public void NastavSubjekt(int? oid, DateTime mesic)
        {
            if (oid > 0)
            {
                podminkazam.Vybrana = true;


                podminkazam[0] = base.DataSpace.Session.Query<Zamestnanec>().Where(x => x.Osoba.Oid == oid).FirstOrDefault();
                // The month is normalised to its first day, so a date on the 17th becomes the 1st
                // of the same month.
                this.datetimeEditControlMesic.Data = new System.DateTime(mesic.Year, mesic.Month, 1);

                // Data is selected before the preview is shown, so the preview reflects the
                // condition and month just set.
                this.VybratData(true);
                this.UkazNahled();
            }

        }
        /// <summary>
        /// Always switches to the centre variant first. The month is set and the report runs even
        /// when strediskoOid is null or not positive; in that case the centre condition keeps
        /// whatever state it had.
        /// </summary>
        public void ZaStrediska(int? strediskoOid, DateTime mesic)
        {
            this.ZvolenaVarianta = "Za středisko, zakázku";
            if (strediskoOid > 0)
            {
                podminkastredisko.Vybrana = true;
                podminkastredisko[0] = base.DataSpace.Session.Query<Stredisko>().Where(x => x.Oid == strediskoOid).FirstOrDefault();
            }
            this.datetimeEditControlMesic.Data = new System.DateTime(mesic.Year, mesic.Month, 1);
            this.VybratData(true);
            this.UkazNahled();

        }
        private void SestavaOdberatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Acts only when the customer condition is selected, has a value and the incoming
            // criteria is a single BinaryOperator; in any other case e.Criteria is left as
            // generated.
            if (Podminky.JePodminkaVybrana("Odberatel"))
            {
                var hodnota = Podminky.DejHotnotuPodminy<Subjekt>("Odberatel");
                if (hodnota is not null)
                {
                    if (e.Criteria is BinaryOperator bin)
                    {
                        if (bin.OperatorType == BinaryOperatorType.NotEqual)
                        {
                            // An inequality test must hold on both the document's subject and its
                            // legal subject. Other operators, equality too, need only one of the two.
                            e.Criteria = new BinaryOperator("Doklad.Subjekt", hodnota, bin.OperatorType)
                                & new BinaryOperator("Doklad.Subjekt.PravniSubjekt", hodnota, bin.OperatorType);
                        }
                        else
                        {
                            // For equality with subject S this yields Doklad.Subjekt = S or
                            // Doklad.Subjekt.PravniSubjekt = S, so a document matches whether its
                            // subject is S itself or a subject whose legal subject is S.
                            e.Criteria = new BinaryOperator("Doklad.Subjekt", hodnota, bin.OperatorType)
                                | new BinaryOperator("Doklad.Subjekt.PravniSubjekt", hodnota, bin.OperatorType);
                        }
                    }
                }
            }
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (this.datetimeEditControlOd.Data is DateTime dateTime)
            {
                var den = (DateTime)this.datetimeEditControlOd.Data;

            }
        }

        public string vuciCene = "";

        /// <summary>
        /// Vrací seznam variant
        /// </summary>
        /// <returns></returns>
        public override List<string> DejVarianty()
        {

            // These strings are the exact case labels in DejData's switch and the value
            // ZaStrediska assigns, so renaming one here without the others leaves that variant
            // returning null.
            return new List<string>()
            {
                "Za zaměstnance, zakázku",
                "Za středisko, zakázku",
                "Za zakázku",
                "Za druh práce",
                "Za řádek dokladu"
            };
        }

        /// <summary>
        /// Vrací data dle zadání a podmínek
        /// </summary>
        /// <returns></returns>

        public override IList DejData()
        {
            // Stays null when the chosen variant matches no case.
            IList data = null;
            // The cast requires the month field to hold a DateTime.
            var zvolenýMesic = (DateTime)this.datetimeEditControlMesic.Data;
            var datumOd = new DateTime(zvolenýMesic.Year, zvolenýMesic.Month, 1);
            // A chosen January gives datumOd as the 1st of January and datumDo as the 31st (the
            // 1st of February minus one day). mesic becomes 12 and rok the prior year, because
            // AddMonths(-1) crosses the year boundary; pmesic and prok are the chosen month
            // itself.
            var ukaz = new
            {
                datumOd = datumOd,
                datumDo = datumOd.AddMonths(1).AddDays(-1),
                mesic = zvolenýMesic.AddMonths(-1).Month,
                rok = zvolenýMesic.AddMonths(-1).Year,
                pmesic = zvolenýMesic.Month,
                prok = zvolenýMesic.Year,
            };
            var varianta = ZvolenaVarianta;


            switch (varianta)
            {
                case "Za zaměstnance, zakázku":

                    // Rows with a shift and an employee in the month are loaded with ToList, then
                    // grouped in memory by employee Oid, work type and job. A null job is a valid
                    // key, so job-less work forms its own group per work type.
                    var deputy = (from p in DejQuery().Where(p => p.Smena != null
                        && p.Zamestnanec != null
                        && p.Datum.Date >= ukaz.datumOd.Date && p.Datum.Date <= ukaz.datumDo.Date).ToList()
                                  group p by new { p.Zamestnanec.Oid, p.Prace, p.Zakazka } into g
                                  select new
                                  {
                                      // TimeSpan durations are summed through Ticks because LINQ
                                      // Sum has no TimeSpan overload. Without a job, a group is
                                      // described by the work type name and falls under Absence
                                      // when the work type is an absence, otherwise under Režie;
                                      // with a job it falls under Zakázky. Prace?.Nazev tolerates
                                      // a null work type here, since this variant does not filter
                                      // Prace out.
                                      ZamestnanecOid = g.Key.Oid,
                                      Prace = g.Key.Prace,
                                      ZamestnanecCislo = g.Max(x => x.Zamestnanec.OsobniCislo),
                                      ZamestnanecJmeno = g.Max(x => x.Zamestnanec.ThisString),
                                      g.Key.Zakazka,
                                      Dny = g.Sum(x => x.Dny),
                                      Hodin = g.Sum(x => x.Hodin),
                                      Doba = new TimeSpan(g.Sum(x => x.Doba.Ticks)),
                                      Mnozstvi = g.Sum(x => x.Mnozstvi),
                                      Naklady = g.Sum(x => x.CastkaNaklad),
                                      Vynosy = g.Sum(x => x.CastkaVynos),

                                      popis = g.Key.Zakazka == null ? g.Key.Prace?.Nazev : g.Key.Zakazka.ThisString,
                                      skupina = g.Key.Zakazka == null ? g.Key.Prace?.Absence == true ? "Absence" : "Režie" : "Zakázky"
                                  }).ToList();

                    // Distinct employee Oids, so the carry-over query fetches only employees
                    // present in the report.
                    var zmoids = deputy.Select(x => x.ZamestnanecOid).Distinct();


                    // Fetches ZamestnanecMesic records for both the previous and the chosen month;
                    // year and month are compared together so that December of the prior year is
                    // matched correctly.
                    var prevod = DatovyProstor.Query<ZamestnanecMesic>().Where(p => zmoids.Contains(p.Zamestnanec.Oid) && (p.Mesic == ukaz.mesic && p.Rok == ukaz.rok || p.Mesic == ukaz.pmesic && p.Rok == ukaz.prok))
                        .Select(p => new
                        {
                            Oid = p.Zamestnanec.Oid,
                            Mesic = p.Mesic,
                            Rok = p.Rok,
                            PrevodHodin = p.PrevodHodin
                        }).ToArray();

                    // Shift totals per employee whose basic time starts within the month. After
                    // projection the same date test runs again in memory before grouping. Paid
                    // absence is reported absence minus unpaid absence: 10 h reported with 2 h
                    // unpaid gives vykazanaAbsence 8 h and neplacenaAbsence 2 h.
                    var deputy2 = this.DatovyProstor.Query<PracovniSmena>()
                                            .Where(p => p.ZakladniDobaOd.Date >= ukaz.datumOd.Date && p.ZakladniDobaOd.Date <= ukaz.datumDo.Date)
                                            .Select(p => new
                                            {
                                                ZamestnanecOid = p.Zamestnanec.Oid,
                                                p.ZakladniDobaOd,
                                                p.ZakladniDobaDo,
                                                p.NeplacenaAbsence,
                                                p.DenniVykazanaAbsence,
                                                p.DenniVykazanaPrace,
                                                p.DenniFond
                                            }).ToList()
                                            .Where(p => p.ZakladniDobaOd.Date >= ukaz.datumOd.Date && p.ZakladniDobaOd.Date <= ukaz.datumDo.Date).GroupBy(p => new { p.ZamestnanecOid })
                                            .Select(g => new
                                            {
                                                ZamestnanecOid = g.Key.ZamestnanecOid,
                                                vykazanaAbsence = new TimeSpan(g.Sum(x => x.DenniVykazanaAbsence.Ticks - x.NeplacenaAbsence.Ticks)),
                                                neplacenaAbsence = new TimeSpan(g.Sum(x => x.NeplacenaAbsence.Ticks)),
                                                vykazanaPrace = new TimeSpan(g.Sum(x => x.DenniVykazanaPrace.Ticks)),
                                                fond = g.Sum(x => x.DenniFond),
                                            }).ToList();

                    // An inner join, so an employee group with no shift in the month is dropped.
                    // An employee's shift totals repeat on every one of that employee's work
                    // groups.
                    data = (from x in deputy
                            join y in deputy2
                            on x.ZamestnanecOid equals y.ZamestnanecOid
                            select new
                            {
                                // Carry-overs are looked up by employee and month number only. The
                                // two fetched months are consecutive and so always differ in month
                                // number. zbytekMinulyMesic takes the previous month's value and
                                // zbytekPredMesici the chosen month's; a missing record gives
                                // TimeSpan.Zero.
                                ZamestnanecCislo = x.ZamestnanecCislo,
                                ZamestnanecJmeno = x.ZamestnanecJmeno,
                                Zakazka = x.Zakazka,
                                Doba = x.Doba,
                                popis = x.popis,
                                skupina = x.skupina,

                                vykazanaAbsence = y.vykazanaAbsence,
                                neplacenaAbsence = y.neplacenaAbsence,
                                vykazanaPrace = y.vykazanaPrace,
                                fond = y.fond,
                                zbytekMinulyMesic = prevod.FirstOrDefault(z => z.Oid == x.ZamestnanecOid && z.Mesic == ukaz.mesic)?.PrevodHodin ?? TimeSpan.Zero,
                                zbytekPredMesici = prevod.FirstOrDefault(z => z.Oid == x.ZamestnanecOid && z.Mesic == ukaz.pmesic)?.PrevodHodin ?? TimeSpan.Zero

                            }).ToList();

                    break;
                case "Za středisko, zakázku":

                    // Unlike the employee variant, this one also requires a work type and an
                    // employee centre, then groups in memory by centre Oid, work type and job.
                    var zakazky =
                        (from p in DejQuery().Where(p => p.Smena != null
                        && p.Prace != null
                        && p.Zamestnanec != null
                        && p.Zamestnanec.Stredisko != null
                        && p.Datum.Date >= ukaz.datumOd.Date && p.Datum.Date <= ukaz.datumDo.Date).ToList()
                         group p by new { p.Zamestnanec.Stredisko.Oid, p.Prace, p.Zakazka } into g
                         select new
                         {
                             StrediskoOid = g.Key.Oid,
                             Prace = g.Key.Prace,
                             StrediskoNazev = g.Max(x => x.Zamestnanec.Stredisko.Nazev),
                             StrediskoKod = g.Max(x => x.Zamestnanec.Stredisko.Kod),
                             g.Key.Zakazka,
                             Dny = g.Sum(x => x.Dny),
                             Hodin = g.Sum(x => x.Hodin),
                             Doba = new TimeSpan(g.Sum(x => x.Doba.Ticks)),
                             Mnozstvi = g.Sum(x => x.Mnozstvi),
                             Naklady = g.Sum(x => x.CastkaNaklad),
                             Vynosy = g.Sum(x => x.CastkaVynos),
                             popis = g.Key.Zakazka == null ? g.Key.Prace.Nazev : g.Key.Zakazka.ThisString,
                             skupina = g.Key.Zakazka == null ? g.Key.Prace.Absence == true ? "Absence" : "Režie" : "Zakázky"
                         }).ToList();

                    // All shifts of the month are loaded, then filtered again in memory and
                    // restricted to employees with a centre before grouping by centre. Absence is
                    // summed as minutes through TotalMinutes, not ticks, and unpaid absence is not
                    // subtracted here.
                    var fond = (from p in this.DatovyProstor.Query<PracovniSmena>()
                                            .Where(p => p.ZakladniDobaOd.Date >= ukaz.datumOd.Date && p.ZakladniDobaOd.Date <= ukaz.datumDo.Date).ToList()
                                            .Where(p => p.ZakladniDobaOd.Date >= ukaz.datumOd.Date && p.ZakladniDobaOd.Date <= ukaz.datumDo.Date && p.Zamestnanec.Stredisko != null)
                             group p by new { p.Zamestnanec.Stredisko.Oid } into g
                             select new
                             {
                                 StrediskoOid = g.Key.Oid,
                                 vykazanaAbsence = TimeSpan.FromMinutes(g.Sum(x => x.DenniVykazanaAbsence.TotalMinutes)),
                                 vykazanaPrace = new TimeSpan(g.Sum(x => x.DenniVykazanaPrace.Ticks)),
                                 fond = g.Sum(x => x.DenniFond),
                             }).ToList();

                    // An inner join on centre Oid: work groups of a centre with no shifts are
                    // dropped, and each centre's shift totals repeat on each of its rows.
                    data = (from x in zakazky
                            join y in fond on x.StrediskoOid equals y.StrediskoOid
                            select new
                            {
                                StrediskoKod = x.StrediskoKod,
                                StrediskoNazev = x.StrediskoNazev,
                                Zakazka = x.Zakazka,
                                Doba = x.Doba,
                                popis = x.popis,
                                skupina = x.skupina,
                                vykazanaAbsence = y.vykazanaAbsence,
                                vykazanaPrace = y.vykazanaPrace,
                                fond = y.fond
                            }).ToList();

                    break;

                case "Za zakázku":

                    // Only this variant, the work-type variant and the line variant group or
                    // project on the query directly, without loading the rows first. Rows are limited to the chosen
                    // month only.
                    data = DejQuery().Where(p => p.Datum.Date >= ukaz.datumOd.Date && p.Datum.Date <= ukaz.datumDo.Date).GroupBy(p => new { ZakazkaOid = p.Zakazka.Oid }).Select(g => new
                    {
                        Zakazka = g.Max(x => x.Zakazka.ThisString),
                        ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                        ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                        ZakazkaOdberatel = g.Max(x => x.Zakazka.NazevOdberatele),
                        Dny = g.Sum(x => x.Dny),
                        Hodiny = g.Sum(x => x.Hodin),
                        Mnozstvi = g.Sum(x => x.Mnozstvi),
                        CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                        CastkaVynos = g.Sum(x => x.CastkaVynos)
                    }).ToList();

                    break;

                case "Za druh práce":

                    // Groups by work type Oid. Every row in a group shares that work type, so Max
                    // simply yields its code and name.
                    data = DejQuery().Where(p => p.Datum.Date >= ukaz.datumOd.Date && p.Datum.Date <= ukaz.datumDo.Date).GroupBy(p => new { PraceOid = p.Prace.Oid }).Select(g => new
                    {
                        PraceKod = g.Max(x => x.Prace.Kod),
                        PraceNazev = g.Max(x => x.Prace.Nazev),
                        Dny = g.Sum(x => x.Dny),
                        Hodiny = g.Sum(x => x.Hodin),
                        Mnozstvi = g.Sum(x => x.Mnozstvi),
                        CastkaNaklad = g.Sum(x => x.CastkaNaklad),
                        CastkaVynos = g.Sum(x => x.CastkaVynos)
                    }).ToList();

                    break;

                case "Za řádek dokladu":

                    // No grouping: one output row per work record, flattened through the document,
                    // its registered address and country, the work type, centre, job and machine.
                    data = DejQuery().Where(p => p.Datum.Date >= ukaz.datumOd.Date && p.Datum.Date <= ukaz.datumDo.Date).Select(p => new
                    {
                        Doklad = p.Doklad.ThisString,
                        DokladCislo = p.Doklad.Cislo,
                        DatumDoklad = p.Doklad.Datum,
                        ZamestnanecCislo = p.Zamestnanec.OsobniCislo,
                        Zamestnanec= p.Zamestnanec.ThisString,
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
                        Zakazkanazev= p.Zakazka.Nazev,
                        zakazkaOdberatel= p.Zakazka.NazevOdberatele,
                        StrojKod = p.Stroj.Kod,
                        StrojNazev = p.Stroj.Nazev

                    }).ToList();

                    break;
                // An unknown variant returns null data.
                default:
                    break;
            }

            return data;
        }

        /// <summary>
        /// Supplies the condition description and all three field values for the report heading.
        /// The casts require each field to hold a DateTime, and DatumOd and DatumDo are reported
        /// even though DejData filters by the month alone.
        /// </summary>
        public override Object DejObjektPopisu()
        {
            return new
            {
                Critteria = DejPopisCriteria(),
                Mesic = (DateTime)this.datetimeEditControlMesic.Data,
                DatumOd = (DateTime)this.datetimeEditControlOd.Data,
                DatumDo = (DateTime)this.datetimeEditControlDo.Data,
            };
        }

    }
}
