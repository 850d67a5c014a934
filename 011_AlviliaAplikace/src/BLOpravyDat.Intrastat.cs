/*
 * Routines started from the user interface that read a file the user picks, or scan the database,
 * and then create or update PolozkaSaldokonta, KombinovanaNomenklatura, Zeme, Firma and Produkt
 * records. Each routine opens its own DatovyProstor, queries and edits entities through it, and
 * persists with Save. Some save once after the whole file and others after every record, which
 * decides whether a failure midway leaves earlier changes stored. Outcomes reach the user through
 * SupervisorCore.ShowDialogMessage, while some routines only log exceptions through
 * SupervisorCore.LogException. Input is pipe- or semicolon-separated text, an Excel workbook, or
 * XML with repeated cur1 elements.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
   public partial class BLOpravyDat
   {
        /// <summary>
        /// Adds a Započteno movement on side My to old open items, for each item's whole remaining
        /// amount and dated a fixed year-end. It touches only items written up to that year, with
        /// Druh below Jiné_saldokonto, a nonzero remainder and Text other than "x". The run stops
        /// at the first failed Save and shows the collected errors, or "OK".
        /// </summary>
        [GodFunction]
        public static void OpravOperativniSaldoKomo()
        {
            var Chybicky = "";
            using (var xsp = new DatovyProstor<PolozkaSaldokonta>())
            {
                int pocetSUpravou = 0;
                // ToList loads the matching items before the loop, so the loop works on a fixed
                // list while movements are added through the same xsp.
                foreach (var pol in  xsp.Query<PolozkaSaldokonta>().Where(x => x.DatumZapisu.Year <= 2019
                    && x.Druh < DruhPolozkySaldaEnum.Jiné_saldokonto && x.CastkaZbyvaUhradit != 0
                    && x.Text != "x").ToList())
                {
                    pocetSUpravou++;
                    var PuvodniCastka = pol.CastkaZbyvaUhradit;
                    PohybSaldokonta pohY = new PohybSaldokonta(xsp);
                    pohY.PolozkaSalda = pol;
                    pohY.Druh = DruhPohybuSaldaOperativniEnum.Započteno;
                    pohY.Strana = StranaPohybuSaldokonta.My;                    
                    pohY.Datum = new DateTime(2019, 12, 31);
                    // The movement takes the remaining amount as read before the movement is
                    // created, e.g. an item with 1200 left gets a 1200 movement.
                    pohY.Castka = PuvodniCastka;
                    // Save runs once per item, so the items handled before a failure have already
                    // been through their own Save when the loop breaks.
                    if (!xsp.Save())
                    {

                        if (xsp.Exception != null)
                            SupervisorCore.LogException(xsp.Exception);
                        Chybicky += xsp.GetValidationErrors();
                        // Prerusit is called on the failing space before leaving the loop; items
                        // after the failing one are not processed.
                        xsp.Prerusit();
                        break;
                    }                    
                }
            }
            // Chybicky stays empty both when every Save succeeded and when no item matched, and in
            // both cases the dialog says "OK".
            if (!string.IsNullOrEmpty(Chybicky))
                SupervisorCore.ShowDialogMessage(Chybicky);
            else
                SupervisorCore.ShowDialogMessage("OK");
        }

        /// <summary>
        /// Loads KombinovanaNomenklatura records from a pipe-separated text file chosen by the
        /// user, read in Windows code page 1250. Each line must have at least seven fields; fields
        /// 0, 1, 2, 3 and 6 fill Kod, PlatnyOd, PlatnyDo, KodMJ and Popis. Nothing is shown to the
        /// user, and errors go only to the log.
        /// </summary>
        [GodFunction]
        public static void NaplnCiselnikIntrastat()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    file = t.FileName;
            }
            // Cancelling the dialog leaves file empty and ends the routine with no change.
            if (String.IsNullOrWhiteSpace(file))
                return;
            using (var dseed = new DatovyProstor())
            {                
                try
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding(1250)))
                    {
                        String kod = "", line, jednmikrec = "",
                            datumplatnosti = "", datumplatnostido = "", popis = "";
                        var zpracovane = new Dictionary<string, KombinovanaNomenklatura>();
                        while ((line = sr.ReadLine()) != null)
                        {
                            // A line with fewer than seven fields makes the index access throw,
                            // which jumps to the catch below and skips the final Save, so nothing
                            // from the file is stored.
                            var items = line.Split(new string[] { "|" }, StringSplitOptions.None);
                            kod = items[0];                            
                            var datumplatnostiod = items[1];                            
                            datumplatnosti = items[2];
                            datumplatnostido = items[3];                            
                            jednmikrec = items[6];                            
                            // DateTime.Parse uses the current culture, so the date fields must be
                            // in a format that culture reads; a value it cannot parse throws and
                            // drops the whole batch the same way.
                            var DatumPlatnostiOd = DateTime.Parse(datumplatnostiod);
                            var DatumPlatnostiDo = DateTime.Parse(datumplatnosti);
                            // Only lines whose field 2 date falls in the threshold year or later
                            // are applied; earlier lines are read and ignored.
                            if (DatumPlatnostiDo.Year >= 2016)
                            {
                                // Nothing is saved until after the loop, so records already handled
                                // in this run are kept aside and a code that repeats in the file
                                // reuses its record. Other codes are looked up in the database.
                                KombinovanaNomenklatura kk;
                                if (!zpracovane.TryGetValue(kod, out kk))
                                {
                                    kk = dseed.Session.Query<KombinovanaNomenklatura>().FirstOrDefault(x => x.Kod == kod);
                                    if (kk == null)
                                        kk = new KombinovanaNomenklatura(dseed) { Kod = kod };
                                    zpracovane[kod] = kk;
                                }
                                // When a code repeats, each later line overwrites the values of
                                // the earlier one, so the last qualifying line in the file wins.
                                kk.Popis = jednmikrec;
                                kk.PlatnyOd = DatumPlatnostiOd;
                                kk.PlatnyDo = DatumPlatnostiDo;
                                kk.KodMJ = datumplatnostido;
                            }

                        }                        
                    }
                    // A single Save covers every record created or changed in the loop; if it
                    // fails, its exception is rethrown into the catch, which logs it.
                    if (!dseed.Save())                    
                        throw dseed.Exception;                    
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Imports KombinovanaNomenklatura codes from the first worksheet of an Excel workbook
        /// picked by the user, through the DevExpress spreadsheet API. A row is used only when
        /// column 2 holds "1" and column 1 holds a code; column 3 goes to Popis and column 4 to
        /// KodMJ. All changes are saved once at the end, and the dialog reports either the count or
        /// the error.
        /// </summary>
        [GodFunction]
        public static void IntrastatSK_NactiKody()
        {
            using (var xsp = new DatovyProstor<KombinovanaNomenklatura>())
            {
                var Chybicky = "";
                try
                {                    
                    string file = "";
                    using (OpenFileDialog t = new OpenFileDialog())
                    {
                        if (t.ShowDialog() == DialogResult.OK)
                            file = t.FileName;
                    }
                    // Returning here still leaves through the using block, so xsp is disposed and
                    // no dialog is shown.
                    if (String.IsNullOrWhiteSpace(file))
                        return;
                    var wb = new Workbook();
                    wb.LoadDocument(file);
                    var sheet = wb.Worksheets[0];
                    if (sheet != null)
                    {
                        // The index over xsp keyed by Kod finds existing records and, after Add,
                        // the ones created earlier in this run too, so a code repeated in the
                        // sheet updates a single record.
                        UniqueCaseInsensitiveIndex<KombinovanaNomenklatura> _indexKN =
                            new UniqueCaseInsensitiveIndex<KombinovanaNomenklatura>(xsp, x => x.Kod);
                        // Row index 0 is never read; rows run from 1 up to one less than the used
                        // range's row count.
                        int iFirstRow = 1;
                        int iLastRow = sheet.GetUsedRange().RowCount;
                        string KodKN = "";
                        int pocetImport = 0;
                        for (int iRow = iFirstRow; iRow < iLastRow; iRow++)
                        {
                            string zac= "";
                            var value = sheet.Cells[iRow, 2].Value;
                            // A numeric cell is turned into text with ToString, e.g. a numeric 1
                            // in column 2 becomes "1" and passes the check, as the text "1" does.
                            if (value.IsText)
                                zac = value.TextValue;
                            else if (value.IsNumeric)
                                zac = value.NumericValue.ToString();

                            if (zac == "1")
                            {
                                KodKN = "";
                                value = sheet.Cells[iRow, 1].Value;
                                if (value.IsText)
                                    KodKN = value.TextValue;
                                else if (value.IsNumeric)
                                    KodKN = value.NumericValue.ToString();

                                if (!string.IsNullOrWhiteSpace(KodKN))
                                {
                                    // Column 4 is taken only when it holds text, so a numeric cell
                                    // leaves KodMJ empty; column 3 follows the same rule for
                                    // Popis.
                                    string Mer = "";
                                    value = sheet.Cells[iRow, 4].Value;
                                    if (value.IsText)
                                        Mer = value.TextValue;
                                    string Naz = "";
                                    value = sheet.Cells[iRow, 3].Value;
                                    if (value.IsText)
                                        Naz = value.TextValue;
                                    // Texts longer than 230 characters are cut to their first 230,
                                    // e.g. a 250-character text loses its last 20.
                                    if (Naz != null && Naz.Length > 230)
                                        Naz = Naz.Substring(0, 230);

                                    KombinovanaNomenklatura kn;
                                    // vyhledame nebo vytvorime a pak naplnime
                                    if (!_indexKN.TryGetValue(KodKN, out kn))
                                    {
                                        kn = new KombinovanaNomenklatura(xsp) { Kod = KodKN };
                                        _indexKN.Add(KodKN, kn);
                                    }
                                    kn.Popis = Naz;
                                    kn.KodMJ = Mer;

                                    // Repeated codes are counted each time, so the total counts
                                    // used rows rather than distinct records.
                                    pocetImport++;
                                }
                            }

                        }
                        if (xsp.Save())
                        {
                            // Chybicky carries the outcome message, for success as well as
                            // failure.
                            Chybicky = String.Format("Načteno {0} kódu KN", pocetImport);
                        }
                        else
                            Chybicky = String.Format("Nezdařilo se uložení změn.{0}{1}", Environment.NewLine, xsp.Exception);

                    }
                }
                catch (Exception ex)
                {
                    // On an exception nothing after it runs, including Save, so the sheet's
                    // changes are not stored and only this message is shown.
                    Chybicky += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                }
                // If the first worksheet is null, the message stays empty and an empty dialog is
                // shown.
                SupervisorCore.ShowDialogMessage(Chybicky);
            }
        }

        /// <summary>
        /// Adds missing Zeme records from a semicolon-separated file in code page 852, taking field
        /// 1 as Kod and field 4 as Nazev, then sets Typ on every stored Zeme. New records start as
        /// MimoEU and keep that unless their code appears in the lists below. Errors are only
        /// logged.
        /// </summary>
        [GodFunction]
        public static void NaplnCiselnikZemi()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            using (var dseed = new DatovyProstor())
            {
                try
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding(852)))
                    {
                        String kod = "", line, nazev = "";
                        while ((line = sr.ReadLine()) != null)
                        {
                            var items = line.Split(new string[] { ";" }, StringSplitOptions.None);
                            kod = items[1];                            
                            nazev = items[4];                            
                            // The database is checked before each insert and each new record is
                            // saved at once, so a code repeated further down the file is found and
                            // not added twice.
                            if (dseed.Session.Query<Zeme>().FirstOrDefault(x => x.Kod == kod) == null)
                            {
                                Zeme z = new Zeme(dseed) { Kod = kod, Typ = MistoPlneniDPHEnum.MimoEU, Nazev = nazev };
                                // A failed Save throws into the catch, which skips the
                                // classification pass; records saved before that stay stored.
                                if (!dseed.Save())
                                    throw dseed.Exception;
                            }                                
                        }                        
                    }
                    // The pass runs over all records, old and new, after the import; a code
                    // matching none of the conditions keeps its current Typ.
                    foreach (Zeme zeme in dseed.Session.Query<Zeme>())
                    {
                        // An empty code is handled like CZ and marked JeTuzemsko with Typ
                        // Tuzemsko.
                        if (zeme.Kod == "CZ" || String.IsNullOrEmpty(zeme.Kod))
                        {
                            zeme.JeTuzemsko = true;
                            zeme.Typ = MistoPlneniDPHEnum.Tuzemsko;
                        }                            
                        // Each of the four blocks sets Typ to EU for the codes it lists, so a code
                        // named in any block becomes EU.
                        if (zeme.Kod == "SK" || zeme.Kod == "PL" || zeme.Kod == "DE" || zeme.Kod == "AT" ||
                            zeme.Kod == "HU" || zeme.Kod == "SI" || zeme.Kod == "HR")
                            zeme.Typ = MistoPlneniDPHEnum.EU;
                        if (zeme.Kod == "NL" || zeme.Kod == "BE" || zeme.Kod == "FR" || zeme.Kod == "ES" ||
                            zeme.Kod == "IT" || zeme.Kod == "GB" || zeme.Kod == "PT")
                            zeme.Typ = MistoPlneniDPHEnum.EU;
                        if (zeme.Kod == "LT" || zeme.Kod == "LV" || zeme.Kod == "MT" || zeme.Kod == "ES" ||
                            zeme.Kod == "EE" || zeme.Kod == "FI" || zeme.Kod == "SE")
                            zeme.Typ = MistoPlneniDPHEnum.EU;
                        if (zeme.Kod == "GR" || zeme.Kod == "RO" || zeme.Kod == "LU" || zeme.Kod == "CY" ||
                            zeme.Kod == "DK" || zeme.Kod == "IE" || zeme.Kod == "BG")
                            zeme.Typ = MistoPlneniDPHEnum.EU;
                    }
                    // One Save stores the classification changes for all records at once.
                    if (!dseed.Save())
                        throw dseed.Exception;                  
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }           
        }

        /// <summary>
        /// Links Produkt records to KombinovanaNomenklatura from an XML file. Every element whose
        /// local name is cur1, at any depth, supplies a product code in child polozka and a KN code
        /// in child kodkn. Both are trimmed and looked up by Kod, and only when both records exist
        /// is the link set and saved. The dialog shows how many were filled and how many not.
        /// </summary>
        [GodFunction]
        public static void DoplnTarikDoKataloguPodleXLM()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            string txt = "";
            using (var xsp = new DatovyProstor())
            {
                try
                {
                    XElement SimulatedStream = XElement.Load(file);
                    int pocetNedoplneno = 0, pocetDoplneno = 0;
                    // Matching on LocalName finds cur1 in any namespace, while the child elements
                    // are looked up by names without a namespace.
                    foreach (XElement stulpec in from x in SimulatedStream.Descendants() where x.Name.LocalName == "cur1" select x)
                    {
                        string KodPolozky = stulpec.Element("polozka")?.Value;
                        string KodKN = stulpec.Element("kodkn")?.Value;
                        // Elements missing either value are skipped and counted in neither total.
                        if (!string.IsNullOrWhiteSpace(KodKN) && !string.IsNullOrWhiteSpace(KodPolozky))
                        {
                            KombinovanaNomenklatura kn = xsp.Query<KombinovanaNomenklatura>().FirstOrDefault(x => x.Kod == KodKN.Trim());
                            Produkt prod = xsp.Query<Produkt>().FirstOrDefault(x => x.Kod == KodPolozky.Trim());
                            if (prod != null && kn!=null)
                            {
                                prod.KombinovanaNomenklatura = kn;
                                // Each product is saved on its own; a failure throws into the
                                // catch, so products before it stay linked and only the error is
                                // shown, without totals.
                                if (!xsp.Save())
                                    throw xsp.Exception;
                                pocetDoplneno++;
                            }
                            else
                                pocetNedoplneno++;
                        }

                    }
                    SupervisorCore.ShowDialogMessage(string.Format("Doplněno {0}{1}Nedoplněno {2}",
                        pocetDoplneno, Environment.NewLine, pocetNedoplneno));
                }
                catch (Exception ex)
                {
                    txt += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                    SupervisorCore.ShowDialogMessage(txt);
                }
            }
        }
        /// <summary>
        /// Sets the Zeme of a company's Sidlo from an XML file of cur1 elements with children ico
        /// and zeme. Empty values and CZ, compared in upper case, are skipped and not counted. A
        /// company is updated only when it is found by Ico, the code exists and Sidlo is set;
        /// otherwise it counts as not filled.
        /// </summary>
        [GodFunction]
        public static void DoplnZemeDoAdresarePodleXLM()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            string txt = "";
            using (var xsp = new DatovyProstor<Firma>())
            {
                try
                {
                    XElement SimulatedStream = XElement.Load(file);
                    int pocetNedoplneno = 0, pocetDoplneno = 0;
                    foreach (XElement stulpec in from x in SimulatedStream.Descendants() where x.Name.LocalName == "cur1" select x)
                    {
                        string ico = stulpec.Element("ico")?.Value;
                        string kodZeme = stulpec.Element("zeme")?.Value;
                        if (!string.IsNullOrWhiteSpace(kodZeme) && kodZeme.ToUpper() != "CZ" && !string.IsNullOrWhiteSpace(ico))
                        {
                            Zeme zeme = xsp.Query<Zeme>().FirstOrDefault(x => x.Kod == kodZeme.Trim());
                            Firma firma = xsp.Query<Firma>().FirstOrDefault(x => x.Ico == ico.Trim());
                            if (firma != null && zeme != null && firma.Sidlo!=null)
                            {
                                firma.Sidlo.Zeme = zeme;
                                // Save runs per record as in the routine above: a failure ends the
                                // run with the error, and earlier companies stay updated.
                                if (!xsp.Save())
                                    throw xsp.Exception;
                                pocetDoplneno++;
                            }
                            else
                                pocetNedoplneno++;
                        }

                    }
                    SupervisorCore.ShowDialogMessage(string.Format("Doplněno {0}{1}Nedoplněno {2}",
                        pocetDoplneno, Environment.NewLine, pocetNedoplneno));
                }
                catch (Exception ex)
                {
                    txt += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                    SupervisorCore.ShowDialogMessage(txt);
                }
            }
        }
        /// <summary>
        /// Sets VahaKg on products from a pipe-separated file in code page 1250, with the product
        /// code in field 0 and the weight in field 1. Lines for unknown products are counted as
        /// missing.
        /// </summary>
        [GodFunction]
        public static void DoplnVahuDoKataloguPodleTXT()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            string txt = "";
            using (var xsp = new DatovyProstor())
            {
                try
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding(1250)))
                    {
                        String lckod = "", line;
                        double vaha = 0;
                        int pocetChybi = 0;
                        int pocetReplace = 0;
                        while ((line = sr.ReadLine()) != null)
                        {
                            var items = line.Split(new string[] { "|" }, StringSplitOptions.None);
                            lckod = items[0];                            
                            vaha = Convert.ToDouble(items[1].Replace(".", ","));                                                                  
                                Produkt prod = xsp.Query<Produkt>().FirstOrDefault(x=> x.Kod == lckod.Trim());
                            if (prod != null)
                            {
                                prod.VahaKg = vaha;
                                // Each product is saved on its own, so when a later line fails,
                                // the weights already written stay stored.
                                if (!xsp.Save())
                                    throw xsp.Exception;
                                
                                pocetReplace++;
                            }
                            else
                                pocetChybi++;


                        }
                        txt = string.Format("Doplněno {0}{1}Nedoplněno {2}", pocetReplace,Environment.NewLine, pocetChybi);
                    }
                }
                catch (Exception ex)
                {
                    // The totals are set only after the loop finishes, so after an error txt holds
                    // just this message.
                    txt += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                }
                SupervisorCore.ShowDialogMessage(txt);
            }
        }

        /// <summary>
        /// Fills ZemePuvodu and KombinovanaNomenklatura on products from cur1 elements with
        /// children polozka, zeme_puvod and kodkn. An element is used when it has a product code
        /// and at least one of the other two, and each value given is looked up and written to the
        /// product. Failed saves are logged and counted instead of ending the run.
        /// </summary>
        [GodFunction]
        public static void DoplnUdajeIntrastatDoKataloguPodleXLM()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            string txt = "";
            using (var xsp = new DatovyProstor())
            {
                try
                {
                    XElement SimulatedStream = XElement.Load(file);
                    int pocetNedoplneno = 0, pocetDoplneno = 0;
                    foreach (XElement stulpec in from x in SimulatedStream.Descendants() where x.Name.LocalName == "cur1" select x)
                    {
                        string KodPolozky = stulpec.Element("polozka")?.Value;
                        string kodzeme = stulpec.Element("zeme_puvod")?.Value;
                        string KodKN = stulpec.Element("kodkn")?.Value;
                        if (!string.IsNullOrWhiteSpace(kodzeme) || !string.IsNullOrWhiteSpace(KodKN))
                        {
                            if (!string.IsNullOrWhiteSpace(KodPolozky))
                            {
                                Produkt prod = xsp.Query<Produkt>().FirstOrDefault(x => x.Kod == KodPolozky.Trim());
                                if (prod != null)
                                {
                                    Zeme noz = null;
                                    if (!string.IsNullOrWhiteSpace(kodzeme)) {
                                        noz = xsp.Query<Zeme>().FirstOrDefault(x => x.Kod == kodzeme.Trim());
                                        // A code that is given but not found sets ZemePuvodu to
                                        // null, replacing any earlier value; an empty code leaves
                                        // the property unchanged.
                                        prod.ZemePuvodu = noz;
                                    }
                                    KombinovanaNomenklatura kn = null;
                                    if (!string.IsNullOrWhiteSpace(KodKN))
                                    {
                                        kn = xsp.Query<KombinovanaNomenklatura>().FirstOrDefault(x => x.Kod == KodKN.Trim());
                                        // The same rule holds here: a KN code that is given but
                                        // unknown sets null, and an empty one leaves the property
                                        // as it is.
                                        prod.KombinovanaNomenklatura = kn;
                                    }
                                    // Save is called per product; a failure adds to
                                    // pocetNedoplneno and the loop moves on to the next element.
                                    if (xsp.Save())
                                        pocetDoplneno++;
                                    else
                                    {
                                        if (xsp.Exception != null)
                                            SupervisorCore.LogException(xsp.Exception);
                                        pocetNedoplneno++;
                                    }                                                                                                            
                                }
                                else
                                    pocetNedoplneno++;
                            }
                        }

                    }
                    SupervisorCore.ShowDialogMessage(string.Format("Doplněno {0}{1}Nedoplněno {2}",
                        pocetDoplneno, Environment.NewLine, pocetNedoplneno));
                }
                catch (Exception ex)
                {
                    txt += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                    SupervisorCore.ShowDialogMessage(txt);
                }
            }
        }

        /// <summary>
        /// Marks products with ExportovatDoEshopu from cur1 elements with children polozka and
        /// jakost. An element needs both values and a product found by the trimmed code.
        /// </summary>
        [GodFunction]
        public static void DoplnUdajeDoKataloguPodleXLM()
        {
            var file = "";
            using (OpenFileDialog t = new OpenFileDialog())
            {
                if (t.ShowDialog() == DialogResult.OK)
                    file = t.FileName;
            }
            if (String.IsNullOrWhiteSpace(file))
                return;
            string txt = "";
            using (var xsp = new DatovyProstor())
            {
                try
                {
                    XElement SimulatedStream = XElement.Load(file);
                    int pocetNedoplneno = 0, pocetDoplneno = 0;
                    foreach (XElement stulpec in from x in SimulatedStream.Descendants() where x.Name.LocalName == "cur1" select x)
                    {
                        string KodPolozky = stulpec.Element("polozka")?.Value;
                        string Jakost = stulpec.Element("jakost")?.Value;
                        if (!string.IsNullOrWhiteSpace(Jakost) && !string.IsNullOrWhiteSpace(KodPolozky))
                        {
                            Produkt prod = xsp.Query<Produkt>().FirstOrDefault(x => x.Kod == KodPolozky.Trim());
                            if (prod != null)
                            {                                
                                // Only the value "x", in either case, sets the flag. Any other
                                // non-empty value still saves the product unchanged and counts it
                                // as filled, and the flag is never set back to false here.
                                if (Jakost.ToLower() == "x")
                                {
                                    prod.ExportovatDoEshopu = true;
                                }
                                if (xsp.Save())
                                    pocetDoplneno++;
                                else
                                {
                                    // A failed Save is logged when it carries an exception and is
                                    // counted as not filled, and the run continues.
                                    if (xsp.Exception != null)
                                        SupervisorCore.LogException(xsp.Exception);
                                    pocetNedoplneno++;
                                }
                            }
                            else
                                pocetNedoplneno++;
                        }

                    }
                    SupervisorCore.ShowDialogMessage(string.Format("Doplněno {0}{1}Nedoplněno {2}",
                        pocetDoplneno, Environment.NewLine, pocetNedoplneno));
                }
                catch (Exception ex)
                {
                    txt += String.Format("Neočekávaná chyba při načtení: {0}", ex.Message) + Environment.NewLine;
                    SupervisorCore.ShowDialogMessage(txt);
                }
            }
        }
    }
}
