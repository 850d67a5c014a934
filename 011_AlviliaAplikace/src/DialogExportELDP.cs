/*
 * Builds the ELDP XML report from the ELDP records whose keys are in KliceELDP, then saves it to a
 * folder or sends it as an ISDS data message or a VREP message. Each of the three button handlers
 * calls VygenerujXML. VygenerujXML first calls NactiHlavickoveUdaje to fill the shared Hlavicka
 * header from the licence-holder company and the newest payroll report header, then writes one
 * eldp09 element per record. The target folder is stored in a CestaKSouboru row keyed by
 * koduloziste: Init reads it and the folder picker writes it. DejData builds the same employee
 * data as flat rows for the report data source.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit.API.Native;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// A report form over ELDP records that also acts as the export dialog; the caller must set
    /// KliceELDP before Init runs, because Init counts it.
    /// </summary>
    public class DialogExportELDP : FormSestavaTyp2<ELDP>
    {

        private AXButtonDataField ButtonExportovat;
        private AXButtonDataField ButtonPoslatPresISDS;
        private AXButtonDataField ButtonPoslatPresVREP;
        private AXTextDataField TxtBoxPocetDL;
        private AXTextDataField NazevSouboru;

        /// <summary>
        /// Key of the CestaKSouboru row that holds the export folder; Init and
        /// NazevSouboru_LinkOpened both look the row up by this code.
        /// </summary>
        static string koduloziste = "komunikaceSP";

        /// <summary>
        /// These initialisers read the licence-holder company once, when the dialog is constructed;
        /// the street and number stay empty until NactiHlavickoveUdaje splits the address.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string ZamestnaniMalehoRozsahu { get; set; } = "N";
        public string Company_Street { get; set; } = string.Empty;
        public string Company_Street_Number { get; set; } = string.Empty;
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";

        new Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
        string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;

        public DialogExportELDP(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            ButtonExportovat = new AXButtonDataField(this, null);
            ButtonExportovat.Name = "ButtonVybavit";
            ButtonExportovat.Caption = "Exportovat do XML"; ;
            ButtonExportovat.Clicked += ButtonExportovat_Clicked;
            Add(ButtonExportovat);

            ButtonPoslatPresISDS = new AXButtonDataField(this, null);
            ButtonPoslatPresISDS.Name = "ButtonPoslatPresISDS";
            ButtonPoslatPresISDS.Caption = "Poslat přes ISDS";
            ButtonPoslatPresISDS.Clicked += ButtonPoslatPresISDS_Clicked;
            Add(ButtonPoslatPresISDS);

            ButtonPoslatPresVREP = new AXButtonDataField(this, null);
            ButtonPoslatPresVREP.Name = "ButtonPoslatPresVREP";
            ButtonPoslatPresVREP.Caption = "Poslat přes VREP";
            ButtonPoslatPresVREP.Clicked += ButtonPoslatPresVREP_Clicked;
            Add(ButtonPoslatPresVREP);

            TxtBoxPocetDL = new AXTextDataField(this, "TxtBoxPocetDL");
            TxtBoxPocetDL.Caption = "ELDP k exportu";
            // Enumerable.Count throws ArgumentNullException if KliceELDP is still null here, so
            // the list must be assigned before the form is initialised.
            TxtBoxPocetDL.Data = KliceELDP.Count();
            Add(TxtBoxPocetDL);

            NazevSouboru = new AXTextDataField(this, "cesta");

            NazevSouboru.Caption = "Cesta k souboru";
            NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            Add(NazevSouboru);

            // Without a data space the path field starts empty, and the export button then refuses
            // to save until a folder is picked.
            if (DataSpace != null)
            {

                NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();

            }

        }

        /// <summary>
        /// Sends the generated XML as a general VREP data message with no try/catch around it; the
        /// subject is "ELDP " followed by today's date as dd.MM.yyyy.
        /// </summary>
        private async void ButtonPoslatPresVREP_Clicked(object sender, EventArgs e)
        {

            XDocument xml = VygenerujXML();
            if (xml != null)
            {
                // The VREP call takes an XmlDocument, so the LINQ-to-XML document is converted
                // first.
                var xmlDoc = BLKomunikaceMzdy.ToXmlDocument(xml);
                var predmet = "ELDP " + DateTime.Today.ToString("dd.MM.yyyy");
                await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.ObecnaDatovaZprava, null, xmlDoc, null, predmet);
            }
            else
            {
                SupervisorCore.ShowDialogMessage("XML soubor nebyl vygenerován. Opravte příslušné chyby a zkuste operaci znovu.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
            }

        }
        /// <summary>
        /// Opened from the path field's link; it lets the user pick a folder, shows it in the field
        /// and stores it so the next Init shows it again.
        /// </summary>
        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {

            using (var fbd = new FolderBrowserDialog())
            {
                DialogResult result = fbd.ShowDialog();

                if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    NazevSouboru.Data = fbd.SelectedPath;

                    // The choice is written through a session of its own, separate from the form's
                    // data space, and a new row keyed by koduloziste is created the first time.
                    using (var session = SupervisorCore.GetSession())
                    {

                        var cesta = session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();
                        if (cesta == null)
                        {
                            cesta = new CestaKSouboru(session) { Kod = koduloziste };
                        }
                        cesta.Cesta = fbd.SelectedPath;
                        cesta.Save();
                    }

                }

            }

        }

        public string Company_VS { get; set; }
        public string Company_ICO { get; set; }

        /// <summary>
        /// Header data shared by the XML builder and DejObjektPopisu; it holds only what the last
        /// NactiHlavickoveUdaje call wrote.
        /// </summary>
        HlavickoveUdaje Hlavicka = new HlavickoveUdaje();
        /// <summary>
        /// Copies the company identity and split address into Hlavicka, then takes the social
        /// security office, pay day, account, contact person and variable symbol from the newest
        /// HlavickaHlaseniMzdy header.
        /// </summary>
        private void NactiHlavickoveUdaje()
        {

            var Ulice = string.Empty;
            var Cislo = string.Empty;
            // The street and house number are derived from the company seat address by
            // DejUliciACislo, because the header keeps them apart.
            DejUliciACislo(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo, ref Ulice, ref Cislo);

            this.Company_Street = Ulice;
            this.Company_Street_Number = Cislo;

            Hlavicka.NazevOrganizace1 = this.Company_Name;
            Hlavicka.ICO = this.Company_ID;

            Hlavicka.Cislo = this.Company_Street_Number;
            Hlavicka.Ulice = this.Company_Street;
            Hlavicka.Mesto = this.Company_City;
            Hlavicka.Stat = this.Company_Country;
            Hlavicka.PSC = this.Company_Postal_Code;



            using (var datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
            {

                // The list is sorted newest first, so FirstOrDefault returns the newest header by
                // year and month. It is null when no header exists, and then the office and payer
                // fields in Hlavicka stay unset.
                var hlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();

                if (hlavicka == null)
                {
                    hlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().LastOrDefault();
                }

                // With no payroll header stored, the office fields stay at their defaults and the
                // dep attribute in the XML becomes an empty string.
                if (hlavicka != null)
                {
                    Hlavicka.NazevOSSZ = hlavicka.NazevOSSZ;
                    Hlavicka.KodOSSZ = hlavicka.KodOSSZ;
                    Hlavicka.VyplatniDen = hlavicka.VyplatniDen;
                    Hlavicka.BU = hlavicka.BU;
                    Hlavicka.ZpracovalPrijmeni = hlavicka.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = hlavicka.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = hlavicka.KontaktniTelefon;
                    Hlavicka.VariabilniSymbol = hlavicka.VariabilniSymbolSP;
                    // Company_VS mirrors the variable symbol so that it is also reachable as a
                    // property of the form.
                    Company_VS = Hlavicka.VariabilniSymbol;
                }
            }

        }

        /// <summary>
        /// Plain holder for the report header; NactiHlavickoveUdaje fills it only in part, so
        /// fields such as KodSazby, PocetZamestnancu and DatumPlatby keep their default values.
        /// </summary>
        public class HlavickoveUdaje
        {
            public string NazevOSSZ { get; set; }
            public string KodOSSZ { get; set; }
            public int VyplatniDen { get; set; }
            public string NazevOrganizace1 { get; set; }
            public string NazevOrganizace2 { get; set; }
            public string Ulice { get; set; }
            public string Cislo { get; set; }
            public string PSC { get; set; }
            public string Mesto { get; set; }
            public string Stat { get; set; }
            public string VariabilniSymbol { get; set; }
            public int KodSazby { get; set; }
            public string ICO { get; set; }
            public int PocetZamestnancu { get; set; }
            public DateTime DatumPlatby { get; set; }
            public string BU { get; set; }
            public string ZpracovalPrijmeni { get; set; }
            public string ZpracovalJmeno { get; set; }
            public string ZpracovalTelefon { get; set; }
        }

        /// <summary>
        /// Flat row for one ELDP, as returned by DejData; the address parts start empty and DejData
        /// fills them from Adresa after the query has run.
        /// </summary>
        public class MujZamestnanec
        {
            public string Prijmeni { get; set; }
            public string Jmeno { get; set; }
            public string Titul { get; set; }
            public PostovniAdresa Adresa { get; set; }
            public string Ulice { get; set; }
            public string Cislo { get; set; }
            public string Obec { get; set; }
            public string Posta { get; set; }
            public string PSC { get; set; }
            public string Stat { get; set; }
            public string RodneCislo { get; set; }
            public DateTime? DatumNarozeni { get; set; }
            public string RodnePrijmeni { get; set; }
            public string MistoNarozeni { get; set; }
            /// <summary>
            /// The constructor sets an empty collection, but DejData replaces it with the ELDP's
            /// own Prubeh collection, so both refer to the same rows.
            /// </summary>
            public XPCollection<RadekELDP> Prubeh { get; set; }
            public string Email { get; set; }

            public MujZamestnanec()
            {
                Prubeh = new XPCollection<RadekELDP>();
            }

        }

        /// <summary>
        /// Reloads the header, then projects each selected ELDP into a MujZamestnanec row.
        /// </summary>
        public override IList DejData()
        {
            NactiHlavickoveUdaje();

            // Only ELDP records whose Oid is in KliceELDP are included; the address is carried
            // over as the PostovniAdresa object and split in the loop below.
            var mujSeznamZamestnancu = DejQuery().Where(eldp => this.KliceELDP.Contains(eldp.Oid)).Select(eldp => new MujZamestnanec
            {
                Prijmeni = eldp.Zamestnanec.Osoba.Prijmeni,
                Jmeno = eldp.Zamestnanec.Osoba.Jmeno,
                Titul = eldp.Zamestnanec.Osoba.Titul ?? string.Empty,
                Adresa = eldp.Zamestnanec.Osoba.SoukromaVazba.Sidlo,
                Ulice = string.Empty,
                Cislo = string.Empty,
                Obec = string.Empty,
                Posta = string.Empty,
                PSC = string.Empty,
                Stat = string.Empty,
                RodneCislo = eldp.Zamestnanec.Osoba.RodneCislo,
                DatumNarozeni = eldp.Zamestnanec.Osoba.DatumNarozeni,
                RodnePrijmeni = eldp.Zamestnanec.Osoba.RodnePrijmeni,
                MistoNarozeni = eldp.Zamestnanec.Osoba.MistoNarozeni,
                Prubeh = eldp.Prubeh,
                Email = eldp.Zamestnanec.Osoba.SoukromaVazba.Email.Email
            }).ToList();

            // The street and number split runs in memory, after ToList, because DejUliciACislo is
            // a C# method that a query cannot call.
            foreach (var eldp in mujSeznamZamestnancu)
            {
                string zUlice = string.Empty;
                string zCislo = string.Empty;
                DejUliciACislo(eldp.Adresa, ref zUlice, ref zCislo);
                string eldpUlice = zUlice;
                eldp.Ulice = eldpUlice;
                eldp.Cislo = zCislo;

                // The post office is turned to text with ToString, unlike VygenerujXML, which
                // reads its Posta property.
                eldp.Posta = eldp.Adresa.Posta == null ? string.Empty : eldp.Adresa.Posta.ToString();
                eldp.Obec = eldp.Adresa.Obec ?? string.Empty;
                eldp.PSC = eldp.Adresa.PSC ?? string.Empty;
                // A missing country falls back to the code "CZ", as in the XML address.
                eldp.Stat = eldp.Adresa.Zeme == null ? "CZ" : eldp.Adresa.Zeme.Kod;
            }

            return mujSeznamZamestnancu;
        }

        /// <summary>
        /// Returns the whole RELDP document, or null as soon as a record lacks a birth surname; in
        /// that case an error dialog has already been shown and no partial document is returned.
        /// </summary>
        private XDocument VygenerujXML()
        {
            XNamespace ns = "http://schemas.cssz.cz/ELDP09";

            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

            // Every eldp09 element is appended under this root in the ELDP09 namespace, with
            // version "2009.1".
            document.Add(new XElement(ns + "RELDP", new XAttribute("version", "2009.1")));

            XElement root = document.Root;

            int i = 0;

            NactiHlavickoveUdaje();

            // Keys with no matching record are skipped and consume no sequence number.
            foreach (var ELDP in this.KliceELDP)
            {
                var zaznam = DatovyProstor.Session.GetObjectByKey<ELDP>(ELDP);

                if (zaznam != null)
                {

                    if (string.IsNullOrEmpty(zaznam.Zamestnanec.Osoba.RodnePrijmeni))
                    {
                        SupervisorCore.ShowDialogMessage($"Zaměstnanec {zaznam.Zamestnanec.Osoba.Jmeno} {zaznam.Zamestnanec.Osoba.Prijmeni} nemá zadáno rodné příjmení ", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                        return null;
                    }

                    // sqnr counts only the records written, starting at 1, so with keys for three
                    // existing records the values are 1, 2 and 3.
                    i++;
                    // typ is the enum's numeric value padded to two digits (3 gives "03", 12 stays
                    // "12"); dre carries the original ELDP's creation date only when typ is above
                    // 10, so 10 itself gets an empty value.
                    root.Add(new XElement(ns + "eldp09",
                        new XAttribute("sqnr", i),
                        new XAttribute("yer", zaznam.Rok),
                        new XAttribute("typ", (int)zaznam.Typ < 10 ? "0" + ((int)zaznam.Typ).ToString() : ((int)zaznam.Typ).ToString()),
                         new XAttribute("dre", (int)zaznam.Typ > 10 ? UpravDatumProXML(zaznam.DatumVyhotoveniPuvodnihoELDP) : ""),
                        new XAttribute("dep", Hlavicka.KodOSSZ ?? string.Empty)
                        ));

                    // Add appends at the end of the document, so the last eldp09 in document order
                    // is the element just created; client and items below are found the same way.
                    var eldp09 = root.Descendants().Where((XElement p) => p.Name.LocalName == "eldp09").LastOrDefault();

                    // bno is the birth number with every slash removed.
                    eldp09.Add(new XElement(ns + "client",
                        new XAttribute("bno", zaznam.Zamestnanec.Osoba.RodneCislo.Replace("/", ""))));

                    var client = root.Descendants().Where((XElement p) => p.Name.LocalName == "client").LastOrDefault();

                    client.Add(new XElement(ns + "name",
                        new XAttribute("sur", zaznam.Zamestnanec.Osoba.Prijmeni),
                          new XAttribute("fir", zaznam.Zamestnanec.Osoba.Jmeno),
                        new XAttribute("tit", zaznam.Zamestnanec.Osoba.Titul ?? string.Empty)));

                    PostovniAdresa adresa = zaznam.Zamestnanec.Osoba.SoukromaVazba.Sidlo;
                    string street_number = string.Empty;
                    string street = string.Empty;
                    // The post office name falls back to the municipality and is cut to its first
                    // five characters, so a municipality name of seven letters keeps only five.
                    string post = adresa?.Posta?.Posta ?? string.Empty;
                    if (string.IsNullOrEmpty(post)) post = adresa?.Obec ?? string.Empty;
                    if (post.Length > 5) post = post.Substring(0, 5);
                    string psc = adresa?.PSC ?? string.Empty;
                    string cnt = adresa?.Zeme == null ? "CZ" : adresa.Zeme.Kod;
                    DejUliciACislo(adresa, ref street, ref street_number);

                    client.Add(new XElement(ns + "adr",
                        new XAttribute("cit", adresa?.Obec ?? string.Empty),
                        new XAttribute("str", street),
                        new XAttribute("num", street_number),
                       new XAttribute("pos", post),
                       new XAttribute("pnu", psc),
                       new XAttribute("cnt", cnt)));

                    // DatumNarozeni must have a value; reading Value on an empty nullable throws
                    // InvalidOperationException.
                    client.Add(new XElement(ns + "birth",
                        new XAttribute("dat", UpravDatumProXML(zaznam.Zamestnanec.Osoba.DatumNarozeni.Value)),
                        new XAttribute("nam", zaznam.Zamestnanec.Osoba.RodnePrijmeni ?? string.Empty),
                        new XAttribute("cit", zaznam.Zamestnanec.Osoba.MistoNarozeni ?? string.Empty)));



                    // These totals over all rows go into the items header; sinc is the sum of the
                    // assessment bases truncated to an int, so 1000.75 plus 2000.50 gives 3001.
                    var sdex = zaznam.Prubeh.Sum(x => x.VylouceneDny);
                    var sinc = zaznam.Prubeh.Sum(x => x.VymerovaciZaklad);
                    var sdar = zaznam.Prubeh.Sum(x => x.DobyOdectu);


                    eldp09.Add(new XElement(ns + "items",
                        new XAttribute("coun", zaznam.Prubeh.Count.ToString()),
                        new XAttribute("sdex", sdex.ToString()),
                        new XAttribute("sinc", ((int)sinc).ToString()),
                        new XAttribute("sdar", sdar.ToString())));

                    var items = root.Descendants().Where((XElement p) => p.Name.LocalName == "items").LastOrDefault();

                    // Rows are numbered from 1 in collection order; dex and dar stay empty when
                    // their count is 0, and each month flag is "X" or an empty string.
                    int radek = 0;
                    foreach (var item in zaznam.Prubeh)
                    {
                        radek++;
                        items.Add(new XElement(ns + "t1",
                            new XAttribute("row", radek.ToString()),
                            new XAttribute("cod", item.Kod),
                            new XAttribute("sre", item.MR ? "A" : "N"),
                            new XAttribute("fro", UpravDatumProXML(item.DatumOd)),
                            new XAttribute("to", UpravDatumProXML(item.DatumDo)),
                            new XAttribute("din", item.ZapocteneDny.ToString()),
                            new XAttribute("m1", item.M1 ? "X" : ""),
                            new XAttribute("m2", item.M2 ? "X" : ""),
                              new XAttribute("m3", item.M3 ? "X" : ""),
                            new XAttribute("m4", item.M4 ? "X" : ""),
                               new XAttribute("m5", item.M5 ? "X" : ""),
                            new XAttribute("m6", item.M6 ? "X" : ""),
                              new XAttribute("m7", item.M7 ? "X" : ""),
                            new XAttribute("m8", item.M8 ? "X" : ""),
                               new XAttribute("m9", item.M9 ? "X" : ""),
                            new XAttribute("m10", item.M10 ? "X" : ""),
                              new XAttribute("m11", item.M11 ? "X" : ""),
                            new XAttribute("m12", item.M12 ? "X" : ""),
                              new XAttribute("m13", item.M112 ? "X" : ""),
                            new XAttribute("inc", ((int)item.VymerovaciZaklad).ToString()),
                            new XAttribute("dex", item.VylouceneDny > 0 ? item.VylouceneDny.ToString() : ""),
                            new XAttribute("dar", item.DobyOdectu > 0 ? item.DobyOdectu.ToString() : ""))
                        );



                    }

                    // The trimmed name is stored back into Company_Name, so later records and
                    // DejObjektPopisu see the trimmed value.
                    Company_Name = OdstranMezeryNaKonci(Company_Name);

                   
                    // id and vs come from the header that NactiHlavickoveUdaje loaded, and cre is
                    // this ELDP's own creation date.
                    eldp09.Add(new XElement(ns + "comp",
                        new XAttribute("nam", Company_Name),
                        new XAttribute("id", Hlavicka.ICO),
                        new XAttribute("vs", Hlavicka.VariabilniSymbol ?? string.Empty),
                        new XAttribute("cre", UpravDatumProXML(zaznam.DatumVyhotoveni)),
                        new XAttribute("fro", "")));
                }
            }
            // With no key that matches a record, the result is a root with no eldp09 children, not
            // null.
            return document;
        }


        /// <summary>
        /// Odesilani pres ISDS
        /// </summary>
        private async void ButtonPoslatPresISDS_Clicked(object sender, EventArgs e)
        {

            // Exceptions from building, saving or sending end in a single error dialog, and
            // finally hides the wait window on every path.
            try
            {

                var xml = VygenerujXML();
                if (xml != null)
                {
                    XNamespace ns = "http://schemas.cssz.cz/ELDP09";

                    // The subject uses the year of the first eldp09 and the months of the first t1
                    // row only.
                    var reportingYear = xml.Descendants(ns + "eldp09").Attributes("yer").FirstOrDefault()?.Value;

                    var t1 = xml.Descendants(XName.Get("t1", "http://schemas.cssz.cz/ELDP09")).FirstOrDefault();
                    string od = string.Empty;
                    string doo = string.Empty;
                    if (t1 != null)
                    {
                        var datumDo = t1.Attribute("to").Value;
                        var datumOd = t1.Attribute("fro").Value;
                        if (!string.IsNullOrEmpty(datumDo) && !string.IsNullOrEmpty(datumDo))
                        {
                            // Dates are written as yyyy-MM-dd, so characters 5 and 6 are the
                            // month; a first row whose fro and to fall in months 1 and 12 gives
                            // "01" and "12".
                            od = datumOd.Substring(5, 2);
                            doo = datumDo.Substring(5, 2);
                        }
                    }

                    // The recipient is the data box ID stored on the deduction record with code
                    // "SP"; without one nothing is sent.
                    var ossz = this.DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP").Select(x => x.IDDatoveSchranky).FirstOrDefault();

                    if (ossz != null)
                    {
                        SupervisorCore.ShowWaitWindow("Odesílám ELDP.");

                        // The document is serialized to bytes in memory and attached as a single
                        // file.
                        byte[] compressedBytes;
                        using (var outStream = new MemoryStream())
                        {
                            xml.Save(outStream);
                            compressedBytes = outStream.ToByteArray();

                        }

                        // The file name is ELDP followed by today's date as yyyyMMdd and ".xml".
                        var nazevSouboru = "ELDP" + DateTime.Today.Year.ToString() + (DateTime.Today.Month < 10 ? "0" + DateTime.Today.Month.ToString() : DateTime.Today.Month.ToString())
                            + (DateTime.Today.Day < 10 ? "0" + DateTime.Today.Day.ToString() : DateTime.Today.Day.ToString()) + ".xml";

                        var obsah = new List<byte[]>() { compressedBytes };
                        var nazvySouboru = new List<string>() { nazevSouboru };

                        var predmetZpravy = $"ELDP_{reportingYear}-{od}-{doo}";

                        // The sending call reports success as a bool, and each outcome gets its
                        // own message.
                        bool zprava = await BLKomunikaceMzdy.PosliDatovouZpravu(ossz, predmetZpravy, nazvySouboru, obsah);

                        if (zprava == true)
                        {
                            SupervisorCore.ShowDialogMessage("ELDP byl odeslán.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("ELDP nebyl odeslán.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                        }
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                    }
                }
                else
                {
                  
                    SupervisorCore.ShowDialogMessage("XML nevegenerován. Opravte příslušné chby a zkuste operaci znovu.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                    return;

                }

               


            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Saves the XML into the chosen folder under a date-based name that does not already
        /// exist, then closes the dialog whether or not the XML was generated.
        /// </summary>
        private void ButtonExportovat_Clicked(object sender, EventArgs e)
        {
            // A null or empty path counts as no folder chosen.
            if ((NazevSouboru.Data?.ToString() ?? string.Empty).Length == 0)
            {
                SupervisorCore.ShowDialogMessage("Není vybrán adresář pro uložení XDP souborů.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                return;
            }

            if (!Directory.Exists(NazevSouboru.Data.ToString()))
            {
                SupervisorCore.ShowDialogMessage("Cesta k souboru neexistuje.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                return;
            }

            // The file name is the folder, a backslash, ELDP, today's date as yyyyMMdd and ".XML".
            var souborNazev = NazevSouboru.Data.ToString() + @"\ELDP" + DateTime.Today.Year.ToString() + (DateTime.Today.Month < 10 ? "0" + DateTime.Today.Month.ToString() : DateTime.Today.Month.ToString()) + (DateTime.Today.Day < 10 ? "0" + DateTime.Today.Day.ToString() : DateTime.Today.Day.ToString()) + ".XML";


            var exit = false;
            var pomocnaCesta = string.Empty;
            int i = 0;
            // The first clash replaces ".XML" with "_1.XML"; each later clash cuts the last digit
            // and ".XML" and appends the next counter, so "_1" turns into "_2". pomocnaCesta keeps
            // the name first tried, for the message.
            while (File.Exists(souborNazev))
            {
                if (!exit)
                {
                    pomocnaCesta = souborNazev;
                    exit = true;
                    i++;
                    souborNazev = souborNazev.Substring(0, souborNazev.Length - 4) + "_" + i.ToString() + ".XML";
                }
                else
                {
                    i++;
                    souborNazev = souborNazev.Substring(0, souborNazev.Length - 5) + i.ToString() + ".XML";
                }
            }
            if (exit)
            {
                SupervisorCore.ShowDialogMessage("Soubor " + pomocnaCesta + " existuje. Nový název souboru je " + souborNazev, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
            }

            // The free file name is chosen before the XML is built, so the rename message can show
            // even when generation then fails.
            XDocument xml = VygenerujXML();
            if (xml != null)
            {
                //EXPORT NA VYBRANOU CESTU

                xml.Save(souborNazev);
                SupervisorCore.ShowDialogMessage("XML soubor uložen do " + souborNazev, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);

            }
            else
            {
               
                SupervisorCore.ShowDialogMessage("XML soubor nebyl vygenerován. Opravte příslušné chyby a zkuste operaci znovu.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);

            }

            Close(true, false);
        }

        /// <summary>
        /// Removes spaces, and no other characters, from the end of the text: for "ABC  " the loop
        /// stops at 'C' with i equal to 3 and returns "ABC". When there are no trailing spaces i
        /// stays 0 and the text comes back unchanged.
        /// </summary>
        private string OdstranMezeryNaKonci(string text)
        {
            var i = 0;

            // i ends as the index of the leftmost space in the trailing run.
            for (var index = text.Length - 1; index >= 0; index--)
            {
                if (text[index] != ' ')
                    break;

                i = index;
            }

            // For a text made only of spaces i ends at 0, so that text is also returned unchanged.
            if (i > 0)
                text = text.Substring(0, i);

            return text;
        }
        /// <summary>
        /// Formats a date as year-month-day with month and day padded to two digits, so month 3
        /// gives "-03" and day 15 gives "-15"; a missing date gives an empty string.
        /// </summary>
        private string UpravDatumProXML(DateTime? datum)
        {
            if (datum.HasValue == true)
                return datum.Value.Year.ToString() + (datum.Value.Month < 10 ? "-0" : "-") + datum.Value.Month.ToString() + (datum.Value.Day < 10 ? "-0" : "-") + datum.Value.Day.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Splits an address into street and house number: separate CisloPopisne/CisloOrientacni
        /// fields take priority, and the street text is parsed only when both are blank.
        /// </summary>
        private void DejUliciACislo(PostovniAdresa Adresa, ref string Ulice, ref string Cislo)
        {
            // Both outputs are set first, so a null address returns two empty strings.
            Ulice = Adresa?.Ulice?.Trim() ?? string.Empty;
            Cislo = string.Empty;
            if (Adresa == null)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(Adresa.CisloPopisne) || !string.IsNullOrWhiteSpace(Adresa.CisloOrientacni))
            {
                var cp = Adresa.CisloPopisne?.Trim();
                var co = Adresa.CisloOrientacni?.Trim();

                // Both numbers present give "cp/co", for example "1234/5"; with only one present,
                // that one is used alone.
                if (!string.IsNullOrWhiteSpace(cp) && !string.IsNullOrWhiteSpace(co))
                {
                    Cislo = $"{cp}/{co}";
                }
                else
                {
                    Cislo = !string.IsNullOrWhiteSpace(cp) ? cp : co ?? string.Empty;
                }
                return;
            }

            // ParseAddress is called on the raw street text; index 0 is read as the street and
            // indexes 1 and 2 as the two numbers, combined by the same rule as above.
            var p = PostovniAdresa.ParseAddress(Adresa.Ulice);
            if (p == null)
            {
                return;
            }

            // When parsing succeeds its street replaces the trimmed value set at the start; when
            // it returns null the trimmed street is kept and the number stays empty.
            Ulice = p[0] ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(p[1]) && !string.IsNullOrWhiteSpace(p[2]))
            {
                Cislo = $"{p[1]}/{p[2]}";
            }
            else
            {
                Cislo = p[1] ?? p[2] ?? string.Empty;
            }
        }

        public override string GetCaption()
        {
            return "Export ELDP pro OSSZ";
        }

        public override string SerializationType => GetType().Name;

        /// <summary>
        /// Returns the displayed ELDP count as text, not a path.
        /// </summary>
        public string JmenoSouboru => $"{TxtBoxPocetDL.Data}";


        /// <summary>
        /// Oids of the ELDP records to export; Init, DejData and VygenerujXML all read it, and it
        /// can be set only from inside the assembly.
        /// </summary>
        public List<int> KliceELDP { get; internal set; }
        /// <summary>
        /// The header fields here are filled only after DejData or VygenerujXML has called
        /// NactiHlavickoveUdaje; before that, Company_Street and Company_Street_Number are still
        /// empty.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Kriteria = DejPopisCriteria(),
                DatumTisku = DateTime.Now,
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                Hlavicka = Hlavicka
            };
        }
    }

}
