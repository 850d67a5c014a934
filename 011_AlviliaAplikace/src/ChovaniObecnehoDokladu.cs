/*
 * Adds import actions to the general accounting document book and loads general-document data from
 * two file formats. DejMenuAkci adds an Import submenu whose buttons open the two leasing import
 * forms. ImportCSV reads a comma-separated file line by line and creates one RadekDPH per data
 * line on a given document, collecting errors in a protocol string. NactiSpojovaciSouborUctoXLS
 * finds columns by their header names in the first worksheet and turns each valid row into a
 * debit/credit pair of CursorSpojovaciSouborUcto entries. It then passes the whole list to
 * BLUcetnictvi.ImportujObecnéDoklady in one call. Both loaders show a wait window while they run
 * and hide it in a finally block.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Extends ChovaniDokladu with an import menu, a static CSV loader and an XLSX loader; the
    /// attribute lists ObecnyUcetniDoklad.
    /// </summary>
    [AXProxy(new Type[] { typeof(ObecnyUcetniDoklad) })]
    public class ChovaniObecnehoDokladu : ChovaniDokladu
    {



        // Builds on the base menu rather than replacing it, so the base actions stay and come
        // before the Import submenu.
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menuItems = base.DejMenuAkci(proPrvek);
            // The Import submenu is added only when the hosting form's task is a
            // KnihaObecnychDokladu; for any other task the base list is returned unchanged.
            if (proPrvek.Form.Task is KnihaObecnychDokladu)
            {
                // A submenu that groups the two leasing import buttons; each button is added to
                // its Items before the submenu is added to the result.
                AXMenu importMenu = new AXMenu(proPrvek.Form, "import")
                {
                    Enabled = true,
                    Caption = "Import",
                    ImageName = "MoveDown"
                };


                AXMenuButton odebranaKava = new AXMenuButton(proPrvek.Form, "Import leasing ČSOB")
                {
                    Enabled = true,
                    Caption = "Import leasing ČSOB"
                };

                // Each button gets its own handler, and each handler opens a different import
                // form.
                odebranaKava.Clicked += ImportCSOB_Clicked;
                importMenu.Items.Add(odebranaKava);

                AXMenuButton dochucovatka = new AXMenuButton(proPrvek.Form, "Import leasing UniCredit")
                {
                    Enabled = true,
                    Caption = "Import leasing UniCredit"
                };

                dochucovatka.Clicked += ImportUniCredit_Clicked;
                importMenu.Items.Add(dochucovatka);
                // The submenu is appended after all base items, so it appears last in the action
                // menu.
                menuItems.Add(importMenu);
            }

            return menuItems;
        }

        // Opens the ČSOB leasing import form by calling Run and then Show on the new instance.
        private void ImportCSOB_Clicked(object sender, EventArgs e)
        {
            FormImportLeasingCSOB fm = new FormImportLeasingCSOB(null);
            fm.Run();
            fm.Show();
        }

        private void ImportUniCredit_Clicked(object sender, EventArgs e)
        {
            FormImportLeasingUniCredit fm = new FormImportLeasingUniCredit(null);
            fm.Run();
            fm.Show();
        }

        // Appends one RadekDPH to the given document for each non-blank line after the header.
        // Every new row is created in the document's DatovyProstor. It returns false if any line
        // threw, and true otherwise, including when the file holds only a header. Protokol is
        // passed by ref, so callers see the header text and every error message appended here.
        public static bool ImportCSV(ObecnyUcetniDoklad ucetnidoklad, string souborimport, ref string Protokol)
        {
            bool result = true;

            // A null protocol is treated as empty so the concatenations below always have a string
            // to work on.
            if (Protokol == null)
            {
                Protokol = "";
            }
            Protokol = Protokol + string.Format("Načtení řádků obecného účetního dokladu{0}Zdrojový soubor: {1}{0}{0}", Environment.NewLine, souborimport);
            AXSpace session = ucetnidoklad.DatovyProstor;
            // The whole file is read at once using the system's default ANSI encoding, so a UTF-8
            // file with accented text may be decoded differently.
            string[] lines = System.IO.File.ReadAllLines(souborimport, System.Text.Encoding.Default);
            int firstrow = 0;
            int total = lines.Count();
            string[] s = null;

            foreach (string line in lines)
            {
                // Skips exactly the first line as a header, whatever its content.
                if (firstrow < 1)
                {
                    firstrow += 1;
                    continue;
                }
                firstrow += 1;
                // The counter is increased before it is displayed, so for an 11-line file the
                // first data line shows 2/10 and the last shows 11/10.
                SupervisorCore.ShowWaitWindow(string.Format("Načtení {0}/{1}", firstrow, total - 1));

                // Blank and whitespace-only lines are skipped without a message and do not change
                // the result.
                if (!string.IsNullOrWhiteSpace(line))
                {
                    // The line is split on every comma with StringSplitOptions.None, so empty
                    // fields keep their positions. The reads below need at least 19 fields (index
                    // 18); a shorter line throws and goes to the catch.
                    s = line.Split(new string[] { "," }, StringSplitOptions.None);
                    try
                    {
                        //EvidencniCisloDD
                        string lcDokladCislo = s[2];
                        // Fields 2 to 6 hold the evidence number, year, month, tax ID and date;
                        // fields 11 and 13 to 18 hold the VAT group and the amounts.
                        string lcDIC = s[5];
                        int lcRok = s[3].GetValue<int>();
                        int lcMesic = s[4].GetValue<int>();

                        // The date field must match MM/dd/yyyy exactly under the invariant
                        // culture, otherwise ParseExact throws and the line is logged as an error.
                        DateTime xtatum = DateTime.ParseExact(s[6], "MM/dd/yyyy", CultureInfo.InvariantCulture);
                        // The parsed date is formatted as dd.MM.yyyy and converted back through
                        // GetValue<DateTime>, and the result is what is stored on the row.
                        DateTime txtzdatumahore = xtatum.ToString("dd.MM.yyyy").GetValue<DateTime>();
                        // Normalises the raw VAT group text into the shape used for the Zkratka
                        // lookup below.
                        string lcSkupinaDPH = ResolveSkupinaDPH(s[11].Trim());
                        decimal castka = s[13].GetValue<decimal>(); // Zaklad
                        decimal danodpocet = s[16].GetValue<decimal>();
                        decimal snizeni = s[15].GetValue<decimal>();
                        decimal odpocetcelkem = s[18].GetValue<decimal>();
                        decimal danpovinnost = s[14].GetValue<decimal>();
                        decimal povinnostcelkem = s[17].GetValue<decimal>();


                        RadekDPH radekDPH = new RadekDPH((AXSpace)session);
                        radekDPH.Doklad = ucetnidoklad;
                        radekDPH.DIC = lcDIC;
                        radekDPH.EvidencniCisloDD = lcDokladCislo;
                        // FirstOrDefault leaves MesicDPH null when no MesicDPH matches the year
                        // and month; this is not treated as an error.
                        radekDPH.MesicDPH = new XPQuery<MesicDPH>(radekDPH.Session).FirstOrDefault(x => x.Rok == lcRok && x.Mesic == lcMesic);
                        // The six amounts from fields 13 to 18 are assigned to the CM and KC
                        // properties in the order shown here.
                        radekDPH.ZakladCM = castka;
                        radekDPH.ZakladKC = danodpocet;
                        radekDPH.DanOdpocetCM = snizeni;
                        radekDPH.DanOdpocetKC = odpocetcelkem;
                        radekDPH.DanPovinnostCM = danpovinnost;
                        radekDPH.DanPovinnostKC = povinnostcelkem;
                        // Only VAT groups with NabizetProNakup set can match; if none matches,
                        // SkupinaDPH is left null without an error.
                        radekDPH.SkupinaDPH = new XPQuery<SkupinaDPH>(radekDPH.Session).Where(x => x.Zkratka == lcSkupinaDPH && x.NabizetProNakup == true).FirstOrDefault();
                        radekDPH.Datum = txtzdatumahore;
                    }
                    catch (Exception ex)
                    {
                        // The whole source line is written into the protocol so the failing row
                        // can be found; the loop then moves on to the next line.
                        Protokol = Protokol + string.Format("Neočekávaná chyba u řádku {0} : {1}", line, ex.Message) + Environment.NewLine;
                        result = false;
                        continue;
                    }
                    finally
                    {
                        // Runs for every non-blank line, whether it succeeded, threw or hit
                        // continue, so the wait window is shown and hidden once per line.
                        SupervisorCore.HideWaitForm();
                    }
                }
            }
            // False means at least one line failed. The RadekDPH rows created for the other lines
            // are still in the session, because this method neither saves nor rolls back.
            return result;
        }



        // Regroups the characters of the input: all ASCII letters, then a space, then all digits,
        // then every other non-whitespace character, each group kept in its original order. For
        // example, "A-21" gives letters "A", digits "21" and punctuation "-", so the result is "A
        // 21-". Whitespace is dropped.
        public static string ResolveSkupinaDPH(string input)
        {
            var alpha = from Match m in Regex.Matches(input, @"[A-Za-z]") select m.Value;
            var number = from Match m in Regex.Matches(input, @"\d") select m.Value;
            // Any character that is not an ASCII letter, a digit or whitespace lands in this
            // group, including accented letters.
            var punctuation = from Match m in Regex.Matches(input, @"[^A-Za-z\d\s]") select m.Value;

            // The space is always inserted, so an empty input returns " " and an input with no
            // letters starts with a space.
            return string.Join("", alpha) + " " + string.Join("", number) + string.Join("", punctuation);
        }


        // Reads the first worksheet of an XLSX file. Header names in row 0 pick the columns, and
        // each later row with a document number, date and both account codes becomes two entries:
        // debit side (radek 0) and credit side (radek 1). Messages are appended to protokol.
        public virtual void NactiSpojovaciSouborUctoXLS(string Jmenosouboru, ref string protokol)
        {
            Workbook wb = new Workbook();
            wb.LoadDocument(Jmenosouboru);
            // Only the first worksheet is used; other sheets are ignored.
            Worksheet sht = wb.Worksheets[0];

            if (sht != null)
            {
                List<CursorSpojovaciSouborUcto> docts = new List<CursorSpojovaciSouborUcto>();
                // Data starts at row 1 because row 0 holds the column names.
                var firstrow = 1;

                //určení sloupců s daty

                int indexDokladCislo = -1;
                int indexDatum = -1;
                int indexCastka = -1;
                int indexPoznamka = -1;

                int indexUcetMd = -1;
                int indexStrediskoMd = -1;
                int indexCinnostMd = -1;
                int indexZakazkaMd = -1;
                int indexStrojMd = -1;

                int indexUcetDal = -1;
                int indexStrediskoDal = -1;
                int indexCinnostDal = -1;
                int indexZakazkaDal = -1;
                int indexStrojDal = -1;

                int indexPartnerDal = -1;
                int indexPartnerMd = -1;

                // Shown before the try block and hidden in its finally, so early returns and
                // exceptions below still close the window.
                SupervisorCore.ShowWaitWindow(string.Format("Načítají se doklady ze souboru {0}", Jmenosouboru));
                try
                {

                // Only the first 50 columns of the header row are scanned, so a header further
                // right is never found.
                for (int j = 0; j < 50; j++)
                {
                    var cellValue = sht.Cells[0, j].Value;
                    if (cellValue.IsText == true)
                    {
                        // Matching ignores case because the header text is upper-cased; if two
                        // columns share a name, the one further right wins.
                        var id = cellValue.TextValue.ToUpper();

                        if (!string.IsNullOrWhiteSpace(id))
                        {
                            switch (id)
                            {
                                case "DOKLADCISLO":
                                    indexDokladCislo = j;
                                    break;
                                case "DATUM":
                                    indexDatum = j;
                                    break;
                                case "CASTKA":
                                    indexCastka = j;
                                    break;
                                case "POZNAMKA":
                                    indexPoznamka = j;
                                    break;
                                case "UCETMD":
                                    indexUcetMd = j;
                                    break;
                                case "STREDISKOMD":
                                    indexStrediskoMd = j;
                                    break;
                                case "CINNOSTMD":
                                    indexCinnostMd = j;
                                    break;
                                case "ZAKAZKAMD":
                                    indexZakazkaMd = j;
                                    break;
                                case "STROJMD":
                                    indexStrojMd = j;
                                    break;
                                case "UCETDAL":
                                    indexUcetDal = j;
                                    break;
                                case "STREDISKODAL":
                                    indexStrediskoDal = j;
                                    break;
                                case "CINNOSTDAL":
                                    indexCinnostDal = j;
                                    break;
                                case "ZAKAZKADAL":
                                    indexZakazkaDal = j;
                                    break;
                                case "STROJDAL":
                                    indexStrojDal = j;
                                    break;
                                case "SUBJEKTDAL":
                                    indexPartnerDal = j;
                                    break;
                                case "SUBJEKTMD":
                                    indexPartnerMd = j;
                                    break;
                                // Unknown headers are skipped; inside a switch nested in the loop,
                                // continue simply moves on to the next column.
                                default:
                                    continue;
                            }
                        }
                    }
                }

                // These five columns are required. The first one missing adds a message with no
                // trailing newline and ends the method before any row is read or imported.
                if (indexDokladCislo < 0)
                {
                    protokol += string.Format("Nenalezen sloupec DOKLADCISLO");
                    return;
                }

                if (indexDatum < 0)
                {
                    protokol += string.Format("Nenalezen sloupec DATUM");
                    return;
                }

                if (indexUcetMd < 0)
                {
                    protokol += string.Format("Nenalezen sloupec UCETMD");
                    return;
                }

                if (indexUcetDal < 0)
                {
                    protokol += string.Format("Nenalezen sloupec UCETDAL");
                    return;
                }

                if (indexCastka < 0)
                {
                    protokol += string.Format("Nenalezen sloupec CASTKA");
                    return;
                }

                // These variables are reused for every row and are overwritten for each row before
                // they are checked.
                int zapis = firstrow;
                int radek = 0;
                int dokladCislo = 0;
                string lcUcetMD = "";
                string lcUcetDAL = "";
                DateTime? ldDatum = null;
                decimal castkaKc = 0;
                string poznamka = null;

                //Načtení jednotlivých řádků z xlsx
                for (int i = firstrow; i < 10000; i++)
                {
                    // A row is read up to index 9999, whether or not it is empty. Empty cells give
                    // zeros or nulls and are filtered out by the check below.
                    var cellvalue = sht.Cells[i, indexDokladCislo].Value;
                    if (cellvalue.IsText == true)
                    {
                        // Text is converted with Convert.ToInt32, so a non-numeric document number
                        // throws and stops the whole import, because nothing here catches it.
                        dokladCislo = Convert.ToInt32(cellvalue.TextValue);
                    }
                    else if (cellvalue.IsNumeric == true)
                    {
                        dokladCislo = Convert.ToInt32(cellvalue.NumericValue);
                    }
                    else
                    {
                        dokladCislo = 0;
                    }

                    // A real date cell is used directly. Text is parsed with Convert.ToDateTime
                    // under the current culture, and any other cell leaves the date null.
                    cellvalue = sht.Cells[i, indexDatum].Value;
                    if (cellvalue.IsDateTime == true)
                    {
                        ldDatum = cellvalue.DateTimeValue;
                    }
                    else if (cellvalue.IsText == true)
                    {
                        // Unparsable date text throws out of the method, so after the finally
                        // block nothing from the file is imported.
                        ldDatum = Convert.ToDateTime(cellvalue.TextValue);
                    }
                    else
                    {
                        ldDatum = null;
                    }


                    cellvalue = sht.Cells[i, indexUcetMd].Value;
                    if (cellvalue.IsText == true)
                    {
                        lcUcetMD = cellvalue.TextValue?.Trim();
                    }
                    else if (cellvalue.IsNumeric == true)
                    {
                        lcUcetMD = Convert.ToString(cellvalue.NumericValue); ;
                    }
                    else
                    {
                        lcUcetMD = null;
                    }


                    cellvalue = sht.Cells[i, indexUcetDal].Value;
                    if (cellvalue.IsText == true)
                    {
                        lcUcetDAL = cellvalue.TextValue?.Trim();
                    }
                    else if (cellvalue.IsNumeric == true)
                    {
                        lcUcetDAL = Convert.ToString(cellvalue.NumericValue);
                    }
                    else
                    {
                        lcUcetDAL = null;
                    }


                    cellvalue = sht.Cells[i, indexCastka].Value;
                    if (cellvalue.IsText == true)
                    {
                        castkaKc = Convert.ToDecimal(cellvalue.TextValue);
                    }
                    else if (cellvalue.IsNumeric == true)
                    {
                        castkaKc = Convert.ToDecimal(cellvalue.NumericValue);
                    }
                    else
                    {
                        castkaKc = 0;
                    }

                    // A row is kept only with a positive document number, a date and both account
                    // codes; the amount is not checked, so zero is accepted.
                    if (dokladCislo > 0 && ldDatum != null && !string.IsNullOrWhiteSpace(lcUcetMD) && !string.IsNullOrWhiteSpace(lcUcetDAL))
                    {
                        //pokud sloupec tim usnadňuje orientaci v xlsx souboru
                        if (indexPoznamka > 0)
                        {
                            // The optional columns here and below are read only when their index
                            // is greater than 0.
                            cellvalue = sht.Cells[i, indexPoznamka].Value;
                            if (cellvalue.IsText == true)
                            {
                                poznamka = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                poznamka = cellvalue.NumericValue.ToString();
                            }
                        }

                        // zapis numbers the rows belonging to the same document number in the
                        // order they appear in the sheet.
                        zapis = 0;
                        radek = 0;
                        int xtmpMax = -1;
                        if(docts.Any()){
                            // Takes the highest zapis already stored for this document number, or
                            // -1 if there is none. Both entries of a pair share one zapis, so the
                            // pair is counted once.
                            xtmpMax = docts.Where(x => x.DokladCislo == dokladCislo).Max(x => (int?)x.zapis) ?? -1;
                        }

                        // For example, three kept rows with document number 5 get zapis 0, 1 and
                        // 2, and the first row of any other number starts again at 0.
                        zapis = xtmpMax + 1;

                        //Konkrétní naplnění pro jednotlivé globální multi sloupce
                        var lrCsvZapis = new CursorSpojovaciSouborUcto();
                        // The debit entry is filled from the UCETMD column and the *MD dimension
                        // columns, and gets radek 0.
                        lrCsvZapis.DokladCislo = dokladCislo;
                        lrCsvZapis.zapis = zapis;
                        lrCsvZapis.radek = radek;
                        lrCsvZapis.Datum = (DateTime)ldDatum;
                        lrCsvZapis.UcetKod = lcUcetMD;
                        lrCsvZapis.Strana = StranaObratuUctuEnum.MD;
                        lrCsvZapis.CastkaKc = castkaKc;
                        lrCsvZapis.Poznamka = poznamka;

                        if (indexStrediskoMd > 0)
                        {
                            cellvalue = sht.Cells[i, indexStrediskoMd].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis.StrediskoKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis.StrediskoKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        if (indexCinnostMd > 0)
                        {
                            cellvalue = sht.Cells[i, indexCinnostMd].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis.CinnostKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis.CinnostKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        if (indexZakazkaMd > 0)
                        {
                            cellvalue = sht.Cells[i, indexZakazkaMd].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis.ZakazkaKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis.ZakazkaKod = cellvalue.NumericValue.ToString();
                            }
                        }
                        if (indexStrojMd > 0)
                        {
                            cellvalue = sht.Cells[i, indexStrojMd].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis.StrojKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis.StrojKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        if (indexPartnerMd > 0)
                        {
                            cellvalue = sht.Cells[i, indexPartnerMd].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis.Subjekt = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis.Subjekt = cellvalue.NumericValue.ToString();
                            }
                        }

                        // The credit entry is created now so its partner can be read from
                        // SUBJEKTDAL; its remaining fields are filled after the debit entry is
                        // added.
                        var lrCsvZapis2 = new CursorSpojovaciSouborUcto();
                        if (indexPartnerDal > 0)
                        {
                            cellvalue = sht.Cells[i, indexPartnerDal].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis2.Subjekt = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis2.Subjekt = cellvalue.NumericValue.ToString();
                            }
                        }
                        // The debit entry is added before the credit entry, so each pair sits next
                        // to each other in docts in MD, Dal order.
                        docts.Add(lrCsvZapis);

                        //druhy batch na radek s strana dal                   Konkrétní naplnění pro jednotlivé globální multi sloupce
                        lrCsvZapis2.DokladCislo = dokladCislo;
                        // The credit entry shares the row's number, zapis, date, amount and note,
                        // but uses the UCETDAL account and radek 1.
                        radek = 1;
                        lrCsvZapis2.zapis = zapis;
                        lrCsvZapis2.radek = radek;
                        lrCsvZapis2.Datum = (DateTime)ldDatum;
                        lrCsvZapis2.UcetKod = lcUcetDAL;
                        lrCsvZapis2.Strana = StranaObratuUctuEnum.Dal;
                        lrCsvZapis2.CastkaKc = castkaKc;
                        lrCsvZapis2.Poznamka = poznamka;

                        // The credit side's centre, activity, order and machine codes come from
                        // the *DAL columns, read the same way as the debit side.
                        if (indexStrediskoDal > 0)
                        {
                            cellvalue = sht.Cells[i, indexStrediskoDal].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis2.StrediskoKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis2.StrediskoKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        if (indexCinnostDal > 0)
                        {
                            cellvalue = sht.Cells[i, indexCinnostDal].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis2.CinnostKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis2.CinnostKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        if (indexZakazkaDal > 0)
                        {
                            cellvalue = sht.Cells[i, indexZakazkaDal].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis2.ZakazkaKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis2.ZakazkaKod = cellvalue.NumericValue.ToString();
                            }
                        }
                        if (indexStrojDal > 0)
                        {
                            cellvalue = sht.Cells[i, indexStrojDal].Value;
                            if (cellvalue.IsText == true)
                            {
                                lrCsvZapis2.StrojKod = cellvalue.TextValue;
                            }
                            else if (cellvalue.IsNumeric == true)
                            {
                                lrCsvZapis2.StrojKod = cellvalue.NumericValue.ToString();
                            }
                        }

                        // Each kept row adds exactly two entries, so docts always holds an even
                        // number of items.
                        docts.Add(lrCsvZapis2);
                    }

                }

                //nahrání všeho
                string los = "";
                // All collected entries are passed in a single call after the scan, even when the
                // list is empty; that call's own protocol text is appended afterwards.
                BLUcetnictvi.ImportujObecnéDoklady(docts, ref los);
                protokol += los;
                }
                finally
                {
                    // Hides the wait window after the import call returns, after an early return
                    // for a missing column, or after an exception.
                    SupervisorCore.HideWaitForm();
                }
            }
            else
            {
                // Reached only when the first worksheet is null. A file that cannot be loaded
                // throws from LoadDocument before this check.
                protokol += string.Format("Chyba při otevření souboru");
            }

        }
    }
}
