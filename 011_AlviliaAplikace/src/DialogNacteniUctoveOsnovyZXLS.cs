/*
 * Runs a nested dialog that reads an account list from an Excel workbook into a DataTable. A
 * hypertext field opens a file picker and stores the chosen path. The import button loads that
 * path with the DevExpress spreadsheet API and reads the first four columns of the first worksheet
 * into string columns named Ucet, Nazev, Typ and JeSaldo. It then closes the dialog. Callers read
 * the result from Tabulka after ShowDialog returns, and a null table means nothing was loaded.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;
using System.Data;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class DialogNacteniUctoveOsnovyZXLS : FormKlasik
    {
        /// <summary>
        /// Null until an import reads a worksheet. Callers test for null to tell a completed load
        /// from a cancelled one.
        /// </summary>
        private DataTable _Tabulka;

        private AXButtonDataField ButtonImport;
        private AXTextDataField TxtBoxJmenoSouboru;

        public DialogNacteniUctoveOsnovyZXLS(AXFormTask task = null) : base(task)
        {
        }
        /// <summary>
        /// Adds the file-name field and then the import button, and wires their events. Handlers
        /// must be attached here because both controls are created here.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this);
            TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            TxtBoxJmenoSouboru.Caption = "Soubor s číselníkem";
            TxtBoxJmenoSouboru.IsHypertext = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this);
            ButtonImport.Name = "ButtonImport";
            ButtonImport.Caption = "Načti";
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;


            IsNested = true;
        }

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                // If the picker is cancelled, the previously stored path, if any, is kept.
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    
                      TxtBoxJmenoSouboru.Data = openFileDialog1.FileName;
                      
                }
            }

        }

        public override string GetCaption()
        {
            return "Import účtové osnovy z Excelu";
        }

        public override string SerializationType
        {
            get
            {
                return base.SerializationType;
            }
        }

        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Initialize the workbook

            if (TxtBoxJmenoSouboru.Data is string) { 

               
                // Runs only when the field holds a string, that is after a file was picked.
                // Otherwise no workbook is opened, Tabulka stays null, and the dialog still closes
                // below.
                DevExpress.Spreadsheet.Workbook workbook1 = new DevExpress.Spreadsheet.Workbook();
                workbook1.LoadDocument((string)TxtBoxJmenoSouboru.Data);
               
                // Reference the first worksheet
                Worksheet spreadsheet = workbook1.Worksheets[0];
                if (spreadsheet != null)

                {
                    // A new table replaces any earlier one on each import. All four columns are
                    // strings, and the account list import looks them up by these exact names.
                    Tabulka = new DataTable();

                    Tabulka.Columns.Add(new DataColumn("Ucet", typeof(string)));
                    Tabulka.Columns.Add(new DataColumn("Nazev", typeof(string)));
                    Tabulka.Columns.Add(new DataColumn("Typ", typeof(string)));
                    Tabulka.Columns.Add(new DataColumn("JeSaldo", typeof(string)));
                    
                    


                    // Scans row indexes 1 through 99,999 of the zero-based sheet, so row 0 is
                    // never read. Blank rows do not stop the scan, and all four cells of every row
                    // in that range are inspected.
                    int nInicioIndice = 1;
                    int nFinalIndice = 100000;
                    int nRowPointer = 0;

                    for (int i = nInicioIndice; i < nFinalIndice; i++)
                    {
                        string cCis = "";
                        string cNazev = "";
                        string cTyp = "";
                        string cSaldo = "";

                        // Despite its name, nRowPointer holds the column index: 0 for the code,
                        // then 1, 2 and 3.
                        nRowPointer = 0;
                        if (spreadsheet.Cells[i, nRowPointer].Value.IsText)
                        {
                            cCis = spreadsheet.Cells[i, nRowPointer].Value.TextValue;
                        }
                        else if (spreadsheet.Cells[i, nRowPointer].Value.IsNumeric) {
                            // A numeric code is converted to an integer and zero-padded to six
                            // digits, so 311 becomes "000311". A text code is kept exactly as
                            // typed.
                            cCis =  Convert.ToInt32(spreadsheet.Cells[i, nRowPointer].Value.NumericValue).ToString("D6");
                        }
                        nRowPointer = 1;
                        // Name, type and saldo cells are taken only when they hold text. A numeric
                        // value in these columns is ignored and the field stays empty.
                        if (spreadsheet.Cells[i, nRowPointer].Value.IsText)
                        {
                            cNazev = spreadsheet.Cells[i, nRowPointer].Value.TextValue;
                        
                        }

                        nRowPointer = 2;
                        if (spreadsheet.Cells[i, nRowPointer].Value.IsText)
                        {
                            cTyp = spreadsheet.Cells[i, nRowPointer].Value.TextValue;
                        }

                        nRowPointer = 3;
                        if (spreadsheet.Cells[i, nRowPointer].Value.IsText)
                        {
                            cSaldo = spreadsheet.Cells[i, nRowPointer].Value.TextValue;
                        }
                        

                        // Only rows with a non-empty code are added, which leaves empty and
                        // non-text, non-numeric code cells out of the table.
                        if (! string.IsNullOrEmpty(cCis))
                        {
                            DataRow row = Tabulka.NewRow();
                            row["Ucet"] = cCis;
                            row["Nazev"] = cNazev;
                            row["Typ"] = cTyp;
                            row["JeSaldo"] = cSaldo;

                            Tabulka.Rows.Add(row);
                            
                        }

                    }

                   
                }


               
            }
            // Closes in every case, including when no file was chosen, so the caller sees a null
            // Tabulka.
            Close(true);
          
        }

        /// <summary>
        /// Returns the field's value as a string. A null value formats to an empty string.
        /// </summary>
        public string JmenoSouboru
        {
            get
            {
                return string.Format("{0}", TxtBoxJmenoSouboru.Data);
            }
        }

        public DataTable Tabulka
        {
            get
            {
                return _Tabulka;
            }
            set
            {
                _Tabulka = value;
            }
        }

    }
}
