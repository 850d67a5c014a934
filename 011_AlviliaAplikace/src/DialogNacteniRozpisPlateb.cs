/*
 * Lets the user pick a payment-breakdown type and a source file, then imports that file as child
 * lines under the bank-statement line held in radekBV. Init builds the type combo, the file-name
 * hyperlink field and the import button. Clicking the link opens a file picker. Clicking the
 * button routes to one reader per breakdown type; all but one are static BLBanka methods, and the
 * Building manager types use the local CSV reader NactiRozpisAses. Each reader adds its messages
 * to a shared protocol string, which is shown in an error dialog when the import does not report
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

public class DialogNacteniRozpisPlateb : Forms.FormKlasik
{
    private AXButtonDataField ButtonImport;
    private AXTextDataField TxtBoxJmenoSouboru;
    /// <summary>
    /// Preset to the Schenker cash-on-delivery type, so the button works even if the user never
    /// opens the combo.
    /// </summary>
    private AXComboEdit ComboTypRozpisu;
    /// <summary>
    /// Must be set by the caller before the user clicks the button; while it is null the click
    /// returns without importing or showing anything.
    /// </summary>
    public RadekBankovnihoDokladu radekBV;

    public DialogNacteniRozpisPlateb(Torravio.Framework.AXFormTask task = null)
        : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();

        ComboTypRozpisu = new AXComboEdit(this, null)
        {
            Name = "ComboTypRozpisu",
            Caption = "Typ rozpisu platby",
        };
        ComboTypRozpisu.SetDataType(typeof(TypRozpisPlatebEnum));
        ComboTypRozpisu.Data = TypRozpisPlatebEnum.Dobírka_Schenker;
        ComboTypRozpisu.AlwaysEditable = true;
        Add(ComboTypRozpisu);


        TxtBoxJmenoSouboru = new AXTextDataField(this, null)
        {
            Name = "TxtBoxJmenoSouboru",
            Caption = "Soubor s rozpisem"
        };
        TxtBoxJmenoSouboru.IsHyperlink = true;
        TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
        Add(TxtBoxJmenoSouboru);

        ButtonImport = new AXButtonDataField(this, null) { Name = "ButtonImport" };
        ButtonImport.Caption = "Načti";
        Add(ButtonImport);
        ButtonImport.Clicked += ButtonImport_Clicked;

       

    }

    /// <summary>
    /// Opens a file picker that starts in the import folder from the application settings. Only a
    /// confirmed choice replaces the stored path, so cancelling keeps the previous file.
    /// </summary>
    private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
    {
        using OpenFileDialog fileDialog = new OpenFileDialog();

        fileDialog.InitialDirectory = string.Format("{0}", SupervisorKlasikCore.Nastaveni.Importy);

        if (fileDialog.ShowDialog() == DialogResult.OK)
        {
            TxtBoxJmenoSouboru.Data = fileDialog.FileName;
        }
    }

    public override string GetCaption()
    {
        return "Import rozpisu plateb";
    }

    public override string SerializationType
    {
        get => base.SerializationType;
    }
    /// <summary>
    /// Checks the inputs, calls the reader chosen in the combo, and then reports the result. The
    /// dialog closes only when the reader returns without throwing; an exception keeps it open so
    /// the user can retry. A non-empty protocol is shown whenever importOk is false, including
    /// after an exception.
    /// </summary>
    private void ButtonImport_Clicked(object sender, EventArgs e)
    {
        string protokol = "";
        bool importOk = false;
        bool zavri = false;
        try
        {
            // A missing or blank path, or a null target line, ends the handler here. The finally
            // block still hides the wait form, and the empty protocol means no dialog is shown.
            if (!(TxtBoxJmenoSouboru.Data is string vstupniSoubor)
                || string.IsNullOrWhiteSpace(vstupniSoubor)
                || radekBV is null
                || ComboTypRozpisu is null)
                return;

            TypRozpisPlatebEnum typRozpisu;
            object? vybranyTypRozpisu = ComboTypRozpisu.Data;

            if (vybranyTypRozpisu is TypRozpisPlatebEnum vybranyTypRozpisuEnum)
            {
                typRozpisu = vybranyTypRozpisuEnum;
            }
            else
            {
                return;
            }

            // Each branch passes the same target line, path and protocol by reference. The two
            // Building manager types share one reader and differ only in its jsouSluzby flag,
            // which moves the month part of the variable symbol.
            if (typRozpisu == TypRozpisPlatebEnum.Dobírka_Schenker)
            {
                importOk = BLBanka.NactiRozpisShenker(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Building_manager
                || typRozpisu == TypRozpisPlatebEnum.Building_manager_zalohy)
            {
                if (typRozpisu == TypRozpisPlatebEnum.Building_manager)
                {
                    importOk = NactiRozpisAses(radekBV, vstupniSoubor, false, ref protokol);
                }
                else
                {
                    importOk = NactiRozpisAses(radekBV, vstupniSoubor, true, ref protokol);
                }
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_GOPAY)
            {
                importOk = BLBanka.NactiRozpisGOPAY(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_PayU_PayPro)
            {
                importOk = BLBanka.NactiRozpisPAYU_PAYPRO(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_PayPal)
            {
                importOk = BLBanka.NactiRozpisPayPal(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_ComGate)
            {
                importOk = BLBanka.NactiRozpisComGate(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_GlobalPayment)
            {
                importOk = BLBanka.NactiRozpisGlobalPayment(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_brána_KBSmartPay)
            {
                importOk = BLBanka.NactiRozpisKBSmartPay(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Platební_karty_CSOB)
            {
                importOk = BLBanka.NactiRozpisCSOBCards(radekBV, vstupniSoubor, ref protokol);
            }

            else if (typRozpisu == TypRozpisPlatebEnum.Dobírka_GLS_PL)
            {
                importOk = BLBanka.NactiRozpisGLS(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Dobírka_InPost)
            {
                importOk = BLBanka.NactiRozpisInPost(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Zápoč_pokladna_CSV)
            {
                importOk = BLBanka.NactiRozpis_CSV(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Dobírka_DPD_PL)
            {
                importOk = BLBanka.NactiRozpisDPD(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.EMAG_statement)
            {
                importOk = BLBanka.NactiRozpis_EMAG(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.Kaufland_statement)
            {
                importOk = BLBanka.NactiRozpis_Kaufland(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.EMAG_HU_statement_part1)
            {
                importOk = BLBanka.NactiRozpis_EMAG_HU_part1(radekBV, vstupniSoubor, ref protokol);
            }
            else if (typRozpisu == TypRozpisPlatebEnum.EMAG_HU_statement_part2)
            {
                importOk = BLBanka.NactiRozpis_EMAG_HU_part2(radekBV, vstupniSoubor, ref protokol);
            }

            // Reached only if the chosen reader returned normally, so a reader that reports
            // failure without throwing still lets the dialog close, after its protocol has been
            // shown.
            zavri = true;
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex);
            // The exception text is added to whatever the reader had already written, so earlier
            // messages are kept in the dialog.
            protokol = PridejVyjimkuDoProtokolu(protokol, ex);
        }
        finally
        {
            // Runs on every path, including the early returns, so a wait window opened by a reader
            // is always dismissed.
            SupervisorCore.HideWaitForm();

            if (!importOk)
            {
                ZobrazChybovyProtokolImportu(protokol);
            }
        }

        if (zavri)
            Close(true);
    }

    /// <summary>
    /// Returns only the error line when the protocol is blank; otherwise it appends the line after
    /// a newline. Example: protocol "A" and message "B" give "A", a newline, then "Neočekávaná
    /// chyba importu: B".
    /// </summary>
    private static string PridejVyjimkuDoProtokolu(string protokol, Exception ex)
    {
        string chyba = "Neočekávaná chyba importu: " + ex.Message;
        return string.IsNullOrWhiteSpace(protokol)
            ? chyba
            : protokol + Environment.NewLine + chyba;
    }

    /// <summary>
    /// A blank protocol shows nothing, so a failed import that wrote no messages gives the user no
    /// feedback.
    /// </summary>
    private static void ZobrazChybovyProtokolImportu(string protokol)
    {
        if (string.IsNullOrWhiteSpace(protokol))
            return;

        SupervisorCore.ShowDialogMessage(
            protokol,
            "Protokol importu",
            SupervisorCore.AXDialogButtons.Ok,
            SupervisorCore.AXDialogIcons.Error);
    }

    /// <summary>
    /// The string interpolation turns a null field value into an empty string rather than null.
    /// </summary>
    public string JmenoSouboru
    {
        get
        {
            return $"{TxtBoxJmenoSouboru.Data}";
        }
    }

    /// <summary>
    /// Reads the CSV into the first worksheet and adds one child line under radekBV for each
    /// qualifying row. The statement date is taken from one header cell. Returns true unless an
    /// exception occurs while reading rows; the protocol always receives a header naming the source
    /// file. jsouSluzby adds 50 to the month used in the variable symbol.
    /// </summary>
    public static bool NactiRozpisAses(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV,
    bool jsouSluzby, ref string Protokol)
    {
        bool ok = true;
        var Session = radekBV.DatovyProstor;

        if (Protokol == null)
            Protokol = "";

        Protokol = Protokol + string.Format("Načtení rozpisu ASES{0}Zdrojový soubor: {1}{0}{0}", Environment.NewLine,
            jmenoSouborCSV);


        var druhPohybuNajemne = Session.Query<Alvilia.Aplikace.DruhPohybuBanky>()
                                            .Where(x => x.Strana == StranaBankovniTransakceEnum.Příjem && x.JeUhradaSalda == true)
                                            .FirstOrDefault();

        var druhPohybuDotace = Session.Query<Alvilia.Aplikace.DruhPohybuBanky>()
                                            .Where(x => x.Strana == StranaBankovniTransakceEnum.Výdej && x.JeUhradaSalda == true)
                                            .FirstOrDefault();


        Workbook workbook = new Workbook();
        // Encoding autodetection is turned off and code page 1250 is forced, so the file's
        // accented text is decoded the same way every time.
        workbook.Options.Import.Csv.AutoDetectEncoding = false;
        workbook.Options.Import.Csv.Encoding = Encoding.GetEncoding(1250);
        workbook.LoadDocument(jmenoSouborCSV, DevExpress.Spreadsheet.DocumentFormat.Csv);

        var worksheet = workbook.Worksheets[0];
        if (worksheet is not null)
        {
            // The statement date is read from zero-based row 1, column 5. It is parsed only when
            // it is text with a dot at index 2, such as "15.03.2024". Otherwise den stays null and
            // the method returns true with no lines added.
            var value = worksheet.Cells[1, 5].Value;
            DateTime? den = null;

            if (value.IsText)
            {
                if (value.TextValue is not null)
                {
                    string xx = value.TextValue;
                    string s = "";
                    if (xx.IndexOf(".") == 2)
                    {
                        s = xx;
                        // DateTime.Parse uses the current culture, so the day/month order depends
                        // on the machine's regional settings.
                        den = DateTime.Parse(s);

                    }
                }
            }

            if (den is not null)
            {
                DateTime _den = den.GetValueOrDefault();

                try
                {
                    int cisloProjektu = 0;
                    int cisloBytu = 0;
                    string nazevProjektu;

                    // Starts at row 1, skipping the header row, and scans a fixed 9,999 rows.
                    // Empty cells read as 0 and fail the filter below, so trailing blank rows add
                    // nothing.
                    for (int i = 1; i < 10000; i++)
                    {
                        // Column 0 holds the project name, used in the wait window and the note.
                        // Columns 8, 9, 2 and 1 supply the project number, flat number, amount and
                        // subsidy.
                        nazevProjektu = BLSpolecne.GetCellValue<string>(worksheet.Cells[i, 0].Value) ?? "";

                        cisloProjektu = 0;
                        value = worksheet.Cells[i, 8].Value;
                        if (value.IsText)
                        {
                            // A text cell that is not a valid integer throws here. The catch below
                            // then stops the whole loop, but lines already added stay in the
                            // document.
                            cisloProjektu = Convert.ToInt32(value.TextValue);
                        }
                        else if (value.IsNumeric)
                        {
                            cisloProjektu = Convert.ToInt32(value.NumericValue);
                        }

                        cisloBytu = 0;
                        value = worksheet.Cells[i, 9].Value;
                        if (value.IsText)
                        {
                            cisloBytu = Convert.ToInt32(value.TextValue);
                        }
                        else if (value.IsNumeric)
                        {
                            cisloBytu = Convert.ToInt32(value.NumericValue);
                        }

                        decimal castka = 0;
                        value = worksheet.Cells[i, 2].Value;
                        if (value.IsText)
                        {
                            castka = Convert.ToDecimal(value.TextValue);
                        }
                        else if (value.IsNumeric)
                        {
                            castka = Convert.ToDecimal(value.NumericValue);
                        }

                        decimal dotace = 0;
                        value = worksheet.Cells[i, 1].Value;
                        if (value.IsText)
                        {
                            dotace = Convert.ToDecimal(value.TextValue);
                        }
                        else if (value.IsNumeric)
                        {
                            dotace = Convert.ToDecimal(value.NumericValue);
                        }

                        // A row becomes a line only if it has a positive project number, a
                        // positive flat number and a non-zero amount, so negative amounts pass but
                        // zero amounts are skipped.
                        if (cisloProjektu > 0 && cisloBytu > 0 && castka != decimal.Zero)
                        {
                            int rok = _den.Year;
                            int mesic = _den.Month;
                            if (jsouSluzby == true)
                            {
                                mesic = mesic + 50;
                            }
                            // The variable symbol is the project number padded to 4 digits, the
                            // flat padded to 2, the last two digits of the year and the month
                            // padded to 2. Example: project 12, flat 3 and March 2024 give
                            // "0012032403", or "0012032453" when jsouSluzby is set.
                            string vs = cisloProjektu.ToString().PadLeft(4, '0') + cisloBytu.ToString().PadLeft(2, '0') + rok.ToString().Substring(2, 2) + mesic.ToString().PadLeft(2, '0');
                            string period = BLSpolecne.GetCellValue<string>(worksheet.Cells[i, 9].Value) ?? "";

                            string text = String.Format("Nájemné byt {0}/{1} za {2}", cisloProjektu, cisloBytu, period);

                            SupervisorCore.ShowWaitWindow(String.Format("Načtení {0}", nazevProjektu));

                            DatovyProstor dbSession = radekBV.DatovyProstor;

                            RadekBankovnihoDokladu radekNajemne = new RadekBankovnihoDokladu(dbSession);
                            
                            radekNajemne.RozpisParent = radekBV;
                            // The parent is marked as having a breakdown only once a row actually
                            // produces a child line.
                            radekBV.MaRozpis = true;
                            radekNajemne.RadekVypisu = radekBV.RadekVypisu;

                            
                            // Takes the highest order among the existing children of radekBV
                            // before the new line is added. With no children the result is null,
                            // so the first child gets order 1 and each later one the next number.
                            var maxporadi = radekBV.Doklad.Radky.Where(x => x.RozpisParent is not null && x.RozpisParent == radekBV).Max(x => (int?)x.PoradiVRozpisu);
                            radekNajemne.PoradiVRozpisu = maxporadi.GetValueOrDefault() + 1;
                            radekNajemne.Datum = radekBV.Datum;
                            radekNajemne.Strana = radekBV.Strana;
                            radekBV.Doklad.Radky.Add(radekNajemne);
                            // The subsidy is formatted as currency in the current culture and
                            // stored in the note next to the project name.
                            radekNajemne.Poznamka = string.Format("{0} {1:C}", nazevProjektu, dotace);
                            radekNajemne.Castka = castka;

                            if (vs.Length > 0)
                            {
                                radekNajemne.JeUhradaSalda = true;
                                radekNajemne.VariabilniSymbol = vs;
                            }
                            radekNajemne.Text = text;                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message is appended to the protocol, and the false result makes the
                    // caller show it.
                    Protokol = Protokol + string.Format("Neočekávaná chyba : {0}{1}", ex.Message, Environment.NewLine);
                    ok = false;
                }
            }
        }

        return ok;
    }
}
