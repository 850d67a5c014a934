/*
 * Adds bulk posting, bulk unposting and bulk PDF attachment to a document book whose entity type
 * is T, on top of the shared FormKniha behaviour. GenerujMenu adds the action buttons only for the
 * listed document types. Each button handler works on its own data space, and the base class
 * supplies Tabulka, Collection and the dialog helpers. The posting and unposting handlers read the
 * selected rows' keys and process them in batches. For each document they lock it, change it, save
 * it and reset the data space, counting successes, errors and skipped documents for a final
 * summary. The attachment handler matches PDF files in a user-chosen folder to issued invoices by
 * variable symbol, attaches them, and then moves the handled files into an "Archiv" subfolder.
 */
using Alvilia.Komunikace.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.Win32;
using Newtonsoft.Json;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;
using static Torravio.Framework.SupervisorCore;
using Torravio.Model;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Octokit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// The generic argument fixes the entity type that the book lists, filters and posts;
    /// GetDataTypeBase hands it to the base class.
    /// </summary>
    public class FormKniha<T> : FormKniha
    {
        public FormKniha(AXFormTask task = null) : base(task) { }
        /// <summary>
        /// The expression is only stored here and is applied later in OnRunning, because the
        /// collection and data space are used only once the form runs.
        /// </summary>
        public FormKniha(System.Linq.Expressions.Expression<Func<T, bool>> filtr, AXFormTask task = null) : base(task)
        {
            FiltrZKonstruktoru = filtr;
        }
        /// <summary>
        /// Optional filter from the constructor; when it is null, OnRunning adds no extra filter.
        /// </summary>
        private System.Linq.Expressions.Expression<Func<T, bool>> FiltrZKonstruktoru;

        private AXMenuButton TlacitkoZuctuj;
        private AXMenuButton TlacitkoOductuj;
        private AXMenuButton TlacitkoVlozPrilohy;

        /// <summary>
        /// Defaults to true, so the posting buttons appear unless a serialized setting turns them
        /// off.
        /// </summary>
        private bool _ZobrazovatTlacitkoZuctovat = true;

        /// <summary>
        /// Code of the CestaKSouboru record that remembers the last folder chosen for importing
        /// attachments; the same record is reused on every click.
        /// </summary>
        private static string koduloziste = "prilohyNorrafen";

        /// <summary>
        /// Filtr, který se má aplikovat na data
        /// </summary>
        public override void OnRunning(params object[] args)
        {
            // The base runs first, and the system filter is added after it on the collection the
            // base prepared.
            base.OnRunning(args);
            if (FiltrZKonstruktoru != null)
            {
                // Turns the LINQ predicate into a data-layer criteria term so it can sit among the
                // collection's system filters under a fixed name; the fixed name means a later add
                // with the same name targets the same slot.
                var filtrterm = DataSpace.Query<T>().TransformExpression(FiltrZKonstruktoru);
                Collection.Filters.AddSystemFilter("filtrZKonstruktoru", filtrterm);
            }
        }

        /// <summary>
        /// Stored as a serializable Boolean user property; it is read only in GenerujMenu, so a
        /// change shows up only when the menu is generated again.
        /// </summary>
        [AXSerializable(PropertyType = UserTypeEnum.Boolean)]
        public bool ZobrazovatTlacitkoZuctovat
        {
            get
            {
                return _ZobrazovatTlacitkoZuctovat;
            }
            set
            {
                _ZobrazovatTlacitkoZuctovat = value;
            }
        }

        /// <summary>
        /// Handler pro tlačítko Zaúčtuj.
        /// </summary>
        public void TlacitkoZuctovat_Clicked(object sender, EventArgs e)
        {
            // The count in the prompt comes from SelectedDataObjects, while the keys processed
            // below come from SelectedDataObjectsLoaded.
            if (SupervisorCore.ShowDialogMessage($"Přejete si zúčtovat {Tabulka.SelectedDataObjects.Count} dokladů?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
            {
                try
                {
                    // One named data space ("uctovani") serves the whole run; after each document
                    // it is saved and then reset with Prerusit(false), so each document is
                    // committed on its own.
                    using (DatovyProstor datovyprostor = new DatovyProstor<T>("uctovani"))
                    {
                        string message = "";
                        int zuctovano = 0;
                        int chyby = 0;
                        int neoddeleno = 0;

                        bool zucteno = true;
                        string msgChybaUlozeni = "";
                        int processed = 0;
                        // Selected keys go into a HashSet, so a key selected twice is posted only
                        // once; totalCount is the denominator in the progress text.
                        var selectedKeys = Tabulka.SelectedDataObjectsLoaded.Select(x => x.Key).ToHashSet();
                        int totalCount = selectedKeys.Count;

                        // Keys are processed 1000 at a time, and all three branches below take
                        // their documents from the current batch only.
                        foreach (var batch in selectedKeys.EnumerateInBatches(1000))
                        {
                            List<FakturaDosla> FDoklady = new List<FakturaDosla>();
                            List<Prijemka> prijemky = new List<Prijemka>();
                            if (typeof(T) == typeof(FakturaDosla))
                            {
                                SupervisorCore.ShowWaitWindow("Stahuji data");

                                var ucetniMesic = datovyprostor.Session.Query<UcetniMesic>().ToList();

                                var faktury = datovyprostor.Session.Query<FakturaDosla>().Where(x => x.JeZuctovan == false && batch.Contains(x.Oid));
                                // Loads the listed related rows for all invoices of the batch in
                                // one pass, so posting each invoice does not query its lines, VAT
                                // lines, entries and balances one by one.
                                datovyprostor.Session.PreFetch(faktury, "Radky", "RadkyDPH", "Rada", "Mena", "Subjekt", "UcetniZapisy", "UcetniZapisy.PolozkaSalda", "KurzMeny", "OdpoctyZaloh", "PohybSaldokonta");

                                // Invoices are posted in ascending date order, so within a batch
                                // older documents are posted first. Only invoices that are not yet
                                // posted come back from the query, so `processed` can finish below
                                // totalCount.
                                foreach (FakturaDosla doklad in faktury.ToList().OrderBy(x => x.Datum).ToList())
                                {
                                    processed++;
                                    SupervisorCore.ShowWaitWindow($"Probíhá zaúčtování dokladu {processed}/{totalCount}.");

                                    // Reset before each document so that a result from the
                                    // previous document cannot count for this one.
                                    zucteno = false;
                                    Doklad us = doklad;
                                    if (us == null)
                                    {
                                        message = message + $"Chyba -  nenalezen doklad Oid {doklad.Oid}{Environment.NewLine}";
                                        chyby++;
                                    }
                                    else if (us.JeZuctovan)
                                    {
                                        // Already-posted documents are neither errors nor
                                        // successes; they are counted as skipped in the summary.
                                        neoddeleno++;
                                    }
                                    else if (us.ZablokujKOprave())
                                    {
                                        msgChybaUlozeni = "";
                                        // The flag is set before ZuctujDoklad runs, so the posting
                                        // logic sees the document as opened only for posting.
                                        us.OtevrenJenKZuctovani = true;
                                        zucteno = us.ZuctujDoklad(ref msgChybaUlozeni);


                                        if (zucteno)
                                        {
                                            // The posting result counts only if the data space
                                            // also saves; a save failure turns the document into
                                            // an error.
                                            zucteno = datovyprostor.Ulozit();
                                            if (!zucteno)
                                            {
                                                // Adds the data space's exception details to
                                                // whatever message ZuctujDoklad produced, so the log
                                                // shows why the save failed.
                                                msgChybaUlozeni = FormKniha.DoplnChybuUlozeni(msgChybaUlozeni, datovyprostor.Exception);
                                            }
                                        }
                                        // Runs whether or not posting and saving succeeded, so
                                        // leftover changes from a failed document are dropped and
                                        // do not go into the next save.
                                        datovyprostor.Prerusit(false);

                                        // Each document adds one line to the detailed log: "OK"
                                        // with its ThisString on success, or "Chyba" plus the
                                        // reason on the next line.
                                        if (zucteno) { zuctovano = zuctovano + 1; message = message + $"OK - zúčtování dokladu {us.ThisString}{Environment.NewLine}"; }
                                        else { chyby = chyby + 1; message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  {msgChybaUlozeni}{Environment.NewLine}"; }
                                    }
                                    else
                                    {
                                        message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  Doklad se nepodařilo zablokovat k editaci{Environment.NewLine}"; chyby = chyby + 1;
                                    }
                                }
                            }

                            else if (typeof(T) == typeof(Prijemka))
                            {
                                // Receipts are filtered to the batch in memory. The query itself
                                // returns every unposted receipt, and only those whose Oid is in
                                // the batch are kept.
                                List<Prijemka> faktury = datovyprostor.Session.Query<Prijemka>().Where(x => x.JeZuctovan == false).ToList();
                                foreach (Prijemka faktura in faktury)
                                {
                                    if (batch.Contains(faktura.Oid))
                                    {
                                        prijemky.Add(faktura);
                                    }
                                }

                                // Same date ordering as for received invoices, so receipts in a
                                // batch are posted oldest first.
                                prijemky = prijemky.OrderBy(x => x.Datum).ToList();

                                foreach (Prijemka doklad in prijemky)
                                {
                                    processed++;
                                    SupervisorCore.ShowWaitWindow($"Probíhá zaúčtování dokladu {processed}/{totalCount}.");

                                    zucteno = false;
                                    Doklad us = doklad;
                                    if (us == null)
                                    {
                                        message = message + $"Chyba -  nenalezen doklad Oid {doklad.Oid}{Environment.NewLine}";
                                        chyby++;
                                    }
                                    else if (us.JeZuctovan)
                                    {
                                        neoddeleno++;
                                    }
                                    else if (us.ZablokujKOprave())
                                    {
                                        msgChybaUlozeni = "";
                                        us.OtevrenJenKZuctovani = true;
                                        zucteno = us.ZuctujDoklad(ref msgChybaUlozeni);
                                        if (zucteno)
                                        {
                                            zucteno = datovyprostor.Ulozit();
                                            if (!zucteno)
                                            {
                                                msgChybaUlozeni = FormKniha.DoplnChybuUlozeni(msgChybaUlozeni, datovyprostor.Exception);
                                            }
                                        }
                                        datovyprostor.Prerusit(false);

                                        if (zucteno) { zuctovano = zuctovano + 1; message = message + $"OK - zúčtování dokladu {us.ThisString}{Environment.NewLine}"; }
                                        else { chyby = chyby + 1; message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  {msgChybaUlozeni}{Environment.NewLine}"; }
                                    }
                                    else
                                    {
                                        message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  Doklad se nepodařilo zablokovat k editaci{Environment.NewLine}"; chyby = chyby + 1;
                                    }
                                }
                            }
                            else
                            {
                                // All other document types are loaded one key at a time, with no
                                // prefetch and no date ordering, in the order the HashSet gives
                                // its keys.
                                foreach (object key in batch)
                                {
                                    processed++;
                                    SupervisorCore.ShowWaitWindow($"Probíhá zaúčtování dokladu {processed}/{totalCount}.");

                                    zucteno = false;
                                    // GetObjectByKey returns null for a key with no row, and that
                                    // case is logged as "not found" using the raw key.
                                    var query = datovyprostor.Session.GetObjectByKey<Doklad>(key);
                                    Doklad us = query;
                                    if (us == null)
                                    {
                                        message = message + $"Chyba -  nenalezen doklad Oid {key}{Environment.NewLine}";
                                        chyby++;
                                    }
                                    else if (us.JeZuctovan)
                                    {
                                        neoddeleno++;
                                    }
                                    else if (us.ZablokujKOprave())
                                    {
                                        msgChybaUlozeni = "";
                                        us.OtevrenJenKZuctovani = true;
                                        zucteno = us.ZuctujDoklad(ref msgChybaUlozeni);
                                        if (zucteno)
                                        {
                                            zucteno = datovyprostor.Ulozit();
                                            if (!zucteno)
                                            {
                                                msgChybaUlozeni = FormKniha.DoplnChybuUlozeni(msgChybaUlozeni, datovyprostor.Exception);
                                            }
                                        }
                                        datovyprostor.Prerusit(false);

                                        if (zucteno) { zuctovano = zuctovano + 1; message = message + $"OK - zúčtování dokladu {us.ThisString}{Environment.NewLine}"; }
                                        else { chyby = chyby + 1; message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  {msgChybaUlozeni}{Environment.NewLine}"; }
                                    }
                                    else
                                    {
                                        message = message + $"Chyba - zaúčtování dokladu {us.ThisString}{Environment.NewLine}  Doklad se nepodařilo zablokovat k editaci{Environment.NewLine}"; chyby = chyby + 1;
                                    }
                                }
                            }
                        }

                        // The wait window is hidden before the summary dialog opens, so the dialog
                        // is not hidden behind the progress window.
                        SupervisorCore.HideWaitForm();

                        // Example: 5 selected, 3 posted, 1 failed and 1 already posted gives
                        // "Zúčtováno 3 … Chyba u 1 … Přeskočeno 1".
                        var result = $"Zúčtováno {zuctovano} dokladů{Environment.NewLine}Chyba u {chyby} dokladů{Environment.NewLine}Přeskočeno {neoddeleno} dokladů";

                        // The short summary, the detailed per-document log and the error count are
                        // passed to the base class's logging routine before the user sees the
                        // result.
                        ZalogujVysledekHromadnehoZuctovani(result, message, chyby);

                        SupervisorCore.ShowDialogMessage(result, "", AXDialogButtons.Ok);
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// This field is static, so the chosen folder is shared by all instances. If the folder
        /// dialog is cancelled, a folder chosen on an earlier click is still used.
        /// </summary>
        private static string CestaKSouborum = String.Empty;
        /// <summary>
        /// Collects the files that were attached or found to be duplicates. It is cleared at the
        /// start of each click, and only these files are moved to the archive.
        /// </summary>
        private List<string> SouboryNaPresun = new List<string>();
        public void TlacitkoVlozPrilohy_Clicked(object sender, EventArgs e)
        {
            // Cleared first so that files from a previous run are not moved again.
            SouboryNaPresun.Clear();

            using (Session ppp = SupervisorCore.GetSession())
            {
                // Finds the stored folder record by its code, or creates one in memory. A new
                // record is saved only if the user confirms a non-blank folder.
                CestaKSouboru ccc = ppp.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();
                if (ccc == null)
                    ccc = new CestaKSouboru(ppp) { Kod = koduloziste };

                using (FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog())
                {
                    // The dialog opens on the last stored folder.
                    folderBrowserDialog1.SelectedPath = ccc.Cesta;
                    if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrWhiteSpace(folderBrowserDialog1.SelectedPath))
                        {
                            // The chosen path is saved both in the database record and in the
                            // static field that the import below reads.
                            ccc.Cesta = folderBrowserDialog1.SelectedPath;
                            CestaKSouborum = ccc.Cesta;
                            ccc.Save();
                        }
                    }
                }
            }

            // The import runs only if some folder is known, either from this click or from an
            // earlier one.
            if (!string.IsNullOrEmpty(CestaKSouborum))
            {
                // Handled files are moved into an "Archiv" subfolder of the chosen folder, which
                // is created if it does not exist.
                string acrhVpath = Path.Combine(CestaKSouborum, "Archiv");
                if (!Directory.Exists(acrhVpath)) Directory.CreateDirectory(acrhVpath);

                // Lists every PDF in the folder tree except those whose path contains "\Archiv\",
                // so archived files are never imported again. Each file's lines are read and then
                // collapsed back to one entry per file by Distinct, so a file with no lines drops
                // out of the list.
                var allPdfFiles = Directory.EnumerateFiles(CestaKSouborum, "*.pdf", SearchOption.AllDirectories).SelectMany(file => File.ReadLines(file), (file, line) => new { file, line })
                          .Where(a => !a.file.Contains(@"\Archiv\"))
                          .Select(a => new { a.file })
                          .Distinct().ToList();

                var chybyduplicity = new StringBuilder();
                var chybydoklady = new StringBuilder();

                if (allPdfFiles.Count > 0)
                {
                    using (DatovyProstor<FakturaVystavena> prostor = new DatovyProstor<FakturaVystavena>())
                    {
                        foreach (var file in allPdfFiles)
                        {
                            // The variable symbol is the text after the last '-' in the full path,
                            // up to the next '.'. Example: "…\faktura-12345.pdf" gives "12345".
                            var vystup = file.file.Split('-').LastOrDefault().Split('.');
                            var vs = vystup.FirstOrDefault();
                            var fname = Path.GetFileName(file.file);
                            IQueryable<FakturaVystavena> filtr = prostor.Session.Query<FakturaVystavena>().Where(fv => fv.VariabilniSymbol == vs);
                            FakturaVystavena fv = filtr.FirstOrDefault();
                            if (fv != null)
                            {
                                var existujicistare = new List<string>();
                                // The invoice's attachment folder is reached through the AXGUID
                                // row that has the same Guid. With no such row, no existing names
                                // are collected, so the file is always attached.
                                AXGUID guid = prostor.Query<AXGUID>().Where(x => x.GUID == fv.Guid).FirstOrDefault();

                                if (guid != null)
                                {
                                    // Makes sure the object folder exists before its file list is
                                    // read.
                                    guid.VytvorSlozkuObjektuPokudPotreba(true);
                                    foreach (SouborVeSlozce souborVeSlozce in guid.Slozka.Soubory)
                                    {
                                        var nazevStare = souborVeSlozce.Soubor.Nazev + "." + souborVeSlozce.Soubor.Pripona;
                                        existujicistare.Add(nazevStare);
                                    }
                                }

                                // Duplicates are found by exact file name, compared with Nazev +
                                // "." + Pripona of the files already attached; a match is reported
                                // and not attached again.
                                if (!existujicistare.Contains(fname))
                                {
                                    fv.PrilozSoubor(file.file);
                                }
                                else
                                {
                                    chybyduplicity.AppendLine($"{fname}");
                                }

                                // Duplicates are archived along with attached files. Files with no
                                // matching invoice are not added here, so they stay in the source
                                // folder.
                                SouboryNaPresun.Add(file.file);

                            }
                            else
                            {
                                chybydoklady.AppendLine($"{fname}");
                            }

                        }

                        // All attachments are saved in one call after the loop. On failure the
                        // exception is logged and rethrown out of the handler, so no file is moved
                        // to the archive.
                        if (!prostor.Save(true))
                        {
                            Torravio.Framework.SupervisorCore.LogException(prostor.Exception);
                            throw prostor.Exception;
                        }
                    }

                    // Files are moved only after a successful save, so a file never leaves the
                    // source folder unless its invoice change was stored.
                    foreach (var file in SouboryNaPresun)
                    {
                        try
                        {
                            // A file with the same name already in the archive is deleted first,
                            // because File.Move does not overwrite an existing destination.
                            var destFile = Path.Combine(acrhVpath, Path.GetFileName(file));
                            if (File.Exists(destFile))
                                File.Delete(destFile);

                            File.Move(file, destFile);
                        }
                        catch (Exception ex)
                        {
                            // A failed move is logged and the loop goes on with the next file;
                            // that file stays where it was.
                            SupervisorCore.LogException(ex);
                        }
                    }

                    // Duplicate and unmatched files are reported in separate dialogs, and the "all
                    // attached" dialog appears only when both lists are empty.
                    if (chybyduplicity.Length > 0)
                    {
                        SupervisorCore.ShowDialogMessage("Tyto soubory nebyly přiloženy z důvodu duplicity:\n" + chybyduplicity.ToString(), "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }

                    if (chybydoklady.Length > 0)
                    {
                        SupervisorCore.ShowDialogMessage("Tyto soubory nebyly přiloženy z důvodu nenalezení příslušného dokladu:\n" + chybydoklady.ToString(), "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }

                    if (chybyduplicity.Length + chybydoklady.Length == 0)
                    {
                        SupervisorCore.ShowDialogMessage("Všechny soubory byly přiloženy.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Žádné soubory ke vložení.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(CestaKSouborum))
                {
                    SupervisorCore.ShowDialogMessage("Není zadána cesta k souborů. Vložení souborů zrušeno.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Vložení souborů zrušeno.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                }
            }

        }

        /// <summary>
        /// Handler pro tlačítko Odúčtuj.
        /// </summary>
        public void TlacitkoOductovat_Clicked(object sender, EventArgs e)
        {
            // Unposting mirrors posting, but it has one branch for every type, works on a typed
            // data space and writes no result log.
            if (SupervisorCore.ShowDialogMessage($"Přejete si odúčtovat {Tabulka.SelectedDataObjects.Count} dokladů?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
            {
                try
                {
                    using (DatovyProstor<T> datovyprostor = new DatovyProstor<T>("uctovani"))
                    {
                        string message = "";
                        int zuctovano = 0;
                        int chyby = 0;
                        int neoddeleno = 0;
                        int processed = 0;
                        // Here the keys are kept as a List, so duplicates are not removed as they
                        // are when posting.
                        var allKeys = Tabulka.SelectedDataObjectsLoaded.Select(x => x.Key).ToList();
                        int totalCount = allKeys.Count;

                        foreach (var batch in allKeys.EnumerateInBatches(1000))
                        {
                            // One query per batch with entries and balance items prefetched, since
                            // unposting works on those related rows.
                            var batchDoklady = datovyprostor.Session.Query<Doklad>().Where(x => batch.Contains(x.Oid));
                            datovyprostor.Session.PreFetch(batchDoklady, "UcetniZapisy", "UcetniZapisy.PolozkaSalda");

                            foreach (Doklad doklad in batchDoklady)
                            {
                                processed++;
                                SupervisorCore.ShowWaitWindow($"Probíhá storno zaúčtování dokladu {processed}/{totalCount}.");

                                // A null document, or one whose accounting month is closed, is
                                // counted as an error but adds no line to the message.
                                if (doklad == null)
                                {
                                    chyby = chyby + 1;
                                }
                                else if (!doklad.JeZuctovan)
                                {
                                    neoddeleno = neoddeleno + 1;
                                }
                                else if (doklad.JeUzavrenUcetniMesic)
                                {
                                    // A document in a closed accounting month is never unposted;
                                    // it only raises the error count.
                                    chyby = chyby + 1;
                                }
                                else if (doklad.ZablokujKOprave())
                                {
                                    // Unposting happens first, then the document is flagged as
                                    // opened only for posting, then saved.
                                    doklad.OductujDoklad();
                                    doklad.OtevrenJenKZuctovani = true;
                                    // Only a successful save counts as unposted. Prerusit(false)
                                    // runs either way, so a failed document's changes do not reach
                                    // the next save.
                                    bool uloz = datovyprostor.Ulozit();
                                    datovyprostor.Prerusit(false);

                                    if (uloz) { zuctovano = zuctovano + 1; }
                                    else { message = message + $"Chyba - zaúčtování dokladu {doklad.ThisString}{Environment.NewLine}  Doklad se nepodařilo zablokovat k editaci{Environment.NewLine}"; chyby = chyby + 1; }
                                }
                            }
                        }

                        // The summary uses the same three counters as posting; `zuctovano` here
                        // counts unposted documents.
                        var result = $"Odúčtováno {zuctovano} dokladů{Environment.NewLine}Chyba u {chyby} dokladů{Environment.NewLine}Přeskočeno {neoddeleno} dokladů";

                        SupervisorCore.ShowDialogMessage(result, "", AXDialogButtons.Ok);
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// Vygeneruje položky menu
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // In a Projekt2010 setup only the base menu is generated, and none of the buttons
            // below is added.
            if (SupervisorKlasikCore.Projekt2010)
            {
                return;
            }

            // Post and unpost buttons appear only when the setting allows them and T is one of the
            // twelve listed document types; both are enabled by the user's posting right.
            if (ZobrazovatTlacitkoZuctovat && new Type[] { typeof(FakturaDosla), typeof(FakturaVystavena), typeof(PokladniDoklad), typeof(Prijemka), typeof(Vydejka), typeof(Prevodka), typeof(DodaciList), typeof(ZalohaVystavena), typeof(ZalohaDosla), typeof(VzajemnyZapocet), typeof(BankovniDoklad), typeof(VykazPrace) }.Contains(typeof(T)))
            {
                TlacitkoZuctuj = PridejTlacitkoAkce("Zaúčtovat", new EventHandler(TlacitkoZuctovat_Clicked));
                TlacitkoZuctuj.ImageName = "Categories";
                TlacitkoZuctuj.Enabled = Role.RolePrihlasenehouzivatele.PravoUctovat;

                TlacitkoOductuj = PridejTlacitkoAkce("Odúčtovat", new EventHandler(TlacitkoOductovat_Clicked));
                TlacitkoOductuj.ImageName = "Cancel";
                TlacitkoOductuj.Enabled = Role.RolePrihlasenehouzivatele.PravoUctovat;
            }
            
            // The attachment import is offered only for issued invoices, and it is also enabled by
            // the posting right.
            if (new Type[] { typeof(FakturaVystavena) }.Contains(typeof(T)))
            {
                TlacitkoVlozPrilohy = PridejTlacitkoAkce("Vložit přílohy", new EventHandler(TlacitkoVlozPrilohy_Clicked));
                TlacitkoVlozPrilohy.ImageName = "Add";
                TlacitkoVlozPrilohy.Enabled = Role.RolePrihlasenehouzivatele.PravoUctovat;
            }
        }

        /// <summary>
        /// Gives the base class the runtime entity type T.
        /// </summary>
        protected override Type GetDataTypeBase()
        {
            return typeof(T);
        }

    }
}
