/*
 * Imports a chart of accounts and its opening balances from the first worksheet of a spreadsheet
 * workbook into the data space, appending status text to protokol. The header row is read first
 * and each known column title is mapped to a column index, so the columns can be in any order. A
 * first pass over the rows creates or updates accounts and ensures account 701000 exists, and then
 * the data space is saved. A second pass runs only when both MD and DAL columns exist. It builds
 * one accounting document whose entries pair each balance with a per-currency counter entry on
 * 701000, adds saldo-ledger items and movements where needed, and saves again. The currency,
 * account and saldo-item caches are loaded once, shared by both passes, and extended as new
 * objects are created, so later rows find objects created by earlier ones.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Alvilia.Aplikace;

public partial class BLImporty
{
    #region +++ načtení počátečních stavů Excel

    /// <summary>
    /// Reads JmenoXLSSouboru into datovyProstor; radaUD supplies the document series and fiscal
    /// year for the opening-balance document, and protokol collects OK or error text. Nothing is
    /// returned: success and failure are visible only in protokol. A header or save problem stops
    /// the import early, but a save that already succeeded stays committed.
    /// </summary>
    public static void NactiPocatecniStavyUctoXLS(
        DatovyProstor datovyProstor, 
        string JmenoXLSSouboru, 
        RadaDokladu radaUD, 
        ref string protokol)
    {
        // The DevExpress Spreadsheet Workbook is used only to read cell values; nothing is written
        // back to the file.
        Workbook workbook = new Workbook();

        workbook.LoadDocument(JmenoXLSSouboru);
        // Only the first sheet is processed, and any other sheets in the workbook are ignored.
        Worksheet worksheet = workbook.Worksheets[0];

        if (worksheet != null)
        {
            // These collections act as in-run lookup caches. Accounts created in the first pass
            // are added to ucetXPC, so the second pass can find them by code without querying
            // again.
            XPCollection<Mena> menyXPC = new XPCollection<Mena>(datovyProstor, true);
            XPCollection<Ucet> ucetXPC = new XPCollection<Ucet>(datovyProstor, true);

            // The fallback currency for any row whose currency cell is empty or holds a code that
            // is not in menyXPC.
            Mena narodniMena = datovyProstor.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            // Existing saldo items keyed by (item text, kind). ToDictionary throws if two stored
            // items share the same key. Items created during the second pass are added here, so
            // repeated rows with the same key post to one item.
            Dictionary<(string, DruhPolozkySaldaEnum), PolozkaSaldokonta> polozkySalda =
                new XPCollection<PolozkaSaldokonta>(datovyProstor, true)
                    .ToDictionary(x => (x.Polozka, x.Druh));

            //To je číslo prvního řádku, který se má zpracovávat
            var i_start = 1;

            //Tady si zjišťujeme, do kterého sloupce se má co zapisovat
            //Hledáme jej podle textu v prvním (nultém) řádku dat:
            int i_ColUcet = -1;
            // A value of -1 means the column was not found in the header. Every optional column is
            // read only when its index is 0 or greater.
            int i_ColNazev = -1;
            int i_ColTyp = -1;
            int i_ColMD = -1;
            int i_ColDAL = -1;
            int i_ColMena = -1;
            int i_ColKurz = -1;
            int i_ColMD_CM = -1;
            int i_ColDAL_CM = -1;
            int i_ColSaldo = -1;
            int i_ColPolozka = -1;
            int i_ColVS = -1;
            int i_ColZNE = -1;
            int i_ColSplatna = -1;
            int i_ColFirmaIco = -1;
            int i_ColFirmaNazev = -1;
            int i_ColBU = -1;

            // Only columns 0 to 49 of row 0 are scanned. Matching ignores case through ToUpper but
            // is otherwise exact, so a title with surrounding spaces is not recognised. If a title
            // appears twice, the last column wins.
            for (int col = 0; col < 50; col++)
            {
                var v = worksheet.Cells[0, col].Value;
                if (v.IsText)
                {
                    string colName = v.TextValue.ToUpper();
                    if (!string.IsNullOrWhiteSpace(colName))
                    {
                        switch (colName)
                        {
                            case "UCET": i_ColUcet = col; break;
                            case "NAZEV": i_ColNazev = col; break;
                            case "TYP": i_ColTyp = col; break;
                            case "MD": i_ColMD = col; break;
                            case "DAL": i_ColDAL = col; break;
                            case "MENA": i_ColMena = col; break;
                            case "KURZ": i_ColKurz = col; break;
                            case "MD_CM": i_ColMD_CM = col; break;
                            case "DAL_CM": i_ColDAL_CM = col; break;
                            case "SALDO": i_ColSaldo = col; break;
                            case "POLOZKA": i_ColPolozka = col; break;
                            case "VS": i_ColVS = col; break;
                            case "ZEDNE": i_ColZNE = col; break;
                            case "SPLATNA": i_ColSplatna = col; break;
                            case "FIRMAICO": i_ColFirmaIco = col; break;
                            case "FIRMANAZEV": i_ColFirmaNazev = col; break;
                            case "BU": i_ColBU = col; break;
                        }
                    }
                }
            }

            //Pokud jsme nenalezli ani sloupec UCET, tak končíme
            if (i_ColUcet < 0)
            {
                //To je problém - nenalezen sloupec s účtovou osnovou
                protokol += $"Nenalezen sloupec UCET";
                // Nothing has been created or saved at this point, so returning leaves the data
                // untouched.
                return;
            }

            #region + Načtení účtů z XLS najednou

            // These row variables are declared once and reset at the start of each row in both
            // passes, so that a value from one row never carries over into the next.
            string lcUcet = "";
            TypUctuEnum lnTypUctu = TypUctuEnum.AktivníIPasivní;
            string lcMena = "";
            string lcNazev = "";
            string lcTypUctu = "";
            Mena g_Mena = null;
            double lnKurz = 0;
            bool lbJeSaldokontni = false;
            decimal lnSaldoDAL;
            decimal lnSaldoMD;
            decimal lnSaldoMDCM;
            decimal lnSaldoDALCM;
            string lcSaldo = "";
            string lcPolozka = "";
            string lcVS = "";
            DateTime ldZDN = System.DateTime.MinValue;
            DateTime ldSplatna = System.DateTime.MinValue;
            string lcFirmaIco = "";
            string lcFirmaNazev = "";
            string lcCisloBU = "";

                    // Rows 1 to 99999 are read in both passes. Empty rows do not end the loop;
                    // they fail the row filters and are skipped.
                    var iMax = 100000;

                    for (int iRadek = i_start; iRadek < iMax; iRadek++)
                    {
                        lcUcet = "";
                        lnTypUctu = TypUctuEnum.AktivníIPasivní;
                        lcMena = "";
                        lcNazev = "";
                        lcTypUctu = "";
                        g_Mena = null;
                        lnKurz = 0;
                        lbJeSaldokontni = false;


                        CellValue cellValue;

                        // The account code may be text or a number. For example, a numeric cell
                        // 311000 becomes "311000" through ToString.
                        cellValue = worksheet.Cells[iRadek, i_ColUcet].Value;

                        if (cellValue.IsText)
                        {
                            lcUcet = cellValue.TextValue;
                        }
                        else if (cellValue.IsNumeric)
                        {
                            var numericValue = cellValue.NumericValue;
                            lcUcet = numericValue.ToString(); // někdy může být v excelu údaj číselný
                        }

                        if (i_ColNazev >= 0)
                        {
                            cellValue = worksheet.Cells[iRadek, i_ColNazev].Value;
                            if (cellValue.IsText)
                            {
                                lcNazev = cellValue.TextValue;
                            }
                        }

                        // Only a row whose code has exactly six characters and whose name is not
                        // blank creates or updates an account. A row with "311" or with an empty
                        // name is skipped here. The length check also keeps the Substring calls
                        // below within range.
                        if (!string.IsNullOrEmpty(lcUcet) && lcUcet.Length == 6 && !string.IsNullOrWhiteSpace(lcNazev))
                        {
                            if (i_ColMena >= 0)
                            {
                                cellValue = worksheet.Cells[iRadek, i_ColMena].Value;
                                if (cellValue.IsText)
                                {
                                    lcMena = cellValue.TextValue;
                                }
                                else if (cellValue.IsNumeric)
                                {
                                    var numericValue = cellValue.NumericValue;
                                    lcMena = numericValue.ToString();
                                }

                                // The currency is looked up by exact Kod match, and no match
                                // leaves g_Mena null, which the next step replaces with the
                                // national currency.
                                if (!string.IsNullOrWhiteSpace(lcMena))
                                    g_Mena = menyXPC.Cast<Mena>().FirstOrDefault(x => x.Kod == lcMena);

                            }

                            if (g_Mena == null)
                            {
                                g_Mena = narodniMena;
                            }

                            if (i_ColKurz >= 0)
                            {
                                cellValue = worksheet.Cells[iRadek, i_ColKurz].Value;
                                if (cellValue.IsNumeric)
                                {
                                    lnKurz = cellValue.NumericValue;
                                }
                            }

                            // A missing, non-numeric or zero rate becomes 1.0.
                            if (lnKurz == 0)
                            {
                                lnKurz = 1.0; // CZK
                            }

                            if (i_ColTyp >= 0)
                            {
                                cellValue = worksheet.Cells[iRadek, i_ColTyp].Value;
                                if (cellValue.IsText)
                                    lcTypUctu = cellValue.TextValue;
                            }

                            bool bTypNalezen = false;

                            // Known type codes are matched after trimming and are case-sensitive.
                            // Any other text sets bTypNalezen back to false, so the account type
                            // is then derived from the code.
                            if (!string.IsNullOrWhiteSpace(lcTypUctu) && lcTypUctu.Length >= 1)
                            {
                                bTypNalezen = true;
                                lcTypUctu = lcTypUctu.Trim();

                                if (lcTypUctu == "A")
                                {
                                    lnTypUctu = TypUctuEnum.Aktivní;
                                }
                                else if (lcTypUctu == "P")
                                {
                                    lnTypUctu = TypUctuEnum.Pasivní;
                                }
                                else if (lcTypUctu == "AP")
                                {
                                    lnTypUctu = TypUctuEnum.AktivníIPasivní;
                                }
                                else if (lcTypUctu == "ND")
                                {
                                    lnTypUctu = TypUctuEnum.NákladovýDaňový;
                                }
                                else if (lcTypUctu == "NN")
                                {
                                    lnTypUctu = TypUctuEnum.NákladovyNedaňový;
                                }
                                else if (lcTypUctu == "VD")
                                {
                                    lnTypUctu = TypUctuEnum.VýnosovýDaňový;
                                }
                                else if (lcTypUctu == "VN")
                                {
                                    lnTypUctu = TypUctuEnum.VýnosovýNedaňový;
                                }
                                else if (lcTypUctu == "U")
                                {
                                    lnTypUctu = TypUctuEnum.Uzávěrkový;
                                }
                                else if (lcTypUctu == "PO")
                                {
                                    lnTypUctu = TypUctuEnum.Podrozvahový;
                                }
                                else
                                {
                                    bTypNalezen = false;
                                }
                            }

                            // Fallback by leading digits: "501000" becomes NákladovýDaňový,
                            // "604000" becomes VýnosovýDaňový, "701000" or "710000" becomes
                            // Uzávěrkový, "750000" becomes Podrozvahový, and anything else becomes
                            // AktivníIPasivní.
                            if (!bTypNalezen)
                            {
                                if (lcUcet.Substring(0, 1).ToUpper() == "5")
                                {
                                    lnTypUctu = TypUctuEnum.NákladovýDaňový;
                                }
                                else if (lcUcet.Substring(0, 1).ToUpper() == "6")
                                {
                                    lnTypUctu = TypUctuEnum.VýnosovýDaňový;
                                }
                                else if (lcUcet.Substring(0, 2).ToUpper() == "70" || lcUcet.Substring(0, 2).ToUpper() == "71")
                                {
                                    lnTypUctu = TypUctuEnum.Uzávěrkový;
                                }
                                else if (lcUcet.Substring(0, 2).ToUpper() == "75")
                                {
                                    lnTypUctu = TypUctuEnum.Podrozvahový;
                                }
                                else
                                { lnTypUctu = TypUctuEnum.AktivníIPasivní; }
                            }

                            // The account is marked as saldo only when the SALDO cell trims to P,
                            // Z, J or M. Without the column, or with any other value, the flag is
                            // false, and that also clears the flag on an existing account that is
                            // re-imported.
                            if (i_ColSaldo >= 0)
                            {
                                string lcRozliseniSaldo = "";
                                cellValue = worksheet.Cells[iRadek, i_ColSaldo].Value;
                                if (cellValue.IsText)
                                {
                                    lcRozliseniSaldo = cellValue.TextValue?.Trim();
                                }

                                if (lcRozliseniSaldo == "P" || lcRozliseniSaldo == "Z" || lcRozliseniSaldo == "J" || lcRozliseniSaldo == "M")
                                    lbJeSaldokontni = true;
                            }

                            // New accounts get their code and a group looked up from the first two
                            // characters of the code. Existing accounts keep their group.
                            Ucet g_ucet_Object = ucetXPC.Cast<Ucet>().FirstOrDefault(x => x.Kod == lcUcet);
                            if ((g_ucet_Object == null))
                            {
                                g_ucet_Object = new Ucet(datovyProstor);
                                ucetXPC.Add(g_ucet_Object);

                                g_ucet_Object.Kod = lcUcet;
                                g_ucet_Object.Skupina = UctovaSkupina.DejSkupinuPodleKodu(g_ucet_Object.Kod.Substring(0, 2), datovyProstor);
                            }

                            // Type, name and saldo flag are overwritten on every matching row, so
                            // when a code appears twice the last row wins.
                            g_ucet_Object.Typ = lnTypUctu;
                            g_ucet_Object.Nazev = lcNazev;
                            g_ucet_Object.JeSaldokontni = lbJeSaldokontni;
                        }
                    }

            // je v účetním programu nutno přidat povinný počáteční účet 701
            Ucet g_ucet_Object_pocatecni = ucetXPC.Cast<Ucet>().FirstOrDefault(x => x.Kod == "701000");
            // Account 701000 is created only if it is absent, with a fixed name and its group, and
            // an existing one is left unchanged. It is the counter account for every
            // opening-balance entry in the second pass.
            if ((g_ucet_Object_pocatecni == null))
            {
                g_ucet_Object_pocatecni = new Ucet(datovyProstor);
                g_ucet_Object_pocatecni.Kod = "701000";
                g_ucet_Object_pocatecni.Nazev = "Počáteční účet rozvažný";
                g_ucet_Object_pocatecni.Skupina = UctovaSkupina.DejSkupinuPodleKodu(g_ucet_Object_pocatecni.Kod.Substring(0, 2), datovyProstor);
                ucetXPC.Add(g_ucet_Object_pocatecni);
            }

            bool savedOsnova = false;

            // The first save commits the chart of accounts before any balances are read. If it
            // fails, the error is appended and the balance pass never runs. "OK" is appended
            // without a separator.
            if (datovyProstor.Save(true))
            {
                protokol += $"OK";
                savedOsnova = true;
            }
            else
            {
                protokol += $"Chyba při uložení dat{Environment.NewLine}{datovyProstor.Exception.Message}";
                return;
            }

            // Without both the MD and DAL columns, the import ends after the chart of accounts,
            // and the first "OK" is the only status.
            if (savedOsnova && i_ColMD >= 0 && i_ColDAL >= 0)
            {
                ObecnyUcetniDoklad ucetniDoklad = null;
                int ui_Zapis = 0;

                // One document holds all opening balances. It is dated to the first day of
                // radaUD's fiscal year.
                if (radaUD != null && g_ucet_Object_pocatecni != null)
                {
                    ucetniDoklad = Doklad.Poridit(radaUD) as ObecnyUcetniDoklad;
                    ucetniDoklad.Datum = radaUD.UcetniRok.DatumOd;
                    ucetniDoklad.Popis = "Počáteční stav";
                }




                // Reached when radaUD is null. The chart of accounts saved above remains saved.
                if (ucetniDoklad == null)
                {
                    protokol += $"Chyba při vytvoření účetního dokladu";



                    return;
                }

                // All entries are assigned to the fiscal-year month whose Cislo is 0, or to null
                // if that year has no such month.
                var mesic = radaUD.UcetniRok.UcetniMesice.FirstOrDefault(x => x.Cislo == 0);


                // These hold the counter entries on 701000. There is one per currency and side,
                // and each is found again in the document for every row.
                UcetniZapis zapis701md = null;
                UcetniZapis zapis701dal = null;


                // The second pass has no length or name filter: any non-empty code is looked up in
                // ucetXPC. A code that is neither imported nor already stored is reported and its
                // row is skipped.
                for (int iRadek = i_start; iRadek < iMax; iRadek++)
                {
                    lcUcet = "";
                    lnTypUctu = TypUctuEnum.AktivníIPasivní;
                    lcMena = "";
                    lcNazev = "";
                    lcTypUctu = "";
                    g_Mena = null;
                    lnKurz = 0;
                    lnSaldoDAL = default;
                    lnSaldoMD = default;
                    lnSaldoMDCM = default;
                    lnSaldoDALCM = default;
                    lcSaldo = "";
                    lcPolozka = "";
                    lcVS = "";
                    ldZDN = System.DateTime.MinValue;
                    ldSplatna = System.DateTime.MinValue;
                    lcFirmaIco = "";
                    lcFirmaNazev = "";
                    lcCisloBU = "";



                    CellValue cellValue;

                    cellValue = worksheet.Cells[iRadek, i_ColUcet].Value;

                    if (cellValue.IsText)
                    {
                        lcUcet = cellValue.TextValue;
                    }
                    else if (cellValue.IsNumeric)
                    {
                        var numericValue = cellValue.NumericValue;
                        lcUcet = numericValue.ToString(); // někdy může být v excelu údaj číselný
                    }


                    if (!string.IsNullOrEmpty(lcUcet))
                    {
                        Ucet g_ucet_Object = ucetXPC.Cast<Ucet>().FirstOrDefault(x => x.Kod == lcUcet);

                        if (g_ucet_Object == null)
                        {
                            // Each unknown account adds its own line to protokol, and the import
                            // continues with the next row.
                            protokol += $"Účet {lcUcet} nenalezen v osnově{Environment.NewLine}";
                            continue;
                        }

                        if (i_ColMena >= 0)
                        {
                            cellValue = worksheet.Cells[iRadek, i_ColMena].Value;
                            if (cellValue.IsText)
                            {
                                lcMena = cellValue.TextValue;
                            }
                            else if (cellValue.IsNumeric)
                            {
                                var numericValue = cellValue.NumericValue;
                                lcMena = numericValue.ToString();
                            }

                            if (!string.IsNullOrWhiteSpace(lcMena))
                                g_Mena = menyXPC.Cast<Mena>().FirstOrDefault(x => x.Kod == lcMena);

                        }

                        if (g_Mena == null)
                        {
                            g_Mena = narodniMena;
                        }

                        if (i_ColKurz >= 0)
                        {
                            cellValue = worksheet.Cells[iRadek, i_ColKurz].Value;
                            if (cellValue.IsNumeric)
                            {
                                lnKurz = cellValue.NumericValue;
                            }
                        }

                        if (lnKurz == 0)
                        {
                            lnKurz = 1.0; // CZK
                        }


                        // MD and DAL hold domestic-currency amounts. A non-numeric or empty cell
                        // leaves 0, and a side with 0 creates no entry below.
                        cellValue = worksheet.Cells[iRadek, i_ColMD].Value;
                        if (cellValue.IsNumeric)
                        {
                            lnSaldoMD = Convert.ToDecimal(cellValue.NumericValue);
                        }

                        cellValue = worksheet.Cells[iRadek, i_ColDAL].Value;
                        if (cellValue.IsNumeric)
                        {
                            lnSaldoDAL = Convert.ToDecimal(cellValue.NumericValue);
                        }

                        if (i_ColMD_CM >= 0)
                        {
                            cellValue = worksheet.Cells[iRadek, i_ColMD_CM].Value;
                            if (cellValue.IsNumeric)
                            {
                                lnSaldoMDCM = Convert.ToDecimal(cellValue.NumericValue);
                            }
                        }

                        if (i_ColDAL_CM >= 0)
                        {
                            cellValue = worksheet.Cells[iRadek, i_ColDAL_CM].Value;
                            if (cellValue.IsNumeric)
                            {
                                lnSaldoDALCM = Convert.ToDecimal(cellValue.NumericValue);
                            }
                        }

                        // When a foreign MD amount is given and there is no KURZ column, the rate
                        // is derived from it: MD 2500 with MD_CM 100 gives 25. Otherwise MD_CM is
                        // derived from the rate: MD 1000 at rate 25 gives 40.00, and at the
                        // default rate 1 MD_CM equals MD.
                        if (lnSaldoMDCM != 0)
                        {
                            if (i_ColKurz < 0) // v Excelu se zahraničním nenavazovaly na kurz, kurz si dopočítávám
                            {
                                lnKurz = Convert.ToDouble(AXMath.Round(lnSaldoMD / lnSaldoMDCM, 4));
                            }
                        }
                        else
                        {
                            lnSaldoMDCM = AXMath.Round(lnSaldoMD / Convert.ToDecimal(lnKurz), 2);
                        }

                        // The rate is derived from DAL only when there is no KURZ column and MD is
                        // zero: DAL 2600 with DAL_CM 100 gives 26. Otherwise DAL_CM is computed
                        // with the current rate, which may already have been derived from MD
                        // above.
                        if (lnSaldoDALCM != 0)
                        {
                            if (i_ColKurz < 0 && lnSaldoMD == 0) //když není v MD, tak kurz dopočítávám z dalu v cizí měně
                            {
                                lnKurz = Convert.ToDouble(AXMath.Round(lnSaldoDAL / lnSaldoDALCM, 6));
                            }
                        }
                        else
                        {
                            lnSaldoDALCM = AXMath.Round(lnSaldoDAL / Convert.ToDecimal(lnKurz), 2);
                        }

                        // Absent columns leave the reset values: empty strings and
                        // DateTime.MinValue for the two dates.
                        if (i_ColSaldo >= 0) { lcSaldo = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColSaldo].Value, true); }
                        if (i_ColVS >= 0) { lcVS = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColVS].Value, true); }
                        if (i_ColPolozka >= 0) { lcPolozka = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColPolozka].Value, true); }
                        if (i_ColZNE >= 0) { ldZDN = dejHodnotuDateZBunky(worksheet.Cells[iRadek, i_ColZNE].Value); }
                        if (i_ColSplatna >= 0) { ldSplatna = dejHodnotuDateZBunky(worksheet.Cells[iRadek, i_ColSplatna].Value); }
                        if (i_ColFirmaIco >= 0) { lcFirmaIco = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColFirmaIco].Value, true); }
                        if (i_ColFirmaNazev >= 0) { lcFirmaNazev = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColFirmaNazev].Value, true); }
                        if (i_ColBU >= 0) { lcCisloBU = dejHodnotuStringZBunky(worksheet.Cells[iRadek, i_ColBU].Value, true); }

                       

                        // A saldo item is attached only for accounts flagged as saldo and only for
                        // SALDO "P" or "Z". J and M leave polozkaSalda null, so those rows get
                        // plain entries without a movement.
                        PolozkaSaldokonta polozkaSalda = null;
                        if (g_ucet_Object.JeSaldokontni)
                        {
                            // The item key is "P" plus POLOZKA, else "P" plus VS, else "Pxxx". For
                            // example, POLOZKA "123" gives "P123". All receivables with neither
                            // value share the single "Pxxx" item.
                            if (lcSaldo == "P")        //pohledávka
                            {
                                if (!string.IsNullOrWhiteSpace(lcPolozka))
                                {
                                    lcPolozka = "P" + lcPolozka;
                                }
                                else if (!string.IsNullOrWhiteSpace(lcVS))
                                {
                                    lcPolozka = "P" + lcVS;
                                }
                                else
                                {
                                    lcPolozka = "Pxxx";
                                }


                                // A found item, whether loaded from the database or created
                                // earlier in this run, is reused as is; its dates, company and
                                // rate are not updated from this row.
                                if (polozkySalda.TryGetValue((lcPolozka, DruhPolozkySaldaEnum.Pohledávka_z_fakturace), out PolozkaSaldokonta ps))
                                {
                                    polozkaSalda = ps;
                                }
                                else
                                {
                                    polozkaSalda = new PolozkaSaldokonta(datovyProstor);
                                    polozkaSalda.Polozka = lcPolozka;
                                    polozkaSalda.VariabilniSymbol = lcVS;
                                    polozkaSalda.Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace;
                                    polozkaSalda.DatumZapisu = ldZDN;
                                    polozkaSalda.DatumSplatnosti = ldSplatna;

                                    // The company is matched by exact ICO first. Only when ICO is
                                    // blank is it matched by a name that starts with FIRMANAZEV of
                                    // at least five characters, taking the first match. An ICO
                                    // with no match leaves Subjekt null, while NazevSubjektu still
                                    // takes the sheet's name.
                                    Firma firma = null;
                                    if (!string.IsNullOrWhiteSpace(lcFirmaIco))
                                    {
                                        firma = datovyProstor.Query<Firma>().Where(x => x.Ico == lcFirmaIco).FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrWhiteSpace(lcFirmaNazev) && lcFirmaNazev.Length >= 5)
                                    {
                                        firma = datovyProstor.Query<Firma>().Where(x => x.Nazev.IndexOf(lcFirmaNazev) == 0).FirstOrDefault();
                                    }
                                    polozkaSalda.Subjekt = firma;
                                    polozkaSalda.NazevSubjektu = lcFirmaNazev;
                                    polozkaSalda.Ucet = g_ucet_Object;
                                    polozkaSalda.Mena = g_Mena;
                                    polozkaSalda.KurzMeny = Convert.ToSingle(lnKurz);

                                    // Registering the new item lets later rows with the same key
                                    // add to it instead of creating a duplicate.
                                    polozkySalda.Add((lcPolozka, DruhPolozkySaldaEnum.Pohledávka_z_fakturace), polozkaSalda);
                                }
                            }

                            // Payables mirror receivables with the "Z" prefix and the Závazek
                            // kind. They also take the BU number when one is given.
                            if (lcSaldo == "Z")
                            {
                                if (!string.IsNullOrWhiteSpace(lcPolozka))
                                {
                                    lcPolozka = "Z" + lcPolozka;
                                }
                                else if (!string.IsNullOrWhiteSpace(lcVS))
                                {
                                    lcPolozka = "Z" + lcVS;
                                }
                                else
                                {
                                    lcPolozka = "Zxxx";
                                }


                                if (polozkySalda.TryGetValue((lcPolozka, DruhPolozkySaldaEnum.Závazek_z_fakturace), out PolozkaSaldokonta zs))
                                {
                                    polozkaSalda = zs;
                                }
                                else
                                {
                                    polozkaSalda = new PolozkaSaldokonta(datovyProstor);

                                    polozkaSalda.Polozka = lcPolozka;
                                    polozkaSalda.VariabilniSymbol = lcVS;
                                    polozkaSalda.Druh = DruhPolozkySaldaEnum.Závazek_z_fakturace;
                                    polozkaSalda.DatumZapisu = ldZDN;
                                    polozkaSalda.DatumSplatnosti = ldSplatna;

                                    Firma firma = null;
                                    if (!string.IsNullOrWhiteSpace(lcFirmaIco))
                                    {
                                        firma = datovyProstor.Query<Firma>().Where(x => x.Ico == lcFirmaIco).FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrWhiteSpace(lcFirmaNazev) && lcFirmaNazev.Length >= 5)
                                    {
                                        firma = datovyProstor.Query<Firma>().Where(x => x.Nazev.IndexOf(lcFirmaNazev) == 0).FirstOrDefault();
                                    }
                                    polozkaSalda.Subjekt = firma;
                                    polozkaSalda.NazevSubjektu = lcFirmaNazev;
                                    polozkaSalda.Ucet = g_ucet_Object;
                                    polozkaSalda.Mena = g_Mena;
                                    polozkaSalda.KurzMeny = Convert.ToSingle(lnKurz);
                                    if (!string.IsNullOrWhiteSpace(lcCisloBU))
                                    {
                                        polozkaSalda.CisloBU = lcCisloBU;
                                    }
                                    polozkySalda.Add((lcPolozka, DruhPolozkySaldaEnum.Závazek_z_fakturace), polozkaSalda);
                                }
                            }
                        }

                      

                        // A non-zero MD amount posts a detail line on the MD side of the row's
                        // account. Its counter entry is the row-0 DAL-side line on 701000 for the
                        // same currency, created when first needed. For example, all CZK rows
                        // share Zapis 0, and the first EUR row opens Zapis 1.
                        if (lnSaldoMD != decimal.Zero)
                        {
                            zapis701dal = ucetniDoklad.UcetniZapisy.Where(
                                x => x.Radek == 0 &&
                                (int)x.Strana == (int)StranaObratuUctuEnum.Dal &&
                                x.Mena.Oid == g_Mena.Oid).FirstOrDefault();

                            // The counter entry takes its rate from the first row of its currency;
                            // later rows of that currency do not change it.
                            if (zapis701dal == null)
                            {
                                zapis701dal = new UcetniZapis(datovyProstor);
                                zapis701dal.Doklad = ucetniDoklad;
                                zapis701dal.Zapis = ui_Zapis++;
                                zapis701dal.Radek = 0;
                                zapis701dal.Datum = radaUD.UcetniRok.DatumOd;
                                zapis701dal.UcetniMesic = mesic;
                                zapis701dal.Strana = StranaObratuUctuEnum.Dal;
                                zapis701dal.Ucet = g_ucet_Object_pocatecni;
                                zapis701dal.Mena = g_Mena;
                                zapis701dal.KurzMeny = Convert.ToSingle(lnKurz);
                            }

                            int iRadkuSoucet = 0;
                            iRadkuSoucet = ucetniDoklad.UcetniZapisy.Where(x => x.Strana == StranaObratuUctuEnum.MD && x.Zapis == zapis701dal.Zapis).Max(x => (int?)x.Radek) ?? 0;

                            UcetniZapis zapis = new UcetniZapis(datovyProstor);
                            zapis.Radek = iRadkuSoucet + 1;
                            zapis.Doklad = ucetniDoklad;
                            zapis.Zapis = zapis701dal.Zapis;
                            zapis.Datum = radaUD.UcetniRok.DatumOd;
                            zapis.UcetniMesic = mesic;
                            zapis.Strana = StranaObratuUctuEnum.MD;
                            zapis.Ucet = g_ucet_Object;
                            zapis.Mena = g_Mena;
                            zapis.KurzMeny = Convert.ToSingle(lnKurz);
                            // The movement carries the foreign-currency amount, is dated with the
                            // row's ZDN date, and is tied to the document through its GUID.
                            if (g_ucet_Object.JeSaldokontni && polozkaSalda != null)
                            {
                                PohybSaldokonta pohybSaldokonta = new PohybSaldokonta(datovyProstor);
                                pohybSaldokonta.PolozkaSalda = polozkaSalda;
                                pohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                pohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                                pohybSaldokonta.Castka = lnSaldoMDCM;
                                pohybSaldokonta.Datum = ldZDN;
                                pohybSaldokonta.Objekt = ucetniDoklad.GUID;
                                zapis.PohybSalda = pohybSaldokonta;
                                zapis.VlastniPohybSalda = true;
                                zapis.PolozkaSalda = polozkaSalda;

                                // On a receivable the MD amount is the prescription and adds to the
                                // item's prescribed amount. On a payable the MD amount is recorded
                                // as a payment.
                                if (lcSaldo == "P")
                                {

                                    polozkaSalda.CastkaPredpis += lnSaldoMDCM;
                                    pohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                    pohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                                }
                                if (lcSaldo == "Z")
                                {
                                    pohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    pohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                                }
                            }
                            // Castka holds the foreign-currency amount and CastkaKC the domestic
                            // one. At rate 1 both hold the same value.
                            zapis.Castka = lnSaldoMDCM;
                            zapis.CastkaKC = lnSaldoMD;
                        }

                        // A non-zero DAL amount is handled the same way with the sides swapped:
                        // the detail line is on DAL, and the counter entry is the row-0 MD-side
                        // line on 701000 for the currency. A row with both MD and DAL produces two
                        // detail lines.
                        if (lnSaldoDAL != decimal.Zero)
                        {
                            zapis701md = ucetniDoklad.UcetniZapisy.Where(x => x.Radek == 0 && x.Strana == StranaObratuUctuEnum.MD && x.Mena.Oid == g_Mena.Oid).FirstOrDefault();

                            if (zapis701md == null)
                            {
                                zapis701md = new UcetniZapis(datovyProstor);
                                zapis701md.Doklad = ucetniDoklad;
                                zapis701md.Zapis = ui_Zapis++;
                                zapis701md.Radek = 0;
                                zapis701md.Datum = radaUD.UcetniRok.DatumOd;
                                zapis701md.UcetniMesic = mesic;
                                zapis701md.Strana = StranaObratuUctuEnum.MD;
                                zapis701md.Ucet = g_ucet_Object_pocatecni;
                                zapis701md.Mena = g_Mena;
                                zapis701md.KurzMeny = Convert.ToSingle(lnKurz);
                            }

                            int iRadkuSoucet = 0;
                            // Numbering counts only DAL-side lines in this Zapis, so DAL details
                            // start at 1 under their own counter entry.
                            iRadkuSoucet = ucetniDoklad.UcetniZapisy.Where(x => x.Strana == StranaObratuUctuEnum.Dal && x.Zapis == zapis701md.Zapis).Max(x => (int?)x.Radek) ?? 0;

                            UcetniZapis zapis = new UcetniZapis(datovyProstor);
                            zapis.Radek = iRadkuSoucet + 1;
                            zapis.Doklad = ucetniDoklad;
                            zapis.Zapis = zapis701md.Zapis;
                            zapis.Datum = radaUD.UcetniRok.DatumOd;
                            zapis.UcetniMesic = mesic;
                            zapis.Strana = StranaObratuUctuEnum.Dal;
                            zapis.Ucet = g_ucet_Object;
                            zapis.Mena = g_Mena;
                            zapis.KurzMeny = Convert.ToSingle(lnKurz);
                            if (g_ucet_Object.JeSaldokontni && polozkaSalda != null)
                            {
                                PohybSaldokonta pohybSaldokonta = new PohybSaldokonta(datovyProstor);
                                pohybSaldokonta.PolozkaSalda = polozkaSalda;
                                pohybSaldokonta.Castka = lnSaldoDALCM;
                                // DAL movements use the document date, whereas MD movements use
                                // the row's ZDN date.
                                pohybSaldokonta.Datum = zapis.Datum;
                                pohybSaldokonta.Objekt = ucetniDoklad.GUID;
                                zapis.PohybSalda = pohybSaldokonta;
                                zapis.VlastniPohybSalda = true;
                                zapis.PolozkaSalda = polozkaSalda;

                                // On a receivable the DAL amount is recorded as a payment. On a
                                // payable it is the prescription and adds to the prescribed amount.
                                if (lcSaldo == "P")
                                {
                                    pohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    pohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
                                }

                                if (lcSaldo == "Z")
                                {
                                    pohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                    pohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;

                                    polozkaSalda.CastkaPredpis += lnSaldoDALCM;
                                }
                            }
                            zapis.Castka = lnSaldoDALCM;
                            zapis.CastkaKC = lnSaldoDAL;
                        }
                    }


                }

                // The second save commits the document, its entries, the new saldo items and the
                // movements together. On failure the error text is appended.
                if (datovyProstor.Save(true))
                {
                    protokol += $"OK";
                }
                else
                {
                    protokol += $"Chyba při uložení dat{Environment.NewLine}{datovyProstor.Exception.Message}";
                    return;
                }

            }
        }
        else
        {
            // Reached when the workbook has no first worksheet. No data is read or saved.
            protokol += $"Chyba při otevření souboru";
        }
    }


    

    #endregion

}

#endregion
