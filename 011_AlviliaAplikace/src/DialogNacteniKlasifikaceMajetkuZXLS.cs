/*
 * Dialog that reads asset classifications from the first sheet of an Excel file into
 * KlasifikaceMajetku records of its own DatovyProstor. The file is picked through the hyperlink
 * text field. The Načti button then runs the import, one row per code: it creates missing codes,
 * updates existing ones, and saves once at the end before the dialog closes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class DialogNacteniKlasifikaceMajetkuZXLS : FormKlasik
    {
        public DialogNacteniKlasifikaceMajetkuZXLS(AXFormTask task = null) : base(task)
        {
        }

        AXButtonDataField ButtonImport;
        AXTextDataField TxtBoxJmenoSouboru;
                
        protected override void Init()
        {
            base.Init();
            TxtBoxJmenoSouboru = new AXTextDataField(this)
            {
                Name = "TxtBoxJmenoSouboru",
                Caption = "Soubor XLS",
                IsHypertext = true

            };
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this)
            {
                Name = "ButtonImport",
                Caption = "Načti"
            };
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;
            IsNested = true;
        }

        /// <summary>
        /// Clicking the hyperlink opens a file chooser; cancelling keeps the previous path.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using OpenFileDialog od = new OpenFileDialog();
            if (od.ShowDialog() == DialogResult.OK)
            {
                TxtBoxJmenoSouboru.Data = od.FileName;
            }
        }

        public override string GetCaption()
        {
            return "Import kategorií majetku ze souboru XLS";
        }

        public override string SerializationType => base.SerializationType;
        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Nothing happens until a path string has been chosen.
            if (TxtBoxJmenoSouboru.Data is string jmenosouboru)
            {
                Workbook workbook = new Workbook();
                
                workbook.LoadDocument(jmenosouboru);
                Worksheet worksheet = workbook.Worksheets[0];
                if (worksheet != null)
                {
                    // Existing codes are indexed case-insensitively, and new codes are added to
                    // the index too, so a code repeated in the sheet updates the same record and
                    // its last row wins.
                    UniqueCaseInsensitiveIndex<KlasifikaceMajetku> klasifikaceIndex = new UniqueCaseInsensitiveIndex<KlasifikaceMajetku>(DatovyProstor, x => x.Kod);
                    var odpiskapiny = new DevExpress.Xpo.XPCollection<OdpisovaSkupinaMajetku>(DatovyProstor);                    
                    // Cells are zero-based, so the scan starts at the second row and runs up to
                    // row index 99999; a row whose column A holds no non-blank text is skipped and
                    // does not end the scan.
                    int startRow = 1;
                    int maxRow = 100000;
                    string trimmedCellValueString = "";
                    for (int i = startRow; i < maxRow; i++)
                    {
                        trimmedCellValueString = "";
                        CellValue cellValue = worksheet.Cells[i, 0].Value;                        
                        if (cellValue.IsText)
                        {                                                        
                                trimmedCellValueString = cellValue.TextValue;                            
                        }
                        if (string.IsNullOrWhiteSpace(trimmedCellValueString))
                        {
                            continue;
                        }
                        // Codes are stored upper-cased, so a1.2 becomes A1.2.
                        trimmedCellValueString = trimmedCellValueString.ToUpper();   
                        if (!klasifikaceIndex.TryGetValue(trimmedCellValueString, out var kat))
                        {
                            kat = new KlasifikaceMajetku(DatovyProstor);
                            kat.Kod = trimmedCellValueString;
                            klasifikaceIndex.Add(trimmedCellValueString, kat);
                        }
                        cellValue = worksheet.Cells[i, 1].Value;
                        // Non-text cells in columns B and C leave the existing CZ_CPA_CC and Nazev
                        // unchanged.
                        if (cellValue.IsText)
                        {
                            kat.CZ_CPA_CC = cellValue.TextValue;
                        }
                        cellValue = worksheet.Cells[i, 2].Value;
                        if (cellValue.IsText)
                        {
                            kat.Nazev = cellValue.TextValue;
                        }
                        cellValue = worksheet.Cells[i, 3].Value;
                        if (cellValue.IsNumeric)
                        {
                            // The number in column D is converted to an int and matched against
                            // OdpisovaSkupinaMajetku.Kod as text, so 2.0 matches Kod 2; when
                            // nothing matches, the group is set to null.
                            var kodos = Convert.ToInt32(cellValue.NumericValue);
                            kat.OdpisovaSkupina = odpiskapiny.FirstOrDefault(x => x.Kod == kodos.ToString());
                        }
                    }
                   // All rows are saved in one call; if it fails, the exception is logged and
                   // rethrown, so the dialog stays open.
                   if(DatovyProstor.Save() == false)
                    {
                        SupervisorCore.LogException(DatovyProstor.Exception, LogSeverityEnum.error);
                        throw DatovyProstor.Exception;
                    }
                }
                Close();
            }

        }

        /// <summary>
        /// Returns the chosen path as text, or an empty string when none is set.
        /// </summary>
        public string JmenoSouboru
        {
            get
            {
                return string.Format("{0}", TxtBoxJmenoSouboru.Data);
            }
        }
    }
}
