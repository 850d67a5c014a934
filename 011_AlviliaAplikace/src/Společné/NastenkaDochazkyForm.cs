/*
 * Shows one employee's attendance for a chosen month, together with a live list of who is present
 * today, monthly hour totals and this year's holiday balance. SmenyTentoMesic is the central step:
 * on its first call it creates the data sources and fields, and on every call it reloads the
 * month's shifts and recomputes all totals and captions. Changing Mesic through the month, year or
 * today buttons, reloading the data, or picking another employee all lead back to it. Context-menu
 * actions on the shift grid change shifts through BLDochazka, save the DataSpace and reload. The
 * pridavamPich counter is shared by SmenyTentoMesic, SmenaDne and PridejAktualniPich and stops a
 * punch from being generated while the form itself is loading data or moving focus.
 */
using System;
using System.Linq;
using System.Drawing;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraGrid;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.Xpo;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;

namespace Alvilia.Aplikace.Společné
{
    public class NastenkaDochazkyForm : AXForm
    {
        private AXTimeSpanControl Odpracovano;
        private AXMenuButton CloseMenuButton;
        private AXMenuButton RefreshMenuButton;
        private AXMenuButton EditMenuButton;
        private AXMenuButton SaveMenuButton;
        private AXMenuButton CancelMenuButton;
        private AXMenuItem DetailMenuButton;
        /// <summary>
        /// Backing field for Mesic. Only its Year and Month are read by the queries, so any day
        /// inside a month selects that whole month.
        /// </summary>
        DateTime _Mesic;
        AXButtonDataField buttonTerminal;
        AXButtonDataField buttonVykaz;
        AXViewerControl gridUkoly;
        AXTextDataField textFond;
        AXTimeSpanControl textPrevedeneHodinyZ;
        AXTextDataField textVykazanaAbsence;
        AXTextDataField textVykaznaPrace;
        AXTextDataField textEvidovano;
        AXTextDataField textVykazno;
        AXTimeSpanControl textPrevedeneHodinyDo;
        AXTextDataField textZbyvaOdpracovat;
        AXTextDataField textSaldo;
        AXCaptionDataField textSaldoCaption;
        AXViewerControl GridMesicniDochazky;
        AXCollection SmenyDS;
        AXDataObjectDataSource ZamestnanecDS;
        AXDataObjectDataSource ZamestnanecTentoMesicDS;
        AXDataObjectDataSource ZamestnanecPredMesicDS;
        /// <summary>
        /// Monthly totals. SmenyTentoMesic replaces this with a new instance on every call, so sums
        /// never carry over between months or employees.
        /// </summary>
        NapocetSmenZaMesic napocet = new NapocetSmenZaMesic();
        /// <summary>
        /// Re-entrancy counter. SmenyTentoMesic and SmenaDne raise it for the time they change data
        /// or focus, and PridejAktualniPich does nothing unless it is zero. Each increment has to
        /// be matched by a decrement, or punches stop being generated.
        /// </summary>
        int pridavamPich = 0;
        /// <summary>
        /// Employee whose month is shown. The value -1 means the logged-in employee, and Reload
        /// resolves it that way.
        /// </summary>
        public int VybranyZamestnanecOID = -1;
        private Color notBeenYet = Supervisor.GetColorByName("ReadOnly");
        /// <summary>
        /// Maps each menu item of the "Celodenní činnost" submenu to its work item. The context
        /// menu rebuilds it each time it opens, and zalozitabs looks the clicked item up here.
        /// </summary>
        Dictionary<AXMenuItem, PolozkaPrace> absence;
        AXTextDataField textFondDovolene;
        AXTextDataField textCerpanaDovolena;
        AXTextDataField textDovolenaZbyva;
        AXViewerControl gridUzivatele;
        public NastenkaDochazkyForm(AXFormTask task = null) : base(task)
        {
        }

        public override AXSpace GetDefaultSpace() => new DatovyProstor();

        /// <summary>
        /// Initialisation order matters. The month buttons and the users grid are created first,
        /// then SmenyTentoMesic creates the data sources and shift grid that SmenaDne walks.
        /// GenerateMenu must run before UpdateToolbar, because UpdateToolbar sets the Enabled state
        /// of the menu buttons created there.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            PridejTlacitka();
            PridejPrihlaseneUzivatele1();
            SmenyTentoMesic();

            // Null makes SmenaDne use the current time, so the form opens with today's shift
            // focused when the current month has one.
            SmenaDne(null);
            GenerateMenu();

            // The form starts read-only, and the Edit button switches it to editable.
            ReadOnly = true;
            UpdateToolbar(false);
        }

