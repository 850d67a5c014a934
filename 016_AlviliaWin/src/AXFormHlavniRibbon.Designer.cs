namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon
    {
        /// <summary>
        /// The main window's parts: the ribbon (task pages come later, one per opened task) with its toolbar of design,
        /// options, mode, help, settings, user, language and search items, the status bar (subject, role, accounting
        /// year, views, the form's variant), the page frame the task containers go into, the tray icon, the reminder
        /// timer and its worker, and the data-change alerts. The constructor finishes the initialization (EndInit,
        /// ResumeLayout) after its own settings.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ribbon = new Torravio.Win.Ribbon.AXRibbonControl();
            ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
            Navigation = new DevExpress.XtraBars.Navigation.NavigationFrame();
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            popupMenu2 = new DevExpress.XtraBars.PopupMenu(components);
            repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            repositoryItemTrackBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
            backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            Timer = new System.Windows.Forms.Timer(components);
            notifyIcon1 = new System.Windows.Forms.NotifyIcon(components);
            alertControl = new DevExpress.XtraBars.Alerter.AlertControl(components);
            transitionManager1 = new DevExpress.Utils.Animation.TransitionManager(components);
            skinRibbonGalleryBarItem1 = new DevExpress.XtraBars.SkinRibbonGalleryBarItem();
            AXDesigner = new DevExpress.XtraBars.BarSubItem();
            barButtonSave = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemSaveAs = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemUUlozitJako = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemCustvyber = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemVymazat = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemCustpanely = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemCustmain = new DevExpress.XtraBars.BarButtonItem();
            barCheckModNavrhu = new DevExpress.XtraBars.BarCheckItem();
            barSubItemNavrh = new DevExpress.XtraBars.BarSubItem();
            barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem14 = new DevExpress.XtraBars.BarButtonItem();
            barMenuMoznosti = new DevExpress.XtraBars.BarSubItem();
            barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem15 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem16 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem22 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            barSubItemRezim = new DevExpress.XtraBars.BarSubItem();
            barButtonItem13 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem18 = new DevExpress.XtraBars.BarButtonItem();
            barSubItemPomoc = new DevExpress.XtraBars.BarSubItem();
            barButtonItem24 = new DevExpress.XtraBars.BarButtonItem();
            barButtonNastaveni = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemUzivatel = new DevExpress.XtraBars.BarButtonItem();
            barHeaderItem1 = new DevExpress.XtraBars.BarHeaderItem();
            barButtonItem17 = new DevExpress.XtraBars.BarButtonItem();
            barmenujazyk = new DevExpress.XtraBars.BarSubItem();
            barButtonItem28 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem29 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem32 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem33 = new DevExpress.XtraBars.BarButtonItem();
            barHledani = new DevExpress.XtraBars.BarEditItem();
            uzivatelMenuItem = new DevExpress.XtraBars.BarStaticItem();
            barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            barStaticItem6 = new DevExpress.XtraBars.BarStaticItem();
            aktualniRokMenu = new DevExpress.XtraBars.BarSubItem();
            barmenupohledy = new DevExpress.XtraBars.BarSubItem();
            barButtonItemPohledyFullText = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)ribbon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTrackBar1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)Navigation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu2).BeginInit();
            SuspendLayout();
            // the items
            NastavPolozku(AXDesigner, "Návrh", "AXDesigner");
            NastavPolozku(barButtonSave, "Uložit nastavení", "barButtonSave", barButtonItem1_ItemClick);
            NastavPolozku(barButtonItemSaveAs, "Uložit jako ...", "barButtonItemSaveAs", barButtonItem1_ItemClick_1);
            NastavPolozku(barButtonItemUUlozitJako, "Uložit nastavení jako ...", "barButtonItemUUlozitJako", barButtonItem2_ItemClick);
            NastavPolozku(barButtonItemCustvyber, "Vybrat prvky", "barButtonItemCustvyber");
            NastavPolozku(barButtonItemVymazat, "Vymazat nastavení", "barButtonItemVymazat", barButtonItem10_ItemClick);
            NastavPolozku(barButtonItemCustpanely, "Upravit panely", "barButtonItemCustpanely", barButtonItemCustpanely_ItemClick);
            NastavPolozku(barButtonItemCustmain, "Upravit formulář", "barButtonItemCustmain", barButtonItemCustmain_ItemClick);
            NastavPolozku(barCheckModNavrhu, "Mód návrhu", "barCheckModNavrhu", ó_CheckedChanged);
            NastavPolozku(barSubItemNavrh, "Návrhy", "barSubItemNavrh");
            NastavPolozku(barButtonItem3, "Vybrat návrh", "barButtonItem3", barButtonItem3_ItemClick);
            NastavPolozku(barButtonItem4, "Vybrat nastavení", "barButtonItem4", barButtonItem4_ItemClick);
            NastavPolozku(barButtonItem14, "Návrh akcí", "barButtonItem14", barButtonItem14_ItemClick);
            NastavPolozku(barMenuMoznosti, "Možnosti", "barMenuMoznosti");
            NastavPolozku(barButtonItem6, "Uložit do úložiště", "barButtonItem6", barButtonItem6_ItemClick);
            NastavPolozku(barButtonItem7, "Stáhnout z úložiště", "barButtonItem7", barButtonItem7_ItemClick);
            NastavPolozku(barButtonItem8, "Uložit do souboru", "barButtonItem8", barButtonItem8_ItemClick);
            NastavPolozku(barButtonItem9, "Načíst ze souboru", "barButtonItem9", barButtonItem9_ItemClick);
            NastavPolozku(barButtonItem15, "Znovu načíst menu", "barButtonItem15", barButtonItem15_ItemClick);
            NastavPolozku(barButtonItem16, "Vymazat mezipaměť nastavení", "barButtonItem16", barButtonItem16_ItemClick);
            NastavPolozku(barButtonItem22, "Podmínka dat", "barButtonItem22", barButtonItem22_ItemClick);
            NastavPolozku(barButtonItem2, "Odeslat neodeslané dokumenty", "barButtonItem2", barButtonItem2_ItemClick_2);
            NastavPolozku(barSubItemRezim, "Režim", "barSubItemRezim");
            NastavPolozku(barButtonItem13, "Designer", "barButtonItem13", barButtonItem13_ItemClick);
            NastavPolozku(barButtonItem11, "Projektant", "barButtonItem11", barButtonItem11_ItemClick);
            NastavPolozku(barButtonItem10, "Programátor", "barButtonItem10", barButtonItem10_ItemClick_1);
            NastavPolozku(barButtonItem18, "Všeobecný uživatel", "barButtonItem18", barButtonItem18_ItemClick);
            NastavPolozku(barSubItemPomoc, "Pomoc", "barSubItemPomoc");
            NastavPolozku(barButtonItem24, "Zobrazit menu", "barButtonItem24", barButtonItem24_ItemClick);
            NastavPolozku(barButtonNastaveni, "Nastavení", "barButtonNastaveni", barButtonNastaveni_ItemClick);
            NastavPolozku(barButtonItemUzivatel, "Uživatel", "barButtonItemUzivatel", barButtonItem3_ItemClick_1);
            NastavPolozku(barHeaderItem1, "Nastavení uživatele", "barHeaderItem1");
            NastavPolozku(barButtonItem17, "Konec", "barButtonItem17", barButtonItem17_ItemClick);
            NastavPolozku(barmenujazyk, "Jazyk", "barmenujazyk");
            NastavPolozku(barButtonItem28, "English", "barButtonItem28");
            NastavPolozku(barButtonItem29, "Polski", "barButtonItem29");
            NastavPolozku(barButtonItem32, "Deutsch", "barButtonItem32");
            NastavPolozku(barButtonItem33, "Nederlands", "barButtonItem33");
            NastavPolozku(uzivatelMenuItem, "", "uzivatelMenuItem");
            NastavPolozku(barStaticItem1, "", "barStaticItem1");
            NastavPolozku(barStaticItem2, "", "barStaticItem2");
            NastavPolozku(barStaticItem6, "", "barStaticItem6");
            NastavPolozku(aktualniRokMenu, "", "aktualniRokMenu");
            NastavPolozku(barmenupohledy, "Pohledy", "barmenupohledy");
            NastavPolozku(barButtonItemPohledyFullText, "Fulltext", "barButtonItemPohledyFullText");
            NastavPolozku(skinRibbonGalleryBarItem1, "Vzhled", "skinRibbonGalleryBarItem1");
            barHledani.Name = "barHledani";
            barmenupohledy.GetItemData += barmenupohledy_GetItemData;
            aktualniRokMenu.GetItemData += aktualniRokMenu_GetItemData;
            AXDesigner.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonSave, barButtonItemSaveAs, barButtonItemUUlozitJako, barButtonItemCustvyber, barButtonItemVymazat, barButtonItemCustpanely, barButtonItemCustmain, barCheckModNavrhu, barSubItemNavrh });
            barSubItemNavrh.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonItem3, barButtonItem4, barButtonItem14 });
            barMenuMoznosti.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonItem6, barButtonItem7, barButtonItem8, barButtonItem9, barButtonItem15, barButtonItem16, barButtonItem22, barButtonItem2 });
            barSubItemRezim.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonItem13, barButtonItem11, barButtonItem10, barButtonItem18 });
            barSubItemPomoc.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonItem24 });
            barmenujazyk.AddItems(new DevExpress.XtraBars.BarItem[] { barButtonItem28, barButtonItem29, barButtonItem32, barButtonItem33 });
            popupMenu1.AddItems(new DevExpress.XtraBars.BarItem[] { barHeaderItem1, barButtonItemUzivatel, barButtonNastaveni, barButtonItem17 });
            // ribbon
            ribbon.Name = "ribbon";
            ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] { skinRibbonGalleryBarItem1, AXDesigner, barButtonSave, barButtonItemSaveAs, barButtonItemUUlozitJako, barButtonItemCustvyber, barButtonItemVymazat, barButtonItemCustpanely, barButtonItemCustmain, barCheckModNavrhu, barSubItemNavrh, barButtonItem3, barButtonItem4, barButtonItem14, barMenuMoznosti, barButtonItem6, barButtonItem7, barButtonItem8, barButtonItem9, barButtonItem15, barButtonItem16, barButtonItem22, barButtonItem2, barSubItemRezim, barButtonItem13, barButtonItem11, barButtonItem10, barButtonItem18, barSubItemPomoc, barButtonItem24, barButtonNastaveni, barButtonItemUzivatel, barHeaderItem1, barButtonItem17, barmenujazyk, barButtonItem28, barButtonItem29, barButtonItem32, barButtonItem33, barHledani, uzivatelMenuItem, barStaticItem1, barStaticItem2, barStaticItem6, aktualniRokMenu, barmenupohledy });
            ribbon.Toolbar.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[] { AXDesigner, barMenuMoznosti, barSubItemRezim, barSubItemPomoc });
            ribbon.PageHeaderItemLinks.AddRange(new DevExpress.XtraBars.BarItem[] { barHledani, barmenujazyk, barButtonNastaveni, barButtonItemUzivatel, skinRibbonGalleryBarItem1 });
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.ApplicationButtonDropDownControl = popupMenu1;
            ribbon.ApplicationButtonClick += ribbon_ApplicationButtonClick;
            popupMenu1.Ribbon = ribbon;
            popupMenu2.Ribbon = ribbon;
            ribbon.Dock = System.Windows.Forms.DockStyle.Top;
            // the status bar
            ribbonStatusBar.Name = "ribbonStatusBar";
            ribbonStatusBar.Ribbon = ribbon;
            ribbonStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            ribbonStatusBar.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[] { uzivatelMenuItem, barStaticItem1, barStaticItem2, aktualniRokMenu, barmenupohledy, barStaticItem6 });
            // the task pages
            Navigation.Name = "Navigation";
            Navigation.Dock = System.Windows.Forms.DockStyle.Fill;
            Navigation.SelectedPageChanged += navigationFrame1_SelectedPageChanged;
            repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            repositoryItemTrackBar1.Name = "repositoryItemTrackBar1";
            // the reminders: the timer starts the worker that looks for due reminders
            Timer.Interval = 60000;
            Timer.Tick += Timer_Tick;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            // the tray icon of a window running in the background
            notifyIcon1.Text = "Torravio ERP";
            notifyIcon1.DoubleClick += NotifyIcon_DoubleClick;
            // AXFormHlavniRibbon
            Controls.Add(Navigation);
            Controls.Add(ribbonStatusBar);
            Controls.Add(ribbon);
            Name = "AXFormHlavniRibbon";
            Ribbon = ribbon;
            StatusBar = ribbonStatusBar;
            Text = "Torravio ERP";
            ClientSize = new System.Drawing.Size(1280, 800);
        }

        private static void NastavPolozku(DevExpress.XtraBars.BarItem item, string caption, string name, DevExpress.XtraBars.ItemClickEventHandler click = null)
        {
            item.Caption = caption;
            item.Name = name;
            if (click != null)
                item.ItemClick += click;
        }
    }
}
