/*
 * One-off data maintenance routines, each marked GodFunction, that query stored objects through an
 * XPO Session or a DatovyProstor, patch fields and then save or write the results to a text file.
 * Two routines export Czech dictionary entries as CSV, one gathers interface texts from serialized
 * layouts and attribute display names, and the rest fill in missing links, codes and amounts. No
 * state is shared between routines; each opens and disposes its own session or data space, so they
 * can run in any order. Results are reported by dialog, log entry, console output or a written
 * file, depending on the routine.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static Alvilia.Aplikace.DatovyObjekt;


namespace Alvilia.Aplikace
{
    public partial class BLOpravyDat
    {

    [GodFunction]
    static public void ExportSlovniku()
    {
        try
        {
            try
            {
                // Only entries whose Text is made entirely of these characters are exported;
                // uppercase Czech letters with diacritics are not listed, so a text such as "Řada"
                // is dropped while "Uložit vše" passes.
                string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 .,!?+-*/\\\"\':ěščřžýáíéúůťň@#$%&()[]{}<>";

                using (Session s = SupervisorCore.GetSession())
                {
                    // ToList loads every Slovnik row first, so the language and character filters
                    // run in memory. Line feeds are removed and quotes doubled for CSV, e.g.
                    // Uložit "vše" becomes "Uložit ""vše""" followed by a comma and the quoted
                    // Preklad.
                    var li = s.Query<Slovnik>().ToList().Where(x => x.Jazyk == Slovnik.JazykEnum.česky && x.Text.All(c=>allowedChars.Contains(c))).Select(x =>$"\"{x.Text.Replace("\n","").Replace("\"","\"\"")}\",\"{x.Preklad.Replace("\n", "").Replace("\"", "\"\"")}\"").ToList();
                    System.IO.File.WriteAllLines(@"c:\torravio\SlovniikEN.csv",li);
                }
            }
            catch (Exception e) { SupervisorCore.LogException(e); }
        }
        catch (Exception ex) { Console.WriteLine(ex); }
        }

        [GodFunction]
        static public void BagrujSlovnik()
        {
            try
            {
                // Counts records whose XMLText could not be read; it is guarded by the same lock
                // as cz.
                int counter = 0;
                List<string> cz = new List<string>();
                using (DatovyProstor dp = new DatovyProstor())
                {
                    var slovnikLi = dp.Query<Slovnik>().Select(x => x.Text).ToHashSet();

                    List<Serializace> srLi = dp.Query<Serializace>().ToList();
                    ParallelOptions opt = new ParallelOptions();
                    opt.MaxDegreeOfParallelism = 40;
                    // Up to 40 records are parsed at once. Parallel.ForEach returns only after
                    // every iteration finishes, so the reflection pass below sees the complete
                    // list.
                    System.Threading.Tasks.Parallel.ForEach(srLi, opt,
                        new Action<Serializace>(ser =>
                        {
                        try
                        {
                            try
                            {
                                // Reading XMLText may throw; such records are counted and skipped
                                // instead of aborting the whole run.
                                if (ser.XMLText == null)
                                    return;
                            }
                            catch
                            {
                                // List<string> is not thread-safe, so every write from the
                                // parallel body goes through lock(cz).
                                lock (cz)
                                {
                                    counter++;
                                }
                                return;
                            }
                            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                            doc.LoadXml(ser.XMLText);
                        // Selects any element, at any depth, whose name attribute is Caption, and
                        // takes its InnerText; the next two loops do the same for
                        // CustomizationFormText and Text.
                        foreach (System.Xml.XmlNode n in doc.SelectNodes($"//*[@name='Caption']"))
                            {
                                lock (cz)
                                {
                                    cz.Add(n.InnerText);
                                }
                            }
                            foreach (System.Xml.XmlNode n in doc.SelectNodes($"//*[@name='CustomizationFormText']"))
                            {
                                lock (cz)
                                {
                                    cz.Add(n.InnerText);
                                }
                            }
                            foreach (System.Xml.XmlNode n in doc.SelectNodes($"//*[@name='Text']"))
                            {
                                lock (cz)
                                {
                                    cz.Add(n.InnerText);
                                }
                            }
                        }
                        catch (Exception chyba) { SupervisorCore.LogException(chyba); }
                        }
                                                
                        ));

                    // Adds the DisplayName of the first AXBindableAttribute (inherited attributes
                    // included) on each property of every loaded type derived from DatovyObjekt.
                    foreach (var a in SupervisorCore.LoadedAssemblies)
                        foreach (var dt in a.GetTypes().Where(x => x.IsSubclassOf(typeof(DatovyObjekt))))
                            foreach (var p in dt.GetProperties())
                            {
                                object[] li = p.GetCustomAttributes(typeof(AXBindableAttribute), true);
                                if (li.Length > 0)
                                {
                                    AXBindableAttribute at = li[0] as AXBindableAttribute;
                                    cz.Add(at.DisplayName);
                                }
                            }
                    // Duplicates are removed and any text containing "item" in any letter case is
                    // dropped before the texts are joined one per line.
                    var cz2 = cz.Distinct().Where(x => !x.ToLower().Contains("item")).ToList();
                    System.IO.File.WriteAllText(@"c:\torravio\texty.csv",string.Join("\n",cz2));

                }
            }
                catch (Exception ex) { Console.WriteLine(ex); }
        }


        [GodFunction]
        public static void VytvorKomponentyProKnihovny()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                foreach (var lic in dp.Query<LicenceUzivatele>())
                {
                    // Each non-empty URL becomes a separate component: the desktop URL as
                    // UserAssemblyDesktop and the Core URL as UserAssembly. Existing components
                    // are not checked, so each run adds new ones.
                    if (!string.IsNullOrEmpty(lic.UrlKnihovny))
                        lic.KomponentyLicence.Add(new KomponentaLicence(dp) { Typ = KomponetaAplikaceEnum.UserAssemblyDesktop, Url = lic.UrlKnihovny });
                    if (!string.IsNullOrEmpty(lic.UrlKnihovnyCore))
                        lic.KomponentyLicence.Add(new KomponentaLicence(dp) { Typ = KomponetaAplikaceEnum.UserAssembly, Url = lic.UrlKnihovnyCore });
                }
                // All licences are saved in one Save call; on failure the exception is logged and
                // then rethrown to the caller.
                if (!dp.Save())
                {
                    SupervisorCore.LogException(dp.Exception);
                    throw dp.Exception;
                }
            }
        }

            [GodFunction]
            public static void DoplnOdpadDoKataloguQuarafen()
            {
                using (DatovyProstor dp = new DatovyProstor())
                {
                    // Only products with a supplier code of at least six characters and no waste
                    // record assigned yet are processed.
                    var poLiSek = dp.Query<Produkt>().Where(x => x.KodDodavatele != null && x.KodDodavatele.Length >= 6 && x.Odpad == null);
                    Dictionary<string, Odpad> odpaddictplus = new Dictionary<string, Odpad>();
                    foreach (Odpad sk in dp.Query<Odpad>())
                    {
                        // Existing waste records are keyed by Kod; Add throws if two stored
                        // records share a code.
                        odpaddictplus.Add(sk.Kod, sk);
                    }

                    foreach (Produkt p in poLiSek)
                    {
                        string kod = p.KodDodavatele.Trim();
                        Odpad sek = odpaddictplus.Find(kod);

                        // A missing code gets a new Odpad named after the first product that
                        // carries it, and the record is registered in the dictionary so later
                        // products with the same trimmed code, e.g. " 150101" and "150101", share
                        // one record.
                        if (sek == null)
                        {
                            sek = new Odpad(dp);
                            sek.Kod =kod;
                            sek.Nazev =p.Nazev;
                            odpaddictplus.Add(kod, sek);
                        }

                        p.Odpad = sek;
                 
                    }
                    // On a failed save only the error message is shown and the success message is
                    // skipped.
                    if (!dp.Save())
                    { SupervisorCore.ShowDialogMessage(dp.Exception.Message); return; }
                    SupervisorCore.ShowDialogMessage("Uloženo OK");
                }
            }

        [GodFunction]
        static public void ExportSlovniku2()
        {
            try
            {
                string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 .,!?+-*/\\\"\':ěščřžýáíéúůťň@#$%&()[]{}<>";

                using (Session s = SupervisorCore.GetSession())
                {
                    var li = s.Query<Slovnik>().ToList().Where(x => x.Jazyk == Slovnik.JazykEnum.česky && x.Text.All(c => allowedChars.Contains(c))).Select(x => $"\"{x.Text.Replace("\n", "").Replace("\"", "\"\"")}\",\"{x.Preklad.Replace("\n", "").Replace("\"", "\"\"")}\"").ToList();
                    System.IO.File.WriteAllLines(@"c:\users\uzivatel\downloads\SlovniikEN.csv", li);
                }
            }
            catch (Exception e) { SupervisorCore.LogException(e); }
        }

        [GodFunction]
        public static void OpravaZalohZALBENO()
        {
            using (DatovyProstor dp = new DatovyProstor(nameof(ZalohaVystavena), false))
            {
                // Selects advance invoices after the cut-off date whose linked saldo item has a
                // prescribed amount different from the invoice amount.
                var zalohaVyst = dp.Query<ZalohaVystavena>()
                    .Where(x => x.Datum > new DateTime(2024, 10, 20)
                    && x.PolozkaSalda!=null
                    && x.PolozkaSalda.CastkaPredpis != x.Castka);
                // Counting runs the query separately from the loop below, so the number is shown
                // before any change is made.
                int cnt = zalohaVyst.Count();
                SupervisorCore.ShowDialogMessage($"Chyb {cnt}");
                string log = "";
                // With save set to false the routine only writes the protocol and changes nothing.
                bool save = true;
                // Stops the loop after this many invoices; at 0 the check never fires, because
                // counter is already 1 on the first pass.
                int pocetProZastaveniSmycky = 0; 
                int counter= 0;
                SupervisorCore.ShowWaitWindow("Opravují se položky");
                foreach (ZalohaVystavena z in zalohaVyst.OrderBy(x=>x.Cislo))
                {
                    counter++;
                    var polozka = z.PolozkaSalda;
                    if (polozka != null)
                    {
                        log += $"{z.ThisString} Částka {z.Castka:N2} {polozka.Polozka} Předpis {polozka.CastkaPredpis:N2}";
                        if (save)
                        {
                            // The prescribed amount is aligned to the invoice amount before the
                            // deductions are checked, so the comparisons below use the corrected
                            // value.
                            polozka.CastkaPredpis = z.Castka;
                            log += $" OPRAVEN PŘEDPIS";
                        }
                        var odpocty = dp.Query<OdpocetZalohy>().Where(x=>x.PohybSaldaZalohy.PolozkaSalda== polozka);
                        if(odpocty.Count()>0)
                        {
                            foreach (OdpocetZalohy o in odpocty)
                            {
                                log += $"{Environment.NewLine}  {o.Doklad.ThisString} částka {o.Doklad.Castka:N2} odpočet {o.Castka:N2}";

                                // A deduction is raised only when both the document amount and the
                                // new prescription exceed it. Example: prescription 10 000,
                                // document 8 000, deduction 5 000 gives h = min(8 000, 10 000) = 8
                                // 000.
                                if (save && o.Doklad.Castka > o.Castka && polozka.CastkaPredpis> o.Castka)
                                {
                                    decimal h = Math.Min(o.Doklad.Castka, polozka.CastkaPredpis);
                                    o.Castka = h;
                                    // The document is recalculated after its deduction changes so
                                    // that its totals reflect the new value.
                                    o.Doklad.PrepoctiDoklad();
                                        log += $" OPRAVEN ODPOČET";

                                }
                            }
                        }
                        log += Environment.NewLine;
                    }
                    if (counter == pocetProZastaveniSmycky) break;
                }
                if (save)
                {
                    SupervisorCore.ShowWaitWindow("Ukládají se změny");
                    log += Environment.NewLine;
                    log += Environment.NewLine;
                    // All corrections are saved at once at the end; the outcome is appended to the
                    // protocol before it is written to disk.
                    if (dp.Save())
                        log += $"ULOŽENO";
                    else
                        log += $"Chyba uložení {dp.Exception}";
                }

                SupervisorCore.HideWaitForm();
                System.IO.File.WriteAllText(@"C:\zrus\opravaZV.txt", log);

                SupervisorCore.ShowDialogMessage("Protokol uložen do souboru C:\\zrus\\opravaZV.txt");
            }
        }


        [GodFunction]
        public static void UpravaVykazuPraceStroje()
        {
            string log = "";
            using (DatovyProstor<VykazPrace> dp = new DatovyProstor<VykazPrace>())
            {
                var vP = dp.Query<VykazPrace>();
                int cnt = 0;
                foreach (VykazPrace vp in vP)
                {
                    try
                    {
                        // ok ends true only when the report has at least one machine movement and
                        // every one of them had a validation object; a single missing validation
                        // stops the inner loop and blocks the save.
                        bool ok = false;
                        foreach (PohybPrace pp in vp.PohybyPrace.Where(x => x.Stroj != null))
                        {
                            PohybPraceValidace pv = pp.DejValidace<PohybPraceValidace>();
                            if (pv != null)
                                pv.doplnceny(pp, false);
                            else
                            {
                                log += "Nenacteny validace";
                                ok = false;
                                break;
                            }
                            ok = true;
                        }
                        if(ok)
                        { 
                        // Each report is saved on its own, and cnt counts only successful saves;
                        // after a failed save Prerusit(false) is called before the next report.
                        if (dp.Save(true))
                        {
                            cnt++;
                        }
                        else
                        {
                            log += $"{vp.ThisString} - chyba při uložení:{Environment.NewLine}  {dp.Exception}{Environment.NewLine}";
                            dp.Prerusit(false);
                        }
                        }

                        SupervisorCore.ShowWaitWindow(cnt.ToString());
                    }
                    catch (Exception ex)
                    {
                        // An unexpected exception is logged together with the report,
                        // Prerusit(false) is called, and the whole loop stops.
                        log += $"{vp.ThisString} - neočekávaná chyba:{Environment.NewLine}  {ex}{Environment.NewLine}";
                        dp.Prerusit(false);
                        break;
                    }
                }
                SupervisorCore.HideWaitForm();
                log += $"{Environment.NewLine}{Environment.NewLine}Upraveno {cnt} výkazu práce{Environment.NewLine}";
            }
            SupervisorCore.ShowDialogMessage(log);
        }

        [GodFunction]
        public static void NactiZUJdoPostyQuarafen()
        {

            // Reads the first worksheet of a workbook loaded from a fixed path, which must exist.
            DevExpress.Spreadsheet.Workbook wb = new DevExpress.Spreadsheet.Workbook();
            wb.LoadDocument(@"c:\zrus\psczuj.xlsx");
            var ws = wb.Worksheets[0];

            ws = wb.Worksheets.FirstOrDefault();
            if (ws != null)
            {
                using (Session sekn = SupervisorCore.GetSession())
                    for (int i = 1000, j = 3; j < i; j++)
                    {
                        string psc = "";
                        string ZUJ = "";
                        var psco = ws.Cells[j, 2].Value;
                        // A cell may hold text or a number; a numeric code is turned into its
                        // string form before it is trimmed and compared.
                        if (psco.IsText)
                            psc = psco.TextValue;
                        else if (psco.IsNumeric)
                            psc = psco.NumericValue.ToString();

                        psc = psc.Trim();
                        var znak = ws.Cells[j, 3].Value;
                        if (znak.IsText)
                            ZUJ = znak.TextValue;
                        else if (znak.IsNumeric)
                            ZUJ = znak.NumericValue.ToString();

                        // Every PSC record with a matching code receives the ZUJ and is saved
                        // straight away, row by row.
                        var x = sekn.Query<PSC>().Where(x => x.Psc == psc);
                        foreach (PSC po in x)
                        {
                            po.ZUJ = ZUJ;
                            po.Save();
                        }
                    }
            }
        }


        [GodFunction]
        public static void DoplnnZUJdoAdres()
        {
            using (Session a = SupervisorCore.GetSession())
            {
                // Subjects are reached through delivery notes, so a subject with many notes is
                // visited repeatedly; once its ZUJ is filled, the blank check skips it.
                foreach (var df in a.Query<DodaciList>().Where(x => x.Subjekt != null && x.Subjekt.Sidlo != null))
                {
                    if (df.Subjekt.Sidlo != null && string.IsNullOrWhiteSpace(df.Subjekt.Sidlo.ZUJ))
                    {
                        // Sources are tried in order: the subject's Rezerva1 (trimmed), then the
                        // linked post office's ZUJ, then a PSC record found by the trimmed postal
                        // code.
                        if (!string.IsNullOrWhiteSpace(df.Subjekt.Rezerva1))
                            df.Subjekt.Sidlo.ZUJ = df.Subjekt.Rezerva1.Trim();
                        else if (df.Subjekt.Sidlo.Posta != null)
                            df.Subjekt.Sidlo.ZUJ = df.Subjekt.Sidlo.Posta.ZUJ;
                        else if (!string.IsNullOrWhiteSpace(df.Subjekt.Sidlo.PSC))
                        {
                            var zuj = a.Query<PSC>().Where(x => x.Psc == df.Subjekt.Sidlo.PSC.Trim()).FirstOrDefault();
                            if (zuj != null)
                                df.Subjekt.Sidlo.ZUJ = zuj.ZUJ;
                        }
                        // The address is saved whenever its ZUJ was blank, even if no source
                        // supplied a value.
                        df.Subjekt.Sidlo.Save();
                    }
                }
            }
        }

        [GodFunction]
        public static void DoplnServisniZakazkyRevize2025()
        {
            using(Session a=SupervisorCore.GetSession())
            {
                try
                {
                    foreach (ServisniZakazka z in a.Query<ServisniZakazka>().Where(x => x.Rada != null))
                    {
                        bool ulozit = false;
                        // The series' default template is used only if it is a
                        // SablonaServisniZakazka and the order has no template yet.
                        SablonaServisniZakazka sab = z.Rada.SablonaDefault as SablonaServisniZakazka;
                        if (sab != null && z.Sablona == null)
                        { z.Sablona = sab; ulozit = true; }

                        // The delivery note is copied from the linked issue slip whenever one
                        // exists, replacing any value already on the order.
                        if (z.Vydejka != null && z.Vydejka.DL != null)
                        { z.DL = z.Vydejka.DL; ulozit = true; }
                        if (ulozit)
                            z.Save();
                    }
                }
                catch(Exception ex) { SupervisorCore.ShowDialogMessage(ex.Message); }
            }
        }

        [GodFunction]
        public static Task OpravAdresaty1NaSidlech()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                // Headquarters with an empty Adresat1 get the trimmed company name; a null name
                // leaves Adresat1 null.
                foreach (Firma f in dp.Query<Firma>().Where(x=>x.Sidlo != null && string.IsNullOrEmpty(x.Sidlo.Adresat1)))
                    f.Sidlo.Adresat1 = f.Nazev?.Trim();
                if (!dp.Save())
                    SupervisorCore.LogException(dp.Exception);
            }
            // All the work is synchronous; the method returns an already completed Task.
            return Task.CompletedTask;
        }
        [GodFunction]
        public static Task OpravAdresaty1NaPobockach()
        {
            using(DatovyProstor dp=new DatovyProstor())
            {
                // Same fill as for headquarters, taking the name from the branch's parent company.
                foreach (Pobocka p in dp.Query<Pobocka>().Where(x => x.Sidlo != null && string.IsNullOrEmpty(x.Sidlo.Adresat1)))
                    p.Sidlo.Adresat1 = p.Firma.Nazev?.Trim();
                if (!dp.Save())
                    SupervisorCore.LogException(dp.Exception);
            }
            return Task.CompletedTask;
        }


    }
}
