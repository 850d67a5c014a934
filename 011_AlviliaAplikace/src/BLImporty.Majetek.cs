/*
 * Imports fixed assets from a spreadsheet in two steps: reading and validating rows into
 * ImportovanyMajetek items, then turning those items into saved Majetek records.
 * NactiDataZeSouboruMajetek finds columns by their header text in the first row of the first
 * worksheet, checks each data row, and returns only rows that passed. ImportujMajetek takes that
 * list, skips assets that already exist, finds or creates the related cost centres, locations and
 * machines, and looks up accounts. It then creates each asset with its change documents and saves
 * them one at a time. Both methods append every message to a shared text log passed by ref, so
 * callers read the outcome from that string.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Returns only rows that passed all checks. Each rejected or skipped row leaves a line in
        /// protokolNacteni, so the caller gets both the data and the reasons. A missing required
        /// column returns an empty list.
        /// </summary>
        public static List<ImportovanyMajetek> NactiDataZeSouboruMajetek(DatovyProstor datovyProstor, string jmenoXLSSouboru, ref string protokolNacteni)
        {
            // The whole file is loaded into memory, and only the first worksheet is read.
            Workbook workbook = new Workbook();
            workbook.LoadDocument(jmenoXLSSouboru);
            Worksheet worksheet = workbook.Worksheets[0];
            protokolNacteni += $"Načtení dat ze souboru {jmenoXLSSouboru}{Environment.NewLine}";
            // On this check the log already contains the file name from the line above, so the
            // error line follows it.
            if (worksheet == null)
            {
                protokolNacteni += "Chyba při otevření souboru" + Environment.NewLine;
                return new List<ImportovanyMajetek>();
            }

            List<ImportovanyMajetek> seznamMajetku = new List<ImportovanyMajetek>();
            // Built once, before the row loop, so every row's depreciation group is looked up in
            // memory by the group's Kod instead of by a query per row (see TryGetValue below).
            UniqueCaseInsensitiveIndex<OdpisovaSkupinaMajetku> odpisovaSkupinaIndex = new UniqueCaseInsensitiveIndex<OdpisovaSkupinaMajetku>((AXSpace)datovyProstor, (OdpisovaSkupinaMajetku x) => x.Kod);
            // Získání sloupců podle názvu
            int i_evidCislo = -1;
            // Each column index starts at -1, meaning the header was not found. Every later cell
            // read is guarded by ">= 0", and optional values fall back to "", 0, false or null.
            int i_nazev = -1;
            int i_popis = -1;
            int i_vyrobniCislo = -1;
            int i_stroj = -1;
            int i_odpisovaSkupina = -1;
            int i_datumZarazeni = -1;
            int i_datumVyrazeni = -1;
            int i_porizovaciCenaUcetni = -1;
            int i_porizovaciCenaDanova = -1;
            int i_zustatkovaCenaUcetni = -1;
            int i_zustatkovaCenaDanova = -1;
            int i_stredisko = -1;
            int i_misto = -1;
            int i_text1 = -1;
            int i_text2 = -1;
            int i_poznamka = -1;
            int i_drobny = -1;
            int i_zpusobDanovehoOdpisu = -1;
            int i_zpusobUcetnihoOdpisu = -1;
            int i_odpisVMesici = -1;
            int i_odpisPocetMesicu = -1;
            int i_odpisRocneProcent = -1;
            int i_odpisMesicneProcent = -1;
            int i_technZhodnoceni = -1;
            int i_datZhodnoceni = -1;
            int i_ucetMajetku = -1;
            int i_ucetPorizeni = -1;
            int i_ucetOpravky = -1;
            int i_ucetOdpisy = -1;
            int i_ucetProdej = -1;

            // zjistim sloupce v excelu
            for (int col = 0; col < 250; col++)
            {
                // Only row 0 is scanned, and only columns 0 to 249, so a header placed further
                // right is never found. If the same header appears twice, the later column wins
                // because it overwrites the index.
                CellValue cellValue = worksheet.Cells[0, col].Value;

                if (cellValue.IsText)
                {
                    // Headers are upper-cased before matching, so "Název" and "NÁZEV" both hit the
                    // same case. Labels with spaces, such as "POČET MĚSÍCŮ ÚČETNÍ ODPISY", must
                    // match including the spaces.
                    switch (cellValue.TextValue.ToUpper())
                    {
                        case "INVENTÁRNÍ_ČÍSLO":
                            i_evidCislo = col;
                            break;

                        case "NÁZEV":
                            i_nazev = col;
                            break;

                        case "POPIS":
                            i_popis = col;
                            break;

                        case "VÝROBNÍ_ČÍSLO":
                            i_vyrobniCislo = col;
                            break;

                        case "STROJ":
                            i_stroj = col;
                            break;

                        case "ODPISOVÁ_SKUPINA":
                            i_odpisovaSkupina = col;
                            break;

                        case "DAT_ZAŘAZ":
                            i_datumZarazeni = col;
                            break;

                        case "DAT_VYŘAZ":
                            i_datumVyrazeni = col;
                            break;

                        case "ÚČETNÍ_POŘIZ_CENA":
                            i_porizovaciCenaUcetni = col;
                            break;

                        case "DAŇOVÁ_POŘIZ_CENA":
                            i_porizovaciCenaDanova = col;
                            break;

                        case "ÚČETNÍ_ZŮST_CENA":
                            i_zustatkovaCenaUcetni = col;
                            break;

                        case "DAŇOVÁ_ZŮST_CENA":
                            i_zustatkovaCenaDanova = col;
                            break;

                        case "STŘEDISKO":
                            i_stredisko = col;
                            break;

                        case "UMÍSTĚNÍ":
                            i_misto = col;
                            break;

                        case "TEXT1":
                            i_text1 = col;
                            break;

                        case "TEXT2":
                            i_text2 = col;
                            break;

                        case "POZNÁMKA":
                            i_poznamka = col;
                            break;

                        case "DROBNÝMAJETEK":
                            i_drobny = col;
                            break;

                        case "ZPUSOBDANOVEHOODPISUHODNOTA":
                            i_zpusobDanovehoOdpisu = col;
                            break;

                        case "ZPUSOBUCETNIHOODPISUHODNOTA":
                            i_zpusobUcetnihoOdpisu = col;
                            break;

                        case "ODPISVMĚSÍCIZAŘAZENÍ":
                            i_odpisVMesici = col;
                            break;

                        case "POČET MĚSÍCŮ ÚČETNÍ ODPISY":
                            i_odpisPocetMesicu = col;
                            break;

                        case "ODPIS ROČNĚ PROCENT":
                            i_odpisRocneProcent = col;
                            break;

                        case "ODPIS MĚSÍČNĚ PROCENT":
                            i_odpisMesicneProcent = col;
                            break;

                        case "TECHNICKÉ_ZHODNOCENÍ":
                            i_technZhodnoceni = col;
                            break;

                        case "DAT_ZHODNOCENÍ":
                            i_datZhodnoceni = col;
                            break;

                        case "ÚČET MAJETKU":
                            i_ucetMajetku = col;
                            break;

                        case "ÚČET POŘÍZENÍ":
                            i_ucetPorizeni = col;
                            break;

                        case "ÚČET OPRAVEK":
                            i_ucetOpravky = col;
                            break;

                        case "ÚČET ODPISŮ ":
                            i_ucetOdpisy = col;
                            break;

                        case "ÚČET PRODEJ":
                            i_ucetProdej = col;
                            break;
                    }
                }
            }

            // Only the inventory number and name columns are mandatory for reading at all. Every
            // other missing column is handled per row or defaulted.
            if (i_evidCislo < 0 || i_nazev < 0)
            {
                protokolNacteni += "Nenalezen sloupec s evidenčním číslem (INVENTÁRNÍ_ČÍSLO )nebo názvem (NÁZEV) majetku.\n";
                return new List<ImportovanyMajetek>();
            }

            // Načtení radků s majetkem
            int posledniRadek = worksheet.GetUsedRange().BottomRowIndex + 1;

            // Imorotuji od druhého řádku, protože první je hlavička
            for (int row = 1; row < posledniRadek; row++)
            {
                // The flag collects failures instead of returning at the first one. Every problem
                // in a row is therefore logged in one pass, and the row is added only if none
                // occurred.
                bool zalozit = true;
                string cislo = dejHodnotuStringZBunky(worksheet.Cells[row, i_evidCislo].Value, true).Trim();
                string nazev = dejHodnotuStringZBunky(worksheet.Cells[row, i_nazev].Value, true).Trim();

                // A row with neither number nor name is treated as blank and skipped without a log
                // line. A row with only a name continues, and is then rejected with "Chybí
                // evidenční číslo".
                if (string.IsNullOrEmpty(cislo) && string.IsNullOrEmpty(nazev))
                    continue; // preskoci prazdny radek

                // Pokud je majetek již vyřazen, tak ho nebudu importovat
                if ((i_datumVyrazeni >= 0 ? dejHodnotuDateNullZBunky(worksheet.Cells[row, i_datumVyrazeni].Value) : null).HasValue)
                {
                    // Row indexes are zero-based and the header is row 0, so row + 1 is the row
                    // number the user sees in the sheet. For example, index 1 is reported as
                    // "Řádek 2".
                    protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} již vyřazen.{Environment.NewLine}";
                    continue; // preskoci vyrazene
                }

                // This does not skip the row, so the later checks still run and log their own
                // problems for the same row.
                if (string.IsNullOrEmpty(cislo))
                {
                    protokolNacteni += $"Řádek {row + 1}: Chybí evidenční číslo.{Environment.NewLine}";
                    zalozit = false;
                }

                //ZpusobDanovychOdpisu
                ZpusobDanovehoOdpisuMajetkuEnum zpusobDanovehoOdpisu = ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat;
                // A missing method column rejects every row, each with its own log line. A cell
                // value is accepted only if it is a defined member of the enum: a value of 7 that
                // the enum does not define is logged with that number and rejects the row.
                if (i_zpusobDanovehoOdpisu >= 0)
                {
                    int zpusobDanovehoOdpisuInt = dejHodnotuIntZBunky(worksheet.Cells[row, i_zpusobDanovehoOdpisu].Value);
                    if (Enum.IsDefined(typeof(ZpusobDanovehoOdpisuMajetkuEnum), zpusobDanovehoOdpisuInt))
                    {
                        zpusobDanovehoOdpisu = (ZpusobDanovehoOdpisuMajetkuEnum)zpusobDanovehoOdpisuInt;
                    }
                    else
                    {
                        protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Neplatný způsob daňového odpisu ({zpusobDanovehoOdpisuInt}).{Environment.NewLine}";
                        zalozit = false;
                    }
                }
                else
                {
                    protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Nenalezen sloupec pro zadání způsobu daňového odpisu.{Environment.NewLine}";
                    zalozit = false;
                }

                //ZpusobUcetnichOdpisu
                ZpusobUcetnihoOdpisuMajetkuEnum zpusobUcetnihoOdpisu = ZpusobUcetnihoOdpisuMajetkuEnum.Neodepisovat;
                // Same rules as the tax method above. If either check fails, the method stays
                // Neodepisovat.
                if (i_zpusobUcetnihoOdpisu >= 0)
                {
                    int zpusobUcetnihoOdpisuInt = dejHodnotuIntZBunky(worksheet.Cells[row, i_zpusobUcetnihoOdpisu].Value);
                    if (Enum.IsDefined(typeof(ZpusobUcetnihoOdpisuMajetkuEnum), zpusobUcetnihoOdpisuInt))
                    {
                        zpusobUcetnihoOdpisu = (ZpusobUcetnihoOdpisuMajetkuEnum)zpusobUcetnihoOdpisuInt;
                    }
                    else
                    {
                        protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Neplatný způsob účetního odpisu ({zpusobUcetnihoOdpisuInt}).{Environment.NewLine}";
                        zalozit = false;
                    }
                }
                else
                {
                    protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Nenalezen sloupec pro zadání způsobu účetního odpisu.{Environment.NewLine}";
                    zalozit = false;
                }

                // Zjištění odpisové sloupiny
                string odpisSkupinaStr = i_odpisovaSkupina >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_odpisovaSkupina].Value, true).Trim() : "";
                OdpisovaSkupinaMajetku odpisovaSkupina = null;
                // A depreciation group is required if a group text was given or if either method
                // is anything other than Neodepisovat. If both methods are Neodepisovat and the
                // cell is empty, odpisovaSkupina stays null and the row is still valid. If text is
                // given but not found in the index, the row is rejected even when nothing is
                // depreciated.
                if (!string.IsNullOrEmpty(odpisSkupinaStr) || zpusobUcetnihoOdpisu != ZpusobUcetnihoOdpisuMajetkuEnum.Neodepisovat || zpusobDanovehoOdpisu != ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat)
                {
                    if (string.IsNullOrEmpty(odpisSkupinaStr))
                    {
                        protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Není zadána odpisová skupina.{Environment.NewLine}";
                        zalozit = false;
                    }
                    else if (!odpisovaSkupinaIndex.TryGetValue(odpisSkupinaStr, out odpisovaSkupina))
                    {
                        protokolNacteni += $"Řádek {row + 1}: Majetek {cislo} - Odpisová skupina '{odpisSkupinaStr}' nebyla nalezena v číselníku.{Environment.NewLine}";
                        zalozit = false;
                    }
                }

                // The date of entry into use is mandatory. An absent column and an empty or
                // unreadable cell both lead to the same rejection.
                DateTime? dtZarazeni = i_datumZarazeni >= 0 ? dejHodnotuDateNullZBunky(worksheet.Cells[row, i_datumZarazeni].Value) : null;

                if (!dtZarazeni.HasValue)
                {
                    protokolNacteni += $"Řádek {row + 1}:  Majetek {cislo} -  Chybí datum zařazení.{Environment.NewLine}";
                    zalozit = false;
                }

                // Reached only if no check above cleared the flag. In that case dtZarazeni has a
                // value, so .Value below cannot throw.
                if (zalozit)
                {
                    // Free-text fields are read as they stand, while the number and name were
                    // trimmed above. The depreciation group is stored both as raw text and as the
                    // resolved object, which is null when no group was needed.
                    ImportovanyMajetek i = new ImportovanyMajetek
                    {
                        EvidCislo = cislo,
                        VyrobniCislo = i_vyrobniCislo >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_vyrobniCislo].Value, true) : "",
                        Nazev = nazev,
                        DatumZarazeni = dtZarazeni.Value,
                        DatumVyrazeni = i_datumVyrazeni >= 0 ? dejHodnotuDateNullZBunky(worksheet.Cells[row, i_datumVyrazeni].Value) : null,
                        DatumZhodnoceni = i_datZhodnoceni >= 0 ? dejHodnotuDateNullZBunky(worksheet.Cells[row, i_datZhodnoceni].Value) : null,

                        PorizovaciCenaUcetni = i_porizovaciCenaUcetni >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_porizovaciCenaUcetni].Value) : 0,
                        PorizovaciCenaDanova = i_porizovaciCenaDanova >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_porizovaciCenaDanova].Value) : 0,
                        CenaZhodnoceni = i_technZhodnoceni >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_technZhodnoceni].Value) : 0,
                        ZustatkovaCenaUcetni = i_zustatkovaCenaUcetni >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_zustatkovaCenaUcetni].Value) : 0,
                        ZustatkovaCenaDanova = i_zustatkovaCenaDanova >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_zustatkovaCenaDanova].Value) : 0,

                        Popis = i_popis >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_popis].Value, true) : "",
                        Poznamka = i_poznamka >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_poznamka].Value, true) : "",
                        Text1 = i_text1 >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_text1].Value, true) : "",
                        Text2 = i_text2 >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_text2].Value, true) : "",
                        JeDrobny = i_drobny >= 0 ? dejHodnotuBoolZBunky(worksheet.Cells[row, i_drobny].Value) : false,

                        OpravkyvMesiciZarazeni = i_odpisVMesici >= 0 ? dejHodnotuBoolZBunky(worksheet.Cells[row, i_odpisVMesici].Value) : false,
                        OdpisPocetMesicu = i_odpisPocetMesicu >= 0 ? dejHodnotuIntZBunky(worksheet.Cells[row, i_odpisPocetMesicu].Value) : 0,// tady je to int
                        OdpisProcentoZaMesic = i_odpisMesicneProcent >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_odpisMesicneProcent].Value) : 0,
                        OdpisProcentoZaRok = i_odpisRocneProcent >= 0 ? dejHodnotuDecimalZBunky(worksheet.Cells[row, i_odpisRocneProcent].Value) : 0,

                        UcetMajetku = i_ucetMajetku >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_ucetMajetku].Value, true) : "",
                        UcetPorizeni = i_ucetPorizeni >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_ucetPorizeni].Value, true) : "",
                        UcetOpravky = i_ucetOpravky >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_ucetOpravky].Value, true) : "",
                        UcetOdpisy = i_ucetOdpisy >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_ucetOdpisy].Value, true) : "",
                        UcetProdej = i_ucetProdej >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_ucetProdej].Value, true) : "",

                        StrediskoKod = i_stredisko >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_stredisko].Value, true) : "",
                        Stroj = i_stroj >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_stroj].Value, true) : "",
                        MistoKod = i_misto >= 0 ? dejHodnotuStringZBunky(worksheet.Cells[row, i_misto].Value, true) : "",

                        OdpisSkupinaStr = odpisSkupinaStr,
                        OdpisovaSkupina = odpisovaSkupina,
                        ZpusobDanovychOdpisu = zpusobDanovehoOdpisu,
                        ZpusobUcetnichOdpisu = zpusobUcetnihoOdpisu,

                    };

                    // The list keeps file order. Duplicate inventory numbers within the file are
                    // not detected here; ImportujMajetek handles them.
                    seznamMajetku.Add(i);
                }
            }

            return seznamMajetku;
        }

        /// <summary>
        /// Expects the list produced by NactiDataZeSouboruMajetek. Each asset is saved on its own,
        /// so a failure affects only that asset and the loop moves on. Counts and per-asset
        /// problems go into protokolZalozeni, and a closing summary line is added at the end.
        /// </summary>
        public static void ImportujMajetek(DatovyProstor datovyProstor, List<ImportovanyMajetek> seznamMajetku, string kodradyMajetku, DateTime datumNavedeni, ref string protokolZalozeni)
        {
            // These collections live for the whole loop, and new objects are added to them. An
            // asset or cost centre created for one row is therefore found when a later row uses
            // the same number or code.
            XPCollection<Majetek> autoSeznamMajetku = new XPCollection<Majetek>(datovyProstor, true);
            XPCollection<Stredisko> autoSeznamStrediska = new XPCollection<Stredisko>(datovyProstor, true);
            XPCollection<Stroj> autoSeznamStroje = new XPCollection<Stroj>(datovyProstor, true);
            XPCollection<UmisteniMajetku> autoSeznamUmisteni = new XPCollection<UmisteniMajetku>(datovyProstor, true);
            var strojMap = datovyProstor.Session.Query<Stroj>()
                              .Select(s => new { s.Oid, VC = s.VyrobniCislo })
                              .Where(x => x.VC != null)
                              .ToDictionary(x => x.VC, x => x.Oid);
            // Loaded once and passed to every ZalozZmenyPorizeniMajetku call below, so the change
            // kinds are not read per asset.
            DruhyZmenMajetkuCache druhyZmenUloh = NactiDruhyZmenMajetku(datovyProstor.Session);
            int pocetPosunuteMesicu = 0;
            int pocetVlozenoMajetku = 0;
            int celkem = seznamMajetku.Count();
            int citac = 0;
            // Items with JeDrobny set are not imported and not logged. The total shown in progress
            // and in the final summary still counts them, together with rejected items.
            foreach (var majetek in seznamMajetku.Where(x => x.JeDrobny == false))
            {
                // The counter is shown before it is incremented, so the first asset displays as
                // 0/N.
                SupervisorCore.ShowWaitWindow($"Importuji majetek {citac}/{celkem}");
                bool existuje = false;
                citac++;
                // The comparison ignores case and runs against the collection, which also holds
                // assets added earlier in this run. If the file lists "A1" twice, the second is
                // reported as already existing.
                if (!string.IsNullOrWhiteSpace(majetek.EvidCislo))
                    existuje = autoSeznamMajetku.Any(s => s.Cislo.Equals(majetek.EvidCislo, StringComparison.OrdinalIgnoreCase));


                if (existuje)
                {
                    protokolZalozeni += $"Majetek s číslem {majetek.EvidCislo} již v systému existuje a nebude přidán.{Environment.NewLine}";
                    continue;
                }

                // Cost centres are matched on trimmed codes with exact case. A missing one is
                // created with only its code and added to the collection, so later rows with the
                // same code reuse it.
                if (!string.IsNullOrWhiteSpace(majetek.StrediskoKod))
                {
                    string strKod = majetek.StrediskoKod?.Trim();
                    var str = autoSeznamStrediska.Where(x => x.Kod.Trim() == strKod).FirstOrDefault();

                    if (str == null)
                    {
                        str = new Stredisko(datovyProstor) { Kod = strKod };
                        autoSeznamStrediska.Add(str);
                    }
                    // The result is stored on the import item, which is passed to
                    // ZalozZmenyPorizeniMajetku below. The Majetek initializer does not take it
                    // directly.
                    majetek.Stredisko = str;
                }
                // Locations follow the same find-or-create rule as cost centres.
                if (!string.IsNullOrWhiteSpace(majetek.MistoKod))
                {
                    string mistoKod = majetek.MistoKod?.Trim();
                    var umisteni = autoSeznamUmisteni.Where(x => x.Kod.Trim() == mistoKod).FirstOrDefault();

                    if (umisteni == null)
                    {
                        umisteni = new UmisteniMajetku(datovyProstor) { Kod = mistoKod };
                        autoSeznamUmisteni.Add(umisteni);
                    }
                    majetek.Umisteni = umisteni;
                }

                // A machine matched or created by code is linked directly to the new asset. A
                // newly created machine takes the asset's name as its own.
                Stroj stroj = null;
                if (!string.IsNullOrWhiteSpace(majetek.Stroj))
                {
                    string strojKod = majetek.Stroj?.Trim();
                    stroj = autoSeznamStroje.Where(x => x.Kod.Trim() == strojKod).FirstOrDefault();

                    if (stroj == null)
                    {
                        stroj = new Stroj(datovyProstor) { Kod = strojKod, Nazev = majetek.Nazev };
                        autoSeznamStroje.Add(stroj);
                    }
                }

                // Accounts are never created. Each is looked up by an exact match of its code as
                // read from the file, without trimming, and stays null when the code is empty or
                // unknown.
                Ucet ucetMajetku = null;
                Ucet ucetPorizeni = null;
                Ucet ucetOpravky = null;
                Ucet ucetOdpisy = null;
                Ucet ucetProdej = null;
                if (!string.IsNullOrWhiteSpace(majetek.UcetMajetku))
                    ucetMajetku = datovyProstor.Session.Query<Ucet>().FirstOrDefault(x => x.Kod == majetek.UcetMajetku);

                if (!string.IsNullOrWhiteSpace(majetek.UcetPorizeni))
                    ucetPorizeni = datovyProstor.Session.Query<Ucet>().FirstOrDefault(x => x.Kod == majetek.UcetPorizeni);

                if (!string.IsNullOrWhiteSpace(majetek.UcetOpravky))
                    ucetOpravky = datovyProstor.Session.Query<Ucet>().FirstOrDefault(x => x.Kod == majetek.UcetOpravky);

                if (!string.IsNullOrWhiteSpace(majetek.UcetOdpisy))
                    ucetOdpisy = datovyProstor.Session.Query<Ucet>().FirstOrDefault(x => x.Kod == majetek.UcetOdpisy);

                if (!string.IsNullOrWhiteSpace(majetek.UcetProdej))
                    ucetProdej = datovyProstor.Session.Query<Ucet>().FirstOrDefault(x => x.Kod == majetek.UcetProdej);

                // Of the five accounts, only the asset account is required. An empty code gives a
                // log line with a blank code, and the asset is skipped before anything is created
                // for it.
                if (ucetMajetku == null)
                {
                    protokolZalozeni += $"Majetek s číslem {majetek.EvidCislo} - nenalezen účet majetku s kódem {majetek.UcetMajetku}.{Environment.NewLine}";
                    continue;
                }

                // The annual depreciation percentage is copied into both the general and the
                // first-year annual fields.
                Majetek m = new Majetek(datovyProstor)
                {
                    EvidencniCislo = majetek.EvidCislo,
                    Cislo = majetek.EvidCislo,
                    Nazev = majetek.Nazev,
                    Stroj = stroj,
                    JeDrobny = majetek.JeDrobny,
                    Popis = majetek.Popis,
                    Poznamka = majetek.Poznamka,
                    VyrobniCislo = majetek.VyrobniCislo,
                    Text1 = majetek.Text1,
                    Text2 = majetek.Text2,
                    OdpisovaSkupina = majetek.OdpisovaSkupina,
                    ZpusobDanovychOdpisu = majetek.ZpusobDanovychOdpisu,
                    ZpusobUcetnichOdpisu = majetek.ZpusobUcetnichOdpisu,
                    OpravkyvMesiciZarazeni = majetek.OpravkyvMesiciZarazeni,
                    OpravkyPocetMesicu = majetek.OdpisPocetMesicu,
                    OpravkyRocneProcent = majetek.OdpisProcentoZaRok,
                    OpravkyRocneProcent1rok = majetek.OdpisProcentoZaRok,
                    OpravkyMesicneProcent = majetek.OdpisProcentoZaMesic,

                    Ucet = ucetMajetku,
                    UcetPorizeni = ucetPorizeni,
                    UcetOpravky = ucetOpravky,
                    UcetOdpisy = ucetOdpisy,
                    UcetProdej = ucetProdej
                };
                m.JeDrobny = majetek.JeDrobny;
                // Adding the asset now makes the existence check above see it for the rest of the
                // loop.
                autoSeznamMajetku.Add(m);

                // The change documents are built from both the new Majetek and the import item,
                // with the caller's entry date and series code. If that fails, the asset is logged
                // and counting and saving are skipped for it.
                if (!ZalozZmenyPorizeniMajetku(datovyProstor, m, majetek, datumNavedeni, kodradyMajetku, druhyZmenUloh, ref protokolZalozeni))
                {
                    protokolZalozeni += $"Majetek s číslem {majetek.EvidCislo} - nelze založit změnový doklad.\n";
                    continue;
                }

                pocetPosunuteMesicu++;

                // Ulozim zmeny
                if (!datovyProstor.Save())
                {
                    // Saving happens per asset, so a failure is tied to the right inventory
                    // number. Cancel is called before moving on to the next item.
                    protokolZalozeni += $"Majetek s číslem {majetek.EvidCislo} - Chyba při uložení dat:{Environment.NewLine} {datovyProstor.Exception.Message}\n";
                    datovyProstor.Cancel();
                    continue;
                }

                // Counts only assets whose save succeeded, which is the number reported in the
                // summary.
                pocetVlozenoMajetku++;
                pocetPosunuteMesicu = 0;
            }

            // A final save covers anything still pending after the loop. The summary compares
            // saved assets with the full list size, which includes small and rejected items.
            if (datovyProstor.Save())


                protokolZalozeni += $"{Environment.NewLine}Import dokončen.{Environment.NewLine} Naimportováno {pocetVlozenoMajetku} z {seznamMajetku.Count()}{Environment.NewLine}";

            else
                protokolZalozeni += $"Chyba při uložení dat: {datovyProstor.Exception.Message}\n";
        }
    }
}
