using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over Zamestnanec records. Its employer values start from the licence owner firm
    /// when the form is constructed and are overwritten each time NactiHlavickoveUdaje runs, so
    /// they reflect the state at the last report run or export.
    /// </summary>
    public class HlaseniZmenZPForm : FormSestavaTyp2<Zamestnanec>
    { 
        /// <summary>
        /// Employer name taken from the licence owner firm at construction; it is written into the
        /// ZamNaz element of every XDP document and into Hlavicka.NazevOrganizace1.
        /// </summary>
        public string Company_Name
        {
            get; set;
        } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;

        /// <summary>
        /// Raw company identifier from the licence; DejData uses it as the start of the zero-padded
        /// Company_ICO, and Hlavicka.ICO copies it unpadded.
        /// </summary>
        public string Company_ID
        {
            get; set;
        } = SupervisorKlasikCore.IcoMajiteleLicence;

        /// <summary>
        /// Filled only when NactiHlavickoveUdaje finds a payroll header record; until then it stays
        /// null, and DejObjektPopisu passes it on as CisloVS.
        /// </summary>
        public string Company_VS
        {
            get; set;
        }

        public string Company_NazevOSSZ
        {
            get; set;
        }

        public string Company_KodOSSZ
        {
            get; set;
        }
        /// <summary>
        /// Built in DejData by appending "0" characters to Company_ID until ten characters are
        /// reached: an eight-character identifier gets "00" appended, and one that already has ten
        /// or more characters is copied unchanged. It is written into the ZamIC element of the XDP
        /// files.
        /// </summary>
        public string Company_ICO
        {
            get; set;
        }

        /// <summary>
        /// Key of the CestaKSouboru row that stores the folder picked for this form; Init reads the
        /// row and NazevSouboru_LinkOpened creates or updates it, so both must use the same key.
        /// </summary>
        private static string koduloziste = "komunikaceZP";
        /// <summary>
        /// Header values for the employer side of the report. NactiHlavickoveUdaje fills the
        /// address and identification members from the licence firm and the OSSZ, pay day, BU,
        /// contact and variable symbol members from the chosen payroll header record.
        /// </summary>
        public class HlavickoveUdaje : AXBindableObjectBase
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

        public string ZamestnaniMalehoRozsahu
        {
            get; set;
        } = "N";

        /// <summary>
        /// Fill-in date, defaulting to today; the export writes it as DatVyp and derives the
        /// year-and-month period in the XDP and PDF file names from it, not from the report range.
        /// </summary>
        private AXDateTimeDataField VyplnenoDne;
        public string Company_Street { get; set; } = string.Empty;
        public string Company_Street_Number { get; set; } = string.Empty;
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        /// <summary>
        /// Starts as the licence firm's phone and is replaced by the payroll header's contact phone
        /// when one is found; the export writes it into ZamTel for every insurer document except
        /// the first.
        /// </summary>
        public string Company_Phone = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Telefon;
        private string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;
        /// <summary>
        /// Falls back to "CZ" when the firm seat has no country set.
        /// </summary>
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
        private AXButtonDataField ButtonExportToPDF;
        private AXButtonDataField OdeslatNaPortalZP;
        /// <summary>
        /// Editable start of the report range; DejData copies it into Datum_Od, and the buttons and
        /// DejObjektPopisu take the reporting month and year from it.
        /// </summary>
        private AXDateTimeDataField DatumOd;

        private AXDateTimeDataField DatumDo;
        /// <summary>
        /// Parsed copies of DatumOd and DatumDo made at the start of DejData, so the query lambdas
        /// and the insurer-change window work with plain DateTime values. If parsing fails the out
        /// parameter becomes DateTime.MinValue.
        /// </summary>
        public DateTime Datum_Od = new DateTime();

        public DateTime Datum_Do = new DateTime();

        /// <summary>
        /// Insurer condition on the monthly records. It is not part of the main employee query;
        /// DejData adds its Criteria only to the query that picks each employee's latest monthly
        /// record.
        /// </summary>
        private PodminkaSestavy<ZdravotniPojistovna> podminkaZP;

        /// <summary>
        /// Employee condition. When the user fills it, DejData uses its criteria instead of the
        /// default activity and date filters, and also keeps employees whose latest monthly record
        /// shows no insurance.
        /// </summary>
        private PodminkaSestavy<Zamestnanec> podminkaZamestnanec;

        /// <summary>
        /// Header object filled by NactiHlavickoveUdaje; the export reads ZpracovalTelefon from it
        /// for the first insurer document and DejObjektPopisu reads it for Telefon.
        /// </summary>
        private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();

        public int ZaRok = 2021;

        /// <summary>
        /// Result of the last DejData run and the common input of the grid, both buttons and the
        /// saved reports. DejData replaces the list object rather than only clearing it, and
        /// ButtonOdeslat_Clicked temporarily narrows it to one insurer.
        /// </summary>
        private List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();

        private Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;

        /// <summary>
        /// One row of the report, standing for one event of one employee at one insurer. KodZmeny
        /// holds "P" for a registration or "O" for a deregistration, and DatumZmeny is the date of
        /// that event. The address is kept as the raw street text plus separate house numbers, and
        /// the Ulice and Cislo properties derive the values written to the XDP file.
        /// </summary>
        public class MujZamestnanec
        {
            public int ZamestnanecOid { get; set; }

            public int OsobniCislo { get; set; }

            public string KodPojistovny { get; set; }
            public string KodPojistence { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string Titul { get; set; }
            public string KodZmeny { get; set; }
            public PostovniAdresa Adresa { get; set; }
            public bool PrihlasenKZP { get; set; }
            public int Mesic { get; set; }

            public int Rok { get; set; }
            public MujZamestnanec()
            { }

            /// <summary>
            /// Copies the members of another row, with the Adresa reference shared rather than
            /// cloned. Rok and VydelecnaCinnost are not among the copied members, so a copy has 0
            /// and null there.
            /// </summary>
            public MujZamestnanec(MujZamestnanec original)
            {
                ZamestnanecOid = original.ZamestnanecOid;
                OsobniCislo = original.OsobniCislo;
                Jmeno = original.Jmeno;
                Prijmeni = original.Prijmeni;
                KodPojistovny = original.KodPojistovny;
                KodPojistence = original.KodPojistence;
                Titul = original.Titul;
                KodZmeny = original.KodZmeny;
                Adresa = original.Adresa;
                PrihlasenKZP = original.PrihlasenKZP;
                Titul = original.Titul;
                Obec = original?.Obec;
                Mesic = original.Mesic;
                Adresa = original.Adresa;
                this.PSC = original.PSC;
                DatumZmeny = original.DatumZmeny;
                NovaUlice = original.NovaUlice;
                NoveCisloPopisne = original.NoveCisloPopisne;
                NoveCisloOrientacni = original.NoveCisloOrientacni;
            }

            /// <summary>
            /// Alias of NoveCislo, used for the PojCpCo element of the export.
            /// </summary>
            public string Cislo => NoveCislo;
            /// <summary>
            /// Street name for the export. When a separate house number is stored, the whole
            /// NovaUlice text, trimmed, is the street. Otherwise the text is split by
            /// PostovniAdresa.ParseAddress and element 0 is used if it is not blank, falling back
            /// to the trimmed whole text; a null NovaUlice gives an empty string.
            /// </summary>
            public string Ulice
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(NoveCisloPopisne) || !string.IsNullOrWhiteSpace(NoveCisloOrientacni))
                    {
                        return NovaUlice?.Trim() ?? string.Empty;
                    }

                    var parsedAddress = PostovniAdresa.ParseAddress(NovaUlice);
                    if (parsedAddress != null && !string.IsNullOrWhiteSpace(parsedAddress[0]))
                    {
                        return parsedAddress[0];
                    }

                    return NovaUlice?.Trim() ?? string.Empty;
                }
            }

            public string NovaUlice { get; set; }

            public string NoveCisloPopisne { get; set; }

            public string NoveCisloOrientacni { get; set; }

            /// <summary>
            /// House number for the export. With stored numbers, both present give
            /// "popisne/orientacni" (for example "1234" and "5" give "1234/5"), and one present
            /// gives that one trimmed. Without stored numbers, the number is taken from elements 1
            /// and 2 of the array ParseAddress returns for NovaUlice, joined the same way, or the
            /// first non-null of them. When parsing returns null the result is an empty string.
            /// </summary>
            public string NoveCislo
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(NoveCisloPopisne) || !string.IsNullOrWhiteSpace(NoveCisloOrientacni))
                    {
                        var nove = NoveCisloPopisne?.Trim();
                        var orientacni = NoveCisloOrientacni?.Trim();

                        if (!string.IsNullOrWhiteSpace(nove) && !string.IsNullOrWhiteSpace(orientacni))
                        {
                            return $"{nove}/{orientacni}";
                        }

                        return nove ?? orientacni ?? string.Empty;
                    }

                    var parsedAddress = PostovniAdresa.ParseAddress(NovaUlice);
                    if (parsedAddress == null)
                    {
                        return string.Empty;
                    }

                    if (!string.IsNullOrWhiteSpace(parsedAddress[1]) && !string.IsNullOrWhiteSpace(parsedAddress[2]))
                    {
                        return $"{parsedAddress[1]}/{parsedAddress[2]}";
                    }

                    return parsedAddress[1] ?? parsedAddress[2] ?? string.Empty;
                }
            }

            public string PSC { get; set; }
            public string Obec { get; set; }
            public DateTime DatumZmeny { get; set; }
            public string VydelecnaCinnost { get; set; }

        }

        /// <summary>
        /// The optional task is passed to the base form unchanged.
        /// </summary>
        public HlaseniZmenZPForm(AXFormTask task = null) : base(task)
        { 
        
        }

        /// <summary>
        /// Single report variant. DejData compares ZvolenaVarianta with element 0 of this list and
        /// returns null for any other value, so the text must stay identical in both places.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Hromadné oznámení změn pro zdravotní pojišťovny" };
        }

        /// <summary>
        /// Creates the input controls and conditions; they must exist before DejData, the buttons
        /// or DejObjektPopisu run, because all of them dereference these fields.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            base.ReadOnly = false;

            UcetniRok.DejAktualniRok(this.DatovyProstor.Session);

            // The default range is the whole current month: day 1 to DaysInMonth, so for month 2
            // of a leap year DatumDo is set to day 29.
            int rok = DateTime.Now.Year;
            int mesic = DateTime.Now.Month;

            DatumOd = new AXDateTimeDataField(this, "DatumOd")
            {          
                Data = new DateTime(rok, mesic, 1),
                Caption = "Datum od",
                AlwaysEditable = true
            };
            Add(DatumOd);

            DatumDo = new AXDateTimeDataField(this, "DatumDo")
            {
                Data = new DateTime(rok, mesic, DateTime.DaysInMonth(rok, mesic)),
                Caption = "Datum do",
                AlwaysEditable = true
            };
            Add(DatumDo);

            VyplnenoDne = new AXDateTimeDataField(this, "VyplnenoDne")
            {
                Caption = "Vyplněno dne"
            };
            // Today's date is the default fill-in date; the user can change it because the field
            // is always editable.
            this.VyplnenoDne.Data = DateTime.Today;
            this.VyplnenoDne.Enabled = true;
            this.VyplnenoDne.AlwaysEditable = true;
            Add(VyplnenoDne);


            // The PDF export button actually writes XDP files that reference a PDF form; see
            // ButtonExport_Clicked.
            ButtonExportToPDF = new AXButtonDataField(this, "ExportToPDF")
            {
                Caption = "Export do PDF"
            };
            this.ButtonExportToPDF.Clicked += this.ButtonExport_Clicked;
            this.ButtonExportToPDF.Enabled = true;
            Add(ButtonExportToPDF);

            // Sends one PDF report per insurer to the insurer's data box; see
            // ButtonOdeslat_Clicked.
            OdeslatNaPortalZP = new AXButtonDataField(this, "OdeslatNaPortalZP")
            {
                Caption = "Odeslat na portál ZP"
            };
            this.OdeslatNaPortalZP.Clicked += this.ButtonOdeslat_Clicked;
            this.OdeslatNaPortalZP.Enabled = true;
            Add(OdeslatNaPortalZP);



            // Employee condition over the report's own objects ("This"). It is created as a Where
            // condition and switched to Having afterwards; DejData reads it explicitly through
            // DejCriteria.
            podminkaZamestnanec = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "This", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
            podminkaZamestnanec.Enabled = true;
            // The handler converts the selected values into criteria through DejCriteria.
            podminkaZamestnanec.CustomCriteria += this.PodminkaZamestnanec_CustomCriteria;
            podminkaZamestnanec.Varianta = VariantaPodminkySestavyEnum.Having;

            // Insurer condition over the path from the employee to the insurer of the monthly
            // records. Varianta Never is set after creation, and DejData applies the condition's
            // Criteria itself to the monthly-record query.
            podminkaZP = Podminky.PridejPodminku<ZdravotniPojistovna>("ZP", "Zamestnanec.ZamestnanecMesic.ZdravotniPojistovna", "Zdravotní pojišťovna", VariantaPodminkySestavyEnum.Where);
            podminkaZP.Enabled = true;
            podminkaZP.CustomCriteria += this.PodminkaZP_CustomCriteria;
            podminkaZP.Varianta = VariantaPodminkySestavyEnum.Never;

            // All three filters start checked. JenPrihlasky and JenOdhlasky choose which of the
            // "P" and "O" rows from the main query are kept, and JenZmeny adds the rows built from
            // insurer changes.
            JenPrihlasky = new AXCheckBoxControl(this, "JenPrihlasky");
            JenPrihlasky.Caption = "Jen přihlášky";
            JenPrihlasky.Enabled = true;
            JenPrihlasky.Checked = true;
            Add(JenPrihlasky);

            JenOdhlasky = new AXCheckBoxControl(this, "JenOdhlasky");
            JenOdhlasky.Caption = "Jen odhlášky";
            JenOdhlasky.Enabled = true;
            JenOdhlasky.Checked = true;
            Add(JenOdhlasky);

            JenZmeny = new AXCheckBoxControl(this, "JenZmeny");
            JenZmeny.Caption = "Jen změny";
            JenZmeny.Enabled = true;
            JenZmeny.Checked = true;
            Add(JenZmeny);

            // Folder path field. Opening its link lets the user pick a folder, which is stored in
            // CestaKSouboru under koduloziste and shown again the next time the form opens.
            NazevSouboru = new AXTextDataField(this, "cesta")
            {
                Caption = "Cesta k souboru"
            };
            this.NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            Add(NazevSouboru);

            // Grid showing MojiZamestnanci; DejData rebinds and refreshes it after every run.
            this.TabulkaHlaseniZmen = new AXViewerControl(this, "tabulkaHlaseniZmen")
            {
                Caption = "Hlášení změn",
                Enabled = true,
            };
            Add(this.TabulkaHlaseniZmen);
     
            // The stored folder is loaded only when the form has a data space; without a matching
            // row FirstOrDefault leaves the field null.
            if (DataSpace != null)
            {
                NazevSouboru.Data = (from x in DataSpace.Session.Query<CestaKSouboru>()
                                     where x.Kod == koduloziste
                                     select x.Cesta).FirstOrDefault();
            }


        }

        /// <summary>
        /// Converts each selected value to its insurer code when it is a ZdravotniPojistovna, so
        /// the condition compares codes on ZdravotniPojistovna.Kod; other values are passed on
        /// unchanged.
        /// </summary>
        private void PodminkaZP_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = podminkaZP.DejCriteria("ZdravotniPojistovna.Kod", x => (x as ZdravotniPojistovna)?.Kod ?? x);
        }

        /// <summary>
        /// Passes selected Zamestnanec objects through to the condition on the "Zamestnanec"
        /// property; other values are passed on unchanged.
        /// </summary>
        private void PodminkaZamestnanec_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = podminkaZamestnanec.DejCriteria("Zamestnanec", x => (x as Zamestnanec) ?? x);
        }

        /// <summary>
        /// Lets the user choose a folder. Only an OK result with a non-blank path changes anything:
        /// the path is shown in the field and saved into the CestaKSouboru row for koduloziste,
        /// creating that row when it does not exist yet. Cancelling leaves both the field and the
        /// stored row as they were.
        /// </summary>
        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (var folderBrowser1 = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folderBrowser1.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    !string.IsNullOrWhiteSpace(folderBrowser1.SelectedPath))
                {
                    //Získá nastavenou cestu k souboru
                    this.NazevSouboru.Data = folderBrowser1.SelectedPath;
                    // The row is read and saved through a separate session obtained from
                    // SupervisorCore, not through the form's data space.
                    using (var session = SupervisorCore.GetSession())
                    {
                        var cesta = (from x in session.Query<CestaKSouboru>()
                                     where x.Kod == koduloziste
                                     select x).FirstOrDefault();
                        if (cesta == null)
                        {
                            cesta = new CestaKSouboru(session) { Kod = koduloziste };
                        }

                        cesta.Cesta = folderBrowser1.SelectedPath;
                        cesta.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the employer values and Hlavicka. The street and house number are split from
        /// the licence firm seat the same way MujZamestnanec does it, and the OSSZ, variable symbol
        /// and contact data come from the payroll header record closest to rok and mesic. Both
        /// callers pass the current year and month, not the report range.
        /// </summary>
        private void NactiHlavickoveUdaje(int rok, int mesic)
        {

            PostovniAdresa adresa = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo;
            // With separate house numbers on the seat, the stored street is used as is and the
            // numbers are joined with a slash when both exist.
            if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) || !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
            {
                Company_Street = adresa.Ulice?.Trim() ?? string.Empty;

                if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) && !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
                {
                    Company_Street_Number = $"{adresa.CisloPopisne?.Trim()}/{adresa.CisloOrientacni?.Trim()}";
                }
                else
                {
                    Company_Street_Number = adresa.CisloPopisne?.Trim() ?? adresa.CisloOrientacni?.Trim() ?? string.Empty;
                }
            }
            else
            {
                // Without separate numbers the street text is split by ParseAddress; a null result
                // keeps the whole street text and leaves the number empty.
                var parsed = PostovniAdresa.ParseAddress(adresa.Ulice);
                Company_Street = parsed?[0] ?? adresa.Ulice ?? string.Empty;

                if (!string.IsNullOrWhiteSpace(parsed?[1]) && !string.IsNullOrWhiteSpace(parsed?[2]))
                {
                    Company_Street_Number = $"{parsed[1]}/{parsed[2]}";
                }
                else
                {
                    Company_Street_Number = parsed?[1] ?? parsed?[2] ?? string.Empty;
                }
            }

            // Address and identification are copied before the lookup so Hlavicka has them even
            // when no payroll header record exists.
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = this.Company_Street_Number;
            Hlavicka.Ulice = this.Company_Street;
            Hlavicka.Mesto = this.Company_City;
            Hlavicka.Stat = this.Company_Country;
            Hlavicka.PSC = this.Company_Postal_Code;
            // Its own data space for the header lookup, disposed when the lookup ends.
            using (DatovyProstor datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                var hlavicka = new HlavickaHlaseniMzdy(datovyProstor.Session);
                // Header records for the given month or earlier: any earlier year, or the same
                // year with a month up to mesic. For mesic 3 this takes months 1 to 3 of rok and
                // every month of the previous years.
                var hlavickaHlaseniMzdy = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Where(x => (x.Rok == rok && x.Mesic <= mesic) || x.Rok < rok).Select(p => p).ToList();
               
                // When nothing exists up to the given month, all records are loaded and sorted
                // newest first, so LastOrDefault returns the record with the lowest year and
                // month, the earliest one. An empty table gives null.
                if (hlavickaHlaseniMzdy.Count == 0)
                {
                    hlavicka = datovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x=>x.Mesic).LastOrDefault();
                }
                else
                {
                    //Najde se nejvyšší záznam ve firmě
                    hlavicka = hlavickaHlaseniMzdy.OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();
                }

                // Without any header record the OSSZ values, Company_VS and Company_Phone keep
                // whatever they held before this call.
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
                    Company_VS = hlavicka.VariabilniSymbolSP;

                    Hlavicka.NazevOrganizace1 = Company_Name;
                    Hlavicka.ICO = Company_ID;
                    Hlavicka.Cislo = this.Company_Street_Number;
                    Hlavicka.Ulice = this.Company_Street;
                    Hlavicka.Mesto = this.Company_City;
                    Hlavicka.Stat = this.Company_Country;
                    Hlavicka.PSC = this.Company_Postal_Code;
                    Hlavicka.VariabilniSymbol = Company_VS;
                    Company_NazevOSSZ = Hlavicka.NazevOSSZ;
                    Company_KodOSSZ = Hlavicka.KodOSSZ;
                    Company_Phone = Hlavicka.ZpracovalTelefon;
                }
            }          
        }

        /// <summary>
        /// Computes the report. It reloads the header, selects employees by the user condition or
        /// by default filters, and sets each employee's insurer and insured flag from the latest
        /// monthly record. It then keeps the "P" and "O" rows allowed by the checkboxes and appends
        /// insurer-change rows when JenZmeny is checked. The result becomes MojiZamestnanci, is
        /// bound to the grid and is returned; for an unknown variant null is returned and
        /// MojiZamestnanci is left empty.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            System.Collections.IList data = null;
            MojiZamestnanci.Clear();

            // The range values are round-tripped through their text form; a failed parse leaves
            // DateTime.MinValue in the field.
            DateTime.TryParse(this.DatumOd.Data.ToString(), out Datum_Od);
            DateTime.TryParse(this.DatumDo.Data.ToString(), out Datum_Do);
           
            NactiHlavickoveUdaje(DateTime.Now.Year, DateTime.Now.Month);
            if (ZvolenaVarianta == DejVarianty()[0])
            {
                // Pads the identifier to ten characters with trailing zeros; for example eight
                // characters get two zeros.
                Company_ICO = Company_ID;
                for (int i = 1; i <= 10 - this.Company_ID.Length; i++)
                {
                    Company_ICO += "0";
                }

                // Null when the user set no employee condition; that null decides both the filter
                // used below and whether uninsured employees are dropped later.
                DevExpress.Data.Filtering.CriteriaOperator criteria = podminkaZamestnanec.DejCriteria();

                // Default filter excluding employees whose activity code is DPP or DPČ.
                var whereVcinnost = new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And
                    , new DevExpress.Data.Filtering.BinaryOperator("VydelecnaCinnost.Kod", "DPP", DevExpress.Data.Filtering.BinaryOperatorType.NotEqual)
                    , new DevExpress.Data.Filtering.BinaryOperator("VydelecnaCinnost.Kod", "DPČ", DevExpress.Data.Filtering.BinaryOperatorType.NotEqual));

                // Default date filter: the employee started within the range, or has an end date
                // that falls within the range.
                var whereDatum = new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.Or
                 , new DevExpress.Data.Filtering.BetweenOperator("DatumNastupu", Datum_Od, Datum_Do)
                 , new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And
                 , new DevExpress.Data.Filtering.NotOperator(new DevExpress.Data.Filtering.NullOperator("DatumUkonceni"))
                 , new DevExpress.Data.Filtering.BetweenOperator("DatumUkonceni", Datum_Od,Datum_Do)));

                // A user condition replaces both default filters rather than being combined with
                // them, so chosen employees are included whatever their activity and dates.
                var whereKriteria = criteria ?? new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And
                   , whereVcinnost
                   , whereDatum);

               
                // Projects each employee into a row. KodZmeny is "O" with DatumZmeny set to the
                // end date only when an end date exists on or before the date part of Datum_Do;
                // otherwise the row is "P" dated with the start date. For a range of days 1 to 31
                // of one month, an end on day 15 gives "O" dated day 15, while an end in the next
                // month gives "P" dated with the start date.
                var zamestnancis = DejQuery().AddWherePart(whereKriteria).Select(z =>new MujZamestnanec()
                {
                    ZamestnanecOid = z.Oid,
                    OsobniCislo = z.OsobniCislo,
                    VydelecnaCinnost = z.VydelecnaCinnost.Kod,
                    Jmeno = z.Osoba.Jmeno,
                    Prijmeni = z.Osoba.Prijmeni,
                    Titul = z.Osoba.Titul,
                    KodPojistence = z.Osoba.RodneCislo,
                    PrihlasenKZP = z.AktualniMesicniUdaje.PrihlasenKZP,
                    NovaUlice = z.Osoba.SoukromaVazba.Sidlo.Ulice,
                    NoveCisloPopisne = z.Osoba.SoukromaVazba.Sidlo.CisloPopisne,
                    NoveCisloOrientacni = z.Osoba.SoukromaVazba.Sidlo.CisloOrientacni,
                    PSC = z.Osoba.SoukromaVazba.Sidlo.PSC,
                    Obec = z.Osoba.SoukromaVazba.Sidlo.Obec,
                    KodZmeny = z.DatumUkonceni == null || z.DatumUkonceni.Value.Date > Datum_Do.Date ? "P" : "O",
                    DatumZmeny = z.DatumUkonceni == null || z.DatumUkonceni.Value.Date > Datum_Do.Date ? z.DatumNastupu : z.DatumUkonceni.Value
                }).ToList();

                this.MojiZamestnanci.Clear();
                // Runs one query per employee. It takes the employee's monthly records that also
                // match the insurer condition, sorted by year and month, and uses the last one for
                // the insurer code and the insured flag. With no matching record the code is null
                // and the flag false.
                foreach (var zam in zamestnancis)
                {
                    var zmr = DatovyProstor.Session.Query<ZamestnanecMesic>().Where(x => x.Zamestnanec.OsobniCislo == zam.OsobniCislo);
                    var zmrPoslStay = zmr.Select(p => new { Rok = p.Rok, Mesic = p.Mesic, KodZP = p.ZdravotniPojistovna.Kod, Prihlasen = p.ZdravotniPojisteni }).AddWherePart(podminkaZP.Criteria).OrderBy(x => x.Rok).ThenBy(x => x.Mesic).ToList().LastOrDefault();
                    zam.KodPojistovny = zmrPoslStay?.KodZP;
                    zam.PrihlasenKZP = zmrPoslStay?.Prihlasen ?? false;
                }

                // Without a user condition only employees insured according to their latest record
                // are kept; with a condition every selected employee stays.
                if (criteria == null)
                {
                    this.MojiZamestnanci = zamestnancis.Where(x => x.PrihlasenKZP).ToList();
                }
                else
                {
                    this.MojiZamestnanci = zamestnancis;
                }

                // Copies are made because when a user condition is set MojiZamestnanci and
                // zamestnancis are the same list object, and both are cleared just below.
                var hromadne = new List<MujZamestnanec>();

                foreach (var zamest in this.MojiZamestnanci)
                {
                    var zamestnanec = new MujZamestnanec(zamest);
                    hromadne.Add(zamestnanec);
                }

                zamestnancis.Clear();
                this.MojiZamestnanci.Clear();

                // "P" rows are added before "O" rows; an unchecked box drops that kind entirely,
                // and with both unchecked the list stays empty apart from insurer-change rows.
                if (JenPrihlasky.Checked)
                {
                    var novi = from x in hromadne
                               where x.KodZmeny == "P"
                               select x;

                    zamestnancis.AddRange(novi);
                }

                if (JenOdhlasky.Checked)
                {
                    var novi = from x in hromadne
                               where x.KodZmeny == "O"
                               select x;

                    zamestnancis.AddRange(novi);
                }

                // From here MojiZamestnanci is the rebuilt list, and the insurer-change rows are
                // appended to it.
                this.MojiZamestnanci = zamestnancis;

                // Finds insurer changes in a window from one month before Datum_Od to one month
                // after Datum_Do, using monthly records of employees who are not on DPP or DPČ.
                if (JenZmeny.Checked)
                {
                    int IntervalOdMesic_1;
                    int IntervalDoMesic_1;
                    int Rok1;
                    int IntervalOdMesic_2;
                    int IntervalDoMesic_2;
                    int Rok2;

                    // Month before the range start, wrapping month 1 to month 12 of the previous
                    // year.
                    int IntOdMesic = this.Datum_Od.Month - 1;
                    int IntOdRok = this.Datum_Od.Year;
                    if (IntOdMesic == 0)
                    {
                        IntOdMesic = 12;
                        IntOdRok--;
                    }
                    // Month after the range end, wrapping month 12 to month 1 of the next year.
                    int IntDoMesic = this.Datum_Do.Month + 1;
                    int IntDoRok = this.Datum_Do.Year;
                    if (IntDoMesic == 13)
                    {
                        IntDoMesic = 1;
                        IntDoRok++;
                    }

                    
                        // When the window crosses a year boundary it is split into two ranges:
                        // from the start month to 12 in the first year and from 1 to the end month
                        // in the second. For a range within month 1 of year Y, the window becomes
                        // month 12 of Y-1 plus months 1 and 2 of Y. Within one year both ranges
                        // are the same.
                        if (IntOdRok != IntDoRok)
                        {
                            Rok1 = IntOdRok;
                            IntervalOdMesic_1 = IntOdMesic;
                            IntervalDoMesic_1 = 12;
                            Rok2 = IntDoRok;
                            IntervalOdMesic_2 = 1;
                            IntervalDoMesic_2 = IntDoMesic;
                        }
                        else
                        {
                            Rok1 = IntOdRok;
                            IntervalOdMesic_1 = IntOdMesic;
                            IntervalDoMesic_1 = IntDoMesic;
                            Rok2 = IntDoRok;
                            IntervalOdMesic_2 = IntOdMesic;
                            IntervalDoMesic_2 = IntDoMesic;
                        }

                    // This query is not restricted by either user condition; it covers every
                    // employee outside DPP and DPČ with monthly records in the window.
                    var zams = DatovyProstor.Session.Query<Zamestnanec>().Where(x => x.VydelecnaCinnost.Kod != "DPP" && x.VydelecnaCinnost.Kod != "DPČ");
                    var zamms = DatovyProstor.Session.Query<ZamestnanecMesic>();
                    // Joins employees with their monthly records in the window and groups them by
                    // personal number, insurer code, month and year, so each group is one
                    // employee-month at one insurer. Max picks a single value per group for the
                    // descriptive fields.
                    var Pocatek = from z in zams
                                  join zm in zamms
                                    on z.OsobniCislo equals zm.Zamestnanec.OsobniCislo
                                  where (zm.Mesic >= IntervalOdMesic_1 && zm.Mesic <= IntervalDoMesic_1 && zm.Rok == Rok1
                                  || zm.Mesic >= IntervalOdMesic_2 && zm.Mesic <= IntervalDoMesic_2 && zm.Rok == Rok2)
                                  group new { z, zm } by new { zm.Zamestnanec.OsobniCislo, KodZP = zm.ZdravotniPojistovna.Kod, zm.Mesic, zm.Rok } into ps
                                  select new MujZamestnanec
                                  {
                                      OsobniCislo = ps.Key.OsobniCislo,
                                      ZamestnanecOid = ps.Max(x => x.zm.Zamestnanec.Oid),
                                      KodPojistovny = ps.Key.KodZP,
                                      Mesic = ps.Key.Mesic,
                                      Rok = ps.Key.Rok,
                                      VydelecnaCinnost = ps.Max(x => x.zm.Zamestnanec.VydelecnaCinnost.Kod),
                                      Jmeno = ps.Max(x => x.zm.Zamestnanec.Osoba.Jmeno),
                                      Prijmeni = ps.Max(x => x.zm.Zamestnanec.Osoba.Prijmeni),
                                      Titul = ps.Max(x => x.zm.Zamestnanec.Osoba.Titul),
                                      KodPojistence = ps.Max(x => x.zm.Zamestnanec.Osoba.RodneCislo),
                                      NovaUlice = ps.Max(x => x.zm.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Ulice),
                                      NoveCisloPopisne = ps.Max(x => x.zm.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloPopisne),
                                      NoveCisloOrientacni = ps.Max(x => x.zm.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloOrientacni),
                                      PSC = ps.Max(x => x.zm.Zamestnanec.Osoba.SoukromaVazba.Sidlo.PSC),
                                      Obec = ps.Max(x => x.zm.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Obec),
                                  };
                    // Loads the groups and regroups them in memory by personal number, one group
                    // per employee.
                    var ser1 = Pocatek.ToArray();
                    var sd = ser1.GroupBy(x => x.OsobniCislo).ToList();
                    List<MujZamestnanec> vnitrni = new List<MujZamestnanec>();
                    // Walks each employee's months in order. The "zacinam" value makes the first
                    // month count as a code change that only records the code. At the first later
                    // month with a different insurer, an "O" row for the old insurer dated the
                    // last day of the previous month and a "P" row for the new insurer dated day 1
                    // of that month are added, and the loop stops, so at most one change per
                    // employee is reported. Example: months 3 and 4 at insurer X and month 5 at
                    // insurer Y give "O" for X dated the last day of month 4 and "P" for Y dated
                    // day 1 of month 5.
                    foreach (var serazeno in sd)
                    {
                        string kodpom = "zacinam";
                        bool zarazeniprodchoziho = false;
                        foreach(var zam in serazeno.OrderBy(x => x.Rok).ThenBy(x => x.Mesic).ToList())
                        {
                            if (kodpom != zam.KodPojistovny)
                            {
                                if (zarazeniprodchoziho)
                                {
                                    var zamest = new MujZamestnanec();
                                    
                                    
                                    zamest.PSC = zam.PSC;
                                    zamest.NovaUlice = zam.NovaUlice;
                                    zamest.ZamestnanecOid = zam.ZamestnanecOid;
                                    zamest.OsobniCislo = zam.OsobniCislo;
                                    zamest.Jmeno = zam.Jmeno;
                                    zamest.Prijmeni = zam.Prijmeni;
                                    zamest.KodPojistence = zam.KodPojistence;
                                    zamest.Titul = zam.Titul;
                                    zamest.Mesic = zam.Mesic;
                                    zamest.Rok = zam.Rok;
                                    zamest.VydelecnaCinnost = zam.VydelecnaCinnost;
                                    zamest.Obec = zam.Obec;
                                    zamest.PrihlasenKZP = zam.PrihlasenKZP;

                                    // The previous month wraps from 1 to 12 of the previous year,
                                    // and DaysInMonth supplies its last day.
                                    int MesicZpet = zam.Mesic - 1;
                                    int RokZpet = zam.Rok;
                                    if (MesicZpet == 0)
                                    {
                                        MesicZpet = 12;
                                        RokZpet--;
                                    }
                                    zamest.DatumZmeny = new DateTime(RokZpet, MesicZpet, DateTime.DaysInMonth(RokZpet, MesicZpet));
                                    // The old insurer code is taken from kodpom before kodpom
                                    // moves to the new code.
                                    zamest.KodPojistovny = kodpom;
                                    zamest.KodZmeny = "O";

                                    vnitrni.Add(zamest);

                                    kodpom = zam.KodPojistovny;

                                    // The grouped row itself becomes the "P" row for the new
                                    // insurer.
                                    zam.DatumZmeny = new DateTime(zam.Rok, zam.Mesic, 1);
                                    zam.KodZmeny = "P";
                                    vnitrni.Add(zam);
                                    break;
                                }
                                kodpom = zam.KodPojistovny;
                                zarazeniprodchoziho = true;
                            }
                        }
                    }
                    this.MojiZamestnanci.AddRange(vnitrni);
                }

                // The same list is returned, bound to the grid and left in MojiZamestnanci for the
                // buttons.
                data = this.MojiZamestnanci;

                this.TabulkaHlaseniZmen.Data = this.MojiZamestnanci;
                this.TabulkaHlaseniZmen.Update();
            }

            return data;
        }
        /// <summary>
        /// Formats a date as day.month.year with day and month padded to two digits: day 5 of month
        /// 3 gives "05.03." followed by the four-digit year.
        /// </summary>
        private string UpravDatumProXDP(DateTime datum)
        {
            return (datum.Day < 10 ? "0" + datum.Day.ToString() : datum.Day.ToString())
                + (datum.Month < 10 ? ".0" + datum.Month.ToString() : "." + datum.Month.ToString())
                + "." + datum.Year.ToString();
        }

        /// <summary>
        /// Sends one PDF per insurer. It copies the current rows and splits them by insurer code,
        /// rendering each subset with DejReport and exporting it to PDF bytes. A copy is written to
        /// a file, and the PDF is sent to the data box ID stored for that insurer. Insurers without
        /// an ID or with a failed send are listed in a final message. Only employees of
        /// successfully sent insurers are recorded with UlozZpHlaseniZamestnancu. Any exception is
        /// shown and the wait window is always hidden in finally.
        /// </summary>
        private async void ButtonOdeslat_Clicked(object sender, EventArgs e)
        {
            try
            {
                //Ulozim si původní seznam
                List <MujZamestnanec> MojiZamestnanci_kopie= new List<MujZamestnanec>();
               
                // The reporting month and year come from the range start and are used in the file
                // name and the message subject.
                int mesic = DateTime.Parse(DatumOd.Data.ToString()).Month;
                int rok = DateTime.Parse(DatumOd.Data.ToString()).Year;
                foreach (var zam in MojiZamestnanci)
                {
                    var zamestnanec = new MujZamestnanec(zam);
                    MojiZamestnanci_kopie.Add(zamestnanec);
                }
                var seznamZp = new List<string>();
                // Each distinct insurer code in the rows gets one report and one message.
                seznamZp = MojiZamestnanci_kopie.Select(x => x.KodPojistovny).Distinct().ToList();
                StringBuilder sb = new StringBuilder();
                var uspesneOdeslaneKody = new List<string>();
                SupervisorCore.ShowWaitWindow("Odesílám přehledy");
                foreach (var kod in seznamZp)
                {
                    
                    //Vytáhnu jednotlivé hlášení pro dané ZP.
                    MojiZamestnanci = MojiZamestnanci_kopie.Where(x => x.KodPojistovny == kod).Select(x => x).ToList();
                    //Vygeneruji pdf.
                    var report = DejReport(MojiZamestnanci);
                    byte[] pdfData;
                    using (var ms = new MemoryStream())
                    {
                        report.ExportToPdf(ms);
                        pdfData = ms.ToByteArray();
                    }
                    // The month is not padded: month 3 gives "HOZ_<kod>_3<rok>.pdf". The relative
                    // name writes the file to the process's current directory.
                    string nazev = "HOZ_" + kod + "_" + mesic.ToString() + rok.ToString() + ".pdf";
                    File.WriteAllBytes(nazev, pdfData);
                    //Získam Id pro odesílání datových zpráv
                    var id = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "ZP" && x.KodPrijemce == kod).Select(x => x.IDDatoveSchranky).FirstOrDefault();
                    // A missing or empty ID skips sending for that insurer and lists it among the
                    // failures.
                    if (!string.IsNullOrEmpty(id))
                    {
                        var data = new List<byte[]> { (pdfData) };
                        var soubory = new List<string> { nazev };
                        // The send call reports success as a boolean; false lists the insurer
                        // among the failures, true marks it for recording.
                        if (!(await BLKomunikaceMzdy.PosliDatovouZpravu(id, $"Hromadné oznámení zaměstnavatele " +mesic.ToString()+"/"+rok.ToString(), soubory, data)))
                        {
                            sb.AppendLine(kod);
                        }
                        else
                        {
                            uspesneOdeslaneKody.Add(kod);
                        }

                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Zdravotní pojišťovna " + kod + "nemá v systému zadané číslo datovové schránky.");
                        sb.AppendLine(kod);
                    }
                }

                // Employees are recorded only for insurers whose message was accepted, with the
                // data-box method and the sent state.
                if (uspesneOdeslaneKody.Count > 0)
                {
                    var zamestnanciProUlozeni = MojiZamestnanci_kopie.Where(x => uspesneOdeslaneKody.Contains(x.KodPojistovny)).ToList();
                    this.UlozZpHlaseniZamestnancu(zamestnanciProUlozeni, "Datová schránka", "Odesláno");
                }

                if (sb.Length > 0)
                {
                    SupervisorCore.ShowDialogMessage("Těmto zdravotním pojišťovnám nebyla odeslána datová zpráva:\n" + sb.ToString());
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Všechny datové zprávy byly odeslány.",icon: SupervisorCore.AXDialogIcons.Information);
                }

                
                //Vrátím původní stav
                MojiZamestnanci = MojiZamestnanci_kopie;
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
        /// Writes one XFA data file (XDP) per insurer into an application subfolder of the local
        /// application data folder. Rows are sorted by insurer code, and every code change closes
        /// the current document and starts a new one. Each document holds an employer header and
        /// one ZamZme element per row, and points to a PDF form downloaded next to it when not
        /// present yet. Afterwards the rows are recorded as exported, and the user can open the XDP
        /// files or have the XDP and PDF files deleted.
        /// </summary>
        private async void ButtonExport_Clicked(object sender, EventArgs e)
        {
            try
            {
            string zakladCestyKPDF = "\\HOZ_";
            string TempPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            TempPath += @"\TorravioERP";
            // The folder is created when missing and checked again, so a failed creation stops the
            // export with a message.
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }
            if (!Directory.Exists(TempPath))
            {
                SupervisorCore.ShowDialogMessage("Adresář pro uložení XDP souborů neexistuje.", icon: SupervisorCore.AXDialogIcons.Information);                
                return;
            }

            // Employer values are refreshed for the current month, so the header in the files
            // matches the values shown in the report.
            NactiHlavickoveUdaje(DateTime.Now.Year, DateTime.Now.Month);

            List<string> SouboryKOtevreni = new List<string>();
            List<string> PrazdnePDFSoubory = new List<string>();
            // Sorting groups each insurer's rows together, which the change-of-code test below
            // relies on to produce one document per insurer.
            var SetrideniZamestnanci = MojiZamestnanci.OrderBy(x => x.KodPojistovny).ToList();

            string KodZP = string.Empty;
            bool ZacinamTvoritDokument = true;

            // The insured period in the header is the month and year of the range start, written
            // as a two-digit month, a slash and the year.
            int ObdobiMesic = DateTime.Parse(DatumOd.Data.ToString()).Month;
            int ObdobiRok = DateTime.Parse(DatumOd.Data.ToString()).Year;

            // Placeholders that are replaced as soon as the first insurer document is started.
            XmlDocument xDoc = new XmlDocument();
            XmlElement xElementPomocny = xDoc.CreateElement("assign");
            XmlElement xElementZamZme = xDoc.CreateElement("ZamZme");
            XmlElement nmspcd1 = xDoc.CreateElement("xdp", "xdp", "http://ns.adobe.com/xdp/");

            foreach (var zam in SetrideniZamestnanci)
            {
                string nazevPripojenehoPDF;
                // A different insurer code means the previous document, if any, is finished and a
                // new one begun.
                if (zam.KodPojistovny != KodZP)
                {
                    // The first document is started without closing anything; its ZamTel comes
                    // from Hlavicka.ZpracovalTelefon.
                    if (ZacinamTvoritDokument)
                    {
                        KodZP = zam.KodPojistovny;
                        // Document layout: XML declaration, the xfa processing instruction, an xdp
                        // root, then xfa:datasets and xfa:data holding the HOZ element with the
                        // Zamestnavatel header inside it.
                        xDoc = new XmlDocument();
                        XmlDeclaration xdecl = xDoc.CreateXmlDeclaration("1.0", null, null);
                        xdecl.Encoding = "UTF-8";
                        xDoc.AppendChild(xdecl);
                        string generator = "generator=\"XFA2_4\" APIVersion=\"2.6.7120.0\"";
                        XmlProcessingInstruction xmlProcessingInstruction = xDoc.CreateProcessingInstruction("xfa", generator);
                        xDoc.AppendChild(xmlProcessingInstruction);
                        nmspcd1 = xDoc.CreateElement("xdp", "xdp", "http://ns.adobe.com/xdp/");
                        xDoc.AppendChild(nmspcd1);
                        XmlElement datasets = xDoc.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
                        xDoc.LastChild.AppendChild(datasets);
                        XmlElement data = xDoc.CreateElement("data", "http://www.xfa.org/schema/xfa-data/1.0/");
                        data.Prefix = "xfa";
                        datasets.AppendChild(data);
                        XmlElement xElementZam = xDoc.CreateElement("HOZ");
                        data.AppendChild(xElementZam);

                        xElementPomocny = xDoc.CreateElement("Zamestnavatel");

                        // HOZ is kept in xElementZamZme; rows are appended under its last child,
                        // the Zamestnavatel header, until DatVyp is appended at closing.
                        xElementZamZme = xElementZam;

                        xElementZam.AppendChild(xElementPomocny);
                        xElementPomocny.AppendChild(xDoc.CreateElement("ObdPoj"));
                        xElementPomocny.LastChild.InnerXml = (ObdobiMesic < 10 ? "0" + ObdobiMesic.ToString() : ObdobiMesic.ToString()) + "/" + ObdobiRok.ToString();


                        string nazZam = Company_Name;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamNaz"));
                        xElementPomocny.LastChild.InnerText = nazZam;

                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamUli"));
                        xElementPomocny.LastChild.InnerText = Company_Street;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamCpCo"));
                        xElementPomocny.LastChild.InnerText = Company_Street_Number;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamPSC"));
                        xElementPomocny.LastChild.InnerText = Company_Postal_Code;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamObe"));
                        xElementPomocny.LastChild.InnerText = Company_City;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamIC"));
                        xElementPomocny.LastChild.InnerText = Company_ICO;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamTel"));


                        xElementPomocny.LastChild.InnerText = Hlavicka.ZpracovalTelefon;
                        ZacinamTvoritDokument = false;
                    }
                    else
                    {
                        // Closes the previous insurer's document: a pdf element under the xdp root
                        // pointing to the local PDF path, DatVyp with the fill-in date, then the
                        // file is saved.
                        xElementPomocny = xDoc.CreateElement("pdf", "http://ns.adobe.com/xdp/pdf/");
                        nmspcd1.AppendChild(xElementPomocny);
                        DateTime dd = (DateTime)this.VyplnenoDne.Data;
                        xElementZamZme.AppendChild(xDoc.CreateElement("DatVyp"));
                        xElementZamZme.LastChild.InnerXml = UpravDatumProXDP(dd);
                        // Period as four-digit year and two-digit month of the fill-in date: month
                        // 4 gives the year followed by "04". It names both files, so every insurer
                        // of one export shares the same period.
                        string period= dd.Year.ToString() + (dd.Month >= 10 ? dd.Month.ToString() : "0" + dd.Month.ToString());

                        string pdfNazev = "HOZ_2011_" + KodZP + ".pdf";
                        nazevPripojenehoPDF = TempPath + zakladCestyKPDF + KodZP + "_" + period + ".pdf";
                        string xdpNazev = TempPath + zakladCestyKPDF + KodZP + "_" + period + ".xdp";


                        xElementPomocny.SetAttribute("href", nazevPripojenehoPDF);

                        xElementPomocny.SetAttribute("xmlns", "http://ns.adobe.com/xdp/pdf/");
                        // Every referenced PDF path is collected, whether downloaded now or
                        // already present, so declining to open deletes them all.
                        PrazdnePDFSoubory.Add(nazevPripojenehoPDF);
                        xDoc.Save(xdpNazev);
                        SouboryKOtevreni.Add(xdpNazev);


                        // The PDF form is downloaded only when no file exists at that path; an
                        // existing file is reused.
                        if (!File.Exists(nazevPripojenehoPDF))
                        {
                            using (var httpClient = new System.Net.Http.HttpClient())
                            {

                                var bytes = await httpClient.GetByteArrayAsync("https://storage.example/zdrpoj/" + pdfNazev);
                                File.WriteAllBytes(nazevPripojenehoPDF, bytes);                               
                            }
                        }

                        // The new document is for the current row's insurer; from here on ZamTel
                        // takes Company_Phone, which equals Hlavicka.ZpracovalTelefon when a
                        // payroll header was found.
                        KodZP = zam.KodPojistovny;

                        xDoc = new XmlDocument();
                        XmlDeclaration xdecl = xDoc.CreateXmlDeclaration("1.0", null, null);
                        xdecl.Encoding = "UTF-8";                        
                        xDoc.AppendChild(xdecl);
                        string generator = "generator=\"XFA2_4\" APIVersion=\"2.6.7120.0\"";
                        XmlProcessingInstruction xmlProcessingInstruction = xDoc.CreateProcessingInstruction("xfa", generator);
                        xDoc.AppendChild(xmlProcessingInstruction);

                        nmspcd1 = xDoc.CreateElement("xdp", "xdp", "http://ns.adobe.com/xdp/");
                        xDoc.AppendChild(nmspcd1);


                        XmlElement datasets = xDoc.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
                        xDoc.LastChild.AppendChild(datasets);

                        XmlElement data = xDoc.CreateElement("data", "http://www.xfa.org/schema/xfa-data/1.0/");
                        data.Prefix = "xfa";
                        datasets.AppendChild(data);

                        XmlElement xElementZam = xDoc.CreateElement("HOZ");
                        data.AppendChild(xElementZam);

                        xElementPomocny = xDoc.CreateElement("Zamestnavatel");

                        xElementZamZme = xElementZam;

                        xElementZam.AppendChild(xElementPomocny);
                        xElementPomocny.AppendChild(xDoc.CreateElement("ObdPoj"));
                        xElementPomocny.LastChild.InnerXml = (ObdobiMesic < 10 ? "0" + ObdobiMesic.ToString() : ObdobiMesic.ToString()) + "/" + ObdobiRok.ToString();


                        string nazZam = Company_Name;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamNaz"));
                        xElementPomocny.LastChild.InnerText = nazZam;

                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamUli"));
                        xElementPomocny.LastChild.InnerText = Company_Street;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamCpCo"));
                        xElementPomocny.LastChild.InnerText = Company_Street_Number;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamPSC"));
                        xElementPomocny.LastChild.InnerText = Company_Postal_Code;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamObe"));
                        xElementPomocny.LastChild.InnerText = Company_City;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamIC"));
                        xElementPomocny.LastChild.InnerText = Company_ICO;
                        xElementPomocny.AppendChild(xDoc.CreateElement("ZamTel"));


                        xElementPomocny.LastChild.InnerText = Company_Phone;

                        ZacinamTvoritDokument = false;
                    }

                }
                // One ZamZme element per row with the change code, insurance number, change date,
                // name and the derived street, number, PSC and city.
                XmlElement nextElement = xDoc.CreateElement("ZamZme");
                xElementZamZme.LastChild.AppendChild(nextElement);
                nextElement.AppendChild(xDoc.CreateElement("PojKod"));
                nextElement.LastChild.InnerText = zam.KodZmeny;
                nextElement.AppendChild(xDoc.CreateElement("PojCis"));
                nextElement.LastChild.InnerText = zam.KodPojistence;
                nextElement.AppendChild(xDoc.CreateElement("PojDatZme"));
                nextElement.LastChild.InnerText = UpravDatumProXDP(zam.DatumZmeny);
                nextElement.AppendChild(xDoc.CreateElement("PojPri"));
                nextElement.LastChild.InnerText = zam.Prijmeni;
                nextElement.AppendChild(xDoc.CreateElement("PojJme"));
                nextElement.LastChild.InnerText = zam.Jmeno;
                nextElement.AppendChild(xDoc.CreateElement("PojUli"));
                nextElement.LastChild.InnerText = zam.Ulice;
                nextElement.AppendChild(xDoc.CreateElement("PojCpCo"));
                nextElement.LastChild.InnerText = zam.Cislo;
                nextElement.AppendChild(xDoc.CreateElement("PojPSC"));
                nextElement.LastChild.InnerText = zam.PSC;
                nextElement.AppendChild(xDoc.CreateElement("PojObe"));
                nextElement.LastChild.InnerText = zam.Obec;

                // After the last row the open document is closed the same way as on a code change,
                // so the final insurer also gets its file.
                if (zam == SetrideniZamestnanci.LastOrDefault())
                {
                    xElementZamZme.AppendChild(xDoc.CreateElement("DatVyp"));
                    DateTime dd = (DateTime)this.VyplnenoDne.Data;
                    xElementZamZme.LastChild.InnerXml = UpravDatumProXDP(dd);

                    xElementPomocny = xDoc.CreateElement("pdf", "http://ns.adobe.com/xdp/pdf/");
                    nmspcd1.AppendChild(xElementPomocny);
                    string period = dd.Year.ToString() + (dd.Month >= 10 ? dd.Month.ToString() : "0" + dd.Month.ToString());
                    string pdfName = "HOZ_2011_" + KodZP + ".pdf";
                    nazevPripojenehoPDF = TempPath + zakladCestyKPDF + KodZP + "_" + period + ".pdf";
                    string xdpNazev = TempPath + zakladCestyKPDF + KodZP + "_" + period + ".xdp";
                    xElementPomocny.SetAttribute("href", nazevPripojenehoPDF);
                    xElementPomocny.SetAttribute("xmlns", "http://ns.adobe.com/xdp/pdf/");
                    PrazdnePDFSoubory.Add(nazevPripojenehoPDF);
                    xDoc.Save(xdpNazev);
                    SouboryKOtevreni.Add(xdpNazev);


                    if (!File.Exists(nazevPripojenehoPDF))
                    {
                        using (var httpClient = new System.Net.Http.HttpClient())
                        {

                            var bytes = await httpClient.GetByteArrayAsync("https://storage.example/zdrpoj/" + pdfName);
                            File.WriteAllBytes(nazevPripojenehoPDF, bytes);
                        }
                    }
                }
                // Remembers the code of the row just written so the next row can detect a change
                // of insurer.
                KodZP = zam.KodPojistovny;
            }
            // All exported rows are recorded with the export method and generated state before the
            // user is asked about opening the files.
            this.UlozZpHlaseniZamestnancu(SetrideniZamestnanci, "Export", "Vygenerováno");
            // Yes opens each XDP file with its associated program; No deletes the collected PDF
            // files and the XDP files.
            if (SupervisorCore.ShowDialogMessage("Přejete si otevřít PDF?", "", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Information) == SupervisorCore.AXDialogResultEnum.Yes)
            {
                foreach (var item in SouboryKOtevreni)
                {
                    // Each file is started through the shell on a pool thread, and the loop awaits
                    // each start.
                    await System.Threading.Tasks.Task.Run(() => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(item) { UseShellExecute = true }));
                }
            }
            else
            {
                foreach (var el in PrazdnePDFSoubory)
                {
                    File.Delete(el);
                }
                
                foreach (var el in SouboryKOtevreni)
                {
                    File.Delete(el);
                }
            }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }
        /// <summary>
        /// Records one ZamestnanecHlaseni per distinct event. Rows without KodZmeny are skipped,
        /// and duplicates with the same Oid, personal number, insurer, change code and change date
        /// are reduced to the first. Every record gets the same timestamp and is saved in one call.
        /// A failure is logged as a warning and reported in a message but not rethrown, so the
        /// calling button carries on.
        /// </summary>
        private void UlozZpHlaseniZamestnancu(IEnumerable<MujZamestnanec> zamestnanci, string zpusobOdeslani, string stav)
        {
            var ulozeniZamestnanci = zamestnanci?
                .Where(x => x != null && !string.IsNullOrWhiteSpace(x.KodZmeny))
                .GroupBy(x => new { x.ZamestnanecOid, x.OsobniCislo, x.KodPojistovny, x.KodZmeny, DatumZmeny = x.DatumZmeny.Date })
                .Select(x => x.First())
                .ToList();

            // Null or empty input, or nothing left after filtering, ends the method without
            // opening a data space.
            if (ulozeniZamestnanci == null || ulozeniZamestnanci.Count == 0)
            {
                return;
            }

            try
            {
                using (var datovyProstor = new DatovyProstor<ZamestnanecHlaseni>())
                {
                    var datumHlaseni = DateTime.Now;

                    foreach (var item in ulozeniZamestnanci)
                    {
                        // The employee is found by Oid when it is positive, otherwise by personal
                        // number; a row matching neither is skipped silently.
                        var zamestnanec = item.ZamestnanecOid > 0
                            ? datovyProstor.Session.GetObjectByKey<Zamestnanec>(item.ZamestnanecOid)
                            : null;

                        if (zamestnanec == null)
                        {
                            zamestnanec = datovyProstor.Session.Query<Zamestnanec>()
                                .FirstOrDefault(x => x.OsobniCislo == item.OsobniCislo);
                        }

                        if (zamestnanec == null)
                        {
                            continue;
                        }

                        // The action text comes from the change code, and the insurer code is
                        // appended in parentheses when present. A "P" row for insurer X dated day
                        // 1 is named "ZP - Přihlášení 01.mm.yyyy (X)".
                        var akce = DejTextAkceZP(item.KodZmeny);
                        var podatelna = string.IsNullOrWhiteSpace(item.KodPojistovny)
                            ? string.Empty
                            : $" ({item.KodPojistovny})";

                        var hlaseni = new ZamestnanecHlaseni(datovyProstor.Session)
                        {
                            Zamestnanec = zamestnanec,
                            TypHlaseni = ZamestnanecHlaseniTypEnum.CentralniVeciVerejne_ZP,
                            Datum = datumHlaseni,
                            Nazev = $"ZP - {akce} {item.DatumZmeny:dd.MM.yyyy}{podatelna}",
                            Stav = stav,
                            ZpusobOdeslani = zpusobOdeslani,
                            AkcePodani = akce,
                            IkMpsv = zamestnanec.Oic,
                            IdPpv = zamestnanec.IDPPV
                        };

                        // DoplnInformaceOHlaseni receives the same action text, session and
                        // timestamp used for the record itself.
                        hlaseni.DoplnInformaceOHlaseni(akce, datovyProstor.Session, datumHlaseni);
                    }

                    // A failed save throws the data space's own exception when available, so the
                    // catch below logs the real cause.
                    if (!datovyProstor.Save(true))
                    {
                        throw datovyProstor.Exception ?? new Exception("Nepodařilo se uložit hlášení ZP k zaměstnancům.");
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                SupervisorCore.ShowDialogMessage("Hlášení ZP bylo vytvořeno, ale nepodařilo se uložit informaci k zaměstnancům.", icon: SupervisorCore.AXDialogIcons.Information);
            }
        }

        /// <summary>
        /// Maps change codes to action text: "P" to registration, "O" to deregistration, and
        /// anything else, null included, to the generic change text.
        /// </summary>
        private static string DejTextAkceZP(string kodZmeny)
        {
            switch (kodZmeny)
            {
                case "P":
                    return "Přihlášení";
                case "O":
                    return "Odhlášení";
                default:
                    return "Změna";
            }
        }

        /// <summary>
        /// Returns a single-character activity mark from the activity code and its order number.
        /// PRP gives "1" for order 0, otherwise the number itself, so 3 gives "3". DPČ gives "A"
        /// for 0, otherwise the character 64 plus the order, so 1 gives "A" and 2 gives "B". DPP
        /// gives "T" for 0, otherwise the character 83 plus the order, so 1 gives "T" and 2 gives
        /// "U". JED and SPO give "S", and any other code an empty string.
        /// </summary>
        public string UrciDruhPracovniCinnosti(string vydelecnaCinnost, int poradiCinnosti)
        {
            if (vydelecnaCinnost == "PRP")
            {
                if (poradiCinnosti == 0)
                {
                    return "1";
                }

                return poradiCinnosti.ToString();
            }
            else if (vydelecnaCinnost == "DPČ") //dohoda o pracovní činnosti
            {
                if (poradiCinnosti == 0)
                {
                    return "A";
                }
                return ((char)(64 + poradiCinnosti)).ToString();

            }
            else if (vydelecnaCinnost == "DPP") //dohoda o provedení práce
            {
                if (poradiCinnosti == 0)
                {
                    return "T";
                }
                return ((char)(83 + poradiCinnosti)).ToString();
            }
            else if (vydelecnaCinnost == "JED" || vydelecnaCinnost == "SPO")
            {
                return "S";
            }

            return string.Empty;
        }

        /// <summary>
        /// Grid bound to MojiZamestnanci by DejData.
        /// </summary>
        private AXViewerControl TabulkaHlaseniZmen;

        private AXCheckBoxControl JenPrihlasky;

        private AXCheckBoxControl JenOdhlasky;

        private AXCheckBoxControl JenZmeny;

        /// <summary>
        /// Field showing the chosen folder path; its link opens the folder picker.
        /// </summary>
        private AXTextDataField NazevSouboru;

        /// <summary>
        /// Values for the report's description section. They come from the employer fields as left
        /// by the last NactiHlavickoveUdaje run, the month and year of the range start, and the
        /// fill-in date, which is cast to DateTime.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Podminky = DejPopisCriteria(),
                NazevOrganizace1 = Company_Name,
                ICO = Company_ID,
                CisloVS = Company_VS,
                UliceOrganizace = Company_Street,
                CisloOrganizace = Company_Street_Number,
                MestoOrganizace = Company_City,
                PSCOrganizace = Company_Postal_Code,
                Telefon = Hlavicka.ZpracovalTelefon,
                Mesic = DateTime.Parse(DatumOd.Data.ToString()).Month,
                Rok = DateTime.Parse(DatumOd.Data.ToString()).Year,
                DatumPorizeni = (DateTime)VyplnenoDne.Data
            };
        }

    }
}
