/*
 * Builds a nested dialog that imports item codes and prices from an Excel file into a DataTable.
 * Init adds a file-name field whose link opens a file picker, a Načti button, 1-based fields for
 * the first data row (default 4), the item-code column (default 1) and the price column (default
 * 5), and a combo for the item type. On Načti, the first worksheet is loaded with DevExpress
 * Spreadsheet and its rows are scanned into Tabulka with columns Polozka and Cena. DruhPolozky is
 * set from the combo, and the dialog closes with true. A caller then reads Tabulka, DruhPolozky
 * and JmenoSouboru.
 */
using System;
using System.Data;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;
public class DialogNacteniCenikuZXLS : FormKlasik
{
    private DataTable _Tabulka;
    private AXButtonDataField ButtonImport;
    private AXButtonDataField ButtonVyberSoubor;
    private AXTextDataField TxtBoxJmenoSouboru;
    private AXTextDataField TxtBoxRadekData;
    private AXTextDataField TxtBoxSloupecPolozka;
    private AXTextDataField TxtBoxSloupecCena;
    private AXComboBase ComboTypPolozky;
    /// <summary>
    /// Holds the enum's default value until an import with a file name assigns it.
    /// </summary>
    private DruhIdentifikaceProduktuEnum _druhPolozky;

    public DialogNacteniCenikuZXLS(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();
        TxtBoxJmenoSouboru = new AXTextDataField(this);
        TxtBoxJmenoSouboru.Name = nameof(TxtBoxJmenoSouboru);
        TxtBoxJmenoSouboru.Caption = "Soubor s ceníkem";
        TxtBoxJmenoSouboru.IsHypertext = true;
        TxtBoxJmenoSouboru.LinkOpened += this.TxtBoxJmenoSouboru_LinkOpened;
        Add(TxtBoxJmenoSouboru);

        ButtonImport = new AXButtonDataField(this);
        ButtonImport.Name = nameof(ButtonImport);
        ButtonImport.Caption = "Načti";
        Add(ButtonImport);
        ButtonImport.Clicked += this.ButtonImport_Clicked;

        ButtonVyberSoubor = new AXButtonDataField(this);
        ButtonVyberSoubor.Name = nameof(ButtonVyberSoubor);
        ButtonVyberSoubor.Caption = "...";
        Add(ButtonVyberSoubor);
        ButtonVyberSoubor.Clicked += this.ButtonVyberSoubor_Clicked;


        // Row and column fields take 1-based numbers as shown in Excel. The import subtracts one
        // from each to get the worksheet's zero-based indices.
        TxtBoxRadekData = new AXTextDataField(this);
        TxtBoxRadekData.Name = nameof(TxtBoxRadekData);
        TxtBoxRadekData.Caption = "První řádek s daty";
        TxtBoxRadekData.SetDataType(typeof(int));
        TxtBoxRadekData.Data = 4;
        TxtBoxRadekData.AlwaysEditable = true;
        Add(TxtBoxRadekData);


        TxtBoxSloupecPolozka = new AXTextDataField(this);
        TxtBoxSloupecPolozka.Name = nameof(TxtBoxSloupecPolozka);
        TxtBoxSloupecPolozka.Caption = "Sloupec s kódem položky";
        TxtBoxSloupecPolozka.SetDataType(typeof(int));
        TxtBoxSloupecPolozka.Data = 1;
        TxtBoxSloupecPolozka.AlwaysEditable = true;
        Add(TxtBoxSloupecPolozka);

        TxtBoxSloupecCena = new AXTextDataField(this);
        TxtBoxSloupecCena.Name = nameof(TxtBoxSloupecCena);
        TxtBoxSloupecCena.Caption = "Sloupec s cenou";
        TxtBoxSloupecCena.SetDataType(typeof(int));
        TxtBoxSloupecCena.Data = 5;
        TxtBoxSloupecCena.AlwaysEditable = true;
        Add(TxtBoxSloupecCena);

        ComboTypPolozky = new AXComboEdit(this);
        ComboTypPolozky.Name = nameof(ComboTypPolozky);
        ComboTypPolozky.Caption = "Typ položky";
        ComboTypPolozky.SetDataType(typeof(DruhIdentifikaceProduktuEnum));
        ComboTypPolozky.Data = 5;
        ComboTypPolozky.AlwaysEditable = true;
        Add(ComboTypPolozky);

        this.IsNested = true;
    }

