/*
 * Builds a PREZEC XML document, either for one chosen employee or for all employees whose start
 * date falls in a range, using one of two actions picked in a combo box. It then saves the
 * document to a folder or sends it through VREP or DS, and records the submission in the database.
 * DejData loads the shared zamestnanci list, which feeds the read-only detail panel and its
 * previous/next navigation, as well as validation, XML generation and the stored record.
 * PripravDokument reloads that list before every export or send. Header data in Hlavicka is
 * prefilled from the licence owner's firm and the newest stored payroll header, bound to editable
 * controls, and written back for the current month by the save button. UlozPrezecHlaseni reads
 * zamestnanci, so it must run after the PripravDokument call that produced the document.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.PREZEC
{
    /// <summary>
    /// Obrazovka pro formulář PREZEC - Předregistrace zaměstnanců při vzniku zaměstnaneckého poměru.
    /// </summary>
    public class PREZECForm : FormSestavaTyp2<Zamestnanec>
    {
        /// <summary>
        /// Serves three roles: the local name of the XML root element, the productVersion attribute
        /// of VENDOR, and the Kod under which the export folder is stored in CestaKSouboru.
        /// </summary>
        private const string KodUloziste = "PREZEC";
        /// <summary>
        /// Every element of the generated document is created in this namespace. Attributes are
        /// left unqualified.
        /// </summary>
        private static readonly XNamespace PrezecNamespace = "http://schemas.cssz.cz/PREZEC/2026";

        /// <summary>
        /// Bound to Hlavicka. Every header control created through VytvorHlavickovyText reads and
        /// writes through this data source.
        /// </summary>
        private AXDataObjectDataSource datasourceHlavicka;
        /// <summary>
        /// Holds the one DTO shown in the detail panel. NastavZobrazenyZamestnanec replaces its
        /// Data when the user navigates or the list is reloaded.
        /// </summary>
        private AXDataObjectDataSource datasourceZamestnanec;
        private AXTextDataField NazevOSSZ;
        private AXTextDataField KodOSSZ;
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
        private AXDateTimeDataField DatumSestaveni;
        private AXTextDataField BankovniUcet;
        private AXTextDataField Jmeno;
        private AXTextDataField Prijmeni;
        private AXTextDataField Telefon;
        private AXTextDataField Email;
        private AXButtonDataField buttonUloz;
        private AXComboEdit typAkce;
        private AXRadioEdit druhVyberu;
        private AXLookUpControl zamestnanecHledacek;
        private AXDateTimeDataField datumNastupuOd;
        private AXDateTimeDataField datumNastupuDo;
        private AXDateTimeDataField datumVyplneni;
        private AXTextDataField variabilniSymbol;
        private AXTextDataField cestaKSouboru;
        private AXTextDataField vybraniZamestnanci;
        private AXTextDataField poradiZamestnance;
        private AXTextDataField osobniCislo;
        private AXTextDataField jmenoZamestnance;
        private AXTextDataField prijmeniZamestnance;
        private AXTextDataField rodnePrijmeniZamestnance;
        private AXTextDataField rodneCislo;
        private AXTextDataField mistoNarozeni;
        private AXTextDataField statniObcanstvi;
        private AXDateTimeDataField datumNastupuZamestnance;
        private AXTextDataField idFormulare;
        private AXButtonDataField predchazejiciZamestnanec;
        private AXButtonDataField nasledujiciZamestnanec;
        private AXButtonDataField exportDoXml;
        private AXButtonDataField odeslatPresVrep;
        private AXButtonDataField odeslatPresDs;
        private PrezecAkceItem akcePredpokladanyNastup;
        private PrezecAkceItem akceNenastoupil;

        /// <summary>
        /// The single header instance for the life of the form. ZmenaDatHlavicka reassigns it to
        /// its data source and refreshes the controls after code changes it.
        /// </summary>
        private readonly HlavickoveUdaje Hlavicka = new HlavickoveUdaje();
        /// <summary>
        /// Shared result of the last DejData call. It is cleared and refilled in place, so the
        /// grid, the detail navigation, Validuj, VygenerujPrezec and UlozPrezecHlaseni all work on
        /// the same instance.
        /// </summary>
        private readonly List<PrezecZamestnanecDto> zamestnanci = new List<PrezecZamestnanecDto>();
        /// <summary>
        /// Zero-based index into zamestnanci, or -1 when the list is empty. Otherwise
        /// NastavZobrazenyZamestnanec keeps it within 0..Count-1.
        /// </summary>
        private int zobrazenyZamestnanec = -1; // Pořadí položky v total grid

        /// <summary>
        /// These initialisers run at construction and copy the licence owner's name, IČO and seat.
        /// PostovniAdresa splits the street and house number out of the seat, and the country falls
        /// back to "CZ" when the seat has no country. NactiHlavickoveUdaje later copies all of
        /// these into Hlavicka.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_Street_Number { get; set; } = PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
        /// <summary>
        /// Set only by NactiHlavickoveUdaje from the newest stored header, or by a caller before
        /// Init. It is the fallback variable symbol when no stored header exists.
        /// </summary>
        public string Company_VS { get; set; }

        public PREZECForm(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// The two data sources must be created first, because VytvorHlavickovyText and
        /// VytvorReadonlyText bind new controls to them. The header is loaded and the enabled
        /// states are set only at the end, once every control those steps touch exists.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            datasourceHlavicka = new AXDataObjectDataSource(this, "ds")
            {
                Data = Hlavicka,
            };

            datasourceZamestnanec = new AXDataObjectDataSource(this, "dsZamestnanec")
            {
                Data = new PrezecZamestnanecDto() { PoradiZamestnance = "0/0" },
            };

            typAkce = new AXComboEdit(this, "TypAkce")
            {
                Caption = "Typ akce",
                AlwaysEditable = true,
            };
            // The handler is attached before Data is set, while druhVyberu and the other selection
            // controls do not exist yet. For this reason AktualizujPovoleniVyberu checks each of
            // them for null.
            typAkce.DataChanged += TypAkce_DataChanged;
            akcePredpokladanyNastup = new PrezecAkceItem(PREZECTypAkceEnum.Predpokladany_nastup, "9 - Předpokládaný nástup");
            akceNenastoupil = new PrezecAkceItem(PREZECTypAkceEnum.Nenastoupil, "10 - Oznámení o nenastoupení");
            typAkce.Items.Add(akcePredpokladanyNastup);
            typAkce.Items.Add(akceNenastoupil);
            // The default action is the expected start. DejTypAkce also falls back to it when the
            // combo holds no PrezecAkceItem.
            typAkce.Data = akcePredpokladanyNastup;
            Add(typAkce);

            druhVyberu = new AXRadioEdit(this, "DruhVyberu")
            {
                Caption = "Druh výběru",
            };
            druhVyberu.Items.Add("Zaměstnanec");
            druhVyberu.Items.Add("Datum nástupu od - do");
            druhVyberu.AlwaysEditable = true;
            druhVyberu.SelectedIndexChanged += DruhVyberu_SelectedIndexChanged;
            // Index 0 selects a single employee from the lookup, and index 1 selects by start-date
            // range. Both NactiZamestnance and ValidujVyberPredNactenim branch on this index.
            druhVyberu.SelectedIndex = 0;
            Add(druhVyberu);

            zamestnanecHledacek = new AXLookUpControl(this, "Zamestnanec")
            {
                Caption = "Zaměstnanec",
                DataMemberInfo = typeof(Zamestnanec),
                Mask = "ThisString",
                AlwaysEditable = true,
            };
            Add(zamestnanecHledacek);

            // Defaults to tomorrow, which already satisfies the rule in ValidujVyberPredNactenim
            // that a start date must be later than the filling date (today). The same applies to
            // the "to" field below.
            datumNastupuOd = new AXDateTimeDataField(this, "DatumNastupuOd")
            {
                Caption = "Nástup od",
                Data = DateTime.Today.AddDays(1),
                AlwaysEditable = true,
            };
            Add(datumNastupuOd);

            datumNastupuDo = new AXDateTimeDataField(this, "DatumNastupuDo")
            {
                Caption = "Nástup do",
                Data = DateTime.Today.AddDays(1),
                AlwaysEditable = true,
            };
            Add(datumNastupuDo);

            // Shows today, but the filling date used for checks, DTOs, XML and the stored record
            // comes from DejDatumVyplneni, not from this control.
            datumVyplneni = new AXDateTimeDataField(this, "DatumVyplneni")
            {
                Caption = "Datum vyplnění",
                Data = DateTime.Today,
                Enabled = true,
                AlwaysEditable = false,
            };
            Add(datumVyplneni);

            // Hlavicka is still empty at this point, so DejVariabilniSymbol reads the symbol from
            // the newest stored payroll header. ZmenaDatHlavicka and AktualizujInformaciOVyberu
            // refresh this field later.
            variabilniSymbol = new AXTextDataField(this, "VariabilniSymbol")
            {
                Caption = "Variabilní symbol",
                Data = DejVariabilniSymbol(),
                Enabled = false,
                AlwaysEditable = false,
            };
            Add(variabilniSymbol);

            VytvorHlavickovePrvky();

            cestaKSouboru = new AXTextDataField(this, "CestaKSouboru")
            {
                Caption = "Cesta k souboru",
            };
            cestaKSouboru.LinkOpened += CestaKSouboru_LinkOpened;
            // Prefills the export folder last stored for KodUloziste, or null when none is stored.
            cestaKSouboru.Data = DejUlozenouCestu();
            Add(cestaKSouboru);

            vybraniZamestnanci = new AXTextDataField(this, "VybraniZamestnanci")
            {
                Caption = "Počet zaměstnanců",
                Enabled = false,
                AlwaysEditable = false,
            };
            Add(vybraniZamestnanci);

            // Each FieldName equals the control code and must match a PrezecZamestnanecDto
            // property by name. The panel therefore shows the copies ending in Zamestnance, while
            // XML and validation read the plain properties.
            poradiZamestnance = VytvorReadonlyText("PoradiZamestnance", "Formulář");
            osobniCislo = VytvorReadonlyText("OsobniCislo", "Osobní číslo");
            jmenoZamestnance = VytvorReadonlyText("JmenoZamestnance", "Jméno");
            prijmeniZamestnance = VytvorReadonlyText("PrijmeniZamestnance", "Příjmení");
            rodnePrijmeniZamestnance = VytvorReadonlyText("RodnePrijmeniZamestnance", "Rodné příjmení");
            rodneCislo = VytvorReadonlyText("RodneCislo", "Rodné číslo");
            mistoNarozeni = VytvorReadonlyText("MistoNarozeni", "Místo narození");
            statniObcanstvi = VytvorReadonlyText("StatniObcanstvi", "Státní občanství");

            datumNastupuZamestnance = new AXDateTimeDataField(this, "DatumNastupuZamestnance")
            {
                Caption = "Datum nástupu",
                Enabled = false,
                AlwaysEditable = false,
                DataSource = datasourceZamestnanec,
                FieldName = "DatumNastupuZamestnance",
            };
            Add(datumNastupuZamestnance);

            idFormulare = VytvorReadonlyText("IdFormulare", "ID formuláře");

            // Both navigation buttons start disabled. AktualizujPovoleniNavigace enables them once
            // a loaded list has a previous or next entry.
            predchazejiciZamestnanec = new AXButtonDataField(this, "PredchazejiciZamestnanec")
            {
                Caption = "Předcházející zaměstnanec",
                Enabled = false,
            };
            predchazejiciZamestnanec.Clicked += PredchazejiciZamestnanec_Clicked;
            Add(predchazejiciZamestnanec);

            nasledujiciZamestnanec = new AXButtonDataField(this, "NasledujiciZamestnanec")
            {
                Caption = "Následující zaměstnanec",
                Enabled = false,
            };
            nasledujiciZamestnanec.Clicked += NasledujiciZamestnanec_Clicked;
            Add(nasledujiciZamestnanec);

            exportDoXml = new AXButtonDataField(this, "ExportDoXml")
            {
                Caption = "Export do XML",
                Enabled = true,
            };
            exportDoXml.Clicked += ExportDoXml_Clicked;
            Add(exportDoXml);

            odeslatPresVrep = new AXButtonDataField(this, "OdeslatPresVREP")
            {
                Caption = "Odeslat přes VREP",
                Enabled = true,
            };
            odeslatPresVrep.Clicked += OdeslatPresVrep_Clicked;
            Add(odeslatPresVrep);

            odeslatPresDs = new AXButtonDataField(this, "OdeslatPresDS")
            {
                Caption = "Odeslat přes DS",
                Enabled = true,
            };
            odeslatPresDs.Clicked += OdeslatPresDs_Clicked;
            Add(odeslatPresDs);

            // Loads the header only after all header controls and the variable-symbol field exist,
            // then sets the enabled states for the initial action and selection mode.
            NactiHlavickoveUdaje();
            AktualizujPovoleniVyberu();
        }

        /// <summary>
        /// Creates the editable header controls bound to Hlavicka, plus the button that stores them
        /// as the current month's payroll header. Spin and date controls are built inline because
        /// VytvorHlavickovyText makes only text fields.
        /// </summary>
        private void VytvorHlavickovePrvky()
        {
            NazevOSSZ = VytvorHlavickovyText("NazevOSSZ", "Název OSSZ");
            KodOSSZ = VytvorHlavickovyText("KodOSSZ", "Kód OSSZ");
            DenVyplaty = new AXSpinControl(this, "DenVyplaty")
            {
                Caption = "Den výplaty",
                AlwaysEditable = true,
                DataSource = datasourceHlavicka,
            };
            Add(DenVyplaty);

            Nazev1 = VytvorHlavickovyText("Nazev1", "Název 1");
            Nazev2 = VytvorHlavickovyText("Nazev2", "Název 2");
            Ulice = VytvorHlavickovyText("Ulice", "Ulice");
            Cislo = VytvorHlavickovyText("Cislo", "Číslo");
            Psc = VytvorHlavickovyText("Psc", "PSČ");
            Mesto = VytvorHlavickovyText("Mesto", "Město");
            Stat = VytvorHlavickovyText("Stat", "Stát");
            VS = VytvorHlavickovyText("VS", "Variabilní symbol");
            KodSazby = new AXSpinControl(this, "KodSazby")
            {
                Caption = "Kód sazby",
                AlwaysEditable = true,
                DataSource = datasourceHlavicka,
            };
            Add(KodSazby);

            PocetZamestnancu = VytvorHlavickovyText("PocetZamestnancu", "Počet zaměstnanců");
            Ico = VytvorHlavickovyText("Ico", "IČO");
            DenPlatby = new AXDateTimeDataField(this, "DenPlatby")
            {
                Caption = "Den platby",
                AlwaysEditable = true,
                DataSource = datasourceHlavicka,
            };
            Add(DenPlatby);

            // Unlike the other header controls, this one has no data source. Its value is
            // therefore not part of Hlavicka and is not stored by ButtonUloz_Clicked.
            DatumSestaveni = new AXDateTimeDataField(this, "DatumSestaveni")
            {
                Caption = "Datum sestavení",
                Data = DateTime.Today,
                AlwaysEditable = true,
            };
            Add(DatumSestaveni);

            BankovniUcet = VytvorHlavickovyText("BankovniUcet", "Bankovní účet");
            Jmeno = VytvorHlavickovyText("Jmeno", "Jméno");
            Prijmeni = VytvorHlavickovyText("Prijmeni", "Příjmení");
            Telefon = VytvorHlavickovyText("Telefon", "Telefon");
            Email = VytvorHlavickovyText("Email", "Email");

            buttonUloz = new AXButtonDataField(this, "Uloz")
            {
                Caption = "Ulož",
            };
            buttonUloz.Clicked += ButtonUloz_Clicked;
            buttonUloz.Enabled = true;
            Add(buttonUloz);
        }

        /// <summary>
        /// Builds an always-editable text field bound to Hlavicka with no FieldName set, and adds
        /// it to the form.
        /// </summary>
        private AXTextDataField VytvorHlavickovyText(string kod, string caption)
        {
            AXTextDataField text = new AXTextDataField(this, kod)
            {
                Caption = caption,
                AlwaysEditable = true,
                DataSource = datasourceHlavicka,
            };
            Add(text);
            return text;
        }

        /// <summary>
        /// Builds a disabled text field bound to the current employee DTO. FieldName equals the
        /// control code, so the code must name an existing DTO property.
        /// </summary>
        private AXTextDataField VytvorReadonlyText(string kod, string caption)
        {
            AXTextDataField text = new AXTextDataField(this, kod)
            {
                Caption = caption,
                Enabled = false,
                AlwaysEditable = false,
                DataSource = datasourceZamestnanec,
                FieldName = kod,
            };
            Add(text);
            return text;
        }

        /// <summary>
        /// Reloads the list for the current filters and returns the shared zamestnanci list to the
        /// base form. If the pre-check fails, it returns the emptied list and resets the detail
        /// panel. Otherwise it refreshes the header bindings, loads the DTOs and shows the first
        /// one, or the empty state. The wait window is hidden in finally even if loading throws.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            zamestnanci.Clear();
            if (!ValidujVyberPredNactenim())
            {
                zobrazenyZamestnanec = -1;
                AktualizujInformaciOVyberu();
                NastavZobrazenyZamestnanec();
                return zamestnanci;
            }

            try
            {
                SupervisorCore.ShowWaitWindow("Načítám zaměstnance pro PREZEC.");
                // Pushes Hlavicka back into its bindings, so header edits and the variable symbol
                // are current before NactiZamestnance copies the symbol into every DTO.
                ZmenaDatHlavicka();
                zamestnanci.AddRange(NactiZamestnance());
                zobrazenyZamestnanec = zamestnanci.Count == 0 ? -1 : 0;
                AktualizujInformaciOVyberu();
                NastavZobrazenyZamestnanec();
                return zamestnanci;
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Blocks loading an expected-start submission when a start date is not after today; action
        /// Nenastoupil is not checked at all. For example, with today on day 10, a chosen employee
        /// or a range boundary on day 10 or earlier shows a warning and returns false, while day 11
        /// passes. Empty or MinValue boundaries pass here and are left to NactiZamestnance.
        /// </summary>
        private bool ValidujVyberPredNactenim()
        {
            if (DejTypAkce() != PREZECTypAkceEnum.Predpokladany_nastup) return true;

            DateTime datumVyplneni = DejDatumVyplneni().Date;

            // Employee mode, which is also taken when the radio group does not exist. A missing
            // employee passes here and is reported by NactiZamestnance.
            if (druhVyberu == null || druhVyberu.SelectedIndex == 0)
            {
                Zamestnanec zamestnanecKontrola = zamestnanecHledacek?.Data as Zamestnanec;
                if (zamestnanecKontrola != null && zamestnanecKontrola.DatumNastupu.Date <= datumVyplneni)
                {
                    SupervisorCore.ShowDialogMessage($"{zamestnanecKontrola.ThisString}: předpokládaný nástup musí být později než datum vyplnění.",
                        "PREZEC - kontrola výběru", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return false;
                }

                return true;
            }

            DateTime? datumOd = datumNastupuOd?.Data as DateTime?;
            DateTime? datumDo = datumNastupuDo?.Data as DateTime?;

            if (datumOd.HasValue && datumOd.Value != DateTime.MinValue && datumOd.Value.Date <= datumVyplneni)
            {
                SupervisorCore.ShowDialogMessage("Datum nástupu od musí být později než datum vyplnění.",
                    "PREZEC - kontrola výběru", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return false;
            }

            if (datumDo.HasValue && datumDo.Value != DateTime.MinValue && datumDo.Value.Date <= datumVyplneni)
            {
                SupervisorCore.ShowDialogMessage("Datum nástupu do musí být později než datum vyplnění.",
                    "PREZEC - kontrola výběru", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds DTOs either from one looked-up employee or from all employees whose start date
        /// falls within the inclusive range. Action Nenastoupil always takes the single-employee
        /// path, whatever the radio group shows. After a warning it returns an empty sequence when
        /// no employee is chosen or the range is invalid, including a start that is after the end.
        /// </summary>
        private IEnumerable<PrezecZamestnanecDto> NactiZamestnance()
        {
            PREZECTypAkceEnum akce = DejTypAkce();
            List<Zamestnanec> zdrojZamestnanci;

            if (akce == PREZECTypAkceEnum.Nenastoupil || druhVyberu == null || druhVyberu.SelectedIndex == 0)
            {
                Zamestnanec zamestnanec = zamestnanecHledacek?.Data as Zamestnanec;
                if (zamestnanec == null)
                {
                    SupervisorCore.ShowDialogMessage("Vyberte zaměstnance.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return Enumerable.Empty<PrezecZamestnanecDto>();
                }

                // Re-reads the employee by Oid in the data space session, so its related data is
                // loaded there. The lookup's own object is used when the key is not found.
                Zamestnanec plnyZamestnanec = DatovyProstor.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid) ?? zamestnanec;
                zdrojZamestnanci = new List<Zamestnanec>() { plnyZamestnanec };
            }
            else
            {
                DateTime? datumOd = datumNastupuOd?.Data as DateTime?;
                DateTime? datumDo = datumNastupuDo?.Data as DateTime?;
                if (!datumOd.HasValue || !datumDo.HasValue || datumOd.Value == DateTime.MinValue || datumDo.Value == DateTime.MinValue || datumOd.Value.Date > datumDo.Value.Date)
                {
                    SupervisorCore.ShowDialogMessage("Zadejte platný interval data nástupu.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return Enumerable.Empty<PrezecZamestnanecDto>();
                }

                DateTime odDatum = datumOd.Value.Date;
                DateTime doDatum = datumDo.Value.Date;
                // Both bounds are compared by date only, so employees starting on either boundary
                // day are included. Ordering by personal number fixes the sequence numbers that
                // follow.
                zdrojZamestnanci = DatovyProstor.Session.Query<Zamestnanec>()
                    .Where(x => x.DatumNastupu.Date >= odDatum && x.DatumNastupu.Date <= doDatum)
                    .OrderBy(x => x.OsobniCislo)
                    .ToList();
            }

            // The counter is captured by the Select lambda, and ToList runs it exactly once.
            // Because nulls are dropped first, the DTOs get consecutive sequence numbers 1, 2, 3
            // in list order.
            int poradi = 0;
            return zdrojZamestnanci
                .Where(x => x != null)
                .Select(x => VytvorDto(x, ++poradi, akce))
                .ToList();
        }

        /// <summary>
        /// Copies the employee's trimmed data into a DTO and chooses the form ID by action.
        /// Expected start gets a fresh upper-case GUID on every call, so each reload issues new
        /// IDs. Nenastoupil reuses the ID of the earlier pre-registration that PREZECPravidla finds
        /// among the employee's submissions for the current variable symbol, or null when none is
        /// found, which Validuj then reports.
        /// </summary>
        private PrezecZamestnanecDto VytvorDto(Zamestnanec zamestnanec, int poradi, PREZECTypAkceEnum akce)
        {
            string idFormulare = akce == PREZECTypAkceEnum.Predpokladany_nastup
                ? Guid.NewGuid().ToString().ToUpperInvariant()
                : PREZECPravidla.NajdiPredregistraciProNenastoupeni(zamestnanec.PREZECPodani, DejAktualniVariabilniSymbol())?.IdFormulare;

            return new PrezecZamestnanecDto()
            {
                ZamestnanecOid = zamestnanec.Oid,
                Zamestnanec = zamestnanec,
                OsobniCislo = zamestnanec.OsobniCislo.ToString(CultureInfo.InvariantCulture),
                Poradi = poradi,
                TypAkce = akce,
                IdFormulare = idFormulare,
                DatumVyplneni = DejDatumVyplneni(),
                VariabilniSymbol = DejAktualniVariabilniSymbol(),
                RodneCislo = zamestnanec.RodneCislo?.Trim(),
                Prijmeni = zamestnanec.Osoba?.Prijmeni?.Trim(),
                PrijmeniZamestnance = zamestnanec.Osoba?.Prijmeni?.Trim(),
                Jmeno = zamestnanec.Osoba?.Jmeno?.Trim(),
                JmenoZamestnance = zamestnanec.Osoba?.Jmeno?.Trim(),
                RodnePrijmeni = zamestnanec.Osoba?.RodnePrijmeni?.Trim(),
                RodnePrijmeniZamestnance = zamestnanec.Osoba?.RodnePrijmeni?.Trim(),
                MistoNarozeni = zamestnanec.Osoba?.MistoNarozeni?.Trim(),
                StatniObcanstvi = zamestnanec.Osoba?.StatniPrislusnost?.Kod?.Trim(),
                DatumNastupu = zamestnanec.DatumNastupu,
                DatumNastupuZamestnance = zamestnanec.DatumNastupu,
            };
        }

        private void ExportDoXml_Clicked(object sender, EventArgs e)
        {
            XDocument document = PripravDokument();
            if (document == null) return;

            // The folder must already exist. The file name is built from the action and the
            // current time down to seconds, so repeated exports keep separate files unless they
            // fall within the same second.
            string adresar = cestaKSouboru?.Data?.ToString();
            if (string.IsNullOrWhiteSpace(adresar) || !Directory.Exists(adresar))
            {
                SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souboru neexistuje.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }

            string nazevSouboru = DejNazevSouboru();
            string cesta = Path.Combine(adresar, nazevSouboru);
            // The file is written before its record is stored, so if UlozPrezecHlaseni fails, the
            // XML stays on disk without a record. The full path is stored as the record's file
            // name.
            document.Save(cesta);
            UlozPrezecHlaseni(document, PREZECZpusobOdeslaniEnum.Pouze_ulozeno, PREZECStavHlaseniEnum.Vygenerovano, nazevSouboru, cesta);
            SupervisorCore.ShowDialogMessage("XML dokument uložen do " + cesta, "", AXDialogButtons.Ok, AXDialogIcons.Info);
        }

        /// <summary>
        /// Sends the document through VREP, then looks for the message that the send created so the
        /// submission record can be linked to it. Errors, including those from the awaited send,
        /// are shown by ShowException.
        /// </summary>
        private async void OdeslatPresVrep_Clicked(object sender, EventArgs e)
        {
            try
            {
            XDocument document = PripravDokument();
            if (document == null) return;

            // The note combines the action number with today's date as ddMMyyyy. It is also the
            // key used afterwards to find the created message.
            string poznamka = $"PREZEC - Akce {(int)DejTypAkce()} - {DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture)}";
            // The highest VREP message Oid before sending, or 0 when there are none. Only messages
            // with a greater Oid count as created by this send.
            int posledniOid = DejPosledniOidVrepZpravy();
            await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.PREZEC, null, BLKomunikaceMzdy.ToXmlDocument(document), null, poznamka);

            // When no matching message is found, no submission record is stored for this send.
            VrepZpravaReference novaZprava = NajdiNovouVrepZpravu(posledniOid, poznamka);
            if (novaZprava != null)
            {
                UlozPrezecHlaseni(document, PREZECZpusobOdeslaniEnum.VREP, PREZECStavHlaseniEnum.Odeslano, DejNazevSouboru(), null, novaZprava.Oid, novaZprava.CorrelationID);
            }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Sends the document as a single XML attachment to the DS address read from the deduction
        /// settings. A submission record is stored only when the send reports success. The wait
        /// window is hidden in finally on every path, including the early returns.
        /// </summary>
        private async void OdeslatPresDs_Clicked(object sender, EventArgs e)
        {
            try
            {
                XDocument document = PripravDokument();
                if (document == null) return;

                string datovaSchrankaCssz = DejDatovouSchrankuCssz();
                if (string.IsNullOrWhiteSpace(datovaSchrankaCssz))
                {
                    SupervisorCore.ShowDialogMessage("Datová schránka pro PREZEC není nastavena.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return;
                }

                // The document is serialised to bytes in memory because the send call takes
                // attachments as byte arrays, paired by position with their file names.
                byte[] xml;
                using (MemoryStream ms = new MemoryStream())
                {
                    document.Save(ms);
                    xml = ms.ToArray();
                }
                string nazevSouboru = DejNazevSouboru();
                string nazevZpravy = $"PREZEC - Akce {(int)DejTypAkce()} - {DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture)}";

                SupervisorCore.ShowWaitWindow("Odesílám PREZEC.");
                if (await BLKomunikaceMzdy.PosliDatovouZpravu(datovaSchrankaCssz, nazevZpravy, new List<string>() { nazevSouboru }, new List<byte[]>() { xml }))
                {
                    UlozPrezecHlaseni(document, PREZECZpusobOdeslaniEnum.Datova_schranka, PREZECStavHlaseniEnum.Odeslano, nazevSouboru);
                    SupervisorCore.ShowDialogMessage("PREZEC byl odeslán.", "", AXDialogButtons.Ok, AXDialogIcons.Info);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("PREZEC nebyl odeslán.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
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
        /// Every export and send must start here. It returns null after a warning when the reloaded
        /// list is empty or Validuj finds errors, so nothing is generated from incomplete data. All
        /// errors are shown together in one dialog.
        /// </summary>
        private XDocument PripravDokument()
        {
            // Načtení dat vychází vždy z aktuálních filtrů a přepíše poslední náhled total gridu.
            DejData();

            if (zamestnanci.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrána žádná data.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return null;
            }

            List<string> chyby = Validuj(zamestnanci);
            if (chyby.Count > 0)
            {
                SupervisorCore.ShowDialogMessage(string.Join(Environment.NewLine, chyby), "PREZEC - kontrola dat", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return null;
            }

            return VygenerujPrezec(zamestnanci);
        }

        /// <summary>
        /// Puts one employee element per DTO, in list order, under a root named by KodUloziste that
        /// carries fixed version and partialAccept attributes and a VENDOR element. The declaration
        /// marks the document as UTF-8 and standalone.
        /// </summary>
        private XDocument VygenerujPrezec(IList<PrezecZamestnanecDto> data)
        {
            XElement root = new XElement(PrezecNamespace + KodUloziste,
                new XAttribute("version", "1.13"),
                new XAttribute("partialAccept", "N"),
                new XElement(PrezecNamespace + "VENDOR",
                    new XAttribute("productName", "Torravio ERP"),
                    new XAttribute("productVersion", KodUloziste)),
                new XElement(PrezecNamespace + "employees",
                    data.Select(VytvorEmployeeElement)));

            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root);
        }

        /// <summary>
        /// Builds one employee element: sqnr is the DTO sequence number, act is the integer value
        /// of the action enum, and dat is the filling date as yyyy-MM-dd. The predat attribute and
        /// the name, birth and stat children appear only for the expected start. Nenastoupil
        /// carries just the birth number and the employer's variable symbol. Validuj has already
        /// required the values used here for the expected start to be non-empty.
        /// </summary>
        private XElement VytvorEmployeeElement(PrezecZamestnanecDto zam)
        {
            XElement employee = new XElement(PrezecNamespace + "employee",
                new XAttribute("sqnr", zam.Poradi.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("act", ((int)zam.TypAkce).ToString(CultureInfo.InvariantCulture)),
                new XAttribute("idform", zam.IdFormulare),
                new XAttribute("dat", DejDatum(zam.DatumVyplneni)));

            if (zam.TypAkce == PREZECTypAkceEnum.Predpokladany_nastup)
            {
                employee.Add(new XAttribute("predat", DejDatum(zam.DatumNastupu)));
            }

            XElement client = new XElement(PrezecNamespace + "client",
                new XAttribute("bno", zam.RodneCislo));

            if (zam.TypAkce == PREZECTypAkceEnum.Predpokladany_nastup)
            {
                client.Add(new XElement(PrezecNamespace + "name",
               new XAttribute("sur", zam.Prijmeni),
               new XAttribute("fir", zam.Jmeno)));

                client.Add(new XElement(PrezecNamespace + "birth",
                    new XAttribute("nam", zam.RodnePrijmeni),
                    new XAttribute("cit", zam.MistoNarozeni)));

                client.Add(new XElement(PrezecNamespace + "stat",
                    new XAttribute("cnt", zam.StatniObcanstvi)));
            }

            employee.Add(client);
            employee.Add(new XElement(PrezecNamespace + "comp",
                new XAttribute("vs", zam.VariabilniSymbol)));

            return employee;
        }

        /// <summary>
        /// Collects every problem rather than stopping at the first one. Each message is labelled
        /// with the employee's display text, or with the sequence number when the DTO has no
        /// employee. An empty result means the data may be generated.
        /// </summary>
        private List<string> Validuj(IList<PrezecZamestnanecDto> data)
        {
            List<string> chyby = new List<string>();
            // At most 1500 employees per document, which matches the per-entry sequence range
            // checked below.
            if (data.Count > 1500) chyby.Add("PREZEC může obsahovat maximálně 1500 zaměstnanců.");

            foreach (PrezecZamestnanecDto zam in data)
            {
                string popis = zam.Zamestnanec?.ThisString ?? zam.Poradi.ToString(CultureInfo.InvariantCulture);
                if (zam.Poradi < 1 || zam.Poradi > 1500) chyby.Add(popis + ": pořadí formuláře musí být v rozsahu 1 až 1500.");
                if (!Enum.IsDefined(typeof(PREZECTypAkceEnum), zam.TypAkce)) chyby.Add(popis + ": chybí platný typ akce.");
                // For Nenastoupil, an invalid ID means VytvorDto found no earlier
                // pre-registration, so the message says that instead of reporting a generic
                // missing ID.
                if (!PREZECPravidla.JePlatneIdFormulare(zam.IdFormulare))
                {
                    if (zam.TypAkce == PREZECTypAkceEnum.Nenastoupil) chyby.Add(popis + ": nebyla nalezena neukončená předregistrace s akcí 9 a shodným variabilním symbolem.");
                    else chyby.Add(popis + ": chybí platné ID formuláře.");
                }
                if (zam.DatumVyplneni == DateTime.MinValue) chyby.Add(popis + ": chybí datum vyplnění.");
                // After trimming, the birth number must have 9 or 10 digits and the variable
                // symbol 8 to 10 digits.
                ValidujCiselnyText(chyby, popis, zam.RodneCislo, "rodné číslo / EČP", 9, 10);
                ValidujCiselnyText(chyby, popis, zam.VariabilniSymbol, "variabilní symbol zaměstnavatele", 8, 10);
                if (zam.TypAkce == PREZECTypAkceEnum.Predpokladany_nastup)
                {
                    ValidujPovinneTextovePole(chyby, popis, zam.Prijmeni, "příjmení", 50);
                    ValidujPovinneTextovePole(chyby, popis, zam.Jmeno, "jméno", 50);
                    ValidujPovinneTextovePole(chyby, popis, zam.RodnePrijmeni, "rodné příjmení", 50);
                    ValidujPovinneTextovePole(chyby, popis, zam.MistoNarozeni, "místo narození", 50);
                    // These checks run in order and stop at the first failure: missing, then not
                    // exactly two characters, then anything other than CZ in any letter case. For
                    // example, "SK" passes the length check and fails the last one.
                    if (string.IsNullOrWhiteSpace(zam.StatniObcanstvi)) chyby.Add(popis + ": chybí státní občanství.");
                    else if (zam.StatniObcanstvi.Trim().Length != 2) chyby.Add(popis + ": státní občanství musí být dvoupísmenný kód státu.");
                    else if (!zam.StatniObcanstvi.Equals("CZ", StringComparison.OrdinalIgnoreCase)) chyby.Add(popis + ": PREZEC předpokládaný nástup je určen jen pro občanství CZ.");
                    if (zam.DatumNastupu == DateTime.MinValue) chyby.Add(popis + ": chybí datum nástupu.");
                    else
                    {
                        // Allowed start days run from the day after filling up to 8 days after it,
                        // since AddDays(9) is the first rejected day. With filling on day 10, days
                        // 11 to 18 pass, while day 10 and day 19 fail.
                        if (zam.DatumNastupu.Date <= zam.DatumVyplneni.Date)
                            chyby.Add(popis + ": datum nástupu musí být později než datum vyplnění.");
                        if (zam.DatumNastupu.Date >= zam.DatumVyplneni.Date.AddDays(9))
                            chyby.Add(popis + ": předpokládaný nástup může být nejvýše 8 kalendářních dnů po datu vyplnění.");
                    }
                }
            }

            return chyby;
        }

        /// <summary>
        /// Adds a missing-value error for null or blank text, otherwise a length error when the
        /// trimmed text is longer than maxDelka. At most one error is added per field.
        /// </summary>
        private static void ValidujPovinneTextovePole(List<string> chyby, string popis, string hodnota, string nazev, int maxDelka)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                chyby.Add(popis + ": chybí " + nazev + ".");
                return;
            }

            if (hodnota.Trim().Length > maxDelka)
            {
                chyby.Add($"{popis}: {nazev} může mít maximálně {maxDelka} znaků.");
            }
        }

        /// <summary>
        /// The length and digit checks are independent, so one value can add two errors: "12AB" is
        /// both too short and not all digits. Only a blank value stops after a single error.
        /// </summary>
        private static void ValidujCiselnyText(List<string> chyby, string popis, string hodnota, string nazev, int minDelka, int maxDelka)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                chyby.Add(popis + ": chybí " + nazev + ".");
                return;
            }

            string text = hodnota.Trim();
            if (text.Length < minDelka || text.Length > maxDelka)
            {
                chyby.Add($"{popis}: {nazev} musí mít délku {minDelka} až {maxDelka} číslic.");
            }

            if (!text.All(char.IsDigit))
            {
                chyby.Add(popis + ": " + nazev + " smí obsahovat jen číslice.");
            }
        }

        /// <summary>
        /// Stores a submission record holding one entry and one employee report per DTO in
        /// zamestnanci, attaches the XML, and saves everything through one DatovyProstor. Failures
        /// are logged and reported, and null is returned instead of throwing, so callers go on to
        /// show their own messages. It relies on zamestnanci still holding the DTOs that produced
        /// the document.
        /// </summary>
        private PREZECHlaseni UlozPrezecHlaseni(XDocument document, PREZECZpusobOdeslaniEnum zpusobOdeslani, PREZECStavHlaseniEnum stav, string nazevSouboru, string ulozenaCesta = null, int? vrepZpravaOid = null, string correlationId = null)
        {
            try
            {
                using (DatovyProstor<PREZECHlaseni> ds = new DatovyProstor<PREZECHlaseni>())
                {
                    // When a full path is given, it is stored as the file name; the attachment
                    // below still uses the bare file name.
                    PREZECHlaseni hlaseni = new PREZECHlaseni(ds.Session)
                    {
                        TypAkce = DejTypAkce(),
                        VariabilniSymbol = DejAktualniVariabilniSymbol(),
                        DatumVyplneni = DejDatumVyplneni(),
                        DatumVygenerovani = DateTime.Now,
                        ZpusobOdeslani = zpusobOdeslani,
                        Stav = stav,
                        NazevSouboru = ulozenaCesta ?? nazevSouboru,
                        CorrelationID = correlationId,
                    };

                    // Only sent records get a send time. A record that was only saved keeps
                    // DatumOdeslani empty, which changes the date chosen for each employee report
                    // below.
                    if (stav == PREZECStavHlaseniEnum.Odeslano)
                    {
                        hlaseni.DatumOdeslani = DateTime.Now;
                    }

                    if (vrepZpravaOid.HasValue)
                    {
                        hlaseni.VREPZprava = ds.Session.GetObjectByKey<VREPZprava>(vrepZpravaOid.Value);
                    }

                    foreach (PrezecZamestnanecDto zam in zamestnanci)
                    {
                        // Employees are re-read by Oid in this DatovyProstor, so the new objects
                        // reference instances from the same session they are saved with.
                        Zamestnanec plnyZamestnanec = ds.Session.GetObjectByKey<Zamestnanec>(zam.ZamestnanecOid);
                        PREZECHlaseniZamestnanec polozka = new PREZECHlaseniZamestnanec(ds.Session)
                        {
                            Hlaseni = hlaseni,
                            Zamestnanec = plnyZamestnanec,
                            Poradi = zam.Poradi,
                            IdFormulare = zam.IdFormulare,
                            RodneCislo = zam.RodneCislo,
                            DatumNastupu = zam.TypAkce == PREZECTypAkceEnum.Predpokladany_nastup ? zam.DatumNastupu : null,
                        };
                        hlaseni.Zamestnanci.Add(polozka);

                        // The report date is the send time when present, otherwise the generation
                        // time, otherwise the filling date.
                        ZamestnanecHlaseni hlaseniZamestnance = new ZamestnanecHlaseni(ds.Session)
                        {
                            Zamestnanec = plnyZamestnanec,
                            TypHlaseni = ZamestnanecHlaseniTypEnum.PREZECDoOSSZ,
                            Datum = hlaseni.DatumOdeslani ?? hlaseni.DatumVygenerovani ?? hlaseni.DatumVyplneni,
                            Nazev = VytvorNazevHlaseniZamestnance(hlaseni.TypAkce),
                            Stav = hlaseni.Stav.ToString(),
                            ZpusobOdeslani = hlaseni.ZpusobOdeslani.ToString(),
                            IdFormulare = zam.IdFormulare,
                            PREZECHlaseni = hlaseni,
                        };
                        // Passes the action name with underscores turned into spaces; for example,
                        // Predpokladany_nastup becomes "Predpokladany nastup".
                        hlaseniZamestnance.DoplnInformaceOHlaseni(hlaseni.TypAkce.ToString().Replace('_', ' '), ds.Session, null);
                        hlaseni.HlaseniZamestnancu.Add(hlaseniZamestnance);
                    }

                    using (MemoryStream ms = new MemoryStream())
                    {
                        document.Save(ms);
                        // Rewinds the stream after Save so PrilozSoubor reads the document from
                        // its start.
                        ms.Position = 0;
                        hlaseni.PrilozSoubor(ms, nazevSouboru);
                    }

                    // A failed save is turned into an exception so the catch below logs it. The
                    // data space's own exception is used when it provides one.
                    if (!ds.Save())
                    {
                        throw ds.Exception ?? new Exception("Nepodařilo se uložit PREZEC hlášení.");
                    }

                    return hlaseni;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                SupervisorCore.ShowDialogMessage("XML bylo vytvořeno, ale nepodařilo se uložit záznam PREZEC hlášení v ERP.", "", AXDialogButtons.Ok, AXDialogIcons.Info);
                return null;
            }
        }

        private static string VytvorNazevHlaseniZamestnance(PREZECTypAkceEnum typAkce)
        {
            return $"PREZEC - Akce {(int)typAkce}";
        }

        /// <summary>
        /// The action combo and the selection radio group both recompute enabled states through
        /// AktualizujPovoleniVyberu.
        /// </summary>
        private void TypAkce_DataChanged(object sender, EventArgs e)
        {
            AktualizujPovoleniVyberu();
        }

        private void DruhVyberu_SelectedIndexChanged(object sender, EventArgs e)
        {
            AktualizujPovoleniVyberu();
        }

        /// <summary>
        /// Moves back one entry. Does nothing at the first entry or when nothing is loaded (index
        /// -1).
        /// </summary>
        private void PredchazejiciZamestnanec_Clicked(object sender, EventArgs e)
        {
            if (zobrazenyZamestnanec <= 0) return;
            zobrazenyZamestnanec--;
            NastavZobrazenyZamestnanec();
        }

        /// <summary>
        /// Moves forward one entry. Does nothing when nothing is loaded or when the last entry is
        /// shown.
        /// </summary>
        private void NasledujiciZamestnanec_Clicked(object sender, EventArgs e)
        {
            if (zobrazenyZamestnanec < 0 || zobrazenyZamestnanec >= zamestnanci.Count - 1) return;
            zobrazenyZamestnanec++;
            NastavZobrazenyZamestnanec();
        }

        /// <summary>
        /// For Nenastoupil, forces and locks employee mode, because NactiZamestnance loads a single
        /// employee for that action. Otherwise the lookup is enabled in employee mode and the two
        /// date fields in range mode. The null checks cover calls made before Init has created
        /// every control.
        /// </summary>
        private void AktualizujPovoleniVyberu()
        {
            bool oznameniNenastoupil = DejTypAkce() == PREZECTypAkceEnum.Nenastoupil;
            if (oznameniNenastoupil && druhVyberu != null)
                druhVyberu.SelectedIndex = 0;

            if (druhVyberu != null)
                druhVyberu.Enabled = !oznameniNenastoupil;

            bool vyberDatum = !oznameniNenastoupil && druhVyberu?.SelectedIndex == 1;
            if (zamestnanecHledacek != null) zamestnanecHledacek.Enabled = !vyberDatum;
            if (datumNastupuOd != null) datumNastupuOd.Enabled = vyberDatum;
            if (datumNastupuDo != null) datumNastupuDo.Enabled = vyberDatum;
            AktualizujPovoleniNavigace();
        }

        /// <summary>
        /// Refreshes the employee count in the header and in the summary field (for example "3
        /// zaměstnanců"), and the shown variable symbol.
        /// </summary>
        private void AktualizujInformaciOVyberu()
        {
            Hlavicka.PocetZamestnancu = zamestnanci.Count;
            PocetZamestnancu?.Update();
            if (vybraniZamestnanci != null) vybraniZamestnanci.Data = zamestnanci.Count == 0 ? "0 zaměstnanců" : $"{zamestnanci.Count} zaměstnanců";
            if (variabilniSymbol != null) variabilniSymbol.Data = DejAktualniVariabilniSymbol();
        }

        /// <summary>
        /// Binds the current DTO to the detail panel. An empty list binds a placeholder DTO showing
        /// 0/0. Otherwise the index is clamped into range, and the DTO's PoradiZamestnance is set
        /// to position/total before binding; index 1 of five gives 2/5.
        /// </summary>
        private void NastavZobrazenyZamestnanec()
        {
            if (zamestnanci.Count == 0)
            {
                zobrazenyZamestnanec = -1;
                datasourceZamestnanec.Data = new PrezecZamestnanecDto() { PoradiZamestnance = "0/0" };
            }
            else
            {
                if (zobrazenyZamestnanec < 0) zobrazenyZamestnanec = 0;
                if (zobrazenyZamestnanec >= zamestnanci.Count) zobrazenyZamestnanec = zamestnanci.Count - 1;
                PrezecZamestnanecDto data = zamestnanci[zobrazenyZamestnanec];
                data.PoradiZamestnance = $"{zobrazenyZamestnanec + 1}/{zamestnanci.Count}";
                datasourceZamestnanec.Data = data;
            }

            AktualizujPoleZamestnance();
            AktualizujPovoleniNavigace();
        }

        /// <summary>
        /// Each detail control is refreshed explicitly after the data source's Data has been
        /// replaced.
        /// </summary>
        private void AktualizujPoleZamestnance()
        {
            poradiZamestnance?.Update();
            osobniCislo?.Update();
            jmenoZamestnance?.Update();
            prijmeniZamestnance?.Update();
            rodnePrijmeniZamestnance?.Update();
            rodneCislo?.Update();
            mistoNarozeni?.Update();
            statniObcanstvi?.Update();
            datumNastupuZamestnance?.Update();
            idFormulare?.Update();
        }

        /// <summary>
        /// Previous is enabled only above index 0 and next only below the last index, so with a
        /// single entry both stay disabled.
        /// </summary>
        private void AktualizujPovoleniNavigace()
        {
            bool existuje = zobrazenyZamestnanec >= 0 && zamestnanci.Count > 0;
            if (predchazejiciZamestnanec != null) predchazejiciZamestnanec.Enabled = existuje && zobrazenyZamestnanec > 0;
            if (nasledujiciZamestnanec != null) nasledujiciZamestnanec.Enabled = existuje && zobrazenyZamestnanec < zamestnanci.Count - 1;
        }

        /// <summary>
        /// Fills Hlavicka from the licence owner's firm, then from the newest stored payroll header
        /// ordered by year and then month. The payment date is set to today.
        /// </summary>
        private void NactiHlavickoveUdaje()
        {
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;
            Hlavicka.DatumPlatby = DateTime.Today;

            HlavickaHlaseniMzdy posledniHlavicka = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>()
                .OrderByDescending(x => x.Rok)
                .ThenByDescending(x => x.Mesic)
                .FirstOrDefault();

            if (posledniHlavicka != null)
            {
                Hlavicka.NazevOSSZ = posledniHlavicka.NazevOSSZ;
                Hlavicka.KodOSSZ = posledniHlavicka.KodOSSZ;
                Hlavicka.VyplatniDen = posledniHlavicka.VyplatniDen;
                Hlavicka.BU = posledniHlavicka.BU;
                Hlavicka.ZpracovalPrijmeni = posledniHlavicka.ZpracovalPrijmeni;
                Hlavicka.ZpracovalJmeno = posledniHlavicka.ZpracovalJmeno;
                Hlavicka.ZpracovalTelefon = posledniHlavicka.KontaktniTelefon;
                Hlavicka.ZpracovalEmail = posledniHlavicka.KontaktniEmail;
                Hlavicka.VariabilniSymbol = posledniHlavicka.VariabilniSymbolSP;
                Company_VS = posledniHlavicka.VariabilniSymbolSP;
            }
            else if (string.IsNullOrWhiteSpace(Hlavicka.VariabilniSymbol))
            {
                // With no stored header, the symbol comes from Company_VS, but only when Hlavicka
                // has none yet.
                Hlavicka.VariabilniSymbol = Company_VS;
            }

            Hlavicka.PocetZamestnancu = zamestnanci.Count;
            ZmenaDatHlavicka();
        }

        /// <summary>
        /// Reassigns the header object to its data source, refreshes every header control, and
        /// recomputes the shown variable symbol, which can change after the user edits VS.
        /// </summary>
        private void ZmenaDatHlavicka()
        {
            datasourceHlavicka.Data = Hlavicka;
            NazevOSSZ?.Update();
            KodOSSZ?.Update();
            DenVyplaty?.Update();
            Nazev1?.Update();
            Nazev2?.Update();
            Ulice?.Update();
            Cislo?.Update();
            Psc?.Update();
            Mesto?.Update();
            Stat?.Update();
            VS?.Update();
            KodSazby?.Update();
            PocetZamestnancu?.Update();
            Ico?.Update();
            DenPlatby?.Update();
            DatumSestaveni?.Update();
            BankovniUcet?.Update();
            Jmeno?.Update();
            Prijmeni?.Update();
            Telefon?.Update();
            Email?.Update();
            if (variabilniSymbol != null) variabilniSymbol.Data = DejAktualniVariabilniSymbol();
        }

        /// <summary>
        /// Stores the edited header as the payroll header for the current year and month, updating
        /// an existing one or creating it. Only the OSSZ data, payday, bank account, contact person
        /// and variable symbol are written; the address, IČO, rate code and employee count are not.
        /// A failed save is logged and rethrown.
        /// </summary>
        private void ButtonUloz_Clicked(object sender, EventArgs e)
        {
            int rok = DateTime.Today.Year;
            int mesic = DateTime.Today.Month;
            using (DatovyProstor ds = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                HlavickaHlaseniMzdy hlavicka = ds.Session.Query<HlavickaHlaseniMzdy>()
                    .FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
                if (hlavicka == null)
                {
                    hlavicka = new HlavickaHlaseniMzdy(ds.Session)
                    {
                        Rok = rok,
                        Mesic = mesic,
                    };
                }

                hlavicka.NazevOSSZ = Hlavicka.NazevOSSZ;
                hlavicka.KodOSSZ = Hlavicka.KodOSSZ;
                hlavicka.VyplatniDen = Hlavicka.VyplatniDen;
                hlavicka.BU = Hlavicka.BU;
                hlavicka.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                hlavicka.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                hlavicka.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                hlavicka.KontaktniEmail = Hlavicka.ZpracovalEmail;
                hlavicka.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;

                if (!ds.Save())
                {
                    SupervisorCore.LogException(ds.Exception);
                    throw ds.Exception;
                }
            }
        }

        /// <summary>
        /// Reads the action from the selected combo item. Falls back to the expected start when
        /// nothing is selected or the value is not a PrezecAkceItem.
        /// </summary>
        private PREZECTypAkceEnum DejTypAkce()
        {
            return (typAkce?.Data as PrezecAkceItem)?.TypAkce ?? PREZECTypAkceEnum.Predpokladany_nastup;
        }

        /// <summary>
        /// Always returns today. Every DTO, the stored record and the start-date rules take the
        /// filling date from here.
        /// </summary>
        private DateTime DejDatumVyplneni()
        {
            return DateTime.Today;
        }

        /// <summary>
        /// Prefers the symbol in Hlavicka, then the symbol of the newest stored payroll header by
        /// year and month, and finally an empty string.
        /// </summary>
        private string DejVariabilniSymbol()
        {
            if (!string.IsNullOrWhiteSpace(Hlavicka.VariabilniSymbol)) return Hlavicka.VariabilniSymbol;

            return DatovyProstor.Session.Query<HlavickaHlaseniMzdy>()
                .OrderByDescending(x => x.Rok)
                .ThenByDescending(x => x.Mesic)
                .Select(x => x.VariabilniSymbolSP)
                .FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Gives the same value as DejVariabilniSymbol: Hlavicka's symbol when it is not blank,
        /// otherwise the result of the stored-header query.
        /// </summary>
        private string DejAktualniVariabilniSymbol()
        {
            if (string.IsNullOrWhiteSpace(Hlavicka.VariabilniSymbol))
            {
                return DejVariabilniSymbol();
            }

            return Hlavicka.VariabilniSymbol;
        }

        /// <summary>
        /// Uses IDDatoveSchranky of the deduction with code JMHZ, falling back to the one with code
        /// SP. The result is null or blank when neither has a value.
        /// </summary>
        private string DejDatovouSchrankuCssz()
        {
            string kodDS = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "JMHZ").Select(x => x.IDDatoveSchranky).FirstOrDefault();
            if (string.IsNullOrWhiteSpace(kodDS))
            {
                kodDS = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP").Select(x => x.IDDatoveSchranky).FirstOrDefault();
            }

            return kodDS;
        }

        /// <summary>
        /// Built from the action number and the current time down to seconds, as
        /// PREZEC_A&lt;action&gt;_yyyyMMdd_HHmmss.xml. Two calls can return different names, so
        /// each caller computes the name once and reuses it.
        /// </summary>
        private string DejNazevSouboru()
        {
            return $"PREZEC_A{(int)DejTypAkce()}_{DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture)}.xml";
        }

        /// <summary>
        /// Returns null when the form has no DataSpace yet. Otherwise returns the first stored path
        /// for KodUloziste, or null if none is stored.
        /// </summary>
        private string DejUlozenouCestu()
        {
            if (DataSpace == null) return null;

            return DataSpace.Session.Query<CestaKSouboru>()
                .Where(x => x.Kod == KodUloziste)
                .Select(x => x.Cesta)
                .FirstOrDefault();
        }

        /// <summary>
        /// Lets the user pick the export folder, shows it, and stores it under KodUloziste by
        /// updating the existing entry or creating one, so the next opening of the form prefills
        /// it. Cancelling or an empty selection changes nothing.
        /// </summary>
        private void CestaKSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath)) return;

                cestaKSouboru.Data = folderBrowserDialog.SelectedPath;

                using (Session session = SupervisorCore.GetSession())
                {
                    CestaKSouboru cesta = session.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod == KodUloziste) ?? new CestaKSouboru(session) { Kod = KodUloziste };
                    cesta.Cesta = folderBrowserDialog.SelectedPath;
                    cesta.Save();
                }
            }
        }

        /// <summary>
        /// FirstOrDefault on the Oid projection yields 0 when no message exists, so every message
        /// then counts as newer.
        /// </summary>
        private int DejPosledniOidVrepZpravy()
        {
            using (DatovyProstor<VREPZprava> ds = new DatovyProstor<VREPZprava>())
            {
                return ds.Session.Query<VREPZprava>().OrderByDescending(x => x.Oid).Select(x => x.Oid).FirstOrDefault();
            }
        }

        /// <summary>
        /// Finds the newest message created after posledniOid whose note equals the one sent. Only
        /// its Oid and CorrelationID are returned, so no persistent object outlives the
        /// DatovyProstor disposed here.
        /// </summary>
        private VrepZpravaReference NajdiNovouVrepZpravu(int posledniOid, string poznamka)
        {
            using (DatovyProstor<VREPZprava> ds = new DatovyProstor<VREPZprava>())
            {
                VREPZprava zprava = ds.Session.Query<VREPZprava>()
                    .Where(x => x.Oid > posledniOid)
                    .Where(x => x.Poznamka == poznamka)
                    .OrderByDescending(x => x.Oid)
                    .FirstOrDefault();
                if (zprava == null) return null;
                return new VrepZpravaReference() { Oid = zprava.Oid, CorrelationID = zprava.CorrelationID };
            }
        }

        /// <summary>
        /// Formats the date as yyyy-MM-dd with the invariant culture, independent of the user's
        /// locale.
        /// </summary>
        private static string DejDatum(DateTime datum)
        {
            return datum.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Bindable header model. Each pair, such as Nazev1 and NazevOrganizace1 or VS and
        /// VariabilniSymbol, stores one value under two names. The short names match the header
        /// control codes, while the form's code reads and writes the long ones.
        /// </summary>
        private class HlavickoveUdaje : AXBindableObjectBase
        {
            public string NazevOSSZ { get; set; }
            public string KodOSSZ { get; set; }
            public int VyplatniDen { get; set; }
            public int DenVyplaty { get => VyplatniDen; set => VyplatniDen = value; }
            public string NazevOrganizace1 { get; set; }
            public string Nazev1 { get => NazevOrganizace1; set => NazevOrganizace1 = value; }
            public string NazevOrganizace2 { get; set; }
            public string Nazev2 { get => NazevOrganizace2; set => NazevOrganizace2 = value; }
            public string Ulice { get; set; }
            public string Cislo { get; set; }
            public string PSC { get; set; }
            public string Psc { get => PSC; set => PSC = value; }
            public string Mesto { get; set; }
            public string Stat { get; set; }
            public string VariabilniSymbol { get; set; }
            public string VS { get => VariabilniSymbol; set => VariabilniSymbol = value; }
            public int KodSazby { get; set; }
            public string ICO { get; set; }
            public string Ico { get => ICO; set => ICO = value; }
            public int PocetZamestnancu { get; set; }
            public DateTime DatumPlatby { get; set; }
            public DateTime DenPlatby { get => DatumPlatby; set => DatumPlatby = value; }
            public string BU { get; set; }
            public string BankovniUcet { get => BU; set => BU = value; }
            public string ZpracovalPrijmeni { get; set; }
            public string Prijmeni { get => ZpracovalPrijmeni; set => ZpracovalPrijmeni = value; }
            public string ZpracovalJmeno { get; set; }
            public string Jmeno { get => ZpracovalJmeno; set => ZpracovalJmeno = value; }
            public string ZpracovalTelefon { get; set; }
            public string Telefon { get => ZpracovalTelefon; set => ZpracovalTelefon = value; }
            public string ZpracovalEmail { get; set; }
            public string Email { get => ZpracovalEmail; set => ZpracovalEmail = value; }
        }

        /// <summary>
        /// Combo item that pairs an action with its caption. ToString supplies the text the combo
        /// displays.
        /// </summary>
        private class PrezecAkceItem
        {
            public PrezecAkceItem(PREZECTypAkceEnum typAkce, string popis)
            {
                TypAkce = typAkce;
                Popis = popis;
            }

            public PREZECTypAkceEnum TypAkce { get; }
            public string Popis { get; }
            public override string ToString() => Popis;
        }

        /// <summary>
        /// One employee of a PREZEC submission. The plain name fields feed validation and XML,
        /// while the copies ending in Zamestnance, plus PoradiZamestnance, exist for binding the
        /// detail panel. ZamestnanecOid lets UlozPrezecHlaseni re-read the employee in its own
        /// session.
        /// </summary>
        private class PrezecZamestnanecDto : AXBindableObjectBase
        {
            public int ZamestnanecOid { get; set; }
            public Zamestnanec Zamestnanec { get; set; }
            public string OsobniCislo { get; set; }
            public int Poradi { get; set; }
            public string PoradiZamestnance { get; set; }
            public PREZECTypAkceEnum TypAkce { get; set; }
            public string IdFormulare { get; set; }
            public DateTime DatumVyplneni { get; set; }
            public string VariabilniSymbol { get; set; }
            public string RodneCislo { get; set; }
            public string Prijmeni { get; set; }
            public string PrijmeniZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string JmenoZamestnance { get; set; }
            public string RodnePrijmeni { get; set; }
            public string RodnePrijmeniZamestnance { get; set; }
            public string MistoNarozeni { get; set; }
            public string StatniObcanstvi { get; set; }
            public DateTime DatumNastupu { get; set; }
            public DateTime DatumNastupuZamestnance { get; set; }
            public override string ToString() => Zamestnanec?.ThisString ?? base.ToString();
        }

        /// <summary>
        /// Plain values carried out of NajdiNovouVrepZpravu so the submission record can be linked
        /// to its VREP message.
        /// </summary>
        private class VrepZpravaReference
        {
            public int Oid { get; set; }
            public string CorrelationID { get; set; }
        }
    }
}
