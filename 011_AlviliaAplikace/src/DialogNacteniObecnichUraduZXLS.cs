/*
 * Imports municipal offices from the first worksheet of a spreadsheet file picked through the path
 * field's link. Row 0 is read as a header, and the NAZEV, ZKRATKA and ADRESA columns are found in
 * it without regard to letter case. Each following row with a non-blank name is matched to an
 * existing office through a case-insensitive index on Nazev; if none matches, a new office is
 * created. The row's abbreviation and address are then written to that office. The data space is
 * saved once after all rows, and a count is shown before the dialog closes. Any exception goes to
 * ShowException, and the wait window is hidden in every case.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using System.Data.Common;
using Torravio.Framework.Core;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog imprtu adresa úřadů ze souboru XLS
    /// </summary>
    public class DialogNacteniObecnichUraduZXLS : FormKlasik
    {
        #region ======== ovládací prvky formu

        private AXButtonDataField ButtonImport;
        private AXTextDataField TxtBoxJmenoSouboru;

        #endregion

        #region ======== Konstruktor & init

        public DialogNacteniObecnichUraduZXLS(AXFormTask task = null) : base(task) { }

        #region ----------- Init(doplňující informace)

        protected override void Init()
        {
            base.Init();
            #region ------------ Button Import

            this.TxtBoxJmenoSouboru = new AXTextDataField(this);
            this.TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            this.TxtBoxJmenoSouboru.Caption = "Soubor XLS";
            this.TxtBoxJmenoSouboru.IsHypertext = true;
            this.TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            this.Add(this.TxtBoxJmenoSouboru);


            this.ButtonImport = new AXButtonDataField(this);
            this.ButtonImport.Name = "ButtonImport";
            this.ButtonImport.Caption = "Načti";
            this.Add(this.ButtonImport);
            this.ButtonImport.Clicked += ButtonImport_Clicked;


            #endregion

            this.IsNested = true;
        }

        /// <summary>
        /// No filter is set, so any file can be chosen. The path field changes only when the user
        /// confirms with OK.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog dlgOtevriSoubor = new OpenFileDialog())
            {
                if (dlgOtevriSoubor.ShowDialog() == DialogResult.OK)
                    this.TxtBoxJmenoSouboru.Data = dlgOtevriSoubor.FileName;
            }
        }

        #endregion

        #endregion

        #region ======== Form caption and type

        /// <summary>
        /// Caption of task creating current form
        /// </summary>
        public override string GetCaption()
        {
            return "Import adres obecních úřadů ze souboru XLS";
        }

        public override string SerializationType
        {
            get
            {
                return base.SerializationType;
            }
        }

        #endregion

        /// <summary>
        /// Nothing happens when the path field holds no string, for example when no file was picked
        /// yet; in that case no message appears and the dialog stays open.
        /// </summary>
        private void ButtonImport_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (this.TxtBoxJmenoSouboru.Data is string)
                {
                    string message = "";
                    Workbook workbook = new Workbook();
                    // A missing or unreadable file makes LoadDocument throw, and the catch below
                    // shows that exception.
                    workbook.LoadDocument((string)this.TxtBoxJmenoSouboru.Data);

                    var Worksheet = workbook.Worksheets[0];
                    int pocet = 0;

                    // projdi všechny stránky
                    if (Worksheet != null)
                    {
                        // The index is filled from offices already in the data space. In the file,
                        // a later row with the same name, in any letter case, updates the office
                        // created or found for the earlier row.
                        var uradyExist = new UniqueCaseInsensitiveIndex<ObecniUrad>(this.DatovyProstor, x => x.Nazev);

                        // Row 0 holds the column headers, so data reading starts at row 1.
                        int BunkaPrvniRadek = 1; // první řádek kde se nacházejí hodnoty, před nimi se hledají informace co kde kdo je, pokud se neurči jinak

                        // souhrn informací co kdo je
                        int BunkaZkratka = -1;
                        int BunkaNazev = -1;
                        int BunkaAdresa = -1;

                        // Only columns 0 to 99 of row 0 are searched, so a header further right is
                        // never found.
                        for (int sl = 0; sl < 100; sl++)
                        {
                            string strOznacAngl = null;
                            CellValue bunka = Worksheet.Cells[0, sl].Value;

                            // pokud načteš text
                            if (bunka.IsText)
                            {
                                // Upper-casing makes "Nazev" and "nazev" match too. Surrounding
                                // spaces are not trimmed, so a header such as " NAZEV" is not
                                // recognised.
                                strOznacAngl = bunka.TextValue.ToUpper();
                                if (string.IsNullOrWhiteSpace(strOznacAngl))
                                    continue;

                                // PSC and OBEC are recognised but ignored. Since the switch is the
                                // last statement in the loop, continue and break both just move to
                                // the next column.
                                switch (strOznacAngl)
                                {
                                    case "PSC":
                                    case "OBEC":
                                        continue;

                                    case "NAZEV":
                                        BunkaNazev = sl;
                                        continue;

                                    case "ZKRATKA":
                                        BunkaZkratka = sl;
                                        continue;

                                    case "ADRESA":
                                        BunkaAdresa = sl;
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }

                        // Without a name column nothing is imported, and the message reports the
                        // missing column before the dialog closes.
                        if (BunkaNazev < 0)
                        {
                            message += $"Nenalezen sloupec Nazev";
                        }
                        else
                        {

                            // Every row from 1 to 99999 is read. A blank name skips that row but
                            // does not end the loop.
                            int PoradiRadkuNaKteremSeKonci = 100000;

                            string strNazev = "";
                            string adr = "";

                            string ulice = "";
                            string psc = "";
                            string obec = "";

                            SupervisorCore.ShowWaitWindow("Importují se úřady");
                            for (int r = BunkaPrvniRadek; r < PoradiRadkuNaKteremSeKonci; r++)
                            {
                                // Numeric name cells come back as text, and empty cells come back
                                // as "".
                                strNazev = dejHodnotuStringZBunky(Worksheet.Cells[r, BunkaNazev].Value);
                                if (!string.IsNullOrWhiteSpace(strNazev))
                                {
                                    // The count includes repeated names and rows that updated
                                    // existing offices, so it counts rows rather than distinct
                                    // offices.
                                    pocet++;
                                    ObecniUrad uradNew;
                                    if (!uradyExist.TryGetValue(strNazev?.ToUpper(), out uradNew))
                                    {
                                        uradNew = new ObecniUrad(this.DatovyProstor);
                                        uradNew.Nazev = strNazev;
                                        uradyExist.Add(strNazev, uradNew);
                                    }

                                    // zkratka ORP
                                    if (BunkaZkratka >= 0)
                                    {
                                        // An empty abbreviation cell overwrites the stored
                                        // abbreviation with "".
                                        uradNew.Zkratka = dejHodnotuStringZBunky(Worksheet.Cells[r, BunkaZkratka].Value);
                                    }

                                  

                                    // adresa
                                    if (BunkaAdresa >= 0)
                                    { 
                                         adr = dejHodnotuStringZBunky(Worksheet.Cells[r, BunkaAdresa].Value);
                                    }
                                    if (!string.IsNullOrWhiteSpace(adr))
                                    {
                                        // The address is expected as "street, PSC town". Only
                                        // values that split into exactly two comma-separated parts,
                                        // the second of at least seven characters, are used; any
                                        // other shape leaves the office's address fields unchanged.
                                        var arrAdr = adr.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                                        if (arrAdr.Length == 2 && arrAdr[1].Length >= 7)
                                        {
                                            ulice = arrAdr[0].Trim();

                                            int lengthPSC = 7;
                                            // Chooses whether the postcode takes 6 or 7 characters
                                            // of the second part. For "Ulice 5, 110 00 Praha 1"
                                            // the part is " 110 00 Praha 1", so 7 characters give
                                            // psc "11000" and obec "Praha 1". For "Ulice 5,11000
                                            // Praha" the part is "11000 Praha": index 5 is a space
                                            // and index 6 is not, so 6 characters give psc "11000"
                                            // and obec "Praha".
                                            if ((arrAdr[1].Substring(6, 1) != " ") && (arrAdr[1].Substring(5, 1) == " "))
                                            {
                                                lengthPSC = 6;
                                            }

                                            psc = arrAdr[1].Substring(0, lengthPSC).Replace(" ", "");
                                            obec = arrAdr[1].Substring(lengthPSC).Trim();

                                            uradNew.Ulice = ulice;
                                            uradNew.PSC = psc;
                                            uradNew.Obec = obec;
                                        }
                                    }
                                }
                            }
                            // A failed save throws the data space's exception. This goes to
                            // ShowException, which skips both the count message and the Close
                            // call.
                            if (!this.DatovyProstor.Save(true))
                                throw this.DatovyProstor.Exception;

                            message = $"Načteno {pocet} obecních úřadů";
                        }
                    }
                    else
                    {
                        message = "Nezadán dokument XLS";
                    }

                    SupervisorCore.ShowDialogMessage(message);
                    this.Close(true, false);
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc);
            }
            finally
            {
                // This runs even when ShowWaitWindow was never called, for example when the name
                // column was missing or loading the file failed.
                SupervisorCore.HideWaitForm();
            }
        }





        /// <summary>
        /// Jméno souboru XLS
        /// </summary>
        public string JmenoSouboru => $"{TxtBoxJmenoSouboru.Data}";


        #region Base metody pro XLS
        /// <summary>
        /// Text cells are returned as they are, and numeric cells are converted with
        /// double.ToString using current culture formatting. Any other value type yields null. When
        /// prazdnyPokudNull is true, null and whitespace-only results become "", so callers never
        /// get null.
        /// </summary>
        public static string dejHodnotuStringZBunky(CellValue bunka, bool prazdnyPokudNull = true)
        {
            string bunkaValue = null;
            if (bunka.IsText) { bunkaValue = bunka.TextValue; }
            else if (bunka.IsNumeric) { bunkaValue = bunka.NumericValue.ToString(); }
            if (prazdnyPokudNull)
            { if (String.IsNullOrWhiteSpace(bunkaValue)) { bunkaValue = ""; } }
            return bunkaValue;
        }
        #endregion
    }
}
