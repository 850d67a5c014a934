/*
 * Adds inventory actions to the stock-inventory document form and implements several of them.
 * These actions fill actual quantities from mobile scanner data, shift surpluses between storage
 * locations, and move rows into a new inventory document. GenerujMenu creates the buttons and
 * binds their click handlers. Each handler works on the current document from Doklad and uses
 * SupervisorCore dialogs for messages and confirmations. The mobile import and the location
 * adjustment edit rows in the form's own data space. The split opens a separate data space, moves
 * rows there by Oid and saves it on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public partial class FormDokladInventuraZasob : FormDoklad<InventuraZasob>
    {
        /// <summary>
        /// Buttons created and configured in GenerujMenu; TlacitkoVytvorPrijemku is only assigned
        /// when the surplus-by-receipt setting is on, otherwise it stays null.
        /// </summary>
        private Torravio.Framework.Application.AXMenuButton TlacitkoNastavSoupis;
        private Torravio.Framework.Application.AXMenuButton TlacitkoAktualizujSoupis;
        private Torravio.Framework.Application.AXMenuButton TlacitkoNactiZustatky;
        private Torravio.Framework.Application.AXMenuButton TlacitkoNactiZMobilu;
        private Torravio.Framework.Application.AXMenuButton TlacitkoUpravLokace;
        private Torravio.Framework.Application.AXMenuButton TlacitkoVytvorVydejku;
        private Torravio.Framework.Application.AXMenuButton TlacitkoVytvorPrijemku;
        private Torravio.Framework.Application.AXMenuButton TlacitkoRozdelInventuru;
        private Torravio.Framework.Application.AXMenuButton TlacitkoRozdilovaInventura;

        public FormDokladInventuraZasob(Torravio.Framework.AXFormTask task = null) : base(task)
        {

        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // PridejTlacitkoAkce adds top-level actions, while the buttons further down go into
            // the dropdown of further actions through PridejTlacitkoDoZavesnehoMenuDalsichAkci.
            TlacitkoNastavSoupis = this.PridejTlacitkoAkce("Načíst soupis podle skladové evidence", this.TlacitkoNastavSoupis_Clicked, null);
            TlacitkoNastavSoupis.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoNastavSoupis.ImageName = "New";

            TlacitkoNastavSoupis.Enabled = true;

            TlacitkoNactiZMobilu = this.PridejTlacitkoAkce("Doplnit soupis dle mobilního skladníka", this.TlacitkoNactiZustatkyMobile_Clicked, null);
            TlacitkoNactiZMobilu.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoNactiZMobilu.ImageName = "Download";
            TlacitkoNactiZMobilu.Enabled = true;

            TlacitkoVytvorVydejku = this.PridejTlacitkoAkce("Vytvořit výdejku na rozdíly", this.TlacitkoVytvorVydejku_Clicked, null);
            TlacitkoVytvorVydejku.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoVytvorVydejku.ImageName = "Forward";
            TlacitkoVytvorVydejku.Enabled = true;
            // When inventory surpluses are booked by a receipt, the issue-slip button is
            // relabelled to cover only shortages and a separate receipt button is added, created
            // disabled.
            if (SupervisorKlasikCore.Nastaveni.InventurniPrebytkyPrijemkou == true)
            {
                TlacitkoVytvorVydejku.Caption = "Vytvořit výdejku na úbytky";
                TlacitkoVytvorPrijemku = this.PridejTlacitkoAkce("Vytvořit příjemku na přebytky", this.TlacitkoVytvorPrijemku_Clicked, null);
                TlacitkoVytvorPrijemku.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Menu;
                TlacitkoVytvorPrijemku.ImageName = "Forward";
                TlacitkoVytvorPrijemku.Enabled = false;
            }

            TlacitkoAktualizujSoupis = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Aktualizovat soupis podle skladové evidence", this.TlacitkoAktualizujSoupis_Clicked, null);
            TlacitkoAktualizujSoupis.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.None;
            TlacitkoAktualizujSoupis.ImageName = "Wizard";
            TlacitkoAktualizujSoupis.Enabled = true;

            TlacitkoNactiZustatky = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Aktualizovat skladové ceny a zůstatky", this.TlacitkoNactiZustatky_Clicked, null);
            TlacitkoNactiZustatky.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Context;
            TlacitkoNactiZustatky.ImageName = "Build";
            TlacitkoNactiZustatky.Enabled = true;

            TlacitkoUpravLokace = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Upravit zjištěné množstvi na lokacích", this.TlacitkoUpravLokace_Clicked, null);
            TlacitkoUpravLokace.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Context;
            TlacitkoUpravLokace.Enabled = true;


            TlacitkoRozdilovaInventura = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Oddělit rozdílové položky", this.TlacitkoOddelRozdily_Clicked, null);
            TlacitkoRozdilovaInventura.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Context;
            TlacitkoRozdilovaInventura.ImageName = "";
            TlacitkoRozdilovaInventura.Enabled = true;

            TlacitkoRozdelInventuru = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Oddělit označené položky", this.TlacitkoOddelOznacene_Clicked, null);
            TlacitkoRozdelInventuru.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Context;
            TlacitkoRozdelInventuru.ImageName = "";
            TlacitkoRozdelInventuru.Enabled = true;
        }

        private void TlacitkoNactiZustatkyMobile_Clicked(object sender, EventArgs e)
        {
            NactiZustatkyZMobilu();
        }

        /// <summary>
        /// Requires a current document with a warehouse. It aggregates the mobile records in
        /// RadkyUzivatele per location, product and series, and writes the result into
        /// MnozstviSkutecne of matching rows, creating rows where none match. It then saves the
        /// document, reloads prices and balances, and sets NactenoZMobilu.
        /// </summary>
        private void NactiZustatkyZMobilu()
        {
            InventuraZasob ik = this.Doklad;
            if (ik != null)
            {
                Sklad skladInventury = ik.SkladInventury;
                if (skladInventury == null)
                {
                    SupervisorCore.ShowDialogMessage("Nezadán sklad inventury");
                    return;
                }

                // RadkyUzivatele holds the mobile records; when it is empty nothing is changed and
                // only a message is shown.
                if (ik.RadkyUzivatele.Any() == true)
                {
                    if (SupervisorCore.ShowDialogMessage("Na řádcích inventury bude skutečnost přepsána načteným množstvím (nenulovým) z mob. skladníka. Přejete si pokračovat?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                    {
                        SupervisorCore.ShowWaitWindow("Aktualizuji soupis podle dat z mobilu ...");

                        // Row change events and data-space tracking stay suspended for the whole
                        // bulk update and are resumed together after the loop.
                        ik.Radky.SuspendChangedEvents();
                        DatovyProstor.SuspendTrackingChanges();

                        // The package setting decides which per-package total becomes the actual
                        // quantity: Max takes the largest, any other value takes the smallest.
                        bool nactiJenMaximalni = false;
                        if (SupervisorKlasikCore.Nastaveni.InventuraBalikuMaxMin == InventuraZjisteneMnozstviBaleniEnum.Max)
                        {
                            nactiJenMaximalni = true;
                        }

                        // Two-stage grouping. First, quantities are summed per location, product,
                        // series and package. Then those package sums are grouped per location,
                        // product and series, keeping their min and max. Example: product A at
                        // location L with package B1 records 2+3 and package B2 record 7 gives
                        // sums 5 and 7, so min 5 and max 7.
                        var seskupeno = from ru in ik.RadkyUzivatele
                                        group ru by new { lokace = ru.Lokace?.Oid, produkt = ru.Produkt?.Oid, serie = ru.Serie?.Oid, baleni = ru.Baleni?.Oid } into ruGroup
                                        select new { ruGroup.Key.lokace, ruGroup.Key.produkt, ruGroup.Key.serie, ruGroup.Key.baleni, mnozstvi = ruGroup.Sum(y => y.Mnozstvi) } into souhrn
                                        group souhrn by new { souhrn.lokace, souhrn.produkt, souhrn.serie } into mnozstviGroup
                                        select new { lokace = mnozstviGroup.Key.lokace, produkt = mnozstviGroup.Key.produkt, serie = mnozstviGroup.Key.serie, mnozstviMin = mnozstviGroup.Min(y => y.mnozstvi), mnozstviMax = mnozstviGroup.Max(y => y.mnozstvi) };

                        // Only groups whose largest package sum is positive are imported, matching
                        // the confirmation text about nonzero quantities.
                        foreach (var ru in seskupeno.Where(x => x.mnozstviMax > 0))
                        {
                            // Groups with neither a product nor a series cannot identify a row and
                            // are skipped.
                            if (!((ru.produkt ?? 0) > 0 || (ru.serie ?? 0) > 0))
                                continue;

                            // A null product key fails the > 0 test, so p is null and the location
                            // fallbacks below that depend on it are skipped.
                            Produkt? p = ru.produkt > 0 ? ik.Session.GetObjectByKey<Produkt>(ru.produkt) : null;
                            
                            int lokaceOid = 0;
                            // In a warehouse without locations lokaceOid stays 0, so only rows
                            // without a location can match. Otherwise the location is taken from
                            // the mobile record, then the manufacturer's default location, then
                            // the product's default location, then the warehouse default storage
                            // place. A candidate is used only when it belongs to this warehouse.
                            if (skladInventury.MaLokace == true)
                            {
                                lokaceOid = ru.lokace ?? 0;
                                if ((lokaceOid == 0) && (p?.Vyrobce != null))
                                {
                                    UlozneMisto? ml = p.Vyrobce.VychoziLokace;
                                    if ((ml != null) && (ml.Sklad == skladInventury))
                                        lokaceOid = ml.Oid;
                                }

                                if (lokaceOid == 0)
                                {
                                    UlozneMisto? mlp = p?.VychoziLokace;
                                    if ((mlp != null) && (mlp.Sklad == skladInventury))
                                        lokaceOid = mlp.Oid;
                                }

                                if (lokaceOid == 0)
                                {
                                    UlozneMisto? vul = skladInventury.VychoziUlozneMisto;
                                    if ((vul != null) && (vul.Sklad == skladInventury))
                                        lokaceOid = vul.Oid;
                                }
                            }

                            // A row matches when location, product and series all agree. A null
                            // reference on the row matches a missing or zero key, so a series-only
                            // group matches rows that have no product.
                            RadekInventuryZasob? rz = ik.Radky.FirstOrDefault(x =>
                            (((x.Lokace == null && lokaceOid == 0) || (x.Lokace != null && x.Lokace.Oid == lokaceOid)) &&
                            ((x.Produkt == null && (ru.produkt ?? 0) == 0) || (x.Produkt != null && x.Produkt.Oid == ru.produkt)) &&
                            ((x.Serie == null && (ru.serie ?? 0) == 0) || (x.Serie != null && x.Serie.Oid == ru.serie))));

                            if (rz == null)
                            {
                                // New rows are created in the form's data space, and their
                                // product, series and location are loaded by key from the row's
                                // own session.
                                rz = new RadekInventuryZasob(this.DataSpace) { Inventura = ik };
                                if (ru.produkt > 0)
                                    rz.Produkt = rz.Session.GetObjectByKey<Produkt>(ru.produkt);
                                if (ru.serie > 0)
                                    rz.Serie = rz.Session.GetObjectByKey<Serie>(ru.serie);
                                if (lokaceOid > 0)
                                    rz.Lokace = rz.Session.GetObjectByKey<UlozneMisto>(lokaceOid);

                                rz.Sklad = skladInventury;
                            }
                            // The value replaces the existing actual quantity; it is not added to
                            // it.
                            if (nactiJenMaximalni)
                                rz.MnozstviSkutecne = ru.mnozstviMax;
                            else
                                rz.MnozstviSkutecne = ru.mnozstviMin;
                        }

                        // Tracking resumes with false after the bulk edit, and then validations
                        // and the totals CelkemChybi, CelkemNadbyva and Rozdil are refreshed so
                        // the form shows the new quantities.
                        ik.Radky.ResumeChangedEvents();
                        DatovyProstor.ResumeTrackingChanges(false);
                        ik.DejValidace<InventuraZasobValidace>();
                        ik.TriggerPropertyChanged(nameof(ik.CelkemChybi));
                        ik.TriggerPropertyChanged(nameof(ik.CelkemNadbyva));
                        ik.TriggerPropertyChanged(nameof(ik.Rozdil));

                        // The document is validated and saved before prices and balances are
                        // reloaded by NactiCenyAZustatky.
                        ik.ForceObjectValidation();
                        ik.ForceObjectSaving();

                        SupervisorCore.HideWaitForm();


                        SupervisorCore.ShowWaitWindow("načítám aktuální ceny a zůstatky ...");
                        ik.NactiCenyAZustatky();
                        SupervisorCore.HideWaitForm();

                        ik.NactenoZMobilu = true;
                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nenalezena žádna data z mobilu");
                }
            }
        }



        /// <summary>
        /// Moves surplus quantity to shortage rows of the same product in the same warehouse at
        /// other locations. The total actual quantity stays the same; only its split between
        /// locations changes. Any exception is shown to the user, and the finally block always
        /// hides the wait window.
        /// </summary>
        private void TlacitkoUpravLokace_Clicked(object sender, EventArgs e)
        {
            try
            {
                InventuraZasob ik = this.Doklad;
                if (ik != null)
                {
                    if (ik.SkladInventury == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nezadán sklad inventury");
                    }
                    else
                    {
                        // Rows with any nonzero difference are candidates; the list is taken once
                        // before the moves start.
                        var vse = ik.Radky.Where(x => x.Rozdil != 0).ToList();
                        if (vse.Any())
                        {
                            if (SupervisorCore.ShowDialogMessage("Bude upravena skutečnost na lokacích (+/-). Přejete si pokračovat?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                            {
                                SupervisorCore.ShowWaitWindow("Upravuji lokace");

                                // Descending order handles the largest surpluses first. Shortage
                                // rows also pass through this loop, but their non-positive
                                // rozdilPlus blocks any move.
                                foreach (var rp in vse.OrderByDescending(x => x.Rozdil))
                                {
                                    // The arithmetic runs in decimal and converts back to double
                                    // only when writing MnozstviSkutecne.
                                    decimal rozdilPlus = Convert.ToDecimal(rp.Rozdil);

                                    // Surpluses are moved only to shortage rows of the same
                                    // product in the same warehouse on a different location. The
                                    // rows are read again for each surplus row, so shortages
                                    // filled earlier drop out.
                                    var v2 = ik.Radky.Where(x => x.Rozdil < 0 && (x.Sklad.Oid == rp.Sklad.Oid && x.Lokace.Oid != rp.Lokace.Oid) && x.Produkt?.Oid == rp.Produkt?.Oid).ToList();
                                    foreach (var rm in v2)
                                    {
                                        if (rozdilPlus > decimal.Zero)
                                        {
                                            // Each step moves the smaller of the remaining
                                            // shortage and the remaining surplus. Example: a
                                            // surplus of 5 with shortages of -3 and -4 moves 3 and
                                            // then 2. The surplus row drops by 5 and the shortages
                                            // end at 0 and -2.
                                            decimal vm = Math.Min(-Convert.ToDecimal(rm.Rozdil), rozdilPlus);
                                            rp.MnozstviSkutecne -= Convert.ToDouble(vm);
                                            rm.MnozstviSkutecne += Convert.ToDouble(vm);
                                            rozdilPlus -= vm;
                                            if (rozdilPlus <= decimal.Zero)
                                                break;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezeny žádné lokace s přebytkem");
                        }
                    }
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


        #region rozdeleni inevntury 

        /// <summary>
        /// Collects the Oids of all rows with a nonzero difference and, after confirmation, moves
        /// them into a new inventory through RozdelInventuru.
        /// </summary>
        private void TlacitkoOddelRozdily_Clicked(object sender, EventArgs e)
        {
            InventuraZasob ik = this.Doklad;
            if (ik != null)
            {
                var seznamOidu = ik.Radky.Where(x => x.Rozdil != 0).Select(x => x.Oid).ToList();
                int pocet = seznamOidu.Count();
                if (pocet == 0)
                {
                    SupervisorCore.ShowDialogMessage("Žádné rozílové řádky");
                }
                else
                {

                    InventuraZasob? ikz = this.Doklad;
                    if (ikz != null)
                    {
                        // Splitting is refused once an issue slip exists for the document.
                        if (ikz.Vydejka != null)
                        {
                            SupervisorCore.ShowDialogMessage($"Na inventuru {ikz.Cislo} je již vytvořena výdejka.", "", AXDialogButtons.OK);
                        }
                        else if (SupervisorCore.ShowDialogMessage($"Bude vytvořena nová inventura{Environment.NewLine}a bude do ní přesunuto {pocet} řádků s rozdíly. Přejete si pokračovat?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                        {
                            RozdelInventuru(ikz, seznamOidu);
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Moves the rows selected in the grid bound to the Radky field into a new inventory, with
        /// the same issue-slip check and confirmation as the difference split.
        /// </summary>
        private void TlacitkoOddelOznacene_Clicked(object sender, EventArgs e)
        {
            List<int> seznamOidu = new List<int>();
            int pocet = 0;
            // The grid is found by scanning the form's components for a viewer whose FieldName is
            // Radky and whose focused view is a grid.
            foreach (object c in this.Components)
            {
                if (c is Torravio.Framework.Application.AXViewerControl viewerControl && viewerControl.FieldName == "Radky")
                {
                    if (viewerControl.FocusedView is Torravio.Framework.Application.AXGridViewControl gridControl)
                    {
                        var selected = gridControl.SelectedObjects;
                        // pocet counts all selected objects and is used in the confirmation text,
                        // while only RadekInventuryZasob objects add their Oid to the list.
                        pocet = selected.Count;
                        foreach (var os in selected)
                        {
                            if (os is RadekInventuryZasob rz)
                            {
                                seznamOidu.Add(rz.Oid);
                            }
                        }
                    }
                }
            }

            if (pocet == 0)
            {
                SupervisorCore.ShowDialogMessage("Žádné vybrané řádky");
            }
            else
            {

                InventuraZasob? ikz = this.Doklad;
                if (ikz != null)
                {
                    if (ikz.Vydejka != null)
                    {
                        SupervisorCore.ShowDialogMessage($"Na inventuru {ikz.Cislo} je již vytvořena výdejka.", "", AXDialogButtons.OK);
                    }
                    else if (SupervisorCore.ShowDialogMessage($"Bude vytvořena nová inventura{Environment.NewLine}a bude do ní přesunuto {pocet} vybraných řádků. Přejete si pokračovat?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                    {
                        RozdelInventuru(ikz, seznamOidu);
                    }
                }

            }
        }


        /// <summary>
        /// Creates a new inventory in the same document series and re-parents the listed rows to
        /// it. The new data space is disposed by the using block after the save. The form's own
        /// document is not reloaded here.
        /// </summary>
        private void RozdelInventuru(InventuraZasob zInventury, List<int> listOidRadku)
        {
            // The new data space has its own session. The series, rows, warehouse and source
            // document are all fetched into that session by Oid, so every object assigned to the
            // new inventory belongs to the same session.
            using (DatovyProstor<InventuraZasob> prostor = new DatovyProstor<InventuraZasob>(null, true))
            {
                SupervisorCore.ShowWaitWindow("Rozděluji inventuru ...");

                try
                {
                    var ik = (InventuraZasob)Alvilia.Aplikace.Doklad.Poridit<InventuraZasob>(prostor.Session.GetObjectByKey<RadaDokladu>(zInventury.Rada.Oid), 0);
                    if (ik != null)
                    {
                        //inventura
                        ik.Datum = zInventury.Datum;
                        // The new document gets the source date and a description that names the
                        // source inventory.
                        ik.Popis = $"Odděleno z inventury {zInventury.ThisString}";

                        prostor.SuspendTrackingChanges();

                        // The source rows are filtered by the given Oids. Each row is reloaded in
                        // the new session and reassigned there, which moves it rather than copying
                        // it.
                        foreach (RadekInventuryZasob rz in zInventury.Radky.Where(x => listOidRadku.Contains(x.Oid)))
                        {
                            RadekInventuryZasob rz2 = prostor.Session.GetObjectByKey<RadekInventuryZasob>(rz.Oid);
                            rz2.Inventura = ik;
                        }

                        // System state and warehouse are copied, and VyclenenoZInventury links the
                        // new inventory back to its source.
                        ik.SystemovyStav = zInventury.SystemovyStav;
                        if (zInventury.SkladInventury != null)
                            ik.SkladInventury = prostor.Session.GetObjectByKey<Sklad>(zInventury.SkladInventury.Oid);

                        ik.VyclenenoZInventury = prostor.Session.GetObjectByKey<InventuraZasob>(zInventury.Oid);

                        prostor.ResumeTrackingChanges(false);

                        // The Datum change is raised once tracking has resumed.
                        ik.TriggerPropertyChanged(nameof(ik.Datum));
                        // A failed save throws the data space's exception, which the catch below
                        // shows to the user; nothing is kept in that case.
                        if (prostor.Save(true) == false)
                            throw prostor.Exception;

                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage($"Řádky byly přesunuty{Environment.NewLine}do nové inventury č.{ik.Cislo}", "", AXDialogButtons.OK);
                    }
                    else
                        throw new Exception("Nezdařilo se vytvoření Inventurniho dokladu");
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                // The wait window is hidden again here, so it also closes after an exception.
                SupervisorCore.HideWaitForm();
            }
        }
        #endregion
    }
}
