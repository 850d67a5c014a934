/*
 * Builds a monthly statement for employees whose earning activity has the code "DPP", shows it in
 * a viewer, and exports or sends it as XML. DejData resolves the year and month and refreshes the
 * header from the stored HlavickaHlaseniMzdy record for that period. It then selects the
 * qualifying employees, sums their insurance-base wage components for the month and adds insurance
 * data from the monthly employee records. Finally it assigns each employee an action and a DPP
 * code and keeps the result in MojiZamestnanci. The export, data-box and VREP buttons all validate
 * that list and call VygenerujXML, which reads mesic, rok, Hlavicka and MojiZamestnanci, so
 * DejData must have run first. Header values edited through the bound controls are saved per
 * period with the Ulož button, and the export folder is remembered in a CestaKSouboru row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Data.OleDb;
using System.Xml.Linq;

using Torravio.Framework;
using Torravio.Framework.Application;

using DevExpress.XtraBars;


using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using Torravio.Framework.Business;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraReports.UI;
using DevExpress.Data.Filtering;
using Newtonsoft.Json.Linq;
using XPQueryExtensions = DevExpress.Xpo.XPQueryExtensions;
using Newtonsoft.Json;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Report form over Zamestnanec that offers three variants (statement, correction,
	/// cancellation); the variant chosen in the base form decides how DejData fills the action of
	/// each employee.
	/// </summary>
	public class VykazDPPForm : FormSestavaTyp2<Zamestnanec>
	{
        #region vlastnosti

        /// <summary>
        /// Key of the CestaKSouboru row that stores the export folder; Init reads the row under
        /// this key and NazevSouboru_LinkOpened creates or updates it.
        /// </summary>
        private static string koduloziste = "komunikacetVykazDPP";

        private Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
        
        /// <summary>
        /// The Company_* values are property initializers, so they are read from the licence-owning
        /// company once, when the form is constructed; each header load copies them into Hlavicka,
        /// replacing whatever the address controls showed.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;

        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;

        public string ZamestnaniMalehoRozsahu { get; set; } = "N";

        /// <summary>
        /// Only the street name is taken here; the house number is split off separately on the next
        /// property.
        /// </summary>
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);

        /// <summary>
        /// The house number is the last space-separated token of the same street string, e.g. "A B
        /// 12" gives "12"; a street with no space yields the whole string.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();

        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;

        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

        /// <summary>
        /// Empty until the NactiHlavickoveUdaje(int, int) overload copies the header phone into it;
        /// DejObjektPopisu passes it to the report.
        /// </summary>
        public string Company_Phone = string.Empty;

        /// <summary>
        /// Falls back to "CZ" when the seat has no country or the country has no code, because of
        /// the ?. and ?? chain.
        /// </summary>
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";

        private string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;

        #endregion

        #region konstruktor

        /// <summary>
        /// The task is optional and is passed straight to the base form.
        /// </summary>
        public VykazDPPForm(AXFormTask task = null) : base(task) { }

        #endregion

        /// <summary>
        /// Turns off caching on the data layer before the base handling runs, but only when the
        /// layer is an AXDatalayer; other layer types are left unchanged.
        /// </summary>
        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            var dataLayer = dataSpace.Session.DataLayer as AXDatalayer;

            if (dataLayer != null)
            {
                dataLayer.CacheEnabled = false;
            }

            base.AfterDataSpaceSet(dataSpace);
        }

        #region podpůrné metody
        
        //víme je hlavička na rok a měsíc již existuje
        private bool ExistujeHlavicka()
        {
            // Returns true when any header record exists at all; the query has no filter by year
            // or month.
            var exists = false;
            // A separate DatovyProstor is opened for the query and disposed immediately,
            // independent of the form's own data space.
            using (DatovyProstor space = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                exists = space.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Any();
            }

            return exists;
        }

        /// <summary>
        /// V hlavičce inicializuji hlavní údaje a načtu poslední hlavičku
        /// </summary>
        private void NactiHlavickoveUdaje()
        {
            // The company identity and address always come from the licence owner; only the OSSZ,
            // payout, bank, contact and variable-symbol values come from a stored header below.
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;
            var rok = 0;
            var mesic = 0;

            // A positive MesicTisku or RokTisku overrides the spin controls; if the spin text does
            // not parse, TryParse leaves 0.
            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data.ToString(), out mesic);
            }

            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data.ToString(), out rok);
            }

            using (DatovyProstor space = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // Matches headers at or before the period: for year Y and month 3 this is Y/1 to
                // Y/3 plus every header of any year before Y.
                var testData1 = space.Session.Query<HlavickaHlaseniMzdy>()
                    .Where(x => (x.Rok == rok && x.Mesic <= mesic) || (x.Rok < rok)).Select(p => p);

                // The newest matching header wins, ordered by year and then month.
                var hlavickaPodleObdobi = testData1.OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();

                var seznam = testData1.ToList();

                // When no header lies at or before the period, all stored headers are later than
                // it; sorting them descending and taking the last one picks the earliest, which is
                // the header closest after the period.
                if (hlavickaPodleObdobi == null)
                {
                    var testData = space.Session.Query<HlavickaHlaseniMzdy>().Select(p => p);

                    hlavickaPodleObdobi = testData.ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().LastOrDefault();
                }

                // With no stored header at all, the OSSZ, bank and contact values in Hlavicka keep
                // whatever they held before.
                if (hlavickaPodleObdobi != null)
                {
                    Hlavicka.NazevOSSZ = hlavickaPodleObdobi.NazevOSSZ;
                    Hlavicka.KodOSSZ = hlavickaPodleObdobi.KodOSSZ;
                    Hlavicka.VyplatniDen = hlavickaPodleObdobi.VyplatniDen;
                    Hlavicka.BU = hlavickaPodleObdobi.BU;
                    Hlavicka.ZpracovalPrijmeni = hlavickaPodleObdobi.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = hlavickaPodleObdobi.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = hlavickaPodleObdobi.KontaktniTelefon;
                    Hlavicka.ZpracovalEmail = hlavickaPodleObdobi.KontaktniEmail;
                    Hlavicka.VariabilniSymbol = hlavickaPodleObdobi.VariabilniSymbolSP;
                }

                // The controls are refreshed whether or not a stored header was found, so the
                // company values written above are shown either way.
                ZmenaDat();
            }
        }

        /// <summary>
        /// Hlavicka is changed in code rather than through the controls, so each bound control is
        /// refreshed explicitly; a control added later that should show such code-side writes needs
        /// its own Update call here.
        /// </summary>
        private void ZmenaDat()
        {
            Ossz.Update();
            Kod.Update();
            DenVyplaty.Update();
            Nazev1.Update();
            Nazev2.Update();
            Ulice.Update();
            Cislo.Update();
            Psc.Update();
            Mesto.Update();
            Stat.Update();
            VS.Update();
            KodSazby.Update();
            PocetZamestnancu.Update();
            Ico.Update();
            DenPlatby.Update();
            this.BankovniUcet.Update();
            DatumSestaveni.Update();
            Jmeno.Update();
            Prijmeni.Update();
            this.Telefon.Update();
            Email.Update();
        }
        #endregion

        #region init
        /// <summary>
        /// Creates and adds every control in display order after the base initialisation; the
        /// header controls share one data source wrapping Hlavicka.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Cleared so that the header fields and the period selectors can be edited.
            ReadOnly = false;

            //Zdroj dat na závislost
            datasource = new AXDataObjectDataSource(this, "ds")
            {
                Data = Hlavicka
            };

            // Year and month start at the current payroll closing period, held in AktualniRok and
            // AktualniMesic.
            Rok = new AXSpinControl(this, nameof(Rok))
            {
                Data = AktualniRok.ToString(),
                Caption = "Rok",
                AlwaysEditable = true
            };
            Add(Rok);

            // The month spin is limited to 1–12, so month values read from it stay in the range
            // that new DateTime(rok, mesic, 1) in the validation accepts.
            Mesic = new AXSpinControl(this, nameof(Mesic))
            {
                Data = AktualniMesic.ToString(),
                MinValue = 1,
                MaxValue = 12,
                Caption = "Měsíc",
                AlwaysEditable = true
            };
            Add(Mesic);

            // Not bound to Hlavicka; DejObjektPopisu casts its Data to DateTime for the report
            // description.
            datumOdeslani = new AXDateTimeDataField(this, "DatumOdeslani")
            {
                Caption = "Datum odeslání",
                Data = DateTime.Today,
                Enabled = true,
                AlwaysEditable = true
            };
            Add(datumOdeslani);

            // Export starts disabled and is enabled by DejData once data has been loaded.
            buttonExportToXML = new AXButtonDataField(this, "ExportToXML")
            {
                Caption = "Export XML"
            };

            buttonExportToXML.Clicked += ButtonExport_Clicked;
            buttonExportToXML.Enabled = false;
            Add(buttonExportToXML);

            odeslatPresVREP = new AXButtonDataField(this, "OdeslatPresVREP")
            {
                Caption = "Odeslat přes VREP",
            };

            // Unlike export, both send buttons start enabled; before the first DejData
            // MojiZamestnanci is empty and their handlers stop with a warning.
            odeslatPresVREP.Clicked += OdeslatPresVREP_Clicked;

            odeslatPresVREP.Enabled = true;
            Add(odeslatPresVREP);

            odeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS")
            {
                Caption = "Odeslat přes DS"
            };

            odeslatPresDS.Clicked += OdeslatPresDS_Clicked;
            odeslatPresDS.Enabled = true;
            Add(odeslatPresDS);

            // Holds the export folder; clicking the link opens a folder picker instead of free
            // text entry.
            NazevSouboru = new AXTextDataField(this, "cesta")
            {
                Caption = "Cesta k souboru"
            };

            NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            Add(NazevSouboru);

            // Pre-filled from the stored folder path when a data space is available; the value
            // stays null when no row with the key exists.
            if (DataSpace != null)
            {
                NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
            }

            //podmínka zaměstnanec
            podminkaZamc = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "this", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
            // The employee condition is active, and its lookup list is narrowed to DPP employees
            // by PodminkaZamc_CustomLookupCriteria; the correction and cancellation variants
            // refuse to run without it.
            podminkaZamc.Enabled = true;
            podminkaZamc.CustomLookupCriteria += PodminkaZamc_CustomLookupCriteria;

            // From here the header controls are bound to Hlavicka through datasource and stay
            // editable regardless of the form's read-only state.
            Ossz = new AXTextDataField(this, "OSSZ")
            {
                Caption = "Okresní správa sociálního zabezpečení",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Ossz);

            Kod = new AXTextDataField(this, nameof(Kod))
            {
                Caption = "Kód OSSZ",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Kod);

            // The default is the current day of the month, but the control is also bound, so a
            // loaded header can replace it.
            DenVyplaty = new AXSpinControl(this, nameof(DenVyplaty))
            {
                Data = DateTime.Now.Day.ToString(),
                Caption = "Den výplaty",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(DenVyplaty);

            Nazev1 = new AXTextDataField(this, nameof(Nazev1))
            {
                Caption = "Název 1",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Nazev1);

            Nazev2 = new AXTextDataField(this, nameof(Nazev2))
            {
                Caption = "Název 2",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Nazev2);

            Ulice = new AXTextDataField(this, nameof(Ulice))
            {
                Caption = "Ulice",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Ulice);

            Cislo = new AXTextDataField(this, nameof(Cislo))
            {
                Caption = "Číslo",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Cislo);

            Psc = new AXTextDataField(this, nameof(Psc))
            {
                Caption = "Psč",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Psc);

            Mesto = new AXTextDataField(this, nameof(Mesto))
            {
                Caption = "Město",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Mesto);

            Stat = new AXTextDataField(this, nameof(Stat))
            {
                Caption = "Stát",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Stat);

            VS = new AXTextDataField(this, nameof(VS))
            {
                Caption = "Variabilní činnost",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(VS);

            // The rate code starts at "1".
            KodSazby = new AXSpinControl(this, nameof(KodSazby))
            {
                Data = "1",
                Caption = "Kód sazby",
                DataSource = datasource,
                AlwaysEditable = true
            };
            Add(KodSazby);

            PocetZamestnancu = new AXTextDataField(this, nameof(PocetZamestnancu))
            {
                Caption = "Počet zaměstnanců",

                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(PocetZamestnancu);

            Ico = new AXTextDataField(this, nameof(Ico))
            {
                Caption = "IČO",

                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Ico);

            DenPlatby = new AXDateTimeDataField(this, nameof(DenPlatby))
            {
                Caption = "Den Platby",
                Enabled = true,
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(DenPlatby);

            // Compilation date is not bound to Hlavicka, unlike the surrounding header controls.
            DatumSestaveni = new AXDateTimeDataField(this, nameof(DatumSestaveni))
            {
                Caption = "Datum sestavení",
                Data = DateTime.Today,
                Enabled = true,
                AlwaysEditable = true
            };
            Add(DatumSestaveni);

            this.BankovniUcet = new AXTextDataField(this, nameof(BankovniUcet))
            {
                Caption = "Bankovní účet",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(this.BankovniUcet);

            Jmeno = new AXTextDataField(this, nameof(Jmeno))
            {
                Caption = "Jméno",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Jmeno);

            Prijmeni = new AXTextDataField(this, nameof(Prijmeni))
            {
                Caption = "Příjmení",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Prijmeni);

            this.Telefon = new AXTextDataField(this, nameof(Telefon))
            {
                Caption = "Telefon",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(this.Telefon);

            Email = new AXTextDataField(this, nameof(Email))
            {
                Caption = "Email",
                AlwaysEditable = true,
                DataSource = datasource
            };
            Add(Email);
            
            // Saves the current header values for the selected period through ButtonUloz_Clicked.
            buttonUloz = new AXButtonDataField(this, "Uloz")
            {
                Caption = "Ulož",
            };

            buttonUloz.Clicked += ButtonUloz_Clicked;
            buttonUloz.Enabled = true;
            Add(buttonUloz);

            // Receives MojiZamestnanci at the end of DejData and is cleared at its start.
            TabulkaVykazDPP = new AXViewerControl(this, "tabulkaVykazDPP")
            {
                Caption = "Výkaz",
                Enabled = true
            };
            Add(TabulkaVykazDPP);
        }

        /// <summary>
        /// Upserts the header for the period chosen in the spins; MesicTisku and RokTisku are not
        /// consulted here. Only the OSSZ, payout, bank, contact and variable-symbol values are
        /// stored, not the company address.
        /// </summary>
        private void ButtonUloz_Clicked(object sender, EventArgs e)
        {
            int rok = 0; int mesic = 0;
            int.TryParse(Rok.Data.ToString(), out rok);
            int.TryParse(Mesic.Data.ToString(), out mesic);

            // A separate unit of work is used, and Save commits only the record changed or created
            // inside it.
            using (DatovyProstor space = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // If several records exist for the same year and month, the last one returned is
                // updated and the others are left as they are.
                var existing = space.Session.Query<HlavickaHlaseniMzdy>()
                    .Where(x => x.Rok == rok && x.Mesic == mesic).Select(p => p).ToList().LastOrDefault();

                if (existing != null)
                {
                    existing.NazevOSSZ = Hlavicka.NazevOSSZ;
                    existing.KodOSSZ = Hlavicka.KodOSSZ;
                    existing.VyplatniDen = Hlavicka.VyplatniDen;
                    existing.BU = Hlavicka.BU;
                    existing.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    existing.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    existing.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    existing.KontaktniEmail = Hlavicka.ZpracovalEmail;
                    existing.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;

                    // A failed save is logged and its exception rethrown, so the click handler
                    // ends with that exception.
                    if (!space.Save())
                    {
                        SupervisorCore.LogException(space.Exception);

                        throw space.Exception;
                    }
                }
                else
                {
                    // A new record also gets the period, which the update branch does not change.
                    HlavickaHlaseniMzdy hlavickaHlaseni = new HlavickaHlaseniMzdy(space);
                    hlavickaHlaseni.NazevOSSZ = Hlavicka.NazevOSSZ;
                    hlavickaHlaseni.KodOSSZ = Hlavicka.KodOSSZ;
                    hlavickaHlaseni.VyplatniDen = Hlavicka.VyplatniDen;
                    hlavickaHlaseni.BU = Hlavicka.BU;
                    hlavickaHlaseni.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    hlavickaHlaseni.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    hlavickaHlaseni.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    hlavickaHlaseni.KontaktniEmail = Hlavicka.ZpracovalEmail;
                    hlavickaHlaseni.Rok = rok;
                    hlavickaHlaseni.Mesic = mesic;
                    hlavickaHlaseni.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;

                    if (!space.Save())
                    {
                        SupervisorCore.LogException(space.Exception);

                        throw space.Exception;
                    }
                }
            }
        }

        /// <summary>
        /// Returns one line per missing header value plus a line for a missing export folder; an
        /// empty string means every listed item is filled.
        /// </summary>
        private string OtestujFormular()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (Hlavicka == null)
            {
                stringBuilder.AppendLine("Hlavičkové údaje");
            }
            else
            {
                if(Hlavicka.NazevOSSZ == null || Hlavicka.NazevOSSZ?.Length == 0)
                {
                    stringBuilder.AppendLine("Název OSSZ");
                }
                if (Hlavicka.VariabilniSymbol == null || Hlavicka.VariabilniSymbol?.Length == 0)
                {
                    stringBuilder.AppendLine("Variabilní symbol");
                }
                if (Hlavicka.KodOSSZ == null || Hlavicka.KodOSSZ?.Length == 0)
                {
                    stringBuilder.AppendLine("Kód OSSZ");
                }
                if (Hlavicka.NazevOrganizace1 == null || Hlavicka.NazevOrganizace1?.Length == 0)
                {
                    stringBuilder.AppendLine("Název organizace");
                }
                if (Hlavicka.Ulice == null || Hlavicka.Ulice?.Length == 0)
                {
                    stringBuilder.AppendLine("Název ulice");
                }
                if (Hlavicka.Cislo == null || Hlavicka.Cislo?.Length == 0)
                {
                    stringBuilder.AppendLine("Číslo ulice");
                }
                if (Hlavicka.PSC == null || Hlavicka.PSC?.Length == 0)
                {
                    stringBuilder.AppendLine("PSČ");
                }
                if (Hlavicka.Mesto == null || Hlavicka.Mesto?.Length == 0)
                {
                    stringBuilder.AppendLine("Název města");
                }
                if (Hlavicka.ICO == null || Hlavicka.ICO?.Length == 0)
                {
                    stringBuilder.AppendLine("IČO organizace");
                }
                if (Hlavicka.BU == null || Hlavicka.BU?.Length == 0)
                {
                    stringBuilder.AppendLine("Číslo bankovního účtu");
                }
            }
            // Checked even when Hlavicka is null, since the folder comes from a separate control.
            if (NazevSouboru.Data == null || NazevSouboru.Data?.ToString().Length == 0)
            {
                stringBuilder.AppendLine("Není vybrán soubor pro uložení XML souborů");
            }

            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Limits the employee lookup to those whose earning activity has the code "DPP"; the
        /// property path is built with nameof, so property renames carry over into the criteria.
        /// </summary>
        private void PodminkaZamc_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            e.Criteria = new BinaryOperator($"{nameof(Zamestnanec.VydelecnaCinnost)}.{nameof(DruhVydelecneCinnosti.Kod)}", "DPP");
        }

        /// <summary>
        /// async void event handler, so every failure is caught here and shown; the finally block
        /// hides the wait form on every path, including the early returns before it was shown.
        /// </summary>
        private async void OdeslatPresDS_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (MojiZamestnanci.Count == 0)
                {
                    SupervisorCore.ShowDialogMessage("Nejsou vybrány žádní zaměstnanci. Proveďte výběr.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Warning);

                    return;
                }

                if (!OtestujVsechnyZamestnance())
                {
                    return;
                }

                // The XML is built only after the employee list passed validation, because
                // VygenerujXML reads birth dates without a null check.
                var xml = VygenerujXML();

                if (xml != null)
                {
                    string ID = null;

                    // The recipient data box is the one stored on the first statutory deduction
                    // with the code "SP"; without it the user is told OSSZ has no data box.
                    ID = this.DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP").Select(x => x.IDDatoveSchranky).FirstOrDefault();

                    if (ID != null)
                    {
                        SupervisorCore.ShowWaitWindow("Odesílám přehled");

                        byte[] updata;
                        // The document is written into memory and taken as bytes, to be sent as
                        // the single attachment.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            xml.Save(ms);

                            updata = ms.ToByteArray();
                        }

                        // The month is padded to two digits: month 3 gives VykazDPP, then the
                        // year, then 03, then .xml.
                        string nazev = "VykazDPP" + rok.ToString() + (mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()) + ".xml";

                        var files = new List<byte[]>() { updata };

                        var nazvy = new List<string>() { nazev };

                        // The subject shows the month unpadded, e.g. "Výkaz DPP 3/" followed by
                        // the year; a false result only shows that the statement was not sent.
                        var res = await BLKomunikaceMzdy.PosliDatovouZpravu(ID, "Výkaz DPP " + mesic.ToString() + "/" + rok.ToString(), nazvy, files);
                        if (res == true)
                        {
                            SupervisorCore.ShowDialogMessage("výkaz byl odeslán.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("výkaz nebyl odeslán.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
                        }
                    }
                    else
                        SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Výkaz nevygenerován.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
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
        /// Runs the same checks as the other send paths, converts the XDocument into an XmlDocument
        /// and passes it to the VREP sender with a "month-year" subject.
        /// </summary>
        private async void OdeslatPresVREP_Clicked(object sender, EventArgs e)
        {
            if (MojiZamestnanci.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrány žádní zaměstnanci. Proveďte výběr.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Warning);

                return;
            }

            if (!OtestujVsechnyZamestnance())
            {
                return;
            }

            var xdoc = BLKomunikaceMzdy.ToXmlDocument(VygenerujXML());

            await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.OdeslaniVykazuDPP, xmlDocument: xdoc, predmetZpravy: $"Výkaz DPP {mesic}-{rok}");
        }

        /// <summary>
        /// Lets the user pick the export folder; a cancelled dialog or a blank path leaves both the
        /// field and the stored value unchanged.
        /// </summary>
        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(dialog.SelectedPath))
                    {
                        NazevSouboru.Data = dialog.SelectedPath;

                        // The chosen folder is stored in its own session, creating the row under
                        // koduloziste on first use, so the next Init shows it again.
                        using (var session = SupervisorKlasikCore.GetSession())
                        {
                            var cesta = session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();

                            if (cesta == null)
                            {
                                cesta = new CestaKSouboru(session)
                                {
                                    Kod = koduloziste
                                };
                            }

                            cesta.Cesta = dialog.SelectedPath;

                            cesta.Save();
                        }
                    }
                }
            }
        }

        #endregion

        #region datafield variants
        /// <summary>
        /// DejData compares the chosen variant against these exact strings, so renaming one here
        /// needs the same change there.
        /// </summary>
        public override List<string> DejVarianty()
        {
            List<string> result = new List<string>()
            {
                "Výkaz DPP",
                "Oprava výkazu DPP",
                "Storno výkazu DPP"
            };

            return result;
        }
        #endregion

        #region Controls

        private AXTextDataField NazevSouboru;

        private AXSpinControl Rok;

        private AXSpinControl Mesic;

        private AXTextDataField Ossz;

        private AXTextDataField Kod;

        private AXSpinControl DenVyplaty;

        private AXTextDataField Nazev1;

        private AXTextDataField Nazev2;

        private AXTextDataField Ulice;

        private AXTextDataField Cislo;

        private AXTextDataField Psc;

        private AXTextDataField Mesto;

        private AXTextDataField Stat;

        private AXTextDataField VS;

        private AXSpinControl KodSazby;

        private AXTextDataField PocetZamestnancu;

        private AXTextDataField Ico;

        private AXDateTimeDataField DenPlatby;

        private AXTextDataField BankovniUcet;

        private AXDateTimeDataField DatumSestaveni;

        private AXTextDataField Jmeno;

        private AXTextDataField Prijmeni;

        private AXTextDataField Telefon;

        private AXTextDataField Email;

        private AXDateTimeDataField datumOdeslani;

        private AXButtonDataField buttonExportToXML;

        private AXButtonDataField odeslatPresVREP;

        private AXButtonDataField odeslatPresDS;

        private AXButtonDataField buttonUloz;

        private AXViewerControl TabulkaVykazDPP;

        private AXDataObjectDataSource datasource;
        private PodminkaSestavy<Zamestnanec> podminkaZamc;
        #endregion

        #region Data

        /// <summary>
        /// When positive, these override the spin controls in DejData and NactiHlavickoveUdaje.
        /// </summary>
        public int MesicTisku;

        public int RokTisku;

        /// <summary>
        /// Single header instance, bound to the controls and shared by loading, saving, validation
        /// and XML generation.
        /// </summary>
        private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();

        /// <summary>
        /// Result of the last DejData run; every button handler and VygenerujXML work on this list.
        /// </summary>
        private List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();
        
        /// <summary>
        /// Period resolved by the last DejData; until then both are 0, which is what the file
        /// names, subjects and XML would receive.
        /// </summary>
        public int mesic, rok;

        /// <summary>
        /// Read once at construction from the user's current payroll closing period, and used as
        /// the default year and month.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        /// <summary>
        /// Read-only view of the header's variable symbol, exposed to the report description.
        /// </summary>
        public string Company_VS
        {
            get { return Hlavicka.VariabilniSymbol; }
        }

        /// <summary>
        /// Set only in DejData to Company_ID; the XML ico element is written from this property.
        /// </summary>
        public string Company_ICO { get; set; }

        #endregion

        #region Přepsané metody

        /// <summary>
        /// Main load: resolves the period, refreshes the header and builds MojiZamestnanci for the
        /// chosen variant; returns null when the variant is unknown or a variant check fails.
        /// </summary>
        public override IList DejData()
        {
            IList list = null;
            // The buttons are disabled while the list is being rebuilt.
            buttonExportToXML.Enabled = false;
            odeslatPresDS.Enabled = false;
            odeslatPresVREP.Enabled = false;
  

            // Same period resolution as in NactiHlavickoveUdaje; the result goes into the mesic
            // and rok fields that later steps read.
            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data.ToString(), out mesic);
            }

            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data.ToString(), out rok);
            }

            // Reloading replaces header values typed into the controls with those of the stored
            // header, so unsaved edits are lost whenever a stored header exists.
            NactiHlavickoveUdaje();

            // Cleared first so that an early break leaves an empty viewer instead of the previous
            // result.
            TabulkaVykazDPP.Data = null;
            TabulkaVykazDPP.Update();
            switch (ZvolenaVarianta)
            {
                case "Výkaz DPP":
                case "Oprava výkazu DPP":
                case "Storno výkazu DPP":

                    // Correction and cancellation work on one specific employee, so they require
                    // the employee condition; without it the list is emptied and the switch ends.
                    if (ZvolenaVarianta == "Oprava výkazu DPP" || ZvolenaVarianta == "Storno výkazu DPP")
                    {
                        if (podminkaZamc.DejCriteria() == null)
                        {
                            SupervisorCore.ShowDialogMessage("Pro variantu Oprava výkazu DPP a Storno výkazu DPP je potřeba vybrat konkrétního zaměstnance.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
                            MojiZamestnanci = new List<MujZamestnanec>();

                            break;
                        }
                    }

                    Company_ICO = Company_ID;

                    // Start and period are compared as year*100+month: starting in month 5 of year
                    // Y gives Y*100+5, which is more than Y*100+3 for a month 3 report, so that
                    // employee is left out.
                    var zamestnanciNaDPP = DejQuery().Where(zam => zam.VydelecnaCinnost.Kod == "DPP" && zam.DatumNastupu.Year * 100 + zam.DatumNastupu.Month <= rok * 100 + mesic)
                       .Select(zam => new MujZamestnanec
                       {
                           CisloZam = zam.OsobniCislo,
                           Jmeno = zam.Osoba.Jmeno,
                           Prijmeni = zam.Osoba.Prijmeni,
                           DatumNarozeni = zam.DatumNarozeni,
                           MistoNarozeni = zam.Osoba.MistoNarozeni,
                           ZamestnaniOd = zam.DatumNastupu,
                           ZamestnaniDo = zam.DatumUkonceni,
                           PoradiCinnosti = zam.PoradiCinnosti,
                           StatniObcanstvi = zam.Osoba.StatniPrislusnost == null ? string.Empty : zam.Osoba.StatniPrislusnost.Kod
                       });

                    // The query is materialised here so that the sums below can be written into
                    // the objects that are kept.
                    var newList = zamestnanciNaDPP.ToList();

                    var cislaZamcu = zamestnanciNaDPP.Select(x => x.CisloZam).ToList();

                    // Wage components of the selected employees, taken from documents of the
                    // report year and month only.
                    var vsechnyMzdy = this.DatovyProstor.Session.Query<MzdovaSlozka>().Where(ms => cislaZamcu.Contains(ms.SkupinaDokladu.Zamestnanec.OsobniCislo) && ms.SkupinaDokladu.Doklad.Rok == rok && ms.SkupinaDokladu.Doklad.Mesic == mesic);
                    // Per employee, only components whose wage type counts toward the
                    // social-insurance base are added: components of 3000 (counted) and 500 (not
                    // counted) sum to 3000.
                    var soucty = vsechnyMzdy.GroupBy(ms => new { ZamOid = ms.SkupinaDokladu.Zamestnanec.OsobniCislo }).Select(grouped => new { CisloZam = grouped.Key.ZamOid, Castka = grouped.Sum(x => x.DruhMzdy.ZakladSocPoj ? x.Castka : 0) });

                    foreach (var castka in soucty.ToList())
                    {
                        // Employees with no components in the period keep Castka at 0; if a
                        // personal number appears twice, only its first entry receives the sum.
                        newList.Where(x => x.CisloZam == castka.CisloZam).Select(x => x).FirstOrDefault().Castka = castka.Castka;
                    }
                    // Employees who ended before the report month are dropped; an end date inside
                    // the month keeps the employee, by the same year*100+month comparison.
                    MojiZamestnanci = newList.Where(x => x.ZamestnaniDo == null || (x.ZamestnaniDo != null && x.ZamestnaniDo.Value.Year * 100 + x.ZamestnaniDo.Value.Month >= rok * 100 + mesic)).Select(x => x).ToList();

                    // The single-employee rule is checked only after end-date filtering, so a
                    // condition matching several people still passes when only one remains.
                    if (ZvolenaVarianta == "Oprava výkazu DPP" || ZvolenaVarianta == "Storno výkazu DPP")
                    {
                        if (MojiZamestnanci.Count > 1)
                        {
                            SupervisorCore.ShowDialogMessage("Pro zvolenou variantu je vybráno příliš mnoho zaměstnanců.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
                            MojiZamestnanci.Clear();

                            break;
                        }
                    }

                    List<int> ZamestnanciOsobniCisla = MojiZamestnanci.Select(x => x.CisloZam).ToList();

                    // Re-queries the remaining employees and joins each with its monthly record
                    // for the period to pick up registration, insurer and identity data.
                    var vsichni = DejQuery().Where(zam => ZamestnanciOsobniCisla.Contains(zam.OsobniCislo));

                    var mojeZamestnanci = vsichni.Join(DatovyProstor.Session.Query<ZamestnanecMesic>(), zam => zam, zammes => zammes.Zamestnanec, (zam, zammes) => new { zam, zammes }).Where(x => x.zammes.Mesic == mesic && x.zammes.Rok == rok).Select(x => new TridaVyberu1()
                    {
                        ZamCislo = x.zam.OsobniCislo,
                        PrihlasenNaSP = x.zam.PrihlaskaSP_DPP,
                        OdhlasenZSP = x.zam.OdhlaskaSP_DPP,
                        KodZP = x.zammes.ZdravotniPojistovna.Kod,
                        EvCisloSP = x.zammes.EvCisloSP,
                        Pohlavi = x.zammes.Zamestnanec.Osoba.Pohlaví,
                        RodnePrijmeni = x.zammes.Zamestnanec.Osoba.RodnePrijmeni
                    }).ToList();

                    // An employee with no monthly record for the period finds no match and keeps
                    // an empty insurer code, which OtestujVsechnyZamestnance then reports.
                    foreach (var zam in MojiZamestnanci)
                    {
                        var vybranyZam = mojeZamestnanci.Where(x => x.ZamCislo == zam.CisloZam).Select(x => x).ToList().FirstOrDefault();

                        if (vybranyZam != null)
                        {
                            zam.PrihlaskaDPP = vybranyZam.PrihlasenNaSP;
                            zam.OdhlaskaDPP = vybranyZam.OdhlasenZSP;
                            // A stored insurer code is used when present; otherwise Czech citizens
                            // get an empty code, which validation rejects, and everyone else gets
                            // the literal "999".
                            zam.KodZP = !string.IsNullOrEmpty(vybranyZam.KodZP) ? vybranyZam.KodZP : zam.StatniObcanstvi == "CZ" ? string.Empty : "999";
                            zam.EvCisloSP = vybranyZam.EvCisloSP;
                            // Gender becomes "M" or "Z"; an unset or other value gives an empty
                            // string, which validation rejects only for employees without an
                            // insurance number.
                            if (vybranyZam.Pohlavi == PohlaviEnum.Muž)
                            {
                                zam.Pohlavi = "M";
                            }
                            else if (vybranyZam.Pohlavi == PohlaviEnum.Žena)
                            {
                                zam.Pohlavi = "Z";
                            }
                            else
                            {
                                zam.Pohlavi = string.Empty;
                            }

                            zam.RodnePrijmeni = vybranyZam.RodnePrijmeni;
                            // The cast truncates toward zero, so a total of 1234.75 is reported as
                            // 1234.
                            zam.PrijmyZuctovane = (int)zam.Castka;

                            // For the plain statement the action follows from the employment
                            // dates; correction and cancellation set it directly.
                            if (ZvolenaVarianta == "Výkaz DPP")
                            {
                                UrciAkciPodani(zam);
                            }
                            else if (ZvolenaVarianta == "Oprava výkazu DPP")
                            {
                                zam.Akce = TypPodaniVykazuDPP.Oprava_DPP;
                            }
                            else
                            {
                                zam.Akce = TypPodaniVykazuDPP.Storno_DPP;
                                zam.Castka = 0.0m;
                            }
                        }
                    }

                    // DPP codes depend only on PoradiCinnosti, so they are assigned once the list
                    // is final.
                    if (MojiZamestnanci.Any())
                    {
                        UrciKodDPP();
                    }

                    list = MojiZamestnanci;

                    TabulkaVykazDPP.Data = MojiZamestnanci;

                    TabulkaVykazDPP.Update();

                    break;

                default:
                    break;
            }

            // The buttons are enabled again on every path, including the early breaks, so they can
            // act on an empty MojiZamestnanci. The send handlers check for an empty list
            // first.
            buttonExportToXML.Enabled = true;
            odeslatPresDS.Enabled = true;
            odeslatPresVREP.Enabled = true;

            return list;
        }

        /// <summary>
        /// Order 0 gives "T"; any other order is counted on from the letter S, e.g. 2 gives "U" and
        /// 3 gives "V".
        /// </summary>
        private void UrciKodDPP()
        {
            foreach (var item in MojiZamestnanci)
            {
                if (item.PoradiCinnosti == 0)
                {
                    item.KodDpp = "T";
                }
                else
                {
                    item.KodDpp = ((char)('S' + item.PoradiCinnosti)).ToString();
                }
            }
        }

        /// <summary>
        /// Builds one podaniVpdpp document with one numbered formularVpdpp per entry of
        /// MojiZamestnanci, in list order; the header, company and period values are repeated in
        /// every form.
        /// </summary>
        private XDocument VygenerujXML()
        {
            //namespace a kořenový element DPP
            XNamespace ns = "http://schemas.cssz.cz/VPDPP/2024";

            // The root allows the filing to be partly accepted through its partialAccept
            // attribute.
            XElement root = new XElement(ns + "podaniVpdpp",
                new XAttribute("partialAccept", "A")
            );

            int poradoveCislo = 1;
            //vygenerování input elementů dle počtu zaměstnanců a konkrétních hodnot
            foreach (var zam in MojiZamestnanci)
            {
                XElement input = new XElement(ns + "formularVpdpp");
                // Post-increment numbers the forms 1, 2, 3 and so on.
                input.Add(new XAttribute("poradoveCislo", poradoveCislo++));

                //hlavička
                input.Add(new XElement(ns + "hlavicka",
                    new XElement(ns + "obdobiMesic", mesic < 10 ? "0" + mesic.ToString() : mesic.ToString()),
                    new XElement(ns + "obdobiRok", rok),
                    new XElement(ns + "kodOssz", Hlavicka.KodOSSZ)));

                //zaměstnavatel
                input.Add(new XElement(ns + "zamestnavatel",
                    new XElement(ns + "nazev", Company_Name),
                    new XElement(ns + "ico", Company_ICO),
                    new XElement(ns + "vs", Hlavicka.VariabilniSymbol)));

                //zaměstnanec
                input.Add(new XElement(ns + "zamestnanec"));
                // The element just added is found again by local name; it is the only element with
                // that name inside this form at this point.
                var zamestnanec = input.Descendants().Where(p => p.Name.LocalName == "zamestnanec").FirstOrDefault();

                zamestnanec.Add(new XElement(ns + "prijmeni", zam.Prijmeni));
                zamestnanec.Add(new XElement(ns + "jmeno", zam.Jmeno));

                // With an insurance number only that number is written, with slashes removed (e.g.
                // "12/34" becomes "1234"); otherwise the birth data below identify the person.
                if (!string.IsNullOrEmpty(zam.EvCisloSP))
                {
                    zamestnanec.Add(new XElement(ns + "rodneCislo", zam.EvCisloSP.Replace("/", "")));
                }
                else
                {
                    // All three callers run OtestujVsechnyZamestnance first, which rejects a
                    // missing birth date in this branch, so Value is reached only when a date is
                    // present.
                    zamestnanec.Add(new XElement(ns + "datumNarozeni", zam.DatumNarozeni.Value.ToString("yyyy-MM-dd")),
                    new XElement(ns + "mistoNarozeni", zam.MistoNarozeni),
                    new XElement(ns + "pohlavi", zam.Pohlavi),
                    new XElement(ns + "rodnePrijmeni", zam.RodnePrijmeni));
                }

                zamestnanec.Add(new XElement(ns + "kodZdravotniPojistovny", zam.KodZP));
                zamestnanec.Add(new XElement(ns + "statniObcanstvi", zam.StatniObcanstvi));

                input.Add(new XElement(ns + "vykazPrijmu"));
                // Located the same way as the employee element, after being added to the form.
                var vykaz = input.Descendants().Where(p => p.Name.LocalName == "vykazPrijmu").FirstOrDefault();

                // Přidání elementů do XML stromu
                vykaz.Add(new XElement(ns + "akce", (int)zam.Akce));
                // Both dates are formatted as year-month-day; an employment with no end date gives
                // an empty string and the end element is omitted.
                var zamestnaniOd = UpravDatumProXML(zam.ZamestnaniOd);
                var zamestnaniDo = UpravDatumProXML(zam.ZamestnaniDo);
                vykaz.Add(new XElement(ns + "zamestnaniOd", zamestnaniOd));

                if (!string.IsNullOrEmpty(zamestnaniDo))
                {
                    vykaz.Add(new XElement(ns + "zamestnaniDo", zamestnaniDo));
                }

                // The DPP code set by UrciKodDPP.
                vykaz.Add(new XElement(ns + "kodDpp", zam.KodDpp));

                // The whole-number amount from DejData, not the decimal Castka.
                vykaz.Add(new XElement(ns + "prijmyZuctovane", zam.PrijmyZuctovane));

                // The after-termination flag is written as "1" only for an income report or a
                // correction.
                if (zam.PrijmyPoSkonceni)
                {
                    if (zam.Akce == TypPodaniVykazuDPP.Výkaz_příjmů_DPP || zam.Akce == TypPodaniVykazuDPP.Oprava_DPP)
                    {
                        vykaz.Add(new XElement(ns + "prijemPoSkonceni", "1"));
                    }
                }

                root.Add(input);
            }

            // The declaration states UTF-8 and standalone="yes".
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root);
            return doc;
        }

        /// <summary>
        /// Used only for the plain statement variant, reading the rok and mesic fields. Start-date
        /// rules set the action first, and end-date rules can then override it.
        /// </summary>
        private void UrciAkciPodani(MujZamestnanec zam)
        {
            // Encodes the period as year*100+month so that months compare across years.
            var rokMesic = rok * 100 + mesic;
            // Employment that began in an earlier month normally gets an income report; the single
            // hard-coded period checked below gets the start-with-income action instead.
            if (zam.ZamestnaniOd.Year * 100 + zam.ZamestnaniOd.Month < rokMesic)
            {
                // zaměstnanec, který začal pracovat v minulých měsících
                if (mesic == 7 && rok == 2024)
                {
                    //musíme vynchat červen 2024 v novele uvedena povinnost
                    zam.Akce = TypPodaniVykazuDPP.Nástup_DPP_s_výkazem_příjmů;
                }
                else
                {
                    zam.Akce = TypPodaniVykazuDPP.Výkaz_příjmů_DPP;
                }
            }
            else
            {
                // Employment that began in the report month and year gets the start-with-income
                // action.
                if (zam.ZamestnaniOd.Month == mesic)
                {
                    //pokud nastoupil do zaměstnání v daném mesíci.
                    if (zam.ZamestnaniOd.Year == rok)
                    {
                        zam.Akce = TypPodaniVykazuDPP.Nástup_DPP_s_výkazem_příjmů;
                    }
                }
            }
            // An end date in the report month overrides the start rules: starting in month 1 and
            // ending in month 3 gives termination-with-income for a month 3 report in the same
            // year, while starting and ending in month 3 gives start-with-income.
            if (zam.ZamestnaniDo.HasValue)
            {
                if (zam.ZamestnaniDo.Value.Month == mesic)
                {
                    if (zam.ZamestnaniDo.Value.Year == rok)
                    {
                        //pokud ukončil zaměstnání v daném mesíci.
                        if ((zam.ZamestnaniOd.Month == mesic && zam.ZamestnaniOd.Year == rok) || ((mesic == 7 && rok == 2024)))
                        {
                            zam.Akce = TypPodaniVykazuDPP.Nástup_DPP_s_výkazem_příjmů;
                        }
                        else
                        {
                            zam.Akce = TypPodaniVykazuDPP.Skončení_DPP_s_výkazem_příjmů;
                        }
                        return;
                    }
                }
                // An end before the report month gives an income report marked as income after
                // termination.
                if (zam.ZamestnaniDo.Value.Year * 100 + zam.ZamestnaniDo.Value.Month < rok * 100 + mesic)
                {
                    zam.Akce = TypPodaniVykazuDPP.Výkaz_příjmů_DPP;
                    zam.PrijmyPoSkonceni = true;
                }
            }
        }

        /// <summary>
        /// Writes the XML into the stored folder after the same list checks as the send handlers; a
        /// null or missing folder path stops with a message.
        /// </summary>
        private void ButtonExport_Clicked(object sender, EventArgs e)
        {
            if (MojiZamestnanci.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrány žádní zaměstnanci. Proveďte výběr.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Warning);
                return;
            }

            if (!OtestujVsechnyZamestnance())
            {
                return;
            }

            var path = NazevSouboru.Data?.ToString();

            if (!Directory.Exists(path))
            {
                SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souborů neexistuje.", buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);

                return;
            }

            var xml = VygenerujXML();

            if (xml == null)
            {
                return;
            }

            // The file name is not zero-padded: month 3 gives vpdpp_3_ followed by the year and
            // .xml; an existing file with that name is overwritten by XDocument.Save.
            var fileWithPath = Path.Combine(path, "vpdpp_" + mesic.ToString() + "_" + rok.ToString() + ".xml");
            xml.Save(fileWithPath);

            SupervisorCore.ShowDialogMessage("XML soubor uložen do odresáře " + path, buttons: AXDialogButtons.OK, icon: AXDialogIcons.Information);
        }

        /// <summary>
        /// Collects every problem across all employees into one warning dialog and returns true
        /// only when nothing was found.
        /// </summary>
        private bool OtestujVsechnyZamestnance()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var zam in MojiZamestnanci)
            {
                if (string.IsNullOrEmpty(zam.Jmeno) || string.IsNullOrEmpty(zam.Prijmeni))
                {
                    stringBuilder.AppendFormat("U zaměstnanec číslo: {0} chybí část jména", zam.CisloZam);
                    stringBuilder.AppendLine();
                }

                // These are exactly the fields VygenerujXML writes when there is no insurance
                // number; a birth date equal to DateTime.MinValue counts as missing.
                if (string.IsNullOrEmpty(zam.EvCisloSP) && (zam.DatumNarozeni == null || zam.DatumNarozeni == DateTime.MinValue || string.IsNullOrEmpty(zam.MistoNarozeni) || string.IsNullOrEmpty(zam.Pohlavi) || string.IsNullOrEmpty(zam.RodnePrijmeni)))
                {
                    stringBuilder.AppendFormat("Zaměstnanec číslo: {0} nemá zadané evidenční číslo pojištěnce. Je třeba mít vyplněné datum a místo narození, pohlaví a rodné příjmení.", zam.CisloZam);
                    stringBuilder.AppendLine();
                }

                if (string.IsNullOrEmpty(zam.KodZP))
                {
                    stringBuilder.AppendFormat("U zaměstnanec číslo: {0} chybí kód zdravotní pojišťovny.", zam.CisloZam);
                    stringBuilder.AppendLine();
                }

                if (string.IsNullOrEmpty(zam.StatniObcanstvi))
                {
                    stringBuilder.AppendFormat("U zaměstnanec číslo: {0} chybí státní občanství.", zam.CisloZam);
                    stringBuilder.AppendLine();
                }

                // An employee marked as paid after termination must have ended before the first
                // day of the report month; UrciAkciPodani sets the flag only together with an end
                // date.
                if (zam.PrijmyPoSkonceni)
                {
                    //pokud je ukoční stále v daném roce a měsíci
                    if (zam.ZamestnaniDo.Value >= (new DateTime(rok, mesic, 1)))
                    {
                        stringBuilder.AppendFormat("U zaměstnanec číslo: {0} je uveden chybný datum ukončení práce.", zam.CisloZam);
                        stringBuilder.AppendLine();
                    }
                }
            }

            var result = string.IsNullOrEmpty(stringBuilder.ToString());

            if (!result)
            {
                SupervisorCore.ShowDialogMessage(stringBuilder.ToString(), buttons: AXDialogButtons.OK, icon: AXDialogIcons.Warning);
            }

            return result;
        }

        /// <summary>
        /// Builds year-month-day by hand, padding month and day to two digits (month 3, day 5 gives
        /// "-03-05"); null gives an empty string.
        /// </summary>
        private string UpravDatumProXML(DateTime? datum)
        {
            if (datum != null)
            {
                return datum.Value.Year.ToString() + (datum.Value.Month < 10 ? "-0": "-") + datum.Value.Month.ToString() + (datum.Value.Day < 10 ? "-0" : "-") + datum.Value.Day.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates the element through the owning XmlDocument, sets its text and appends it under
        /// the given parent.
        /// </summary>
        private void AddElement(XmlDocument doc, XmlElement parent, string name, string innerText)
        {
            XmlElement element = doc.CreateElement(name);
            element.InnerText = innerText;
            parent.AppendChild(element);
        }

        /// <summary>
        /// Loads the header for an explicit period, choosing the stored header by the same rules as
        /// the parameterless version. After loading it writes the company fields again and copies
        /// the header phone into Company_Phone; unlike the parameterless version, it does not copy
        /// the contact e-mail.
        /// </summary>
        private void NactiHlavickoveUdaje(int rok, int mesic)
        {
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;

            using (DatovyProstor space = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                HlavickaHlaseniMzdy hlavicka = new HlavickaHlaseniMzdy(space);
                var testData = space.Session.Query<HlavickaHlaseniMzdy>()
                    .Where(x => ((x.Rok == rok) && (x.Mesic <= mesic)) || (x.Rok < rok)).Select(p => p).ToList();

                // No header at or before the period: all stored headers are later, and taking the
                // last one in descending order picks the earliest of them.
                if (testData.Count == 0)
                {
                    var tmp = space.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().LastOrDefault();
                    hlavicka = tmp;
                }
                else
                {
                    var tmp = testData.OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();
                    hlavicka = tmp;
                }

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

                    Hlavicka.NazevOrganizace1 = Company_Name;
                    Hlavicka.ICO = Company_ID;
                    Hlavicka.Cislo = Company_Street_Number;
                    Hlavicka.Ulice = Company_Street;
                    Hlavicka.Mesto = Company_City;
                    Hlavicka.Stat = Company_Country;
                    Hlavicka.PSC = Company_Postal_Code;

                    Company_Phone = Hlavicka.ZpracovalTelefon;
                }

                ZmenaDat();
            }
        }

        /// <summary>
        /// the method returns the text of Criteria for object (overide it on MyObject)
        /// </summary>
        /// <returns></returns>	
        public override object DejObjektPopisu()
        {
            // Anonymous object with the filter description, company data, period and contact
            // values for the report heading; period values come from the last DejData run.
            return new
            {
                Criteria = DejPopisCriteria(),
                Company_Name,
                Company_ID,
                Company_VS,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                Company_Phone,
                NazevOSSZ = Hlavicka.NazevOSSZ,
                Mesic = mesic.ToString(),
                Rok = rok.ToString(),
                DatumOdeslani = (DateTime)datumOdeslani.Data,
                ZpracovalOsoba = Hlavicka.ZpracovalPrijmeni + " " + Hlavicka.ZpracovalJmeno,
                ZpracovalTelefon = Hlavicka.ZpracovalTelefon
            };
        }

        #endregion

        /// <summary>
        /// In-memory header model bound to the controls; ButtonUloz_Clicked stores part of it in
        /// HlavickaHlaseniMzdy, where the contact phone, e-mail and variable symbol are held under
        /// different property names.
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

            public string ZpracovalEmail { get; set; }
        }

        /// <summary>
        /// Written into the XML akce element through an int cast, so the numeric values are part of
        /// the output format.
        /// </summary>
        public enum TypPodaniVykazuDPP
        {
            Výkaz_příjmů_DPP = 1,
            Nástup_DPP_s_výkazem_příjmů = 2,
            Skončení_DPP_s_výkazem_příjmů = 3,
            Oprava_DPP = 4,
            Storno_DPP = 5
        }

        /// <summary>
        /// One report row: shown in the viewer and read by validation and XML generation; Castka
        /// holds the summed decimal and PrijmyZuctovane its truncated whole-number value.
        /// </summary>
        public class MujZamestnanec
        {
            public int CisloZam { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string EvCisloSP { get; set; }
            public string RodnePrijmeni { get; set; }
            public string Pohlavi { get; set; }
            public DateTime? DatumNarozeni { get; set; }
            public string MistoNarozeni { get; set; }
            public DateTime ZamestnaniOd { get; set; }
            public DateTime? ZamestnaniDo { get; set; }
            public string KodZP { get; set; }
            public decimal Castka { get; set; }
            public bool PrihlaskaDPP { get; set; }
            public bool OdhlaskaDPP { get; set; }
            public int PoradiCinnosti { get; set; }
            public string StatniObcanstvi { get; set; }

            public int PrijmyZuctovane { get; set; }
            public TypPodaniVykazuDPP Akce { get; set; }
            public string KodDpp { get; set; }
            public bool PrijmyPoSkonceni { get; set; }
            public bool ZamestnaniMalehoRozsahu { get; set; }
        }

        /// <summary>
        /// Projection of the employee joined with its monthly record, used in DejData to copy
        /// registration, insurer and identity data into MujZamestnanec.
        /// </summary>
        public class TridaVyberu1
        {
            public int ZamCislo { get; set; }
            public bool PrihlasenNaSP { get; set; }
            public bool OdhlasenZSP { get; set; }
            public string KodZP { get; set; }
            public string EvCisloSP { get; set; }
            public PohlaviEnum? Pohlavi { get; set; }
            public string RodnePrijmeni { get; set; }
        }
    }
}
