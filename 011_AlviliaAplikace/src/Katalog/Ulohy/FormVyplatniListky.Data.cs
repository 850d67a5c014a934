/*
 * Supplies a payroll report with its rows and its header object for the chosen variant and pay
 * period. DejData picks the year and month, loads the payslip lines, then branches on
 * ZvolenaVarianta: full payslips, rows of wage code 581 with positive amounts, or rows of wage
 * code 568. For payslips it copies leave and payout figures from each employee's Listky onto the
 * matching TridaVyberu1 group. DejObjektPopisu reads the same period and the shared lists RadkyVL,
 * ProCDM and ProCDMZaFirmu, optionally narrowed to one employee. The nested classes only hold
 * these rows and groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using MimeKit;
using System.Net.Mail;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormVyplatniListky : FormSestavaTyp2<MzdovaSlozka>
    {
        public FormVyplatniListky() : base(null)
        {
        }

        /// <summary>
        /// Returns the report rows for the variant in ZvolenaVarianta; the element type differs per
        /// variant, so callers get a plain IList.
        /// </summary>
        public override IList DejData()
        {
            // A positive RokTisku or MesicTisku wins; otherwise the control's value is used, which
            // must unbox to int. For example, MesicTisku 0 with ControlMesic holding 3 gives mesic
            // 3.
            int rok = RokTisku > 0 ? RokTisku : (int)ControlRok.Data;
            int mesic = MesicTisku > 0 ? MesicTisku : (int)ControlMesic.Data;
            // Runs before the switch, so the payslip lines are loaded in every variant, including
            // the default one.
            NactiRadkyVyplatnihoListku();
            switch (ZvolenaVarianta)
            {
                // Case labels are compared as exact strings, so the variant text must match
                // character for character.
                case "Výplatní lístky":
                    VytvorVyplatniPasky();
                    foreach (var item in ProCDM)
                    {
                        // A group is matched by the employee number of its first wage item. The
                        // first Listky with that CisloZamestnance supplies the figures copied
                        // below.
                        Listky onovyListek = MojeVyplatniListky.Where(x => x.CisloZamestnance == item.JednotliveDruhyMezd.FirstOrDefault().ZamestnanecCislo).Select(x=>x).FirstOrDefault();
                        item.PrumerNaDovolenou = onovyListek.PrumerNaDovolenou;
                        // Remaining leave hours are turned into days through the daily workload.
                        // For example, 40 hours with a workload of 8 gives 5 days, and a workload
                        // of 0 gives 0 instead of a division by zero.
                        item.DovolenaDny = onovyListek.DenniUvazek != 0 ? onovyListek.ZustatekDovoleneHodiny / onovyListek.DenniUvazek : 0;
                        item.ZustatekDovolenaHodiny = onovyListek.ZustatekDovoleneHodiny;
                        item.RocniNarokNaDovolenou = onovyListek.RocniNarokNaDovolenou;
                        item.Prevod = onovyListek.Prevod;
                        item.DenniUvazek = onovyListek.DenniUvazek;
                        item.KodZP = onovyListek.KodZP;
                        item.KVyplate = onovyListek.KVyplate;
                        item.NahradyADavky = onovyListek.NahradyADavky;
                        item.StrediskoKod = onovyListek.StrediskoKod;
                        item.StrediskoNazev = onovyListek.StrediskoNazev;
                        
                    }
                    // Returns the Listky list, not ProCDM. The enriched groups reach the report
                    // through VyplatniPasek in DejObjektPopisu.
                    return MojeVyplatniListky;
                case "Výplatnice - doplatek":
                    // Keeps rows of the period with wage code 581 and a positive amount. The cost
                    // centre comes from the document group's Stredisko.
                    var agregace = (from p in DejQuery()
                                    where p.SkupinaDokladu.Doklad.Rok == rok
                                       && p.SkupinaDokladu.Doklad.Mesic == mesic
                                       && p.DruhMzdy.Kod == "581"
                                       && p.Castka > 0
                                    select new { OsobniCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo, Jmeno = p.SkupinaDokladu.Zamestnanec.Osoba.Jmeno, Prijmeni = p.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni, Castka = p.Castka, Stredisko = p.SkupinaDokladu.Stredisko.Kod  }).ToList();
                    return agregace;
                case "Výplatnice - záloha":
                    var vsichniZamestnanciZMezdovychRadku = (from p in DejQuery()
                                                            where p.SkupinaDokladu.Zamestnanec.DatumUkonceni == null
                                                            select new { OsobniCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo }).Distinct().ToList();
                        
                    // The query is only composed here and not executed. It runs as part of the
                    // join below, so no rows are loaded at this step.
                    IQueryable<MzdovaSlozka> zalohove = (from p in DejQuery()
                                                        where p.SkupinaDokladu.Doklad.Rok == rok
                                                           && p.SkupinaDokladu.Doklad.Mesic == mesic
                                                        select p);
                    // Each period row is joined by Oid to a Zamestnanec from the data space's
                    // session, and the name and number are taken from that joined employee. Only
                    // wage code 568 is kept. The cost centre comes from the row's own Stredisko,
                    // not from the group's as in the 581 variant.
                    var jenZalohoveRadky = (from p in zalohove
                                            join z in ((AXSpace)DatovyProstor).Session.Query<Zamestnanec>()
                                            on p.SkupinaDokladu.Zamestnanec.Oid equals z.Oid
                                            where p.DruhMzdy.Kod == "568"
                                            select new {Jmeno = z.Osoba.Jmeno, Prijmeni = z.Osoba.Prijmeni, OsobniCislo = z.OsobniCislo, Zaloha = p.Castka, Stredisko = p.Stredisko.Kod }).ToList();
                    return jenZalohoveRadky;

                // An unrecognised variant yields an empty list rather than an exception.
                default:
                    return new List<MzdovaSlozka>();
            }
        }

        /// <summary>
        /// Builds the header object for the report from the current period and the shared lists, so
        /// its content depends on what earlier calls have left in those lists.
        /// </summary>
        public override object DejObjektPopisu()
        {
            string n = DejPopisCriteria();
            int rok = RokTisku > 0 ? RokTisku : (int)this.ControlRok.Data;
            int mesic = MesicTisku > 0 ? MesicTisku : (int)this.ControlMesic.Data;
            List<MujRadekVL> mojeRadkyVL = RadkyVL;
            List<TridaVyberu1> MojeCDMRozdeleneNaZamestnance;
            // The whole ProCDM list is used unless single-employee mode is on and a nonzero
            // employee number is set. A number of 0 therefore means all employees.
            if (!chciJenJedenReportProCDM || cisloZamestnanceProReportCDM == 0)
            {
                MojeCDMRozdeleneNaZamestnance = ProCDM;

            }
            else
            {
                MojeCDMRozdeleneNaZamestnance = new List<TridaVyberu1>();
                // Takes the first group in which any wage item carries the requested employee
                // number, wrapped in a one-element list.
                MojeCDMRozdeleneNaZamestnance.Add(ProCDM.Where(x => x.JednotliveDruhyMezd.Any(druh => druh.ZamestnanecCislo == cisloZamestnanceProReportCDM)).FirstOrDefault());
            }

            // The report reaches these values only through the member names of this anonymous
            // object, so renaming a member changes what the report can read. kulturakrajiny is
            // null when the UI culture is null.
            return new { nazevTisku = n, rok = rok, mesic = mesic, RadkyMzd = mojeRadkyVL, VyplatniPasek = MojeCDMRozdeleneNaZamestnance, SouhrnyPerZamestnanec=ProCDMZaFirmu, kulturakrajiny = Thread.CurrentThread.CurrentUICulture?.TwoLetterISOLanguageName};
        }
        /// <summary>
        /// Read once when the form is constructed. A later change of the current payroll closing is
        /// not picked up by an existing form.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        /// <summary>
        /// Created empty, so the list is never null unless reassigned. DejObjektPopisu passes it
        /// out as RadkyMzd.
        /// </summary>
        public List<MujRadekVL> RadkyVL = new List<MujRadekVL>();
        /// <summary>
        /// Per-employee groups of wage items. DejData writes leave figures into them, and
        /// DejObjektPopisu returns them whole or narrowed to one employee.
        /// </summary>
        public List<TridaVyberu1> ProCDM = new List<TridaVyberu1>();
        /// <summary>
        /// Passed out by DejObjektPopisu as SouhrnyPerZamestnanec.
        /// </summary>
        public List<ClenTridyVyberu2> ProCDMZaFirmu = new List<ClenTridyVyberu2>();
        /// <summary>
        /// One payslip line of one employee, carrying the row number, its name and the amount, days
        /// and hours.
        /// </summary>
        public class VyplatniListek
        {
            public int OidZamce { get; set; }
            public int OidSubjektu { get; set; }
            public int CisloZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string TitulPred { get; set; }
            public string TitulZa { get; set; }
            public string Email { get; set; }
            public string DruhPracovniCinnosti { get; set; }
            public Int32 Radek { get; set; }
            public Decimal Castka { get; set; }
            public Decimal Dny { get; set; }
            public Decimal Hodiny { get; set; }
            public string NazevRadku { get; set; }
            public string StrediskoKod { get; set; }
            public string StrediskoNazev { get; set; }
        }
        /// <summary>
        /// Pairs a payslip row number with its caption.
        /// </summary>
        public class MujRadekVL
        {
            public Int32 Radek { get; set; }
            public string Nazev { get; set; }
        }

        /// <summary>
        /// One employee's payslip: identity, the lines in MojeListky, and totals for pay, leave and
        /// workload. DejData copies several of these values onto the matching TridaVyberu1.
        /// </summary>
        public class Listky
        {
            public Zamestnanec Zamc { get; set; }
            public int OidZamce { get; set; }
            public int OidSubjektu { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string TitulPred { get; set; }
            public string TitulZa { get; set; }
            public int CisloZamestnance { get; set; }
            public string Email { get; set; }
            public string DruhPracovniCinnosti { get; set; }
            public List<VyplatniListek> MojeListky { get; set; } 
            public Decimal DanPoSleve { get; set; }
            public decimal CelkemMzda { get; set; }
            public decimal NahradyADavky { get; set; }
            public Decimal KVyplate { get; set; }
            public decimal ZustatekDovoleneDny { get; set; }
            public decimal ZustatekDovoleneHodiny { get; set; }
            public decimal PrumerNaDovolenou { get; set; }
            public decimal DovolenaDny { get; set; }
            public decimal DovolenaHodiny { get; set; }
            public decimal MesicniFondDny { get; set; }
            public decimal MesicniFondHodiny { get; set; }
            public decimal RocniNarokNaDovolenou { get; set; }
            public decimal NarokNaDovolenouKMesici { get; set; }
            public decimal NarokNaDovolenouKeDni { get; set; }
            public decimal Prevod { get; set; }
            public decimal Cerpano { get; set; }
            public decimal ZustatekKeKonciRoku { get; set; }
            public decimal ZustatekKMesici { get; set; }
            public decimal DenniUvazek { get; set; }
            public string KodZP { get; set; }
            public decimal MesicniMzda { get; set; }
            public decimal HodinovaMzda { get; set; }
            public string StrediskoKod { get; set; }
            public string StrediskoNazev { get; set; }
            
        /// <summary>
        /// Creates MojeListky here so a new payslip always has a line list to add to.
        /// </summary>
        public Listky()
            {
                MojeListky = new List<VyplatniListek>();
            }

        }
        /// <summary>
        /// One wage item of one employee, holding the form row, amount, days and hours, its group,
        /// and flags for which quantities apply.
        /// </summary>
        public class ClenTridyVyberu1
        {
            public int OidZamce { get; set; }
            public int OidSubjektu { get; set; }
            public int ZamestnanecCislo { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string TitulPred { get; set; }
            public string TitulZa { get; set; }
            public string Email { get; set; }
            public string DruhPracovniCinnosti { get; set; }
            public int RadekFormulare { get; set; }
            public string RadekFormulareNazev { get; set; }
            public bool napdny { get; set; }
            public bool naphodiny { get; set; }
            public bool napcastka { get; set; }
            public string CDM { get; set; }
            public decimal Castka { get; set; }
            public decimal Dny { get; set; }
            public decimal Hodiny { get; set; }
            public string SkupinaCDMNazev { get; set; }
            public int SkupinaCDMKod { get; set; }
            public string NazevNaVL { get; set; }
            public bool VyplatniListekHodiny { get; set; }
            public bool VyplatniListekDny { get; set; }
            public bool VyplatniListekKc { get; set; }
            public string StrediskoKod { get; set; }
            public string StrediskoNazev { get; set; }
        }
        /// <summary>
        /// One wage item row without employee fields, the element type of ProCDMZaFirmu.
        /// </summary>
        public class ClenTridyVyberu2
        {

            public string CDM { get; set; }
            public Int32 Radek { get; set; }
            public Decimal Castka { get; set; }
            public Decimal Hodiny { get; set; }
            public Decimal Dny { get; set; }
            public string nazev { get; set; }
            public string SkupinaCDMNazev { get; set; }
            public int SkupinaCDMKod { get; set; }
            public string NazevNaVL { get; set; }
            public bool VyplatniListekHodiny { get; set; }
            public bool VyplatniListekDny { get; set; }
            public bool VyplatniListekKc { get; set; }
        }
        public partial class TridaVyberu1
        {
            /// <summary>
            /// The group's wage items. DejData uses the employee number of the first item to find
            /// the matching Listky, and DejObjektPopisu searches all items for the requested
            /// employee.
            /// </summary>
            public List<ClenTridyVyberu1> JednotliveDruhyMezd { get; set; }
            public decimal DovolenaDny { get; set; }
            public decimal ZustatekDovolenaHodiny { get; set; }
            public decimal PrumerNaDovolenou { get; set; }
            public decimal Prevod { get; set; }
            public decimal RocniNarokNaDovolenou { get; set; }
            public decimal DenniUvazek { get; set; }
            public string KodZP { get; set; }
        }
    }
}
