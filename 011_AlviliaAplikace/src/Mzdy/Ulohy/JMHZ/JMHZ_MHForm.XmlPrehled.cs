/*
 * Builds monthly XML reports with LINQ to XML and stores a saved report record with its
 * per-employee rows. Two builder methods, one per schema namespace, create a "pvpoj" root with one
 * "prehled" child. They fill it section by section from the form's state (Hlavicka, rok, mesic,
 * Soucty and the employee lists), and the order of the Add calls sets the order of elements in the
 * output. UlozJmhzHlaseni takes a finished document, reads its header values back out, creates or
 * updates a JMHZHlaseni record, attaches the XML, rebuilds the employee rows and saves, showing
 * dialogs on failure instead of throwing. The static helpers at the end map an activity code on a
 * BezPriznakuDto form to a ScenarFormulareOsobyEnum value, report which scenarios are handled and
 * give each one a display text.
 */
using DevExpress.XtraEditors;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using Newtonsoft.Json;
using DevExpress.Xpo;
using System.Xml.Linq;
using Torravio.Framework;
using Alvilia.Aplikace.Core;
using System.Net.Sockets;
using System.Net.Mime;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Model;
using Torravio.Graphics;
using Alvilia.Aplikace.Forms;
using System.Runtime.Versioning;
using System.Xml.Schema;
using System.Linq.Expressions;
using DevExpress.Spreadsheet.Functions;
using System.Security.Cryptography.X509Certificates;
using DevExpress.XtraGrid.Columns;
using static Alvilia.Aplikace.Mzdy.JMHZHlaseni;
using System.Security;
using static Alvilia.Aplikace.Mzdy.Ulohy.JMHZ.JMHZ_MHForm;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        #region Vygenerování XML souborů

        /// <summary>
        /// Builds the document in the 2023 namespace from instance state: rok, mesic, Hlavicka,
        /// Soucty, MojiZamestnanci, MojiZachranari, ZamestnanciSeSlevou and DatumSestaveni must all
        /// be filled before the call. Every section is appended to the single prehled element, so
        /// moving a block changes where its element appears in the output.
        /// </summary>
        private XDocument VygenerujXML2024()
        {
            // Combining this XNamespace with + puts every element in the same namespace; the
            // attributes on prehled are added without a namespace.
            XNamespace ns = "http://schemas.cssz.cz/POJ/PVPOJ2023";

            // Nový XML dokument
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            doc.Add(new XElement(ns + "pvpoj"));
            // The root stays the only pvpoj element; every later lookup through root.Element(ns +
            // "prehled") depends on exactly one prehled existing under it.
            XElement root = doc.Root;

            #region Přidání Přehledu

            // Adds the prehled element that all the following sections are attached to.
            if (rok < 2024)
                root.Add(new XElement(ns + "prehled", new XAttribute("verze", "2023.0"), new XAttribute("typPrehledu", "N")));
            else
                root.Add(new XElement(ns + "prehled", new XAttribute("verze", "2023.0"), new XAttribute("typPrehledu", "N")));


            #endregion 

            #region Oblast pro hlavičkové údaje   

            root.Element(ns + "prehled").Add(                
                new XElement(ns + "okres",
                    new XElement(ns + "kodOSSZ", Hlavicka.KodOSSZ),
                    new XElement(ns + "nazevOSSZ", Hlavicka.NazevOSSZ)
                )
            );

            root.Element(ns + "prehled").Add(
                new XElement(ns + "obdobi",                    
                    new XElement(ns + "mesic",mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()),
                    new XElement(ns + "rok", rok)
                )
            );

            root.Element(ns + "prehled").Add(
                new XElement(ns + "zamestnavatel",
                    new XElement(ns + "vs", Hlavicka.VariabilniSymbol),
                    new XElement(ns + "IC", Company_ICO),
                    new XElement(ns + "nazev", Hlavicka.NazevOrganizace1),
                    new XElement(ns + "adresa",
                        new XElement(ns + "ulice", Hlavicka.Ulice),
                        new XElement(ns + "cisloDomu", Hlavicka.Cislo),
                        new XElement(ns + "obec", Hlavicka.Mesto),
                        new XElement(ns + "PSC", Hlavicka.PSC),
                        new XElement(ns + "stat", Hlavicka.Stat)
                    )
                )
            );

            #endregion

            #region Oblast pro výpočet pojistného    

            root.Element(ns + "prehled").Add(
                new XElement(ns + "pojistne")
            );

            // Finds the element just added by its local name; Descendants walks the tree in
            // document order, so FirstOrDefault returns it as long as no earlier element has the
            // same local name.
            var elmPojistne = root.Descendants().Where(p => p.Name.LocalName == "pojistne").FirstOrDefault();


            // The first pair is written only when MojiZamestnanci has entries and the second only
            // when MojiZachranari has entries, but the three totals below are written in every
            // case.
            if (MojiZamestnanci.Count > 0)
            {
                elmPojistne.Add(
                    new XElement(ns + "uhrnVymerovacichZakladuBezni", (int)Soucty.UhrnZakladu),
                    new XElement(ns + "pojistneZamestnavateleBezni", (int)Soucty.VysePojistnehoZaZamestnavatele)
                ); 
            }
            if (MojiZachranari.Count > 0)
            {
                elmPojistne.Add(
                    new XElement(ns + "uhrnVymerovacichZakladuZachranari", (int)Soucty.UhrnZakladuSeSlevou),
                    new XElement(ns + "pojistneZamestnavateleZachranari", (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele)
                );

            }

            // Each part is truncated before the two are added, e.g. 24800 and 1200 give 26000;
            // pojistneCelkem and the payment below reuse this int value.
            int pojistneZamestnavateleCelkem = (int)Soucty.VysePojistnehoZaZamestnavatele + (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele;
            elmPojistne.Add( new XElement(ns + "pojistneZamestnavateleCelkem", pojistneZamestnavateleCelkem) );

            // The employee share combines the regular and the discounted part the same way, e.g.
            // 7000 and 100 give 7100.
            int pojistneZamestnance = (int)Soucty.VysePojistnehoZaZamestnance + (int)Soucty.VyseSlevyPojistnehoZaZamestnance;
            elmPojistne.Add( new XElement(ns + "pojistneZamestnance", pojistneZamestnance) );

            // The overall total is the sum of the two int values above (26000 + 7100 = 33100 in
            // the example) rather than a new sum of Soucty.
            elmPojistne.Add(new XElement(ns + "pojistneCelkem", pojistneZamestnavateleCelkem + pojistneZamestnance));

            // Slevy
            XElement elmSleva = null;
            // The sleva element exists only when ZamestnanciSeSlevou has entries; otherwise
            // elmSleva stays null and the block below is skipped.
            if (ZamestnanciSeSlevou.Count > 0)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "sleva")
                );

                elmSleva = root.Descendants().Where(p => p.Name.LocalName == "sleva").FirstOrDefault();

            }


            if (elmSleva != null)
            {
                elmSleva.Add(
                    new XElement(ns + "pocetZamestnancu", ZamestnanciSeSlevou.Count),
                    new XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevou),
                    new XElement(ns + "pojistneSleva", (int)Soucty.CelkemSleva * -1)
                );

            }
            
            // Úhrada
            int finalniUhrada = pojistneZamestnavateleCelkem + pojistneZamestnance + ((int)Soucty.CelkemSleva);

            // The payment finalniUhrada adds CelkemSleva with its own sign: employer 26000,
            // employee 7100 and CelkemSleva -3000 give 30100.
            root.Element(ns + "prehled").Add(
                new XElement(ns + "pojistneUhrada", finalniUhrada)
            );


            #endregion

         
            #region Oblast pro bankovní spojení

            root.Element(ns + "prehled").Add(
                new XElement(ns + "platebniUdaje")
            );


            var elmPlatebniUdaje = root.Descendants().Where(p => p.Name.LocalName == "platebniUdaje").FirstOrDefault();

            // The account number from Hlavicka.BU is written unchanged.
            elmPlatebniUdaje.Add(
                new XElement(ns + "bankaCisloUctu", Hlavicka.BU)
            );


            #endregion


            #region Zoblast pro zpracovatele

            // The worker block is written only when ZpracovalPrijmeni is not null, so an empty
            // surname still produces it; a null first name or phone gives an empty element,
            // because XElement ignores null content.
            if (Hlavicka.ZpracovalPrijmeni != null)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "pracovnik")
                );

                var element = root.Descendants().Where(p => p.Name.LocalName == "pracovnik").FirstOrDefault();

                var Jmeno1 = this.Hlavicka.ZpracovalJmeno;
                var Prijmeni1 = this.Hlavicka.ZpracovalPrijmeni;
                var Telefon1 = this.Hlavicka.ZpracovalTelefon;

                element.Add(
                    new XElement(ns + "jmeno", Jmeno1),
                    new XElement(ns + "prijmeni", Prijmeni1),
                    new XElement(ns + "telefon", Telefon1)
                );
            }
            #endregion

            #region Oblast jurodických osob

            DateTime datumVytvoreni = new DateTime();

            // The explicit cast throws if DatumSestaveni.Data is null or holds a value of another
            // type, and this stops the whole build.
            datumVytvoreni =(DateTime)DatumSestaveni.Data;

            root.Element(ns + "prehled").Add(
                new XElement(ns + "datumVyplneni", this.VytvorDatum(datumVytvoreni))
               );

            #endregion

            #region Oblast pro slevu

            // One zamestnanec element is written per ZamestnanciSeSlevou entry, in list order,
            // under a single slevaZamestnanci element.
            if (ZamestnanciSeSlevou.Count > 0)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "slevaZamestnanci")
                );

                var elSlevaZamestnanci = root.Descendants().Where(p => p.Name.LocalName == "slevaZamestnanci").FirstOrDefault();

                foreach (var zam in ZamestnanciSeSlevou)
                {
                    elSlevaZamestnanci.Add(
                        new XElement(ns + "zamestnanec")
                    );

                    // The element added just above is the last zamestnanec in document order, so
                    // LastOrDefault finds it; the lookup scans the whole tree again on each pass.
                    var elZamestnanec = root.Descendants().Where(p => p.Name.LocalName == "zamestnanec").LastOrDefault();

                    // The birth number loses its slashes ("123456/7890" becomes "1234567890") and
                    // throws if RC is null; the birth date goes through VytvorDatum.
                    elZamestnanec.Add(
                        new XElement(ns + "jmeno", zam.Jmeno),
                        new XElement(ns + "prijmeni", zam.Prijmeni),
                        new XElement(ns + "rodneCislo", zam.RC.Replace("/", "")),
                        new XElement(ns + "datumNarozeni", this.VytvorDatum(zam.DatumNarozeni)),
                        new XElement(ns + "vymerovaciZaklad", (int)zam.ZakladSP),
                        new XElement(ns + "duvodSlevy", zam.DuvodSlevy5P[0]),
                        new XElement(ns + "kratsiPracovniDoba", zam.KratsiRozsahPracovniDoby.ToString("N2").Replace(",", "."))
                        );

                }

            }

            #endregion

            return doc;

        }



        /// <summary>
        /// Builds the 2025 variant. The section order matches VygenerujXML2024, but it uses the
        /// 2025 namespace and version, cleans up the street, postcode and worker fields, and uses
        /// the A/B element names. It also leaves the discounted part out of the employee share,
        /// adds a second discount block for ZamestnanciSlevaDuchodce and subtracts both discounts
        /// in the payment.
        /// </summary>
        private XDocument VygenerujXML2025()
        {
            XNamespace ns = "http://schemas.cssz.cz/POJ/PVPOJ2025";

            // Nový XML dokument
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            doc.Add(new XElement(ns + "pvpoj"));
            XElement root = doc.Root;

            #region Přidání Přehledu

            root.Add(new XElement(ns + "prehled", new XAttribute("verze", "2025.0"), new XAttribute("typPrehledu", "N")));

            #endregion

            #region Oblast pro hlavičkové údaje   

            root.Element(ns + "prehled").Add(
                new XElement(ns + "okres",
                    new XElement(ns + "kodOSSZ", Hlavicka.KodOSSZ),
                    new XElement(ns + "nazevOSSZ", Hlavicka.NazevOSSZ)
                )
            );

            root.Element(ns + "prehled").Add(
                new XElement(ns + "obdobi",
                    new XElement(ns + "mesic", mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()),
                    new XElement(ns + "rok", rok)
                )
            );
            
            // A null street becomes an empty string, so the ulice element is always written, even
            // if empty.
            var ulice = Hlavicka.Ulice ?? "";

            var psc = Hlavicka.PSC ?? "";
            // Spaces are removed from the postcode, so "110 00" becomes "11000"; a null value
            // becomes empty first.
            psc = psc.Replace(" ", "");
             
           
            root.Element(ns + "prehled").Add(
                new XElement(ns + "zamestnavatel",
                    new XElement(ns + "vs", Hlavicka.VariabilniSymbol),
                    new XElement(ns + "IC", Company_ICO ),
                    new XElement(ns + "nazev", Hlavicka.NazevOrganizace1),
                    new XElement(ns + "adresa",
                        new XElement(ns + "ulice", ulice),
                        new XElement(ns + "cisloDomu", Hlavicka.Cislo),
                        new XElement(ns + "obec", Hlavicka.Mesto),
                        new XElement(ns + "PSC", psc),
                        new XElement(ns + "stat", Hlavicka.Stat)
                    )
                )
            );

            #endregion

            #region Oblast pro výpočet pojistného    

            root.Element(ns + "prehled").Add(
                new XElement(ns + "pojistne")
            );

            var elmPojistne = root.Descendants().Where(p => p.Name.LocalName == "pojistne").FirstOrDefault();


            // The A pair depends on MojiZamestnanci and the B pair on MojiZachranari, as in the
            // 2024 method, while the totals that follow are always written.
            if (MojiZamestnanci.Count > 0)
            {
                elmPojistne.Add(
                    new XElement(ns + "zakladZamestnavateleA", (int)Soucty.UhrnZakladu),
                    new XElement(ns + "pojistneZamestnavateleA", (int)Soucty.VysePojistnehoZaZamestnavatele)
                );
            }
            if (MojiZachranari.Count > 0)
            {
                elmPojistne.Add(
                    new XElement(ns + "zakladZamestnavateleB", (int)Soucty.UhrnZakladuSeSlevou),
                    new XElement(ns + "pojistneZamestnavateleB", (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele)
                );

            }

            // The employer total is computed as in 2024, with each part truncated before adding.
            int pojistneZamestnavateleCelkem = (int)Soucty.VysePojistnehoZaZamestnavatele + (int)Soucty.VyseSlevyPojistnehoZaZamestnavatele;
            elmPojistne.Add(new XElement(ns + "pojistneZamestnavateleCelkem", pojistneZamestnavateleCelkem));


            // Both discount totals are sign-flipped here and later subtracted in pojistneUhrada:
            // employer 26000, employee 7000, CelkemSleva -3000 and a pensioner total of -500 give
            // 26000 + 7000 - 3000 - 500 = 29500.
            int UhrnSlevaManagement = (int)Soucty.CelkemSleva * -1;
            // Only VysePojistnehoZaZamestnance goes into the employee share here; the discounted
            // employee part is not added, unlike the 2024 method.
            int pojistneZamestnance = (int)Soucty.VysePojistnehoZaZamestnance;
            int pojistnehoSlevaDUchodce = (int)Soucty.UhrnPojistnehSlevaDUchodce * -1;
            
            

            elmPojistne.Add(new XElement(ns + "pojistneZamestnance", pojistneZamestnance));
            elmPojistne.Add(new XElement(ns + "pojistneCelkem", pojistneZamestnavateleCelkem + pojistneZamestnance));

            // Slevy
            XElement elmSleva = null;
            // slevaZamestnavatele is written only when ZamestnanciSeSlevou has entries and holds
            // the count, the discounted base and the flipped CelkemSleva.
            if (ZamestnanciSeSlevou.Count > 0)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "slevaZamestnavatele")
                );

                elmSleva = root.Descendants().Where(p => p.Name.LocalName == "slevaZamestnavatele").FirstOrDefault();

            }


            if (elmSleva != null)
            {
                elmSleva.Add(
                    new XElement(ns + "pocetZamestnancu", ZamestnanciSeSlevou.Count),
                    new XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevou),
                    new XElement(ns + "pojistneSleva", UhrnSlevaManagement)
                );
            }


            // Slevy duchodce
            XElement elmSlevaDuchodce = null;
            // slevyZamestnancu is written only when ZamestnanciSlevaDuchodce has entries; its
            // count comes from that list and its base from UhrnZakladuSeSlevouDuchodce.
            if (ZamestnanciSlevaDuchodce.Count > 0)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "slevyZamestnancu")
                );

                elmSlevaDuchodce = root.Descendants().Where(p => p.Name.LocalName == "slevyZamestnancu").FirstOrDefault();

            }

            if (elmSlevaDuchodce != null)
            {
                elmSlevaDuchodce.Add(
                    new XElement(ns + "pocetZamestnancu", ZamestnanciSlevaDuchodce.Count),
                    new XElement(ns + "uhrnVymerovacichZakladu", (int)Soucty.UhrnZakladuSeSlevouDuchodce),
                    new XElement(ns + "pojistneSleva", pojistnehoSlevaDUchodce)
                );

            }

            // Úhrada

            root.Element(ns + "prehled").Add(
                new XElement(ns + "pojistneUhrada", pojistneZamestnavateleCelkem + pojistneZamestnance - UhrnSlevaManagement - pojistnehoSlevaDUchodce)
            );

            #endregion
         

            #region Oblast pro bankovní spojení          

            root.Element(ns + "prehled").Add(
                new XElement(ns + "platebniUdaje")
            );


            var elmPlatebniUdaje = root.Descendants().Where(p => p.Name.LocalName == "platebniUdaje").FirstOrDefault();

            elmPlatebniUdaje.Add(
                new XElement(ns + "bankaCisloUctu", Hlavicka.BU)
            );


            #endregion
      

            #region Zoblast pro zpracovatele

            // As in 2024, the block depends only on ZpracovalPrijmeni being non-null.
            if (Hlavicka.ZpracovalPrijmeni != null)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "pracovnik")
                );

                var element = root.Descendants().Where(p => p.Name.LocalName == "pracovnik").FirstOrDefault();

                // Null or whitespace-only values become empty strings and the rest are trimmed;
                // the phone also loses inner spaces, so " 777 123 456 " becomes "777123456".
                var Jmeno1 = string.IsNullOrWhiteSpace(this.Hlavicka.ZpracovalJmeno) ? "" : this.Hlavicka.ZpracovalJmeno.Trim();
                var Prijmeni1 = string.IsNullOrWhiteSpace(this.Hlavicka.ZpracovalPrijmeni) ? "" : this.Hlavicka.ZpracovalPrijmeni.Trim();
                var Telefon1 = string.IsNullOrWhiteSpace(this.Hlavicka.ZpracovalTelefon) ? "" : this.Hlavicka.ZpracovalTelefon.Trim().Replace(" ", "");

                element.Add(
                    new XElement(ns + "jmeno", Jmeno1),
                    new XElement(ns + "prijmeni", Prijmeni1),
                    new XElement(ns + "telefon", Telefon1)
                );
            }
            #endregion

            #region Oblast jurodických osob

            DateTime datumVytvoreni = new DateTime();

            // The same cast as in the 2024 method, which throws on a null or non-DateTime value.
            datumVytvoreni = (DateTime)DatumSestaveni.Data;

            root.Element(ns + "prehled").Add(
                new XElement(ns + "datumVyplneni", this.VytvorDatum(datumVytvoreni))
               );

            #endregion

            #region Oblast pro slevu

            if (ZamestnanciSeSlevou.Count > 0)
            {
                root.Element(ns + "prehled").Add(
                    new XElement(ns + "slevaZamestnanci")
                );

                var elSlevaZamestnanci = root.Descendants().Where(p => p.Name.LocalName == "slevaZamestnanci").FirstOrDefault();

                foreach (var zam in ZamestnanciSeSlevou)
                {
                    elSlevaZamestnanci.Add(
                        new XElement(ns + "zamestnanec")
                    );

                    // Finds the zamestnanec element just added, as in the 2024 loop; the same
                    // birth number, discount reason and decimal-point handling follow.
                    var elZamestnanec = root.Descendants().Where(p => p.Name.LocalName == "zamestnanec").LastOrDefault();

                    elZamestnanec.Add(
                        new XElement(ns + "jmeno", zam.Jmeno),
                        new XElement(ns + "prijmeni", zam.Prijmeni),
                       
                        new XElement(ns + "rodneCislo", zam.RC.Replace("/", "")),

                        new XElement(ns + "datumNarozeni", this.VytvorDatum(zam.DatumNarozeni)),
                        new XElement(ns + "vymerovaciZaklad", (int)zam.ZakladSP),
                        new XElement(ns + "duvodSlevy", zam.DuvodSlevy5P[0]),
                        new XElement(ns + "kratsiPracovniDoba", zam.KratsiRozsahPracovniDoby.ToString("N2").Replace(",", ".")) 
                        );
                }
            }

            #endregion

            return doc;

        }

        #endregion

        /// <summary>
        /// Formats a date as year-month-day with the month and day padded to two digits, so 5 March
        /// 2024 gives "2024-03-05"; the year is not padded and the time of day is dropped.
        /// </summary>
        private string VytvorDatum(DateTime datum)
        {
            string vysl = datum.Year.ToString() + "-" +(datum.Month < 10 ? "0" + datum.Month.ToString() : datum.Month.ToString())
                + "-" + (datum.Day < 10 ? "0" + datum.Day.ToString() : datum.Day.ToString());

            return vysl;

        }

        #region Další formuláře

        /// <summary>
        /// Saves a finished document as a JMHZHlaseni record and returns it. It returns null when
        /// the document is null, when a regular report for the same period already exists, or when
        /// anything fails, so callers cannot tell these cases apart. Period, ids and the form count
        /// are read from the document itself, not from the form fields.
        /// </summary>
        private JMHZHlaseni UlozJmhzHlaseni(
            XDocument document,
            JMHZZpusobOdeslaniEnum zpusobOdeslani,
            JMHZStavHlaseniEnum stav,
            string nazevSouboru,
            string ulozenaCesta = null,
            int? vrepZpravaOid = null,
            string correlationId = null)
        {
            if (document == null)
                return null;

            try
            {
                // Every read and write goes through this one DatovyProstor; nothing is stored
                // until space.Save below, and the using block disposes it on every path.
                using (var space = new DatovyProstor<JMHZHlaseni>(null, true))
                {
                    var rok = DejJmhzIntHlavickaHodnotu(document, "rok");
                    var mesic = DejJmhzIntHlavickaHodnotu(document, "mesic");
                    var idPodani = DejJmhzHlavickaHodnotu(document, "idPodani");
                    var typPodaniText = DejJmhzHlavickaHodnotu(document, "typPodani");
                    var variabilniSymbol = DejJmhzHlavickaHodnotu(document, "variabilniSymbol");
                    var typPodani = DejTypPodaniHlaseni(typPodaniText);
                    // A regular submission (R_Řádné) has no IdRadnehoPodani; any other type takes
                    // the document's own idPodani as that reference.
                    var idRadnehoPodani = typPodani == JMHZTypPodaniEnum.R_Řádné ? null : idPodani;

                    // A record found here is updated in place; the duplicate check below runs only
                    // when none is found.
                    var hlaseni = NajdiAktualizovatelneJmhzHlaseni(space, typPodani);
                    var noveHlaseni = hlaseni == null;

                    // When a new record would repeat an existing regular report for the same year,
                    // month and variable symbol, a warning is shown and nothing is saved.
                    if (noveHlaseni
                        && ExistujeRadneJmhzHlaseni(space, typPodani, rok, mesic, variabilniSymbol))
                    {
                        SupervisorCore.ShowDialogMessage($"Řádné hlášení za období {mesic}/{rok} už je vytvořené. Nový záznam JMHZ hlášení nebyl uložen. Opravné hlášení nebo storno vytvořte z knihy JMHZ hlášení.", icon: AXDialogIcons.Warning);
                        return null;
                    }

                    if (hlaseni == null)
                        hlaseni = new JMHZHlaseni(space.Session);

                    hlaseni.Rok = rok;
                    hlaseni.Mesic = mesic;
                    hlaseni.VariabilniSymbol = variabilniSymbol;
                    hlaseni.TypPodani = typPodani;
                    hlaseni.IdPodani = idPodani;
                    hlaseni.IdRadnehoPodani = idRadnehoPodani;
                    // The correction number is computed for new records and for existing ones
                    // where it is still 0; a nonzero value already stored is kept.
                    if (noveHlaseni || hlaseni.PoradiOpravy == 0)
                        hlaseni.PoradiOpravy = VypocitejPoradiOpravy(space, typPodani, rok, mesic, variabilniSymbol, idRadnehoPodani);
                    hlaseni.ZpusobOdeslani = zpusobOdeslani;
                    hlaseni.Stav = stav;
                    hlaseni.DatumVygenerovani = DateTime.Now;
                    // DatumOdeslani is set only when the state is Odesláno; otherwise any previous
                    // value stays.
                    if (stav == JMHZStavHlaseniEnum.Odesláno)
                        hlaseni.DatumOdeslani = DateTime.Now;
                    hlaseni.CorrelationID = correlationId;
                    hlaseni.PocetFormularu = DejJmhzIntHlavickaHodnotu(document, "formularePocetCelkem");
                    // The stored file name prefers ulozenaCesta when it is given, while the
                    // attachment below is always named from nazevSouboru.
                    hlaseni.NazevSouboru = ulozenaCesta ?? nazevSouboru;

                    // The linked message is loaded in the same session, so it is saved together
                    // with the record.
                    if (vrepZpravaOid != null)
                        hlaseni.VREPZprava = space.Session.GetObjectByKey<VREPZprava>(vrepZpravaOid.Value);

                    using (var xmlStream = new MemoryStream())
                    {
                        document.Save(xmlStream);
                        // Rewinding the stream after Save lets PrilozSoubor read the XML from its
                        // start; without it the stream would be at its end.
                        xmlStream.Position = 0;
                        // For an existing record the old attachments are cleared before the new
                        // one is attached, so these two calls must stay in this order.
                        if (!noveHlaseni)
                            OdstranStareJmhzXmlPrilohy(hlaseni);
                        hlaseni.PrilozSoubor(xmlStream, DejNazevJmhzXmlPrilohy(nazevSouboru));
                    }

                    // Only a storno that has actually been sent marks the regular report named by
                    // idRadnehoPodani.
                    if (typPodani == JMHZTypPodaniEnum.S_Storno && stav == JMHZStavHlaseniEnum.Odesláno)
                        OznacRadneHlaseniJakoStornovane(space, idRadnehoPodani);

                    // The employee rows are rebuilt before Save, so they are stored in the same
                    // commit as the report.
                    AktualizujHlaseniZamestnancu(space, hlaseni);

                    // A failed save is turned into an exception so that it reaches the catch below
                    // and ends in the same log, warning and null result.
                    if (!space.Save(true))
                        throw space.Exception ?? new Exception("Nepodařilo se uložit JMHZ hlášení.");

                    // The Oid is read after Save, when a newly created record has been given its
                    // key.
                    nacteneJmhzHlaseniOid = hlaseni.Oid;
                    return hlaseni;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged as warnings and the user is told that the XML exists but
                // the record was not stored.
                SupervisorCore.LogException(ex, LogSeverityEnum.BusinessProcessWarning);
                SupervisorCore.ShowDialogMessage("XML bylo vytvořeno, ale nepodařilo se uložit záznam JMHZ hlášení v ERP.", icon: AXDialogIcons.Warning);
                return null;
            }
        }
        /// <summary>
        /// Replaces the employee rows of a report: existing rows are always deleted first, so a
        /// storno ends with none. Then one ZamestnanecHlaseni is added per non-null form in
        /// FormulareBezPriznaku whose employee NajdiZamestnanceProHlaseni finds; forms with no
        /// matching employee are skipped without notice.
        /// </summary>
        private void AktualizujHlaseniZamestnancu(
            DatovyProstor<JMHZHlaseni> prostor,
            JMHZHlaseni hlaseni)
        {
            if (prostor == null || hlaseni == null)
                return;

            OdstranStareJmhzHlaseniZamestnancu(hlaseni);

            if (hlaseni.TypPodani == JMHZTypPodaniEnum.S_Storno)
                return;

            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0)
                return;

            foreach (var formular in FormulareBezPriznaku.Where(x => x != null))
            {
                var zamestnanec = NajdiZamestnanceProHlaseni(prostor, formular);

                if (zamestnanec == null)
                    continue;

                var zamestnanecHlaseni = new ZamestnanecHlaseni(prostor.Session) {
                    Zamestnanec = zamestnanec,
                    TypHlaseni = ZamestnanecHlaseniTypEnum.JMHZ,
                    Datum = hlaseni.DatumOdeslani ?? hlaseni.DatumVygenerovani,
                    Nazev = VytvorNazevJmhzHlaseniZamestnance(hlaseni),
                    Stav = hlaseni.Stav.ToString(),
                    ZpusobOdeslani = hlaseni.ZpusobOdeslani.ToString(),
                    IdFormulare = formular.IdFormulare,
                    IkMpsv = formular.Identifikace?.IkMpsv,
                    IdPpv = formular.Identifikace?.IdPpv,
                    JMHZHlaseni = hlaseni
                };
                // The type text has underscores turned into spaces, so R_Řádné becomes "R Řádné".
                zamestnanecHlaseni.DoplnInformaceOHlaseni(hlaseni.TypPodani.ToString().Replace('_', ' '), prostor.Session);
                hlaseni.HlaseniZamestnancu.Add(zamestnanecHlaseni);
            }
        }

        private static void OdstranStareJmhzHlaseniZamestnancu(JMHZHlaseni hlaseni)
        {
            if (hlaseni?.HlaseniZamestnancu == null)
                return;

            // ToList copies the rows first, so the loop does not enumerate the collection that
            // Delete may change.
            foreach (var existujici in hlaseni.HlaseniZamestnancu.ToList())
                existujici.Delete();
        }

        #endregion

        #region Formuláře 20-26 (podrobné)

        /// <summary>
        /// The code is trimmed and uppercased with null treated as empty, so " k " maps like "K".
        /// Letter codes K, N to S and M and the numeric codes 10 to 14 get their own scenarios;
        /// anything else, including empty, gives BezPriznaku. No code maps to Vezen or
        /// OdlozenyPrijem.
        /// </summary>
        private static ScenarFormulareOsobyEnum UrciScenarFormulareOsoby(string druhCinnosti)
        {
            switch ((druhCinnosti ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "K":
                case "N":
                case "O":
                case "P":
                case "Q":
                case "R":
                case "S":
                    return ScenarFormulareOsobyEnum.CinnostKS;
                case "M":
                    return ScenarFormulareOsobyEnum.Pestoun;
                case "10":
                    return ScenarFormulareOsobyEnum.OzpTpp;
                case "11":
                case "13":
                case "14":
                    return ScenarFormulareOsobyEnum.JinyPrijem;
                case "12":
                    return ScenarFormulareOsobyEnum.MezinarodniPronajemSily;
                default:
                    return ScenarFormulareOsobyEnum.BezPriznaku;
            }
        }

        /// <summary>
        /// Picks a form's scenario in priority order: an OdlozenyPrijem scenario on the form wins,
        /// then a non-blank DruhCinnosti mapped by UrciScenarFormulareOsoby, then the form's own
        /// Scenar; a null form gives BezPriznaku.
        /// </summary>
        private static ScenarFormulareOsobyEnum DejScenarFormulareOsoby(BezPriznakuDto formular)
        {
            if (formular?.Scenar == ScenarFormulareOsobyEnum.OdlozenyPrijem)
                return ScenarFormulareOsobyEnum.OdlozenyPrijem;

            if (!string.IsNullOrWhiteSpace(formular?.Identifikace?.DruhCinnosti))
                return UrciScenarFormulareOsoby(formular.Identifikace.DruhCinnosti);

            return formular?.Scenar ?? ScenarFormulareOsobyEnum.BezPriznaku;
        }

        /// <summary>
        /// Only BezPriznaku, CinnostKS and OdlozenyPrijem count as handled; every other scenario
        /// returns false.
        /// </summary>
        private static bool JeImplementovanyScenarFormulareOsoby(ScenarFormulareOsobyEnum scenar)
        {
            return scenar == ScenarFormulareOsobyEnum.BezPriznaku
                || scenar == ScenarFormulareOsobyEnum.CinnostKS
                || scenar == ScenarFormulareOsobyEnum.OdlozenyPrijem;
        }

        /// <summary>
        /// Gives the display text for a scenario; BezPriznaku and any value not listed fall to the
        /// default "bez příznaku".
        /// </summary>
        private static string PopisScenareFormulareOsoby(ScenarFormulareOsobyEnum scenar)
        {
            switch (scenar)
            {
                case ScenarFormulareOsobyEnum.CinnostKS:
                    return "činnost KS";
                case ScenarFormulareOsobyEnum.Pestoun:
                    return "pěstoun";
                case ScenarFormulareOsobyEnum.Vezen:
                    return "vězeň";
                case ScenarFormulareOsobyEnum.MezinarodniPronajemSily:
                    return "mezinárodní pronájem pracovní síly";
                case ScenarFormulareOsobyEnum.JinyPrijem:
                    return "jiný příjem";
                case ScenarFormulareOsobyEnum.OzpTpp:
                    return "OZP v teoretické a praktické přípravě";
                case ScenarFormulareOsobyEnum.OdlozenyPrijem:
                    return "odložený příjem";
                default:
                    return "bez příznaku";
            }
        }
        #endregion

    }

}
