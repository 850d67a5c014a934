/*
 * Windows form that reads a ČSOB leasing repayment schedule from the first sheet of an Excel
 * workbook. It turns qualifying rows into LeasingRadekDto items and hands them to BLUcetnictvi,
 * which converts them and imports them as accounting documents. Init builds the controls and loads
 * the import settings stored under code IMPORT_LEASING_CSOB, and the Nastavení button reopens the
 * XML editor for those settings. An import needs a file path, loaded settings and a selected
 * analytic account. The selected accounting year filters rows and is passed on to the import. One
 * protokol string is passed by reference through both reading and importing, and is shown in the
 * memo field at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.IO;
using DevExpress.Xpo;
using System.Xml.Serialization;
using DevExpress.Spreadsheet;
using System.Linq.Expressions;
using Alvilia.Komunikace;
using Alvilia.Aplikace.Doklady.Ulohy;

namespace Alvilia.Aplikace
{
    /// <summary>Konfigurace importu leasingu ČSOB.</summary>
    public class LeasingImportConfigCSOB
    {
        /// <summary>Daňový doklad</summary>
        public string DokladovaRada { get; set; }
    }

    /// <summary>
    /// The controls are created in Init rather than in the constructor, and are wired there to the
    /// handlers below.
    /// </summary>
    public class FormImportLeasingCSOB : Alvilia.Aplikace.Forms.FormKlasik
    {
        public FormImportLeasingCSOB(Torravio.Framework.AXFormTask task = null)
            : base(task)
        { }

        private AXTextDataField TxtBoxJmenoSouboru;
        private AXButtonDataField ButtonImport;
        private AXButtonDataField ButtonNastaveni;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXLookUpControl ucetniRokLookup;
        private AXLookUpControl ucetLookUp;

        /// <summary>
        /// Holds the settings between clicks, so an import uses whatever the last load or edit
        /// returned. This can be null after the user refuses or cancels creating new settings.
        /// </summary>
        private ImportSettingsDto nastaveniDto;

        protected override void Init()
        {
            base.Init();

            // Aktualni rok
            UcetniRok.DejAktualniRok(this.DatovyProstor.Session);

            // LookUp účtu
            ucetLookUp = new AXLookUpControl(this, "ucetLookUp");
            // Account lookup whose selection supplies the account code for the conversion; an
            // import is refused until it is set.
            ucetLookUp.DataMemberInfo = new AXMemberInfo(typeof(Ucet));
            ucetLookUp.Caption = "zaúčtovat na analytický účet";
            ucetLookUp.AlwaysEditable = true;
            Add(ucetLookUp);

            ucetniRokLookup = new AXLookUpControl(this, "ucetniRokLookup");
            // Year lookup preselected with the current accounting year; its value decides which
            // rows are kept, by the year of their date.
            ucetniRokLookup.LookupClassinfo = base.DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            ucetniRokLookup.Caption = "vyber rok";
            ucetniRokLookup.Data = UcetniRok.DejAktualniRok(base.DataSpace);
            ucetniRokLookup.AlwaysEditable = true;
            Add(ucetniRokLookup);

            // Datové položky
            TxtBoxJmenoSouboru = new AXTextDataField(this, null) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s předpisem splátek" };
            // Shown as a hyperlink, so clicking it raises LinkOpened, which opens the file picker.
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this, null) { Name = "ButtonImport" };
            ButtonImport.Caption = "Importovat";
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);

            ButtonNastaveni = new AXButtonDataField(this, null) { Name = "ButtonNastaveni" };
            ButtonNastaveni.Caption = "Nastavení";
            Add(ButtonNastaveni);
            ButtonNastaveni.Clicked += ButtonNastaveni_Clicked;
            // Settings are loaded once at start. If none exist the user is asked to create them,
            // and a refusal leaves nastaveniDto null, which blocks imports until Nastavení
            // succeeds.
            nastaveniDto = LoadOrCreateImportConfig("IMPORT_LEASING_CSOB");
        }

        /// <summary>
        /// Lets the user pick the source workbook. A cancelled dialog keeps any earlier path, and
        /// the method throws only when no path has been set at all.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            string prijatyFormat = null;

            using (var openFileDialog = new OpenFileDialog())
            {
                // The dialog starts in the Faktury subfolder of the configured imports directory.
                openFileDialog.InitialDirectory = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
                openFileDialog.DefaultExt = "XML";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                    TxtBoxJmenoSouboru.Data = openFileDialog.FileName;
            }

            if (TxtBoxJmenoSouboru.Data is string)
                prijatyFormat = (string)(TxtBoxJmenoSouboru.Data);

            if (prijatyFormat == null)
                throw new Exception("Nazadán importní soubor");
        }

        /// <summary>
        /// Forces the editor open even when settings already exist. The result replaces
        /// nastaveniDto, so cancelling the creation of new settings leaves it null and shows the
        /// warning.
        /// </summary>
        private void ButtonNastaveni_Clicked(object sender, EventArgs e)
        {
            var kod = "IMPORT_LEASING_CSOB";
            nastaveniDto = LoadOrCreateImportConfig(kod, true);

            if (nastaveniDto == null)
            {
                SupervisorCore.ShowDialogMessage("Konfigurace nebyla načtena nebo nebyla uložena.", "Zrušeno", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
            }
        }

        /// <summary>
        /// Looks up the settings entity by code in a short-lived session and returns a detached DTO
        /// copy of its fields, so the caller never holds the session's object. Returns null when
        /// the user declines to create settings, or cancels the editor for an entity that was never
        /// saved.
        /// </summary>
        private ImportSettingsDto LoadOrCreateImportConfig(string kod, bool openEditor = false)
        {
            using (var sess = SupervisorCore.GetSession())
            {
                var entity = sess.Query<ImportSettingsXML>().FirstOrDefault(x => x.Kod == kod);

                if (entity == null)
                {
                    var result = SupervisorCore.ShowDialogMessage(
                        "Nastavení importu nenalezeno. Chcete jej nyní vytvořit?",
                        "",
                        SupervisorCore.AXDialogButtons.YesNo,
                        SupervisorCore.AXDialogIcons.Question);

                    if (result == SupervisorCore.AXDialogResultEnum.No)
                        return null;

                    entity = new ImportSettingsXML(sess)
                    {
                        Kod = kod,
                        Description = "Nastavení import leasing ČSOB"
                    };
                    // A brand-new entity has no XML yet, so the editor opens regardless of the
                    // caller's flag.
                    openEditor = true;
                }

                if (openEditor)
                {
                    Type configType = typeof(LeasingImportConfigCSOB);
                    // The editor receives the current XML and the LeasingImportConfigCSOB type. On
                    // OK its ResultXml is written back to the entity and saved.
                    var frm = new Alvilia.Aplikace.Doklady.Ulohy.FormXmlConfigEditor(entity.ConfigXml, configType);
                    frm.Text = entity.Description;
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        entity.ConfigXml = frm.ResultXml;
                        entity.Save();
                    }
                    else
                    {
                        // Cancelling leaves an existing entity untouched and it is still returned;
                        // a new entity is never saved and yields null.
                        if (sess.IsNewObject(entity))
                            return null;
                    }
                }

                return new ImportSettingsDto()
                {
                    Kod = entity.Kod,
                    Description = entity.Description,
                    ConfigXml = entity.ConfigXml
                };
            }
        }


        /// <summary>
        /// Runs the whole import on the UI thread: it validates the input, reads the workbook,
        /// converts the rows and imports them, and shows any exception in a dialog. An empty or
        /// whitespace path makes the click do nothing.
        /// </summary>
        private async void ButtonImport_Clicked(object sender, EventArgs e)
        {
            try
            {
                string jmenoImportuSouboru = null;
                if (TxtBoxJmenoSouboru.Data is string)
                    jmenoImportuSouboru = (string)(TxtBoxJmenoSouboru.Data);

                if (!string.IsNullOrWhiteSpace(jmenoImportuSouboru))
                {
                    // Pokud je nedefinovaný, zobrazit chybu
                    if (nastaveniDto == null)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Konfigurace importu není načtena.",
                            "",
                            SupervisorCore.AXDialogButtons.OK
                        );
                        return;
                    }

                    // Desérializace
                    LeasingImportConfigCSOB typed;
                    try
                    {
                        // The XML is parsed on every click, so edits made through Nastavení take
                        // effect without reopening the form.
                        typed = DeserializeConfig(nastaveniDto.ConfigXml);
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowDialogMessage(
                                    $"Chyba při načítání konfigurace: {ex.Message}",
                                    "",
                                    SupervisorCore.AXDialogButtons.OK
                                );
                        return;
                    }


                    Ucet ucetUcil = null;
                    if (ucetLookUp.Data is Ucet)
                        ucetUcil = (Ucet)ucetLookUp.Data;

                    if (ucetUcil == null)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Není vybrán analytický účet.",
                            "",
                            SupervisorCore.AXDialogButtons.OK
                        );
                        return;
                    }

                    UcetniRok rok = null;
                    if (ucetniRokLookup.Data is UcetniRok)
                        rok = (UcetniRok)ucetniRokLookup.Data;

                    string protokol = "";
                    // The account was checked above, so ucetUcil.Kod is set here.
                    BLUcetnictvi.ImportujObecnéDokladyLeasing
                    (
                        BLUcetnictvi.PrevedNaZapisyLeasing(NactiLeasingCSOB(jmenoImportuSouboru, rok, ref protokol), ucetUcil.Kod, "562000", "568000"),
                              rok,
                              typed.DokladovaRada,
                              ref protokol
                    );

                    // The memo receives the complete log from both reading and importing.
                    MemoDataFieldProtokol.Data = protokol;
                }
            }
            catch (Exception vyjimka)
            {
                SupervisorCore.ShowDialogMessage(
                    $"Chyba při importu: {vyjimka.Message}",
                    "",
                    SupervisorCore.AXDialogButtons.OK
                );
                return;
            }
        }

        /// <summary>
        /// Builds one LeasingRadekDto per qualifying row and overwrites protokol with a fresh log.
        /// Rows start at zero-based index 18, and the contract number from cell [0,1] is reused for
        /// every row. A row is skipped if it has no date, if its date falls outside the selected
        /// year, or if its VAT, amortization and interest are all zero. A row that throws is
        /// counted as an error and logged, and reading continues.
        /// </summary>
        public List<LeasingRadekDto> NactiLeasingCSOB(string soubor, UcetniRok rok, ref string protokol)
        {
            var vys = new List<LeasingRadekDto>();

            protokol = "=== Zpracování excelovského souboru ===" + Environment.NewLine;
            protokol += "Začátek načítání v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;


            var workbook = new Workbook();
            workbook.LoadDocument(soubor);
            var worksheet = workbook.Worksheets[0];

            if (worksheet == null)
            {
                protokol += "Chyba: Nelze načíst excelovský soubor." + Environment.NewLine;
                return vys;
            }

            // Only the digits of the cell are kept; for example "SM-123/45" becomes "12345". A
            // cell with no digits ends the read with an empty list.
            string cisloSmlouvy = worksheet.Cells[0, 1].Value.TextValue;
            cisloSmlouvy = DejPouzeCisla(cisloSmlouvy);

            
            if (string.IsNullOrWhiteSpace(cisloSmlouvy))
            {
                protokol += "Chyba: Není uvedeno číslo smlouvy." + Environment.NewLine;
                return vys;
            }


            int zacRadek = 18; // Začíná od 19. řádku
            // RowCount bounds the loop. When it is not above 18 the loop body never runs, so the
            // progress calculation never divides by zero.
            int konecRadku = worksheet.GetUsedRange().RowCount;

            int zpracovano = 0;
            int preskoceno = 0;
            int chyby = 0;

            SupervisorCore.ShowWaitWindow("Načítám CSOB leasing...");
            for (int i = zacRadek; i < konecRadku; i++)
            {
                try
                {
                    // With zacRadek 18 and konecRadku 68 there are 50 rows, so i = 18 shows 2 %
                    // and i = 67 shows 100 %.
                    int procenta = ((i - zacRadek + 1) * 100) / (konecRadku - zacRadek);
                    SupervisorCore.ShowWaitWindow($"Načítání řádku {i} ({procenta} %)");
                    DateTime? datum       = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheet.Cells[i, 3].Value, false);
                    if (!datum.HasValue)
                    {
                        preskoceno++;
                        continue;
                    }
                    // The year is compared as text: a date in 2024 is kept only when rok.Nazev is
                    // exactly "2024".
                    if (datum.Value.Year.ToString() != rok.Nazev)
                    {
                        preskoceno++;
                        continue;
                    }
                    decimal umoreni       = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 8].Value);
                    decimal urok          = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 7].Value);
                    decimal pojisteni     = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 9].Value);
                    decimal servisnPoplatek = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 10].Value);
                    decimal dph           = BLImportProduktu.dejHodnotuDecimalZBunky(worksheet.Cells[i, 11].Value);
                    // Insurance and the service fee are merged, so 120 + 30 gives 150, which is
                    // stored in Pojisteni.
                    decimal inkasniSluzby = pojisteni + servisnPoplatek;

                    // Pokud je tam nula tak se imporotvat nebude
                    if (    dph == 0
                         && umoreni == 0
                         && urok == 0)
                    {
                        preskoceno++;
                        continue;
                    }

                    // Celkem receives the VAT column value, not a sum of the other amounts.
                    vys.Add(new LeasingRadekDto
                    {
                        Datum = datum.Value,
                        Umoreni = umoreni,
                        Urok = urok,
                        Pojisteni = inkasniSluzby,
                        Celkem = dph,
                        CisloSmlouvy = cisloSmlouvy
                    });

                    zpracovano += 1;
                }
                catch (Exception ex)
                {
                    chyby++;
                    // i is the zero-based sheet index, so spreadsheet row 19 is reported as 18.
                    protokol += $"Chyba na řádku {i}: {ex.Message}{Environment.NewLine}";
                }
            }
            // This is reached even after row errors, because each row catches its own exception.
            SupervisorCore.HideWaitForm();

            protokol += $"Konec načítání v {DateTime.Now}{Environment.NewLine}";
            protokol += Environment.NewLine;
            // Each scanned row ends in exactly one of processed, skipped or error, so this total
            // equals the sum of the three counts below.
            protokol += $"Celkem řádků v souboru: {konecRadku - zacRadek}{Environment.NewLine}";
            protokol += $"Zpracováno: {zpracovano}{Environment.NewLine}";
            protokol += $"Přeskočeno: {preskoceno}{Environment.NewLine}";
            protokol += $"Chyby: {chyby}{Environment.NewLine}";

            return vys;
        }


        public override string GetCaption()
        {
            return "Import leasing ČSOB";
        }

        /// <summary>
        /// Z textového řetězce vrátí pouze číselné znaky (0–9).
        /// Ostatní znaky včetně desetinných oddělovačů a mínuse jsou odstraněny.
        /// </summary>
        /// <param name="vstup">Původní řetězec</param>
        /// <returns>Řetězec obsahující pouze číslice</returns>
        public static string DejPouzeCisla(string vstup)
        {
            if (string.IsNullOrWhiteSpace(vstup))
                return string.Empty;

            // For example " 12-34a" returns "1234".
            return new string(vstup.Where(char.IsDigit).ToArray());
        }


        // === Desérializace ===
        private LeasingImportConfigCSOB DeserializeConfig(string configXml)
        {
            // A null or malformed configXml throws here; ButtonImport_Clicked catches it and
            // reports it as a configuration error.
            var xr = new XmlSerializer(typeof(LeasingImportConfigCSOB));
            using (var sr = new StringReader(configXml))
            {
                return (LeasingImportConfigCSOB)xr.Deserialize(sr);
            }
        }
    }

}
