/*
 * A form that loads a balance sheet and a profit and loss statement for a chosen year, checks them
 * against each other, and writes the DPPO return built from them to an XML file. The load button
 * reads the year and calls NactiVykazy, which picks either the stored statements (NactiVykazyNove)
 * or the original spreadsheet files (NactiVykazyPuvodni), and then calls ZkontrolujVykazy. The
 * first worksheet of each statement is kept in the wsRozvaha and wsVysledovka fields, which the
 * check and the XML builders share. Only a passing check enables the export button, whose handler
 * calls DejXMLPriznani to assemble the header records and then the asset, profit and loss and
 * liability rows through the DoplnXML methods. The scope check boxes decide which rows are
 * written, and each step reports through the protocol memo.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Holds the loaded worksheets and the chosen year between the load click and the export click,
    /// so an export only works after a successful load in the same form instance.
    /// </summary>
    public class PriznaniDPPOForm : Alvilia.Aplikace.Forms.FormKlasik
    {

        /// <summary>
        /// Year to file for. It starts at the previous calendar year and is disabled once a load
        /// passes its checks, so the export year matches the checked statements.
        /// </summary>
        AXSpinControl SpinZaRok;

        AXButtonDataField buttonSestavit;

        /// <summary>
        /// Disabled until a load passes ZkontrolujVykazy; each new load click disables it again
        /// before loading.
        /// </summary>
        AXButtonDataField buttonExportovat;
        AXMemoDataField MemoDataFieldProtokol;

        AXCheckBoxControl checkRozsahPlny;
        /// <summary>
        /// Read at export time. If this and the micro box are both ticked, the scope code becomes
        /// Z, and a balance sheet row must appear in both row lists to be written.
        /// </summary>
        AXCheckBoxControl checkRozsahMale;
        AXCheckBoxControl checkRozsahMikro;
        /// <summary>
        /// When ticked, the next load reads the original spreadsheet files instead of the stored
        /// statements, and the check also compares the year cells in the balance sheet.
        /// </summary>
        AXCheckBoxControl checkPuvodniVykazy;

        /// <summary>
        /// Summary lines for the success protocol. Only NactiVykazyNove fills them, so after an
        /// original-version load they keep their earlier text, which is empty on a first load.
        /// </summary>
        private string txtVysledovka = "";
        private string txtRozvaha = "";
        /// <summary>
        /// Year used by the check and the export. It is copied from the spin control on each load
        /// click and stays 2021 until then.
        /// </summary>
        private int zaRok = 2021;

        /// <summary>
        /// May still hold a sheet from an earlier or failed load, which is why export stays
        /// disabled unless the latest check passed.
        /// </summary>
        private Worksheet wsRozvaha;
        private Worksheet wsVysledovka;

        /// <summary>
        /// True when the stored statements were loaded last. NactiVykazy resets it on each load,
        /// and ZkontrolujVykazy runs the Obdobi year check only when it is false.
        /// </summary>
        private bool variant2025 = true; // Nové varianty z 13.10.2025

        public PriznaniDPPOForm(AXFormTask task = null) : base(task)
        {
            
        }

        protected override void Init()
        {
            base.Init();
            this.ReadOnly = false;

            UcetniRok.DejAktualniRok(DatovyProstor.Session);

            this.SpinZaRok = new AXSpinControl(this, "SpinZaRok");
            this.SpinZaRok.Caption = "Přiznání za rok";
            this.SpinZaRok.AlwaysEditable = true;
            // Defaults to the previous calendar year, the usual year being filed.
            this.SpinZaRok.Data = DateTime.Today.Year - 1;
            this.Add(SpinZaRok);

            this.buttonSestavit = new AXButtonDataField(this, "sestavit");
            this.buttonSestavit.Clicked += ButtonSestavit_Clicked;
            this.buttonSestavit.Caption = "Načíst výkazy";
            this.buttonSestavit.Enabled = true;
            this.Add(buttonSestavit);

            this.checkRozsahPlny = new AXCheckBoxControl(this, "checkRozsahPlny");
            this.checkRozsahPlny.Caption = "Plný rozssah údajů";
            this.checkRozsahPlny.Data = true;
            checkRozsahPlny.Enabled = true;
            this.checkRozsahPlny.AlwaysEditable = true;
            this.Add(checkRozsahPlny);

            this.checkRozsahMale = new AXCheckBoxControl(this, "checkRozsahMale");
            this.checkRozsahMale.Caption = "Malé ÚJ";
            this.checkRozsahMale.Data = false;
            checkRozsahMale.Enabled = true;
            this.checkRozsahMale.AlwaysEditable = true;
            this.Add(checkRozsahMale);

            this.checkRozsahMikro = new AXCheckBoxControl(this, "checkRozsahMikro");
            this.checkRozsahMikro.Caption = "Mikro ÚJ";
            this.checkRozsahMikro.Data = false;
            checkRozsahMikro.Enabled = true;
            this.checkRozsahMikro.AlwaysEditable = true;
            this.Add(checkRozsahMikro);

            this.checkPuvodniVykazy = new AXCheckBoxControl(this, "checkPuvodniVykazy");
            this.checkPuvodniVykazy.Caption = "Načíst původní verzi výkazů";
            this.checkPuvodniVykazy.Data = false;
            checkPuvodniVykazy.Enabled = true;
            this.checkPuvodniVykazy.AlwaysEditable = true;
            this.Add(checkPuvodniVykazy);

            if (!this.DatovyProstor.Session.Query<UcetniVykaz>().Any())
            {
                // Nejsou žádné nové výkazy, nastavíme defaultně načítat původní
                this.checkPuvodniVykazy.Checked = true;
            }

            this.buttonExportovat = new AXButtonDataField(this, "exportovat");
            this.buttonExportovat.Clicked += ButtonExportovat_Clicked;
            this.buttonExportovat.Caption = "Vytvořit XML";
            this.buttonExportovat.Enabled = false;
            this.Add(buttonExportovat);

            this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            this.MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(MemoDataFieldProtokol);

        }

        /// <summary>
        /// Runs the load and then the check. The check runs only when loading succeeded, because it
        /// reads the worksheet fields that the loader sets.
        /// </summary>
        private async void ButtonSestavit_Clicked(object sender, EventArgs e)
        {
            string protokol = "";

            // A spin value that is not an integer leaves zaRok at its previous value.
            if(this.SpinZaRok.Data is int rok) zaRok = rok;

            // Disabled first, so a failing reload cannot leave export enabled on stale worksheets.
            this.buttonExportovat.Enabled = false;
            var vysledekNacitani = await NactiVykazy();
            // On a load failure the protocol shows the loader's messages. On a check failure a
            // dialog shows the check's message, and the memo shows the check's protocol.
            if (!vysledekNacitani.Ok)
            {
                string chyby = vysledekNacitani.Protokol;
                protokol = "CHYBA" + Environment.NewLine + Environment.NewLine + "Nezařilo se načtení výkazů: " + Environment.NewLine + chyby;
            }
            else
            {
                // Kontrola výkazů
                vysledekNacitani = ZkontrolujVykazy();
                protokol = vysledekNacitani.Protokol;
                if (!vysledekNacitani.Ok)
                {
                    SupervisorCore.ShowDialogMessage("Chyby při načtení", protokol, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                }
                else
                {
                    this.buttonExportovat.Enabled = true;
                    this.SpinZaRok.Enabled = false;
                }
            }
            // Replaces the header text that NactiVykazy put into the memo.
            this.MemoDataFieldProtokol.Data = protokol;
        }

        /// <summary>
        /// Appends the export errors, or the saved file name, to the memo below the load protocol
        /// instead of replacing it.
        /// </summary>
        private void ButtonExportovat_Clicked(object sender, EventArgs e)
        {
            string protokol = "";

            var xmlElementPriznani = DejXMLPriznani(zaRok, ref protokol);
            // Any text in protokol means a statement row failed. No file dialog opens then, and
            // the partly built XML is dropped.
            if (xmlElementPriznani != null && string.IsNullOrWhiteSpace(protokol))
            {
                // Example: zaRok 2024 suggests the name DPPO_2024.XML.
                string nazevSouboru = "DPPO_" + zaRok + ".XML";
                using (System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog { FileName = nazevSouboru, AddExtension = true, DefaultExt = "XML" })
                {
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        xmlElementPriznani.Save(fileDialog.FileName);
                        protokol = "Přiznání k DPPO uloženo do souboru:" + Environment.NewLine + fileDialog.FileName;
                    }
                }
            }
            // When the dialog is cancelled, protokol is still empty, so only two line breaks are
            // appended.
            MemoDataFieldProtokol.Data = MemoDataFieldProtokol.Data?.ToString() + $@"{Environment.NewLine}{Environment.NewLine}{protokol}";
        }


        /// <summary>
        /// Assembles Pisemnost &gt; DPPDP9 with the VetaD header, the VetaP taxpayer data and then
        /// the statement rows. Statement errors come back through protokol, while the partly built
        /// tree is still returned.
        /// </summary>
        private System.Xml.Linq.XElement DejXMLPriznani(int zarok, ref string protokol)
        {
            bool maleUJ = checkRozsahMale.Checked;
            bool mikroUJ = checkRozsahMikro.Checked;

            // Small scope wins over micro. With both boxes ticked the code is Z; with neither
            // ticked it stays P.
            string rozsahVykazu = "P";
            if (maleUJ)
            {
                rozsahVykazu = "Z";
            }
            else if (mikroUJ)
            {
                rozsahVykazu = "M";
            }
            else
            {
                rozsahVykazu = "P";
            }

            // Header data come from the HlavickoveUdajeProFU record with the highest Oid.
            var udaje = this.DatovyProstor.Query<HlavickoveUdajeProFU>().OrderByDescending(x => x.Oid).FirstOrDefault();

            System.Xml.Linq.XElement pisemnost = new System.Xml.Linq.XElement("Pisemnost"
                                                                            , new System.Xml.Linq.XAttribute("nazevSW", "Torravio ERP"));
            System.Xml.Linq.XElement dppdp = new System.Xml.Linq.XElement("DPPDP9"
                                                                            , new System.Xml.Linq.XAttribute("verzePis", "01.01"));
            pisemnost.Add(dppdp);


            // Věta D DANÌ z PØÍJMŮ PRÁVNICKÝCH OSOB
            System.Xml.Linq.XElement pisemnostD = new System.Xml.Linq.XElement("VetaD");
            dppdp.Add(pisemnostD);
            // The dates use the current culture's short date pattern ("d"), so their text depends
            // on the machine's regional settings.
            pisemnostD.Add(new System.Xml.Linq.XAttribute("dan_por", "N")
                            , new System.Xml.Linq.XAttribute("dokument", "DP9")
                            , new System.Xml.Linq.XAttribute("d_uv", new DateTime(zarok, 12, 31).ToString("d"))
                            , new System.Xml.Linq.XAttribute("dapdpp_forma", "B")
                            , new System.Xml.Linq.XAttribute("uc_zav", "A")
                            , new System.Xml.Linq.XAttribute("typ_dapdpp", "A")
                            , new System.Xml.Linq.XAttribute("uv_vyhl", "500")
                            , new System.Xml.Linq.XAttribute("c_ufo_cil", udaje.CisloFU)
                            , new System.Xml.Linq.XAttribute("c_nace", udaje.EkonomickaCinnost)
                            , new System.Xml.Linq.XAttribute("zdobd_od", new DateTime(zarok, 1, 1).ToString("d"))
                            , new System.Xml.Linq.XAttribute("zdobd_do", new DateTime(zarok, 12, 31).ToString("d"))
                            , new System.Xml.Linq.XAttribute("typ_popldpp", "1")
                            , new System.Xml.Linq.XAttribute("uv_rozsah", "P")
                            , new System.Xml.Linq.XAttribute("k_uladis", "DPP")
                            , new System.Xml.Linq.XAttribute("typ_zo", "A")
                            );
            // Reduced scopes add two attributes: the profit and loss scope is fixed at P, and the
            // balance sheet scope carries Z or M.
            if (rozsahVykazu != "P")
            {
                pisemnostD.Add(new System.Xml.Linq.XAttribute("uv_rozsah_vzz", "P")
                                , new System.Xml.Linq.XAttribute("uv_rozsah_rozv", rozsahVykazu));
            }

            // Věta P - identifikační údaje poplatníka
            System.Xml.Linq.XElement vetaP = new System.Xml.Linq.XElement("VetaP");
            dppdp.Add(vetaP);
            string dic = udaje.DIC ?? "";
            // Drops the first two characters and trims the rest, so "AB 1234" becomes "1234". IDs
            // of two characters or fewer are written unchanged.
            if (dic.Length > 2) dic = dic.Substring(2).Trim();
            vetaP.Add(new System.Xml.Linq.XAttribute("c_pracufo", udaje.PracovisteFU)
                            , new System.Xml.Linq.XAttribute("ulice", udaje.Ulice ?? "")
                            , new System.Xml.Linq.XAttribute("c_pop", udaje.CisloPopisne ?? "")
                            , new System.Xml.Linq.XAttribute("c_orient", udaje.CisloOrientacni ?? "")
                            , new System.Xml.Linq.XAttribute("psc", udaje.PSC ?? "")
                            , new System.Xml.Linq.XAttribute("naz_obce", udaje.Obec ?? "")
                            , new System.Xml.Linq.XAttribute("dic", dic)
                            , new System.Xml.Linq.XAttribute("zkrobchjm", udaje.ObchodniJmenoPlatce ?? "")
                            );
            vetaP.Add(new System.Xml.Linq.XAttribute("opr_postaveni", udaje.VztahOpravneneOsoby ?? "")
                            , new System.Xml.Linq.XAttribute("opr_jmeno", udaje.JmenoOpravneneOsoby ?? "")
                            , new System.Xml.Linq.XAttribute("opr_prijmeni", udaje.PrijmeniOpravneneOsoby ?? "")
                            );

            // Rozvaha
            string chyby = "";
            // The order of the child rows is fixed: assets, then profit and loss, then
            // liabilities. Each step runs only if the earlier steps added no error text.
            DoplnXMLRozvaha(dppdp, true, ref chyby);
            if (String.IsNullOrWhiteSpace(chyby))
            {
                DoplnXMLVysledovka(dppdp, ref chyby);
                if (String.IsNullOrWhiteSpace(chyby))
                {
                    DoplnXMLRozvaha(dppdp, false, ref chyby);
                }
            }

            // The error text replaces whatever the caller passed in protokol.
            protokol = chyby;

            return pisemnost;
        }

        /// <summary>
        /// Adds one VetaUA per asset row, or one VetaUD per liability row, from wsRozvaha. A row
        /// error is appended to chyby and stops the loop, leaving the rows already added in place.
        /// With no worksheet, nothing is added and chyby is left untouched; the return value is
        /// true in every case.
        /// </summary>
        private bool DoplnXMLRozvaha(System.Xml.Linq.XElement root, bool aktiva, ref string chyby)
        {
            Worksheet ws = this.wsRozvaha;
            if (ws != null)
            {
                bool maleUJ = checkRozsahMale.Checked;
                bool mikroUJ = checkRozsahMikro.Checked;
                string chyba = "";

                // Row numbers kept for small entities. The lists are only searched with Contains,
                // so their order does not matter.
                int[] radkyMaleUJAktiva = new int[] { 1, 2, 3, 4, 14, 27, 37, 38, 46, 47, 57, 78, 68, 71, 74 };
                int[] radkyMaleUJPasiva = new int[] { 1, 2, 3, 7, 15, 18, 22, 23, 24, 25, 30, 31, 46, 67, 64 };

                int[] radkyMikroUJAktiva = new int[] { 1, 2, 3, 37, 74 };
                int[] radkyMikroUJPasiva = new int[] { 1, 2, 24, 25, 30, 64 };

                if (aktiva)
                {
                    // Aktiva
                    for (int i = 1; i <= 81; i++)
                    {
                        // The two filters apply independently. With both boxes ticked, a row must
                        // be in both lists; for example, asset row 14 is in the small list but not
                        // in the micro list, so it is skipped.
                        if (maleUJ && !radkyMaleUJAktiva.Contains(i)) continue;
                        if (mikroUJ && !radkyMikroUJAktiva.Contains(i)) continue;

                        decimal dataSled;
                        decimal dataSledMin;
                        decimal dataMin;
                        decimal dataMax;
                        // The four outputs map by position to kc_brutto, kc_korekce, kc_netto and
                        // kc_netto_min.
                        chyba = BLUcetniVykazy.DejHodnotuAktivaDPPO(ws, i, out dataSled, out dataSledMin, out dataMin, out dataMax);
                        if (!string.IsNullOrWhiteSpace(chyba))
                        {
                            chyby += chyba;
                            break;
                        }

                        System.Xml.Linq.XElement pisemnostUA = new System.Xml.Linq.XElement("VetaUA");
                        root.Add(pisemnostUA);
                        pisemnostUA.Add(new System.Xml.Linq.XAttribute("c_radku", i.ToString())
                            , new System.Xml.Linq.XAttribute("kc_brutto", dataSled)
                            , new System.Xml.Linq.XAttribute("kc_korekce", dataSledMin)
                            , new System.Xml.Linq.XAttribute("kc_netto", dataMin)
                            , new System.Xml.Linq.XAttribute("kc_netto_min", dataMax)
                            );
                    }
                }
                else
                {
                    // Pasiva
                    for (int i = 1; i <= 69; i++)
                    {
                        // Liability row 20 is skipped whatever the scope.
                        if (i == 20) continue;

                        if (maleUJ && !radkyMaleUJPasiva.Contains(i)) continue;
                        if (mikroUJ && !radkyMikroUJPasiva.Contains(i)) continue;

                        decimal dataSled;
                        decimal dataSledMin;
                        chyba = BLUcetniVykazy.DejHodnotuPasivaDPPO(ws, i, out dataSled, out dataSledMin);
                        if (!string.IsNullOrWhiteSpace(chyba))
                        {
                            chyby += chyba;
                            break;
                        }

                        System.Xml.Linq.XElement pisemnostUD = new System.Xml.Linq.XElement("VetaUD");
                        root.Add(pisemnostUD);
                        pisemnostUD.Add(new System.Xml.Linq.XAttribute("c_radku", i.ToString())
                                        , new System.Xml.Linq.XAttribute("kc_sled", dataSled)
                                        , new System.Xml.Linq.XAttribute("kc_min", dataSledMin)
                                        );

                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Adds one VetaUB per profit and loss row from wsVysledovka. Returns false on the first
        /// row error, or when no worksheet is loaded.
        /// </summary>
        private bool DoplnXMLVysledovka(System.Xml.Linq.XElement root, ref string chyby)
        {
            bool ok = true;

            Worksheet ws = this.wsVysledovka;
            if (ws != null)
            {
                string chyba = "";

                // Výkaz ZISKU A ZTRÁTY v plném rozsahu
                bool maleUJ = checkRozsahMale.Checked;

                // Only the small-entity box filters this statement, so micro scope alone writes
                // all 56 rows.
                int[] radkyMaleUJVysledovka = new int[]  { 1, 2, 3, 7, 8, 9, 14, 20, 24, 30, 31, 34, 35, 38, 39, 42, 43, 46, 47, 48, 49, 50, 53, 54, 55, 56  };

                for (int i = 1; i <= 56; i++)
                {
                    if (maleUJ && !radkyMaleUJVysledovka.Contains(i)) continue;

                    decimal dataSled;
                    decimal dataSledMin;
                    chyba = BLUcetniVykazy.DejHodnotuVysledovky(ws, i, out dataSled, out dataSledMin);
                    if (!string.IsNullOrWhiteSpace(chyba))
                    {
                        ok = false;
                        chyby += chyba;
                        break;
                    }

                    System.Xml.Linq.XElement pisemnostUB = new System.Xml.Linq.XElement("VetaUB");
                    root.Add(pisemnostUB);
                    pisemnostUB.Add(new System.Xml.Linq.XAttribute("c_radku", i.ToString())
                                    , new System.Xml.Linq.XAttribute("kc_sled", dataSled)
                                    , new System.Xml.Linq.XAttribute("kc_min", dataSledMin)
                                    );
                }

            }
            else
            {
                ok = false;
                // Row errors are appended to chyby, but this message replaces it.
                chyby = "Interní chyba, nenačten Výkaz zisku a ztráty";
            }

            return ok;
        }


        /// <summary>
        /// Načtení výkazů - aktuálně a původní verze
        /// </summary>
        private async Task<VykazyResult> NactiVykazy()
        {
            // Default je načítat dle aktuální verze výkazů z 13.10.2025
            variant2025 = true;

            // This header is shown while loading; the click handler then overwrites it with its
            // protocol.
            this.MemoDataFieldProtokol.Data = "Účetní výkazy pro přiznání:";

            // Ale pokud je zaškrtnuto načítat starší verzi, načteme původní
            if (this.checkPuvodniVykazy.Checked)
            {
                variant2025 = false;
            }

            // The stored-statement path is synchronous; only the file path awaits downloads.
            if (variant2025)
            {
                // Z nové evidence zobrazit za letošní rok - neřešíme, jestli je to správný rok, je to patrné dle doby sestavení
                return NactiVykazyNove();
            }
            else
            {
                return await NactiVykazyPuvodni();
            }

        }


        /// <summary>
        /// Loads Rozvaha.xlsx and then Vykaz zisku a ztraty.xlsx. Each comes from document storage
        /// when the storage type is Office365, and otherwise from the folder recorded under code
        /// excel. The second file is tried only when the first loaded, and each sheet field is set
        /// only when its load succeeds.
        /// </summary>
        private async Task<VykazyResult> NactiVykazyPuvodni()
        {
            string chyby = "";
            bool ok = false;

            string souborname = "Rozvaha.xlsx";

            Workbook workbook = new Workbook();
            if (SupervisorKlasikCore.Nastaveni.TypPristupuKDokumentum == TypUlozisteEnum.Office365)
            {
                // In Office365 mode the file is matched by full name among Soubor records that
                // have a current-version URL.
                var soubor = this.DatovyProstor.Query<Soubor>().FirstOrDefault(x => x.CelyNazev == souborname && x.UrlAktualniVerze != null);
                if (soubor != null)
                {
                    if (soubor?.AktualniVerze != null)
                    {
                        var stream = await soubor?.AktualniVerze.Stahnout();
                        // The downloaded stream is rewound so that the workbook reads it from the
                        // start.
                        stream.Position = 0;
                        ok = workbook.LoadDocument(stream, DocumentFormat.OpenXml);
                    }
                    else
                    {
                        chyby = $"Nelze stáhnout soubor: {souborname}";
                    }
                }
                else
                {
                    ok = false;
                    chyby = $"Nenalezen soubor s rozvahou: {souborname}";
                }

            }
            else
            {

                // A separate session reads the folder path and is disposed at the end of the
                // block.
                using (var session = SupervisorCore.GetSession())
                {
                    var fileLocation = session.Query<CestaKSouboru>().Where(x => x.Kod == "excel").Select(x => x.Cesta).FirstOrDefault();

                    if (fileLocation != null)
                    {
                        // Example: the folder C:\Data gives C:\Data\Rozvaha.xlsx.
                        fileLocation = Path.Combine(fileLocation, souborname);
                        if (!System.IO.File.Exists(fileLocation))
                        {
                            chyby = $"Na uvedené lokalitě {fileLocation} není soubor: {souborname}";

                        }
                        else
                        {
                            ok = workbook.LoadDocument(fileLocation, DocumentFormat.OpenXml);
                        }
                    }
                    else
                    {
                        ok = false;
                        chyby = $"Nenalezena cesta k souboru s kodem EXCEL";
                    }
                }

            }


            if (ok)
            {
                // Only the first worksheet of each workbook is used.
                wsRozvaha = workbook.Worksheets[0];

                // Načtení výkazu zisku a ztráty
                souborname = "Vykaz zisku a ztraty.xlsx";

                // A fresh workbook, so that loading the second file does not replace the document
                // that wsRozvaha belongs to.
                workbook = new Workbook();
                if (SupervisorKlasikCore.Nastaveni.TypPristupuKDokumentum == TypUlozisteEnum.Office365)
                {
                    var soubor = this.DatovyProstor.Query<Soubor>().FirstOrDefault(x => x.CelyNazev == souborname && x.UrlAktualniVerze != null);
                    if (soubor != null)
                    {
                        if (soubor?.AktualniVerze != null)
                        {
                            var stream = await soubor?.AktualniVerze.Stahnout();
                            stream.Position = 0;
                            // As for the balance sheet, a file that fails to load marks the load
                            // as failed.
                            ok = workbook.LoadDocument(stream, DocumentFormat.OpenXml);
                        }
                        else
                        {
                            ok = false;
                            chyby = $"Nelze stáhnout soubor: {souborname}";
                        }
                    }
                    else
                    {
                        ok = false;
                        chyby = $"Nenalezen soubor soubor: {souborname}";
                    }

                }
                else
                {

                    using (var session = SupervisorCore.GetSession())
                    {
                        var fileLocation = session.Query<CestaKSouboru>().Where(x => x.Kod == "excel").Select(x => x.Cesta).FirstOrDefault();

                        if (fileLocation != null)
                        {
                            fileLocation = Path.Combine(fileLocation, souborname);

                            if (!System.IO.File.Exists(fileLocation))
                            {
                                ok = false;
                                chyby = $"Na uvedené lokalitě {fileLocation} není soubor: {souborname}";

                            }
                            else
                            {
                                ok = workbook.LoadDocument(fileLocation, DocumentFormat.OpenXml);
                            }

                        }
                        else
                        {
                            ok = false;
                            chyby = $"Nenalezena cesta k souboru s kodem EXCEL";
                        }
                    }

                }

                if (ok)
                {
                    wsVysledovka = workbook.Worksheets[0];
                }

            }

            // Protokol holds only the last error message, or an empty string on success.
            return new VykazyResult { Ok = ok, Protokol = chyby };
        }

        /// <summary>
        /// Načtení výkazů z verzí zavedených 13.10.2025
        /// </summary>
        private VykazyResult NactiVykazyNove()
        {
            bool ok = false;
            string chyby = "";

            Workbook workbook = new Workbook();

            // Reads the spin control directly and falls back to 2021 when its value is not an
            // integer.
            int zarok = 2021;
            if (this.SpinZaRok.Data is int rok) zarok = rok;

            // Picks the newest-built full-scope statement in thousands covering months 1 to 12 of
            // the accounting year whose DatumDo falls in zarok. For example, zarok 2024 matches a
            // year ending in 2024.
            var vysledovka = this.DatovyProstor.Query<UcetniVykaz>().Where(x => x.UcetniRok.DatumDo.Year == zarok && x.MesicOd == 1 && x.MesicDo == 12 && x.Definice.Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty && x.Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce && x.Rozsah == RozsahUcetnihoVykazuEnum.V_plném_rozsahu).OrderByDescending(x => x.DatumSestaveni).FirstOrDefault();
            if (vysledovka !=  null)
            {
                // Example text: "v plném rozsahu v tis. Kč OBDOBÍ 2024 1-12", followed by the
                // build date on a new line.
                this.txtVysledovka = $"v plném rozsahu v tis. Kč OBDOBÍ {vysledovka.UcetniRok?.Rok} {vysledovka.MesicOd}-{vysledovka.MesicDo}{Environment.NewLine}sestaven dne {vysledovka.DatumSestaveni}";

                using (var stream = new MemoryStream(vysledovka.Vykaz))
                {
                    stream.Position = 0;
                    ok = workbook.LoadDocument(stream, DocumentFormat.OpenXml);
                }
                // Set even if LoadDocument returned false. In that case ok stops the balance sheet
                // step, and the click handler skips the check.
                wsVysledovka = workbook.Worksheets[0];
            }
            else
            {
                ok = false;
                chyby = $"Nenalezen výkaz zisku a ztáty - v plném rozsahu v tis. Kč - za rok {zarok}";
            }


            if (ok)
            {
                workbook = new Workbook();
                // Same filters as the profit and loss query, except that MesicOd is 0, so the
                // balance sheet record is selected by its starting month.
                var rozvaha = this.DatovyProstor.Query<UcetniVykaz>().Where(x => x.UcetniRok.DatumDo.Year == zarok && x.MesicOd == 0 && x.MesicDo == 12 && x.Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha && x.Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce && x.Rozsah == RozsahUcetnihoVykazuEnum.V_plném_rozsahu).OrderByDescending(x => x.DatumSestaveni).FirstOrDefault();
                if (rozvaha != null)
                {
                    this.txtRozvaha = $"v plném rozsahu v tis. Kč OBDOBÍ {rozvaha.UcetniRok?.Rok} {rozvaha.MesicOd}-{rozvaha.MesicDo}{Environment.NewLine}sestaven dne {rozvaha.DatumSestaveni}";

                    using (var stream = new MemoryStream(rozvaha.Vykaz))
                    {
                        stream.Position = 0;
                        ok = workbook.LoadDocument(stream, DocumentFormat.OpenXml);
                    }

                }
                else
                {
                    ok = false;
                    chyby = $"Nenalezena Rozvaha - v plném rozsahu v tis. Kč - za rok {zarok}";
                }
                // Assigned even when no balance sheet record was found. ok is false then, so
                // export stays disabled.
                wsRozvaha = workbook.Worksheets[0];

            }

            return new VykazyResult { Ok = ok, Protokol = chyby };
        }

        /// <summary>
        /// Kontrola proti sobě, aktiva vs. pasiva
        /// Pro výkazy načtené v původní verzi ještě kontrola oblasti Obdobi v Rozvaze - shoduje se s rokem přiznání?
        /// </summary>
        private VykazyResult ZkontrolujVykazy()
        {
            bool ok = false;
            string chyby = "";

            // Both sheets are needed; a missing one gives a fixed error and ok stays false.
            if (wsRozvaha == null || wsVysledovka == null)
            {
                chyby = $"CHYBA{Environment.NewLine}{Environment.NewLine}Neočekávaná chyba, nenačteny definice výkazů{Environment.NewLine}";
            }
            else
            {
                // Kontrola, jsou výkazy ve správném formátu
                string s = "";
                // Reads asset row 1, liability row 1 and profit and loss rows 49 and 53, and
                // concatenates the four error texts. Any text that is not blank marks the
                // statement definitions as wrong; the out values feed the checks below.
                ok = string.IsNullOrWhiteSpace(s
                    + BLUcetniVykazy.DejHodnotuAktivaDPPO(wsRozvaha, 1, out decimal dataASled, out decimal dataAMin, out decimal dataASledMin, out decimal dataAMax)
                    + BLUcetniVykazy.DejHodnotuPasivaDPPO(wsRozvaha, 1, out decimal dataPSled, out decimal dataPMin)
                    + BLUcetniVykazy.DejHodnotuVysledovky(wsVysledovka, 49, out decimal data2SledMin, out decimal data2MinMin)
                    + BLUcetniVykazy.DejHodnotuVysledovky(wsVysledovka, 53, out decimal data3SledMin, out decimal data3MinMin)
                );
                if (!ok)
                {
                    chyby = $"CHYBA{Environment.NewLine}{Environment.NewLine}Neočekávaná chyba, chybné definice výkazů{Environment.NewLine}";
                }
                else
                {
                    // Kontrola, zda jsou aktiva == pasiva - dle načtení v minimální verzi
                    dataASledMin = AXMath.Round(dataASledMin, 0);
                    dataPSled = AXMath.Round(dataPSled, 0);
                    dataAMax = AXMath.Round(dataAMax, 0);
                    dataPMin = AXMath.Round(dataPMin, 0);
                    // Totals are compared after rounding to zero decimals. For this year, the
                    // third asset output (written as kc_netto on export) must equal the first
                    // liability output; for last year, the fourth asset output must equal the
                    // second liability output.
                    if (dataASledMin != dataPSled)
                    {
                        chyby = $"CHYBA{Environment.NewLine}Nesouhlasí aktiva na pasiva letos{Environment.NewLine}Aktiva {dataASledMin} Pasiva {dataPSled}";
                    }
                    else if (dataAMax != dataPMin)
                    {
                        chyby = $"CHYBA{Environment.NewLine}{Environment.NewLine}Nesouhlasí aktiva na pasiva loni{Environment.NewLine}Aktiva {dataAMax} Pasiva {dataPMin}";
                    }
                    else
                    {
                        // Kontrola data v rozvaze zda je roven aktuálnímu roku
                        if (!variant2025)
                        {
                            // Original spreadsheets only: the named range Obdobi holds two-digit
                            // years and a month.
                            var cells = "Obdobi";
                            try
                            {
                                var range = wsRozvaha[cells];
                                // A null range adds no message, so the year check passes.
                                if (range != null)
                                {
                                    // The indexes are range[row, column]: the first row holds this
                                    // year and last year, and the third row, second column holds
                                    // the month.
                                    double year1 = BLImporty.dejHodnotuDoubleZBunky((range[0, 0]).Value);
                                    double year2 = BLImporty.dejHodnotuDoubleZBunky((range[0, 1]).Value);
                                    double month = BLImporty.dejHodnotuDoubleZBunky((range[2, 1]).Value);
                                    // Example: zaRok 2024 needs 24 in the first cell and 23 in the
                                    // second, and the month must be 12.
                                    if (zaRok % 100 != year1)
                                    {
                                        chyby = $"Chybný rok letos v rozvaze - {year1}";
                                    }
                                    else if ((zaRok - 1) % 100 != year2)
                                    {
                                        chyby = $"Chybný rok loni v rozvaze - {year2}";
                                    }
                                    else if (month != 12)
                                    {
                                        chyby = $"Chybný měsíc v rozvaze - {month}";
                                    }
                                }
                                ok = string.IsNullOrWhiteSpace(chyby);
                            }
                            catch
                            {
                                // Any exception while reading the range, such as a missing name,
                                // is reported as the range not being found.
                                ok = false;
                                chyby = $"Nenalezena oblast Obdobi v Rozvaze";
                            }
                        }
                        else
                        {
                            ok = true;
                        }

                        // From here on the protocol text becomes the success summary. It is
                        // returned in Protokol, and the click handler shows it in the memo.
                        if (ok)
                        {
                            ok = true;
                            chyby = $"OK{Environment.NewLine}{Environment.NewLine}ROZVAHA: {txtRozvaha}{Environment.NewLine}LETOS Aktiva {dataASledMin} Pasiva {dataPSled}{Environment.NewLine}" +
                                $"{Environment.NewLine}VÝKAZ ZISKU A ZTRÁTY: {txtVysledovka}{Environment.NewLine}LETOS Zisk před zdaněním {data2SledMin} po zdaněním {data3SledMin}";
                            // A zero first asset value or a zero profit before tax (row 49) adds a
                            // warning but leaves ok true.
                            if (dataASled == 0 || data2SledMin == 0)
                            {
                                chyby += $"{Environment.NewLine}{Environment.NewLine}POZOR - nulové hodnoty výkazů";
                            }

                        }

                    }
                }

            }
            return new VykazyResult { Ok = ok, Protokol = chyby };
        }

        /// <summary>
        /// Result of a load or a check. Protokol carries the error text or, after a passing check,
        /// the summary that the memo shows.
        /// </summary>
        public class VykazyResult
        {
            public bool Ok { get; set; }
            public string Protokol { get; set; }
        }

    }

}