    private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
    {
        // No filter is set, so any file can be chosen. LoadDocument later decides whether it can
        // be read.
        using (var dialog = new System.Windows.Forms.OpenFileDialog())
        {
                           
            // Only an OK result replaces the path; cancelling leaves the field unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TxtBoxJmenoSouboru.Data = dialog.FileName;
            }
        }


    }

    public override string GetCaption()
    {
        return "Import ceníku z Excelu";
    }

    public override string SerializationType
    {
        get
        {
            return base.SerializationType;
        }
    }


    private void ButtonVyberSoubor_Clicked(object? sender, EventArgs e)
    {
    }

    /// <summary>
    /// The result is handed to the caller through Tabulka and DruhPolozky; the dialog closes with
    /// true on every path through this handler.
    /// </summary>
    private void ButtonImport_Clicked(object? sender, EventArgs e)
    {
            // With no file name, nothing is loaded, Tabulka and DruhPolozky keep their earlier
            // values, and the dialog still closes.
            if (TxtBoxJmenoSouboru.Data is String jmeno)
            {
                // The handler has no exception handling, so a missing or unreadable file makes
                // LoadDocument throw out of the click handler.
                DevExpress.Spreadsheet.Workbook workbook = new DevExpress.Spreadsheet.Workbook();
                workbook.LoadDocument(jmeno);
                DevExpress.Spreadsheet.Worksheet worksheet = workbook.Worksheets[0];
                // All three numeric fields must hold an Int32. If any is empty, no table is built,
                // but DruhPolozky is still set below.
                if (worksheet != null && TxtBoxSloupecPolozka.Data is Int32 sloupecPolozka && TxtBoxSloupecCena.Data is Int32 sloupecCena && TxtBoxRadekData.Data is Int32 radekData)
                {
                    // A new table replaces any earlier one, so repeated imports never merge rows.
                    this.Tabulka = new DataTable();
                    this.Tabulka.Columns.Add(new DataColumn("Polozka", typeof(String)));
                    this.Tabulka.Columns.Add(new DataColumn("Cena", typeof(Decimal)));
                    // Example: a first data row of 4 gives index 3. Zero or negative input is
                    // clamped to index 0, the sheet's first row.
                    Int32 radekZacatek = radekData - 1;
                    if (radekZacatek < 0)
                    {
                        radekZacatek = 0;
                    }

                    // BottomRowIndex is the zero-based index of the last used row, so adding one
                    // gives an exclusive bound. If the used range ends on Excel row 120, the index
                    // is 119, radekKonec is 120, and the loop covers indices 3 to 119.
                    Int32 radekKonec = worksheet.GetUsedRange().BottomRowIndex + 1;

                    // Item column 1 becomes index 0 (column A), and price column 5 becomes index 4
                    // (column E), each clamped at 0. The two columns need no particular order.
                    Int32 sloupecMinIndex = sloupecPolozka - 1;
                    if (sloupecMinIndex < 0)
                    {
                        sloupecMinIndex = 0;
                    }

                    Int32 sloupecMaxIndex = sloupecCena - 1;
                    if (sloupecMaxIndex < 0)
                    {
                        sloupecMaxIndex = 0;
                    }

                    for (Int32 radek = radekZacatek; radek < radekKonec; radek++)
                    {
                        String polozka = "";
                        Decimal cena = 0;

                        var hodnotaP = worksheet.Cells[radek, sloupecMinIndex].Value;
                        // Text is taken as is. A numeric code is turned into text from its double
                        // value, so 1234 becomes "1234". Empty, boolean or error cells leave
                        // polozka empty.
                        if (hodnotaP.IsText)
                        {
                            polozka = hodnotaP.TextValue;

                        }
                        else if (hodnotaP.IsNumeric)
                        {
                            polozka = hodnotaP.NumericValue.ToString();
                        }

                        var hodnotaC = worksheet.Cells[radek, sloupecMaxIndex].Value;

                        // Only numeric price cells count. A price stored as text leaves cena at 0.
                        if (hodnotaC.IsNumeric)
                        {
                            cena = Convert.ToDecimal(hodnotaC.NumericValue);
                        }


                        // Rows with an empty code or a price of zero or less are skipped, so
                        // header lines, blanks and zero prices never reach the table.
                        if (!String.IsNullOrEmpty(polozka) && cena > 0)
                        {
                            DataRow row = this.Tabulka.NewRow();
                            row["Polozka"] = polozka;
                            row["Cena"] = cena;
                            this.Tabulka.Rows.Add(row);
                        }

                    }
                }

                // This runs even when the table was not built. The cast requires the combo's data
                // to unbox to DruhIdentifikaceProduktuEnum.
                this.DruhPolozky = (DruhIdentifikaceProduktuEnum)ComboTypPolozky.Data;
            }

            this.Close(true);
    }

    /// <summary>
    /// Convert.ToString turns null field data into an empty string.
    /// </summary>
    public String JmenoSouboru
    {
        get
        {
            return Convert.ToString(TxtBoxJmenoSouboru.Data);
        }
    }

    /// <summary>
    /// Null until an import with a file name and all three numbers set creates a table.
    /// </summary>
    public DataTable Tabulka
    {
        get
        {
            return this._Tabulka;
        }
        set
        {
            this._Tabulka = value;
        }
    }

    public DruhIdentifikaceProduktuEnum DruhPolozky
    {
        get
        {
            return this._druhPolozky;
        }
        set
        {
            this._druhPolozky = value;
        }
    }
}
