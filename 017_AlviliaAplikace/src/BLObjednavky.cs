/*
 * Imports incoming orders from several e-shops into ObjednavkaDosla documents. ImportZEshopu walks
 * the shop records flagged Importovat and dispatches each one by its Typ. Depending on the type,
 * it calls an importer defined elsewhere, sends an HTTP request, or starts one of the three
 * file-based importers defined here (Ypsilon, Norbero, Dalvotia). Each of those three has a task
 * entry that passes its PrubehBehuUlohy overload to BeziciUloha.SpustUlohu, and that overload
 * shows a wait window, runs the worker, appends the text report to the run's log and shows it. The
 * workers download header and item files from the shop's FTP folder eshop/import and pair them by
 * file name. They create one order per header file in the series whose number range holds the
 * order number, save it, and move both files to archiv after a successful save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Static class with no fields; each import opens its own Session or DatovyProstor, so calls
    /// share no state through this class.
    /// </summary>
    public static class BLObjednavky
    {
        /// <summary>
        /// Shops are processed one after another in query order, and each import is awaited before
        /// the next starts. Tordevel and Dalvotia shops are imported only when the matching
        /// SupervisorKlasikCore flag is also set.
        /// </summary>
        [GodFunction()]
        public static async Task ImportZEshopu()
        {
            // One try surrounds the whole loop, so an exception from any shop's import skips all
            // shops after it. The exception is only logged, so the returned task still completes
            // normally.
            try
            {
                // This session is used only to query the shops; the importers called below receive
                // at most the shop's Kod, not this session.
                using (Session s = SupervisorCore.GetSession())
                {
                    foreach (Eshop e in s.Query<Eshop>().Where(x => x.Importovat))
                    {
                        if (e.Typ == EshopyEnum.Binargon)
                        {
                            // This call is synchronous and is not awaited, unlike the other
                            // branches.
                            KomunikaceBinargon.ImportObjednavekZBinargon();
                        }
                        if (e.Typ == EshopyEnum.Tordevel && SupervisorKlasikCore.JeBrirovan)
                        {                            
                             await BLYpsilon.ImportZEshopTordevelV2();
                        }
                        if (e.Typ == EshopyEnum.Velnolio)
                        {
                            // The Ypsilon worker does not receive e; it looks up the first
                            // Velnolio shop record by itself.
                            await ImportZEshopYpsilon();
                        }
                        if (e.Typ == EshopyEnum.Norbero)
                        {
                            // The Norbero worker likewise finds its own shop record by Typ.
                            await ImportZEshopNorbero();
                        }
                        if (e.Typ == EshopyEnum.Dalvotia && SupervisorKlasikCore.JeDalvotia)
                        {
                            await ImportZEshopDalvotia();
                        }
                        if (e.Typ == EshopyEnum.Fastcentrik)
                        {
                            await KomunikaceSFastcentrikemV2.ImportObjednavekZFastcentrikuAsync();
                        }
                        if (e.Typ == EshopyEnum.Mall)
                        {
                            await KomunikaceMallPartner.ImportObjednavekZMallPartner();
                        }
                        if (e.Typ == EshopyEnum.Upgates)
                        {
                            await KomunikaceUpgatesEshop.ImportObjednavekZUpgatesEshop();
                        }
                        // For this type the shop only supplies a URL to call, and a shop without
                        // APIUrlImport is skipped.
                        if (e.Typ == EshopyEnum.Torravio && e.APIUrlImport != null)
                        {
                            using (HttpClient h = new HttpClient())
                            {
                                // The GET only triggers the import on the remote side, and neither
                                // the response nor its status code is read. A network failure
                                // throws into the outer catch and stops the loop.
                                await h.GetAsync(e.APIUrlImport);
                            }
                        }
                        if (e.Typ == EshopyEnum.Shoptet)
                        {
                            // This importer and the next one are told which shop to process
                            // through e.Kod.
                            await KomunikaceShoptet.ImportObjednavekZeShoptetu(e.Kod);
                        }
                        if (e.Typ == EshopyEnum.Nextis)
                        {
                            await ImportyEshopu.ImportNextis(e.Kod);
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // Logging here keeps a failure of one run from propagating to whoever awaits
                // ImportZEshopu.
                SupervisorCore.LogException(E);
            }
        }

        /// <summary>
        /// Method-group conversion picks the overload that takes PrubehBehuUlohy, and whatever
        /// SpustUlohu returns is handed back to the caller.
        /// </summary>
        public static async Task<PrubehBehuUlohy> ImportZEshopYpsilon()
        {            
            return await BeziciUloha.SpustUlohu(ImportZEshopYpsilon);
        }

        /// <summary>
        /// The report starts with a blank-line separator so that successive runs stay apart in
        /// p.TextLogu.
        /// </summary>
        public static void ImportZEshopYpsilon(PrubehBehuUlohy p)
        {
            string Protokol = null;
            SupervisorCore.ShowWaitWindow("Importuji objednávky");
            Protokol = Environment.NewLine + Environment.NewLine + "----------------" + Environment.NewLine + Environment.NewLine;            
            try
            {
                // The worker appends to Protokol by reference, so lines for orders already handled
                // remain when it returns early.
                ImportZEshopYpsilon(ref Protokol);
            }
            catch (Exception E)
            {
                // On an exception, the accumulated report (separator included) is replaced by this
                // message, so lines for orders saved before the failure do not reach the log.
                Protokol = string.Format("Neočekávaná chyba při importu objednávek:{0}{1}", Environment.NewLine, E.Message);
            }
            // Appending rather than assigning keeps any earlier text in the run's log.
            p.TextLogu = p.TextLogu + Protokol;
            SupervisorCore.ShowDialogMessage(Protokol);
        }

        /// <summary>
        /// Returns full paths of the files directly in folderPath whose names start with zacinaNa,
        /// comparing both in lower case after trimming the prefix; for example, " Obj" matches
        /// "OBJH-12.txt". A null or blank prefix keeps every file. A missing folder throws
        /// DirectoryNotFoundException instead of yielding an empty array.
        /// </summary>
        private static string[] GetFilteredFilesFromFolder(string folderPath, string zacinaNa)
        {
            if (!Directory.Exists(folderPath))
            {
                throw new DirectoryNotFoundException($"Složka '{folderPath}' neexistuje.");
            }
            
            return Directory.GetFiles(folderPath)
                .Where(file => string.IsNullOrWhiteSpace(zacinaNa) || Path.GetFileName(file).ToLower().StartsWith(zacinaNa.Trim().ToLower()))
                .ToArray();
        }

        /// <summary>
        /// Uses the same name filter as GetFilteredFilesFromFolder, but reads each matching file
        /// whole and decodes its bytes with encoding. It returns the bare file name paired with the
        /// text, and ToArray makes every read happen inside this call, so an I/O error surfaces
        /// here.
        /// </summary>
        private static (string FileName, string Content)[] ProcessFilesWithEncoding(string folderPath, string zacinaNa, Encoding encoding = null)
        {
            if (!Directory.Exists(folderPath))
            {
                throw new DirectoryNotFoundException($"Složka '{folderPath}' neexistuje.");
            }

            return Directory.GetFiles(folderPath)
                .Where(file => string.IsNullOrWhiteSpace(zacinaNa) || Path.GetFileName(file).ToLower().StartsWith(zacinaNa.Trim().ToLower()))
                .Select(file =>
                {
                    byte[] fileBytes = File.ReadAllBytes(file);
                    string decodedContent = encoding.GetString(fileBytes);
                    return (FileName: Path.GetFileName(file), Content: decodedContent);
                })
                .ToArray();
        }

        /// <summary>
        /// Načte soubory z místní složky a vrátí pole
        /// </summary>
        public static Tuple<string, string>[] Stahnizeslozky(Encoding encoding = null, string zacinaNa = null)
        {
            // Results are copied into Tuple pairs, the same shape StahniVseZFTP returns to the
            // workers below.
            var list = new List<Tuple<string, string>>();

            try
            {
                // Files from this fixed folder are decoded with code page 1250.
                const string folderPath = @"D:\Torravio\Dočasné soubory\YPSILON";
                foreach (var tuple in ProcessFilesWithEncoding(folderPath, zacinaNa, Encoding.GetEncoding(1250)))
                {
                    list.Add(new Tuple<string, string>(tuple.FileName, tuple.Content));
                }
            }
            catch (Exception ex)
            {
                // Any error, including a missing folder, is written to the console and an empty
                // array is returned, because ProcessFilesWithEncoding fails before any pair is
                // added to list.
                Console.WriteLine($"Chyba: {ex.Message}");
            }

            return list.ToArray();
        }

        /// <summary>
        /// Worker for the Velnolio shop. It parses each header file as one ";"-separated record,
        /// finds the series, creates the order, fills the buyer and addresses, adds items from the
        /// paired Objr- file, saves, and archives both files on success. Each order adds one line
        /// to Protokol.
        /// </summary>
        public static void ImportZEshopYpsilon(ref string Protokol)
        {
            // All orders of one run share this DatovyProstor, and each order is followed by its
            // own DP.Save call inside the loop.
            using (DatovyProstor DP = new DatovyProstor<ObjednavkaDosla>())
            {
                // Key of the ObjednavkaDosla document type; it restricts the series lookup below
                // to series of that type.
                int odoid = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaDosla));
                Eshop EshopYpsilon = DP.Session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Velnolio);
                if (Protokol == null) Protokol = "";
                // Item files are looked up later in this same array, so they must come from this
                // one download together with the header files.
                Tuple<string, string>[] SouboryObj = EshopYpsilon.StahniVseZFTP(cesta: @"eshop/import", zacinaNa: "obj", encoding: Encoding.GetEncoding(1250));
                // Only header files drive the loop, so an item file without a matching header is
                // never read.
                Tuple<string, string>[] Soubory = SouboryObj.Where(x => x.Item1.StartsWith("Objh-")).ToArray();
                
                if (Protokol == null) Protokol = "";
                // The report header names the FTP server the files were taken from.
                Protokol += string.Format("Import objednávek z e-shopu Havlík{0}Úložiště: {1}{2}", Environment.NewLine, EshopYpsilon.FTPServer, Environment.NewLine + Environment.NewLine);
                // Every order gets this currency, loaded by the key Mena.OidNarodniMeny, with
                // KurzMeny set to 1.
                Mena Euro = DP.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                ZpusobDodani ZpusobDodaniPPL = ZpusobDodani.DejZpusobDodaniProKod(DP.Session, "PPL");
                ZpusobDodani ZpusobDodaniBalikPoPostu = ZpusobDodani.DejZpusobDodaniProKod(DP.Session, "POŠTA");
                ZpusobDodani ZpusobDodaniOsobne = ZpusobDodani.DejZpusobDodaniProKod(DP.Session, "OSOBNĚ");
                ZpusobUhrady ZpusobUhradyHOT = ZpusobUhrady.DejZpusobUhradyProKod(DP.Session, "HOT");
                ZpusobUhrady ZpusobUhradyDobirka = ZpusobUhrady.DejZpusobUhradyProKod(DP.Session, "DOB");
                ZpusobUhrady ZpusobUhradyZal = ZpusobUhrady.DejZpusobUhradyProKod(DP.Session, "ZAL");
                
                ObjednavkaDosla od = null;
                string HS_Obj = "";
                
                // od and HS_Obj are declared outside the loop and reassigned for each header file.
                foreach (Tuple<string, string> TypleRadek in Soubory)
                {
                    // Pairing example: the header "Objh-1500.csv" is matched with the item file
                    // "Objr-1500.csv".
                    string filename = TypleRadek.Item1;
                    
                    // Úprava názvu souboru pro zpracování
                    string radekfilename = filename.Replace("Objh-", "Objr-");

                    // Zajištění existence proměnných v praci s nimi v lambdě
                    long cisloObjednavky = 0;
                    // Only ";" splits this text, so a line break inside the header file ends up
                    // inside the field where it falls.
                    string Txt = TypleRadek.Item2;

                    if (Txt != null)
                    {                                                
                        // Quotes are stripped before splitting, so "\"1500\";\"12345678\"" yields
                        // 1500 and 12345678. A ";" inside a quoted value still splits that value.
                        Txt = Txt.Replace("\"", "");                        
                        string[] radek = Txt.Split(new[] { ";" }, StringSplitOptions.None);
                        string cisloObjednavkytxt = radek[0]?.Trim() ?? "0";
                        // Non-numeric text in field 0 throws, which ends the whole run through the
                        // wrapper's catch.
                        cisloObjednavky = Convert.ToInt64(cisloObjednavkytxt);
                        // Field 7 is kept in HS_Obj and copied to the order further down.
                        HS_Obj = radek[7]?.Trim();
                        
                        // řada dokladu
                        var RadaOD = DP.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == odoid && x.CisloOd <= cisloObjednavky && cisloObjednavky <= x.CisloDo);
                        // The series is the first one of the ObjednavkaDosla type whose
                        // CisloOd..CisloDo range contains the number; for example, 1500 falls in a
                        // 1000–1999 series.
                        if (RadaOD == null || RadaOD.TypDokladu?.ObjectDataType != typeof(ObjednavkaDosla))
                        {
                            Protokol += string.Format("Nenalezena řada dokladů OD pro číslo {0}{1}", cisloObjednavky, Environment.NewLine);
                            // A missing series stops the whole import, not just this file. Orders
                            // saved earlier stay saved, and the remaining files stay on FTP for a
                            // later run.
                            return;
                        }
                        // The duplicate check looks for the same number within the series just
                        // found.
                        od = DP.Query<ObjednavkaDosla>().Where(x => x.Cislo == cisloObjednavky && x.Rada.Oid == RadaOD.Oid).FirstOrDefault();
                        if (od != null)
                        {
                            Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, již existuje v ERP ", cisloObjednavky) + Environment.NewLine;                            
                            // A duplicate is reported and skipped without archiving its files, so
                            // it is reported again on every run until those files are removed.
                            continue;
                        }
                        if (RadaOD.TypDokladu?.ObjectDataType == typeof(ObjednavkaDosla))
                        {
                            // Doklad.Poridit creates the document in the series with the given
                            // number; a result of any other type is reported and the file is
                            // skipped.
                            Doklad doO = Doklad.Poridit(RadaOD, cisloObjednavky);
                            if (doO is ObjednavkaDosla)
                            {
                                od = (ObjednavkaDosla)doO;
                            }
                            else
                            {
                                Protokol += $"Objednávka eshop číslo {cisloObjednavky} - nelze pořídít doklad (neočekávána chyba)" + Environment.NewLine;
                                continue;
                            }
                        }

                        // Field 6 is parsed with the current culture and is used both as the entry
                        // date and as the document date.
                        DateTime dat = DateTime.Parse(radek[6]);
                        od.DatumPorizeni = dat;
                        od.Datum = dat;
                        od.Mena = Euro;
                        od.KurzMeny = 1F;
                        // JsouCenySDPH is false for this shop and true in the Norbero worker.
                        od.JsouCenySDPH = false;
                        string Ico = radek[1]?.Trim();
                        string PravniSubjektJmeno = radek[9]?.Trim();
                        string PravniSubjektJmeno2 = radek[2]?.Trim();
                        string DICtxt = radek[10]?.Trim();
                        
                        // Fields 14–17 are optional: shorter lines leave them null, and they only
                        // take effect when field 14 holds a name.
                        string ProvozovnaJmeno = radek.Length > 14 ? radek[14]?.Trim() : null;
                        string ProvozovnaUlice = radek.Length > 15 ? radek[15]?.Trim() : null;
                        string ProvozovnaMesto = radek.Length > 16 ? radek[16]?.Trim() : null;
                        string ProvozovnaPSC = radek.Length > 17 ? radek[17]?.Trim() : null;
                                                
                        od.HS_Obj = HS_Obj;                        
                        // With an Ico the buyer is looked up among firms by exact Ico; without
                        // one, the else branch uses the country field instead.
                        if (!string.IsNullOrWhiteSpace(Ico))
                        {
                            Firma sub = DP.Query<Firma>().FirstOrDefault(x => x.Ico == Ico);
                            od.Subjekt = sub;
                            // For an unknown firm no Firma is created. Ico, DIC and name are
                            // stored on the order itself, and the seat address is built from
                            // fields 3–5 with the first Zeme marked JeTuzemsko.
                            if (sub == null)
                            {
                                // Subjekt neznámý, není v systému                                
                                od.Ico = Ico;
                                od.DIC = DICtxt;

                                
                                od.PravniSubjektJmeno = PravniSubjektJmeno;

                                // Adresa sidla a dodací adresa obsahují stejné hodnoty
                                od.SubjektSidlo.Adresat1 = PravniSubjektJmeno;
                                od.SubjektSidlo.Adresat2 = PravniSubjektJmeno2;
                                od.SubjektSidlo.Ulice = radek[3]?.Trim();
                                od.SubjektSidlo.PSC = radek[5]?.Trim();
                                od.SubjektSidlo.Obec = radek[4]?.Trim();
                                od.SubjektSidlo.Zeme = DP.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
                                od.DodaciAdresaShodna = true;
                            }
                            else
                            {
                                // Subjekt známý, je v systému
                                od.PravniSubjektJmeno2 = PravniSubjektJmeno2;
                                // For a known firm, the address in the file becomes the delivery
                                // address under the firm's own Nazev, with field 2 as its second
                                // line.
                                od.DodaciAdresaShodna = false;
                                od.ProvozovnaAdresa.Adresat1 = sub.Nazev;
                                od.ProvozovnaAdresa.Adresat2 = PravniSubjektJmeno2;
                                od.ProvozovnaAdresa.Ulice = radek[3]?.Trim();
                                od.ProvozovnaAdresa.PSC = radek[5]?.Trim();
                                od.ProvozovnaAdresa.Obec = radek[4]?.Trim();
                                // The delivery country copies whatever od.SubjektSidlo.Zeme holds
                                // at this point.
                                od.ProvozovnaAdresa.Zeme = od.SubjektSidlo.Zeme;                                
                            }
                            // An explicit delivery block in fields 14–17 overrides the address set
                            // above in both cases, leaving Adresat2 as it was.
                            if (!string.IsNullOrWhiteSpace(ProvozovnaJmeno))
                            {
                                od.DodaciAdresaShodna = false;
                                od.ProvozovnaAdresa.Adresat1 = ProvozovnaJmeno;
                                od.ProvozovnaAdresa.Ulice = ProvozovnaUlice;
                                od.ProvozovnaAdresa.PSC = ProvozovnaPSC;
                                od.ProvozovnaAdresa.Obec = ProvozovnaMesto;
                                if (od.SubjektSidlo.Zeme == null)
                                {
                                    // Pro nezahraničího odběratele není zadaná země. 
                                    od.ProvozovnaAdresa.Zeme = DP.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
                                }
                                else
                                {
                                    od.ProvozovnaAdresa.Zeme = od.SubjektSidlo.Zeme;
                                }
                            }
                        }
                        else
                        {
                            //  Subjekt z Česka nebo ze Slovenska 
                            var EU = radek[13]?.Trim();
                            // Field 13 is compared case-insensitively. "cz" or "sk" assigns the
                            // firm found by a fixed Ico, and any other value leaves Subjekt unset.
                            if(EU != null)
                            {
                                if (EU.ToLower() == "cz") od.Subjekt = DP.Query<Firma>().FirstOrDefault(x => x.Ico == "3");
                                if (EU.ToLower() == "sk") od.Subjekt = DP.Query<Firma>().FirstOrDefault(x => x.Ico == "00000");
                            }
                            
                            // Name, seat address and domestic country come from the file as in the
                            // unknown-firm case, but no Ico or DIC is stored.
                            od.PravniSubjektJmeno = PravniSubjektJmeno;
                            od.SubjektSidlo.Adresat1 = PravniSubjektJmeno;
                            od.SubjektSidlo.Ulice = radek[3]?.Trim();
                            od.SubjektSidlo.PSC = radek[5]?.Trim();
                            od.SubjektSidlo.Obec = radek[4]?.Trim();
                            od.SubjektSidlo.Zeme = DP.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
                            od.DodaciAdresaShodna = true;
                            // As in the Ico branch, a delivery block in fields 14–17 replaces the
                            // shared address, here with an empty second line.
                            if (!string.IsNullOrWhiteSpace(ProvozovnaJmeno))
                            {
                                od.DodaciAdresaShodna = false;
                                od.ProvozovnaAdresa.Adresat1 = ProvozovnaJmeno;
                                od.ProvozovnaAdresa.Adresat2 = "";
                                od.ProvozovnaAdresa.Ulice = ProvozovnaUlice;
                                od.ProvozovnaAdresa.PSC = ProvozovnaPSC;
                                od.ProvozovnaAdresa.Obec = ProvozovnaMesto;
                                od.ProvozovnaAdresa.Zeme = od.SubjektSidlo.Zeme;
                            }                            
                        }
                        // Field 8 is the order note.
                        od.Poznamka = radek[8]?.Trim();
    
                    }
                    
                    // The item file text is split on Environment.NewLine with empty lines skipped,
                    // and each remaining line becomes one item.
                    List<string> RadkyProduktu = SouboryObj.FirstOrDefault(x => x.Item1 == radekfilename).Item2.Replace("\"", "").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (string RadkaProduktu in RadkyProduktu)
                    {
                        string idProduktu;

                        // Item fields: 1 is the product code, 2 the quantity, 3 the discount and 4
                        // the price.
                        Txt = RadkaProduktu.Replace("\"", "");
                        string[] pradek = Txt.Split(new[] { ";" }, StringSplitOptions.None);

                        PozadavekNaProdukt pozadavekNaProdukt = new PozadavekNaProdukt(DP);
                        // The item is attached before it is filled, so it stays on the order even
                        // when its product is not found.
                        od.PozadavkyNaProdukt.Add(pozadavekNaProdukt);
                        idProduktu = pradek[1];

                        Produkt Prod = DP.Query<Produkt>().Where(x => x.Kod == idProduktu).FirstOrDefault();
                        pozadavekNaProdukt.Produkt = Prod;
                        // A missing product keeps the line with a note in Text1 instead of failing
                        // the whole order.
                        if (Prod == null) pozadavekNaProdukt.Text1 = string.Format("Produkt {0} - nenalezen v katalogu", idProduktu);
                        // Numbers are parsed with the current culture after '.' is turned into
                        // ','; for example, "2.5" becomes "2,5", which reads as 2.5 where ',' is
                        // the decimal separator.
                        pozadavekNaProdukt.Mnozstvi = Convert.ToDouble(pradek[2].Replace('.', ','));
                        pozadavekNaProdukt.Sleva = Convert.ToSingle(pradek[3].Replace('.', ','));
                        pozadavekNaProdukt.CenaVynos = Convert.ToDecimal(pradek[4].Replace('.', ','));
                    }
                    
                    // Once all lines are added, RezervaceMnozstvi is set to zero on every item of
                    // the order.
                    foreach (PozadavekNaProdukt pozadavekNaProdukt in od.PozadavkyNaProdukt)
                    {
                        pozadavekNaProdukt.RezervaceMnozstvi = 0;
                    }

                    // The save result decides the archive step. On success both files move to
                    // archiv on FTP; on failure the DP.Exception message is reported and the files
                    // stay for the next run.
                    if (DP.Save(true))
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - OK", cisloObjednavky) + Environment.NewLine;
                        EshopYpsilon.PresunSouboryFTP(new[] { filename, radekfilename }, "archiv");
                    }
                    else
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, nepodařilo se uložit doklad - {1}", cisloObjednavky, DP.Exception?.Message) + Environment.NewLine;
                    }
                }
            }
        }

        #region Norbero

        /// <summary>
        /// Task entry point for the Norbero shop; the overload taking PrubehBehuUlohy is passed to
        /// BeziciUloha.SpustUlohu.
        /// </summary>
        public static async Task<PrubehBehuUlohy> ImportZEshopNorbero()
        {
            return await BeziciUloha.SpustUlohu(ImportZEshopNorbero);
        }

        /// <summary>
        /// Async counterpart of the Ypsilon wrapper. The worker returns its own report, which
        /// replaces the separator assigned just before, so this run's log text starts directly with
        /// the report header.
        /// </summary>
        public static async Task ImportZEshopNorbero(PrubehBehuUlohy p)
        {
            string Protokol = null;
            SupervisorCore.ShowWaitWindow("Importuji objednávky");
            Protokol = Environment.NewLine + Environment.NewLine + "----------------" + Environment.NewLine + Environment.NewLine;
            try
            {
                Protokol = await ImportZEshopNorberoInternal();
            }
            catch (Exception E)
            {
                // The report is only returned at the end, so an exception loses every line
                // collected so far and only this message is logged.
                Protokol = string.Format("Neočekávaná chyba při importu objednávek:{0}{1}", Environment.NewLine, E.Message);
            }
            p.TextLogu = p.TextLogu + Protokol;
            SupervisorCore.ShowDialogMessage(Protokol);
        }

        /// <summary>
        /// Follows the same flow as the Ypsilon worker, but reads UTF-8 files with other field
        /// positions, sets JsouCenySDPH to true, and creates firms for unknown Ico values. The
        /// report is built locally and returned.
        /// </summary>
        public static async Task<string> ImportZEshopNorberoInternal()
        {
            using (DatovyProstor DP = new DatovyProstor<ObjednavkaDosla>())
            {
                int odoid = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaDosla));
                Eshop EshopIt = DP.Session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Norbero);
                string Protokol = "";
                // Without a Norbero shop record, the import ends with just this line.
                if (EshopIt == null)
                {
                    Protokol += "V číselníku eshopů nenalezen Norbero";
                    return Protokol;
                }
                // Files are decoded as UTF-8 here, while the other two workers use code page 1250.
                Tuple<string, string>[] SouboryObj = EshopIt.StahniVseZFTP(cesta: @"eshop/import", zacinaNa: "obj", encoding: Encoding.UTF8);
                Tuple<string, string>[] Soubory = SouboryObj.Where(x => x.Item1.StartsWith("Objh-")).ToArray();

                if (Protokol == null) Protokol = "";
                Protokol += string.Format("Import objednávek z e-shopu Školaservis{0}Úložiště: {1}{2}", Environment.NewLine, EshopIt.FTPServer, Environment.NewLine + Environment.NewLine);
                Mena Euro = DP.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                ObjednavkaDosla od = null;
                string HS_Obj = "";

                foreach (Tuple<string, string> TypleRadek in Soubory)
                {

                    string filename = TypleRadek.Item1;

                    // Úprava názvu souboru pro zpracování
                    string radekfilename = filename.Replace("Objh-", "Objr-");

                    // Zajištění existence proměnných v praci s nimi v lambdě
                    int cisloObjednavky = 0;
                    string Txt = TypleRadek.Item2;
                    if (Txt != null)
                    {
                        Txt = Txt.Replace("\"", "");
                        string[] radek = Txt.Split(new[] { ";" }, StringSplitOptions.None);
                        string cisloObjednavkytxt = radek[0]?.Trim() ?? "0";
                        // The number is parsed as Int32 here, where the Ypsilon worker uses Int64.
                        cisloObjednavky = Convert.ToInt32(cisloObjednavkytxt);
                        HS_Obj = radek[7]?.Trim();

                        // řada dokladu
                        var RadaOD = DP.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == odoid && x.CisloOd <= cisloObjednavky && cisloObjednavky <= x.CisloDo);
                        if (RadaOD == null || RadaOD.TypDokladu?.ObjectDataType != typeof(ObjednavkaDosla))
                        {
                            Protokol += string.Format("Nenalezena řada dokladů OD pro číslo {0}{1}", cisloObjednavky, Environment.NewLine);
                            // As in the Ypsilon worker, a missing series ends the run, and the
                            // report so far is returned.
                            return Protokol;
                        }
                        od = DP.Query<ObjednavkaDosla>().Where(x => x.Cislo == cisloObjednavky && x.Rada.Oid == RadaOD.Oid).FirstOrDefault();
                        if (od != null)
                        {
                            Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, již existuje v ERP ", cisloObjednavky) + Environment.NewLine;                            
                            // Duplicates are skipped without archiving their files, so they
                            // reappear in every later report.
                            continue;
                        }
                        if (RadaOD.TypDokladu?.ObjectDataType == typeof(ObjednavkaDosla))
                        {
                            Doklad doO = Doklad.Poridit(RadaOD, cisloObjednavky);
                            if (doO is ObjednavkaDosla)
                            {
                                od = (ObjednavkaDosla)doO;
                            }
                            else
                            {
                                Protokol += $"Objednávka eshop číslo {cisloObjednavky} - nelze pořídít doklad (neočekávána chyba)" + Environment.NewLine;
                                continue;
                            }
                        }
                        DateTime dat = DateTime.Parse(radek[6]);
                        od.DatumPorizeni = dat;
                        od.Datum = dat;
                        od.Mena = Euro;
                        od.KurzMeny = 1F;
                        // This shop's files are taken with JsouCenySDPH set to true.
                        od.JsouCenySDPH = true;
                        string Ico = radek[1]?.Trim();
                        // Field positions differ from the Ypsilon format: 8 is the name, 9 the DIC
                        // and 10 the note.
                        string PravniSubjektJmeno = radek[8]?.Trim();
                        string PravniSubjektJmeno2 = radek[2]?.Trim();
                        string DICtxt = radek[9]?.Trim();
                        od.HS_Obj = HS_Obj;
                        try
                        {
                            // An Ico that parses to zero or is not a number is cleared. For
                            // example, "00000000" and "n/a" are both treated as a buyer without
                            // Ico, and a null Ico also converts to 0.
                            if (Convert.ToInt64(Ico) == 0) Ico = null;
                        }
                        catch
                        {
                            Ico = null;
                        }
                        if (!string.IsNullOrWhiteSpace(Ico))
                        {
                            Firma sub = DP.Query<Firma>().FirstOrDefault(x => x.Ico == Ico);
                            // For an unknown Ico, a new Firma is created in the same DatovyProstor
                            // as the order, filled with Ico, DIC and the name from field 8.
                            if (sub == null)
                            {
                                // Subjekt neznámý, založí se a doplní z ARES
                                sub = new Firma(DP);
                                sub.Ico = Ico;
                                sub.Dic = DICtxt;
                                sub.Nazev = PravniSubjektJmeno;
                                // The seat address is created through VychoziVazba only when
                                // missing, and is filled only if it exists afterwards.
                                if (sub.Sidlo == null) sub.VychoziVazba.CreateIfNull("Sidlo");
                                if (sub.Sidlo != null)
                                {
                                    sub.Sidlo.Adresat1 = PravniSubjektJmeno;
                                    sub.Sidlo.Adresat2 = PravniSubjektJmeno2;
                                    sub.Sidlo.Ulice = radek[3]?.Trim();
                                    sub.Sidlo.PSC = radek[5]?.Trim();
                                    sub.Sidlo.Obec = radek[4]?.Trim();
                                    sub.Sidlo.Zeme = DP.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
                                }
                                // Only newly created firms go through this lookup by Ico; existing
                                // firms are used as stored.
                                await BLAdresarCore.ZkusNacistZAresuPodleIca(sub, false);
                            }
                            od.Subjekt = sub;
                            od.PravniSubjektJmeno2 = PravniSubjektJmeno2;
                            // Whether found or new, the firm gets the file's address as delivery
                            // address, under sub.Nazev with field 2 as the second line.
                            od.DodaciAdresaShodna = false;
                            od.ProvozovnaAdresa.Adresat1 = sub.Nazev;
                            od.ProvozovnaAdresa.Adresat2 = PravniSubjektJmeno2;
                            od.ProvozovnaAdresa.Ulice = radek[3]?.Trim();
                            od.ProvozovnaAdresa.PSC = radek[5]?.Trim();
                            od.ProvozovnaAdresa.Obec = radek[4]?.Trim();
                            od.ProvozovnaAdresa.Zeme = od.SubjektSidlo.Zeme;
                        }
                        else
                        {
                            // Without a usable Ico, the buyer name comes from field 2 rather than
                            // field 8, and the seat address serves as delivery address.
                            od.PravniSubjektJmeno = PravniSubjektJmeno2;
                            od.SubjektSidlo.Adresat1 = PravniSubjektJmeno2;
                            od.SubjektSidlo.Ulice = radek[3]?.Trim();
                            od.SubjektSidlo.PSC = radek[5]?.Trim();
                            od.SubjektSidlo.Obec = radek[4]?.Trim();
                            od.SubjektSidlo.Zeme = DP.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
                            od.DodaciAdresaShodna = true;
                        }
                        // Field 10 is the order note.
                        od.Poznamka = radek[10]?.Trim();
                    }

                    // The item file is split into non-empty lines exactly as in the Ypsilon
                    // worker.
                    List<string> RadkyProduktu = SouboryObj.FirstOrDefault(x => x.Item1 == radekfilename).Item2.Replace("\"", "").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (string RadkaProduktu in RadkyProduktu)
                    {
                        string idProduktu;

                        Txt = RadkaProduktu.Replace("\"", "");
                        // Item fields here: 1 is the code, 2 a text, 3 the quantity, 4 the
                        // discount and 5 the price.
                        string[] pradek = Txt.Split(new[] { ";" }, StringSplitOptions.None);

                        PozadavekNaProdukt pozadavekNaProdukt = new PozadavekNaProdukt(DP);
                        od.PozadavkyNaProdukt.Add(pozadavekNaProdukt);
                        idProduktu = pradek[1];

                        Produkt Prod = DP.Query<Produkt>().Where(x => x.Kod == idProduktu).FirstOrDefault();
                        pozadavekNaProdukt.Produkt = Prod;
                        // For an unknown product, the text from field 2 is kept in Text1 and the
                        // not-found note goes to Text2.
                        if (Prod == null)
                        {
                            pozadavekNaProdukt.Text1 = pradek[2];
                            pozadavekNaProdukt.Text2 = string.Format("Produkt {0} - nenalezen v katalogu", idProduktu);
                        }
                        // These numbers use the same '.'-to-',' replacement and current-culture
                        // parsing as the Ypsilon items.
                        pozadavekNaProdukt.Mnozstvi = Convert.ToDouble(pradek[3].Replace('.', ','));
                        pozadavekNaProdukt.Sleva = Convert.ToSingle(pradek[4].Replace('.', ','));
                        pozadavekNaProdukt.CenaVynos = Convert.ToDecimal(pradek[5].Replace('.', ','));
                    }
                    foreach (PozadavekNaProdukt pozadavekNaProdukt in od.PozadavkyNaProdukt)
                    {
                        pozadavekNaProdukt.RezervaceMnozstvi = 0;
                    }
                    // On success both files are archived; on failure they stay on FTP and the
                    // DP.Exception message is reported.
                    if (DP.Save(true))
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - OK", cisloObjednavky) + Environment.NewLine;
                        EshopIt.PresunSouboryFTP(new[] { filename, radekfilename }, "archiv");
                    }
                    else
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, nepodařilo se uložit doklad - {1}", cisloObjednavky, DP.Exception?.Message) + Environment.NewLine;
                    }
                }

                // The accumulated report goes back to ImportZEshopNorbero, which logs and shows
                // it.
                return Protokol;
            }
        }

        #endregion

        #region OBJ Servis
        /// <summary>
        /// Task entry point for the Dalvotia shop, built like the other two.
        /// </summary>
        public static async Task<PrubehBehuUlohy> ImportZEshopDalvotia()
        {
            return await BeziciUloha.SpustUlohu(ImportZEshopDalvotia);
        }

        /// <summary>
        /// Same wrapper as for Ypsilon: the report is passed by reference, and an exception
        /// replaces it with a single error message.
        /// </summary>
        public static void ImportZEshopDalvotia(PrubehBehuUlohy p)
        {
            string Protokol = null;
            SupervisorCore.ShowWaitWindow("Importuji objednávky");
            Protokol = Environment.NewLine + Environment.NewLine + "----------------" + Environment.NewLine + Environment.NewLine;
            try
            {
                ImportZEshopDalvotia(ref Protokol);
            }
            catch (Exception E)
            {
                Protokol = string.Format("Neočekávaná chyba při importu objednávek:{0}{1}", Environment.NewLine, E.Message);
            }
            p.TextLogu = p.TextLogu + Protokol;
            SupervisorCore.ShowDialogMessage(Protokol);
        }

        
        /// <summary>
        /// Worker for the Dalvotia shop. It reads "#"-separated OBJ- header and OBJP- item files,
        /// checks for duplicates across all series, and reads items without prices.
        /// </summary>
        public static void ImportZEshopDalvotia(ref string Protokol)
        {
            using (DatovyProstor DP = new DatovyProstor<ObjednavkaDosla>())
            {
                // Takes the first shop record of the Dalvotia type, whose FTP holds the order files.
                Eshop EshopDalvotia = DP.Session.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dalvotia);

                if (Protokol == null) Protokol = "";
                // The currency is loaded by the key Mena.OidNarodniMeny and set with KurzMeny 1,
                // as in the other workers.
                Mena Euro = DP.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                ObjednavkaDosla od = null;

                // Files whose names begin with OBJ are downloaded in code page 1250. The filter
                // below keeps only "OBJ-" names, so OBJP- item files are reached only through
                // their header.
                Tuple<string, string>[] SouboryObj = EshopDalvotia.StahniVseZFTP(cesta: @"eshop/import", zacinaNa: "OBJ", encoding: Encoding.GetEncoding(1250));
                Tuple<string, string>[] Soubory = SouboryObj.Where(x => x.Item1.StartsWith("OBJ-")).ToArray();
                foreach (Tuple<string, string> TypleRadek in Soubory)
                {
                    // Pairing example: "OBJ-77.txt" is matched with "OBJP-77.txt".
                    string filename = TypleRadek.Item1;
                    // Úprava názvu souboru pro zpracování
                    string radekfilename = filename.Replace("OBJ-", "OBJP-");

                    // Zajištění existence proměnných v praci s nimi v lambdě
                    int cisloObjednavky = 0;
                    string Txt = TypleRadek.Item2;
                    Txt = Txt.Replace("\"", "");
                    // Fields are separated by "#". The code reads 0 as the number, 1 as the Ico, 3
                    // as the date and note, 5 as HS_Obj, and the odd positions 7 to 23 for the
                    // delivery block.
                    string[] radek = Txt.Split(new[] { "#" }, StringSplitOptions.None);
                    // The order number is parsed as Int32, and non-numeric text throws into the
                    // wrapper's catch.
                    cisloObjednavky = Convert.ToInt32(radek[0]);
                    string HS_Obj = radek[5]?.Trim() ?? "0";

                    // existenje ji objednávka v DB?
                    if (DP.Query<ObjednavkaDosla>().Where(x => x.Cislo == cisloObjednavky).Any())
                    {
                        // The duplicate check matches the number in any series. A duplicate's
                        // files are archived, so it is not reported again on the next run.
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, již existuje v ERP ", cisloObjednavky) + Environment.NewLine;
                        EshopDalvotia.PresunSouboryFTP(new[] { filename, radekfilename }, "archiv");
                        continue;
                    }

                    // není existuje. 
                    int odoid = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaDosla));
                    // The series is found by number range within the ObjednavkaDosla type, as in
                    // the other workers.
                    var RadaOD = DP.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == odoid && x.CisloOd <= cisloObjednavky && cisloObjednavky <= x.CisloDo);
                    if (RadaOD.TypDokladu?.ObjectDataType == typeof(ObjednavkaDosla))
                    {
                        // Doklad.Poridit creates the document with this number; a result of
                        // another type is reported and the file is skipped.
                        Doklad doO = Doklad.Poridit(RadaOD, cisloObjednavky);
                        if (doO is ObjednavkaDosla)
                        {
                            od = (ObjednavkaDosla)doO;
                        }
                        else
                        {
                            Protokol += $"Objednávka eshop číslo {cisloObjednavky} - nelze pořídít doklad (neočekávána chyba)" + Environment.NewLine;
                            continue;
                        }
                    }

                    od.HS_Obj = HS_Obj;

                    // Field 3 is parsed with the current culture for the date, and the same field
                    // is also stored as the note below.
                    DateTime dat = DateTime.Parse(radek[3]);
                    od.DatumPorizeni = dat;
                    od.Datum = dat;
                    od.Mena = Euro;
                    od.KurzMeny = 1F;

                    string Ico = radek[1]?.Trim();
                    // An Ico only links an existing firm; an unknown Ico leaves Subjekt null, and
                    // no firm is created.
                    if (!string.IsNullOrWhiteSpace(Ico))
                    {
                        Firma sub = DP.Query<Firma>().FirstOrDefault(x => x.Ico == Ico);
                        od.Subjekt = sub;
                    }
                    
                    // Field 7 is the firm name, 9 the contact name, 11 the street, 13 the PSC, 15
                    // the town, 17 the country code, 21 the phone and 23 the e-mail.
                    string FirmaNazev = radek[7]?.Trim();
                    string Jmeno = radek[9]?.Trim();
                    string Ulice = radek[11]?.Trim();
                    string PSC = radek[13]?.Trim();
                    string Mesto = radek[15]?.Trim();
                    string ZemeKod = radek[17]?.Trim();
                    var DICtxt = radek[19]?.Trim();
                    string Telefon = radek[21]?.Trim();
                    string Email = radek[23]?.Trim();
                    
                    // The delivery address is set only when the name is present and street, town
                    // and PSC are not blank; otherwise these fields are not used.
                    if (FirmaNazev != null && !string.IsNullOrWhiteSpace(Ulice) && !string.IsNullOrWhiteSpace(Mesto) && !string.IsNullOrWhiteSpace(PSC))
                    {
                        od.DodaciAdresaShodna = false;
                        od.ProvozovnaAdresa.Adresat1 = FirmaNazev;
                        od.ProvozovnaAdresa.Adresat2 = Jmeno;
                        od.ProvozovnaAdresa.Ulice = Ulice;
                        od.ProvozovnaAdresa.PSC = PSC;
                        od.ProvozovnaAdresa.Obec = Mesto;
                        // A non-empty country code selects the Zeme with that Kod, and the country
                        // becomes null when none matches.
                        if (ZemeKod?.Length > 0)
                        {
                            od.ProvozovnaAdresa.Zeme = od.Session.Query<Zeme>().FirstOrDefault(x => x.Kod == ZemeKod);
                        }
                    }
                    // A phone number or e-mail alone also marks the delivery address as different,
                    // filling just that contact on it.
                    if (!string.IsNullOrWhiteSpace(Telefon))
                    {
                        od.DodaciAdresaShodna = false;
                        od.ProvozovnaAdresa.Telefon = Telefon;
                    }
                    if (!string.IsNullOrWhiteSpace(Email))
                    {
                        od.DodaciAdresaShodna = false;
                        od.ProvozovnaAdresa.Email = Email;
                    }
                    // The note repeats the text of field 3, the same field used for the date.
                    od.Poznamka = radek[3]?.Trim();

                    // The item file is split on Environment.NewLine with empty lines skipped,
                    // giving one item per line.
                    List<string> RadkyProduktu = SouboryObj.FirstOrDefault(x => x.Item1 == radekfilename).Item2.Replace("\"", "").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (string RadkaProduktu in RadkyProduktu)
                    {
                        string idProduktu;

                        Txt = RadkaProduktu.Replace("\"", "");
                        // Item fields: 1 is the product code, 4 the quantity and 5 the note; no
                        // price or discount is read.
                        string[] pradek = Txt.Split(new[] { "#" }, StringSplitOptions.None);

                        PozadavekNaProdukt pozadavekNaProdukt = new PozadavekNaProdukt(DP);
                        od.PozadavkyNaProdukt.Add(pozadavekNaProdukt);
                        idProduktu = pradek[1];

                        Produkt Prod = DP.Query<Produkt>().Where(x => x.Kod == idProduktu).FirstOrDefault();
                        pozadavekNaProdukt.Produkt = Prod;
                        // A missing product keeps the line with a note in Text1.
                        if (Prod == null) pozadavekNaProdukt.Text1 = string.Format("Produkt {0} - nenalezen v katalogu", idProduktu);
                        pozadavekNaProdukt.Mnozstvi = Convert.ToDouble(pradek[4].Replace('.', ','));
                        pozadavekNaProdukt.Poznamka = pradek[5]?.Trim();
                    }

                    // On success both files move to archiv; on failure they stay on FTP and the
                    // DP.Exception message is reported.
                    if (DP.Save(true))
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - OK", cisloObjednavky) + Environment.NewLine;
                        EshopDalvotia.PresunSouboryFTP(new[] { filename, radekfilename }, "archiv");

                    }
                    else
                    {
                        Protokol += string.Format("Objednávka eshop číslo {0} - CHYBA, nepodařilo se uložit doklad - {1}", cisloObjednavky, DP.Exception?.Message) + Environment.NewLine;
                    }
                }
            }
        }

        #endregion
    }
}
