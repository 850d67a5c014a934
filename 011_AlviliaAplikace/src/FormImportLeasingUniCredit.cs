/*
 * Imports a leasing instalment schedule from the first worksheet of an Excel workbook and passes
 * the rows to BLUcetnictvi to be posted as accounting documents. Init builds the form's own
 * controls and loads the import settings stored as XML under the code IMPORT_LEASING_UNICREDIT: an
 * account lookup, an accounting-year lookup, a hyperlink file field, an import button, a settings
 * button and a protocol memo. The settings button reopens those settings in an editor. The import
 * button deserializes the settings into LeasingImportConfigUNICREDIT to get its document series,
 * reads the rows that fall in the chosen year, converts them to entries and posts them. It then
 * shows the text protocol built up along the way in the memo.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace.Doklady.Ulohy;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public class FormImportLeasingUniCredit : FormKlasik
    {

        private AXTextDataField TxtBoxJmenoSouboru;
        private AXButtonDataField ButtonImport;
        private AXButtonDataField ButtonNastaveni;
        private AXMemoDataField MemoDataFieldProtokol;

        AXLookUpControl ucetniRokLookup;
        private AXLookUpControl ucetLookUp;

        /// <summary>
        /// Detached copy of the stored settings, set in Init and replaced by the settings button;
        /// null when the user declined to create them or cancelled editing a new record, and in
        /// that state the import stops with a message.
        /// </summary>
        ImportSettingsDto nastaveniDto;

        public FormImportLeasingUniCredit(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            UcetniRok.DejAktualniRok(DatovyProstor.Session);


            ucetLookUp = new AXLookUpControl(this, "ucetLookUp");
            ucetLookUp.DataMemberInfo = new AXMemberInfo(typeof(Ucet));
            ucetLookUp.Caption = "zaúčtovat na analytický účet";
            ucetLookUp.AlwaysEditable = true;
            this.Add(ucetLookUp);

            ucetniRokLookup = new AXLookUpControl(this, "ucetniRokLookup");
            ucetniRokLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            ucetniRokLookup.Caption = "vyber rok";
            // Preselects the current accounting year, so the import can run without the user
            // choosing one.
            ucetniRokLookup.Data = UcetniRok.DejAktualniRok((Session)DataSpace);
            ucetniRokLookup.AlwaysEditable = true;
            this.Add(ucetniRokLookup);

            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s předpisem splátek" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            // Opening the hyperlink does not navigate anywhere; the handler below opens a file
            // picker and stores the chosen path in the field.
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            this.Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport", Caption = "Importovat" };
            this.Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(MemoDataFieldProtokol);

            ButtonNastaveni = new AXButtonDataField(this) { Name = "ButtonNastaveni", Caption = "Nastavení" };
            this.Add(ButtonNastaveni);
            ButtonNastaveni.Clicked += ButtonNastaveni_Clicked;

            // Does not open the editor here unless no stored settings exist, in which case the
            // user is first asked whether to create them.
            nastaveniDto = LoadOrCreateImportConfig("IMPORT_LEASING_UNICREDIT");


        }

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            // adresář, kam chceme vždy nastavit
            string initialDir = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
            // If the dialog is cancelled, the field keeps whatever path it held before.
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                // nastavíme výchozí složku a filtr
                fileDialog.InitialDirectory = initialDir;
                fileDialog.DefaultExt = "XML";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = fileDialog.FileName;
                }
            }

            string nazevSouboru = null;
            // Data may be null or a non-string value; only a string counts as a chosen file, so
            // the exception below fires when nothing has ever been picked.
            if (TxtBoxJmenoSouboru.Data is string) nazevSouboru = (string)TxtBoxJmenoSouboru.Data;
            if (nazevSouboru == null)
                throw new Exception(@"Nazadán importní soubor");
        }

        private void ButtonNastaveni_Clicked(object sender, EventArgs e)
        {
            string kod = "IMPORT_LEASING_UNICREDIT";
            // přenačteme nastavení importu, ale vždy s možností úpravy
            nastaveniDto = LoadOrCreateImportConfig(kod, true);

            // pokud se nepodařilo ani načíst, ani nevytvořit, upozorníme uživatele
            if (nastaveniDto == null)
            {
                SupervisorCore.ShowDialogMessage(
                    "Konfigurace nebyla načtena nebo nebyla uložena.",
                    "Zrušeno",
                    SupervisorCore.AXDialogButtons.OK,
                    SupervisorCore.AXDialogIcons.Information);
                return;
            }
        }

        /// <summary>
        /// Načte (nebo vytvoří) z DB nastavení importu podle kódu a volitelně otevře editor.
        /// Vrací DTO – žádný zrcadlový „živý“ objekt, s nímž by se v UI dalo nesprávně zacházet.
        /// </summary>
        private ImportSettingsDto LoadOrCreateImportConfig(string kod, bool openEditor = false)
        {
            // Works in its own session rather than the form's DataSpace; the session is disposed
            // when the block ends, so only copied string values leave this method.
            using (Session xpoSession = SupervisorCore.GetSession())
            {
                // 1) pokus o načtení existujícího nastavení
                var importConfig = xpoSession.Query<ImportSettingsXML>()
                                                    .FirstOrDefault(x => x.Kod == kod);

                // 2) pokud neexistuje, nabídneme vytvoření
                if (importConfig == null)
                {
                    var continue_ = SupervisorCore.ShowDialogMessage(
                        $"Nastavení importu nenalezeno. Chcete jej nyní vytvořit?",
                        "",
                        SupervisorCore.AXDialogButtons.YesNo,
                        SupervisorCore.AXDialogIcons.Question
                    );
                    // Answering No creates nothing and returns null to the caller.
                    if (continue_ == SupervisorCore.AXDialogResultEnum.No) return null;

                    // The new object lives only in xpoSession and is written to the database
                    // solely through the Save after the editor's OK.
                    importConfig = new ImportSettingsXML(xpoSession)
                    {
                        Kod = kod,
                        Description = "Nastavení import leasing UNICREDIT",
                    };
                    // Pokud je novým nastavením a budeme jej upravovat, nemá smysl ukládat původní holou verzi
                    openEditor = true;
                }

                // 3) pokud máme otevřít editor, proveď to (a případné uložení pouze v případě kliku na OK)
                if (openEditor)
                {
                    Type type = typeof(LeasingImportConfigUNICREDIT);
                    // The editor receives the current XML together with the type it must describe;
                    // ResultXml is read only after the user confirms with OK.
                    var form = new FormXmlConfigEditor(importConfig.ConfigXml, type);
                    form.Text = importConfig.Description; // volitelně: jasný titulek okna
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        importConfig.ConfigXml = form.ResultXml;
                        importConfig.Save();
                    }
                    else if (xpoSession.IsNewObject(importConfig))
                    {
                        // Uživatel zrušil a šlo o nově vytvořený záznam -> nic neukládej, vrať null
                        return null;
                    }
                    // U existujícího záznamu pouze propaguj XML do DTO – neukládáme, pokud nepotvrdil OK
                }

                // 4) vrať DTO (bezpečný obraz dat) – XML v něm je buď aktualizované po OK, nebo původní z DB
                return new ImportSettingsDto
                {
                    Kod = importConfig.Kod,
                    Description = importConfig.Description,
                    ConfigXml = importConfig.ConfigXml
                };
            }
        }

        /// <summary>
        /// Checks its inputs in a fixed order: file name, loaded settings, then account and year. A
        /// missing file returns silently; every other gap shows a message and stops. Nothing is
        /// posted unless all four are present.
        /// </summary>
        private async void ButtonImport_Clicked(object sender, EventArgs e)
        {

            // pokud je vybrán dosavadní soubor
            string nazevSouboru =null;
            if (TxtBoxJmenoSouboru.Data is string)  nazevSouboru = (string)TxtBoxJmenoSouboru.Data;
            if (string.IsNullOrWhiteSpace(nazevSouboru)) return;

            // mamé platnou konfiguraci načtenou z nastaveni?
            if (nastaveniDto == null)
            {
                SupervisorCore.ShowDialogMessage(
                    "Konfigurace importu není načtena.",
                    "",
                    SupervisorCore.AXDialogButtons.OK,
                    null
                );
                return;
            }

            // načteme z DTO všechny parametry pro import
            LeasingImportConfigUNICREDIT config;
            try
            {
                // A null or malformed ConfigXml throws here, because StringReader rejects null and
                // XmlSerializer fails on invalid XML; the catch turns that into a message instead
                // of an unhandled error.
                config = DeserializeConfig(nastaveniDto.ConfigXml);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(
                    $"Chyba při načítání konfigurace: {ex.Message}",
                    "",
                    SupervisorCore.AXDialogButtons.OK,
                    null
                );
                return;
            }

            Ucet ucet = null;
            if (ucetLookUp.Data is Ucet) ucet = (Ucet)ucetLookUp.Data;

            UcetniRok rok;
            rok = null;
            if (ucetniRokLookup.Data is UcetniRok) rok = (UcetniRok)ucetniRokLookup.Data;

            // Both lookups are required because the account code and the year are passed to the
            // posting step.
            if (ucet == null || rok == null)
            {
                SupervisorCore.ShowDialogMessage(
                    "Není vybrán účet nebo rok.",
                    "",
                    SupervisorCore.AXDialogButtons.OK,
                    null
                );
                return;
            }

            // The rows are read first, because the outer call's first argument is evaluated before
            // it runs. The reading step also resets this protocol text. PrevedNaZapisyLeasing
            // turns the rows into entries using the selected account's code and the two fixed
            // account codes. The posting step then appends its own output to the same protocol.
            string protokol = "";

            // proveďeme import
            BLUcetnictvi.ImportujObecnéDokladyLeasing(
                BLUcetnictvi.PrevedNaZapisyLeasing(
                    NactiLeasingUniCredit(nazevSouboru, rok, ref protokol),
                    ucet.Kod,
                    "562000",
                    "568000"
                ), rok, config.DokladovaRada, ref protokol
            );
            MemoDataFieldProtokol.Data = protokol;
        }


        /// <summary>
        /// Načte excelovský soubor s předpisem leasingových splátek
        /// </summary>
        public List<LeasingRadekDto> NactiLeasingUniCredit(string soubor, UcetniRok rok, ref string protokol)
        {
            List<LeasingRadekDto> poleRadku = new List<LeasingRadekDto>();

            // Assigns rather than appends, so any text the caller passed in is discarded.
            protokol = $"=== Zpracování excelovského souboru ==={Environment.NewLine}";
            protokol += $"Začátek načítání v {DateTime.Now.ToString()}{Environment.NewLine}{Environment.NewLine}";

            var workbook = new Workbook();
            workbook.LoadDocument(soubor);
            // Only the first worksheet is read; any other sheets in the workbook are ignored.
            Worksheet worksheetCenik = workbook.Worksheets[0];

            if (worksheetCenik == null)
            {
                protokol += "Chyba: Nelze načíst excelovský soubor." + Environment.NewLine;
                return poleRadku;
            }

            int rowStart = 1; // Načtení od druhého řádku, protože první jsou název sloupců
            // Row indexes are zero-based and row 0 holds the headers. With rowCount 11, the loop
            // reads rows 1 to 10, ten data rows.
            int rowCount = worksheetCenik.GetUsedRange().RowCount;

            // Inicializace počítadel
            int zpracovanaCount = 0;
            int preskoceneCount = 0;
            int problemCount = 0;

            SupervisorCore.ShowWaitWindow($"Načítám UniCredit leasing...");

            for (int row = rowStart; row < rowCount; row++)
            {
                try
                {
                    // Worked example with rowStart 1 and rowCount 11: row 1 gives 1*100/10 = 10 %,
                    // and row 10 gives 100 %. When rowCount is 1 or less the loop body never runs,
                    // so the divisor is never zero.
                    var progress = ((row - rowStart + 1) * 100) / (rowCount - rowStart);
                    SupervisorCore.ShowWaitWindow($"Načítání řádku {row} ({progress} %)");


                    // nejdříve načteme číslo smlouvy
                    string cisloSmlouvy= BLImportProduktu.dejHodnotuStringZBunky(worksheetCenik.Cells[row, 0].Value, true);
                    // rozdělíme na číslice tohle co nás zajímá
                    cisloSmlouvy = DejPouzeCisla(cisloSmlouvy);


                    // nenačítáme prázdné číslo smlouvy
                    if (string.IsNullOrWhiteSpace(cisloSmlouvy))
                    {
                        // A contract cell with no digits at all reduces to an empty string and the
                        // row is skipped.
                        preskoceneCount++;
                        continue;
                    }

                    // načteme datum splátky 
                    var datumSplatky = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheetCenik.Cells[row, 2].Value);
                    // bez splátky nenačítáme
                    if (datumSplatky == null)
                    {
                        // Rows whose column 2 yields no date are skipped without an error entry.
                        preskoceneCount++;
                        continue;
                    }

                    // kontrola že spadá do vybraného roku
                    if (datumSplatky.Value.Year != Convert.ToInt32(rok.Nazev))
                    {
                        // preskakuji mimo uvedeny rok
                        preskoceneCount++;
                        // rok.Nazev must parse as an integer; a non-numeric name makes
                        // Convert.ToInt32 throw FormatException, which the catch below counts as a
                        // problem on every row that reaches this check.
                        continue;
                    }

                    // pokračujeme dál s načtením dalších sesložek předpisu
                    decimal umoreni = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 3].Value);
                    decimal urok = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 4].Value);
                    // pojisteni is the sum of columns 6, 7 and 8; column 5 is not read.
                    decimal pojisteni = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 6].Value) +
                                        BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 7].Value) +
                                        BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 8].Value);
                    decimal celkem = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetCenik.Cells[row, 9].Value);

                    // pokud je vše nulové, nemá smysl pokračovat dál
                    if (celkem == 0 && umoreni == 0 && urok == 0)
                    {
                        // A row is skipped only when celkem, umoreni and urok are all zero. For
                        // example, a row with 500 in the insurance columns and 0 in the total is
                        // still dropped.
                        preskoceneCount++;
                        continue;
                    }

                    poleRadku.Add(
                        new LeasingRadekDto()
                        {
                            Datum = datumSplatky.Value,
                            Umoreni = umoreni,
                            Urok = urok,
                            Pojisteni = pojisteni,
                            Celkem = celkem,
                            CisloSmlouvy = cisloSmlouvy,
                        });

                    zpracovanaCount++;
                }
                catch (Exception ex)
                {
                    // A failing row is logged with its zero-based sheet index and the loop
                    // continues with the next row; rows already added stay in the result.
                    problemCount++;
                    protokol += $"Chyba na řádku {row}: {ex.Message}{Environment.NewLine}";
                }
            }

            SupervisorCore.HideWaitForm();

            // Závěrečný protokol s počítadly
            protokol += $"Konec načítání v {DateTime.Now}{Environment.NewLine}";
            protokol += Environment.NewLine;
            // Each loop pass raises exactly one of the three counters, so processed, skipped and
            // errors add up to this total.
            protokol += $"Celkem řádků v souboru: {rowCount - rowStart}{Environment.NewLine}";
            protokol += $"Zpracováno: {zpracovanaCount}{Environment.NewLine}";
            protokol += $"Přeskočeno: {preskoceneCount}{Environment.NewLine}";
            protokol += $"Chyby: {problemCount}{Environment.NewLine}";

            return poleRadku;
        }


        public override string GetCaption()
        {
            return "Import leasing UNICREDIT";
        }


        // Odstraní nečíselné znaky ze stringu
        public static string DejPouzeCisla(string vstup)
        {
            if (string.IsNullOrWhiteSpace(vstup)) return string.Empty;
            // Keeps only digit characters in their original order; for example, "SML-00123/A"
            // becomes "00123", including leading zeros.
            return new string(vstup.Where(char.IsDigit).ToArray());
        }



        // deserializace XML konfigurace importu
        private LeasingImportConfigUNICREDIT DeserializeConfig(string configXml)
        {
            // The XML root must match LeasingImportConfigUNICREDIT; only DokladovaRada is read
            // from it.
            var serializer = new XmlSerializer(typeof(LeasingImportConfigUNICREDIT));
            using (var reader = new StringReader(configXml))
            {
                return (LeasingImportConfigUNICREDIT)serializer.Deserialize(reader);
            }
        }


    }

    // XML konfigurace importu
    public class LeasingImportConfigUNICREDIT
    {
        // dokladová řada pro importované doklady
        public string DokladovaRada { get; set; }


        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object during
        /// deserialization.
        /// </summary>
        public LeasingImportConfigUNICREDIT()
        { }
    }

}
