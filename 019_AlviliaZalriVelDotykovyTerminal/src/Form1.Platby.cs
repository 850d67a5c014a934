/*
 * Handles the touch terminal's end of a work order: confirming it, taking card payment on the
 * payment terminal, finishing it through the workflow and clearing the form's order state, plus
 * the WindowsUI navigation, flyout and tile events around it. PIN opens flyout2 for the number
 * input, and an OK close of flyout2 is picked up in windowsUIView1_FlyoutHidden, which runs
 * DokoncitZL and then returns home. DokoncitZL first calls PosliDoTerminalu, which keeps a
 * per-invoice payment data space in _datovyProstorPlatby/_fakturaPlatbyOid and paid totals in
 * _platbyTerminalem, and only then runs the workflow. VycistiZL resets all of that shared state
 * together with the order's data space.
 */
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ButtonPanel;
using Alvilia.Aplikace;
using Alvilia.Win;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Form1 : XtraForm
    {
        /// <summary>
        /// Shows flyout1 with the given caption, or the default question when none is given. On Yes
        /// it puts the number input into pin mode with no callback and opens flyout2, so the rest
        /// of the flow runs when that flyout is closed.
        /// </summary>
        public void PIN(bool fakturovat, string text = null)
        {
            if (text == null)
                text = "Chcete opravdu dokončit ZL";



            flyout1.Caption = text;
            var x = UI.ShowFlyoutDialog(flyout1);

            if (x == DialogResult.Yes)
            {
                UI.ActivateDocument(numberInputDocument);
                if (numberInputDocument.Control is NumberInput input)
                {
                    input.Nastav(NumberInputEnum.pin, null);
                    UI.ActivateContainer(flyout2);
                }
            }
        }

        public void ZnovuPrihlasit()
        {
            // Re-login is refused while a save is running or while an order, frame receipt,
            // invoice or payment data space is still held, because those belong to the current
            // login.
            if (ukladam || Zakazka != null || PrijemKostry != null || faktura != null || _datovyProstorPlatby != null)
            {
                XtraMessageBox.Show(this,
                    "Nejprve dokončete nebo opusťte rozpracovaný doklad a platbu.",
                    "Nové přihlášení", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The credentials the dialog stores take effect only at the next start; the running
            // session keeps Program.CurrentLogin.
            using var dialog = new TerminalLoginForm(new TerminalLoginStore(), Program.CurrentLogin, null, false);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                XtraMessageBox.Show(this,
                    "Nové přihlašovací údaje byly uloženy. Použijí se při příštím spuštění aplikace.",
                    "Přihlášení uloženo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Payment comes before the workflow. A false result from PosliDoTerminalu means a failed
        /// save or a refused skip, and it returns before anything is finished. With no loaded
        /// invoice, a payment space left from an earlier attempt is searched again by
        /// _fakturaPlatbyOid, where null becomes 0.
        /// </summary>
        public async Task DokoncitZL(string zpusobuhrady = null)
        {

            if (faktura != null)
            {
                if (!await PosliDoTerminalu(faktura))
                    return;
            }
            else if (_datovyProstorPlatby != null)
            {
                if (!await PosliDoTerminalu(_datovyProstorPlatby.Query<FakturaVystavena>().FirstOrDefault(x=> x.Oid == (_fakturaPlatbyOid??0))))
                    return;
            }

            try
            {
                // Zakazka must be set here. Its Oid is dereferenced, and a null order ends in the
                // catch below with nothing cleared.
                await _workflow.DokoncilZL(DatovyProstorZL, Zakazka.Oid, zpusobuhrady);
                // Clearing happens only after the workflow has finished the order; if it throws, fails
                // to save it (its changes are still pending) or leaves its invoice unpaid on the
                // terminal, the order stays loaded to retry.
                if (faktura == null && DatovyProstorZL?.ChangedObjectsExist != true)
                    VycistiZL();
            }
            catch (Exception ex)
            {
                // An exception leaves every field as it was, so the user can retry the same order.
                OnException(ex);
            }
        }

        /// <summary>
        /// Returns true when completion may go on: the invoice is not paid by card, it is fully
        /// paid, or the user agrees to skip the terminal. Hiding the wait form and yielding lets
        /// the UI repaint before any dialog opens.
        /// </summary>
        public async Task<bool> PosliDoTerminalu(FakturaVystavena faktura)
        {
            SupervisorCore.HideWaitForm();
            await Task.Yield();

            try
            {
                // One data space is kept per invoice. A different Oid disposes the old space and
                // creates a new one, while the same Oid reuses it, so retries keep the objects the
                // terminal dialog changed.
                if (_fakturaPlatbyOid != faktura.Oid)
                {
                    UvolniProstorPlatby();
                    _datovyProstorPlatby = new DatovyProstor<VzajemnyZapocet>();
                    _fakturaPlatbyOid = faktura.Oid;
                }

                DatovyProstor dp = _datovyProstorPlatby;
                // The invoice is loaded inside the payment space so that dp.Save persists what the
                // terminal dialog writes to it.
                var dp_faktura = dp.Query<FakturaVystavena>().FirstOrDefault(x => x.Oid == faktura.Oid);
                if (dp_faktura == null)
                    throw new InvalidOperationException("Faktura pro platbu nebyla nalezena.");

                // Only the "KAR" payment method goes through the terminal. Any other method
                // returns true before any save.
                if (dp_faktura.ZpusobUhrady?.Kod != "KAR")
                    return true;

                // The payment state is keyed by invoice Oid and kept across retries until
                // VycistiZL clears it, so partial payments add up.
                if (!_platbyTerminalem.TryGetValue(faktura.Oid, out var stavPlatby))
                {
                    stavPlatby = new StavPlatbyTerminalu();
                    _platbyTerminalem.Add(faktura.Oid, stavPlatby);
                }


                // Gives the amount still owed, never below zero. With 1500 due after advances and
                // 1000 paid it is 500. With 1600 paid it is 0.
                var castka = Math.Max(0, dp_faktura.CastkaPoOdpoctuZalohy - stavPlatby.CelkemZaplaceno);

                // The terminal dialog opens only when something is owed and the last terminal
                // result was verified. An unverified state goes straight to the confirmation
                // below.
                if (castka > 0 && stavPlatby.VysledekOveren)
                {
                    // The terminal comes from the WorkStation row whose MachineName matches this
                    // computer.
                    var terminal = NajdiPlatebniTerminal(dp);
                    if (terminal == null)
                        return PotvrdPreskoceniPlatby("Pro tento počítač není nastaven platební terminál.");

                    // The dialog receives the shared stavPlatby, so amounts it records land in the
                    // dictionary entry used below.
                    using var dialog = VytvorDialogTerminalu(terminal, stavPlatby);

                    dialog.Castka = castka;
                    dialog.VariabilniSymbol = dp_faktura.VariabilniSymbol;
                    dialog.Doklad = dp_faktura;
                    dialog.ShowDialog(this);
                }

                // The save runs whether or not a dialog was shown. If it fails, the exception is
                // shown and false stops DokoncitZL.
                if (!dp.Save(true))
                {
                    SupervisorCore.ShowException(dp.Exception);
                    return false;
                }

                if (!stavPlatby.VysledekOveren)
                    return PotvrdPreskoceniPlatby("Výsledek operace na terminálu není potvrzen. Nejprve jej ověřte ručně na terminálu.");

                // Full payment completes without asking. 1500 paid of 1500 returns true.
                if (stavPlatby.CelkemZaplaceno >= dp_faktura.CastkaPoOdpoctuZalohy)
                    return true;

                // Tells the user the unpaid rest, formatted with two decimals, and lets them
                // decide whether to skip.
                return PotvrdPreskoceniPlatby((String)$"Platba nebyla dokončena. Zbývá uhradit {(dp_faktura.CastkaPoOdpoctuZalohy - stavPlatby.CelkemZaplaceno):N2}.");
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the user's answer becomes the result, so Yes still
                // lets the order be finished.
                SupervisorCore.LogException(ex);
                return PotvrdPreskoceniPlatby(ex.Message);
            }
        }

        /// <summary>
        /// Clearing the Oid along with disposing the space makes the next PosliDoTerminalu create a
        /// fresh space.
        /// </summary>
        private void UvolniProstorPlatby()
        {
            _datovyProstorPlatby?.Dispose();
            _datovyProstorPlatby = null;
            _fakturaPlatbyOid = null;
        }

        private static PlatebniTerminal NajdiPlatebniTerminal(DatovyProstor dp)
        {
            // Returns null when this machine has no WorkStation row or the row has no terminal.
            return dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
        }

        private static DialogPlatebniTerminal VytvorDialogTerminalu(PlatebniTerminal terminal, StavPlatbyTerminalu stavPlatby = null)
        {
            // The terminal must be non-null, because its Protocol is read. A blank protocol
            // becomes "GPE".
            return new DotykovyDialogPlatebniTerminal(stavPlatby ?? new StavPlatbyTerminalu())
            {
                Terminal = terminal,
                Protokol = string.IsNullOrWhiteSpace(terminal.Protocol) ? "GPE" : terminal.Protocol,
            };
        }

        private bool PotvrdPreskoceniPlatby(string zprava)
        {
            // Both parts are translated separately and then joined. Yes means skip the terminal.
            return ShowDialogForm(SupervisorCore.Translate(zprava) + SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?"), MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        public void PrerusitZL()
        {
            // If UlozitZL throws, VycistiZL is skipped and the order stays loaded.
            try
            {
                UlozitZL();
                VycistiZL();
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }

        void VycistiZL()
        {
            // The invoice, the paid totals and the payment space are reset first, so the next
            // order's payment starts from zero. The order's own data space is disposed after the
            // references to its objects are dropped.
            faktura = null;
            _platbyTerminalem.Clear();
            UvolniProstorPlatby();

            CenyNaPneu.Clear();
            SlevyNaPneu.Clear();
            BlokovaneProdeje.Clear();
            Prace = null;
            CastkaPneu = null;
            CastkaPrace = null;
            Zakazka = null;
            DodaciList = null;
            DatovyProstorZL?.Dispose();
            DatovyProstorZL = null;
            SlevaNaPraci = 0;
            PevnaSlevaNaPraci = false;
        }

        private void windowsUIView1_NavigatedFrom(object sender, NavigationEventArgs e)
        {
            try
            {
                // The wait window shown here is hidden at the end of windowsUIView1_NavigatedTo.
                SupervisorCore.ShowWaitWindow();
                //uložení probíhající zakázky
                if (UI.ActiveDocument == hlavickaDocument && Zakazka != null && ((bool)Zakazka?.IsNew))
                {
                    // A new order left on the header is saved only if it differs from a blank one:
                    // a real plate, a customer other than the small-customer name, or any
                    // products.
                    if (Zakazka.SPZ != "bez SPZ" || Zakazka.NazevOdberatele != drobnyOdberatelNazev || Zakazka.SkutecnostProdukty.Any())
                        DatovyProstorZL.Ulozit();
                }

                // The catalogue being left forgets its PK.
                if ((e.Document?.Control as Katalog) is Katalog katalog)
                    katalog.PK= null;

                // Going back from the order container interrupts the order (save and clear) if any
                // work item has a price list or package, or if the order is already stored. An
                // untouched new order stays loaded.
                if (e.NavigationMode == NavigationMode.FromPreviousPage && ((BaseNavigationEventArgs)e).Source == zakazkacont && DatovyProstorZL != null)
                {
                    if (Prace?.Any(x => x.VybranyCenik != null || x.Balicek !=null) == true || !Zakazka.IsNew)
                        PrerusitZL();
                }

                // Going back from the frame receipt container aborts a receipt in progress.
                if (e.NavigationMode == NavigationMode.FromPreviousPage && ((BaseNavigationEventArgs)e).Source == prijemkostryCont && PrijemKostry!=null)
                    PrijemKostry?.Prerusit();

            }
            catch (Exception ex)
            {
                OnException( ex);
            }
        }

        private void windowsUIView1_NavigatedTo(object sender, NavigationEventArgs e)
        {
            try
            {
                // The tag is the (Oid, name) pair put on catalogue tiles in
                // windowsUIView1_ContentContainerActivated. It filters the category list and sets
                // the caption.
                if (produktyKategorieDokument.Control is ProduktyKategorie && e.Tag is Tuple<int, string>)
                {
                    var tag = ((Tuple<int, string>)e.Tag);
                    ((ProduktyKategorie)produktyKategorieDokument.Control).ApplyFilerKategorie(tag.Item1);
                    produktyKategoriecont.Caption = "Katalog za kategorii - " + tag.Item2;
                }

                // Entering the order container on any document other than the header loads the
                // delivery note if none is loaded yet.
                if (e.Target == zakazkacont && e.Document != hlavickaDocument && DodaciList == null)
                    NactiDodak();

                if (e.Document?.Control is IAXNavigatable)
                    ((IAXNavigatable)e.Document.Control).NavigatedTo();
                SupervisorCore.HideWaitForm();
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }



        private void aktualizujpneumatiky()
        {
            XtraMessageBox.Show("pokus");
        }
        private void windowsUIView1_CustomDrawBackButton(object sender, CustomDrawBackButtonEventArgs e)
        {

            Rectangle r = e.ButtonInfo.Bounds;
            // Only a back button exactly 42 px wide is enlarged. Inflate(15, 20) grows each side,
            // so the width becomes 72 and the height grows by 40.
            if (r.Width == 42)
            {
                r.Inflate(15, 20);
                e.ButtonInfo.Bounds = r;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
        }

        private void zalozitzakazku_Click(object sender, TileClickEventArgs e)
        {
            // The first element's text of the clicked tile is passed to NactiZakazku with 0, and
            // the order opens only when that succeeds.
            if (NactiZakazku(0, e.Tile.Elements[0].Text))
                OtevriZakazku();

        }

        public void OtevriZakazku()
        {

            // Zakazka must be set. An order with a start date opens on the order sheet, and
            // otherwise on the header.
            UI.ActivateContainer(zakazkacont);

            if (Zakazka.DatumZahajeni.HasValue)
                UI.ActivateDocument(zakazkovyListDocument);
            else
                UI.ActivateDocument(hlavickaDocument);
        }

        private void documentManager1_ViewChanging(object sender, ViewEventArgs args)
        {

        }

        private void windowsUIView1_DocumentDeactivated(object sender, DocumentEventArgs e)
        {

        }

        private void windowsUIView1_ContentContainerDeactivated(object sender, ContentContainerEventArgs e)
        {
            // Leaving the category container releases its deferred control.
            // windowsUIView1_ControlReleasing decides whether it is disposed.
            if (e.ContentContainer == produktyKategoriecont)
            {
                UI.ReleaseDeferredLoadControl(produktyKategorieDocument);
            }

        }

        public void NavigateHome()
        {
            UI.ActivateContainer(tileContainer3);

        }



        public void ActivateNumpadFlyout(NumberInputEnum typ, object value, Action<object> afterOK)
        {
            // The value is set before Nastav so the input mode is applied to the given value.
            // afterOK goes to the number input.
            UI.ActivateDocument(numberInputDocument);
            if (numberInputDocument.Control is NumberInput input)
            {
                input.Value = value;
                input.Nastav(typ, afterOK);
                UI.ActivateContainer(flyout2);
            }
        }

        public void PraciProvedlFlyout()
        {
            UI.ActivateDocument(uzivateleDocument);
            UI.ActivateContainer(flyout3);
        }

        public void NactiBalicekFlyout()
        {

            // Zakazka must be set, because its package is loaded into the list.
            UI.ActivateDocument(balickyDocument);
            ((balickyDocument.Control as Balicky))?.NactiBalicek(Zakazka.Balicek);
            UI.ActivateContainer(flyout5);
        }

        private void windowsUIView1_FlyoutHidden(object sender, FlyoutResultEventArgs e)
        {

            // Only OK results are handled, and only while the window handle exists, which
            // BeginInvoke needs. Each action is posted so it runs after the flyout has closed,
            // with DoEvents first processing pending messages.
            if (IsHandleCreated && e.Result == DialogResult.OK)
            {

                if (UI.ActiveFlyoutContainer == flyout2)
                {
                    // An OK from flyout2 finishes the order and then goes home whatever the
                    // outcome. A failed or refused completion leaves the order loaded.
                    BeginInvoke(async () =>
                    {
                        Application.DoEvents();
                        await DokoncitZL();
                        this.NavigateHome();
                    });

                }
                if (uzivateleDocument.Control is Uzivatele && (UI.ActiveFlyoutContainer == flyout3))
                {
                    // The selected user text is read now, before posting, and handed to the
                    // completion screen afterwards.
                    var jmeno = (uzivateleDocument.Control as Uzivatele).dejtextuzivatelu();

                    BeginInvoke(() => {
                        Application.DoEvents();
                        (dokonceniZLDocument.Control as DokonceniZL)?.PrevezmiUzivatele(jmeno);
                    });
                }

                if (balickyDocument.Control is Balicky && (UI.ActiveFlyoutContainer == flyout5))
                {
                    var jmeno = (balickyDocument.Control as Balicky).dejBalicek();

                    BeginInvoke(() => {
                        Application.DoEvents();
                        (zakazkovyListDocument.Control as ZakazkovyList)?.PrevezmiBalicek(jmeno);
                    });
                }

            }

        }

        private void windowsUIView1_ContentContainerActivated(object sender, ContentContainerEventArgs e)
        {
            try
            {
                if (e.ContentContainer != null)
                {

                    // The first container with a header button image builds a mirrored copy pixel
                    // by pixel: column i takes column Width-i-1, so with width 32, column 0 gets
                    // column 31. It is cached statically and used for jinapracecont's back button.
                    if (DotykackaWinSupervisor.ReverseBackImage == null)
                    {
                        var bp = e.ContentContainer.Info.HeaderInfo.ButtonInfo.Button;
                        if (bp.Properties.Image != null)
                        {
                            var b = new Bitmap(bp.Properties.Image);
                            var backim = new Bitmap(bp.Properties.Image);
                            for (int i = 0; i < b.Width; i++)
                            {

                                for (int j = 0; j < b.Height; j++)
                                    backim.SetPixel(i, j, b.GetPixel(b.Width - i - 1, j));
                            }

                            DotykackaWinSupervisor.ReverseBackImage = backim;
                        }
                    }
                    if (e.ContentContainer == katalogcont)
                    {
                        using (var session = SupervisorCore.GetSession())
                        {
                            // Categories whose parent is named "ZL" fill tiles p1 to p12 in query
                            // order, and the loop stops after twelve. Tiles beyond the result
                            // count keep their previous content, and a missing pN tile makes First
                            // throw into OnException.
                            var q = from x in session.Query<KategorieProduktu>() where x.Parent.Nazev == "ZL" select new { oid = x.Oid, nazev = x.Nazev };
                            int i = 1;

                            foreach (var p in q)
                            {
                                var tile = katalogcont.Items.Where(x => (x.Name == "p" + i.ToString())).First();
                                tile.Tag = new Tuple<int, string>(p.oid, p.nazev);
                                tile.Elements.Clear();
                                tile.Elements.Add(new TileItemElement() { Text = p.nazev });
                                if (++i > 12) break;
                            }
                        }
                    }

                    if (e.ContentContainer == flyout3)
                    {
                        ((uzivateleDocument?.Control as Uzivatele))?.NactiUzivatele();
                    }

                    // The SVG image is removed so the mirrored bitmap shows. If no mirror has been
                    // built yet, the image is null.
                    if (e.ContentContainer == jinapracecont)
                    {
                        jinapracecont.Buttons[0].Properties.ImageOptions.SvgImage = null;
                        jinapracecont.Buttons[0].Properties.Image = DotykackaWinSupervisor.ReverseBackImage;
                    }
                }
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }

        private void p1_Click(object sender, TileClickEventArgs e)
        {

        }

        public void Dokoncit()
        {
            UI.ActivateContainer(tileContainerDokonceni);
        }

        public void Tisknout(string nazev)
        {
            this.tileContainerTisk.Caption = "TISK " + nazev;
            UI.ActivateContainer(tileContainerTisk);
        }

        /// <summary>
        /// No payment code is passed, so the workflow gets null for zpusobuhrady. These async void
        /// handlers rely on DokoncitZL catching its own exceptions.
        /// </summary>
        private async void tileBezPlatby_Click(object sender, TileClickEventArgs e)
        {
            if (DotykackaWinSupervisor.UI.ShowDialogForm("Přejete si ukončit zakázku s formou úhrady NA FAKTURU?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                await DokoncitZL();
            }
        }

        private async void tilePlatbaKartou_Click(object sender, TileClickEventArgs e)
        {
            if (DotykackaWinSupervisor.UI.ShowDialogForm("Přejete si dokončit zakázku, vystavit fakturu a zaplatit KARTOU?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Passes "KAR", the same code PosliDoTerminalu checks on the invoice to decide
                // whether to use the terminal.
                await DokoncitZL("KAR");
            }
        }

        private async void tilePlatbaHotove_Click(object sender, TileClickEventArgs e)
        {
            if (DotykackaWinSupervisor.UI.ShowDialogForm("Přejete si ukončit zakázku s platbou v HOTOVOSTI?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                await DokoncitZL("HOT");
            }
        }

        private void p2_Click(object sender, TileClickEventArgs e)
        {

        }

        private void t1_Click(object sender, TileClickEventArgs e)
        {
        }

        private void t4_Click(object sender, TileClickEventArgs e)
        {
            if (Zakazka is Zakazka z)
            {
                // Prints the invoice of the first billing entry, if there is one.
                z.Fakturace.FirstOrDefault()?.Faktura?.Vytisknout(null);
            }
        }

        private void windowsUIView1_ControlReleased(object sender, DeferredControlLoadEventArgs e)
        {

        }

        private void windowsUIView1_ControlReleasing(object sender, ControlReleasingEventArgs e)
        {
            // Controls of the listed documents are disposed on release and built again on the next
            // visit. Other documents keep their controls.
            BaseDocument[] darr = { zakazkyDocument, katalogDocument, produktyKategorieDocument, otevreneDnesniZakazkyDocument, otevreneDnesniZakazkyDocument };
            if (darr.Contains(e.Document))
                e.DisposeControl = true;
        }

        private void zakazkacont_HeaderClick(object sender, DocumentHeaderClickEventArgs e)
        {

        }



        private void windowsUIView1_BackButtonClick(object sender, BackButtonClickEventArgs e)
        {

            // Each branch sets Handled to replace the default back navigation. Printing clears
            // ZakazkaKTisku and goes home, products with no order go home, and page3 during a
            // frame receipt returns to the receipt.
            if (UI.ActiveContentContainer == tileContainerTisk && ZakazkaKTisku != null)
            {
                ZakazkaKTisku = null;
                UI.Controller.Home();
                e.Handled = true;
            }
            if (UI.ActiveContentContainer == produktycont && Zakazka == null)
            {
                UI.Controller.Home();
                e.Handled = true;
            }
            if (UI.ActiveContentContainer == page3 && PrijemKostry != null)
            {
                NavigujNaPrijemKostry();
                e.Handled= true;
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing saves and clears any open order, as leaving it would, and then returns to
            // the home tiles.
            PrerusitZL();
            NavigateHome();
        }

        public void ZakazkuNelzeOtevritDialog(bool dl = false)
        {
            if (dl)
                ShowDialogForm("Dodací list prodeje blokuje jiný uživatel. Není tak možné měnit slevu.", MessageBoxButtons.OK);
            else ShowDialogForm("Nelze zablokovat zakázku, na zakázce pracuje jiný uživatel.", MessageBoxButtons.OK);
        }
        public DialogResult ShowDialogForm(string dotaz, MessageBoxButtons buttons)
        {
            // flyout4 is reused for every question. Caption and buttons are set on each call, and
            // the modal flyout's result is returned.
            flyout4.Action = new FlyoutAction() { Caption = dotaz };
            flyout4.FlyoutButtons = buttons;
            return UI.ShowFlyoutDialog(flyout4);
        }

        private void pageKatalogCely_ButtonClick(object sender, ButtonEventArgs e)
        {

        }

        private void pageKatalogCely_ButtonChecked(object sender, ButtonEventArgs e)
        {



            // Toggles the in-stock-only filter on the active catalogue.
            if (UI.ActiveDocument?.Control is Katalog k)
                k.PouzeSkladem = !k.PouzeSkladem;

        }

        private void UI_ContentContainerActionCustomization(object sender, ContentContainerActionCustomizationEventArgs e)
        {

        }

        private void UI_QueryControl(object sender, QueryControlEventArgs e)
        {

        }
    }
}