        public override void AfterShown()
        {
            base.AfterShown();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Framework reload hook. It rebuilds everything, including the list of present users, and
        /// returns true.
        /// </summary>
        public override bool OnDataReloading()
        {
            Reload(true);
            return true;
        }
        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
        }
        /// <summary>
        /// Rebuilds the view for the selected employee. When reloaduzivatele is true, the
        /// present-users grid is refreshed as well. The focused shift's start is remembered so the
        /// same day can be refocused after the data is replaced.
        /// </summary>
        void Reload(bool reloaduzivatele)
        {
            var idzam = VybranyZamestnanecOID;
            // The value -1 means no employee was picked in the users grid, so the logged-in
            // employee is shown.
            if (idzam == -1)
            {
                idzam = Zamestnanec.OidPrihlasenehoZamestnance;
            }
            if (reloaduzivatele == true)
            {
                PridejPrihlaseneUzivatele1();
            }
            if (SmenyDS != null && ZamestnanecDS != null)
            {
                DateTime? zbsmena;
                zbsmena = null;
                // Only a focused PracovniSmena gives a day to restore. Any other focused row, or
                // none, leaves zbsmena null.
                if (GridMesicniDochazky != null && GridMesicniDochazky.FocusedDataObject is PracovniSmena)
                {
                    zbsmena = ((PracovniSmena)GridMesicniDochazky.FocusedDataObject).ZakladniDobaOd;
                }
                // Both data sources are cleared before the identity map is dropped, so no control
                // keeps showing objects from the discarded cache.
                SmenyDS.Data = null;
                ZamestnanecDS.Data = null;
                // Dropping the identity map makes GetObjectByKey and the queries in
                // SmenyTentoMesic read current rows from the database instead of returning cached
                // instances.
                DataSpace.Session.DropIdentityMap();
                ZamestnanecDS.Data = DataSpace.Session.GetObjectByKey<Zamestnanec>(idzam);
                SmenyTentoMesic();
                // Focus is restored only when the reload left no row focused. If the remembered
                // day no longer belongs to the shown month, SmenaDne finds no match and focus
                // stays empty.
                if (zbsmena != null && GridMesicniDochazky.FocusedDataObject == null)
                {
                    SmenaDne(zbsmena.Value);
                }
            }
            else
            {
                // The data sources do not exist yet, so SmenyTentoMesic creates them. SmenaDne is
                // then called without a date and focuses today's shift.
                SmenyTentoMesic();
                SmenaDne();
            }

        }
        private void ResetTimer()
        {

        }
        /// <summary>
        /// Any change of the Mesic property reloads shifts and totals for the new month. The month
        /// and year buttons rely on this, because they only assign Mesic.
        /// </summary>
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            if (e.PropertyName == nameof(Mesic))
            {
                SmenyTentoMesic();
            }

        }

        /// <summary>
        /// Builds the ribbon. The "Nástěnka" menu holds two "Editace" groups: the first holds only
        /// Close, the second holds Refresh, Edit, Save, Cancel and Detail. The buttons are kept in
        /// fields so UpdateToolbar can enable and disable them.
        /// </summary>
        protected void GenerateMenu()
        {
            var mMain = new AXMenu(this, "Seznam") { Caption = "Nástěnka" };
            ToolBar.Items.Add(mMain);

            var mEditMain = new AXMenu(this, "Úloha") { Caption = "Editace" };
            mMain.Items.Add(mEditMain);

            CloseMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.CP),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.CP),
                Caption = "Zavřít",
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,

            };
            CloseMenuButton.Clicked += CloseMenuButton_Clicked;
            CloseMenuButton.Enabled = true;
            mEditMain.Items.Add(CloseMenuButton);


            var mMenu = new AXMenu(this, "Seznam") { Caption = "Editace" };
            mMain.Items.Add(mMenu);

            RefreshMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.Refresh),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Refresh),
                Caption = "Obnovit",
                BeginGroup = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,
            };
            RefreshMenuButton.Clicked += RefreshMenuButton_Clicked;
            mMenu.Items.Add(RefreshMenuButton);


            EditMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.Maintain),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Maintain),
                BeginGroup = true,
                Caption = "Editovat",
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,

            };
            EditMenuButton.Clicked += EditMenuButton_Clicked;
            mMenu.Items.Add(EditMenuButton);

            SaveMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.Save),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Save),
                Caption = "Uložit",
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,

            };
            SaveMenuButton.Clicked += SaveMenuButton_Clicked;
            mMenu.Items.Add(SaveMenuButton);

            CancelMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage(ImageTypeEnum.Cancel),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Cancel),
                Caption = "Storno",
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,

            };
            CancelMenuButton.Clicked += CancelMenuButton_Clicked;
            mMenu.Items.Add(CancelMenuButton);

            DetailMenuButton = new AXMenuButton(this, null)
            {
                LargeImage = Supervisor.GetLargeImage("Zoom"),
                SmallImage = Supervisor.GetSmallImage(ImageTypeEnum.Detail),
                BeginGroup = true,
                Caption = "Detail",
                Enabled = true,
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,

            };
            DetailMenuButton.Clicked += DetailMenuButton_Clicked;
            mMenu.Items.Add(DetailMenuButton);


        }

        /// <summary>
        /// Each click shows or hides the detail panel.
        /// </summary>
        private void DetailMenuButton_Clicked(object sender, EventArgs e)
        {
            DetailVisible = !DetailVisible;
        }

        public void pokus()
        {
            pokusrec(1);
        }
        public void pokusrec(int level)
        {
        }
        /// <summary>
        /// Switches the toolbar between view mode (false: Edit and Refresh enabled) and edit mode
        /// (true: Save and Cancel enabled). No mode has all four buttons enabled at once.
        /// </summary>
        private void UpdateToolbar(bool editovan)
        {
            SaveMenuButton.Enabled = editovan;
            CancelMenuButton.Enabled = editovan;
            EditMenuButton.Enabled = !editovan;
            RefreshMenuButton.Enabled = !editovan;
        }

        /// <summary>
        /// Returns to read-only mode and reloads the data through the framework, which replaces the
        /// shown values with what ReloadData loads.
        /// </summary>
        private void CancelMenuButton_Clicked(object sender, EventArgs e)
        {
            ReadOnly = true;
            ReloadData(false);
            UpdateToolbar(false);
        }

        /// <summary>
        /// Validation is requested before saving. If the save fails, the exception is shown and the
        /// form stays editable with Save and Cancel still enabled, so the user can correct the data
        /// and try again.
        /// </summary>
        private void SaveMenuButton_Clicked(object sender, EventArgs e)
        {
            RequestValidation();
            if (!DataSpace.Save(true))
            {
                SupervisorCore.ShowException(DataSpace.Exception);
                return;
            }
            ReadOnly = true;

            UpdateToolbar(false);
        }
        /// <summary>
        /// Edit is enabled only in view mode, so inverting ReadOnly here switches the form from
        /// read-only to editable.
        /// </summary>
        private void EditMenuButton_Clicked(object sender, EventArgs e)
        {

            UpdateToolbar(true);
            ReadOnly = !ReadOnly;
        }
        private void RefreshMenuButton_Clicked(object sender, EventArgs e)
        {
            ReloadData(false);
        }
        private void CloseMenuButton_Clicked(object sender, EventArgs e)
        {
            Close(true, false);
        }

        private void GridDochazky_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            dynamic dochazka = e.Data;
            if (dochazka != null)
            {
                if (dochazka.JePrichod)
                    e.Appearance.BackColor = NastenkaProDochazkuForm.PrichodColor;
                if (dochazka.JeOdchod)
                    e.Appearance.BackColor = NastenkaProDochazkuForm.OdchodColor;
            }
        }

        /// <summary>
        /// Creates the Terminal and Výkaz buttons once. The null checks make repeated calls
        /// harmless.
        /// </summary>
        private void VytvorTlacitka()
        {
            if (buttonTerminal == null)
            {

                buttonTerminal = new AXButtonDataField(this, "TerminalButton")
                {
                    Caption = "Terminál"
                };
                buttonTerminal.Caption = "Terminál";
                buttonTerminal.Clicked += buttonTerminal_Clicked;
                Add(buttonTerminal);
            }
            if (buttonVykaz == null)
            {

                buttonVykaz = new AXButtonDataField(this, "VykazlButton")
                {
                    Caption = "Výkaz"
                };
                buttonVykaz.Caption = "Výkaz";
                buttonVykaz.Clicked += buttonVykaz_Clicked;
                Add(buttonVykaz);
            }
        }

        /// <summary>
        /// Výkaz generates a punch for today's shift. It runs only when the focused row is a shift,
        /// and PridejAktualniPich itself picks today's shift, not the focused one.
        /// </summary>
        private void buttonVykaz_Clicked(object sender, EventArgs e)
        {
            if (SmenyDS.GetFocusedDataObject() is PracovniSmena)
            {
                var smena = (PracovniSmena)SmenyDS.FocusedData.Data;
                PridejAktualniPich(false);
            }
        }


        /// <summary>
        /// Starts the attendance terminal task, which is looked up by its registered name.
        /// </summary>
        private void buttonTerminal_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.PlatformSuperVisor.RunTask(SupervisorCore.GetTaskByName("DochazkovyTerminal5Task"));
        }

        private void PridejUkoly()
        { 
            if (gridUkoly == null)
            {
                var name = "Uloly";
                gridUkoly = new AXViewerControl(this, $"{name}Grid")
                {
                    
                };
                Add(gridUkoly);
                gridUkoly.Views.Add(new AXGridViewControl(this) { Name = "Tabulka" });
                gridUkoly.Grid.EnableNewData = false;
                gridUkoly.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;
                gridUkoly.Grid.ShowBorders = false;
                gridUkoly.Grid.ShowGroupedColumns = true;
                gridUkoly.Grid.ShowCaptionWhenGrouped = false;
                gridUkoly.Grid.Columns.Add(new AXDateTimeColumn(this)
                {
                    FieldName = "Termin",
                    Caption = "Termín",
                    Mask = "d",
                    GroupIndex = 0,
                    SortIndex = 1,
                    GroupInterval = ColumnGroupInterval.DateRange,
                });
                gridUkoly.Grid.Columns.Add(new AXColumnBase(this)
                {
                    FieldName = nameof(Ukol.Nazev),
                    Caption = "Název",
                }) ;
                gridUkoly.Grid.Columns.Add(new AXProgressViewColumn(this)
                {
                    FieldName = "ProcentoPlneni",
                    Caption = "Progres",

                });

                gridUkoly.Grid.Columns.Add(new AXColumnBase(this)
                {
                    FieldName = nameof(Ukol.Splneno),
                    Caption = "Splněno",

                });

            }
            var ukoly = base.DataSpace.Session.Query<Ukol>()
                .Where(ukol => ukol.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && (ukol.DatumDo > DateTime.Today || (ukol.DatumDo <= DateTime.Today && ukol.Splneno != true)))
                .Select(ukol => new
            {
                Termin = ukol.DatumDo,
                ukol.Nazev,
                ProcentoPlneni = ukol.Prubeh,
                ukol.Splneno
            });
                
            gridUkoly.Data = ukoly;


        }





        /// <summary>
        /// Selected month. Setting it raises a change that OnObjectChanged answers by calling
        /// SmenyTentoMesic.
        /// </summary>
        [AXBindable(nameof(Mesic))]
        public DateTime Mesic
        {
            get { return GetMemberValue(nameof(Mesic), ref _Mesic); }
            set { SetMemberValue(nameof(Mesic), value, ref _Mesic); }
        }

        /// <summary>
        /// Employee currently loaded in ZamestnanecDS. It is null when the data source holds no
        /// Zamestnanec.
        /// </summary>
        public Zamestnanec Zamestnanec
        {
            get
            {
                return ZamestnanecDS.Data as Zamestnanec;
            }
        }

        /// <summary>
        /// Focuses the shift row whose start falls on the given day; without an argument, the
        /// current day is used. Focus is set with pridavamPich raised, so the focus change cannot
        /// trigger a punch. If several shifts start that day, the last one in the collection ends
        /// up focused.
        /// </summary>
        public void SmenaDne(DateTime? den = default(DateTime?))
        {
            if (!den.HasValue)
                den = DateTime.Now;
            foreach (var polozka in SmenyDS)
            {
                if (polozka is PracovniSmena)
                {
                    if (((PracovniSmena)polozka).ZakladniDobaOd.Date == den.Value.Date)
                    {
                        pridavamPich++;
                        GridMesicniDochazky.FocusedView.FocusedObject = polozka;
                        pridavamPich--;
                    }
                }
            }
        }
        /// <summary>
        /// Lazily creates the data sources, fields and shift grid, then reloads this month's data
        /// for the loaded employee and recomputes every total and caption. Any field created here
        /// is created only on the first call, while its Data and Caption are refreshed on every
        /// call.
        /// </summary>
        void SmenyTentoMesic()
        {
            pridavamPich++;
            if (SmenyDS == null)
            {
                SmenyDS = new AXCollection(this, "SmenyDS")
                {
                    EnableServerMode = false,
                    LoadingEnabled = true,
                };
                SmenyDS.ClassInfo = DataSpace.Session.GetClassInfo<PracovniSmena>();
                Add(SmenyDS);
            }
            if (ZamestnanecDS == null)
            {
                ZamestnanecDS = new AXDataObjectDataSource(this, "ZamestnanecDS");
                ZamestnanecDS.ClassInfo = SupervisorCore.GetMetadata(typeof(Zamestnanec));

                Add(ZamestnanecDS);
            }
            if (this.Zamestnanec == null)
                ZamestnanecDS.Data = DataSpace.Session.GetObjectByKey<Zamestnanec>(Zamestnanec.OidPrihlasenehoZamestnance);
            // An unset month (MinValue) defaults to the current month.
            if (Mesic == DateTime.MinValue)
                Mesic = DateTime.Now;
            if (ZamestnanecTentoMesicDS == null)
            {
                ZamestnanecTentoMesicDS = new AXDataObjectDataSource(this, "ZamestnanecTentoMesicDS");
                ZamestnanecTentoMesicDS.ClassInfo = SupervisorCore.GetMetadata(typeof(ZamestnanecMesic));
                Add(ZamestnanecTentoMesicDS);
            }
            if (Odpracovano == null)
            {
                Odpracovano = new AXTimeSpanControl(this, "Odpracovano");
                Add(Odpracovano);
            }

            // The month record is looked up in three steps: first the database, then objects
            // already pending save (NeulozenyMesic), and only then a newly created one. This
            // reuses a pending record instead of creating a second record for the same month.
            var tentomesic = DataSpace.Session.Query<ZamestnanecMesic>()
                            .Where(z=>z.Zamestnanec.Oid == this.Zamestnanec.Oid
                            && z.Rok == Mesic.Year
                            && z.Mesic == Mesic.Month).FirstOrDefault() ?? NeulozenyMesic(Mesic.Year, Mesic.Month);
            if (tentomesic == null)
            {
                tentomesic = new ZamestnanecMesic(DataSpace)
                {
                    Zamestnanec = this.Zamestnanec,
                    Mesic = Mesic.Month,
                    Rok = Mesic.Year,
                };
            }
            ZamestnanecTentoMesicDS.Data = tentomesic;

            if (textPrevedeneHodinyDo == null)
            {
                textPrevedeneHodinyDo = new AXTimeSpanControl(this, "PrevedenoDo")
                {
                    DataSource = ZamestnanecTentoMesicDS,
                    FieldName = nameof(ZamestnanecMesic.PrevodHodin),
                    CanBeSerialized = false,
                    Caption = "Převedeno do",
                    Mask = "hh"
                };
                Add(textPrevedeneHodinyDo);
            }
            // The "Převedeno do" caption names the next month. AddMonths rolls December over into
            // January of the next year.
            textPrevedeneHodinyDo.Caption = $"Převedeno do {Mesic.AddMonths(1):MMMM}";
            if (ZamestnanecPredMesicDS == null)
            {
                ZamestnanecPredMesicDS = new AXDataObjectDataSource(this, "ZamestnanecPredMesicDS");
                ZamestnanecPredMesicDS.ClassInfo = SupervisorCore.GetMetadata(typeof(ZamestnanecMesic));
                Add(ZamestnanecPredMesicDS);
            }
            // The same three-step lookup as above, for the previous month. Its PrevodHodin is the
            // transfer into the shown month.
            var predmesicem = Mesic.AddMonths(-1);
            var predmesymesic = DataSpace.Session.Query<ZamestnanecMesic>()
                            .Where(z => z.Zamestnanec.Oid == this.Zamestnanec.Oid
                            && z.Rok == predmesicem.Year
                            && z.Mesic == predmesicem.Month).FirstOrDefault() ?? NeulozenyMesic(predmesicem.Year, predmesicem.Month);
            if (predmesymesic == null)
            {
                predmesymesic = new ZamestnanecMesic(DataSpace)
                {
                    Zamestnanec = this.Zamestnanec,
                    Mesic = predmesicem.Month,
                    Rok = predmesicem.Year,
                };
            }
            ZamestnanecPredMesicDS.Data = predmesymesic;

            if (textPrevedeneHodinyZ == null)
            {
                textPrevedeneHodinyZ = new AXTimeSpanControl(this, "PrevedenoZ")
                {
                    DataSource = ZamestnanecPredMesicDS,
                    FieldName = nameof(ZamestnanecMesic.PrevodHodin),
                    CanBeSerialized = false,
                    Caption = "Převedeno z",
                    Mask = "hh"
                };
                Add(textPrevedeneHodinyZ);
            }
            // The "Převedeno z" caption shows the previous month and its year, because in January
            // the previous month falls in another year.
            textPrevedeneHodinyZ.Caption = $"Převedeno z {(Mesic.AddMonths(-1)):MMMM yyyy}";
            var firstOfMonth = new DateTime(Mesic.Year, Mesic.Month, 1);
            // Half-open range on the shift start: from the first day of the month inclusive to the
            // first day of the next month exclusive. A shift starting at any time on the last day
            // of the month is included, and one starting at midnight on the 1st of the next month
            // is not.
            SmenyDS.Criteria = new BinaryOperator(nameof(PracovniSmena.ZakladniDobaOd), firstOfMonth, BinaryOperatorType.GreaterOrEqual)
                & new BinaryOperator(nameof(PracovniSmena.ZakladniDobaOd), firstOfMonth.AddMonths(1), BinaryOperatorType.Less)
                & new BinaryOperator("Zamestnanec.Oid", this.Zamestnanec.Oid);

            SmenyDS.UpdateData();
            napocet = new NapocetSmenZaMesic();
            DateTime zbyvalododata = DateTime.MinValue;
            // Only shifts that start today or earlier add to the totals, so future planned shifts
            // do not count towards the fund.
            if (SmenyDS.Count > 0)
            {
                foreach (PracovniSmena sm in SmenyDS.Collection)
                {
                    if (sm.ZakladniDobaOd.Date <= DateTime.Today)
                    {
                        // Tracks the latest counted shift start. The "Ke dni" captions show this
                        // date. If no shift is counted they show today (set below).
                        if (sm.ZakladniDobaOd > zbyvalododata)
                            zbyvalododata = sm.ZakladniDobaOd;
                        // Paid absence and reported time are summed as TimeSpan values, while the
                        // fund is summed in hours as a float.
                        napocet.PlacenaAbsence += sm.PlacenaAbsence;
                                napocet.Vykazano += sm.Vykazano;
                        if (sm.ZakladniDobaOd.Date == DateTime.Today)//pokud je to dnes vykazano muze byt z ulohy mensi nez fond a fond se nemuze pocitat jako cely, jen do okamziku nez
                        {
                            // Today's attendance records are loaded so the end-of-shift check
                            // below sees them.
                            sm.Dochazka.Load();
                            bool jekonecsmeny = sm.Dochazka.FirstOrDefault(p => p.JeKonecSmeny) != null;
                            // Today's fund counts in full only after an end-of-shift record
                            // exists. Before that it is capped by the hours reported so far. For
                            // example, with DenniFond 8 and 3 hours reported, 3 is added; with 10
                            // hours reported, 8 is added.
                            napocet.Fond += (jekonecsmeny ? sm.DenniFond : Math.Min((float)sm.Vykazano.TotalHours, sm.DenniFond));
                        }
                        else
                            napocet.Fond += sm.DenniFond;
                        napocet.VykazanaAbsence += sm.DenniVykazanaAbsence;
                        napocet.VykazanaPrace += sm.DenniVykazanaPrace;
                        napocet.Evidovano += sm.DenniDochazkaCelkem;
                    }
                }

            }
            if (zbyvalododata == DateTime.MinValue)
                zbyvalododata = DateTime.Today;

            if (textFond == null)
            {

                textFond = new AXTextDataField(this, "Fond")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Editable = false,
                    Caption = "Fond",
                    CanBeSerialized = false,
                    Mask = "hh"
                };
                Add(textFond);
            }
            // The float fund in hours becomes a TimeSpan. This value feeds both the Fond field and
            // the zbyva calculation below.
            var fondhodiny = TimeSpan.FromHours(napocet.Fond);
            textFond.Data = fondhodiny;
            if (textEvidovano == null)
            {

                textEvidovano = new AXTextDataField(this, "evidovanomesic")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Evidováno",
                    Editable = false,
                    CanBeSerialized = false,
                    Mask = "hh"
                };
                textEvidovano.Caption = "Evidováno měsic";
                Add(textEvidovano);
            }

            textEvidovano.Data = napocet.Evidovano;


            if (textVykazno == null)
            {

                textVykazno = new AXTextDataField(this, "vykazanomesic")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Vykázáno",
                    Editable = false,
                    CanBeSerialized = false,
                    Mask = "hh"
                };
                textVykazno.Caption = "Vykazano měsic";
                Add(textVykazno);
            }

            textVykazno.Data = napocet.Vykazano;


            if (textVykazanaAbsence == null)
            {

                textVykazanaAbsence = new AXTextDataField(this, "Absence")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Výkázána absence",
                    Editable = false,
                    CanBeSerialized = false,
                    Mask = "hh"
                };
                Add(textVykazanaAbsence);
            }

            var vykabsence = napocet.VykazanaAbsence;
            textVykazanaAbsence.Data = vykabsence;

            if (textVykaznaPrace == null)
            {

                textVykaznaPrace = new AXTextDataField(this, "Odpracovano1")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Editable = false,
                    Caption = "Výkázána práce",
                    CanBeSerialized = false,
                    Mask = "hh"
                };
                textVykaznaPrace.Caption = "Odpracováno";
                Add(textVykaznaPrace);
            }
            textVykaznaPrace.Data = napocet.VykazanaPrace;



            if (textZbyvaOdpracovat == null)
            {
                textZbyvaOdpracovat = new AXTextDataField(this, "Zbyva")
                {

                    CanBeSerialized = false,
                    Editable = false,
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Zbývá celkem",
                    Mask = "hh"
                };
                Add(textZbyvaOdpracovat);
            }
            if (textSaldo == null)
            {
                textSaldo = new AXTextDataField(this, "Saldo")
                {

                    CanBeSerialized = false,
                    Editable = false,
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Zbývá",
                    Mask = "hh"
                };
                Add(textSaldo);
            }

            if (textSaldoCaption == null)
            {
                textSaldoCaption = new AXCaptionDataField(this, "captionsaldo")
                {

                    CanBeSerialized = false,
                    Caption = "Zbývá "

                };
                textSaldoCaption.Caption = "Zbývá text";
                textSaldoCaption.FontStyle = System.Drawing.FontStyle.Bold;
                Add(textSaldoCaption);
            }


            // Hours still to work after transfers: fund minus the transfer from last month minus
            // paid absence plus the transfer to next month. For example, a 160 h fund, 5 h
            // transferred in, 8 h paid absence and 0 h transferred out give 147 h. With a 10 h
            // fund and 12 h transferred in, the result is -2 h.
            var zbyva = fondhodiny - predmesymesic.PrevodHodin - napocet.PlacenaAbsence + tentomesic.PrevodHodin;
            // A negative result switches the caption to a surplus, and the value is then shown as
            // a positive duration. The -2 h case above displays 2 h labelled "nadbývá".
            if (zbyva < TimeSpan.Zero)
            {
                textZbyvaOdpracovat.Caption = $"Po převodu nadbývá";
            }
            else
            {
                textZbyvaOdpracovat.Caption = $"Po převodu zbývá";
            }
            textZbyvaOdpracovat.Data = zbyva < TimeSpan.Zero ? zbyva.Negate() : zbyva;

            // Balance used for the bold status caption: paid absence minus fund plus the transfer
            // in minus the transfer out.
            var saldo = napocet.PlacenaAbsence - TimeSpan.FromHours(napocet.Fond) + (predmesymesic == null ? TimeSpan.Zero : predmesymesic.PrevodHodin) - (tentomesic == null ? TimeSpan.Zero : tentomesic.PrevodHodin);
            // The cast to int truncates toward zero, leaving whole minutes. For example, -1:30:45
            // gives -90.75 minutes, which becomes -90, so the caption shows -1:30:00.
            saldo = TimeSpan.FromMinutes((int)saldo.TotalMinutes);
            textSaldo.Caption = $"K dispozici k převodu";
            // A zero balance, or an employee for whom KontrolovatVykazanouDochazku is false, shows
            // "nic nechybí" in the good colour. Otherwise the sign of the balance chooses "chybí"
            // (bad colour) or "nadbývá" (good colour), and the amount is shown as an absolute
            // value.
            if (saldo == TimeSpan.Zero || (this.Zamestnanec != null && this.Zamestnanec.KontrolovatVykazanouDochazku == false))
            {
                textSaldoCaption.Caption = "Ke dni " + zbyvalododata.ToString("dddd d.M.yyyy") + " nic nechybí";
                textSaldoCaption.CaptionColorName = "GoodResult";
            }
            else
                if (saldo < TimeSpan.Zero)
            {
                textSaldoCaption.Caption = "Ke dni " + zbyvalododata.ToString("dddd d.M.yyyy") + " chybí " + (saldo < TimeSpan.Zero ? saldo.Negate() : saldo).ToLongString();
                textSaldoCaption.CaptionColorName = "BadResult";
            }
            else
            {
                textSaldoCaption.Caption = "Ke dni " + zbyvalododata.ToString("dddd d.M.yyyy") + " nadbývá " + (saldo < TimeSpan.Zero ? saldo.Negate() : saldo).ToLongString();
                textSaldoCaption.CaptionColorName = "GoodResult";
            }
            // Amount available for transfer: paid absence minus fund plus the transfer in, without
            // the transfer out. Values under 4 hours, negatives included, are shown as zero. For
            // example, 3 h shows 0 and 5 h shows 5 h.
            var zbyvaodpracovat = napocet.PlacenaAbsence - TimeSpan.FromHours(napocet.Fond) + (predmesymesic == null ? TimeSpan.Zero : predmesymesic.PrevodHodin);
            textSaldo.Data = zbyvaodpracovat < new TimeSpan(4, 0, 0) ? TimeSpan.Zero : zbyvaodpracovat;

            // The shift grid is created once and bound to SmenyDS. Later calls only change the
            // criteria of SmenyDS and reload it.
            if (GridMesicniDochazky == null)
            {
                GridMesicniDochazky = new AXViewerControl(this, "GridMesicniDochazky");
                Add(GridMesicniDochazky);
                GridMesicniDochazky.Views.Add(new AXGridViewControl(this) { Name = "Tabulka" });
                GridMesicniDochazky.Grid.FocusedObjectChanged += GridMesicniDochazky_FocusedObjectChanged;
                GridMesicniDochazky.Grid.EnableNewData = false;
                GridMesicniDochazky.Grid.CustomContextMenu += GridMesicniDochazky_CustomContextMenu;
                GridMesicniDochazky.DataSource = SmenyDS;
                GridMesicniDochazky.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;
            }
            // Focus-change events stay locked until the end of this method, while the holiday data
            // below is queried and written.
            if (GridMesicniDochazky != null)
                GridMesicniDochazky.Grid.LockFocusedChangedEvent();

            // The holiday figures always use the calendar year of today, not the year of the shown
            // month.
            DateTime rokx = DateTime.Today;
            int rok = rokx.Year;
            // Holiday entitlement for the year. FirstOrDefault gives the type's default when the
            // employee has no record for that year.
            var nazevdovolene = DataSpace.Session.Query<ZamestnanecRok>().
                Where(ru => ru.Zamestnanec.Oid == this.Zamestnanec.Oid && ru.Rok == rok).Select(ru => ru.DovolenaNarok).FirstOrDefault();
            // Holiday taken is the sum of Dny over work movements whose work code is "DOV" and
            // whose date falls in that year.
            var cerpano = DataSpace.Session.Query<PohybPrace>().
             Where(x => x.Zamestnanec.Oid == this.Zamestnanec.Oid & x.Prace.Kod == "DOV" & x.Datum.Year == rok).Sum(pohyb => pohyb.Dny);


            if (textFondDovolene == null)
            {
                textFondDovolene = new AXTextDataField(this, "textFondDovolene")
                {
                    DataMemberInfo = typeof(string),
                    Caption = "Nárok dovolené",
                };


                Add(textFondDovolene);
            }

            textFondDovolene.Data = $"{nazevdovolene} dnů.";

            if (textCerpanaDovolena == null)
            {
                textCerpanaDovolena = new AXTextDataField(this, "textCerpanaDovolena")
                {
                    DataMemberInfo = typeof(string),
                    Caption = "Čerpaná dovolená"
                };
                Add(textCerpanaDovolena);
            }

            textCerpanaDovolena.Data = $"{cerpano} dnů.";

            if (textDovolenaZbyva == null)
            {
                textDovolenaZbyva = new AXTextDataField(this, "textDovolenaZbyva")
                {
                    DataMemberInfo = typeof(TimeSpan),
                    Caption = "Zbývá dovolené"
                };
                Add(textDovolenaZbyva);
            }

            // Remaining holiday is the entitlement minus the days taken. For example, 25 days of
            // entitlement with 7.5 taken shows 17.5.
            textDovolenaZbyva.Data = $"{nazevdovolene - cerpano} dnů.";

            // The counter is lowered before the grid events are unlocked, so a focus change raised
            // on unlock is no longer blocked by this method.
            pridavamPich--;
            if (GridMesicniDochazky != null)
                GridMesicniDochazky.Grid.UnLockFocusedChangedEvent();

        }



        /// <summary>
        /// Finds a month record for the loaded employee and the given year and month among the
        /// DataSpace objects waiting to be saved. Records without an employee are skipped. It
        /// returns null when none matches.
        /// </summary>
        private ZamestnanecMesic NeulozenyMesic(int rok, int mesic)
        {
            return DataSpace.GetObjectsToSave<ZamestnanecMesic>()
                .FirstOrDefault(z => z.Zamestnanec != null && z.Zamestnanec.Oid == this.Zamestnanec.Oid && z.Rok == rok && z.Mesic == mesic);
        }

        private void SmenyDS_DataChanged(object sender, EventArgs e)
        {

        }

        private void FocusedData_DataChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handler attached to the shift grid's focus changes in SmenyTentoMesic.
        /// </summary>
        private void GridMesicniDochazky_FocusedObjectChanged(object sender, FocusedObjectChangedEventArgs e)
        {
            if (SmenyDS.FocusedObject is PracovniSmena)
            {
                var sm = (PracovniSmena)SmenyDS.FocusedObject;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (ReadOnly == true)
            {
                PridejAktualniPich(true);
            }

        }

        /// <summary>
        /// Returns the first loaded shift that starts today, or null. Only the shown month is
        /// loaded, so while another month is displayed this returns null and no punch can be
        /// generated.
        /// </summary>
        public PracovniSmena GetDnesniSmenu()
        {
            if (SmenyDS != null)
                if (SmenyDS.Collection != null)
                    foreach (PracovniSmena sm in SmenyDS.Collection)
                    {
                        if (sm.ZakladniDobaOd.Date == DateTime.Today)
                        {
                            return sm;
                        }
                    }
            return null;
        }
        /// <summary>
        /// Generates an attendance punch for the current time on today's shift, then saves and
        /// reloads. It runs only when pridavamPich is zero and today's shift is loaded. The counter
        /// is raised while the form saves and reloads, so the reload it starts cannot call it
        /// again.
        /// </summary>
        private void PridejAktualniPich(bool reloadUzivatele = false)
        {
            if (pridavamPich == 0)

            {
                var dnesnismena = GetDnesniSmenu();
                if (dnesnismena != null)
                {
                    pridavamPich++;
                    if (dnesnismena.ZakladniDobaOd.Date == DateTime.Today)
                    {
                        // The three flags make the shift create a punch at the current time and
                        // recompute its attendance and reported work. Validation is then forced
                        // before the save.
                        dnesnismena.GenerovatPichPodleAktualnihoCasu = true;
                        dnesnismena.PrepocistDochazku = true;
                        dnesnismena.PrepocistVykazanouPraci = true;
                        dnesnismena.ForceObjectValidation();
                        // A failed save is logged and then rethrown. The code after it does not
                        // run; pridavamPich is decremented before rethrowing.
                        if (base.DataSpace.Save(true) == false)
                        {
                            SupervisorCore.LogException(base.DataSpace.Exception, LogSeverityEnum.Error);
                            pridavamPich--;
                            throw base.DataSpace.Exception;
                        }
                        // The punch flag is cleared after a successful save.
                        dnesnismena.GenerovatPichPodleAktualnihoCasu = false;
                        // With reloadUzivatele true, the framework reload runs and goes through
                        // OnDataReloading, which also refreshes the present-users grid. With
                        // false, only the employee's month is reloaded.
                        if (reloadUzivatele)
                            ReloadData(false);
                        else
                            Reload(false);

                    }
                    pridavamPich--;
                }

            }
        }
        /// <summary>
        /// Builds the shift-grid context menu from the focused shift. "Přepočti směnu" is always
        /// offered. A shift that already has a whole-day activity gets a remove item; otherwise a
        /// submenu lists the work items that can be assigned to the selected shifts.
        /// </summary>
        private void GridMesicniDochazky_CustomContextMenu(object sender, CustomContextMenuEventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var sm = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;
                e.AddMenuItem("Přepočti směnu", aktualizovatabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Refresh));
                if (sm.CelodenniAbsence != null)
                {
                    // With several rows selected, the remove caption is generic, because the
                    // selected shifts may hold different activities.
                    if (GridMesicniDochazky.Grid.SelectedDataObjects.Count > 1)
                        e.AddMenuItem("Odstranit celodenní činnosti", zrusitabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Delete));
                    else
                        e.AddMenuItem($"Odstranit činnost {sm.CelodenniAbsence.Nazev}", zrusitabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Delete));
                }
                else
                {
                    var submenu = e.AddSubMenuItem(@"Celodenní činnost", true, Supervisor.GetSmallImage(ImageTypeEnum.New));
                    // The map is rebuilt on each menu opening, so it only ever holds the items of
                    // the menu that is currently open.
                    absence = new Dictionary<AXMenuItem, PolozkaPrace>(); ;
                    foreach (var p in base.DataSpace.Session.Query<PolozkaPrace>())
                    {

                        absence.Add(submenu.AddButtonItem(p.Nazev, zalozitabs), p);
                        // A work item with code "DOV" gets a second entry for half a day.
                        // zalozitabs recognises it by "1/2 den" in its caption and maps it to the
                        // same work item.
                        if (p.Kod == "DOV")
                            absence.Add(submenu.AddButtonItem(p.Nazev + " - 1/2 den", zalozitabs), p);


                    }
                    foreach (var p in base.DataSpace.Session.Query<PolozkaPrace>())
                    {
                        absence.Add(submenu.AddButtonItem(p.Nazev, zalozitabs), p);


                    }

                }

            }
        }
        /// <summary>
        /// Assigns the clicked whole-day activity to every selected shift, saves and reloads.
        /// Clicks from menu items that are not in the current map are ignored.
        /// </summary>
        private void zalozitabs(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {

                var mi = (AXMenuItem)sender;
                if (absence.ContainsKey(mi))
                {
                    foreach (var o in GridMesicniDochazky.Grid.SelectedDataObjects)
                    {
                        if (o is PracovniSmena)
                        {
                            var smena = ((PracovniSmena)o);
                            if (smena.PohybyPrace.Count == 0 || absence[mi] != null)
                                new BLDochazka().GenerujVykazAbsence(smena, absence[mi], false, mi.Caption.Contains("1/2 den"));
                            // When a shift ends up with exactly one work movement tied to a work
                            // item, that movement's duration is set to the worked attendance time
                            // if the shift has attendance records. Otherwise it gets the daily
                            // fund, so for example a fund of 8 gives 8 hours.
                            if (smena.PohybyPrace.Count == 1 && smena.PohybyPrace[0].Prace != null)
                                smena.PohybyPrace[0].Doba = smena.Dochazka.Count != 0 ? smena.DenniDochazkaPrace : TimeSpan.FromHours(smena.DenniFond);

                        }


                    }
                    // A failed save is logged and rethrown, so ReloadData is skipped and the
                    // unsaved changes stay in the DataSpace.
                    if (base.DataSpace.Save(true) == false)
                    {
                        SupervisorCore.LogException(base.DataSpace.Exception, LogSeverityEnum.Error);
                        throw base.DataSpace.Exception;
                    }
                    ReloadData(false);

                }

            }

        }
        /// <summary>
        /// Recomputes the attendance and reported work of the focused shift only, even when several
        /// rows are selected. It then saves and reloads.
        /// </summary>
        private void aktualizovatabsenci(object sender, EventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var sm = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;

                sm.PrepocistDochazku = true;
                sm.PrepocistVykazanouPraci = true;
                sm.ForceObjectValidation();

                if (base.DataSpace.Save(true) == false)
                {
                    SupervisorCore.LogException(base.DataSpace.Exception, LogSeverityEnum.Error);
                    throw base.DataSpace.Exception;
                }
                ReloadData(false);


            }
        }
        /// <summary>
        /// Removes whole-day activities through the same BLDochazka call used by zalozitabs, here
        /// with the third argument true. An approved holiday on the focused shift blocks the whole
        /// action with a message.
        /// </summary>
        private void zrusitabsenci(object sender, EventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var sm = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;

                if (BLDochazka.JeCelodenniAbsenceSchvalenaDovolena(sm))
                {
                    SupervisorCore.ShowDialogMessage(
                        "Den kryje schválená dovolená. Nejdřív ji v kalendáři dovolených přepněte do stavu Plán, pak ji lze zrušit.",
                        "", SupervisorCore.AXDialogButtons.OK, null);
                    return;
                }

                // Removes the whole-day absence of every selected shift, or of the focused one
                // when only one row is selected.
                if (GridMesicniDochazky.Grid.SelectedDataObjects.Count > 1)
                {
                    foreach (var o in GridMesicniDochazky.Grid.SelectedDataObjects)
                    {
                        // In a multi-row selection, shifts without an activity or covered by an
                        // approved holiday are skipped one by one, and the rest are still
                        // processed.
                        if (o is PracovniSmena && ((PracovniSmena)o).CelodenniAbsence != null && !BLDochazka.JeCelodenniAbsenceSchvalenaDovolena((PracovniSmena)o))
                            new BLDochazka().GenerujVykazAbsence((PracovniSmena)o, ((PracovniSmena)o).CelodenniAbsence, true, false);
                    }
                }
                else
                    new BLDochazka().GenerujVykazAbsence(sm, sm.CelodenniAbsence, true, false);

                if (base.DataSpace.Save(true) == false)
                {
                    SupervisorCore.LogException(base.DataSpace.Exception, LogSeverityEnum.Error);
                    throw base.DataSpace.Exception;
                }
                ReloadData(false);


            }
        }

        private void Grid_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            // Rows whose fond value is zero are painted in the ReadOnly colour, and the event is
            // marked handled.
            dynamic row = e.Data;
            if (row != null && (float)row.fond == 0)
            {
                e.Appearance.BackColor = Supervisor.GetColorByName("ReadOnly");
                e.Handled = true;
            }
        }
        /// <summary>
        /// Fills the grid of users with their latest attendance state today. Each employee who
        /// records attendance is joined on user ID with their current record from the start of
        /// today until now, and the grid is created on the first call only.
        /// </summary>
        private void PridejPrihlaseneUzivatele1()
        {
            var name = "UzivateleQuery";
            DateTime cas = DateTime.Now;
            DateTime casOd = DateTime.Today;

            // A record counts as current when it is a start, arrival, departure or end, and its
            // next record is missing, is not one of those kinds, or lies after now. This leaves at
            // most the latest such record for each chain.
            var source1 = base.DataSpace.Session.Query<ZaznamDochazky>()
                .Where(zaznam => casOd <= zaznam.Cas && zaznam.Cas <= cas && (zaznam.JeZacatekSmeny || zaznam.JePrichod || zaznam.JeOdchod || zaznam.JeKonecSmeny)
                    && (zaznam.Nasledujici == null || (zaznam.Nasledujici != null && !(zaznam.Nasledujici.JeZacatekSmeny || zaznam.Nasledujici.JePrichod || zaznam.Nasledujici.JeOdchod || zaznam.Nasledujici.JeKonecSmeny) || cas < zaznam.Nasledujici.Cas))
                    )
                .Select(zaznam => new { ID = zaznam.Kdo.Oid, JePritomen = zaznam.JePrichod, Duvod = zaznam.TypDochazky.Nazev, zaznam.Poznamka, Auto = zaznam.Automobil.ThisString, Prichod = zaznam.JeOdchod ? zaznam.PredpokladanyCasUkonceni : default(DateTime?), Cas = (DateTime?)zaznam.Cas, SmenaOID = zaznam.Smena.Oid });

            var source2 = base.DataSpace.Session.Query<Zamestnanec>()
                .Where(u => u.PorizujeDochazku).Select(u => new { ID = u.Uzivatel.Oid, Jmeno = u.Osoba.ThisString, Stredisko = u.Stredisko.ThisString, ZamOID = u.Oid });


            var joinrs = source2.FullOuterJoin(source1, u => u.ID, p => p.ID,
          (u, p, key) =>
          {
              var SmenaOID = p.SmenaOID;
              // A record with a time but no type name is labelled "KONEC". Without a record,
              // PoslednaInformace falls back to the name of the first work item booked today for
              // that employee, which runs one extra query per such row.
              var pom = new { u.ZamOID, SmenaOID, u.Jmeno, u.Stredisko, p.JePritomen, Duvod = p.Cas.HasValue && string.IsNullOrWhiteSpace(p.Duvod) ? "KONEC" : p.Duvod, PoslednaInformace = p.Cas.HasValue ? ZaznamDochazky.GetPopisDochazky(p.Poznamka, p.Auto, p.Prichod) : base.DataSpace.Session.Query<PohybPrace>().Where(v => v.Zamestnanec.Oid == u.ZamOID && v.Datum.Date == DateTime.Today).Select(v => v.Prace.Nazev).FirstOrDefault(), p.Cas };

              return pom;

            },
            new { ID = 0, Jmeno = "", Stredisko = "", ZamOID = 0 },
            new { ID = 0, JePritomen = false, Duvod = "", Poznamka = "", Auto = "", Prichod = default(DateTime?), Cas = default(DateTime?), SmenaOID = 0 });

            if (gridUzivatele == null)
            {
                gridUzivatele = new AXViewerControl(this, $"{name}Grid");
                Add(gridUzivatele);
                gridUzivatele.Views.Add(new AXGridViewControl(this) { Name = "Tabulka" });
                // The columns are added between BeginUpdate and EndUpdate, so the grid applies
                // them in one batch. The grid is read-only and grouped by Stredisko.
                gridUzivatele.BeginUpdate();


                gridUzivatele.Grid.EnableNewData = false;
                gridUzivatele.Grid.EnableEditData = false;
                gridUzivatele.Grid.EnableReadData = false;


                gridUzivatele.Grid.CustomAppearance += GridUzivatele_CustomAppearance;
                gridUzivatele.Grid.ShowFindPanel = false;
                gridUzivatele.Grid.ShowGroupPanel = false;
                gridUzivatele.Grid.ShowVertLines = false;
                gridUzivatele.Grid.ShowHorzLines = true;
                gridUzivatele.Grid.ShowIndentColumn = false;
                gridUzivatele.Grid.ShowBorders = false;
                gridUzivatele.Grid.AutoColumnsWidth = true;
                gridUzivatele.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;

                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this)
                {

                    FieldName = "Jmeno",
                    Caption = "Jméno",

                    ColumnIndex = 1,
                    Width = 200,
                    SortIndex = 1,
                });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this)
                {

                    FieldName = "Duvod",
                    Caption = "Důvod",

                    ColumnIndex = 3,
                    Width = 150,
                    SortIndex = 0,
                });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this)
                {

                    FieldName = "Poznamka",
                    Caption = "Poznámka",

                    ColumnIndex = 4,
                    Width = 200,
                    SortIndex = 0,
                });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this)
                {

                    FieldName = "Stredisko",
                    Caption = "Středisko",

                    ColumnIndex = 5,

                    Width = 200,
                    SortIndex = 0,
                    GroupIndex = 0

                });

                gridUzivatele.Grid.Columns.Add(new AXDateTimeColumn(this)
                {

                    FieldName = "Cas",
                    Caption = "Čas",

                    ColumnIndex = 2,

                    Width = 200,
                    Mask = "t"
                });

                gridUzivatele.EndUpdate();
            }
            // The data is assigned on every call, so a reload refreshes the list without
            // rebuilding the columns.
            gridUzivatele.Data = joinrs;

        }
        private void gridUzivatele_FocusedObjectChanged(object sender, FocusedObjectChangedEventArgs e)
        {
            // Only administrators can switch the shown employee by focusing a row. IsLoaded keeps
            // focus changes during loading from reloading the form.
            if (Uzivatel.PrihlasenehyUzivatel.IsAdmin)
            {
                dynamic data = e.Data;
                if (data != null && IsLoaded)
                {
                    VybranyZamestnanecOID = (int)data.ZamOID;
                    // Reload(false) leaves the users grid alone, so the focused row is not reset
                    // by the reload it triggers.
                    Reload(false);
                }
            }
        }

        /// <summary>
        /// Adds the month buttons (Data = 1..12, Roman-numeral captions), buttons for last year and
        /// this year (Data = the year) and "Dnes". Every click only changes Mesic, and
        /// OnObjectChanged reloads the month.
        /// </summary>
        public void PridejTlacitka()
        {
            VytvorTlacitka();
            pridejtlaitko(1, $"I   ");
            pridejtlaitko(2, $"II  ");
            pridejtlaitko(3, $"III ");
            pridejtlaitko(4, $"IV  ");
            pridejtlaitko(5, $"V   ");
            pridejtlaitko(6, $"VI  ");
            pridejtlaitko(7, $"VII ");
            pridejtlaitko(8, $"VIII");
            pridejtlaitko(9, $"IX  ");
            pridejtlaitko(10, $"X   ");
            pridejtlaitko(11, $"XI  ");
            pridejtlaitko(12, $"XII ");
            AXButtonDataField but = new AXButtonDataField(this, "predrok");
            but.Caption = DateTime.Now.AddYears(-1).Year.ToString();
            AXButtonDataField rokminapadesat = but;
            rokminapadesat.Data = DateTime.Now.AddYears(-1).Year;
            rokminapadesat.Clicked += rok_Clicked;
            Add(rokminapadesat);

            but = new AXButtonDataField(this, "tentorok");
            but.Caption = DateTime.Now.Year.ToString();
            AXButtonDataField tentorok = but;
            tentorok.Data = DateTime.Now.Year;
            tentorok.Clicked += rok_Clicked;
            Add(tentorok);

            but = new AXButtonDataField(this, "dnes");
            but.Caption = "Dnes";
            AXButtonDataField dnes = but;
            dnes.Clicked += dnes_Clicked;
            Add(dnes);

        }
        /// <summary>
        /// Creates one month button named after its month number and stores that number in Data for
        /// mesictl_Clicked.
        /// </summary>
        public void pridejtlaitko(int mesic, string popis)
        {
            var name = "TlacitkoMesic" + mesic.ToString();

            AXButtonDataField zactlacitko = new AXButtonDataField(this, null) { Name = name, Caption = popis };
            AXButtonDataField tlacitko = zactlacitko;
            tlacitko.Data = mesic;
            tlacitko.Clicked += mesictl_Clicked;
            Add(tlacitko);
        }
        /// <summary>
        /// Keeps the month and switches the year, always on day 1. For example, viewing month 5 and
        /// clicking last year's button gives day 1 of month 5 of that year.
        /// </summary>
        private void rok_Clicked(object sender, EventArgs e)
        {
            if (sender is AXButtonDataField)
            {
                var tlacitko = (AXButtonDataField)sender;
                if (tlacitko.Data is int)
                    this.Mesic = new DateTime((int)tlacitko.Data, Mesic.Month, 1);

            }
        }
        /// <summary>
        /// Returns to the current month and then focuses today's shift, which setting Mesic alone
        /// does not do.
        /// </summary>
        private void dnes_Clicked(object sender, EventArgs e)
        {
            Mesic = DateTime.Now;
            SmenaDne();
        }

        /// <summary>
        /// Keeps the year and switches the month, always on day 1.
        /// </summary>
        private void mesictl_Clicked(object sender, EventArgs e)
        {
            if (sender is AXButtonDataField)
            {
                var tlacitko = (AXButtonDataField)sender;
                if (tlacitko.Data is int)
                    this.Mesic = new DateTime(Mesic.Year, (int)tlacitko.Data, 1);
            }
        }

        /// <summary>
        /// Present users get the arrival colour. An absent user gets the departure colour only when
        /// the reason is non-empty, is not "KONEC" and has a time, so users whose shift ended and
        /// users with no record today stay uncoloured.
        /// </summary>
        private void GridUzivatele_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            dynamic uzivatel = e.Data;
            if (uzivatel != null)
            {
                if (uzivatel.JePritomen)
                    e.Appearance.BackColor = NastenkaProDochazkuForm.PrichodColor;
                else
                {
                    if (!string.IsNullOrWhiteSpace((string)uzivatel.Duvod))
                    {
                        var poznamka = (string)uzivatel.Duvod;
                        if (poznamka != "KONEC")
                            if (((DateTime?)uzivatel.Cas).HasValue)
                                e.Appearance.BackColor = NastenkaProDochazkuForm.OdchodColor;

                    }
                }
            }

        }

        /// <summary>
        /// Each read builds a new 128-sized green image. The red property below does the same in
        /// red.
        /// </summary>
        private Image green
        {
            get
            {
                return Supervisor.SmallImages.GetColorImage(Color.FromArgb(0, 102, 0), 128);
            }
        }
        private Image red
        {
            get
            {
                return Supervisor.SmallImages.GetColorImage(Color.FromArgb(204, 0, 0), 128);
            }
        }
        /// <summary>
        /// Present users get the green image and everyone else the red one.
        /// </summary>
        private void imagecol_CustomImage(object sender, CustomImageEventArgs e)
        {
            dynamic uzivatel = e.forData;
            if (uzivatel != null)
            {
                if (uzivatel.JePritomen)
                    e.Image = green;
                else
                    e.Image = red;
            }
        }
    }
}
