/*
 * Builds a pay-sheet report for a chosen year and month range, in two variants: one per employee,
 * or summed for the whole firm. Init adds a year spinner, two month spinners and an employee
 * condition, and the spinner handlers keep the start month no later than the end month. For the
 * per-employee variant, DejData calls VytvorStranu1 for personal data and VytvorStranu2 for
 * pay-sheet rows pivoted into twelve month columns, then pairs the two by personal number. The
 * firm variant groups every pay-sheet record of the period by row alone. DejData keeps its results
 * in private properties that DejObjektPopisu passes to the report, so DejData must run before
 * DejObjektPopisu for those lists to be current.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class FormMzdoveListy : FormSestavaTyp2<Zamestnanec>
    {
        public FormMzdoveListy() : base(null)
        {
        }

        /// <summary>
        /// Year spinner, created in Init and read as an int by VytvorStranu2, DejData and
        /// DejObjektPopisu; it is null until Init has run.
        /// </summary>
        AXSpinControl ControlRok;
        /// <summary>
        /// Start month, kept at or below ControlMesicDo by the two DataChanged handlers.
        /// </summary>
        AXSpinControl ControlMesicOd;
        AXSpinControl ControlMesicDo;
        /// <summary>
        /// Instance field initializers run when the form is constructed, before Init, so both
        /// spinners start at the period of the current payroll closing as it stood at that moment.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        /// <summary>
        /// Oids that narrow both report pages when the list is non-empty; an empty list means every
        /// employee DejQuery returns.
        /// </summary>
        public List<int> ZamestnanciOids = new List<int>();
        /// <summary>
        /// Pairs one employee's personal data (first page) with that employee's pay-sheet rows
        /// (second page); DejData adds one only when the second page is non-empty.
        /// </summary>
        public class UplnyZamestnanec
        {
            public MujZamestnanec ZamestnanecStrana1
            {
                get; set;
            }
            public List<ZamestnanecMzdovehoListu> ZamestnanecStrana2
            {
                get; set;
            }
            public UplnyZamestnanec()
            {
                // Both parts start non-null, so a bare instance can be bound without null checks;
                // DejData replaces both with its own objects.
                ZamestnanecStrana1 = new MujZamestnanec();
                ZamestnanecStrana2 = new List<ZamestnanecMzdovehoListu>();
                
            }
        }
        /// <summary>
        /// Flat record of one employee's personal and employment data for the first page;
        /// VytvorStranu1 sets only part of these properties, and the rest keep their defaults
        /// (null, zero or empty lists).
        /// </summary>
        public class MujZamestnanec
        {
            public Int32 ZamcOid
            {
                get; set;
            }
            public Int32 ZamestnanecCislo
            {
                get; set;
            }
            public string Jmeno
            {
                get;
                set;
            }
            public string Prijmeni
            {
                get;
                set;
            }
            public DateTime Nastup
            {
                get;
                set;
            }
            public DateTime? Vystup
            {
                get;
                set;
            }
            public string DruhPPV
            {
                get;
                set;
            }
            public decimal PracUvazekHodinDen
            {
                get;
                set;
            }
            public decimal PracUvazekHodinTyden
            {
                get;
                set;
            }
            public string Ulice
            {
                get;
                set;
            }
            public string Obec
            {
                get;
                set;
            }
            public string Duchod
            {
                get;
                set;
            }
            public DateTime? DuchodOdeDne
            {
                get;
                set;
            }
            public decimal DuchodCastka
            {
                get;
                set;
            }
            public string UcastNaNemPoj
            {
                get;
                set;
            }
            public string PlatcemZPStat
            {
                get;
                set;
            }
            public string ZdravPoj
            {
                get;
                set;
            }
            public string CizozemPoj
            {
                get;
                set;
            }
            public string NazevNositele
            {
                get;
                set;
            }
            public string RodneCislo
            {
                get;
                set;
            }
            public string RodnePrijmeni
            {
                get;
                set;
            }
            public string MistoNarozeni
            {
                get;
                set;
            }
            public string OkresNarozeni
            {
                get;
                set;
            }
            public string DrivejsiPrijmeni
            {
                get;
                set;
            }
            public string CisloOP
            {
                get;
                set;
            }
            public string StatniPrislusnost
            {
                get;
                set;
            }
            public string RodinnyStav
            {
                get;
                set;
            }
            public string ZdravPostizeni
            {
                get;
                set;
            }
            public string Profese
            {
                get;
                set;
            }
            public string KZAM
            {
                get;
                set;
            }
            public string Funkce
            {
                get;
                set;
            }
            public string Stredisko
            {
                get;
                set;
            }
            public string Cinnost
            {
                get;
                set;
            }
            public decimal DovolenaNarokDny
            {
                get;
                set;
            }
            public decimal DovolenaNarokHodin
            {
                get;
                set;
            }
            public decimal DovolenaPrevodDny
            {
                get;
                set;
            }
            public decimal DovolenaPrevodHodin
            {
                get;
                set;
            }
            public decimal DovolenaCerpanaDny
            {
                get;
                set;
            }
            public decimal DovolenaCerpanaHodin
            {
                get;
                set;
            }
            public decimal DovolenaProplacenaDny
            {
                get;
                set;
            }
            public decimal DovolenaProplacenaHodin
            {
                get;
                set;
            }
            public decimal DovolenaZbyvaDny
            {
                get;
                set;
            }
            public decimal DovolenaZbyvaHodin
            {
                get;
                set;
            }
            public string DuchodVymer
            {
                get;
                set;
            }
            public string Stat
            {
                get;
                set;
            }
            public string ZdravPojistovna
            {
                get;
                set;
            }
            public string ZdravPojistovnaKod
            {
                get;
                set;
            }
            public string ProhlaseniKDani
            {
                get;
                set;
            }
            public string PozadujeRocniVyuctovani
            {
                get;
                set;
            }
            public decimal DenniUvazek
            {
                get;
                set;
            }
            public decimal TydenniUvazek
            {
                get;
                set;
            }
            /// <summary>
            /// The four lists are created empty in the constructor, so a report reading them gets
            /// no rows rather than null.
            /// </summary>
            public List<Sleva> Slevy
            {
                get;
                set;
            }
            public List<Prumer> Prumery
            {
                get;
                set;
            }
            public List<NemocenskaDavka> NemocenskeDavky
            {
                get;
                set;
            }
            public List<Srazka> Srazky
            {
                get;
                set;
            }


            /// <summary>
            /// The Zobraz flags default to false, and VytvorStranu1 does not set them.
            /// </summary>
            public bool ZobrazSlevy
            {
                get;
                set;
            }
            public bool ZobrazPrumery
            {
                get;
                set;
            }
            public bool ZobrazNemocenske
            {
                get;
                set;
            }
            public bool ZobrazSrazky
            {
                get;
                set;
            }

            public MujZamestnanec()
            {
                
                Slevy = new List<Sleva>();
                Prumery = new List<Prumer>();
                NemocenskeDavky = new List<NemocenskaDavka>();
                Srazky = new List<Srazka>();

            }
        }
        
        /// <summary>
        /// Row type for one item of MujZamestnanec.Slevy, with its month range and amount.
        /// </summary>
        public class Sleva
        {
            public Int32 CisloZamestnance
            {
                get;set;
            }
            public string UplatnovanaSleva
            {
                get;set;
            }
            public string Jmeno
            {
                get;set;
            }
            public string Prijmeni
            {
                get;set;
            }
            public string RodneCislo
            {
                get;set;
            }

            public Int32 MesicOd
            {
                get;set;
            }
            public Int32 MesicDo
            {
                get;set;
            }
            public decimal Castka
            {
                get;set;
            }
            public string Poznamka
            {
                get;set;
            }
        }

        /// <summary>
        /// Row type for one item of MujZamestnanec.Prumery, holding the days, hours, wage and the
        /// resulting averages for one quarter.
        /// </summary>
        public class Prumer
        {
            public Int32 CisloZamestnance
            {
                get;set;
            }
            public Int32 Kvartal
            {
                get;set;
            }
            public decimal Dny
            {
                get;set;
            }
            public decimal Hodiny
            {
                get;set;
            }
            public decimal Mzda
            {
                get;set;
            }
            public decimal PrumerNaDen
            {
                get;set;
            }
            public decimal PrumerNaHodinu
            {
                get;set;
            }
            public decimal Plus_1
            {
                get;set;
            }
            public decimal Plus_2
            {
                get;set;
            }
            public decimal Plus_3
            {
                get;set;
            }
        }

        /// <summary>
        /// Row type for one item of MujZamestnanec.NemocenskeDavky; Do is nullable, so an
        /// open-ended period has no end date.
        /// </summary>
        public class NemocenskaDavka
        {
            public Int32 CisloZamestnance
            {
                get; set;
            }
            public Int32 Poradi
            {
                get; set;
            }
            public string Oznaceni
            {
                get; set;
            }
            public DateTime Od
            {
                get; set;
            }
            public DateTime? Do
            {
                get; set;
            }
            public decimal DenniVymerovaciZaklad
            {
                get; set;
            }
            public string Poznamka
            {
                get; set;
            }
        }

        /// <summary>
        /// Row type for one item of MujZamestnanec.Srazky, holding the monthly and total amounts
        /// and the payment details.
        /// </summary>
        public class Srazka
        {
            public int CisloZamestnance
            {
                get; set;
            }
            public int Poradi
            {
                get; set;
            }
            public string Oznaceni
            {
                get; set;
            }
            public DateTime? Od
            {
                get; set;
            }
            public DateTime? Do
            {
                get; set;
            }
            public decimal Mesicne
            {
                get; set;
            }
            public decimal Celkem
            {
                get; set;
            }
            public string BankovniUcet
            {
                get; set;
            }
            public string Banka
            {
                get; set;
            }
            public string VS
            {
                get; set;
            }
            public string SS
            {
                get; set;
            }
        }

        /// <summary>
        /// One pay-sheet row with a value column for each calendar month. In the firm variant the
        /// employee fields stay at their defaults (null names, number 0) because the grouping
        /// ignores the employee.
        /// </summary>
        public class ZaznamMzdovehoListu
        {
            public string Radek
            {
                get; set;
            }
            public string Jmeno
            {
                get; set;
            }
            public string Prijmeni
            {
                get; set;
            }
            public int CisloZamestnance
            {
                get; set;
            }
            public int CisloRadku
            {
                get; set;
            }
            public string Skupina
            {
                get; set;
            }
            public int SkupinaPoradi
            {
                get; set;
            }
            /// <summary>
            /// Each month column holds the sum of Hodnota for that month. Months outside the chosen
            /// range stay 0 because those records are filtered out before grouping.
            /// </summary>
            public decimal Leden
            {
                get; set;
            }
            public decimal Unor
            {
                get; set;
            }
            public decimal Brezen
            {
                get; set;
            }
            public decimal Duben
            {
                get; set;
            }
            public decimal Kveten
            {
                get; set;
            }
            public decimal Cerven
            {
                get; set;
            }
            public decimal Cervenec
            {
                get; set;
            }
            public decimal Srpen
            {
                get; set;
            }
            public decimal Zari
            {
                get; set;
            }
            public decimal Rijen
            {
                get; set;
            }
            public decimal Listopad
            {
                get; set;
            }
            public decimal Prosinec
            {
                get; set;
            }
        }

        /// <summary>
        /// Groups the pay-sheet rows of one employee. Only Cislo is set; the names live on each row
        /// in Mesice. The firm variant uses a single instance with Cislo 0 to hold all rows.
        /// </summary>
        public class ZamestnanecMzdovehoListu
        {
            public int Cislo
            {
                get; set;
            }
            public string Jmeno
            {
                get; set;
            }
            public string Prijmeni
            {
                get; set;
            }
            /// <summary>
            /// Created empty in the constructor, so the builders can call Add straight away.
            /// </summary>
            public List<ZaznamMzdovehoListu> Mesice
            {
                get; set;
            }
            public ZamestnanecMzdovehoListu()
            {
                Mesice = new List<ZaznamMzdovehoListu>();

            }
        }

        /// <summary>
        /// Results of the last DejData call, kept so that DejObjektPopisu can pass them to the
        /// report.
        /// </summary>
        private List<MujZamestnanec> MojiZamestnanci
        {
            get; set;
        }
        private List<ZaznamMzdovehoListu> ZaznamyMzdovychListu
        {
            get; set;
        }
        private List<ZamestnanecMzdovehoListu> MojiZamestnanciMzdovychListu
        {
            get; set;
        }
        /// <summary>
        /// Assigned only by the per-employee variant of DejData, so after a firm run it still holds
        /// what an earlier employee run left, or null.
        /// </summary>
        private List<UplnyZamestnanec> UplniZamestnanci
        {
            get; set;
        }

        /// <summary>
        /// Adds the controls to the form and registers the month handlers that keep the range
        /// ordered. The year spinner has an upper limit of the current year but no lower limit.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ControlRok = new AXSpinControl(this, "controlrok") { Caption = "Rok", Data = AktualniRok, Enabled = true, MaxValue = DateTime.Now.Year };
            Add(ControlRok);
            // Both month spinners start on the same month, which is a valid one-month range.
            ControlMesicOd = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc Od", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            // The handlers are attached before Add, so every later change to either month passes
            // through the range check.
            ControlMesicOd.DataChanged += ControlMesicOd_DataChanged;
            Add(ControlMesicOd);

            ControlMesicDo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc Do", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            ControlMesicDo.DataChanged += ControlMesicDo_DataChanged;
            Add(ControlMesicDo);

            // Adds an employee condition of the Where kind on the Zamestnanec object itself
            // ("This").
            var Podminka = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "This", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);

            // The attached handler has an empty body, so the lookup criteria in the event args
            // pass through unchanged.
            Podminka.CustomLookupCriteria += FormVyplatniListky_CustomCriteria;
        }

        private void FormVyplatniListky_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
           
        }

        /// <summary>
        /// Keeps the range valid when the start month moves. For example, with Od 3 and Do 5,
        /// setting Od to 7 also sets Do to 7.
        /// </summary>
        private void ControlMesicOd_DataChanged(object sender, EventArgs e)
        {
            // Sets VynutitVyber on every change of the start month, before the range check.
            VynutitVyber = true;


            if ((int)ControlMesicOd.Data > (int)ControlMesicDo.Data)
            {
                // If this assignment raises ControlMesicDo's DataChanged, that handler finds the
                // two months equal and changes nothing, so the two handlers cannot call each other
                // in a loop.
                ControlMesicDo.Data = ControlMesicOd.Data;
            }
        }

        /// <summary>
        /// Mirror of the start-month handler. For example, with Od 6 and Do 8, setting Do to 2 also
        /// sets Od to 2.
        /// </summary>
        private void ControlMesicDo_DataChanged(object sender, EventArgs e)
        {
            VynutitVyber = true;

            if ((int)ControlMesicDo.Data < (int)ControlMesicOd.Data)
            {
                ControlMesicOd.Data = ControlMesicDo.Data;
            }
        }

        /// <summary>
        /// These strings must match the case labels in DejData character for character. Any other
        /// value of ZvolenaVarianta falls to the default case, and DejData returns null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za zaměstnance", "Za firmu" };
        }

        /// <summary>
        /// Raises the year limit to the current year again, then restores the default year.
        /// </summary>
        public override void AfterShown()
        {
            base.AfterShown();

            ControlRok.MaxValue = DateTime.Now.Year;
            // Setting 0 first makes the next assignment a real change of value, even when the
            // spinner already holds AktualniRok.
            ControlRok.Data = 0;
            ControlRok.Data = AktualniRok;
        }

        /// <summary>
        /// Builds the first page: the personal data of each chosen employee (narrowed by
        /// ZamestnanciOids like the second page), with the employment figures of its current month.
        /// </summary>
        public List<MujZamestnanec> VytvorStranu1()
        {
            // Applies the same Oid narrowing as VytvorStranu2, so both pages cover the same set of
            // employees whenever ZamestnanciOids is filled.
            var zamestnanci = ZamestnanciOids.Any() ? DejQuery().Where(zam => ZamestnanciOids.Contains(zam.Oid)).ToList() : DejQuery().ToList();
            List<MujZamestnanec> ret = new List<MujZamestnanec>();
            foreach (Zamestnanec z in zamestnanci)
            {
                // AktualniMesicniUdaje can be null, so every value read from it uses ?. and, for
                // the workload figures, falls back to 0.
                ZamestnanecMesic mesic = z.AktualniMesicniUdaje;
                // Both the PracUvazek pair and the DenniUvazek/TydenniUvazek pair receive the same
                // monthly workload values. Properties reached through Osoba or through navigation
                // objects become null when the reference is missing, and ToString gives their
                // display text.
                ret.Add(new MujZamestnanec
                {
                    ZamcOid = z.Oid,
                    ZamestnanecCislo = z.OsobniCislo,
                    Jmeno = z.Osoba?.Jmeno,
                    Prijmeni = z.Osoba?.Prijmeni,
                    Nastup = z.DatumNastupu,
                    Vystup = z.DatumUkonceni,
                    DruhPPV = z.ThisStringDruhVydelecneCinnosti,
                    PracUvazekHodinDen = mesic?.DenniUvazek ?? 0,
                    PracUvazekHodinTyden = mesic?.TydenniUvazek ?? 0,
                    DenniUvazek = mesic?.DenniUvazek ?? 0,
                    TydenniUvazek = mesic?.TydenniUvazek ?? 0,
                    Ulice = z.Ulice,
                    Obec = z.Obec,
                    Duchod = z.DuchodDruh?.ToString(),
                    DuchodOdeDne = z.DuchodOdeDne,
                    DuchodCastka = z.DuchodCastka,
                    DuchodVymer = z.DuchodVymer,
                    RodneCislo = z.RodneCislo,
                    RodnePrijmeni = z.Osoba?.RodnePrijmeni,
                    DrivejsiPrijmeni = z.Osoba?.DrivejsiPrijmeni,
                    MistoNarozeni = z.MistoNarozeni,
                    CisloOP = z.CisloOP,
                    StatniPrislusnost = z.Osoba?.StatniPrislusnost?.ToString(),
                    RodinnyStav = z.Osoba?.RodinnyStav?.ToString(),
                    Profese = z.Profese?.ToString(),
                    Funkce = z.Funkce,
                    Stredisko = z.Stredisko?.ToString(),
                    Cinnost = z.Cinnost?.ToString(),
                    ZdravPojistovna = mesic?.ZdravotniPojistovna?.ToString(),
                });
            }
            return ret;
        }

        /// <summary>
        /// Returns one ZamestnanecMzdovehoListu per employee who has pay-sheet records in the
        /// chosen year and months. Employees without such records are absent from the result, which
        /// DejData relies on to drop them.
        /// </summary>
        public List<ZamestnanecMzdovehoListu> VytvorStranu2()
        {
            List<ZamestnanecMzdovehoListu> ret = new List<ZamestnanecMzdovehoListu>();
            int rok = (int)ControlRok.Data;
            int mesicOd = (int)ControlMesicOd.Data;
            int mesicDo = (int)ControlMesicDo.Data;
            // This query is deferred and only runs in the else branch, when no Oids narrow the
            // selection.
            var ods = DejQuery().Select(z => z.OsobniCislo);

            List<int> OsobniCisla = new List<int>();
            // The filter works on personal numbers because the pay-sheet query below matches on
            // Zamestnanec.OsobniCislo, not on the Oid.
            if (ZamestnanciOids.Any())
            {
                var ods2 = DejQuery().Where(zam => ZamestnanciOids.Contains(zam.Oid)).Select(zam => zam.OsobniCislo);
                OsobniCisla = ods2.ToList();
            }
            else
            {
                OsobniCisla = ods.ToList();
            }

            // Selects the records of one year whose month falls in the closed range
            // mesicOd..mesicDo and whose employee's personal number is in the list. For example,
            // year 2 with months 3..5 takes months 3, 4 and 5.
            var mzdoveListy = new XPQuery<ZamestnanecMzdovyList>(DatovyProstor.Session).Where(ms => ms.Rok == rok
                                                                    && ms.Mesic >= mesicOd
                                                                    && ms.Mesic <= mesicDo
                                                                    && OsobniCisla.Contains(ms.Zamestnanec.OsobniCislo)
                                                                    );
            // Makes one row per combination of pay-sheet row and employee, and spreads the values
            // into month columns. For example, one employee's row with records (month 3, 100),
            // (month 3, 20) and (month 4, 50) gives Brezen 120, Duben 50 and 0 in every other
            // month.
            var result = mzdoveListy.GroupBy(ms => new
            {
                ms.RadekML.Nazev,
                Cislo = ms.Zamestnanec.OsobniCislo,
                ms.Zamestnanec.Osoba.Jmeno,
                ms.Zamestnanec.Osoba.Prijmeni,
                ms.RadekML.CisloRadku,
                Skupina = ms.RadekML.Skupina.Nazev,
                SkupinaPoradi = ms.RadekML.Skupina.Poradi
            }).Select(g => new ZaznamMzdovehoListu
            {
                Radek = g.Key.Nazev,
                Jmeno = g.Key.Jmeno,
                Prijmeni = g.Key.Prijmeni,
                CisloZamestnance = g.Key.Cislo,
                CisloRadku = g.Key.CisloRadku,
                Skupina = g.Key.Skupina,
                SkupinaPoradi = g.Key.SkupinaPoradi,

                Leden = g.Sum(x => x.Mesic == 1 ? x.Hodnota : 0),
                Unor = g.Sum(x => x.Mesic == 2 ? x.Hodnota : 0),
                Brezen = g.Sum(x => x.Mesic == 3 ? x.Hodnota : 0),
                Duben = g.Sum(x => x.Mesic == 4 ? x.Hodnota : 0),
                Kveten = g.Sum(x => x.Mesic == 5 ? x.Hodnota : 0),
                Cerven = g.Sum(x => x.Mesic == 6 ? x.Hodnota : 0),
                Cervenec = g.Sum(x => x.Mesic == 7 ? x.Hodnota : 0),
                Srpen = g.Sum(x => x.Mesic == 8 ? x.Hodnota : 0),
                Zari = g.Sum(x => x.Mesic == 9 ? x.Hodnota : 0),
                Rijen = g.Sum(x => x.Mesic == 10 ? x.Hodnota : 0),
                Listopad = g.Sum(x => x.Mesic == 11 ? x.Hodnota : 0),
                Prosinec = g.Sum(x => x.Mesic == 12 ? x.Hodnota : 0)
            }).ToList();

            // A second, in-memory grouping by personal number gathers each employee's rows
            // together. No ordering is applied, so rows keep the order the query returned.
            var Data = result.ToList().GroupBy(x => x.CisloZamestnance);

            ret.Clear();
            // Each group becomes one second-page entry. Jmeno and Prijmeni on the entry are not
            // set; they are read from the rows.
            foreach (var item in Data)
            {
                ZamestnanecMzdovehoListu radek = new ZamestnanecMzdovehoListu();

                radek.Cislo = item.Key;

                foreach (var item2 in item)
                {
                    radek.Mesice.Add(item2);

                }

                ret.Add(radek);

            }



            return ret;
        }

        /// <summary>
        /// Rebuilds the report data for the chosen variant and returns the list the report binds
        /// to: UplnyZamestnanec items for the employee variant, a single ZamestnanecMzdovehoListu
        /// for the firm variant, or null for any other variant.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            System.Collections.IList ret = null;


            // Both lists are reset on every call, so DejObjektPopisu never sees lists from an
            // earlier run of these two properties.
            MojiZamestnanci = new List<MujZamestnanec>();
            MojiZamestnanciMzdovychListu = new List<ZamestnanecMzdovehoListu>();

            int rok = (int)ControlRok.Data;
            int mesicOd = (int)ControlMesicOd.Data;
            int mesicDo = (int)ControlMesicDo.Data;
            var varianta = ZvolenaVarianta;
            switch (varianta)
            {
                case "Za zaměstnance":
                    MojiZamestnanci = new List<MujZamestnanec>();
                    MojiZamestnanciMzdovychListu = new List<ZamestnanecMzdovehoListu>();

                    // Both pages are built from the same ZamestnanciOids and the same condition,
                    // so their employee sets can be paired.
                    MojiZamestnanci = VytvorStranu1();
                    MojiZamestnanciMzdovychListu = VytvorStranu2();

                    UplniZamestnanci = new List<UplnyZamestnanec>();
                    foreach (var item in MojiZamestnanci)
                    {
                        UplnyZamestnanec umtelecekProMaminku = new UplnyZamestnanec();
                        umtelecekProMaminku.ZamestnanecStrana1 = item;
                        // Pairs the pages by personal number (ZamestnanecCislo against Cislo), not
                        // by Oid. Every first-page entry whose number matches receives that
                        // number's rows.
                        umtelecekProMaminku.ZamestnanecStrana2 = MojiZamestnanciMzdovychListu.Where(x => x.Cislo == item.ZamestnanecCislo).Select(x => x).ToList();
                        // Employees with no pay-sheet rows in the chosen range are left out of the
                        // report entirely.
                        if (umtelecekProMaminku.ZamestnanecStrana2.Count > 0)
                        {
                            UplniZamestnanci.Add(umtelecekProMaminku);
                        }
                    }
                    ret = UplniZamestnanci;
                    break;
                case "Za firmu":
                    {
                        // Unlike the employee variant, this query applies neither DejQuery nor
                        // ZamestnanciOids, so it takes the records of all employees for the year
                        // and month range.
                        var mzdoveListy = new XPQuery<ZamestnanecMzdovyList>(DatovyProstor.Session).Where(ms => ms.Rok == rok
                                                                    && ms.Mesic >= mesicOd
                                                                    && ms.Mesic <= mesicDo);
                        // The grouping key holds only the row and its group, so the values of all
                        // employees on the same row add into one total per month.
                        var result = mzdoveListy.GroupBy(ms => new
                        {
                            ms.RadekML.Nazev,
                            ms.RadekML.CisloRadku,
                            Skupina = ms.RadekML.Skupina.Nazev,
                            SkupinaPoradi = ms.RadekML.Skupina.Poradi
                        }).Select(g =>  new ZaznamMzdovehoListu
                        {
                            Radek = g.Key.Nazev,                            
                            CisloRadku = g.Key.CisloRadku,
                            Skupina = g.Key.Skupina,
                            SkupinaPoradi = g.Key.SkupinaPoradi,

                            Leden = g.Sum(x => x.Mesic == 1 ? x.Hodnota : 0),
                            Unor = g.Sum(x => x.Mesic == 2 ? x.Hodnota : 0),
                            Brezen = g.Sum(x => x.Mesic == 3 ? x.Hodnota : 0),
                            Duben = g.Sum(x => x.Mesic == 4 ? x.Hodnota : 0),
                            Kveten = g.Sum(x => x.Mesic == 5 ? x.Hodnota : 0),
                            Cerven = g.Sum(x => x.Mesic == 6 ? x.Hodnota : 0),
                            Cervenec = g.Sum(x => x.Mesic == 7 ? x.Hodnota : 0),
                            Srpen = g.Sum(x => x.Mesic == 8 ? x.Hodnota : 0),
                            Zari = g.Sum(x => x.Mesic == 9 ? x.Hodnota : 0),
                            Rijen = g.Sum(x => x.Mesic == 10 ? x.Hodnota : 0),
                            Listopad = g.Sum(x => x.Mesic == 11 ? x.Hodnota : 0),
                            Prosinec = g.Sum(x => x.Mesic == 12 ? x.Hodnota : 0)
                        }).ToList();
                        // Sorts the firm rows by row number in memory, after the query.
                        var Zaznamy = result.ToList().OrderBy(x => x.CisloRadku);

                        MojiZamestnanciMzdovychListu.Clear();
                        // All firm rows go into one entry with Cislo 0 and no name. An empty
                        // period still yields a list with one entry that has no rows.
                        var radek = new ZamestnanecMzdovehoListu();

                        foreach (var item2 in Zaznamy)
                        {
                            radek.Mesice.Add(item2);

                        }
                        MojiZamestnanciMzdovychListu.Add(radek);
                        ret = MojiZamestnanciMzdovychListu;
                    }
                    break;
                // Leaves ret null for an unknown variant.
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Supplies the report's header and extra data: the condition description, the chosen year
        /// and months, and the lists stored by the last DejData call.
        /// </summary>
        public override object DejObjektPopisu()
        {
            // z1, z2 and CelkovySeznam are read from the properties at this moment, so they
            // reflect the most recent DejData call, or hold null if DejData has not run yet.
            return new
            {
                Criteria = DejPopisCriteria(),
                Rok = (int)ControlRok.Data,
                MesicOd = (int)ControlMesicOd.Data,
                MesicDo = (int)ControlMesicDo.Data,
                z1 = MojiZamestnanci,
                z2 = MojiZamestnanciMzdovychListu,
                CelkovySeznam = UplniZamestnanci
            };
        }


    }
}
