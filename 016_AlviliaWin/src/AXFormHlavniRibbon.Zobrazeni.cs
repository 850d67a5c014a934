/*
 * Handles how the main ribbon form shows its pages and forms: it reacts to skin changes, sets
 * which bar items are visible for the user mode, maps the configured style to a DevExpress ribbon
 * style, and runs a page's task into a forms container when that page is selected. When the handle
 * is created, BeforeShown builds one toolbar page per startup task and records which page to
 * select. OnShown then runs that page, shows any pane that was deferred, and posts PoZobrazeni.
 * The flags _IsShown, ischangingpage and isclosing are shared by all these methods and stop page
 * changes from running again while one is in progress or while the form is closing.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework.Core;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Win;
using Alvilia.Aplikace;
using static Alvilia.Aplikace.NastaveniVzhledu;
using Torravio.Win.Ribbon;
using System.Windows.Forms.VisualStyles;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraBars.Ribbon;
using System.Reflection;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using System.Runtime.CompilerServices;
using Alvilia.Komunikace;
using Torravio.Win.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon : RibbonForm, IAXWinMainForm, IAXWinForm, IAXDocumentManager
    {
        /// <summary>
        /// Does its work only once the form has been shown. Any exception is logged and not
        /// rethrown, so a failing step skips all the steps after it.
        /// </summary>
        private void Default_StyleChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsShown)
                {
                    // The left content margin of the ribbon skin's "Item" element on the default
                    // look and feel is set again on every style change that happens while the form
                    // is shown.
                    SkinManager.GetSkinElement(DevExpress.Skins.SkinProductId.Ribbon, UserLookAndFeel.Default, "Item").ContentMargins.Left = 10;
                    UpdateImages();
                    stromovyNavigacniPane1?.Update();
                    AplikaceHelper.NastaveniUzivatele.Ulozit();
                    ribbon.Refresh();
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogEvent("chyba", ex.Message);
            }
        }

        private void UpdateImages()
        {

        }
        /// <summary>
        /// Gives True only when the configured theme name contains "2013"; for example, a 2013
        /// theme gives True and any other theme gives False.
        /// </summary>
        private DefaultBoolean maStatusBarPouzivateInverzniBarvy => AplikaceHelper.NastaveniProgramuObsolote.Vzhled.TemaVzhledu.Contains("2013") ? DefaultBoolean.True : DefaultBoolean.False;
        /// <summary>
        /// The title bar always uses inverse colours, whatever the theme.
        /// </summary>
        private DefaultBoolean maTitulekPouzivateInverzniBarvy => DefaultBoolean.True;

        /// <summary>
        /// The status bar items are rebuilt right after the mode changes, so the menus match the
        /// new mode at once.
        /// </summary>
        private void ChangeUserType(SupervisorCore.UserTypeEnum toType)
        {
            SupervisorKlasikCore.NastavRezimUzivatele(toType);
            UpdateStatusBar();
        }

        /// <summary>
        /// Administrators see most customization items hidden and all other users see them shown.
        /// barSubItemRezim and barmenupohledy are set only in the administrator branch, so their
        /// visibility from an earlier call stays as it was after a switch to another mode.
        /// </summary>
        private void UpdateStatusBar()
        {
            if (SupervisorCore.UserMode == SupervisorCore.UserTypeEnum.Administrator)
            {
                if (!SupervisorCore.IsRunByProgrammer)
                {
                    barSubItemRezim.Visibility = BarItemVisibility.Never;
                }
                barmenupohledy.Visibility = IsMainForm? BarItemVisibility.Always:BarItemVisibility.Never;
                // The bitwise AND equals TvorbaMenu only when the role's default rights include
                // that flag. With no logged-in user, or a user with no role, the designer stays
                // hidden.
                if (Uzivatel.PrihlasenehyUzivatel?.Role != null && (Uzivatel.PrihlasenehyUzivatel.Role.VychoziPravoKUloham & UzivatelskePravoKUloze.PravoKUlozeEnum.TvorbaMenu) == UzivatelskePravoKUloze.PravoKUlozeEnum.TvorbaMenu)
                {
                    AXDesigner.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    AXDesigner.Visibility = BarItemVisibility.Never;
                }
                barButtonItemCustvyber.Visibility = BarItemVisibility.Never;
                barButtonItemSaveAs.Visibility = BarItemVisibility.Never;
                barCheckModNavrhu.Visibility = BarItemVisibility.Never;
                barSubItemNavrh.Visibility = BarItemVisibility.Always;
                barSubItemPomoc.Visibility = BarItemVisibility.Never;
                barButtonSave.Visibility = BarItemVisibility.Never;
                barButtonItemCustpanely.Visibility = BarItemVisibility.Never;
                barButtonItemCustmain.Visibility = BarItemVisibility.Never;
                barButtonItemVymazat.Visibility = BarItemVisibility.Never;
                barMenuMoznosti.Visibility = BarItemVisibility.Never;
            }
            else
            {
                AXDesigner.Visibility = BarItemVisibility.Always;
                barButtonItemCustvyber.Visibility = BarItemVisibility.Always;
                barButtonItemSaveAs.Visibility = BarItemVisibility.Always;
                barCheckModNavrhu.Visibility = BarItemVisibility.Always;
                barSubItemNavrh.Visibility = BarItemVisibility.Always;
                barButtonSave.Visibility = BarItemVisibility.Always;
                barSubItemPomoc.Visibility = BarItemVisibility.Always;
                barButtonItemVymazat.Visibility = BarItemVisibility.Always;
                barButtonItemCustpanely.Visibility = BarItemVisibility.Always;
                barButtonItemCustmain.Visibility = BarItemVisibility.Always;
                barMenuMoznosti.Visibility = BarItemVisibility.Always;

            }
        }

        /// <summary>
        /// A theme name containing "2019" overrides StylProgramu; a null theme name falls through
        /// to the switch through "?? false". Several styles share one ribbon style, for example
        /// both Ribbon and Toolbar give Default, and any unlisted value also gives Default.
        /// </summary>
        private RibbonControlStyle GetRibbonStyle()
        {
            if (AplikaceHelper.NastaveniProgramuObsolote.Vzhled.TemaVzhledu?.Contains("2019") ?? false)
            {
                return RibbonControlStyle.Office2019;
            }
            switch (AplikaceHelper.NastaveniProgramuObsolote.Vzhled.StylProgramu)
            {
                case StylRibonuEnum.Ribbon:
                    return RibbonControlStyle.Default;
                case StylRibonuEnum.Toolbar:
                    return RibbonControlStyle.Default;
                case StylRibonuEnum.Tabs:
                    return RibbonControlStyle.Office2007;
                case StylRibonuEnum.Plovouci:
                    return RibbonControlStyle.Office2019;
                case StylRibonuEnum.Privodni:
                    return RibbonControlStyle.Office2019;
                case StylRibonuEnum.MaterialDesign:
                    return RibbonControlStyle.TabletOffice;
                case StylRibonuEnum.MaterialDesignKlasik:
                    return RibbonControlStyle.OfficeUniversal;
                case StylRibonuEnum.MaterialDesignKlasikSede:
                    return RibbonControlStyle.OfficeUniversal;
                case StylRibonuEnum.WindowsKontextovyRychlyPristup:
                    return RibbonControlStyle.MacOffice;
                default:
                    return RibbonControlStyle.Default;
            }
        }

        /// <summary>
        /// Wraps a new forms container in a NavigationPage whose Tag points back to the container;
        /// OnPageChanged later finds the navigation page of a container through that Tag. The
        /// container's layout is suspended here and resumed only in ShowPage, so every page created
        /// here must go through ShowPage, either directly or through paneToBeShownAfterShown.
        /// </summary>
        private NavigationPage GetFormsContainer(bool postponeshowing = false, AXForm form = null)
        {
            AXFormsContainer npcont;
            if (form == null)
            {
                // With no form given, the container starts empty and only gets this window as its
                // parent; OnPageChanged adds the form afterwards with AddForm.
                npcont = new AXFormsContainer();
                npcont.ParentWinForm = this;
            }
            else
            {
                npcont = new AXFormsContainer(form, this);
            }
            SuspendLayout(npcont);
            npcont.Dock = DockStyle.Fill;

            NavigationPage np = new NavigationPage()
                   {
                Controls =
                        {
                            npcont
                        },
                Tag = npcont
            };

            return np;
        }
        protected override CreateParams CreateParams
        {
            get
            {
                var res = base.CreateParams;
                return res;
            }
        }

        /// <summary>
        /// The page's button closes the container bound to that toolbar page, but only if the
        /// container is still listed in FormContainers. The ribbon page itself is not removed here.
        /// </summary>
        private void ribbon_PageButtonClick(object sender, PageButtonClickEventArgs e)
        {
            if (e.Page is AXRibbonToolbarPage)
            {
                AXRibbonToolbarPage page = (AXRibbonToolbarPage)e.Page;
                var cont = FormContainers.FirstOrDefault(x => x == page.FormContainer);
                if (cont != null)
                {
                    CloseContainer(cont);
                }
            }
        }
        /// <summary>
        /// The main form detaches its MenuUlozeno handler, so that event no longer calls into this
        /// closed form.
        /// </summary>
        private void AXFormHlavniRibbon_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (IsMainForm)
                ValidaceSestaveni.MenuUlozeno -= ValidaceSestaveni_MenuUlozeno;
            SupervisorKlasikWin.ActivateParentForm(ActivatedForm);
            SupervisorCore.HideWaitForm();
            SupervisorKlasikWin.ZkontrolujStavOken();
        }

        private void AXFormHlavniRibbon_Deactivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On activation, only the container of the selected toolbar page is activated.
        /// ActivatedContainer is used when that page has no container yet.
        /// </summary>
        private void AXFormHlavniRibbon_Activated(object sender, EventArgs e)
        {
            if (Ribbon.SelectedPage is AXRibbonToolbarPage rtbp)
            {
                AktivujPouzeContainer((rtbp).FormContainer ?? ActivatedContainer);
            }
        }

        /// <summary>
        /// The deferred client rectangle is applied once, after the base load, and then cleared so
        /// that it is not applied again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Initialize the client size:
            if (RectangleToBeSet != null)
            {
                this.SetClientRectangle(RectangleToBeSet.Item1, RectangleToBeSet.Item2);
                RectangleToBeSet = null;
            }
        }

        /// <summary>
        /// Startup pages are built as soon as the window handle exists, which is before the first
        /// Shown event.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeforeShown();
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }
        /// <summary>
        /// The flag washidden is set when a close is turned into hiding to the tray. The next
        /// activation clears it and shows the form again. In small Skype mode the startup pages are
        /// rebuilt first with asskype set, which selects the default page immediately instead of
        /// deferring it.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (washidden)
            {
                washidden = false;
                if (SupervisorKlasikWin.RunAsSkype && SupervisorKlasikWin.RunAsSkypeSmall)
                {
                    BeforeShown(true);
                }
                Visible = true;
            }
            base.OnActivated(e);
        }

        /// <summary>
        /// force=true lets the page's task run even before the form is shown; the page is then
        /// selected. A null page does nothing.
        /// </summary>
        public void InitPages(RibbonPage pagetobeselectedaftershown)
        {
            if (pagetobeselectedaftershown != null)
            {
                OnPageChanged(pagetobeselectedaftershown, true);
                ribbon.SelectedPage = pagetobeselectedaftershown;
            }
        }

        /// <summary>
        /// The deferred page is processed before _IsShown becomes true. If that creates a
        /// container, it is stored in paneToBeShownAfterShown and is not shown at once; it is shown
        /// a few lines below, after the ribbon has been initialized.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if (pagetobeselectedaftershown != null)
            {
                OnPageChanged(pagetobeselectedaftershown, true);

            }
            _IsShown = true;
            if (paneToBeShownAfterShown.HasValue)
            {
                // The ribbon is fully initialized and any pending ribbon update is applied before
                // the page is added. DoEvents on both sides of ShowPage processes the queued
                // messages.
                ribbon.ForceInitialize();
                if (riboontobeupdated != null)
                {
                    UpdateRibbon(riboontobeupdated.Item1, riboontobeupdated.Item2);
                }
                Application.DoEvents();
                ShowPage(paneToBeShownAfterShown.Value.Item1, paneToBeShownAfterShown.Value.Item2);
                Application.DoEvents();

            }
            base.OnShown(e);
            // Errors while closing the splash screen are swallowed so that they cannot stop the
            // rest of the show sequence.
            try
            {
                if (IsMainForm)
                {
                    if (SplashScreenManager.Default?.IsSplashFormVisible ?? false)
                    {
                        SplashScreenManager.CloseForm();
                    }
                }
            }
            catch
            {

            }

            SupervisorCore.ShowTime("form shown");
            if (riboontobeupdated != null)
            {
                UpdateRibbon(riboontobeupdated.Item1, riboontobeupdated.Item2);
            }
            // PoZobrazeni is posted to the message queue, so it runs only after OnShown and the
            // Shown handlers have finished.
            BeginInvoke((System.Windows.Forms.MethodInvoker)PoZobrazeni);
        }

        /// <summary>
        /// The stored index is read and cleared first, so it is used at most once. The selection
        /// itself is posted, and it checks disposal and the page range again, because the pages may
        /// change in the meantime. Only a page that already has a container is selected.
        /// </summary>
        private void SelectPageAfterShown()
        {
            var pageIndex = indexPageToBeSelectedAfterShown;
            indexPageToBeSelectedAfterShown = null;
            if (!pageIndex.HasValue || !IsHandleCreated || IsDisposed)
            {
                return;
            }

            // Zvol přiřazenou stránku poté, co se okno úplně dostane do pravidelného běhu.
            BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
            {
                if (IsDisposed || pageIndex.Value < 0 || pageIndex.Value >= Ribbon.Pages.Count)
                {
                    return;
                }

                if (Ribbon.Pages[pageIndex.Value] is AXRibbonToolbarPage page && page.FormContainer != null)
                {
                    Ribbon.SelectedPage = page;
                }
            });
        }

        /// <summary>
        /// Runs only for the main form. It merges the configured startup task list with a single
        /// selected task, clears the ribbon, and adds one toolbar page for each task name that
        /// resolves to a task.
        /// </summary>
        private void BeforeShown(bool asskype = false)
        {

            if (IsMainForm)
            {
                var nastaveni = AplikaceHelper.NastaveniUzivatele;
                string startup = AplikaceHelper.NastaveniProgramuObsolote.Chovani.StartovaciUloha;
                string[] startupTasks = nastaveni.UlohyPoStartu ?? Array.Empty<string>();
                int? defaultTaskIndex = nastaveni.DejIndexVychoziUlohy();
                // selectedTask is used only when there is no default index; the user's
                // UlohaPoStartu takes precedence over the program's StartovaciUloha. Example: if
                // UlohaPoStartu is blank and StartovaciUloha is "X", selectedTask is "X".
                string selectedTask = defaultTaskIndex == null
                    ? (!string.IsNullOrWhiteSpace(nastaveni.UlohaPoStartu) ? nastaveni.UlohaPoStartu : startup)
                    : null;

                // With an empty list, the list becomes just selectedTask, or stays empty. With a
                // list, selectedTask is appended if it is missing; for example, ["A","B"] with "C"
                // selected becomes ["A","B","C"].
                if (startupTasks.Length == 0)
                {
                    startupTasks = string.IsNullOrWhiteSpace(selectedTask)
                        ? Array.Empty<string>()
                        : new[] { selectedTask };
                }
                else if (defaultTaskIndex == null && !string.IsNullOrWhiteSpace(selectedTask)
                    && !startupTasks.Contains(selectedTask))
                {
                    startupTasks = startupTasks.Concat(new[] { selectedTask }).ToArray();
                }

                // Existing pages are cleared only when there is at least one startup task, and any
                // pending selection is reset at the same time.
                if (startupTasks.Length > 0)
                {
                    Ribbon.Pages.Clear();
                    pagetobeselectedaftershown = null;
                    indexPageToBeSelectedAfterShown = null;
                    int index = -1;
                    bool selectionAssigned = false;
                    foreach (string st in startupTasks)
                    {
                        // index advances for every entry, including names that do not resolve to
                        // an Uloha, so it stays aligned with the positions in
                        // ParametryUlohyPoStartu and defaultTaskIndex.
                        index++;
                        if (SupervisorCore.GetTaskByName(st) is Uloha task)
                        {
                            string pageText = SupervisorCore.Translate(task.Caption)?.ToUpper();
                            string taskArgs = null;
                            bool preserveSavedCaption = false;
                            // Parameters are matched by position. Item1 is a custom caption and
                            // marks PreserveSavedCaption; Item2 is completed by
                            // DoplnSerializaciUlohyPoStartu using the caption and the task.
                            if (nastaveni.ParametryUlohyPoStartu != null && index < nastaveni.ParametryUlohyPoStartu.Length)
                            {
                                var startupTaskParams = nastaveni.ParametryUlohyPoStartu[index];
                                if (!string.IsNullOrWhiteSpace(startupTaskParams.Item1))
                                {
                                    pageText = DejPopisekUlohyPoStartu(startupTaskParams.Item1, task);
                                    preserveSavedCaption = true;
                                }
                                taskArgs = DoplnSerializaciUlohyPoStartu(startupTaskParams.Item2, pageText, task);
                            }

                            // pageText is translated and upper-cased again here; a null caption
                            // leaves Text null.
                            AXRibbonToolbarPage page = new AXRibbonToolbarPage() { Text = SupervisorCore.Translate(pageText)?.ToUpper(), Uloha = task, Args = taskArgs, PreserveSavedCaption = preserveSavedCaption };
                            // Záložka se zakládá programem, nikoli interakcí uživatele.
                            bool wasShown = _IsShown;
                            // _IsShown is cleared while the page is added, so page-change logic
                            // gated on the shown state does not run the task for this add. Its
                            // previous value is restored straight after.
                            _IsShown = false;
                            Ribbon.Pages.Add(page);
                            _IsShown = wasShown;
                            // With a default index, the page at that position is chosen. Otherwise
                            // the first page whose task name equals selectedTask in an ordinal,
                            // case-sensitive comparison is chosen, and selectionAssigned prevents
                            // a later match from replacing it.
                            if (defaultTaskIndex != null
                                ? index == defaultTaskIndex.Value
                                : (!selectionAssigned && string.Equals(task.Name, selectedTask, StringComparison.Ordinal)))
                            {
                                selectionAssigned = true;
                                // In Skype mode the page runs immediately through InitPages;
                                // otherwise it is stored for OnShown and SelectPageAfterShown.
                                if (asskype)
                                {
                                    InitPages(page);
                                }
                                else
                                {
                                    pagetobeselectedaftershown = page;
                                    indexPageToBeSelectedAfterShown = Ribbon.Pages.IndexOf(page);
                                }
                            }
                        }
                    }
                }
                // A Skype rebuild only refreshes the pages. Reloading the menu and subscribing to
                // Shown are skipped, so the Shown handler is not attached a second time.
                if (asskype)
                {
                    return;
                }
                // The tree menu is loaded only when the hamburger menu is off and the screen is
                // not low resolution.
                if (!AplikaceHelper.NastaveniProgramuObsolote.Vzhled.HamburgerMenu && !SupervisorWin.IsLowResolution)
                {
                    ReloadMenu();
                    stromovyNavigacniPane1?.SetWidth();
                }
                this.Shown += AXFormHlavniRibbon_Shown1;
            }
        }

        /// <summary>
        /// After the first show, loading of the board data sources is enabled and the background
        /// worker is started. RunWorkerAsync throws InvalidOperationException if the worker is
        /// already busy.
        /// </summary>
        private void AXFormHlavniRibbon_Shown1(object sender, EventArgs e)
        {
            Alvilia.Aplikace.DatoveZdrojeNastenky.IsLoadingEnabled = true;
            backgroundWorker2.RunWorkerAsync();
        }

        /// <summary>
        /// The hamburger flyout or the navigation pane popup is hidden first and the form repaints;
        /// the navigation itself is posted, so it runs after those UI updates.
        /// </summary>
        private void stromovyNavigacniPane1_Navigated(object sender, IAXNavigationEventArgs e)
        {
            if (sender is HamburgerMenu)
            {
                flyoutPanel1?.HidePopup(true);
            }
            if (sender == stromovyNavigacniPane1)
            {
                stromovyNavigacniPane1.HideNavPaneForm();
            }
            Refresh();
            BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
            {
                Form_Main_OnNavigate(sender, e);
            });

        }

        /// <summary>
        /// Returns the first toolbar page for the task with equal arguments that has no container
        /// yet, or null if there is none. Pages that already have a container are never returned.
        /// </summary>
        private AXRibbonToolbarPage DejRibbonPageUlohy(IAXTask task, string parameters)
        {
            foreach (RibbonPage ribbonPage in Ribbon.Pages)
            {
                if (ribbonPage is AXRibbonToolbarPage page && page.FormContainer == null && page.Uloha == task && ArgsEquals(page.Args, parameters))
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing without a selected task, and shows the result only when the action returns
        /// an AXForm. Without a serialization, e.Parameters are passed as well. With one, the
        /// string becomes, for example, "nazevUlohy=T&amp;serializace=S" and e.Parameters are not
        /// passed.
        /// </summary>
        public static void Naviguj(IAXNavigationEventArgs e)
        {
            if (e.SelectedTask != null)
            {
                if (e.SelectedSerialization == null)
                {
                    if (new AkceSpusteniAkce().SpustAkci((IAXInteractive)null,
                        AkceSpusteniAkce.TypAkceEnum.GenerovaniKlik,
                        new NamedParameter() { Name = "parameters", Value = $"nazevUlohy={e.SelectedTask.Name}" },
                        e.Parameters) is AXForm form)
                    {
                        Supervisor.ShowForm(form, null);
                    }
                }
                else
                {
                    if (new AkceSpusteniAkce().SpustAkci((IAXInteractive)null,
                        AkceSpusteniAkce.TypAkceEnum.GenerovaniKlik,
                        new NamedParameter() { Name = "parameters", Value = $"nazevUlohy={e.SelectedTask.Name}&serializace={e.SelectedSerialization}" }) is AXForm form)
                    {
                        Supervisor.ShowForm(form, null);
                    }
                }
            }
        }

        /// <summary>
        /// While isclosing is set, calls that arrive again are ignored. The confirmations apply
        /// only to SupervisorWin.MainForm when the app is not already exiting. Each prompt is shown
        /// even if an earlier answer already cancelled, so answering No to the EET question still
        /// brings up the documents question.
        /// </summary>
        private void AXFormHlavniRibbon_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!isclosing)
            {
                isclosing = true;
                if (!exitingapp)
                {
                    if (this == SupervisorWin.MainForm)
                    {
                        if (SupervisorKlasikCore.Nastaveni.DruhEET != Alvilia.Aplikace.DruhEETEnum.Bez_evidence && ChovaniAplikace.ExistujiNeodeslaneEET)
                        {
                            if (SupervisorCore.ShowDialogMessage($"Existují neodeslané tržby EET! Přejete si opravdu ukončit program {SupervisorCore.ProgramName}?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo) ==
                            SupervisorCore.AXDialogResultEnum.No)
                            {
                                e.Cancel = true;
                            }
                        }
                        if (ChovaniAplikace.ExistujiNeodeslaneDokumenty)
                        {
                            if (SupervisorCore.ShowDialogMessage($"Existují neodeslané dokumenty (přílohy emailů). Přejete si opravdu ukončit program {SupervisorCore.ProgramName}?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo) ==
                            SupervisorCore.AXDialogResultEnum.No)
                            {
                                e.Cancel = true;
                            }
                        }
                        if (this == SupervisorWin.MainForm && !SupervisorKlasikWin.RunAsSkype)
                        {
                            if (AplikaceHelper.NastaveniProgramuObsolote.Vzhled.DotazNaUzavreniProgramu)
                            {
                                if (SupervisorCore.ShowDialogMessage($"Přejete si opravdu ukončit program {SupervisorCore.ProgramName}?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo) ==
                                    SupervisorCore.AXDialogResultEnum.No)
                                {
                                    e.Cancel = true;
                                }
                            }
                        }
                    }
                    // Containers are closed one by one, each with its page selected. The first one
                    // that fails cancels the whole close, resets isclosing, reselects its page and
                    // returns early, which leaves donotdeactivate unchanged. ToArray takes a
                    // snapshot, so the loop does not run over the live FormContainers collection
                    // while containers close.
                    if (!e.Cancel)
                    {
                        // In full Skype mode the main form keeps its containers open.
                        if (!IsMainForm || !SupervisorKlasikWin.RunAsSkype || SupervisorKlasikWin.RunAsSkypeSmall)
                        {
                            foreach (var cont in FormContainers.ToArray())
                            {
                                RibbonPage selectedPage = Ribbon.Pages.OfType<AXRibbonPage>().FirstOrDefault(x => x.FormContainer == cont);
                                Ribbon.SelectedPage = selectedPage;
                                if (!CloseContainer(cont))
                                {
                                    e.Cancel = true;
                                    this.isclosing = false;
                                    Ribbon.SelectedPage = selectedPage;
                                    return;
                                }
                                if (selectedPage != null)
                                {
                                    Ribbon.Pages.Remove(selectedPage);
                                    selectedPage.Dispose();
                                }
                            }
                        }
                        // In Skype mode with the tray icon visible, closing becomes hiding;
                        // washidden lets OnActivated show the form again later.
                        if (SupervisorKlasikWin.RunAsSkype && IsMainForm && notifyIcon1.Visible)
                        {
                            e.Cancel = true;
                            washidden = true;
                            notifyIcon1.Visible = true;
                            Hide();
                        }
                        else
                        {
                            // Otherwise the main form removes its tray icon and disposes it,
                            // ignoring any errors.
                            if (IsMainForm)
                            {
                                try
                                {
                                    notifyIcon1.Visible = false;
                                    notifyIcon1.Icon?.Dispose();
                                    notifyIcon1.Dispose();
                                }
                                catch
                                { }
                            }
                        }
                    }
                }
                // Reached on every pass except one stopped by a failed container close.
                this.donotdeactivate = true;
                isclosing = false;
            }
        }

        /// <summary>
        /// Returns true for a null container or a successful close, and false on any exception. An
        /// OperationCanceledException counts as a silent refusal; any other exception is shown to
        /// the user.
        /// </summary>
        private bool CloseContainer(AXFormsContainer cont)
        {
            if (cont == null) return true;
            try
            {
                cont.FormContainer?.Close();
                return true;
            }
            catch (Exception ex)
            {
                if (!(ex is OperationCanceledException))
                {
                    SupervisorCore.ShowException(ex);
                }
                return false;
            }
        }
        /// <summary>
        /// Exits early while disposing, before the form is shown unless force is set, during a page
        /// change already in progress, or while closing. ischangingpage is reset in finally even if
        /// the task throws.
        /// </summary>
        private void OnPageChanged(RibbonPage ribbonpage = null, bool force = false, bool timer = false)
        {
            if (isDisposingRibbonForm)
            {
                return;
            }
            if (!force && !IsShown)
            {
                return;
            }
            if (ischangingpage || isclosing)
            {
                return;
            }
            ischangingpage = true;
            try
            {
            if (ribbonpage == null)
            {
                ribbonpage = Ribbon.SelectedPage;
            }
            if (ribbonpage is AXRibbonToolbarPage rtbp)
            {
                if (rtbp.FormContainer == null)
                {
                    // The task runs synchronously through GetResult, which blocks the UI thread
                    // until it finishes. Only an AXForm result gets a new container.
                    if (rtbp.Uloha != null)
                    {
                        if (rtbp.Uloha.RunEx(rtbp.Args).GetAwaiter().GetResult() is AXForm form)
                        {
                            NavigationPage np = GetFormsContainer(true);
                            if (np.Tag is AXFormsContainer cont)
                            {
                                FormContainers.Add(cont);
                                rtbp.FormContainer = cont;
                                TaskToBeRunAfterShown = null;
                                cont.AddForm(form);
                                // The page is shown and its container activated at once when the
                                // form is shown; otherwise it waits for OnShown in
                                // paneToBeShownAfterShown.
                                if (IsShown)
                                {
                                    ShowPage(np, cont);
                                    AktivujPouzeContainer(cont);
                                }
                                else
                                {
                                    paneToBeShownAfterShown = new(np, cont);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!isclosing)
                    {
                        // For a page that already has a container, the switch is posted directly
                        // on a timer tick, on a window that is not the main form, or with any skin
                        // other than "Office 2019 Colorful". The main form with that skin defers
                        // the switch to a 500 ms timer, whose tick then handles whichever page is
                        // selected at that moment.
                        if (timer || !IsMainForm || UserLookAndFeel.Default.SkinName != "Office 2019 Colorful")
                        {
                            foreach (AXFormsContainer control in FormContainers)
                            {
                                if (control == rtbp.FormContainer)
                                {
                                    this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                                    {
                                        // The navigation page is found through the Tag set in
                                        // GetFormsContainer. AfterShown is called only for a live
                                        // form whose container is neither showing nor already
                                        // shown, so it runs once per container.
                                        NavigationPageBase navipage = Navigation.Pages.FirstOrDefault(x => x.Tag == control);
                                        if (navipage != null)
                                        {
                                            if (navipage is NavigationPage np && Navigation != null)
                                            {
                                                Navigation.SelectedPage = np;

                                                if (IsShown && IsHandleCreated && !IsDisposed && !Disposing && !isclosing)
                                                {
                                                    var cont = control.FormContainer;
                                                    if (cont != null)
                                                    {
                                                        if (!cont.IsShowing && !cont.IsShown)
                                                        {
                                                            cont.AfterShown();
                                                        }
                                                    }
                                                }
                                                UpdateStatusText();
                                            }
                                        }
                                    });
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (changingtabstimer == null)
                            {
                                changingtabstimer = new System.Windows.Forms.Timer { Interval = 500 };
                                changingtabstimer.Tick += Changingtabstimer_Tick;
                            }
                            changingtabstimer.Start();
                        }
                    }
                }
            }
            if (ribbonpage != null)
                ribbonpage.Ribbon?.Refresh();
            }
            finally
            {
                ischangingpage = false;
            }
        }

        /// <summary>
        /// The tick calls OnPageChanged with timer set, so the switch is done directly, and then
        /// stops the timer so it fires only once.
        /// </summary>
        private void Changingtabstimer_Tick(object sender, EventArgs e)
        {
            OnPageChanged(null, false, true);
            changingtabstimer.Stop();
        }

        /// <summary>
        /// Resumes the layout that GetFormsContainer suspended, then adds the page.
        /// </summary>
        private void ShowPage(NavigationPage page, AXFormsContainer cont, bool select = true)
        {
            ResumeLayout(cont);
            AddPage(page, cont, select);
        }
        /// <summary>
        /// Only the main form reacts, and not during disposal, page reordering or before its handle
        /// exists. The call is posted so the ribbon finishes its own selection first. Before the
        /// form is shown nothing happens, because OnShown handles the initial page.
        /// </summary>
        private void Ribbon_SelectedPageChanged(object sender, EventArgs e)
        {
            if (!isDisposingRibbonForm && !isReorderingRibbonPages && IsHandleCreated && IsMainForm)
            {
                if (IsShown)
                {
                    this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate { OnPageChanged(); });
                }
            }
        }

        /// <summary>
        /// For a check item tagged with a Serializace, the active container switches to that
        /// serialization and the status caption then shows the item's caption. The caption is
        /// updated even when there is no active container.
        /// </summary>
        private async void bbi_ItemClick(object sender, ItemClickEventArgs e)
        {
            var bbi = e.Item as BarCheckItem;
            if (bbi != null)
            {
                if (bbi.Tag is Serializace ser)
                {
                    
                    var activeContainer = ActivatedContainer;
                    if (activeContainer != null)
                    {
                        await activeContainer.ZmenSerializaci(ser);
                    }
                    barStaticItem6.Caption = bbi.Caption;
                }
            }
        }
    }
}
