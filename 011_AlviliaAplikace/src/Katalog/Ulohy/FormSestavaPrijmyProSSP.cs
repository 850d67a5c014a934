/*
 * Builds a payroll report over wage components (MzdovaSlozka) for a chosen year and month range,
 * in one of two variants: totals per employee, or totals per employee and month. Init adds year
 * and month-from/month-to spinners, prefilled with the current payroll closing period, and adds
 * employee and centre filters on top of the base query from DejQuery. DejData reads the spinners,
 * takes the preparer name and phone from the latest payroll report header, then groups and sums
 * the filtered components into MujZamestnanec rows. DejObjektPopisu returns the parameters and
 * those preparer details, which are filled only once DejData has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaPrijmyProSSP : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// These are read once when the form is constructed and give the default year and month for
        /// the spinners in Init.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic; 
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        /// <summary>
        /// These stay empty until DejData finds a report header, and DejObjektPopisu passes on
        /// whatever they hold at that moment.
        /// </summary>
        string Vyhotovil = string.Empty;
        string Telefon = string.Empty;
        List<ZdravotniPojistovna> Pojistovny = new List<ZdravotniPojistovna>();
        private AXSpinControl controlrok;
        private AXSpinControl controlmesicod;
        private AXSpinControl controlmesicdo;

        public FormSestavaPrijmyProSSP()
            : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            // The year spinner has no minimum or maximum set, unlike the two month spinners, which
            // are limited to 1 to 12.
            controlrok = new AXSpinControl(this, "controlrok") { Caption = "Rok", Data = AktualniRok, Enabled = true };
            Add(controlrok);
            controlmesicod = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc Od", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            Add(controlmesicod);
            controlmesicdo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc Do", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
            Add(controlmesicdo);
            
            // Each condition maps a filter name to a property path from MzdovaSlozka, so the
            // employee and centre filters reach the components through their document group.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec");
            Podminky.PridejPodminku<Stredisko>("Stredisko", "SkupinaDokladu.Zamestnanec.Stredisko", "Středisko");
        }

                /// <summary>
                /// The row type is shared by both variants; Mesic stays 0 in the per-employee
                /// variant because only the per-month grouping sets it.
                /// </summary>
                public class MujZamestnanec
                {
                    public int CisloZamestnance
                    {
                        get;
                        set;
                    }
                    public int Mesic
                    {
                        get;
                        set;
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

                    public decimal a1
                    {
                        get;
                        set;
                    }

                    public decimal ab
                    {
                        get;
                        set;
                    }
                }
        
        private void FormSestavaPrijmyProSSP_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = new NullOperator("DatumUkonceni");
        }

        public override List<string> DejVarianty()
        {
            return new List<string>() { "Příjem rozhodný pro dávky SSP", "Doklad o výši čtvrtletního příjmu" };
        }

        public override IList DejData()
        {
            IList list = null;
            // The casts assume the spinners hold boxed int values.
            int rok = (int)controlrok.Data;
            int mesicOd = (int)controlmesicod.Data;
            int mesicDo = (int)controlmesicdo.Data;
            using (DatovyProstor datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // Loads every header into memory and sorts by Rok, then Mesic, so the last one is
                // the latest period; if there are no headers, Vyhotovil and Telefon keep their
                // previous values.
                HlavickaHlaseniMzdy poslednihlavicka = (from p in datovyProstor.Session.Query<HlavickaHlaseniMzdy>() select p).ToList().OrderBy(x => x.Rok).ThenBy(x => x.Mesic).ToList().LastOrDefault();
                if (poslednihlavicka != null)
                {
                    Vyhotovil = poslednihlavicka.ZpracovalJmeno + " " + poslednihlavicka.ZpracovalPrijmeni;
                    Telefon = poslednihlavicka.KontaktniTelefon;
                }
            }
            
            // If ZvolenaVarianta matches neither name, list stays null and null is returned.
            switch (ZvolenaVarianta)
            {
                case "Příjem rozhodný pro dávky SSP":
                    // The filter stays within one year: mesicOd 4 and mesicDo 6 keep months 4 to 6
                    // of rok only, and if mesicOd exceeds mesicDo nothing matches.
                    list = (from ms in DejQuery().Where(ms => ms.SkupinaDokladu.Doklad.Rok == rok && ms.SkupinaDokladu.Doklad.Mesic >= mesicOd && ms.SkupinaDokladu.Doklad.Mesic <= mesicDo) group ms by new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo } into grouped 
                     select new MujZamestnanec()
                            {
                                // By precedence, a1 reads as cond ? Castka : (0 + (...)).
                                // Components with Skupina up to 6, the SSP flag and a code other
                                // than 195 add their amount, flagged code-195 components subtract
                                // theirs, and all others add 0. ab sums only the flagged code-195
                                // amounts, so 20000 in group 1 plus 500 under code 195 gives a1
                                // 19500 and ab 500. Jmeno and Prijmeni use Max to take one value
                                // out of the group.
                                CisloZamestnance = grouped.Key.OsobniCislo,
                                Jmeno = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                                Prijmeni = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                                a1 = grouped.Sum(x => (((int)x.DruhMzdy.Skupina <= 6 ) && x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod != "195" ) ? x.Castka : 0 + ((x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod == "195") ? -1 * x.Castka : 0)  ),
                                ab = grouped.Sum(x => (x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod == "195") ? x.Castka : 0),
                            }
                            ).ToList();
                    break;

                case "Doklad o výši čtvrtletního příjmu":
                    // Uses the same filter and sums as the first variant, but groups by employee
                    // and document month, giving one row per employee per month.
                    list = (from ms in DejQuery().Where(ms => ms.SkupinaDokladu.Doklad.Rok == rok && ms.SkupinaDokladu.Doklad.Mesic >= mesicOd && ms.SkupinaDokladu.Doklad.Mesic <= mesicDo)
                            group ms by new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo, ms.SkupinaDokladu.Doklad.Mesic } into grouped
                            select new MujZamestnanec()
                            {
                                CisloZamestnance = grouped.Key.OsobniCislo,
                                Mesic = grouped.Key.Mesic,
                                Jmeno = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                                Prijmeni = grouped.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                                a1 = grouped.Sum(x => (((int)x.DruhMzdy.Skupina <= 6) && x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod != "195") ? x.Castka : 0 + ((x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod == "195") ? -1 * x.Castka : 0)),
                                ab = grouped.Sum(x => (x.DruhMzdy.PrijemProDavkySSP && x.DruhMzdy.Kod == "195") ? x.Castka : 0),
                            }
                            ).ToList();
                    break;
            }
            return list;
        }
        /// <summary>
        /// Vyhotovil and Telefon in this description reflect the last DejData call, or are empty
        /// strings if DejData has not run yet.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new 
            {
                DotazovaneUdaje = DejPopisCriteria(),
                Rok = (int)controlrok.Data,
                MesicOd = (int)controlmesicod.Data,
                MesicDo = (int)controlmesicdo.Data,
                Vyhotovil = Vyhotovil,
                Telefon = Telefon,
            };
        }
    }
}
