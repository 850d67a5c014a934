/*
 * Turns bank statement files and per-line breakdown files into bank document rows. Most entry
 * points follow the same steps: append a heading to the protocol text, call a loader that returns
 * JePlatne, Chyby and Data, and on invalid input copy the errors into the protocol and return
 * false; otherwise they pass the data to an import routine and return true. The flat-file
 * breakdown method parses its file itself. It finds the block that matches the parent row, creates
 * child rows and adds a fee row. The spreadsheet helpers map header text to column indexes, then
 * read each data row into typed records and collect errors per row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using Torravio.Model;
using System.Text;


namespace Alvilia.Aplikace
{
    public static partial class BLBanka
    {
        #region pomocné metody
        /// <summary>
        /// Collects the digits of sLongString in order, skips every other character, and stops once
        /// iLimitNumbers digits have been taken. For example, "VS: 12-34-56" with a limit of 4
        /// gives "1234". The counter only grows on digits and is tested for equality, so a limit of
        /// zero or below never stops the loop and every digit is returned. A null string throws in
        /// the foreach.
        /// </summary>
        private static string GetNumberFromStringCore(string sLongString, int iLimitNumbers)
        {
            string _retVal = "";
            int _iCnt = 0;
            foreach (char c in sLongString)
            {
                if (char.IsDigit(c) == true)
                {
                    _retVal += c;
                    _iCnt++;
                    // The limit is checked inside the digit branch, so only digits count toward
                    // it, not the characters skipped in between.
                    if (_iCnt == iLimitNumbers)
                    {
                        break;
                    }
                }
            }
            return _retVal;
        }

        /// <summary>
        /// Returns the text that follows the first "/VS", up to the next '/'. If no '/' follows, it
        /// stops at the next space, and if neither follows, at the end of the text. It returns null
        /// when the marker is absent. For example, "PLATBA/VS12345/SS9" gives "12345". A later '/'
        /// wins over a nearer space, so "/VS12 ab/c" gives "12 ab".
        /// </summary>
        private static string ZiskatVSCore(string text)
        {
            int startIndex = text.IndexOf("/VS");
            if (startIndex != -1)
            {
                startIndex += 3; // Posun za "/VS"
                int endIndex = text.IndexOf("/", startIndex);
                if (endIndex == -1)
                {
                    endIndex = text.IndexOf(" ", startIndex);
                }
                if (endIndex == -1)
                {
                    endIndex = text.Length; // ničím neukončen - konec řetězce
                }
                // When the marker ends the text, startIndex equals text.Length and the result is
                // an empty string, not null.
                string extractedValue = text.Substring(startIndex, endIndex - startIndex);
                return extractedValue;
            }
            return null;
        }

        /// <summary>
        /// Cuts value to its first length characters when it is longer, otherwise returns it
        /// unchanged. For example, "ABCDEF" with 4 gives "ABCD". A null value throws on the Length
        /// access.
        /// </summary>
        private static string TruncateCore(string value, int length )
        {
            if (value.Length > length)
            {
                return   value.Substring(0, length);
            }
            else
                return value;
        }
        #endregion


        #region Import FIO

        /// <summary>
        /// Loads the XML statement through NactiDataVypisuFio, passing operativa and the optional
        /// jenTransakceID and novyVS filters through unchanged. It imports into bankovniDoklad only
        /// when loading succeeds. CisloDokladuOperativy is used only by the import step. Protokol
        /// is passed by ref, so the caller's text keeps every heading and error appended here.
        /// </summary>
        private static bool NactiPohybyFioXMLCore(BankovniDoklad bankovniDoklad, string jmenoSouborXML, ref string Protokol, bool operativa, long CisloDokladuOperativy, string jenTransakceID = null, string novyVS = null)
        {
            // The heading is appended before loading, so the protocol names this import even when
            // loading fails right after.
            Protokol = PripojDoProtokolu(Protokol, $"Načtení bankovního výpisu FIO" + Environment.NewLine);

            var nacteni = NactiDataVypisuFio(jmenoSouborXML, operativa, jenTransakceID, novyVS);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            ImportujDataVypisuFio(bankovniDoklad, nacteni.Data, operativa, CisloDokladuOperativy, ref Protokol);
            return true;
        }

        #endregion

        #region Import SEPA XML formatu - SBA - Supercash

        /// <summary>
        /// Same load-validate-import sequence as the XML import above, but the loader takes only
        /// the file name and no filtering options.
        /// </summary>
        private static bool NactiPohybySBAXMLCore(BankovniDoklad bankovniDoklad, string jmenoSouborXML, ref string Protokol)
        {
            Protokol = PripojDoProtokolu(Protokol, $"Načtení bankovního výpisu SEPA" + Environment.NewLine);

            var nacteni = NactiDataVypisuSba(jmenoSouborXML);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            ImportujDataVypisuSba(bankovniDoklad, nacteni.Data, ref Protokol);
            return true;
        }
       

        #endregion

        #region Rozpisy spedice Schenker

        /// <summary>
        /// Loads the CSV breakdown with the parent row's Strana passed to the loader. The loaded
        /// rows are attached under radekBV through ImportujRadkyRozpisu, with both flags false.
        /// </summary>
        private static bool NactiRozpisShenkerCore(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        {
            Protokol = PripojDoProtokolu(Protokol, $"Načtení rozpisu Schenker{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}");

            var nacteni = NactiDataSchenker(jmenoSouborCSV, radekBV.Strana);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            ImportujRadkyRozpisu(radekBV, nacteni.Data.Radky, false, false);
            return true;
        }
        #endregion

        #region Rozpisy platební KB - GPE

        /// <summary>
        /// Parses a flat text file in which each line's record type is its first two characters and
        /// its fields are separated by '"'. A first pass looks for a zero amount on lines starting
        /// with "83". If exactly one such line exists, the whole file is imported without matching.
        /// Otherwise the method looks for the "83" line whose symbol, amount and currency match
        /// radekBV, and imports the detail lines of that block as child rows. Fees from the detail
        /// lines are summed into one extra row. The result is false after any caught row error.
        /// </summary>
        private static bool NactiRozpisGlobalPaymentCore(RadekBankovnihoDokladu radekBV, string jmenoSouborFLAT, ref string Protokol)
        {
            bool ok = true;
            DatovyProstor dp = radekBV.DatovyProstor;

            DruhPohybuBanky dp_Dane_Ostatni_Prijem = dp.Query<DruhPohybuBanky>()
                .Where(x => (x.Strana == StranaBankovniTransakceEnum.Příjem && x.JeUhradaSalda))
                .FirstOrDefault();
            DruhPohybuBanky dp_Dane_Ostatni_Vydej = dp.Query<DruhPohybuBanky>()
                .Where(x => (x.Strana == StranaBankovniTransakceEnum.Výdej && x.JeUhradaSalda))
                .FirstOrDefault();

            if (Protokol == null)
            {
                Protokol = "";
            }
            Protokol = Protokol + string.Format("Načtení rozpisu GPE{0}Zdrojový soubor: {1}{0}{0}", Environment.NewLine, jmenoSouborFLAT);

            // Encoding.ASCII replaces every non-ASCII byte with '?', so accented characters in
            // descriptions do not survive the read.
            string[] vstupni = File.ReadAllLines(jmenoSouborFLAT, Encoding.ASCII);

            string txt_Mena = "";
            string vs = radekBV.VariabilniSymbol ?? "";
            decimal castka = radekBV.Castka;
            decimal celkova_poplatek = 0;
            Mena NarodniMena = dp.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            int index = 0;
            int i_celkove_pocet = 0;
            int celk_pocet_row_txt = vstupni.Count();
            bool nenalezeno = false;
            // For each "83" line, field 2 is read as an amount. The first zero sets nenalezeno,
            // which later triggers a dialog, and stops the scan. A non-zero amount sets ok to
            // false, which the later steps overwrite.
            foreach (var item in vstupni)
            {

                if (item.StartsWith("83"))
                {
                    if (item.Split('"')[2].GetValue<decimal>() == 0)
                    {
                        nenalezeno = true;
                        ok = true;
                        break;
                    }
                    ok = false;
                }
            }
            // Exactly one "83" line switches to single mode: the symbol, amount and currency
            // checks are skipped, and every detail line in the file is taken.
            var jeden_radek = vstupni.Count(l => l.StartsWith("83")) == 1;
            bool vstup_ok = true;
            if (jeden_radek == true)
            {
                // In single mode i_celkove_pocet stays 0, so the import loop below starts at the
                // first line of the file.
                vstup_ok = false;
                ok = true;
            }
            else
            {
                // Tracks the currency of the most recent "61" line and tests each "83" line
                // against it. On a match the loop breaks before i_celkove_pocet is incremented, so
                // the counter ends at the index of the matching line. For example, lines [61, 83
                // other, 24, 61, 83 match] leave it at 4.
                foreach (var item in vstupni)
                {
                    if (item.StartsWith("61"))
                    {
                        // Characters 3 to 5 hold the currency code. "CZK" is rewritten to "Kč" so
                        // it can be compared with the document's Mena.Kod.
                        txt_Mena = item.Substring(3, 3);
                        if (txt_Mena == "CZK")
                        {
                            txt_Mena = "Kč";
                        }
                    }
                    if (item.StartsWith("83"))
                    {
                        if (vstup_ok == true)
                        {
                            string[] file_array = null;
                            file_array = item.Split('"');

                            // Both symbols lose their leading zeros before comparison, so "000123"
                            // matches "123". The amount must equal radekBV.Castka exactly as a
                            // decimal.
                            if (file_array[1].TrimStart('0') == vs.TrimStart('0') && file_array[2].GetValue<decimal>() == castka
                                && radekBV.Doklad.Mena.Kod == txt_Mena)
                            {
                                vstup_ok = false;
                                ok = true;
                                break;
                            }
                            ok = false;
                        }
                    }
                    i_celkove_pocet++;
                }
            }

            // vstup_ok is false either in single mode or after a match was found in multi mode. In
            // both cases the lines from i_celkove_pocet onward are imported.
            if (vstup_ok == false)
            {
                for (int i = i_celkove_pocet; i < vstupni.Count(); i++)
                {
                    string line = vstupni[i];
                    // The first iteration is skipped: that is the matched "83" line itself, or the
                    // first line of the file in single mode.
                    if (index == 0)
                    {
                        index++;
                        continue;
                    }
                    index++;
                    // The progress text shows the iteration count against the total line count of
                    // the whole file, not against the number of lines left from the start
                    // position.
                    SupervisorCore.ShowWaitWindow($"Načtení {index}/{celk_pocet_row_txt}");
                    if (string.IsNullOrWhiteSpace(line) == false)
                    {
                        if (line.Substring(0, 2) == "61")
                        {
                            string txt_Mena_radek = line.Substring(3, 3);
                            if (txt_Mena_radek == "CZK")
                            {
                                txt_Mena_radek = "Kč";
                            }
                            // In multi mode a "61" line with a different currency ends the block.
                            // A "61" line with the same currency lets the loop continue. Single
                            // mode never breaks here.
                            if (jeden_radek == false && txt_Mena_radek != txt_Mena)
                            {
                                break;
                            }
                        }

                        // Only records of types 24, 21 and 25 become child rows. Every other
                        // record type is passed over.
                        if (line.Substring(0, 2) == "24" || line.Substring(0, 2) == "21" || line.Substring(0, 2) == "25")
                        {

                            string[] file_array = null;
                            file_array = line.Split('"');

                            // In multi mode a detail line must also carry the same symbol, with
                            // leading zeros ignored, as the parent row.
                            if (jeden_radek == true || file_array[1].TrimStart('0') == vs.TrimStart('0'))
                            {
                                string row_Id = "";
                                string row_Popis = "";
                                string row_Protistrana = "";
                                decimal row_částka;
                                row_částka = 0;

                                try
                                {
                                    // Field 3 holds the payment date. The fee is added to
                                    // celkova_poplatek before the MinValue check below, so a row
                                    // skipped for its date still counts toward the fee total.
                                    DateTime value_datumuhrady = (file_array[3].GetValue<DateTime>());
                                    
                                    // Type 25 lines have their own layout: ID in field 6, text in
                                    // 4, counterparty in 5, amount in 7 and fee in 8. Types 21 and
                                    // 24 put the ID in 4, text in 5, amount in 6 and fee in 7,
                                    // with the counterparty in field 10 only when the line has
                                    // more than 10 fields.
                                    if (line.Substring(0, 2) == "25")
                                    {
                                        row_Id = file_array[6];
                                        row_Popis = file_array[4];
                                        row_Protistrana = (file_array[5].TrimStart('0'));
                                        row_částka = file_array[7].GetValue<decimal>();
                                        celkova_poplatek += file_array[8].GetValue<decimal>();

                                    }
                                    else
                                    {
                                        row_Id = file_array[4];
                                        row_Popis = file_array[5];
                                        row_Protistrana = "";
                                        if (file_array.Length > 10)
                                        {
                                            row_Protistrana = (file_array[10].TrimStart('0'));
                                        }
                                        row_částka = file_array[6].GetValue<decimal>();
                                        celkova_poplatek += file_array[7].GetValue<decimal>();

                                    }


                                    if (value_datumuhrady == DateTime.MinValue)
                                        continue;


                                    // The new row is added to the parent document's Radky, linked
                                    // to radekBV through RozpisParent, and the parent is flagged
                                    // MaRozpis.
                                    RadekBankovnihoDokladu radek_rozpis = new RadekBankovnihoDokladu(dp);
                                    radekBV.Doklad.Radky.Add(radek_rozpis);
                                    radek_rozpis.RozpisParent = radekBV;
                                    radekBV.MaRozpis = true;
                                    radek_rozpis.RadekVypisu = radekBV.RadekVypisu;
                                    // The order number is the highest PoradiVRozpisu among rows
                                    // already under this parent, plus 1. With siblings numbered 1,
                                    // 2 and 3 the new row gets 4. With no siblings, the null
                                    // maximum becomes 0 and the row gets 1.
                                    radek_rozpis.PoradiVRozpisu = radekBV.Doklad.Radky.Where(x => x.RozpisParent != null && x.RozpisParent == radekBV).Max(x => (int?)x.PoradiVRozpisu).GetValueOrDefault() + 1;
                                    radek_rozpis.Datum = radekBV.Datum;
                                    radek_rozpis.Strana = radekBV.Strana;
                                    radek_rozpis.KurzMeny = radekBV.KurzMeny;
                                    radek_rozpis.Castka = row_částka;
                                    string var_pro_zapis = "";
                                    // Only a non-empty counterparty marks the row JeUhradaSalda
                                    // and is stored as its variable symbol, cut to 90 characters.
                                    // Otherwise VariabilniSymbol is left unset.
                                    if (row_Protistrana.Length > 0)
                                    {
                                        var_pro_zapis = row_Protistrana;
                                        radek_rozpis.JeUhradaSalda = true;
                                        radek_rozpis.VariabilniSymbol = Truncate(var_pro_zapis, 90);
                                    }
                                    radek_rozpis.IDBankovniTransakce = row_Id;
                                    radek_rozpis.Text = row_Popis;

                                }
                                catch (Exception ex)
                                {
                                    // Any failure while reading fields or creating the row is
                                    // written to the protocol together with the raw line, sets ok
                                    // to false, and processing moves on to the next line.
                                    Protokol = Protokol + string.Format("Neočekávaná chyba u řádku {0} : {1}", line, ex.Message) + Environment.NewLine;
                                    ok = false;
                                }
                            }
                        }
                    }
                }

                // A negative fee total produces one extra row on the Výdej side, with the fees as
                // a positive amount.
                if (celkova_poplatek < 0)
                {
                    try
                    {
                        decimal max_poplatek = 2.5m; // v procentech
                        // The percentage is the fees divided by the gross amount, castka plus the
                        // fees. For example, castka 975 and celkova_poplatek -25 give 25 / 1000 *
                        // 100 = 2.5. When castka minus celkova_poplatek is zero, the division
                        // throws and the catch below reports it.
                        decimal poplatek_procento = ((-celkova_poplatek) / (castka - celkova_poplatek)) * 100;

                        RadekBankovnihoDokladu radek_rozpis = new RadekBankovnihoDokladu(dp);
                        radekBV.Doklad.Radky.Add(radek_rozpis);
                        radek_rozpis.RozpisParent = radekBV;
                        radekBV.MaRozpis = true;
                        radek_rozpis.RadekVypisu = radekBV.RadekVypisu;
                        radek_rozpis.PoradiVRozpisu = radekBV.Doklad.Radky.Where(x => x.RozpisParent != null && x.RozpisParent == radekBV).Max(x => (int?)x.PoradiVRozpisu).GetValueOrDefault() + 1;

                        radek_rozpis.Datum = radekBV.Datum;
                        radek_rozpis.Strana = StranaBankovniTransakceEnum.Výdej;
                        radek_rozpis.KurzMeny = radekBV.KurzMeny;
                        radek_rozpis.Castka = -celkova_poplatek;

                        // Only a share strictly above 2.5 gets the warning text and the dialog, so
                        // exactly 2.5 is labelled as ordinary fees.
                        if (poplatek_procento > Convert.ToDecimal(max_poplatek))
                        {
                            radek_rozpis.Text = "Pozor! Výše poplatků je větší jak 2,5%.";
                            SupervisorCore.ShowDialogMessage($"Pozor!Výše poplatků je větší jak 2,5%");
                        }
                        else
                        {
                            radek_rozpis.Text = "Platební poplatky";
                        }

                    }
                    catch (Exception ex)
                    {

                        Protokol = Protokol + string.Format("Neočekávaná chyba u řádku {0} : {1}", "", ex.Message) + Environment.NewLine;
                        ok = false;
                    }
                }
            }
            // vstup_ok can still be true only in multi mode when no "83" line matched. In that
            // case nothing was imported, and the user is told why.
            if (vstup_ok == true)
            {
                SupervisorCore.ShowDialogMessage($"Ve vybraném souboru nenalezena shodná částka a VS k rozpisu.");
            }
            // The zero-amount notice from the first pass is shown whether or not anything was
            // imported.
            if (nenalezeno == true)
            {
                SupervisorCore.ShowDialogMessage($"Ve vybraném souboru nalezen rozpsi s nulovou částkou. Přidej na BV řádek s nulou a daným VS dle txt souboru.");
            }
            return ok;
        }

        #endregion

        #region Rozpisy cardService ČSOB

        /// <summary>
        /// Loads the XML card breakdown and accepts it only when its account number exactly equals,
        /// by ordinal comparison, the account number of the parent document. That number is null
        /// when the document has no bank account, and then it matches only a null number from the
        /// file. On a mismatch both numbers go to the protocol and nothing is imported.
        /// </summary>
        private static bool NactiRozpisCSOBCardsCore(RadekBankovnihoDokladu radekBV, string jmenoSouborXML, ref string Protokol)
        {
            Protokol = PripojDoProtokolu(Protokol, $"Načtení rozpisu ČSOB{Environment.NewLine}Zdrojový soubor: {jmenoSouborXML}{Environment.NewLine}");

            var nacteni = NactiDataCsobCards(jmenoSouborXML);

            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            string cisloUctuDokladu = radekBV.Doklad.BankovniUcet?.Cislo?.ToString();
            if (!string.Equals(nacteni.Data.CisloUctu, cisloUctuDokladu, StringComparison.Ordinal))
            {
                Protokol = PripojDoProtokolu(Protokol, $"Rozpis patří k účtu {nacteni.Data.CisloUctu}, očekáván je účet {cisloUctuDokladu}.");
                return false;
            }

            ImportujRadkyRozpisu(radekBV, nacteni.Data.Radky, false, false);

            return true;
        }
        #endregion

        #region Rozpisy Emagu
        #region EMAG - ez30
        /// <summary>
        /// Reads the header row, taken as the top row of the used range, and maps each known header
        /// text to a fixed key with its column index. Unknown headers are ignored, and a repeated
        /// header keeps its last column. When one of the four required keys is missing, the method
        /// appends the first missing name to protokol and returns null. The other keys may be
        /// absent from the result.
        /// </summary>
        private static Dictionary<string, int> NajdiIndexySloupcu(Worksheet ws, ref string protokol)
        {
            var indexy = new Dictionary<string, int>();
            int headerRow = ws.GetUsedRange().TopRowIndex; 
            int colStart = ws.GetUsedRange().LeftColumnIndex;
            int colEnd = ws.GetUsedRange().RightColumnIndex;

            for (int col = colStart; col <= colEnd; col++)
            {
                var header = ws.Cells[headerRow, col].Value?.TextValue?.Trim();
                switch (header)
                {
                    case "Document code": indexy["DocumentCode"] = col; break;
                    case "Document date": indexy["DocumentDate"] = col; break;
                    case "Reference ID": indexy["ReferenceId"] = col; break;
                    case "Document amount": indexy["DocumentAmount"] = col; break;
                    case "Customer ID": indexy["CustomerId"] = col; break;
                    case "Numerical CUI": indexy["NumCui"] = col; break;
                    case "SAP document ID": indexy["SapDocId"] = col; break;
                    case "Document type": indexy["DocumentType"] = col; break;
                    case "Due date": indexy["DueDate"] = col; break;
                }
            }
            // Kontrola povinných sloupců
            string[] povinne = { "DocumentCode", "DocumentDate", "ReferenceId", "DocumentAmount" };
            foreach (var p in povinne)
            {
                if (!indexy.ContainsKey(p))
                {
                    protokol = protokol + ("Chybí sloupec: " + p + Environment.NewLine);
                    return null;
                }
            }
            return indexy;
        }

        /// <summary>
        /// Reads every row from 1 up to the used range's row count, with row 0 treated as the
        /// header. Rows with an empty value in column 5, or the value "ZP" there, are skipped. Each
        /// row is parsed inside its own try, so a bad row adds a line to chyba and is left out
        /// while the rest continue. The row reader looks up CustomerId, NumCui, SapDocId,
        /// DocumentType and DueDate directly, so if one of those optional columns is missing from
        /// indexy, every row fails with a missing-key error.
        /// </summary>
        private static List<EmagClearingStatementRadek> NactiRadky(Worksheet ws, Dictionary<string, int> indexy, out string chyba)
        {
            chyba = "";
            var radky = new List<EmagClearingStatementRadek>();
            int rowCount = ws.GetUsedRange().RowCount;

            for (int row = 1; row < rowCount; row++)
            {
                try
                {
  
                    string documentCode = ws.Cells[row, 5].Value?.TextValue?.Trim();
                    if (string.IsNullOrEmpty(documentCode))
                        continue;
                    if (documentCode != "ZP")
                    {
                     
                        // The bool result is ignored, so an unreadable date is kept as
                        // DateTime.MinValue instead of failing the row.
                        NactiDatumZBunky(ws, row, indexy["DocumentDate"], out DateTime documentDate);
                        NactiDatumZBunky(ws, row, indexy["DueDate"], out DateTime dueDate);

                        var radek = new EmagClearingStatementRadek
                        {
                            CustomerId = NactiBunkuJakoText(ws, row, indexy["CustomerId"]),
                            NumCui = NactiBunkuJakoText(ws, row, indexy["NumCui"]),
                            SapDocId = NactiBunkuJakoText(ws, row, indexy["SapDocId"]),
                            DocumentCode = NactiBunkuJakoText(ws, row, indexy["DocumentCode"]),
                            DocumentType = NactiBunkuJakoText(ws, row, indexy["DocumentType"]),
                            DocumentDate = documentDate,
                            DueDate = dueDate,
                            ReferenceId = NactiBunkuJakoText(ws, row, indexy["ReferenceId"]),
                            DocumentAmount = decimal.Parse(NactiBunkuJakoText(ws, row, indexy["DocumentAmount"]), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)
                        };
                        radky.Add(radek);
                    }
                }
                catch (Exception ex)
                {
                    // row is zero-based, so row + 1 matches the row number shown in a spreadsheet.
                    chyba += $"Chyba v řádku {row + 1}: {ex.Message}{Environment.NewLine}";
                }
            }
            return radky;
        }

        /// <summary>
        /// Converts a cell to text by its value type. Numbers use the invariant culture, so 1234.5
        /// becomes "1234.5", which the decimal.Parse calls in the row readers read back unchanged.
        /// Booleans become "1" or "0", and empty or error cells become "". Other types, such as
        /// dates, fall back to the value's ToString, trimmed.
        /// </summary>
        private static string NactiBunkuJakoTextCore(Worksheet ws, int row, int col)
        {
            var cell = ws.Cells[row, col];

            if (cell.Value.IsEmpty)
                return "";

            switch (cell.Value.Type)
            {
                case CellValueType.Text:
                    return cell.Value.TextValue.Trim();

                case CellValueType.Numeric:
                    return cell.Value.NumericValue.ToString(System.Globalization.CultureInfo.InvariantCulture);

                case CellValueType.Boolean:
                    return cell.Value.BooleanValue ? "1" : "0";

                case CellValueType.Error:
                    return "";

                default:
                    return cell.Value.ToString().Trim();
            }
        }

        /// <summary>
        /// Tries the reading methods in a fixed order and returns false with datum left at
        /// DateTime.MinValue when none succeeds. An empty cell fails at once. A date-typed cell is
        /// taken directly. A numeric cell is read as an OLE Automation date, and the catch turns an
        /// out-of-range number into false. Any other cell is treated as text and tried against the
        /// exact formats in order, then against the current culture.
        /// </summary>
        private static bool NactiDatumZBunkyCore(Worksheet ws, int row, int col, out DateTime datum)
        {
            datum = DateTime.MinValue;
            var cell = ws.Cells[row, col];

            if (cell.Value.IsEmpty)
                return false;

            // 1) Podporovaný typ
            if (cell.Value.Type == CellValueType.DateTime)
            {
                datum = cell.Value.DateTimeValue;
                return true;
            }

            // 2) Datum uložené jako číslo (OADate)
            if (cell.Value.Type == CellValueType.Numeric)
            {
                try
                {
                    datum = DateTime.FromOADate(cell.Value.NumericValue);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            // 3) Datum uložené jako text
            string txt = cell.Value.TextValue.Trim();

            // The first matching format wins, so "dd/MM/yyyy" is tried before "M/d/yyyy" and a
            // two-digit slash date is read day first. Text with single-digit day or month fails
            // "dd.MM.yyyy" and matches "d.M.yyyy" next.
            string[] povoleneFormaty =
            {
                "dd.MM.yyyy",
                "d.M.yyyy",
                "yyyy-MM-dd",
                "d.M.yyyy HH:mm:ss",
                "dd/MM/yyyy",
                "M/d/yyyy",
                "yyyyMMdd",
                "dd.MM.yy"
            };

            foreach (var fmt in povoleneFormaty)
            {
                if (DateTime.TryParseExact(txt, fmt, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out datum))
                    return true;
            }

            // Poslední pokus – zkusit parse s current culture
            if (DateTime.TryParse(txt, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out datum))
                return true;

            // Pokud žádný formát nesedí → neplatné datum
            return false;
        }
        #endregion
        #region EMAG - HU
        /// <summary>
        /// Reads every row after the header into a first-part record with the same per-row try and
        /// error text as NactiRadky, but without filtering any rows. All eight column keys are
        /// looked up directly, so an optional column that is missing fails each row. An empty
        /// FractionValue cell becomes "", which decimal.Parse rejects, so such a row is reported as
        /// an error.
        /// </summary>
        private static List<EmagClearingStatementRadek_HU_part1> NactiRadky_EMAG_HU_part1(Worksheet ws, Dictionary<string, int> indexy, out string chyba)
        {
            chyba = "";
            var radky = new List<EmagClearingStatementRadek_HU_part1>();
            int rowCount = ws.GetUsedRange().RowCount;

            for (int row = 1; row < rowCount; row++)
            {
                try
                {
                    NactiDatumZBunky(ws, row, indexy["PayoutDate"], out DateTime payoutDate);
                    NactiDatumZBunky(ws, row, indexy["OrderDate"], out DateTime orderDate);
                    var radek = new EmagClearingStatementRadek_HU_part1
                    {
                        UniqueIdentificationCode = NactiBunkuJakoText(ws, row, indexy["UniqueIdentificationCode"]),
                        OrderId = NactiBunkuJakoText(ws, row, indexy["OrderId"]),
                        FractionType = NactiBunkuJakoText(ws, row, indexy["FractionType"]),
                        ClientName = NactiBunkuJakoText(ws, row, indexy["ClientName"]),
                        PaymentMethod = NactiBunkuJakoText(ws, row, indexy["PaymentMethod"]),
                        PayoutDate = payoutDate,
                        OrderDate = orderDate,
                        FractionValue = decimal.Parse(NactiBunkuJakoText(ws, row, indexy["FractionValue"]), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)
                    };
                    radky.Add(radek);
                }
                catch (Exception ex)
                {
                    chyba += $"Chyba v řádku {row + 1}: {ex.Message}{Environment.NewLine}";
                }
            }
            return radky;
        }
        /// <summary>
        /// Maps the header texts of the first-part sheet to keys. Only four keys are required, even
        /// though NactiRadky_EMAG_HU_part1 reads all eight. On the first missing required key it
        /// appends a message and returns null.
        /// </summary>
        private static Dictionary<string, int> NajdiIndexySloupcu_EMAG_HU_part1(Worksheet ws, ref string protokol)
        {
            var indexy = new Dictionary<string, int>();
            int headerRow = ws.GetUsedRange().TopRowIndex; // První řádek s hlavičkou
            int colStart = ws.GetUsedRange().LeftColumnIndex;
            int colEnd = ws.GetUsedRange().RightColumnIndex;

            for (int col = colStart; col <= colEnd; col++)
            {
                var header = ws.Cells[headerRow, col].Value?.TextValue?.Trim();
                switch (header)
                {
                    case "Unique Identification Code": indexy["UniqueIdentificationCode"] = col; break;
                    case "Order ID": indexy["OrderId"] = col; break;
                    case "Fraction type": indexy["FractionType"] = col; break;
                    case "Client name": indexy["ClientName"] = col; break;
                    case "Payment method": indexy["PaymentMethod"] = col; break;
                    case "Payout date": indexy["PayoutDate"] = col; break;
                    case "Order date": indexy["OrderDate"] = col; break;
                    case "Fraction value": indexy["FractionValue"] = col; break;
                }
            }
            // Kontrola povinných sloupců
            string[] povinne = { "OrderId", "ClientName", "PayoutDate", "FractionValue" };
            foreach (var p in povinne)
            {
                if (!indexy.ContainsKey(p))
                {
                    protokol = protokol + ("Chybí sloupec: " + p + Environment.NewLine);
                    return null;
                }
            }
            return indexy;
        }

        /// <summary>
        /// Maps the header texts of the second-part sheet. All four of its keys are required, so a
        /// non-null result always holds every key NactiRadky_EMAG_HU_part2 reads.
        /// </summary>
        private static Dictionary<string, int> NajdiIndexySloupcu_HU_part2(Worksheet ws, ref string protokol)
        {
            var indexy = new Dictionary<string, int>();
            int headerRow = ws.GetUsedRange().TopRowIndex; // První řádek s hlavičkou
            int colStart = ws.GetUsedRange().LeftColumnIndex;
            int colEnd = ws.GetUsedRange().RightColumnIndex;

            for (int col = colStart; col <= colEnd; col++)
            {
                var header = ws.Cells[headerRow, col].Value?.TextValue?.Trim();
                switch (header)
                {
                    case "Document type": indexy["DocumentType"] = col; break;
                    case "Document series/number": indexy["DocumentSeriesNumber"] = col; break;
                    case "Document": indexy["Document"] = col; break;
                    case "Document value without VAT": indexy["DocumentValueWithoutVAT"] = col; break;
                }
            }
            // Kontrola povinných sloupců
            string[] povinne = { "DocumentType", "DocumentSeriesNumber", "Document", "DocumentValueWithoutVAT" };
            foreach (var p in povinne)
            {
                if (!indexy.ContainsKey(p))
                {
                    protokol = protokol + ("Chybí sloupec: " + p + Environment.NewLine);
                    return null;
                }
            }
            return indexy;
        }
        /// <summary>
        /// Reads every row after the header into a second-part record. Any row whose value without
        /// VAT cannot be parsed is reported in chyba with its spreadsheet row number and left out.
        /// </summary>
        private static List<EmagClearingStatementRadek_HU_part2> NactiRadky_EMAG_HU_part2(Worksheet ws, Dictionary<string, int> indexy, out string chyba)
        {
            chyba = "";
            var radky = new List<EmagClearingStatementRadek_HU_part2>();
            int rowCount = ws.GetUsedRange().RowCount;

            for (int row = 1; row < rowCount; row++)
            {
                try
                {
                    var radek = new EmagClearingStatementRadek_HU_part2
                    {
                        DocumentType = NactiBunkuJakoText(ws, row, indexy["DocumentType"]),
                        DocumentSeriesNumber = NactiBunkuJakoText(ws, row, indexy["DocumentSeriesNumber"]),
                        Document = NactiBunkuJakoText(ws, row, indexy["Document"]),
                        DocumentValueWithoutVAT = decimal.Parse(NactiBunkuJakoText(ws, row, indexy["DocumentValueWithoutVAT"]), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)
                    };
                    radky.Add(radek);
                }
                catch (Exception ex)
                {
                    chyba += $"Chyba v řádku {row + 1}: {ex.Message}{Environment.NewLine}";
                }
            }
            return radky;
        }
        #endregion
        #endregion

        #region Kauflan
        /// <summary>
        /// Loads the CSV breakdown through NactiDataKaufland without the parent row's Strana, then
        /// attaches the rows under radekBV in the same way as the other CSV breakdowns.
        /// </summary>
        private static bool NactiRozpis_KauflandCore(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        {
            Protokol = PripojDoProtokolu(Protokol, $"Načtení rozpisu Kaufland{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}");

            var nacteni = NactiDataKaufland(jmenoSouborCSV);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            ImportujRadkyRozpisu(radekBV, nacteni.Data.Radky, false, false);
            return true;
        }
        #endregion

        #region Chytrý rozpis CSV
        /// <summary>
        /// Parses a number written with either comma or dot separators. Spaces are removed first,
        /// including non-breaking ones, then the separators are normalised to the invariant form.
        /// For example, "1 234,56" and "1.234,56" become "1234.56", "1,234.56" becomes "1234.56",
        /// "12,5" becomes "12.5", and "1,234,567" becomes "1234567". A single dot is left as a
        /// decimal point, so "1.234" reads as 1.234. Blank input returns false with value 0.
        /// </summary>
        private static bool ParseDecimalSmartCore(string input, out decimal value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Vyčistit: mezery, nedělitelné mezery atd.
            var cleaned = input.Trim()
                               .Replace(" ", "")
                               .Replace("\u00A0", "")   // nbsp
                               .Replace("\u202F", "");  // narrow nbsp

            int commaCount = cleaned.Count(c => c == ',');
            int dotCount = cleaned.Count(c => c == '.');

            // When both separators appear, whichever comes last is the decimal point and the other
            // is removed as a thousands separator.
            if (commaCount > 0 && dotCount > 0)
            {
                // Mix obou — desetinný je ten, co je poslední
                if (cleaned.LastIndexOf(',') > cleaned.LastIndexOf('.'))
                {
                    // čárka je desetinný → tečky jsou tisíce
                    cleaned = cleaned.Replace(".", "");
                    cleaned = cleaned.Replace(',', '.');
                }
                else
                {
                    // tečka je desetinný → čárky jsou tisíce
                    cleaned = cleaned.Replace(",", "");
                }
            }
            else if (commaCount == 1)
            {
                // Jen jedna čárka → považujeme ji za desetinný oddělovač
                cleaned = cleaned.Replace(',', '.');
            }
            else if (commaCount > 1)
            {
                // Více čárek (např. 1,234,567)
                // Pokud všechny skupiny kromě první mají 3 číslice, jde o tisícové oddělovače
                if (!ObsahujePouzeSkupinyTisicu(cleaned, ','))
                    return false;

                cleaned = cleaned.Replace(",", "");
            }
            else if (dotCount > 1)
            {
                // to samé s tečkou
                if (!ObsahujePouzeSkupinyTisicu(cleaned, '.'))
                    return false;

                cleaned = cleaned.Replace(".", "");
            }

            // NumberStyles.Any with the invariant culture accepts signs, parentheses and currency
            // symbols on the cleaned text. Any remaining letters make the parse fail.
            return decimal.TryParse(cleaned, System.Globalization.NumberStyles.Any,
                                    System.Globalization.CultureInfo.InvariantCulture, out value);

        }
        /// <summary>
        /// Checks that the text, after any leading '+' or '-', is made of digit groups split by
        /// oddelovac. The first group must have 1 to 3 digits and every later group exactly 3. For
        /// example, "-12,345,678" passes, while "1234,567" and "1,23" fail. Text without the
        /// separator also fails, because it splits into one part.
        /// </summary>
        private static bool ObsahujePouzeSkupinyTisicu(string hodnota, char oddelovac)
        {
            var parts = hodnota.TrimStart('+', '-').Split(oddelovac);
            if (parts.Length > 1)
            {
                // první část může mít 1-3 číslice
                if (parts[0].Length >= 1 && parts[0].Length <= 3 && parts.All(x => x.All(char.IsDigit)))
                {
                    return parts.Skip(1).All(x => x.Length == 3);
                }
            }
            return false;
        }

        /// <summary>
        /// Parses one line with the framework CsvParser using the given separator, ';' by default,
        /// and returns the fields of the first record. When the parser yields no record, the result
        /// is an empty list instead of null.
        /// </summary>
        private static List<string> SplitCsvLineSmartCore(string line, char separator = ';')
        {
            var parser = new Torravio.Framework.CsvParser(separator);
            return parser.Parse(line).FirstOrDefault()?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// Loads a cash-register breakdown from CSV, passing the parent row's Strana to the loader,
        /// and attaches the loaded rows under radekBV through ImportujRadkyRozpisu with both flags
        /// false.
        /// </summary>
        private static bool NactiRozpis_CSVCore(RadekBankovnihoDokladu radekBV, string jmenoSouborCSV, ref string Protokol)
        {
            Protokol = PripojDoProtokolu(Protokol, $"Načtení rozpisu Pokladny z CSV{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}");

            var nacteni = NactiDataCsvRozpisu(jmenoSouborCSV, radekBV.Strana);
            if (!nacteni.JePlatne)
            {
                PridejChybyVstupuDoProtokolu(nacteni.Chyby, ref Protokol);
                return false;
            }

            ImportujRadkyRozpisu(radekBV, nacteni.Data.Radky, false, false);
            return true;
        }
        #endregion
    }
}
