/*
 * Card form for a UcetniVykaz record that adds five action buttons to the base menu and links each
 * one to a click handler. GenerujMenu creates the buttons and stores them in fields.
 * PriAktualizaciMenu later enables or disables them from the focused record's DatumSestaveni and
 * the form's StavEditace. The build handler checks the record's Definice and then calls
 * PrepoctiVykaz on the record. The PDF and print handlers both load the stored Vykaz bytes into a
 * DevExpress workbook. They add page breaks from the "Odstrankovat" range, set "Tisknout" as the
 * print range of the first sheet, and then export or print that sheet.
 */
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit.Model;
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    public class FormKartaUcetniVykaz : Alvilia.Aplikace.Forms.FormKarta<UcetniVykaz>
    {
        /// <summary>
        /// The buttons are kept in fields so PriAktualizaciMenu can switch them on and off; each
        /// field stays null until GenerujMenu has run, which is why the refresh checks each one for
        /// null.
        /// </summary>
        AXMenuButton zmenitZadaniButton;
        AXMenuButton vytisknoutButton;
        AXMenuButton sestavitButton;
        AXMenuButton exportovatXMLButton;
        AXMenuButton exportovatPDFButton;

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// The base menu is built first, then the five buttons are appended in this order. Each
        /// starts enabled, but PriAktualizaciMenu sets Enabled again whenever a record is focused.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            this.zmenitZadaniButton = this.PridejTlacitkoAkce("zmenitZadaniButton", zmenitZadaniButton_Clicked);
            (this.zmenitZadaniButton as AXMenuItem).Enabled = true;
            (this.zmenitZadaniButton as AXMenuItem).Caption = "Upravit zadání";
            (this.zmenitZadaniButton as AXMenuItem).ImageName = "Pen";

            this.sestavitButton = this.PridejTlacitkoAkce("sestavitButton", sestavitButton_Clicked);
            (this.sestavitButton as AXMenuItem).Enabled = true;
            (this.sestavitButton as AXMenuItem).Caption = "Sestavit výkaz";
            (this.sestavitButton as AXMenuItem).ImageName = "Summary";

            this.exportovatPDFButton = this.PridejTlacitkoAkce("exportovatPDFButton", exportovatPDFButton_Clicked);
            (this.exportovatPDFButton as AXMenuItem).Enabled = true;
            (this.exportovatPDFButton as AXMenuItem).Caption = "Exportovat do PDF";
            (this.exportovatPDFButton as AXMenuItem).ImageName = "SendPDF";

            this.exportovatXMLButton = this.PridejTlacitkoAkce("exportovatXMLButton", exportovatXMLButton_Clicked);
            (this.exportovatXMLButton as AXMenuItem).Enabled = true;
            (this.exportovatXMLButton as AXMenuItem).Caption = "Exportovat do XML";
            (this.exportovatXMLButton as AXMenuItem).ImageName = "ExportToXML";

            this.vytisknoutButton = this.PridejTlacitkoAkce("vytisknoutButton", vytisknoutButton_Clicked);
            (this.vytisknoutButton as AXMenuItem).Enabled = true;
            (this.vytisknoutButton as AXMenuItem).Caption = "Vytisknout formulář";
            (this.vytisknoutButton as AXMenuItem).ImageName = "Print";

        }

        /// <summary>
        /// Exports the first worksheet of the stored report to a PDF file the user picks. Nothing
        /// happens when no record is focused or when "Tisknout" cannot be read from the first
        /// sheet.
        /// </summary>
        private void exportovatPDFButton_Clicked(object sender, EventArgs e)
        {
            var vykaz = this.FocusedDataObject;
            if (vykaz != null)
            {
                RequestValidation();

                // The report lives on the record as a byte array; the stream only wraps it for
                // LoadDocument and is disposed with the using block.
                using (var stream = new MemoryStream(vykaz.Vykaz))
                {
                    DevExpress.Spreadsheet.Workbook wb = new DevExpress.Spreadsheet.Workbook();
                    wb.LoadDocument(stream);

                    var printRangeName = "Tisknout";
                    if (vykaz.Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                    {
                        printRangeName = "Tisknout";
                    }

                    DevExpress.Spreadsheet.CellRange printRange = null;
                    // A failed range lookup is logged and leaves printRange null, so the block
                    // below is skipped instead of the exception escaping the click handler.
                    try
                    {
                        printRange = wb.Worksheets[0][printRangeName];
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }

                    if (printRange != null)
                    {
                        var wsh = wb.Worksheets[0];
                        // Nastavení předělů stránky
                        wsh.HorizontalPageBreaks.Clear();
                        wsh.VerticalPageBreaks.Clear();

                        try
                        {
                            // Page breaks come from the "Odstrankovat" range: every row whose cell
                            // in the chosen column trims to "A" gets a horizontal break. Column 0
                            // of the range is read for the full report and column 1 for
                            // Ve_zkráceném_rozsahu.
                            var registr = wsh["Odstrankovat"];
                            var registrColumn = 0;
                            if (vykaz.Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                            {
                                registrColumn = 1;
                            }
                            // Breaks are added at TopRowIndex + 1 + r, one row below the marked
                            // row. For example, a range starting at row index 10 with "A" at r = 3
                            // adds a break at index 14.
                            var registrTopRow = registr.TopRowIndex + 1;

                            for (int r = 0; r < registr.RowCount; r++)
                            {
                                if (registr[r, registrColumn].Value.ToString().Trim() == "A")
                                {
                                    wsh.HorizontalPageBreaks.Add(registrTopRow + r);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading the range is logged, and the export goes
                            // on with the breaks added before the failure.
                            SupervisorCore.LogException(ex);
                        }


                        // Limits the exported area to the "Tisknout" range found above.
                        wsh.SetPrintRange(printRange);

                        var nazevVykazu = "VÝKAZ";
                        // Report kinds other than the two handled below keep the heading "VÝKAZ"
                        // and the UcetniRok.ThisString text.
                        string datumy = vykaz.UcetniRok.ThisString;
                        string doplnek = "";
                        if (vykaz.Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                        {
                            doplnek = " ve zkráceném rozsahu";
                        }
                        if (vykaz.Definice.Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
                        {
                            nazevVykazu = "VÝKAZ ZISKU A ZTRÁTY";
                            // MesicOd and MesicDo count months from UcetniRok.DatumOd. The period
                            // starts MesicOd - 1 months after it and ends the day before MesicDo
                            // months after it, so MesicOd = 1 and MesicDo = 3 cover the first
                            // three months of the year.
                            datumy = vykaz.UcetniRok.DatumOd.AddMonths(vykaz.MesicOd - 1).ToShortDateString() + "-" + vykaz.UcetniRok.DatumOd.AddMonths(vykaz.MesicDo).AddDays(-1).ToShortDateString();
                        }
                        else if (vykaz.Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                        {
                            nazevVykazu = "ROZVAHA";
                            // A balance sheet gets a single end date, the day before MesicDo
                            // months after DatumOd; MesicOd is not used here.
                            datumy = vykaz.UcetniRok.DatumOd.AddMonths(vykaz.MesicDo).AddDays(-1).ToShortDateString();
                        }
                        // The suggested file name joins the heading, the period, the
                        // shortened-range suffix and Zaokrouhleni in parentheses.
                        var nazevVystupu2 = $"{nazevVykazu} {datumy}{doplnek} ({vykaz.Zaokrouhleni}).PDF";

                        using (SaveFileDialog dlg = new SaveFileDialog())
                        {
                            dlg.FileName = nazevVystupu2;
                            dlg.AddExtension = true;
                            dlg.DefaultExt = "PDF";

                            var pdfOptions = new DevExpress.XtraPrinting.PdfExportOptions();

                            // Cancelling the dialog ends the handler without writing anything;
                            // only the first worksheet, by name, goes into the PDF.
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                wb.ExportToPdf(dlg.FileName, pdfOptions, new[] { wb.Worksheets[0].Name });
                                if (SupervisorCore.ShowDialogMessage($"Vyexportováno do souboru {dlg.FileName}{Environment.NewLine}Otevřít?", "", AXDialogButtons.YesNo, AXDialogIcons.Information) == AXDialogResultEnum.Yes)
                                {
                                    // UseShellExecute opens the file with the application
                                    // registered for its type instead of trying to run it as a
                                    // program.
                                    Process.Start(new ProcessStartInfo(dlg.FileName) { UseShellExecute = true });
                                }
                            }
                        }

                    }
                }
            }

        }

        private void exportovatXMLButton_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravuje se. Použijte export pro DPPO");
        }

        /// <summary>
        /// Clearing DatumSestaveni disables this button and the three output buttons on the next
        /// PriAktualizaciMenu, until DatumSestaveni is set again.
        /// </summary>
        private void zmenitZadaniButton_Clicked(object sender, EventArgs e)
        {
            var vykaz = this.FocusedDataObject;
            if (vykaz != null)
            {
                vykaz.DatumSestaveni = null;
            }
        }
        /// <summary>
        /// Prepares the first worksheet the same way as the PDF export, with the "Tisknout" print
        /// range and breaks from "Odstrankovat", then prints it directly instead of saving a file.
        /// </summary>
        private void vytisknoutButton_Clicked(object sender, EventArgs e)
        {
            var vykaz = this.FocusedDataObject;
            if (vykaz != null)
            {
                RequestValidation();

                using (var stream = new MemoryStream(vykaz.Vykaz))
                {
                    DevExpress.Spreadsheet.Workbook wb = new DevExpress.Spreadsheet.Workbook();
                    wb.LoadDocument(stream);

                    var printRangeName = "Tisknout";
                    if (vykaz.Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                    {
                        printRangeName = "Tisknout";
                    }

                    DevExpress.Spreadsheet.CellRange printRange = null;
                    try
                    {
                        printRange = wb.Worksheets[0][printRangeName];
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }

                    if (printRange != null)
                    {
                        // Nastavení předělů stránky
                        wb.Worksheets[0].HorizontalPageBreaks.Clear();
                        wb.Worksheets[0].VerticalPageBreaks.Clear();

                        try
                        {
                            var registr = wb.Worksheets[0]["Odstrankovat"];
                            var registrColumn = 0;
                            if (vykaz.Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                            {
                                registrColumn = 1;
                            }
                            // Same offset as in the PDF export: each break lands one row below the
                            // row marked "A".
                            var registrTopRow = registr.TopRowIndex + 1;

                            for (int r = 0; r < registr.RowCount; r++)
                            {
                                if (registr[r, registrColumn].Value.ToString().Trim() == "A")
                                {
                                    wb.Worksheets[0].HorizontalPageBreaks.Add(registrTopRow + r);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                        }


                        wb.Worksheets[0].SetPrintRange(printRange);

                        wb.Worksheets[0].Print();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the report. A missing definition stops the build, and a definition that fails
        /// KontrolaDefinice lets the user decide whether to go on. Otherwise PrepoctiVykaz runs,
        /// and a message appears only when the build ends as not OK.
        /// </summary>
        private void sestavitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The wait window is shown before any check so the finally block hides it on every
                // path, including early exits and exceptions.
                SupervisorCore.ShowWaitWindow("Sestavuje se výkaz");
                var vykaz = this.FocusedDataObject;
                if (vykaz != null)
                {
                    bool ok = true;
                    string zprava = "";

                    if (vykaz.Definice == null)
                    {
                        zprava = "Chybí definice výkazu";
                        ok = false;
                    }
                    else
                    {
                        var protokolDefinice = "";
                        var definiceOk = vykaz.Definice.KontrolaDefinice(ref protokolDefinice);
                        if (!definiceOk)
                        {
                            // The question includes the protocol filled in by KontrolaDefinice;
                            // answering Yes treats the definition as acceptable and the build goes
                            // on.
                            var zvolena = SupervisorCore.ShowDialogMessage($"Chybná definice výkazu{Environment.NewLine}{protokolDefinice}{Environment.NewLine}Pokračovat v sestavení výkazu?", "",
                                AXDialogButtons.YesNo) == AXDialogResultEnum.Yes;

                            definiceOk = zvolena;
                        }
                        if (!definiceOk)
                        {
                            zprava = "Chybná definice výkazu";
                            ok = false;
                        }
                        else
                        {
                            // zprava is passed by ref so PrepoctiVykaz can supply the text shown
                            // below when it returns false.
                            ok = vykaz.PrepoctiVykaz(ref zprava);
                        }
                    }

                    if (!ok)
                    {
                        SupervisorCore.ShowDialogMessage(zprava);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the checks or the recalculation are shown to the user instead of
                // leaving the click handler.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Sets Enabled for each button from the focused record; with no focused record the buttons
        /// keep their previous state. Build needs StavEditace other than Zobrazeni, the outputs
        /// need DatumSestaveni, and zmenitZadani needs both.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            var vykaz = this.FocusedDataObject;
            if (vykaz != null)
            {
                if (this.zmenitZadaniButton != null)
                {
                    (this.zmenitZadaniButton as AXLink).Enabled = !(this.StavEditace == TypPraceSDatyEnum.Zobrazeni) && vykaz.DatumSestaveni != null;
                }
                if (this.sestavitButton != null)
                {
                    (this.sestavitButton as AXLink).Enabled = !(this.StavEditace == TypPraceSDatyEnum.Zobrazeni);
                }
                if (this.exportovatPDFButton != null)
                {
                    (this.exportovatPDFButton as AXLink).Enabled = vykaz.DatumSestaveni != null;
                }
                if (this.exportovatXMLButton != null)
                {
                    (this.exportovatXMLButton as AXLink).Enabled = vykaz.DatumSestaveni != null;
                }
                if (this.vytisknoutButton != null)
                {
                    (this.vytisknoutButton as AXLink).Enabled = vykaz.DatumSestaveni != null;
                }
            }
        }
    }
}
