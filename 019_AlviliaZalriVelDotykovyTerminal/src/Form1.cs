/*
 * Main touch-terminal window, built on a DevExpress WindowsUI view whose screens are documents,
 * tiles and containers. The constructor turns on touch mode, runs BeforeInit and
 * InitializeComponent, then registers the main screens with DotykackaWinSupervisor and wires the
 * tile clicks. Content controls are created on demand in the QueryControl handler, which maps each
 * document to a new user control. The Zakazka property tracks the current order: it keeps a
 * subscription to the order's Changed event and calls PriZmeneZakazky whenever the order is
 * replaced or modified.
 */
using Torravio.Framework;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Customization;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using Alvilia.Aplikace;
using Alvilia.Win;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows.Forms;


namespace Alvilia.ZalriVel.DotykovyTerminal;

public partial class Form1 : XtraForm
{
    public DatovyProstor DatovyProstorZL;
    /// <summary>
    /// Assigning this public field directly skips the Zakazka setter, so no Changed subscription is
    /// made and PriZmeneZakazky is not called.
    /// </summary>
    public ServisniZakazka _Zakazka;
    private int? drobnyOdberatelOid = null;
    private string drobnyOdberatelNazev = null;
    private Dictionary<string, int> ZpusobyUhradyKlice = null;
    private bool ukladam = false;
    private FakturaVystavena faktura = null;
    private DatovyProstor _datovyProstorPlatby;
    private int? _fakturaPlatbyOid;
    public int? ZakazkaKTisku = null;
    private DevExpress.XtraBars.Docking2010.DocumentManager documentManager1;
    private Document zakazkovyListDocument;
    private Document zakazkoveListyDocument;
    private Document hlavickaZakazkovehoListuDocument;
    private Document prijemVydejZLDocument;
    private Document dokonceniZLDocument;
    private Document zakazkyDocument;
    private Document katalogDocument;
    private Document klavesniceDocument;
    private Document tabulkaSKlavesniciDocument;
    private Document hlavickaDocument;
    private Document pneumatikyDocument;
    private Document numberInputDocument;
    private Document otevreneZakazkyDocument;
    private Document produktyKategorieDokument;
    private Document document4;
    private Document jinyProduktDocument;
    private Document produktyKategorieDocument;
    private Document uzivateleDocument;
    private Document otevreneDnesniZakazkyDocument;
    private DevExpress.Utils.ImageCollection imageCollection1;
    private Document kartaProduktuDocument;
    private Document document5;
    private Document documentKatalogCely;
    private Document otevreneZitrejsiZakazkyDocument;
    private Document dokoncitDocument;
    public WindowsUIView UI;
    private Document nastaveniDocument;
    private Document adresarDocument;
    private Document balickyDocument;
    private DockManager dockManager1;
    private Tile TabulkaSKlavesnicicsTile;
    private PageGroup zakazkycont;
    private Tile NovaZakazkaTile;
    private TileContainer tileContainer2;
    private Tile OsobniTile;
    private Tile NakladniTile;
    private Tile ZachrankaTile;
    private Tile SkanskaTile;
    private Tile UzivateleTile;
    private TileContainer tileContainerUzivatele;
    private Tile u1;
    private Tile u2;
    private Tile u3;
    private Tile u4;
    private Tile u5;
    private Tile u6;
    private Tile u7;
    private Tile u8;
    private Tile u9;
    private Tile katalogTile;
    private Page produktycont;
    private TileContainer katalogcont;
    private Tile p1;
    private Page produktyKategoriecont;
    private Tile p2;
    private Tile p7;
    private Tile p9;
    private Tile p6;
    private Tile p5;
    private Tile p3;
    private Tile p4;
    private Tile p8;
    private Tile pall;
    private Tile pjine;
    private Page jinapracecont;
    private Tile p10;
    private Tile p11;
    private Tile p12;
    private PageGroup zakazkacont;
    private TileContainer tileContainer3;
    private Tile tileSklad;
    private Tile tile12;
    private Tile tileVyroba;
    private Page page1;
    private Flyout flyout1;
    private Page produktypage;
    private Flyout flyout2;
    private Flyout flyout3;
    private Page produktcont;
    private TileContainer tileContainerDokonceni;
    private Tile tileBezPlatby;
    private Tile tilePlatbaHotove;
    private Tile tilePlatbaKartou;
    private TileContainer tileContainerTisk;
    private Tile t1;
    private Tile t2;
    private Flyout flyout4;
    private Page page2;
    private Page page3;
    private Flyout flyout5;
    private Tile OtevreneZakazkyTile;
    private Tile novaKostraTile;
    private Tile ZakazkyTile;
    private Tile JinyProduktTile;
    private Tile ProduktyKategorieTile;
    private Tile OtevreneDnesniZakazkyTile;
    private Tile tile5;
    private Tile nastaveniTile;
    private Tile vydejTile;
    private Tile DokoncitTile;
    private Tile OtevreneZitrejsiZakazkyTile;
    private Tile AdresarTile;
    private Tile BalickyTile;
    private Tile tile13;
    private Page prijemkostryCont;
    private PageGroup pohybycont;
    private Tile PrijemkyKosterTile;
    private Document prijemkyKosterDocument;
    private Tile PrijemKostryTile;
    private Document PrijemKostryDocument;
    private Tile PrijemkyPNEUTile;
    private Document prijemkyPNEUDocument;
    private Tile DezenyTile;
    private Document dezenyDocument;
    private Tile KostryTile;
    private Document kostryDocument;
    private Tile VydejPrevodTile;
    private Document vydejPrevodDocument;
    private Tile PohybyTile;
    private Document pohybyDocument;
    private Tile VydejkyTile;
    private Document vydejkyDocument;
    private PageGroup hledacekKosterCont;
    private Tile katalogKEXTile;
    private Document katalogKEXDocument;
    private Page dezenyPage;
    private Document vydejkyVseDocument;
    private Tile VydejkyVseTile;
    /// <summary>
    /// Defaults to 1 until something assigns it.
    /// </summary>
    public double PocetBalicku = 1;
    /// <summary>
    /// Created empty so callers can read and add entries without a null check.
    /// </summary>
    public Dictionary<int, float> SlevyNaPneu { get; set; } = new Dictionary<int, float>();
    public Dictionary<int, decimal> CenyNaPneu { get; set; } = new Dictionary<int, decimal>();
    public List<DodaciList> BlokovaneProdeje = new List<DodaciList>();
    /// <summary>
    /// Readonly, so the dictionary instance is never replaced; only its entries change.
    /// </summary>
    private readonly Dictionary<int, StavPlatbyTerminalu> _platbyTerminalem = new();
    public Form1()
    {
        // Any exception during setup is caught below and shown in a dialog, so the form is still
        // constructed.
        try
        {
            // Set before InitializeComponent so that the controls created afterwards use touch
            // mode.
            DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.True;
            SupervisorKlasikCore.NastavRezimUzivatele(Torravio.Framework.SupervisorCore.UserTypeEnum.Normal);
            // The result is kept and gates AfterInit, which runs only after the screens below are
            // registered.
            bool ready = BeforeInit();
            InitializeComponent();
            // This must follow InitializeComponent, because page2 is created there.
            page2.Caption = $"Nastavení dotykového terminálu    •    Verze terminálu: {TerminalRelease.CurrentVersion}";
            // Closing the window calls UvolniProstorPlatby, so that cleanup runs even if no
            // payment flow finished.
            FormClosed += (sender, e) => UvolniProstorPlatby();
            // Adds a Nastavení navigation action on the right edge of the content container bar.
            // canExecuteFunction decides when it is enabled, actionFunction runs on click, and the
            // bar hides after the click.
            var item = new DevExpress.XtraBars.Docking2010.Views.WindowsUI.DelegateAction(canExecuteFunction, actionFunction) { Caption = "Nastavení", Type = DevExpress.XtraBars.Docking2010.Views.WindowsUI.ActionType.Navigation, Edge = DevExpress.XtraBars.Docking2010.Views.WindowsUI.ActionEdge.Right, Behavior = DevExpress.XtraBars.Docking2010.Views.WindowsUI.ActionBehavior.HideBarOnClick };
            // Added to ContentContainerActions, so the action appears on the bar of every content
            // container.
            UI.ContentContainerActions.Add(item);
            // Subscribed first, so this handler runs before UI_QueryControl, which is subscribed
            // after the try block.
            UI.QueryControl += windowsUIView1_QueryControl;
            // The supervisor gets static references to this form and its view, so other screens
            // can reach them.
            DotykackaWinSupervisor.UI = this;
            DotykackaWinSupervisor.View = UI;
            // Each call pairs a screen value with the container and document that show it.
            // KategorieProduktu and Produkty both use katalogDocument.
            DotykackaWinSupervisor.PridejUlohu(ObrazovkaEnum.Zakazka, zakazkacont, zakazkovyListDocument);
            DotykackaWinSupervisor.PridejUlohu(ObrazovkaEnum.Zakazky, zakazkycont, zakazkyDocument);
            DotykackaWinSupervisor.PridejUlohu(ObrazovkaEnum.KategorieProduktu, katalogcont, katalogDocument);
            DotykackaWinSupervisor.PridejUlohu(ObrazovkaEnum.Produkty, produktycont, katalogDocument);
            DotykackaWinSupervisor.PridejUlohu(ObrazovkaEnum.Produkt, produktcont, kartaProduktuDocument);
            UI.UseTransitionAnimation = DevExpress.Utils.DefaultBoolean.True;
            if (ready)
                AfterInit();
            // All four tiles share one handler, which receives the clicked tile as sender.
            OsobniTile.Click += zalozitzakazku_Click;
            NakladniTile.Click += zalozitzakazku_Click;
            ZachrankaTile.Click += zalozitzakazku_Click;
            SkanskaTile.Click += zalozitzakazku_Click;
            tilePlatbaKartou.Click += tilePlatbaKartou_Click;
            tilePlatbaHotove.Click += tilePlatbaHotove_Click;
            tileBezPlatby.Click += tileBezPlatby_Click;
        }
        catch (Exception ex)
        {
            // ToStringAdv formats the exception for the dialog.
            SupervisorKlasikCore.ShowDialogMessage(ex.ToStringAdv());
        }
        // This runs outside the try, so UI_QueryControl is subscribed even when part of the setup
        // above threw. If the earlier subscription succeeded, both handlers run on each
        // QueryControl, in subscription order.
        UI.QueryControl += UI_QueryControl;
    }
    /// <summary>
    /// Runs only when BeforeInit returned true.
    /// </summary>
    private void AfterInit()
    {
        // The MaxOkno user setting decides whether the window starts maximized.
        if (Properties.Settings.Default.MaxOkno)
            WindowState = FormWindowState.Maximized;
        // Writes the uppercase Stredisko name into the second element (index 1) of the tile, so
        // the tile must have at least two elements.
        TabulkaSKlavesnicicsTile.Elements[1].Text = Stredisko.Nazev.ToUpper();
    }
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        BeginInvoke((MethodInvoker)(() =>
        {
        }));
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }
    private void simpleButton1_Click(object sender, EventArgs e)
    {
        // Sends a K keystroke to whichever control currently has focus.
        SendKeys.Send("K");
    }


    private void windowsUIButtonPanel1_Click(object sender, EventArgs e)
    {

    }

    private void documentManager1_DocumentActivate(object sender, DevExpress.XtraBars.Docking2010.Views.DocumentEventArgs e)
    {

    }

    /// <summary>
    /// Raised when the view needs the content control for a document. Every check is a plain if, so
    /// all of them run, and each match creates a fresh user control. Comparison is by reference to
    /// the document fields.
    /// </summary>
    private void windowsUIView1_QueryControl(object sender, DevExpress.XtraBars.Docking2010.Views.QueryControlEventArgs e)
    {
        if (e.Document == zakazkyDocument)
        {
            e.Control = new DotykovyTerminal.Zakazky();

        }
        if (e.Document == zakazkovyListDocument)
        {
            e.Control = new DotykovyTerminal.ZakazkovyList();
        }
        if (e.Document == katalogDocument)
        {
            e.Control = new DotykovyTerminal.Katalog();
        }
        if (e.Document == pneumatikyDocument)
        {
            e.Control = new DotykovyTerminal.Pneumatiky();
        }


        if (e.Document == dokonceniZLDocument)
        {
            e.Control = new DotykovyTerminal.DokonceniZL();
        }
        if (e.Document == hlavickaDocument)
        {
            e.Control = new DotykovyTerminal.Hlavicka();
        }
        if (e.Document == numberInputDocument)
        {
            e.Control = new DotykovyTerminal.NumberInput();
        }
        if (e.Document == otevreneZakazkyDocument)
        {
            e.Control = new DotykovyTerminal.OtevreneZakazky();
        }
        if (e.Document == produktyKategorieDokument)
        {
            e.Control = new DotykovyTerminal.ProduktyKategorie();
        }
        if (e.Document == jinyProduktDocument)
        {
            e.Control = new DotykovyTerminal.JinyProdukt();
        }
        if (e.Document == uzivateleDocument)
        {
            e.Control = new DotykovyTerminal.Uzivatele();
        }
        if (e.Document == otevreneDnesniZakazkyDocument)
        {
            e.Control = new DotykovyTerminal.OtevreneDnesniZakazky();
        }
        if (e.Document == kartaProduktuDocument)
        {
            e.Control = new DotykovyTerminal.KartaProduktu();
        }
        // Both katalogDocument and documentKatalogCely get a Katalog control.
        if (e.Document == documentKatalogCely)
        {
            e.Control = new DotykovyTerminal.Katalog();
        }
        if (e.Document == otevreneZitrejsiZakazkyDocument)
        {
            e.Control = new DotykovyTerminal.OtevreneZitrejsiZakazky();
        }
        if (e.Document == nastaveniDocument)
        {
            e.Control = new DotykovyTerminal.Nastaveni();
        }
        if (e.Document == adresarDocument)
        {
            e.Control = new DotykovyTerminal.Adresar();
        }
        if (e.Document == balickyDocument)
        {
            e.Control = new DotykovyTerminal.Balicky();
        }
        if (e.Document == PrijemKostryDocument)
        {
            e.Control = new DotykovyTerminal.PrijemKostry();
        }
        if (e.Document == prijemkyKosterDocument)
        {
            e.Control = new DotykovyTerminal.PrijemkyKoster();
        }
        if (e.Document == prijemkyPNEUDocument)
        {
            e.Control = new DotykovyTerminal.PrijemkyPNEU();
        }
        if (e.Document == katalogKEXDocument)
        {
            e.Control = new DotykovyTerminal.katalogKEX();
        }
        if (e.Document == vydejkyVseDocument)
        {
            e.Control = new DotykovyTerminal.VydejkyVse();
        }
        if (e.Document == vydejPrevodDocument)
        {
            e.Control = new DotykovyTerminal.VydejPrevod();
        }
        if (e.Document == dezenyDocument)
        {
            e.Control = new DotykovyTerminal.Dezeny();
        }

        // Documents with no match get an empty Control, so e.Control is never left null.
        if (e.Control == null)
        {
            e.Control = new Control();
        }
    }

    private void pageGroup2_ButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
    {
        var zakazky = zakazkyDocument.Control as DotykovyTerminal.Zakazky;
    }

    /// <summary>
    /// The as cast returns null when zakazkovyListDocument holds no control yet or holds a
    /// different type. windowsUIView1_QueryControl assigns that document a ZakazkovyList.
    /// </summary>
    public DotykovyTerminal.PrijemKostry PK { get { return zakazkovyListDocument.Control as DotykovyTerminal.PrijemKostry; } }
    /// <summary>
    /// Prijemka and DatovyProstorPR are read through the supervisor's PrijemKostry and yield null
    /// when it is null.
    /// </summary>
    public Prijemka Prijemka { get { return PrijemKostry?.Prijemka; } }
    public DatovyProstor DatovyProstorPR { get { return PrijemKostry?.DatovyProstor; } }
    public DataHelperPrijemKostry PrijemKostry { get { return DotykackaWinSupervisor.PrijemKostry; } }

    public DodaciList DodaciList { get; set; }
    /// <summary>
    /// The setter keeps exactly one Changed subscription, on the current order.
    /// </summary>
    public ServisniZakazka Zakazka
    {
        get
        {
            return _Zakazka;
        }
        set
        {
            // Assigning the same instance returns early, so its handler is not subscribed twice
            // and PriZmeneZakazky does not rerun.
            if (_Zakazka == value)
            {
                return;
            }
            // Unsubscribes from the old order first, so its later changes no longer call
            // PriZmeneZakazky.
            if (_Zakazka != null)
            {
                _Zakazka.Changed -= _Zakazka_Changed;
            }
            _Zakazka = value;
            // Assigning null only unsubscribes and skips PriZmeneZakazky. For a non-null order,
            // PriZmeneZakazky runs once before the handler is attached.
            if (_Zakazka != null)
            {
                PriZmeneZakazky();
                _Zakazka.Changed += _Zakazka_Changed;




            }
        }
    }

    /// <summary>
    /// Every XPO change notification on the order, whatever the property, reruns the full
    /// PriZmeneZakazky.
    /// </summary>
    private void _Zakazka_Changed(object sender, DevExpress.Xpo.ObjectChangeEventArgs e)
    {
        PriZmeneZakazky();
    }


}
