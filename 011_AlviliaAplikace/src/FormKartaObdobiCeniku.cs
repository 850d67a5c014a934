/*
 * Card form for a period price list (CenikNaObdobi) that adds menu actions to fill its product
 * prices from another period price list or from an Excel table, to export the selected prices to
 * an xlsx workbook, and to switch a price-editing mode. Both import paths run in the same order:
 * check the target period and its price list, reject duplicates in source and target, load the
 * needed products in batches of 2000, prefetch variants and their prices through
 * PrednactiVariantyACeny, then change or create CenaProduktu objects between BeginUpdate and
 * EndUpdate. Prices are matched by the pair of product Oid and MnozstviOd, through a dictionary
 * built from the target prices. The editing mode is state shared by the checkbox, the focused
 * object and the RezimUpravyCen property, whose setter shows or hides three columns of the grid
 * found by TabulkaCen.
 */
using Alvilia.Komunikace.Core;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Members used here but not declared here, such as FocusedDataObject, Collection, DataSpace,
    /// DatovyProstor, Components, StavEditace and BeginUpdate/EndUpdate, come from the base form.
    /// </summary>
    public class FormKartaObdobiCeniku : FormKarta<CenikNaObdobi>
    {
        #region Instancni promenne
        /// <summary>
        /// Starts false. Only assigning through RezimUpravyCen refreshes the column visibility;
        /// writing the field directly would leave the grid unchanged.
        /// </summary>
        private bool _RezimUpravyCen = false;
        /// <summary>
        /// The four menu items stay null until GenerujMenu runs, which is why PriAktualizaciMenu
        /// checks each of them for null.
        /// </summary>
        private AXMenuButton TlacitkoExportujCenikDoXLS;
        private AXMenuButton TlacitkoNactiPodleJinehoCeniku;
        private AXMenuButton TlacitkoNactiPodleXLS;
        private AXMenuCheckBox CheckTvorbaCen;
        #endregion

        #region Konstruktory a destruktory
        /// <summary>
        /// The task is optional and is passed to the base form unchanged.
        /// </summary>
        public FormKartaObdobiCeniku(AXFormTask task = null) : base(task)
        {
        }
        #endregion

        #region Chovani formulare
        public bool RezimUpravyCen
        {
            get
            {
                return _RezimUpravyCen;
            }
            // Every assignment, even of the current value, calls NastavSloupceTabulky, so the
            // price grid must already be reachable through TabulkaCen when this runs.
            set
            {
                _RezimUpravyCen = value;
                NastavSloupceTabulky();
            }
        }
        /// <summary>
        /// Adds the export and both import buttons plus the editing checkbox after the base menu.
        /// The export button is enabled here and is never disabled later, so export stays available
        /// in view mode.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoExportujCenikDoXLS = PridejTlacitkoAkce("Export do Excelu", TlacitkoExportujCenikDoXLS_Clicked, null);
            TlacitkoExportujCenikDoXLS.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            TlacitkoExportujCenikDoXLS.Enabled = true;

            TlacitkoNactiPodleXLS = PridejTlacitkoAkce("Import z Excelu", TlacitkoNactiPodleXLS_Clicked, null);
            TlacitkoNactiPodleXLS.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;

            TlacitkoNactiPodleJinehoCeniku = PridejTlacitkoAkce("Načtení z jiného ceniku", TlacitkoNactiPodleJinehoCeniku_Clicked, null);
            TlacitkoNactiPodleJinehoCeniku.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;

            // The checkbox always starts unchecked, whatever RezimVypoctuCen the focused object
            // holds.
            CheckTvorbaCen = PridejZatrzitkoAkce("Úprava cen", false, CheckTvorbaCen_valuechanged, "MoveUp");
        }

        /// <summary>
        /// The three actions that change data are enabled only when StavEditace is anything other
        /// than Zobrazeni (view). Export is left out on purpose of this check.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (CheckTvorbaCen != null)
            {
                CheckTvorbaCen.Enabled = !(StavEditace == TypPraceSDatyEnum.Zobrazeni);
            }

            if (TlacitkoNactiPodleJinehoCeniku != null)
            {
                TlacitkoNactiPodleJinehoCeniku.Enabled = !(StavEditace == TypPraceSDatyEnum.Zobrazeni);
            }

            if (TlacitkoNactiPodleXLS != null)
            {
                TlacitkoNactiPodleXLS.Enabled = !(StavEditace == TypPraceSDatyEnum.Zobrazeni);
            }
        }

        #endregion

        #region Udalosti

        /// <summary>
        /// Copies prices from a price list chosen in a dialog into the focused period. Validation
        /// happens first, with an early return on every failed check and no changes made. Then
        /// products are loaded and prefetched, and only after that are prices updated or created in
        /// memory.
        /// </summary>
        private void TlacitkoNactiPodleJinehoCeniku_Clicked(object sender, EventArgs e)
        {
            try
            {
                using (DialogNacteniCenikuPodleJineho dialog = new DialogNacteniCenikuPodleJineho())
                {
                    // The dialog works on the same DataSpace as the form.
                    dialog.DataSpace = DataSpace;
                    dialog.IsNested = true;
                    dialog.ShowDialog();

                    // If the dialog closes without a chosen price list, nothing else happens. The
                    // finally block still hides the wait form.
                    if (dialog.VybranyCenik != null)
                    {
                        {
                            var zceniku = dialog.VybranyCenik;

                            CenikNaObdobi naobdobi = FocusedDataObject;

                            // Stops both when no period is focused and when the focused period has
                            // no price list. The later CenySDani lookup needs the price list.
                            if (naobdobi?.Cenik == null)
                            {
                                SupervisorCore.ShowDialogMessage("Nejprve vyberte cílové období a zadejte jeho ceník.");
                                return;
                            }

                            XPCollection<CenaProduktu> ceny = naobdobi.CenyProduktu;
                            // Chooses which source column is copied. A price list with tax takes
                            // CenaSDph and one without takes CenaBezDph. For example, a source row
                            // with 121 and 100 gives 121 or 100.
                            bool cenySDph = naobdobi.Cenik.CenySDani;

                            // Načtení zdrojových cen prostým SELECTem
                            SupervisorCore.ShowWaitWindow("Načítají se zdrojové ceny ...");

                            // Projects to scalar values, so the source CenaProduktu objects are
                            // not materialized. Rows without a product are dropped.
                            // JeSkupinaVariant is computed in the same query, so MS is not loaded
                            // per row here.
                            var nactene = DatovyProstor.Query<CenaProduktu>()
                                .Where(x =>
                                    x.CenikNaObdobi.Oid == zceniku.Oid &&
                                    x.Produkt != null)
                                .Select(x => new
                                {
                                    ProduktOid = x.Produkt.Oid,
                                    ProduktKod = x.Produkt.Kod,
                                    x.MnozstviOd,
                                    x.CenaSDph,
                                    x.CenaBezDph,
                                    JeSkupinaVariant = x.Produkt.MS != null && x.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant
                                })
                                .ToList();

                            // Kontrola duplicit ve zdrojovém ceníku
                            SupervisorCore.ShowWaitWindow("Připravují se cílové ceny ...");

                            // Groups by the (product Oid, MnozstviOd) key used for matching. Two
                            // source rows for the same product, both from 10 pieces, form one
                            // group shown as "code od 10 ks". At most 10 groups are listed.
                            var duplicityZdroj = nactene
                                .GroupBy(x => (x.ProduktOid, x.MnozstviOd))
                                .Where(x => x.Count() > 1)
                                .ToList();

                            if (duplicityZdroj.Count > 0)
                            {
                                var popisDuplicit = string.Join(", ",
                                    duplicityZdroj.Take(10).Select(x =>
                                        $"{x.First().ProduktKod} od {x.Key.MnozstviOd} ks"));

                                SupervisorCore.ShowDialogMessage(
                                    "Zdrojový ceník obsahuje duplicitní ceny: " + popisDuplicit + ".");
                                return;
                            }

                            // Cílové ceny - SkipDeleted
                            var cenyCilove = ceny
                                .Where(x => !x.IsDeleted && !x.ToBeDeleted && x.Produkt != null)
                                .ToList();

                            // Kontrola duplicit ve stávajícím ceníku
                            var duplicityCil = cenyCilove
                                .GroupBy(x => (x.Produkt.Oid, x.MnozstviOd))
                                .Where(x => x.Count() > 1)
                                .ToList();

                            // This check has to pass before the ToDictionary below, which would
                            // throw on a duplicate key.
                            if (duplicityCil.Count > 0)
                            {
                                var popisDuplicit = string.Join(", ",
                                    duplicityCil.Take(10).Select(x =>
                                        $"{x.First().Produkt.Kod} od {x.Key.MnozstviOd} ks"));

                                SupervisorCore.ShowDialogMessage(
                                    "Cílový ceník již obsahuje duplicitní ceny: " + popisDuplicit +
                                    ". Nejdříve duplicity odstraňte.");
                                return;
                            }

                            // Slovník existujících cen v cílovém ceníku (natažen v paměti)
                            var existujiciCeny = cenyCilove
                                .ToDictionary(x => (x.Produkt.Oid, x.MnozstviOd));

                            // Batch-fetch produktů, které v cílovém ceníku ještě nemáme
                            var produktyPodleOid = cenyCilove
                                .GroupBy(x => x.Produkt.Oid)
                                .ToDictionary(x => x.Key, x => x.First().Produkt);

                            // Only the source product Oids that are not already reachable through
                            // the target prices are queried, each one once because of Distinct.
                            var potrebneOidy = nactene
                                .Select(x => x.ProduktOid)
                                .Distinct()
                                .Where(x => !produktyPodleOid.ContainsKey(x))
                                .ToList();

                            SupervisorCore.ShowWaitWindow("Načítají se produkty ...");
                            // Each query receives at most 2000 Oids in its Contains list. For
                            // example, 4500 needed Oids give queries of 2000, 2000 and 500.
                            foreach (var batch in potrebneOidy.EnumerateInBatches(2000))
                            {
                                foreach (var produkt in DatovyProstor.Query<Produkt>().Where(x => batch.Contains(x.Oid)).ToList())
                                {
                                    // The indexer is used instead of Add, so a product returned
                                    // twice does not throw.
                                    produktyPodleOid[produkt.Oid] = produkt;
                                }
                            }

                            // Kontrola — všechny produkty musí být načtené
                            var chybejiciProdukty = potrebneOidy.Where(x => !produktyPodleOid.ContainsKey(x)).ToList();
                            // Any needed Oid that no query returned stops the import before any
                            // price is changed. Up to 10 such Oids are listed.
                            if (chybejiciProdukty.Count > 0)
                            {
                                SupervisorCore.ShowDialogMessage(
                                    "Některé produkty zdrojového ceníku se nepodařilo načíst: " +
                                    string.Join(", ", chybejiciProdukty.Take(10)) + ".");
                                return;
                            }

                            SupervisorCore.ShowWaitWindow("Přednačítají se varianty a jejich ceny ...");
                            // Maps every source row to its product object. Repeated products are
                            // removed inside PrednactiVariantyACeny.
                            PrednactiVariantyACeny(ceny.Session, nactene.Select(x => produktyPodleOid[x.ProduktOid]));

                            // Proběhlo v paměti - UI refresh probíhá najednou v BeginUpdate/EndUpdate
                            BeginUpdate();
                            try
                            {
                                // Focus is cleared while prices are added and set again to the
                                // first item afterwards.
                                Collection.FocusedObject = null;
                                SupervisorCore.ShowWaitWindow("Doplňují se ceny ...");

                                // Ordering by a bool puts false first. Prices of products that are
                                // not variant groups are set before those of variant groups.
                                foreach (var zdroj in nactene.OrderBy(x => x.JeSkupinaVariant))
                                {
                                    // The lookup key has the same shape as the keys of
                                    // existingCeny: product Oid and MnozstviOd.
                                    var klicC = (zdroj.ProduktOid, zdroj.MnozstviOd);
                                    decimal cilovaCena = cenySDph ? zdroj.CenaSDph : zdroj.CenaBezDph;

                                    // A new price is added to the dictionary, so the dictionary
                                    // keeps matching the target collection while the loop runs.
                                    if (!existujiciCeny.TryGetValue(klicC, out var existujici))
                                    {
                                        // The new price is created in the target collection's
                                        // session and linked to the focused period. Both this
                                        // branch and the update branch set
                                        // PotlacitKontroluDuplicityPriUlozeni.
                                        existujici = new CenaProduktu(ceny.Session)
                                        {
                                            PotlacitKontroluDuplicityPriUlozeni = true,
                                            MnozstviOd = zdroj.MnozstviOd,
                                            Cena = cilovaCena,
                                            Produkt = produktyPodleOid[zdroj.ProduktOid],
                                            CenikNaObdobi = naobdobi
                                        };
                                        existujiciCeny.Add(klicC, existujici);
                                    }
                                    else
                                    {
                                        existujici.PotlacitKontroluDuplicityPriUlozeni = true;
                                        existujici.Cena = cilovaCena;
                                    }
                                }

                                Collection.SetFocusedObjectFirstFromCollection();
                            }
                            finally
                            {
                                // Placed in finally so the batched UI update is closed even if a
                                // price assignment throws.
                                EndUpdate(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the queries, is shown to the user instead of
                // escaping the click handler.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every exit, including the early returns, so a wait window opened by any
                // step is closed.
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Pre-fetchuje produkty, jejich varianty a všechny jejich ceníkové ceny v několika batch queries.
        /// XPO po prefetchi pak u jednotlivých objektů využívá cache namísto N dotazů do DB.
        /// Použije se před doplňováním cen z jiného ceníku a z Excelu.
        /// </summary>
        private static void PrednactiVariantyACeny(Session session, IEnumerable<Produkt> produkty)
        {
            // --- Fáze 1: prefetch MS pro vstupní produkty
            var vsechny = produkty.Where(x => x != null)
                                  .GroupBy(x => x.Oid)
                                  .Select(x => x.First())
                                  .ToList();

            // Phase 1 loads MS for the distinct, non-null products. Each PreFetch call gets at
            // most 2000 objects.
            foreach (var batch in vsechny.EnumerateInBatches(2000))
            {
                session.PreFetch(batch, "MS");
            }

            // --- Fáze 2: jen produkty s MS.SystemovyDruhProduktu == SkupinaProduktuVariant
            var skupiny = vsechny
                .Where(x => x.MS != null &&
                            x.MS.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant)
                .ToList();

            foreach (var batch in skupiny.EnumerateInBatches(2000))
            {
                // Only variant groups get their Varianty collection prefetched. Phase 3 depends on
                // these collections to find the variants.
                session.PreFetch(batch, "Varianty");
            }

            // --- Fáze 3: z fáze 2 zjistíme variantní produkty a přednačteme jejich MS a ceny
            var variantyVsechny = skupiny
                .SelectMany(x => x.Varianty)
                .GroupBy(x => x.Oid)
                .Select(x => x.First())
                .ToList();

            // For every distinct variant, MS and the Ceny collection are loaded in the same batch.
            foreach (var batch in variantyVsechny.EnumerateInBatches(2000))
            {
                session.PreFetch(batch, "MS");
                session.PreFetch(batch, "Ceny");
            }

            // --- Fáze 4: u uložených cen variant přednačteme CenikNaObdobi a Produkt
            foreach (var batch in variantyVsechny
                         .SelectMany(x => x.Ceny)
                         .Where(x => !x.IsDeleted && !x.ToBeDeleted)
                         .GroupBy(x => x.Oid)
                         .Select(x => x.First())
                         .ToList()
                         .Where(x => !x.IsNew)
                         .EnumerateInBatches(2000))
            {
                // Skips deleted, to-be-deleted and new prices, and fetches CenikNaObdobi and
                // Produkt for the rest in batches of 2000.
                session.PreFetch<CenaProduktu>(batch, "CenikNaObdobi", "Produkt");
            }
        }

        /// <summary>
        /// Pro každý identifikátor načte odpovídající produkty podle zvoleného druhu.
        /// </summary>
        private List<Produkt> NactiProduktyPodleIdentifikatoru(
            IEnumerable<string> identifikatory,
            DruhIdentifikaceProduktuEnum druh)
        {
            // One identifier can return several products, for example two products with the same
            // EAN. Callers check for this after the lookup.
            var vysledek = new List<Produkt>();

            foreach (var batch in identifikatory.EnumerateInBatches(2000))
            {
                // Database matching is on the raw column. The default branch matches Kod and
                // handles every other value of druh.
                switch (druh)
                {
                    case DruhIdentifikaceProduktuEnum.EanKód:
                        vysledek.AddRange(DatovyProstor.Query<Produkt>()
                        .Where(x =>
                            batch.Contains(x.EAN)).ToList());
                        break;

                    case DruhIdentifikaceProduktuEnum.DodavatelskyKód:
                        vysledek.AddRange(DatovyProstor.Query<Produkt>()
                        .Where(x =>
                            batch.Contains(x.KodDodavatele)).ToList());
                        break;

                    case DruhIdentifikaceProduktuEnum.KódVýrobce:
                        vysledek.AddRange(DatovyProstor.Query<Produkt>()
                        .Where(x =>
                            batch.Contains(x.KodVyrobce)).ToList());
                        break;

                    default:
                        vysledek.AddRange(DatovyProstor.Query<Produkt>()
                            .Where(x =>
                                batch.Contains(x.Kod)).ToList());
                        break;
                }
            }

            return vysledek;
        }

        /// <summary>
        /// Vrátí z produktu tu část identifikátoru, kterou používáme, aby se odpovídala tomu, co je v Excelu.
        /// </summary>
        private static string DejIdentifikatorProduktu(Produkt produkt, DruhIdentifikaceProduktuEnum druh)
        {
            // TrimEnd matches the trimming of Excel values, so trailing spaces in a stored code do
            // not block a match. A null identifier stays null and the caller drops that product.
            switch (druh)
            {
                case DruhIdentifikaceProduktuEnum.EanKód:
                    return produkt.EAN?.TrimEnd();

                case DruhIdentifikaceProduktuEnum.DodavatelskyKód:
                    return produkt.KodDodavatele?.TrimEnd();

                case DruhIdentifikaceProduktuEnum.KódVýrobce:
                    return produkt.KodVyrobce?.TrimEnd();

                default:
                    return produkt.Kod?.TrimEnd();
            }
        }

        /// <summary>
        /// Fills prices of the focused period from an Excel table read by a dialog. Identifiers are
        /// matched to products by the chosen kind, and each matched product gets its price at
        /// quantity-from 0.
        /// </summary>
        private void TlacitkoNactiPodleXLS_Clicked(object sender, EventArgs e)
        {
            using (DialogNacteniCenikuZXLS dialog = new DialogNacteniCenikuZXLS())
            {
                dialog.ShowDialog();

                // A null table means the dialog gave no data. The method returns before the try
                // block, so no wait window is opened.
                if (dialog.Tabulka == null)
                {
                    return;
                }

                try
                {
                    CenikNaObdobi naobdobi = FocusedDataObject;

                    if (naobdobi?.Cenik == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nejprve vyberte cílové období a zadejte jeho ceník.");
                        return;
                    }

                    DataTable excel = dialog.Tabulka;
                    var druh = dialog.DruhPolozky;
                    // Ordinal comparison that ignores case. "AB1" and "ab1" are equal, but strings
                    // that differ in accents stay different.
                    var srovnaniBezDiakritikyMalaPismena = StringComparer.OrdinalIgnoreCase;

                    // Načtení vstupních dat z Excelu — odstranění koncových mezer a NULL hodnot z polí
                    SupervisorCore.ShowWaitWindow("Kontrolují se vstupní ceny ...");
                    var vstupy = new List<(string Identifikator, decimal Cena)>();

                    // Expects columns named Polozka and Cena. Rows where either is missing, or
                    // where the identifier is blank after trimming, are skipped and never enter
                    // vstupy.
                    foreach (DataRow row in excel.Rows)
                    {
                        object identifikatorV = row["Polozka"];
                        object cenaV = row["Cena"];

                        if (identifikatorV == null || identifikatorV == DBNull.Value
                            || cenaV == null || cenaV == DBNull.Value)
                        {
                            continue;
                        }

                        var identifikator = Convert.ToString(identifikatorV).TrimEnd();
                        if (string.IsNullOrEmpty(identifikator))
                        {
                            continue;
                        }

                        // Convert.ToDecimal throws on text that is not a number. The catch below
                        // shows the error before any price has changed.
                        vstupy.Add((identifikator, Convert.ToDecimal(cenaV)));
                    }

                    // Duplicates are found case-insensitively, so "ab1" and "AB1" in two rows stop
                    // the import.
                    var duplicityVeVstupu = vstupy
                        .GroupBy(x => x.Identifikator, srovnaniBezDiakritikyMalaPismena)
                        .Where(x => x.Count() > 1)
                        .ToList();

                    if (duplicityVeVstupu.Count > 0)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Excel obsahuje duplicitní identifikátory: " +
                            string.Join(", ", duplicityVeVstupu.Take(10).Select(x => x.Key)) + ".");
                        return;
                    }

                    // Načtení odpovídajících produktů
                    SupervisorCore.ShowWaitWindow("Načítají se produkty ...");
                    // Identifiers are taken from the loaded products with the same trimming as the
                    // Excel values, so they can be compared in memory. Products with an empty
                    // identifier of the chosen kind are dropped.
                    var nalezeneProdukty = NactiProduktyPodleIdentifikatoru(vstupy.Select(x => x.Identifikator), druh)
                        .Select(x => new
                        {
                            Produkt = x,
                            Identifikator = DejIdentifikatorProduktu(x, druh)
                        })
                        .Where(x => !string.IsNullOrEmpty(x.Identifikator))
                        .ToList();

                    var duplicityNalezene = nalezeneProdukty
                        .GroupBy(x => x.Identifikator, srovnaniBezDiakritikyMalaPismena)
                        .ToList();

                    // A group with more than one product means a single identifier would be
                    // ambiguous. The import stops and lists up to 10 such identifiers.
                    var konfliktni = duplicityNalezene.Where(x => x.Count() > 1).ToList();

                    if (konfliktni.Count > 0)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Identifikátor odpovídá více produktům: " +
                            string.Join(", ", konfliktni.Take(10).Select(x => x.Key)) + ".");
                        return;
                    }

                    // Every group has exactly one product at this point. The dictionary uses the
                    // same case-insensitive comparer, so Excel spellings find their product
                    // whatever their case.
                    var produktyPodleIdentifikatoru = duplicityNalezene
                        .ToDictionary(x => x.Key, x => x.First().Produkt, srovnaniBezDiakritikyMalaPismena);

                    // Sjednocení vstupu na produktové objekty
                    var zVykazu = vstupy
                        .Where(x => produktyPodleIdentifikatoru.ContainsKey(x.Identifikator))
                        .Select(x => new
                        {
                            Identifikator = x.Identifikator,
                            x.Cena,
                            Produkt = produktyPodleIdentifikatoru[x.Identifikator]
                        })
                        .ToList();

                    // Stops if two different Excel rows resolved to the same product Oid.
                    // Otherwise the later row would overwrite the earlier row's price.
                    var konfliktniProdukty = zVykazu
                        .GroupBy(x => x.Produkt.Oid)
                        .Where(x => x.Count() > 1)
                        .ToList();

                    if (konfliktniProdukty.Count > 0)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Více identifikátorů v Excelu odkazuje na stejný produkt: " +
                            string.Join(", ", konfliktniProdukty.Take(10).Select(x => x.First().Identifikator)) + ".");
                        return;
                    }

                    // Načtení existujících cen cílového ceníku + přednačtení sdílených vztahů
                    SupervisorCore.ShowWaitWindow("Připravují se cílové ceny ...");
                    XPCollection<CenaProduktu> ceny = naobdobi.CenyProduktu;
                    // Deleted and to-be-deleted prices are left out. Only saved prices (not IsNew)
                    // get Produkt prefetched below.
                    var cenyCilove = ceny.Where(x => !x.IsDeleted && !x.ToBeDeleted).ToList();

                    foreach (var batch in cenyCilove.Where(x => !x.IsNew).EnumerateInBatches(2000))
                    {
                        ceny.Session.PreFetch<CenaProduktu>(batch, "Produkt");
                    }

                    // Prices without a product are dropped after the prefetch, because the
                    // matching key needs Produkt.Oid.
                    cenyCilove = cenyCilove.Where(x => x.Produkt != null).ToList();

                    // Kontrola duplicit
                    var duplicityCenikNaObdobi = cenyCilove
                        .GroupBy(x => (x.Produkt.Oid, x.MnozstviOd))
                        .Where(x => x.Count() > 1)
                        .ToList();

                    if (duplicityCenikNaObdobi.Count > 0)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Cílový ceník již obsahuje duplicitní ceny: " +
                            string.Join(", ", duplicityCenikNaObdobi.Take(10).Select(x =>
                                $"{x.First().Produkt.Kod} od {x.Key.MnozstviOd} ks")) + ".");
                        return;
                    }

                    // Built only after the duplicate check, because ToDictionary throws on a
                    // repeated key.
                    var existujiciCeny = cenyCilove.ToDictionary(x => (x.Produkt.Oid, x.MnozstviOd));

                    // Přednačtení variant a jejich cen

                    SupervisorCore.ShowWaitWindow("Přednačítají se varianty a jejich ceny ...");
                    PrednactiVariantyACeny(ceny.Session, zVykazu.Select(x => x.Produkt));

                    // Proběhlo v paměti - UI refresh probíhá najednou v BeginUpdate/EndUpdate
                    SupervisorCore.ShowWaitWindow("Doplňují se ceny ...");
                    BeginUpdate();
                    try
                    {
                        // Same ordering as the other import: false before true, so variant-group
                        // prices are set last.
                        foreach (var zdroj in zVykazu.OrderBy(x => x.Produkt.MS != null && x.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant))
                        {
                            // Excel prices always go to quantity-from 0. A product priced at 0 and
                            // at 10 pieces has only its 0 price changed, and one priced only at 10
                            // gets a new price at 0.
                            var klicC = (zdroj.Produkt.Oid, 0);

                            if (!existujiciCeny.TryGetValue(klicC, out var existujici))
                            {
                                existujici = new CenaProduktu(ceny.Session)
                                {
                                    PotlacitKontroluDuplicityPriUlozeni = true,
                                    MnozstviOd = 0,
                                    Cena = zdroj.Cena,
                                    Produkt = zdroj.Produkt,
                                    CenikNaObdobi = naobdobi
                                };
                                existujiciCeny.Add(klicC, existujici);
                            }
                            else
                            {
                                existujici.PotlacitKontroluDuplicityPriUlozeni = true;
                                existujici.Cena = zdroj.Cena;
                            }
                        }

                        Collection.SetFocusedObjectFirstFromCollection();
                    }
                    finally
                    {
                        EndUpdate(true);
                    }

                    // Counts rows that were read but not matched. For example, 120 valid rows with
                    // 100 matched show 100 filled and 20 not found. Rows skipped for empty cells
                    // are not counted at all.
                    var neplny = vstupy.Count - zVykazu.Count;
                    // The wait window is hidden before the message so it does not cover it. The
                    // finally block calls HideWaitForm again.
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowDialogMessage($"Doplněna cena u {zVykazu.Count:N0} položek{Environment.NewLine}Nenalezeno {neplny:N0} položek");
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
        /// Writes the rows selected in the price viewer to a new xlsx workbook at the path chosen
        /// by the user.
        /// </summary>
        private void TlacitkoExportujCenikDoXLS_Clicked(object sender, EventArgs e)
        {

            string sFilename = null;
            // Offers "Ceník" as the file name with the xlsx extension added.
            using (SaveFileDialog dlg = new SaveFileDialog() { FileName = "Ceník", AddExtension = true, DefaultExt = "xlsx" })
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    sFilename = dlg.FileName;
                }
            }

            // A cancelled dialog leaves sFilename null, and nothing is exported.
            if (!string.IsNullOrEmpty(sFilename))
            {
                XPCollection<CenaProduktu> ceny = FocusedDataObject.CenyProduktu;
                var workbook = new Workbook();

                Worksheet worksheet = workbook.Worksheets[0];

                // Zero-based cells: the period's text goes in row 0, the headers in row 2, and the
                // data starts at row 3.
                worksheet[0, 0].SetValue(FocusedDataObject.ThisString);

                worksheet[2, 0].SetValue("Kód");
                worksheet[2, 1].SetValue("Název");
                worksheet[2, 2].SetValue("Název doplňkový");
                worksheet[2, 3].SetValue("MJ");
                worksheet[2, 4].SetValue("Cena");
                worksheet[2, 5].SetValue("MS");
                worksheet[2, 6].SetValue("Typ");
                worksheet[2, 7].SetValue("Typ název");
                worksheet[2, 8].SetValue("Skupina slevy");
                worksheet[2, 9].SetValue("Skupiny slevy název");
                worksheet[2, 10].SetValue("Dodavatel");
                worksheet[2, 11].SetValue("Dodavatel název");
                worksheet[2, 12].SetValue("Kód dodavatele");

                worksheet[2, 13].SetValue("Koeficient přecenění");

                int row = 3, pocet = 0;

                // Rows are written, and the file is saved, only when the component at index 7 is a
                // viewer control. Only its selected objects are exported.
                if (Components[7] is AXViewerControl) // tabulka
                {
                    foreach (IAXDataDescription dataObject in ((AXViewerControl)Components[7]).SelectedDataObjects)
                    {
                        // Selected objects that are not CenaProduktu, and prices without a
                        // product, are skipped and not counted in pocet.
                        if (dataObject is CenaProduktu)
                        {
                            CenaProduktu cpu = (CenaProduktu)dataObject;
                            if (cpu.Produkt == null)
                            {
                                continue;
                            }

                            worksheet[row, 0].SetValue(cpu.Produkt.Kod);
                            worksheet[row, 1].SetValue(cpu.Produkt.Nazev);
                            worksheet[row, 2].SetValue(cpu.Produkt.Nazev2);
                            worksheet[row, 3].SetValue(cpu.Produkt.Jednotka?.Kod);
                            worksheet[row, 4].SetValue(cpu.Cena);
                            // Shows the price with three decimal places and grouping.
                            worksheet[row, 4].NumberFormat = "#,#.000";
                            worksheet[row, 5].SetValue(cpu.Produkt.MS?.Kod);
                            worksheet[row, 6].SetValue(cpu.Produkt.Typ?.Kod);
                            worksheet[row, 7].SetValue(cpu.Produkt.Typ?.Nazev);
                            worksheet[row, 8].SetValue(cpu.Produkt.SkupinaSlevy?.Kod);
                            worksheet[row, 9].SetValue(cpu.Produkt.SkupinaSlevy?.Nazev);

                            // The supplier ID number and name are filled only when the supplier is
                            // a Firma. Otherwise both cells stay empty.
                            if (cpu.Produkt.Dodavatel is Firma)
                            {
                                var dodavatel = (Firma)cpu.Produkt.Dodavatel;
                                worksheet[row, 10].SetValue(dodavatel.Ico);
                                worksheet[row, 11].SetValue(dodavatel.Nazev);
                            }

                            worksheet[row, 12].SetValue(cpu.Produkt.KodDodavatele);
                            worksheet[row, 13].SetValue(cpu.Produkt.KoeficientPreceneni);

                            row++;
                            pocet++;
                        }
                    }

                    // Only the first five columns get a fixed width. The others keep the default
                    // width.
                    worksheet.Columns[0].WidthInCharacters = 10;
                    worksheet.Columns[1].WidthInCharacters = 40;
                    worksheet.Columns[2].WidthInCharacters = 20;
                    worksheet.Columns[3].WidthInCharacters = 5;
                    worksheet.Columns[4].WidthInCharacters = 15;
                    // Saved as Xlsx whatever extension the user typed.
                    workbook.SaveDocument(sFilename, DocumentFormat.Xlsx);

                    SupervisorCore.ShowDialogMessage(
                        $"Vyexportovány ceny {pocet} produktů {Environment.NewLine} do souboru {sFilename} ");

                }
            }
        }
        /// <summary>
        /// Copies the checkbox state into the focused object's RezimVypoctuCen and into
        /// RezimUpravyCen, which also updates the grid columns. The menu is then refreshed.
        /// </summary>
        private void CheckTvorbaCen_valuechanged(object sender, EventArgs e)
        {
            if (sender is AXMenuCheckBox)
            {
                AXMenuCheckBox check = (AXMenuCheckBox)sender;

                FocusedDataObject.RezimVypoctuCen = check.Checked;
                RezimUpravyCen = check.Checked;

                PriAktualizaciMenu();
            }

        }
        #endregion

        /// <summary>
        /// Shows the three price-calculation columns (CenaZakladni, CenaPoNacteni,
        /// UpravitOProcento) only while RezimUpravyCen is true. Every other column keeps its
        /// visibility. Columns without a FieldName are skipped before IsAnyOf is called.
        /// </summary>
        public void NastavSloupceTabulky()
        {
            foreach (AXColumnBase column in TabulkaCen.Columns)
            {
                if (column.FieldName != null && column.FieldName.IsAnyOf(
                    "CenaZakladni",
                    "CenaPoNacteni",
                    "UpravitOProcento"
                    ))
                {
                    column.Visible = RezimUpravyCen;
                }
            }
        }

        /// <summary>
        /// Returns null when no viewer bound to CenyProduktu exists, or when its view is not a
        /// grid. NastavSloupceTabulky would then fail on Columns.
        /// </summary>
        public AXGridViewControl TabulkaCen
        {
            // Scans Components in order and stops at the first viewer bound to CenyProduktu, even
            // when its focused view turns out not to be a grid.
            get
            {
                foreach (var component in Components)
                {
                    if (component is AXViewerControl && ((AXViewerControl)component).FieldName == "CenyProduktu")
                    {
                        return ((AXViewerControl)component).FocusedView as AXGridViewControl;
                    }
                }
                return null;
            }
        }
    }
}
