/*
 * Holds small data carriers nested in BLMzdy, plus four static payroll helpers that share no state
 * with each other. One helper sums drawn vacation days and hours per personal number for a year,
 * taking wage components whose DruhMzdy.CerpaniDovolene is anything but Není_dovolená. Another
 * splits a vacation date range into alternating vacation and work segments at weekday public
 * holidays, loading the holidays through its own session. A third steps a payroll closing back one
 * month and rewrites each affected employee's yearly vacation base from DejDovolenou. The last
 * turns an earning-activity code and its order into a short type code.
 */
using System;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {

        public class OdvodyzMezd
        {
            public decimal SPzaklad { get; set; }
            public decimal SPpodnik { get; set; }
            public decimal SPzakladSleva { get; set; }
            public decimal SPpodnikSleva { get; set; }
        }

        public class MzdaSoubehZamestnani
        {
            public int oidHlavniZamestnani { get; set; }
            public decimal castka { get; set; }
        }


        public class SrazkaZeMzdy
        {
            public ZamestnanecSrazka srazka { get; set; }
            public decimal Srazit { get; set; }
            public decimal DLuhVyzivne { get; set; }
            public decimal Srazeno1tr { get; set; }
            public decimal Srazeno2tr { get; set; }
        }

        public class ZakladySpZp
        {
            public string KodPojisteni { get; set; }
            public Stredisko Stredisko { get; set; }
            public Cinnost Cinnost { get; set; }
            public Zakazka Zakazka { get; set; }
            public Stroj Stroj { get; set; }
            public decimal Zaklad { get; set; }
        }

        public class CursorMzdaZamestnance
        {
            public string DMkod { get; set; }
            public string DMtext { get; set; }
            public decimal Dny { get; set; }
            public decimal Hodiny { get; set; }
            public decimal Castka { get; set; }
        }

        public class ObdobiPracovniDoby
        {
            public decimal PocetDniObdobi { get; set; }
            public decimal TydenniUvazekObdobi { get; set; }
        }

        public class TridaVyberuZeMzdovychSlozek
        {
            public int ZamOid { get; set; }
            public int Mesic { get; set; }
            public string ZamestnanecJmeno { get; set; }
            public string ZamestnanecPrijmeni { get; set; }
            public decimal OdpracovaneDny { get; set; }
            public decimal OdpracovaneHodiny { get; set; }
            public decimal NeomluvenaAbsence { get; set; }
            public decimal HodinyNaMaterske { get; set; }
            public decimal DnyNaRodicovske { get; set; }
        }


        /// <summary>
        /// One row of the vacation-drawn query below: a personal number with the summed days and
        /// hours of its matching wage components.
        /// </summary>
        public class TridaProCerpaniDovolene
        {
            public int ZamCislo { get; set; }
            public decimal CerpaneDny { get; set; }
            public decimal CerpaneHodiny { get; set; }
        }

        /* Následující třída se nevytvoří v premapovacím vlaknu z DataBase, ale v původním vlákně z XPObjektu MzdovaSlozka*/
        public static List<TridaProCerpaniDovolene> DejCerpaniDovoleneProVypocetDovolene(List<Zamestnanec> Zamci, int rok)
        {
            // The list must hold at least one employee, because its first element only supplies
            // the Session. On an empty list FirstOrDefault yields null and reading Session throws.
            // The employees themselves do not filter the query, so the result covers every
            // matching wage component of that year in the session. The result is one row per
            // OsobniCislo, with Dny and Hodiny summed separately.
            return
                DevExpress.Xpo.XPQueryExtensions.Query<MzdovaSlozka>(Zamci.FirstOrDefault().Session)
                .Where(ms=> ms.DruhMzdy.CerpaniDovolene != CerpaniDovoleneEnum.Není_dovolená && ms.SkupinaDokladu.Doklad.Rok == rok)
                .GroupBy(ms => new { ZamCislo = ms.SkupinaDokladu.Zamestnanec.OsobniCislo })
                .Select(zs => new TridaProCerpaniDovolene
                {
                    ZamCislo = zs.Key.ZamCislo,
                    CerpaneDny = zs.Sum(x=> x.Dny),
                    CerpaneHodiny = zs.Sum(x => x.Hodiny)
                }).ToList();
        }


        public class DovolenaZamestnance
        {
            public int ZamOid { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public decimal DovolenaKeDni { get; set; }
            public decimal DenniUvazek { get; set; }
            public decimal DovolenaVERP { get; set; }
            public decimal KraceniZaNemoc { get; set; }
            public decimal PrevodDovolene { get; set; }
            public decimal CerpaniDovolene { get; set; }
            public DateTime KeDni { get; set; }
            public string KodVydelecneCinnosti { get; set; }
        }

        public class MesicniUdaj
        {
            public int ZamCislo { get; set; }

            public decimal pracovniDny { get; set; }
            public decimal pracovniHodiny { get; set; }
            public decimal denniUvazek { get; set; }
            public decimal tydenniUvazek { get; set; }
            public int mesic { get; set; }
            public decimal dnyNeschopnosti { get; set; }
            public decimal dnyDovolene { get; set; }
            public decimal odpracovaneDny { get; set; }
            public decimal odpracovaneHodiny { get; set; }
            public decimal neomluveneHodiny { get; set; }
            public decimal hodinyNaMaterske { get; set; }
            public decimal dnyNaRodicovske { get; set; }  
        }

        public class RocniUdaj
        {
            public int ZamCislo { get; set; }

            public decimal dovolenaPrevodHodin { get; set; }
            public decimal dovolenaNarokHodin { get; set; }

            public decimal dovolenaNarokDny { get; set; }
            public decimal dovolenaCerpaniDny { get; set; }

            public decimal dovolenaCerpaniHodin { get; set; }
            public decimal dovolenaNarokTydny { get; set; }
        }

        /// <summary>
        /// Collects one employee's vacation figures. The monthly list, the yearly record and the
        /// list of sick-day counts are created together with the object, so on a new instance they
        /// are never null and can be appended to directly.
        /// </summary>
        public class MujZamestnanec
        {
            public int Cislo { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public decimal NarokNaDovolenou { get; set; }
            public decimal RocniNarok { get; set; }
            public decimal PrevodHodin { get; set; }
            public decimal CerpanaDovolena { get; set; }
            public int PocetTydnuDovolene { get; set; }
            public decimal Prescas { get; set; }
            public decimal PrumernaDelkaTydenniPracovniDoby { get; set; }
            public decimal ZakladniNarokNaDovolenou { get; set; }
            public decimal NavyseniDovoleneZaPrescasy { get; set; }
            public decimal KraceniDovoleneZaNemoc { get; set; }
            public List<MesicniUdaj> MesicniUdaje = new List<MesicniUdaj>();
            public RocniUdaj RocniUdaje = new RocniUdaj();
            public List<decimal> PocetDniVNeschopnosti = new List<decimal>();
        }

        /// <summary>
        /// One whole-day segment with Od and Do both inclusive. The split method sets Druh to
        /// either "Dovolená" or "Práce".
        /// </summary>
        public class RozdeleneUsekyDovolene
        {
            public DateTime Od { get; set; }
            public DateTime Do { get; set; }
            public string Druh { get; set; }
        }

        /// <summary>
        /// Example: for a Monday-to-Friday range with a holiday on the Wednesday, the result is
        /// Dovolená Monday–Tuesday, Práce Wednesday, Dovolená Thursday–Friday. A range made of a
        /// single weekday holiday yields one Práce segment, and a range with no weekday holiday
        /// yields one Dovolená segment covering it all.
        /// </summary>
        public static List<RozdeleneUsekyDovolene> RozdelDovolenouPodleSvatku(DateTime odeDne, DateTime poDen)
        {
            /* vrací List Usek se vzniklými celodenními úseky dovolená a práce podle dní svátků */
            List<RozdeleneUsekyDovolene> useky = new List<RozdeleneUsekyDovolene>();

            // Every holiday date is loaded from a separate session that the using block disposes.
            // The range filter is applied afterwards in memory.
            List<DateTime> svatkyList = new List<DateTime>();
            using (Session sess = Torravio.Framework.SupervisorCore.GetSession())
            {
                svatkyList = DevExpress.Xpo.XPQueryExtensions.Query<StatniSvatek>(sess).Select(x => x.Datum).ToList();
            }

            // The holidays are sorted by date, because the splitting below assumes ascending
            // dates.
            List<DateTime> svatkyV = svatkyList.Where(x => x.Date >= odeDne && x.Date <= poDen).OrderBy(x => x).ToList();

            // odeDneChanged is the first day not yet placed in a segment, and each weekday holiday
            // moves it to the day after that holiday. poDenChanged keeps the original end.
            DateTime odeDneChanged = odeDne;
            DateTime poDenChanged = poDen;

            foreach (DateTime d in svatkyV)
            {
                // svatek je nejdříve sobota nebo neděle - není co řešit
                if ((int)d.DayOfWeek >= 1 && (int)d.DayOfWeek <= 5)
                {
                    // tuDO starts as the vacation piece from the cursor up to the day before the
                    // holiday. When the holiday falls on the cursor day, that piece would be
                    // empty, so the same object is reused as a one-day work segment instead.
                    RozdeleneUsekyDovolene tuDO = new RozdeleneUsekyDovolene();
                    tuDO.Od = odeDneChanged;
                    tuDO.Do = d.AddDays(-1);
                    if (odeDneChanged == d)
                    {
                        // svátek je první den intervalu - nepřidáváme tuto položku interval
                        tuDO.Od = odeDneChanged;
                        tuDO.Do = d;
                        tuDO.Druh = "Práce";
                        odeDneChanged = d.AddDays(1);
                        useky.Add(tuDO);
                    }
                    else
                    {
                        tuDO.Druh = "Dovolená";
                        useky.Add(tuDO);
                        RozdeleneUsekyDovolene svatek = new RozdeleneUsekyDovolene();
                        svatek.Od = d;
                        svatek.Do = d;
                        svatek.Druh = "Práce";
                        useky.Add(svatek);
                        odeDneChanged = d.AddDays(1);
                    }
                }
            }
            // zbytek dovolené
            if (odeDneChanged <= poDenChanged)
            {
                // This segment is skipped when the last weekday holiday is poDen itself, because
                // the cursor then lies past the end.
                RozdeleneUsekyDovolene spojkovaTu = new RozdeleneUsekyDovolene();
                spojkovaTu.Od = odeDneChanged;
                spojkovaTu.Do = poDenChanged;
                spojkovaTu.Druh = "Dovolená";
                useky.Add(spojkovaTu);
            }
            // spojkovani obdobi dovolene
            if (useky.Count > 1)
            {
                // The loop walks backwards so that an earlier segment absorbs the end of the next
                // one after that next one has already absorbed its own successor, which folds a
                // whole run into its first element. The absorbed segments stay in the list and are
                // dropped by the filter below.
                for (int i = useky.Count - 1; i >= 1; i--)
                {
                    if (useky[i].Od == useky[i - 1].Do.AddDays(1) && useky[i].Druh == useky[i - 1].Druh)
                    {
                        useky[i - 1].Do = useky[i].Do;
                    }
                }
            }
            // vylouceni zbytecného výskytu celodenní práce
            List<RozdeleneUsekyDovolene> finalSeznamUseku = new List<RozdeleneUsekyDovolene>();
            // Keeps a segment only when its Druh differs from the last kept one, which removes the
            // leftovers of the merge. Example: holidays on Tuesday and Wednesday of a
            // Monday–Friday range give D Mon, P Tue–Wed, P Wed, D Thu–Fri before filtering, and D
            // Mon, P Tue–Wed, D Thu–Fri after. The empty starting value makes sure the first
            // segment is always kept.
            string prviDruhJeProdovolenou = string.Empty;
            foreach (RozdeleneUsekyDovolene z in useky)
            {
                if (z.Druh != prviDruhJeProdovolenou)
                {
                    finalSeznamUseku.Add(z);
                    prviDruhJeProdovolenou = z.Druh;
                }
            }
            return finalSeznamUseku;
        }


        /// <summary>
        /// Protože se může skutečně čerpané dovolená ještě změnit k 31.12. a je třeba pak znovu správně určit stav k 1.1
        /// je potřeba si toto zkonrolovat a případně dovolenou zaktualizovat.
        /// V zásadě jde o to, že i když je uzavřen rok, který už aktualizaci neúčastnil, tak dovolená se zaktualizuje.
        /// Nejlépe bude aktualizaovat pak při každé uzávěrce.
        /// </summary>
        public static void UpravDovolenouPoStornuMezd(UzaverkaMezd uzaverka)
        {
            DatovyProstor prostor = uzaverka.DatovyProstor;
            // The closing's month is moved back by one. Month 1 becomes month 12 of the previous
            // year, so rok and mesic then name the month before the closing.
            int mesic = uzaverka.Mesic;
            int rok = uzaverka.Rok;

            // pocitame dovolenou ke dnu 1.1., takze se rok 
            mesic--;       
            if (mesic == 0)
            {
                mesic = 12;
                rok -= 1;
            }

            DateTime keDni = new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic));

            // The year and month condition does not depend on the employee, so it keeps either
            // every employee or none. It is true when that month is not later than the current
            // one. Employees who left before that year are left out.
            var ID_Zamestnancu_ktery_rok_zamestnani = prostor.Query<Zamestnanec>()
                .Select(x => new { oid = x.Oid, DatumUkonceni = x.DatumUkonceni, jmeno = x.ThisString }).ToList()
                .Where(x => (x.DatumUkonceni == null || x.DatumUkonceni.Value.Year >= rok) && (rok < DateTime.Now.Year || rok == DateTime.Now.Year && DateTime.Now.Month >= mesic)).ToList();

            int pocet = 0;

            foreach (var item in ID_Zamestnancu_ktery_rok_zamestnani)
            {
                // A wait window naming the employee and year is shown once per employee while the
                // loop runs.
                Torravio.Framework.SupervisorCore.ShowWaitWindow($"Aktualizace nároku dovolené - {item.jmeno} {rok}", null);
                Zamestnanec zam = prostor.Session.GetObjectByKey<Zamestnanec>(item.oid);
                decimal dovolena = 0;

                // Only an existing year record for that employee and rok is updated. If none
                // exists, the employee is skipped and no record is created.
                var z = prostor.Query<ZamestnanecRok>().Where(x => x.Zamestnanec.Oid == item.oid && x.Rok == rok).FirstOrDefault();
                if (z != null)
                {
                    // The DovolenaKeDni value returned by DejDovolenou for the stepped-back year
                    // and month overwrites DovolenaNarokHodinZaklad. No commit is called in this
                    // method.
                    dovolena = DejDovolenou(zam, rok, mesic, null, null, null, null, 0m, 0m, 0).DovolenaKeDni;
                    z.DovolenaNarokHodinZaklad = dovolena;
                    pocet++;
                }
            }
        }

        /// <summary>
        /// Codes are matched exactly and case-sensitively, and any other code returns an empty
        /// string. For PRP the order itself becomes the result, so 12 gives "12". For DPČ and DPP
        /// the order counts letters from A or T, for example DPČ with order 3 gives 'A' (65) − 1 +
        /// 3 = 67, which is "C". Order 0 gives the same result as order 1.
        /// </summary>
        public static string UrciDruhPracovniCinnosti(string vydelecnaCinnost, int poradiCinnosti)
        {
            if (vydelecnaCinnost == "PRP")
            {
                if (poradiCinnosti == 0)
                    return "1";
                else
                    return poradiCinnosti.ToString();
            }
            else if (vydelecnaCinnost == "DPČ")
            {
                if (poradiCinnosti == 0)
                    return "A";
                else
                    return Convert.ToChar(Convert.ToInt32('A') - 1 + poradiCinnosti).ToString();
            }
            else if (vydelecnaCinnost == "DPP")
            {
                if (poradiCinnosti == 0)
                    return "T";
                else
                    return Convert.ToChar(Convert.ToInt32('T') - 1 + poradiCinnosti).ToString();
            }
            else if (vydelecnaCinnost == "JED" || vydelecnaCinnost == "SPO")
            {
                return "S";
            }
            else if (vydelecnaCinnost == "ČD")
            {
                return "O";
            }
            else if (vydelecnaCinnost == "SSO")
            {
                return "Q";
            }
            return string.Empty;
        }


    }
}
