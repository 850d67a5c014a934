/*
 * Sets up the application's ribbon window in one of two modes, chosen by the constructor's
 * isMainForm flag. The main-form path applies global DevExpress settings, fills captions from the
 * logged-in user, role and settings, registers itself as SupervisorWin.MainForm and turns on page
 * reordering. The other path strips the ribbon down for a single hosted form, with its own icon
 * and a handler for SupervisorCore.ViceCarovychKoduNacteno. Both paths translate item captions,
 * end initialization and then add the optional form. The remaining handlers manage the page
 * right-click menu, page moves, saving open tasks for the next start, closing all containers and
 * passing focus to the active container.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Skins;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraSplashScreen;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Alvilia.Aplikace;
using Torravio.Framework;
using Torravio.Win;
using Torravio.Win.Controls;
using Torravio.Framework.Application;
using Torravio.Win.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors.Repository;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Standardní formulář.
    /// </summary>
    public partial class AXFormHlavniRibbon : RibbonForm, IAXWinMainForm, IAXDocumentManager
    {
        /// <summary>
        /// Konstruktor standardního formuláře.
        /// </summary>
        public AXFormHlavniRibbon(bool isMainForm = false, AXForm form = null)
        {
            // These WindowsFormsSettings values are static and process-wide, so every form opened
            // later shares them, not just this one; they are set before InitializeComponent
            // creates the controls.
            WindowsFormsSettings.SvgImageRenderingMode = DevExpress.Utils.Svg.SvgImageRenderingMode.HighQuality;
            WindowsFormsSettings.FormThickBorder = false;
            SupervisorKlasikCore.NahravatSoubory = true;

            RibbonControl.AllowSystemShortcuts = false;

            // Raises the DevExpress paint API diagnostics level to Throw for the whole process.
            WindowsFormsSettings.ForcePaintApiDiagnostics(DevExpress.Utils.Diagnostics.PaintApiDiagnosticsLevel.Throw, null);

            WindowsFormsSettings.UseAdvancedFilterEditorControl = DevExpress.Utils.DefaultBoolean.True;

            IsMainForm = isMainForm;
            InitializeComponent();
            // Key tips and Alt/F10 menu activation are all switched off, so these keys are not
            // taken over by the ribbon.
            ribbon.AllowKeyTips = false;
            ribbon.Manager.UseF10KeyForMenu = false;
            ribbon.Manager.UseAltKeyForMenu = false;

            DatoveZdrojeNastenky.IsLoadingEnabled = false;

            // The barSubItemRezim menu is visible only when SupervisorCore.IsRunByProgrammer is
            // true.
            if (!SupervisorCore.IsRunByProgrammer)
            {
                barSubItemRezim.Visibility = BarItemVisibility.Never;
            }

            FormClosing += AXFormHlavniRibbon_FormClosing;
            Ribbon.SelectedPageChanged += Ribbon_SelectedPageChanged;
            ribbon.SelectedPageChanging += Ribbon_SelectedPageChanging;
            ribbon.ShowCustomizationMenu += Ribbon_ShowCustomizationMenu;
            Activated += AXFormHlavniRibbon_Activated;
            Deactivate += AXFormHlavniRibbon_Deactivate;
            FormClosed += AXFormHlavniRibbon_FormClosed;
            UpdateStatusBar();
            // The null-conditional makes missing user settings count as false, so compact mode is
            // only on when the setting exists and is true.
            NastavCompactUIMode(AplikaceHelper.NastaveniUzivatele?.ViceInformaciNaObrazovce == true);
            // Only the main form subscribes to ValidaceSestaveni.MenuUlozeno, shows the tray icon
            // and sets user, language and alert items.
            if (isMainForm)
            {
                ValidaceSestaveni.MenuUlozeno += ValidaceSestaveni_MenuUlozeno;
                // When IsAsSkype is set, a tray icon with a single Exit entry is shown, wired to
                // exitclicked.
                if (IsAsSkype)
                {
                    notifyIcon1.Visible = true;
                    ContextMenuStrip strip = new ContextMenuStrip();
                    strip.Items.Add("Exit", null, new EventHandler(exitclicked));
                    notifyIcon1.ContextMenuStrip = strip;
                }
                barButtonNastaveni.Caption = SupervisorCore.Translate(barButtonNastaveni.Caption);

                // This branch reads NastaveniUzivatele without a null check, so the main form
                // needs user settings to be loaded. The language menu takes the SVG of the
                // matching language button; a code other than en, pl, de or nl keeps the designer
                // image.
                if (AplikaceHelper.NastaveniUzivatele.Jazyk == "en") barmenujazyk.ImageOptions.SvgImage = barButtonItem28.ImageOptions.SvgImage;
                if (AplikaceHelper.NastaveniUzivatele.Jazyk == "pl") barmenujazyk.ImageOptions.SvgImage = barButtonItem29.ImageOptions.SvgImage;
                if (AplikaceHelper.NastaveniUzivatele.Jazyk == "de") barmenujazyk.ImageOptions.SvgImage = barButtonItem32.ImageOptions.SvgImage;
                if (AplikaceHelper.NastaveniUzivatele.Jazyk == "nl") barmenujazyk.ImageOptions.SvgImage = barButtonItem33.ImageOptions.SvgImage;

                Icon = Supervisor.GetAppIcon();
                // A new Bitmap is built from the app image for the ribbon, separate from the Icon
                // set just above.
                Ribbon.ApplicationIcon = new Bitmap(Supervisor.GetAppImage());
                UpdateStatusText();
                ribbon.IsMainForm = true;
                UpdateImages();
                UpdateSideMenu();
                Navigation.AllowTransitionAnimation = AplikaceHelper.NastaveniUzivatele.PouzivatAnimace ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
                // The caption stays null when UcetniRok.AktualniRok is null.
                aktualniRokMenu.Caption = UcetniRok.AktualniRok?.Nazev;
                UpdateAlerts();
                UpdateFullText();
                ribbon.PageButtonClick += ribbon_PageButtonClick;
                ribbon.RibbonStyle = GetRibbonStyle();

                // ripbon
                Ribbon.ApplicationCaption = "TORRAVIO ERP";
                // Registering here lets other code reach this window through
                // SupervisorWin.MainForm.
                SupervisorWin.MainForm = this;
                WindowState = FormWindowState.Maximized;

                ribbon.AllowCustomization = false;
                ribbon.AllowPageReorder = true;
                // Users may drag only AXRibbonToolbarPage pages; other pages keep their place.
                ribbon.PageCanBeReordered = (page) => page is AXRibbonToolbarPage;
                ribbon.ShowToolbarCustomizeItem = false;
                ribbon.RibbonCaptionAlignment = RibbonCaptionAlignment.Right;
                // User captions are filled only when someone is logged in; otherwise the designer
                // captions remain, apart from translation below.
                if (Uzivatel.PrihlasenehyUzivatel != null)
                {
                    barHeaderItem1.Caption = "Nastavení uživatele: " + Uzivatel.PrihlasenehyUzivatel.Name;
                    barButtonItemUzivatel.Caption = Uzivatel.PrihlasenehyUzivatel.ThisString;
                    // A subject that is null, or whose ThisString is null, empty or whitespace, is
                    // shown as "bez subjektu".
                    if (Uzivatel.PrihlasenehyUzivatel.Subjekt == null || string.IsNullOrWhiteSpace(Uzivatel.PrihlasenehyUzivatel.Subjekt.ThisString))
                    {
                        barStaticItem1.Caption = "bez subjektu";
                    }
                    else
                    {
                        barStaticItem1.Caption = Uzivatel.PrihlasenehyUzivatel.Subjekt.ThisString;
                    }
                    if (Role.RolePrihlasenehouzivatele == null)
                    {
                        barStaticItem2.Caption = "nemá roli";
                    }
                    else
                    {
                        barStaticItem2.Caption = Role.RolePrihlasenehouzivatele.Nazev;
                    }
                }

                Ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Above;
                Ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
                ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.True;

                ribbon.Manager.EditorKeyDown += Manager_EditorKeyDown;

                DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += Default_StyleChanged;


                // úpravy pro dotykové zařízení
                if (SupervisorKlasikWin.NastaveniProgramu.Vzhled.StylProgramu == NastaveniVzhledu.StylRibonuEnum.TouchDevice)
                {
                    AXSpinEdit.IsTouch = true;
                    ribbon.AllowCustomization = false;
                    ShowIcon = true;
                    ribbon.ShowToolbarCustomizeItem = false;
                    ribbon.OptionsTouch.ShowTouchUISelectorInQAT = false;
                    uzivatelMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    barButtonNastaveni.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    barButtonItemUzivatel.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    barHledani.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
            else
            {
                // ripbon
                Ribbon.CaptionBarItemLinks.Clear();
                // Only non-main forms react to ViceCarovychKoduNacteno; the handler is
                // vicecarovychkodu below.
                SupervisorCore.ViceCarovychKoduNacteno += vicecarovychkodu;

                Navigation.AllowTransitionAnimation = DevExpress.Utils.DefaultBoolean.False;
                Ribbon.AllowContentChangeAnimation = DevExpress.Utils.DefaultBoolean.False;

                ribbon.AllowCustomization = false;

                // For a FormData whose DataType has metadata with an image name, the window icon
                // comes from that SVG URI. SvgImage is cleared first so the URI is the icon
                // source.
                if (form is FormData formData)
                {
                    var imgName = SupervisorCore.GetMetadata(formData.DataType)?.GetImageName();
                    if (imgName != null)
                    {
                        IconOptions.SvgImage = null;
                        IconOptions.ImageUri = Torravio.Framework.SvgImagesHelper.ToSvgUri(imgName);
                    }
                }

                ribbon.ShowToolbarCustomizeItem = false;
                ribbon.OptionsTouch.ShowTouchUISelectorInQAT = false;
                if (form is FormEditovatelneData)
                {
                    // FormEditovatelneData windows get a caption font four steps larger.
                    barAndDockingController1.AppearancesRibbon.FormCaption.FontSizeDelta = 4;
                }
                uzivatelMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                Ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;

                skinRibbonGalleryBarItem1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                barButtonNastaveni.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                barButtonItemUzivatel.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                barButtonItem2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

                Shown += AXFormHlavniRibbon_Shown;
            }

            Navigation.GotFocus += NavigationFrame1_GotFocus;
            GotFocus += AXFormHlavniRibbon_GotFocus;
            // Every ribbon item caption is passed through SupervisorCore.Translate. The hint is
            // set from the translated caption, so hints equal captions.
            foreach (BarItem item in ribbon.Items)
            {
                item.Caption = SupervisorCore.Translate(item.Caption);
                item.Hint = SupervisorCore.Translate(item.Caption);
            }


            // konec

            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTrackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Navigation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
            // Layout resumes only after every property above is set, so the ribbon is laid out
            // once with its final configuration.
            this.ResumeLayout(false);
            this.PerformLayout();

            SupervisorCore.ShowTime("ribbon initialized");

            // The optional form is added only after the ribbon is fully initialized and laid out.
            if (form != null)
            {
                AddForm(form);
            }
        }

        private void AXFormHlavniRibbon_Shown(object sender, EventArgs e)
        {
        }

        void NotifyIcon_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
        }
        /// <summary>
        /// Walks down the chain of ActiveControl properties while each one is itself a container.
        /// It returns the innermost focused control, or null when a level has no active control.
        /// </summary>
        private Control GetActiveControl(IContainerControl parent)
        {
            if (parent.ActiveControl is IContainerControl containerControl)
                return GetActiveControl(containerControl);
            else
                return parent.ActiveControl;
        }
        /// <summary>
        /// Acts only when the focused control's grandparent is an AXGridControl whose
        /// DataField.Form is a FormDoklad. The received string becomes the filter text of the first
        /// AXLookupColumn whose DataType is Produkt, and a search is started on it. When no such
        /// view or column exists, nothing happens.
        /// </summary>
        private void vicecarovychkodu(string sender)
        {
            if (GetActiveControl(this)?.Parent?.Parent is AXGridControl gc)
                if (gc.DataField?.Form is FormDoklad)
                {
                    var view = gc.FocusedView as AXGridView;
                    AXLookupColumn lc;
                    if (view != null)
                    {
                        var prodAxColumn = view.GetAXColumns()
                            .FirstOrDefault(x => x.AXColumn is AXLookupColumn && x.AXColumn.DataType == typeof(Produkt))
                            ?.AXColumn;
                        if ((lc = prodAxColumn as AXLookupColumn) != null)
                        {
                            // BeginInvoke runs the search after the current message has been
                            // handled, and DoEvents first processes pending messages before the
                            // filter is applied.
                            BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                            {
                                Application.DoEvents();
                                lc.FilterText = sender.ToString();
                                ChovaniAplikace.VyhledejData(lc, typeof(Produkt), null);
                            }));
                        }
                    }
                }
        }

        /// <summary>
        /// Skipped while the form is being disposed or while MoveRibbonPage removes and reinserts a
        /// page. This keeps those temporary changes from calling OnPageChanged or being cancelled.
        /// </summary>
        private void Ribbon_SelectedPageChanging(object sender, RibbonPageChangingEventArgs e)
        {
            if (isDisposingRibbonForm || isReorderingRibbonPages)
                return;

            // OnPageChanged runs even when the change is then cancelled below.
            OnPageChanged(e.Page);

            if (e.Page is AXRibbonToolbarPage page)
            {
                // když už byla záložka zavřena
                if (!ribbon.Pages.Contains(page) ||
                    (page.FormContainer?.FormContainer is UlohaContainerWithRibbon container && container.ToolbarPage != page))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void AXFormHlavniRibbon_GotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Right-clicking an AXBarButtonItem replaces the menu with a dialog showing the item's
        /// delegates and SourceCode. A right-click on another item leaves the default menu as it
        /// is. A click with no item link builds a custom menu of page actions.
        /// </summary>
        private void Ribbon_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
        {
            if (e.Link != null)
            {
                if (e.Link?.Item is AXBarButtonItem b)
                {
                    e.CustomizationMenu.ClearLinks();
                    SupervisorCore.ShowDialogMessageAdv(b.AXMenuItem.GetClickedDelegates() + Environment.NewLine + b.AXMenuItem.SourceCode);
                }
            }
            else
            {
                e.CustomizationMenu.ClearLinks();
                var hitInfo = ribbon.CalcHitInfo(ribbon.PointToClient(Control.MousePosition));
                // Move actions are offered only when the cursor is over an AXRibbonToolbarPage
                // header, checked through a hit test at the current mouse position.
                var addTaskMoveActions = hitInfo != null && hitInfo.HitTest == RibbonHitTest.Page && hitInfo.Page is AXRibbonToolbarPage;

                if (addTaskMoveActions)
                {
                    var page = hitInfo.Page;
                    if (page is AXRibbonToolbarPage toolbarPage)
                    {
                        int index = ribbon.Pages.IndexOf(toolbarPage);
                        // Enabled reflects the page's position: with five pages, index 0 disables
                        // "left" and index 4 disables "right".
                        var moveLeftItem = new BarButtonItem
                        {
                            Caption = SupervisorCore.Translate("Přesunout záložku vlevo"),
                            Enabled = index > 0,
                            ImageOptions = { ImageUri = "arrows/prev" },
                        };
                        moveLeftItem.ItemClick += (_, __) => MoveRibbonPage(toolbarPage, -1);
                        e.CustomizationMenu.AddItem(moveLeftItem);

                        var moveRightItem = new BarButtonItem
                        {
                            Caption = SupervisorCore.Translate("Přesunout záložku vpravo"),
                            Enabled = index >= 0 && index < ribbon.Pages.Count - 1,
                            ImageOptions = { ImageUri = "arrows/next" },
                        };
                        moveRightItem.ItemClick += (_, __) => MoveRibbonPage(toolbarPage, 1);
                        e.CustomizationMenu.AddItem(moveRightItem);
                    }
                }

                var bi2 = new BarButtonItem() { Caption = SupervisorCore.Translate("Ulož nastavení záložek"), ImageOptions = { ImageUri = "save" }, };
                bi2.ItemClick += Bi2_ItemClick;
                // This separator appears only when move items were added above it.
                e.CustomizationMenu.AddItem(bi2).BeginGroup = addTaskMoveActions;

                var bi = new BarButtonItem() { Caption = SupervisorCore.Translate("Zavři všechny záložky"), ImageOptions = { ImageUri = "close" }, };
                bi.ItemClick += Bi_ItemClick;
                e.CustomizationMenu.AddItem(bi).BeginGroup = true;

                // The caption offers the opposite of the current ViceZalozekStejneUlohy value.
                // Because the menu is rebuilt on every right-click, it follows the toggle.
                var bi3 = new BarButtonItem() { Caption = SupervisorCore.Translate(SupervisorKlasikWin.NastaveniProgramu.Vzhled.ViceZalozekStejneUlohy ? "Zakázat více otevřených záložek jedné úlohy" : "Povolit více otevřených záložek jedné úlohy"), ImageOptions = { ImageUri = "miscellaneous/windows" }, };
                bi3.ItemClick += Bi3_ItemClick;
                e.CustomizationMenu.AddItem(bi3);
            }
        }

        /// <summary>
        /// Shifts a page by offset positions; out-of-range targets are ignored. With five pages,
        /// moving index 4 by +1 gives target 5, which is not below Count, so the call returns
        /// without change. The selected page is saved and restored because removing a page can
        /// change the selection.
        /// </summary>
        private void MoveRibbonPage(AXRibbonToolbarPage page, int offset)
        {
            if (page == null || !ribbon.Pages.Contains(page))
                return;

            var targetIndex = ribbon.Pages.IndexOf(page) + offset;

            if (targetIndex < 0 || targetIndex >= ribbon.Pages.Count)
                return;

            var selectedPage = ribbon.SelectedPage;

            // The flag is cleared in finally, so an exception during Remove/Insert cannot leave
            // page-change handling switched off.
            isReorderingRibbonPages = true;

            ribbon.SuspendLayout();

            try
            {
                // pomocí Remove a Insert se rovnou kompletně vyřeší posouvaní kategorií i záložek
                ribbon.Pages.Remove(page);
                ribbon.Pages.Insert(targetIndex, page);

                ribbon.SelectedPage = selectedPage;
            }
            finally
            {
                ribbon.ResumeLayout(true);
                isReorderingRibbonPages = false;
            }

            // ForceInitialize and Refresh run after layout resumes so the ribbon redraws with its
            // new page order.
            ribbon.ForceInitialize();
            ribbon.Refresh();
        }


        /// <summary>
        /// Toggles the setting, saves it and reloads program settings, so the new value is what
        /// SupervisorKlasikWin.NastaveniProgramu holds afterwards.
        /// </summary>
        private void Bi3_ItemClick(object sender, ItemClickEventArgs e)
        {
            SupervisorKlasikWin.NastaveniProgramu.Vzhled.ViceZalozekStejneUlohy = !SupervisorKlasikWin.NastaveniProgramu.Vzhled.ViceZalozekStejneUlohy;
            SupervisorKlasikWin.UlozitUzivatelskeNastaveniProgramu();
            SupervisorKlasikWin.NactiNastaveniProgramu();
        }

        /// <summary>
        /// Collects every toolbar page that has a task, in ribbon order, with its start-up caption,
        /// parameters and whether it is selected. Uloha is used directly, or else the form's Task
        /// when it is an Uloha. Pages without a task are skipped. When no page qualifies, nothing
        /// is saved and the previous settings stay.
        /// </summary>
        private void Bi2_ItemClick(object sender, ItemClickEventArgs e)
        {
            var otevreneUlohy = new List<(string nazevUlohy, string nazevSouboru, string parametry, bool isActive)>();
            foreach (var page in ribbon.Pages)
            {
                if (page is AXRibbonToolbarPage toolbarPage)
                {
                    var task = toolbarPage.Uloha ?? toolbarPage.FormContainer?.Form?.Task as Uloha;

                    if (task != null)
                    {

                        var parametry = DejParametryUlohyPoStartu(toolbarPage);
                        var nazevUlohyPropStart = DejPopisekUlohyPoStartu(toolbarPage.Text, task);
                        otevreneUlohy.Add((task.Name, nazevUlohyPropStart, parametry, page == ribbon.SelectedPage));
                    }
                }
            }
            if (otevreneUlohy.Any())
            {
                AplikaceHelper.NastaveniUzivatele.UlohyPoStartu = otevreneUlohy.Select(x => x.nazevUlohy).ToArray();
                AplikaceHelper.NastaveniUzivatele.ParametryUlohyPoStartu = otevreneUlohy.Select(x => (x.nazevSouboru, x.parametry, x.isActive)).ToArray();
                // FindIndex returns -1 when the selected page had no task, which is turned into
                // null; with three saved tasks and the second selected, the default is 1.
                int? vychoziUloha = otevreneUlohy.FindIndex(x => x.isActive);
                if (vychoziUloha < 0) vychoziUloha = null;
                AplikaceHelper.NastaveniUzivatele.NastavVychoziUlohu(vychoziUloha);
                AplikaceHelper.NastaveniUzivatele.Ulozit();
            }
        }

        /// <summary>
        /// ToList takes a copy first, so the loop is not affected if closing a container changes
        /// FormContainers.
        /// </summary>
        private void Bi_ItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (var container in FormContainers.ToList())
            {
                CloseContainer(container);
            }
        }

        /// <summary>
        /// When the navigation frame gets focus, it is handed on to the active container, if one
        /// exists.
        /// </summary>
        private void NavigationFrame1_GotFocus(object sender, EventArgs e)
        {
            ActivatedContainer?.Focus();
        }
    }
}
