/*
 * Builds an attendance dashboard form with three parts: a grid of who is present today, a month
 * view of one employee's work shifts with hour and vacation totals, and buttons to move between
 * months and days. AfterRun creates the controls in a fixed order. SmenyTentoMesic is the central
 * step: it loads the month in Mesic for the employee held in ZamestnanecDS and refills every
 * summary field, and changing Mesic reruns it through OnObjectChanged. Reload refreshes everything
 * from the database; it is driven by OnDataReloading and, while the form is read-only, by a timer
 * whose period comes from TimerInterval. Before reloads and some actions, PridejAktualniPich saves
 * an automatically generated punch on today's shift, and the pridavamPich counter stops nested
 * runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Form hosting the dashboard. Controls and data sources are created lazily and added to the
    /// form once, so later passes only refill their data.
    /// </summary>
    public class NastenkaProDochazkuForm : FormKlasik
    {
        /// <summary>
        /// Semi-transparent row colours with alpha 103 of 255: green marks an arrival and red a
        /// departure. Both the shift-record grid and the present-users grid use them.
        /// </summary>
        public static System.Drawing.Color PrichodColor = System.Drawing.Color.FromArgb(103, 00, 204, 00);
        public static System.Drawing.Color OdchodColor = System.Drawing.Color.FromArgb(103, 204, 00, 00);

        public NastenkaProDochazkuForm(AXFormTask task = null) : base(task) { }
        Color notBeenYet = Supervisor.GetColorByName("ReadOnly");
        /// <summary>
        /// Status icons for imagecol_CustomImage: green for a present employee, red for anyone
        /// else.
        /// </summary>
        Image green = Supervisor.SmallImages.GetColorImage(Color.Green,255);
        Image red = Supervisor.SmallImages.GetColorImage(Color.Red,255);
        /// <summary>
        /// Month totals. SmenyTentoMesic replaces this with a fresh instance before adding shifts,
        /// so totals never carry over from an earlier month.
        /// </summary>
        NapocetSmenZaMesic napocet = new NapocetSmenZaMesic();
        /// <summary>
        /// -1 means no employee has been picked, and Reload then falls back to the logged-in
        /// employee's OID. Only the present-users grid sets it, and only for administrators.
        /// </summary>
        public int VybranyZamestnanecOID = -1;

        AXMenuButton CloseMenuButton;
        AXMenuButton RefreshMenuButton;
        AXMenuButton EditMenuButton;
        AXMenuButton SaveMenuButton;
        AXMenuButton CancelMenuButton;
        AXMenuItem DetailMenuButton;

        AXTimeSpanControl textPrevedeneHodinyZ;
        AXTimeSpanControl textPrevedeneHodinyDo;
        AXTextDataField textZbyvaOdpracovat;
        AXTextDataField textVykaznaPrace;
        AXTextDataField textFond;
        AXTextDataField textEvidovano;
        AXTextDataField textSaldo;
        AXCaptionDataField textSaldoCaption;
        AXButtonDataField buttonTerminal;
        AXButtonDataField buttonVykaz;
        AXTextDataField textVykazno;
        AXTextDataField textVykazanaAbsence;
        AXTextDataField textFondDovolene;
        AXTextDataField textCerpanaDovolena;
        AXTextDataField textDovolenaZbyva;
        AXCaptionDataField mesicCaption;
        AXViewerControl GridMesicniDochazky;
        AXViewerControl gridUzivatele;
        AXCollection SmenyDS;
        AXDataObjectDataSource ZamestnanecDS;
        AXDataObjectDataSource ZamestnanecTentoMesicDS;
        AXDataObjectDataSource ZamestnanecPredMesicDS;

        /// <summary>
        /// The order matters. SmenyTentoMesic creates the data sources, and UpdateToolbar needs the
        /// menu buttons that GenerateMenu creates, so it must come last. The form starts read-only
        /// with Save and Cancel disabled.
        /// </summary>
        public override void AfterRun()
        {
            base.AfterRun();
            PridejTlacitka();
            PridejPrihlaseneUzivatele1();
            SmenyTentoMesic();
            PrideSmenu();
            GenerateMenu();
            ReadOnly = true;
            UpdateToolbar(false);
        }

        protected override  void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every framework data reload goes through Reload(true), which also refreshes the
        /// present-users grid.
        /// </summary>
        public override bool OnDataReloading()
        {
            Reload(true);
            return true;
        }

        AXTimeSpanControl Odpracovano;

        /// <summary>
        /// After loading, today's shift is focused if nothing is. The month caption is then taken
        /// from the first loaded shift, so it matches the rows shown.
        /// </summary>
        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            if(SmenyDS == null || SmenyDS.FocusedDataObject == null)
            {
                SmenaDne();
            }
            if(SmenyDS.Collection!=null && SmenyDS.Collection.Count>0 && SmenyDS.Collection[0] is PracovniSmena && mesicCaption != null)
            {
                mesicCaption.Caption = ((PracovniSmena)SmenyDS.Collection[0]).ZakladniDobaOd.ToString("MMMM yyyy");
            }
        }



            /// <summary>
            /// Refreshes the selected employee's month from the database. The timer is stopped for
            /// the whole run and restarted at the end, so a tick can't start a second reload
            /// midway. Today's punch is saved before DataSpace.Reload, and the focused shift's
            /// start date is remembered so that day can be refocused after the collection is
            /// replaced.
            /// </summary>
            private void Reload(bool reloaduzivatele)
        {
            if(Timer!=null)
            {
                Timer.Stop();
            }
            // Example: VybranyZamestnanecOID = -1 gives the logged-in employee's OID, while an
            // administrator's pick of 42 loads employee 42.
            int oidZamestnance = VybranyZamestnanecOID;
            if (oidZamestnance == -1)
            {
                oidZamestnance = Zamestnanec.OidPrihlasenehoZamestnance;
            }

            // This is false when called from the users grid's own focus handler, so the grid
            // raising the event isn't refilled.
            if(reloaduzivatele)
            PridejPrihlaseneUzivatele1();

            DateTime? focusnymesic = null;
            if(SmenyDS!=null && ZamestnanecDS !=null)
            {            
            PridejAktualniPich();
            if (GridMesicniDochazky != null && GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                focusnymesic = ((PracovniSmena)GridMesicniDochazky.FocusedDataObject).ZakladniDobaOd;
            }

            // Both sources are cleared before DataSpace.Reload and the employee is set again right
            // after. SmenyTentoMesic then finds a non-null Zamestnanec and keeps this OID instead
            // of falling back to the logged-in one.
            SmenyDS.Data = null;
            ZamestnanecDS.Data = null;
                DataSpace.Reload();                

                ZamestnanecDS.Data = DataSpace.Session.GetObjectByKey<Zamestnanec>(oidZamestnance);

                SmenyTentoMesic();

                // The remembered day is refocused only when the new collection left nothing
                // focused; an existing focus is kept.
                if (focusnymesic!=null && GridMesicniDochazky.FocusedDataObject == null)
                {
                    SmenaDne(focusnymesic.Value);
                }
            }
            else
            {
                // First run, when no data sources exist yet. They are created for the logged-in
                // employee and today is focused; the OID chosen above isn't applied on this path.
                SmenyTentoMesic();
                SmenaDne();
            }
            if (Timer != null)
            {
                Timer.Start();
            }
        }

        #region TimerInterval
        /// <summary>
        /// Timer period in milliseconds, as WinForms Timer.Interval takes it. The default -1, or
        /// any value of 0 or less, makes StartTimer do nothing.
        /// </summary>
        private int _TimerInterval = -1;

        [AXBindable("TimerInterval"),AXSerializable]
        public int TimerInterval
        {
            get { return GetMemberValue<int>("TimerInterval", ref _TimerInterval); }
            set { SetMemberValue("TimerInterval", value, ref _TimerInterval); }
        }
      
        /// <summary>
        /// Created on first use by StartTimer. It stays null until TimerInterval has been positive
        /// at least once, so every caller checks for null.
        /// </summary>
        Timer Timer;

        /// <summary>
        /// Reuses one Timer with one Tick handler. Stopping before setting Interval restarts the
        /// countdown from the new value.
        /// </summary>
        private void StartTimer()
        {
            if (TimerInterval > 0)
            {
                if (Timer == null)
                {
                    Timer = new Timer();
                    Timer.Tick += new EventHandler(timer_Tick);
                }
                Timer.Stop();
                Timer.Interval = this.TimerInterval;
                Timer.Start();
            }
        }
 
        /// <summary>
        /// A reset of the form's object state starts the timer, and a change of TimerInterval
        /// restarts it with the new period. A change of Mesic reloads the month shown.
        /// </summary>
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            if (e.IsReset)
            {
                StartTimer();
            }
            else
            {
                switch (e.PropertyName)
                {
                    case "TimerInterval":
                        StartTimer();
                        break;
                    case "Mesic":
                        SmenyTentoMesic();
                        break;
                }
            }
        }


        /// <summary>
        /// Builds the Nástěnka toolbar tab with two groups, both captioned Editace: one holds
        /// Close, the other Refresh, Edit, Save, Cancel and Detail. The button fields are kept
        /// because UpdateToolbar toggles them.
        /// </summary>
        protected void GenerateMenu()
        {
           
            AXMenu zalozkaV = new AXMenu(this, "Seznam");
            zalozkaV.Caption = "Nástěnka";
            this.ToolBar.Items.Add(zalozkaV);

            AXMenu groupEditV = new AXMenu(this, "Úloha");
            zalozkaV.Items.Add(groupEditV);
            groupEditV.Caption = "Editace";
            CloseMenuButton = new AXMenuButton(this, null);
            CloseMenuButton.ImageName = "Close";
            CloseMenuButton.Caption = "Zavřít";
            CloseMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            CloseMenuButton.Clicked += new EventHandler(CloseMenuButton_Clicked);
            CloseMenuButton.Enabled = true;
            groupEditV.Items.Add(CloseMenuButton);

            AXMenu groupEditSeznam = new AXMenu(this, "Seznam");
            groupEditSeznam.Caption = "Editace";
            zalozkaV.Items.Add(groupEditSeznam);
            RefreshMenuButton = new AXMenuButton(this, null);
            RefreshMenuButton.ImageName = "Refresh";
            RefreshMenuButton.Caption = "Obnovit";
            RefreshMenuButton.BeginGroup = true;
            RefreshMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            RefreshMenuButton.Clicked += new EventHandler(RefreshMenuButton_Clicked);
            groupEditSeznam.Items.Add(RefreshMenuButton);
            EditMenuButton = new AXMenuButton(this, null);
            EditMenuButton.ImageName = "Edit";
            EditMenuButton.BeginGroup = true;
            EditMenuButton.Caption = "Editovat";
            EditMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            EditMenuButton.Clicked += new EventHandler(EditMenuButton_Clicked);
            groupEditSeznam.Items.Add(EditMenuButton);
            SaveMenuButton = new AXMenuButton(this, null);
            SaveMenuButton.ImageName = "Save";
            SaveMenuButton.Caption = "Uložit";
            SaveMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            SaveMenuButton.Clicked += new EventHandler(SaveMenuButton_Clicked);
            groupEditSeznam.Items.Add(SaveMenuButton);
            CancelMenuButton = new AXMenuButton(this, null);
            CancelMenuButton.ImageName = "Cancel";
            CancelMenuButton.Caption = "Storno";
            CancelMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            CancelMenuButton.Clicked += new EventHandler(CancelMenuButton_Clicked);
            groupEditSeznam.Items.Add(CancelMenuButton);
            DetailMenuButton = new AXMenuButton(this, null);
            DetailMenuButton.ImageName = "Zoom";
            DetailMenuButton.BeginGroup = true;
            DetailMenuButton.Caption = "Detail";
            DetailMenuButton.Enabled = true;
            DetailMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
            DetailMenuButton.Clicked += new EventHandler(DetailMenuButton_Clicked);
            groupEditSeznam.Items.Add(DetailMenuButton);

        }

        /// <summary>
        /// Each click toggles the detail pane.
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
        /// Save and Cancel are enabled only while editing; Edit and Refresh only while not.
        /// </summary>
        private void UpdateToolbar(bool editovan)
        {
            SaveMenuButton.Enabled = editovan;
            CancelMenuButton.Enabled = editovan;
            EditMenuButton.Enabled = !editovan;
            RefreshMenuButton.Enabled = !editovan;
        }

        /// <summary>
        /// Leaves edit mode, reloads the data through ReloadData and restores the read-only
        /// toolbar.
        /// </summary>
        private void CancelMenuButton_Clicked(object sender, EventArgs e)
        {
            ReadOnly = true;
            ReloadData();
            UpdateToolbar(false);
        }

        /// <summary>
        /// Validation runs before the save. When the save fails, the exception is shown and the
        /// form stays in edit mode with Save and Cancel still enabled.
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
        /// Edit is enabled only in read-only state, so toggling ReadOnly here turns editing on.
        /// </summary>
        private void EditMenuButton_Clicked(object sender, EventArgs e)
        {
            UpdateToolbar(true);
            ReadOnly = !ReadOnly;
        }

        private void RefreshMenuButton_Clicked(object sender, EventArgs e)
        {
            ReloadData();
        }

        private void CloseMenuButton_Clicked(object sender, EventArgs e)
        {
            Close(true);
        }

        #endregion
        #region Smeny
        /// <summary>
        /// A row that is both an arrival and a departure ends up with the departure colour, because
        /// that test runs second.
        /// </summary>
        private void GridDochazky_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            dynamic rekord = e.Data;

            if (rekord != null)
            {
                if (rekord.JePrichod)
                {
                    e.Appearance.BackColor = PrichodColor;
                }
                if (rekord.JeOdchod)
                {
                    e.Appearance.BackColor = OdchodColor;
                }
            }

        }
        /// <summary>
        /// Creates the Terminal and Výkaz buttons once; the null checks keep a second call from
        /// adding duplicates.
        /// </summary>
        private void PrideSmenu()
        {
            if (buttonTerminal == null)
            {
                buttonTerminal = new AXButtonDataField(this, "TerminalButton");
                buttonTerminal.Caption = "Terminál";
                buttonTerminal.Caption = "Terminál";
                buttonTerminal.Clicked += new EventHandler(buttonTerminal_Clicked);
                this.Add(buttonTerminal);
            }

            if (buttonVykaz == null)
            {
                buttonVykaz = new AXButtonDataField(this, "VykazlButton");
                buttonVykaz.Caption = "Výkaz";
                buttonVykaz.Caption = "Výkaz";
                buttonVykaz.Clicked += new EventHandler(buttonVykaz_Clicked);
                this.Add(buttonVykaz);
            }
        }

        /// <summary>
        /// Does nothing unless the focused row is a shift. Otherwise it stores today's automatic
        /// punch first, then opens the focused shift for correction by its Oid.
        /// </summary>
        private void buttonVykaz_Clicked(object sender, EventArgs e)
        {


            if (SmenyDS.GetFocusedDataObject() is PracovniSmena)
            {
                var sm = (PracovniSmena)SmenyDS.FocusedData.Data;

                PridejAktualniPich();

                ChovaniAplikace.OpravData(typeof(PracovniSmena), new object[] { sm.Oid });

            }
        }

        private void buttonTerminal_Clicked(object sender, EventArgs e)
        {
            // Runs the task registered under that name through the platform supervisor.
            SupervisorCore.PlatformSuperVisor.RunTask(SupervisorCore.GetTaskByName("DochazkovyTerminal5Task"));
        }

        /// <summary>
        /// The month shown. SmenyTentoMesic uses only its year and month, and treats
        /// DateTime.MinValue as unset, replacing it with now. Setting it raises OnObjectChanged,
        /// which reloads the month.
        /// </summary>
        private DateTime _Mesic;
        [AXBindable("Mesic")]
        public DateTime Mesic
        {
            get { return GetMemberValue<DateTime>("Mesic", ref _Mesic); }
            set { SetMemberValue("Mesic", value, ref _Mesic); }
        }

        /// <summary>
        /// Returns the employee held in ZamestnanecDS, or null when it holds nothing or another
        /// type. ZamestnanecDS must already exist, which SmenyTentoMesic ensures.
        /// </summary>
        public Zamestnanec Zamestnanec
        {
            get
            {
                if (ZamestnanecDS.Data != null && ZamestnanecDS.Data is Zamestnanec)
                {
                    return (Zamestnanec)ZamestnanecDS.Data;
                }
                return null;
            }
        }

        /// <summary>
        /// V seznamu focusne den
        /// </summary>
        public void SmenaDne(System.DateTime? den = null)
        {
            // Without a date, today is focused. If several shifts start on the same day, each is
            // focused in turn and the last one stays.
            if(den==null)
            {
                den = DateTime.Now;
            }
            if(SmenyDS!=null)
            {
                foreach(var sm in SmenyDS)
                {
                    if(sm is PracovniSmena)
                    {
                        if(((PracovniSmena)sm).ZakladniDobaOd.Date == den.Value.Date)
                        {
                            // Raising pridavamPich while the focus moves makes any
                            // PridejAktualniPich reached from the focus change return at once.
                            pridavamPich++;
                            GridMesicniDochazky.FocusedView.FocusedObject = sm;
                            pridavamPich--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the month in Mesic for the current employee and refills every dependent control.
        /// Data sources and controls are created on the first call and reused later. The
        /// ZamestnanecMesic records for this month and the previous one supply the carried-over
        /// hours used in the balances.
        /// </summary>
        private void SmenyTentoMesic()
        {

            if (SmenyDS == null)
            {
                SmenyDS = new AXCollection(this, "SmenyDS")
                {
                    EnableServerMode = false,
                    LoadingEnabled = true
                };
                SmenyDS.ClassInfo = DataSpace.Session.GetClassInfo<PracovniSmena>();
                this.Add(SmenyDS);
                SmenyDS.DataChanged += new EventHandler(SmenyDS_DataChanged);
                SmenyDS.FocusedObjectChanged += new EventHandler(FocusedData_DataChanged);
            }

            if (ZamestnanecDS == null)
            {
                ZamestnanecDS = new AXDataObjectDataSource(this, "ZamestnanecDS") { Visible = true };
                ZamestnanecDS.ClassInfo = SupervisorCore.GetMetadata(typeof(Zamestnanec));
                this.Add(ZamestnanecDS);
            }
            // With no employee yet, the logged-in employee is loaded.
            if (this.Zamestnanec == null)
            {
                ZamestnanecDS.Data = DataSpace.Session.GetObjectByKey<Zamestnanec>(Zamestnanec.OidPrihlasenehoZamestnance);
            }

            if (this.Mesic == DateTime.MinValue)
            {
                this.Mesic = DateTime.Now;
            }

            if (ZamestnanecTentoMesicDS == null)
            {

                ZamestnanecTentoMesicDS = new AXDataObjectDataSource(this, "ZamestnanecTentoMesicDS");
                ZamestnanecTentoMesicDS.ClassInfo = SupervisorCore.GetMetadata(typeof(ZamestnanecMesic));
                this.Add(ZamestnanecTentoMesicDS);
            }

            if (Odpracovano == null)
            {
                Odpracovano = new AXTimeSpanControl(this, "Odpracovano");
                this.Add(Odpracovano);
            }

            // The month record is looked up in the database first, then among objects waiting to
            // be saved. Only if both fail is a new one created in the DataSpace. Searching the
            // pending objects lets an unsaved record for the same month be reused instead of
            // creating a second one.
            var zmtentomesic = DataSpace.Session.Query<ZamestnanecMesic>().Where(z => z.Zamestnanec.Oid == Zamestnanec.Oid && z.Rok == Mesic.Year && z.Mesic == Mesic.Month).FirstOrDefault() ?? NeulozenyMesic(Mesic.Year, Mesic.Month);
            if (zmtentomesic == null)
            {
                zmtentomesic = new ZamestnanecMesic(DataSpace) { Zamestnanec = Zamestnanec, Mesic = Mesic.Month, Rok = Mesic.Year };
            }
            ZamestnanecTentoMesicDS.Data = zmtentomesic;

            if (textPrevedeneHodinyDo == null)
            {
                textPrevedeneHodinyDo = new AXTimeSpanControl(this, "PrevedenoDo");
                this.Add(textPrevedeneHodinyDo);
                textPrevedeneHodinyDo.DataSource = ZamestnanecTentoMesicDS;
                textPrevedeneHodinyDo.FieldName = "PrevodHodin";
                textPrevedeneHodinyDo.CanBeSerialized = false;
                textPrevedeneHodinyDo.Caption = "Převedeno do";
                textPrevedeneHodinyDo.Mask = "hh";
            }

            // These are hours carried from this month into the next, so the caption names the next
            // month.
            textPrevedeneHodinyDo.Caption = $"Převedeno do {Mesic.AddMonths(1):MMMM}";

            if (ZamestnanecPredMesicDS == null)
            {

                ZamestnanecPredMesicDS = new AXDataObjectDataSource(this, "ZamestnanecPredMesicDS");
                ZamestnanecPredMesicDS.ClassInfo = SupervisorCore.GetMetadata(typeof(ZamestnanecMesic));
                this.Add(ZamestnanecPredMesicDS);
            }


            // AddMonths(-1) handles the year boundary: a January Mesic gives December of the
            // previous year.
            var predmesicem = Mesic.AddMonths(-1);
            var zmpredmesic = DataSpace.Session.Query<ZamestnanecMesic>().Where(z => z.Zamestnanec.Oid == Zamestnanec.Oid && z.Rok == predmesicem.Year && z.Mesic == predmesicem.Month).FirstOrDefault() ?? NeulozenyMesic(predmesicem.Year, predmesicem.Month);
            if (zmpredmesic == null)
            {
                zmpredmesic = new ZamestnanecMesic(this.DataSpace) { Zamestnanec = Zamestnanec, Mesic = predmesicem.Month, Rok = predmesicem.Year };
            }
            ZamestnanecPredMesicDS.Data = zmpredmesic;

            if (textPrevedeneHodinyZ == null)
            {
                textPrevedeneHodinyZ = new AXTimeSpanControl(this, "PrevedenoZ");
                textPrevedeneHodinyZ.DataSource = ZamestnanecPredMesicDS;
                textPrevedeneHodinyZ.FieldName = "PrevodHodin";
                textPrevedeneHodinyZ.CanBeSerialized = false;
                textPrevedeneHodinyZ.Caption = "Převedeno z";
                textPrevedeneHodinyZ.Mask = "hh";
                this.Add(textPrevedeneHodinyZ);
            }
            // Bound to the previous month's PrevodHodin, the hours carried into the shown month.
            textPrevedeneHodinyZ.Caption = $"Převedeno z {Mesic.AddMonths(-1):MMMM yyyy}";

            if (mesicCaption == null)
            {
                mesicCaption = new AXCaptionDataField(this, "mesic");
                mesicCaption.Caption = "Měsíc";
                this.Add(mesicCaption);
            }
            mesicCaption.Caption = Mesic.ToString("MMMM yyyy");

            // Half-open range from day 1 of the month to day 1 of the next, so a shift starting at
            // midnight on the next month's first day is excluded.
            var od = new DateTime(Mesic.Year, Mesic.Month, 1);
            SmenyDS.Criteria = new BinaryOperator("ZakladniDobaOd", od, BinaryOperatorType.GreaterOrEqual) & new BinaryOperator("ZakladniDobaOd",od.AddMonths(1), BinaryOperatorType.Less) & new BinaryOperator("Zamestnanec.Oid", Zamestnanec.Oid);
            SmenyDS.UpdateData();

            // Summary fields and the month grid are created only when the month has at least one
            // shift. Once created, they are refilled for every month, an empty one included.
            if (SmenyDS.Count > 0 || textFond != null)
            {
                // Totals are built from this month's shifts only. For an empty month, every total
                // comes from a fresh instance with nothing added.
                napocet = new NapocetSmenZaMesic();

                if (SmenyDS.Count > 0)
                {
                    if (SmenyDS.Collection[0] is PracovniSmena)
                    {
                        mesicCaption.Caption = ((PracovniSmena)SmenyDS.Collection[0]).ZakladniDobaOd.ToString("MMMM yyyy");
                    }
                    foreach (PracovniSmena sm in SmenyDS.Collection)
                    {
                        napocet.PridejSmenu(sm);
                    }
                }

                if (textFond == null)
                {
                    textFond = new AXTextDataField(this, "Fond");
                    textFond.DataMemberInfo = typeof(TimeSpan);
                    textFond.Editable = false;
                    textFond.Caption = "Fond";
                    textFond.CanBeSerialized = false;
                    textFond.Caption = "Fond";
                    textFond.Mask = "hh";
                    this.Add(textFond);
                }

                // Fond is a number of hours, converted to a TimeSpan: 160 becomes 160 hours.
                var fonts = TimeSpan.FromHours((double)napocet.Fond);
                textFond.Data = fonts;

                if (textEvidovano == null)
                {
                    textEvidovano = new AXTextDataField(this, "evidovanomesic");
                    textEvidovano.DataMemberInfo = typeof(TimeSpan);
                    textEvidovano.Caption = "Evidováno";
                    textEvidovano.Editable = false;
                    textEvidovano.CanBeSerialized = false;
                    textEvidovano.Caption = "Evidováno měsic";
                    textEvidovano.Mask = "hh";
                    this.Add(textEvidovano);
                }
                textEvidovano.Data = napocet.Evidovano;

                if (textVykazno == null)
                {
                    textVykazno = new AXTextDataField(this, "vykazanomesic");
                    textVykazno.DataMemberInfo = typeof(TimeSpan);
                    textVykazno.Caption = "Vykázáno";
                    textVykazno.Editable = false;
                    textVykazno.CanBeSerialized = false;
                    textVykazno.Caption = "Vykazano měsic";
                    textVykazno.Mask = "hh";
                    this.Add(textVykazno);
                }
                textVykazno.Data = napocet.Vykazano;

                if (textVykazanaAbsence == null)
                {
                    textVykazanaAbsence = new AXTextDataField(this, "Absence");
                    textVykazanaAbsence.DataMemberInfo = typeof(TimeSpan);
                    textVykazanaAbsence.Caption = "Výkázána absence";
                    textVykazanaAbsence.Editable = false;
                    textVykazanaAbsence.CanBeSerialized = false;
                    textVykazanaAbsence.Caption = "Výkázána absence";
                    textVykazanaAbsence.Mask = "hh";
                    this.Add(textVykazanaAbsence);
                }
                var vya = napocet.VykazanaAbsence;
                textVykazanaAbsence.Data = vya;

                if (textVykaznaPrace == null)
                {
                    textVykaznaPrace = new AXTextDataField(this, "Odpracovano1");
                    this.Add(textVykaznaPrace);
                    textVykaznaPrace.DataMemberInfo = typeof(TimeSpan);
                    textVykaznaPrace.Editable = false;
                    textVykaznaPrace.Caption = "Výkázána práce";
                    textVykaznaPrace.CanBeSerialized = false;
                    textVykaznaPrace.Caption = "Odpracováno";
                    textVykaznaPrace.Mask = "hh";
                }
                textVykaznaPrace.Data = napocet.VykazanaPrace;

                if (textZbyvaOdpracovat == null)
                {
                    textZbyvaOdpracovat = new AXTextDataField(this, "Zbyva");
                    textZbyvaOdpracovat.CanBeSerialized = false;
                    textZbyvaOdpracovat.Editable = false;
                    textZbyvaOdpracovat.DataMemberInfo = typeof(TimeSpan);
                    textZbyvaOdpracovat.Caption = "Zbývá celkem";
                    textZbyvaOdpracovat.Caption = "Zbývá celkem";
                    textZbyvaOdpracovat.Mask = "hh";
                    this.Add(textZbyvaOdpracovat);
                }

                if (textSaldo == null)
                {
                    textSaldo = new AXTextDataField(this, "Saldo");
                    textSaldo.CanBeSerialized = false;
                    textSaldo.Editable = false;
                    textSaldo.DataMemberInfo = typeof(TimeSpan);
                    textSaldo.Caption = "Zbývá";
                    textSaldo.Caption = "Zbývá";
                    textSaldo.Mask = "hh";
                    this.Add(textSaldo);
                }

                if (textSaldoCaption == null)
                {
                    textSaldoCaption = new AXCaptionDataField(this, "captionsaldo");
                    textSaldoCaption.CanBeSerialized = false;
                    textSaldoCaption.Caption = "Zbývá ";
                    textSaldoCaption.Caption = "Zbývá text";
                    textSaldoCaption.FontStyle = FontStyle.Bold;
                    this.Add(textSaldoCaption);
                }
                // Hours still to work after both transfers: the fund, minus hours brought in from
                // last month, minus hours reported without NV, plus hours sent on to next month.
                // Example: 160 - 10 - 140 + 5 = 15 h left. With 170 h reported the result is -15
                // h, and the field shows 15 h under the surplus caption.
                var zbyva = fonts - zmpredmesic.PrevodHodin - napocet.VykazanoBezNV + zmtentomesic.PrevodHodin;
                if (zbyva < TimeSpan.Zero)
                {
                    textZbyvaOdpracovat.Caption = "Po převodu nadbývá";
                }
                else
                {
                    textZbyvaOdpracovat.Caption = "Po převodu zbývá";
                }

                textZbyvaOdpracovat.Data = zbyva < TimeSpan.Zero ? zbyva.Negate() : zbyva;
                // negel equals zbyva with the sign flipped, cut to whole minutes. The (int) cast
                // truncates toward zero, so 1 min 40 s becomes 1 min. Example: fund 160, reported
                // 150 and no transfers give -10 h, which is shown as missing.
                TimeSpan negel = napocet.VykazanoBezNV - TimeSpan.FromHours((double)napocet.Fond) + (zmpredmesic == null ? TimeSpan.Zero : zmpredmesic.PrevodHodin) - (zmtentomesic == null ? TimeSpan.Zero : zmtentomesic.PrevodHodin);
                negel = TimeSpan.FromMinutes((int)negel.TotalMinutes);
                textSaldo.Caption = "K dispozici k převodu";

                // A zero balance, or an employee whose reported attendance isn't checked, shows
                // the nothing-missing text in the good colour.
                if (negel == TimeSpan.Zero || (Zamestnanec != null && Zamestnanec.KontrolovatVykazanouDochazku==false))
                {
                    textSaldoCaption.Caption = "Ke dni " + napocet.KeDni.ToString("dddd d.M.yyyy") + " nic nechybí";
                    textSaldoCaption.CaptionColorName = "GoodResult";
                }
                else if (negel < TimeSpan.Zero)
                {
                    textSaldoCaption.Caption = "Ke dni " + napocet.KeDni.ToString("dddd d.M.yyyy") + " chybí " + (negel < TimeSpan.Zero ? negel.Negate() : negel).ToLongString();
                    textSaldoCaption.CaptionColorName = "BadResult";
                }
                else
                {
                    textSaldoCaption.Caption = "Ke dni " + napocet.KeDni.ToString("dddd d.M.yyyy") + " nadbývá " + (negel < TimeSpan.Zero ? negel.Negate() : negel).ToLongString();
                    textSaldoCaption.CaptionColorName = "GoodResult";
                }

                // The transferable balance leaves out this month's outgoing transfer, and anything
                // under four hours is shown as zero. Example: reported 165, fund 160 and nothing
                // brought in give 5 h shown; a 3 h balance would show 0.
                TimeSpan neg = napocet.VykazanoBezNV - TimeSpan.FromHours((double)napocet.Fond) + (zmpredmesic == null ? TimeSpan.Zero : zmpredmesic.PrevodHodin); ;
                textSaldo.Data = neg < new TimeSpan(4, 0, 0) ? TimeSpan.Zero : neg;


                // The month grid is created once, as a viewer over SmenyDS. Its context menu adds,
                // removes or recomputes full-day activities.
                if (GridMesicniDochazky == null)
                {
                    GridMesicniDochazky = new AXViewerControl(this, "GridMesicniDochazky");
                    this.Add(GridMesicniDochazky);
                    GridMesicniDochazky.Grid.FocusedObjectChanged += GridMesicniDochazky_FocusedObjectChanged;
                    GridMesicniDochazky.Grid.EnableNewData = false;
                    GridMesicniDochazky.Grid.CustomContextMenu += GridMesicniDochazky_CustomContextMenu;
                    GridMesicniDochazky.DataSource = SmenyDS;
                    GridMesicniDochazky.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;

                }

                // Vacation figures use the current calendar year, not the year of Mesic. A missing
                // year record gives an entitlement of 0 through FirstOrDefault.
                var ru = DataSpace.Session.Query<ZamestnanecRok>();
                int rok = DateTime.Today.Year;
                double rocnimnoznstvi = (from u in ru where u.Zamestnanec.Oid == Zamestnanec.Oid && u.Rok == rok select (double)u.DovolenaNarok).FirstOrDefault();
               
                // Days used are summed from work movements coded DOV dated in that year. Dny is
                // summed as a double, so fractional days add up as they are.
                var sc = DataSpace.Session.Query<PohybPrace>().Where(x=>x.Zamestnanec.Oid == Zamestnanec.Oid & x.Prace.Kod== "DOV" & x.Datum.Year == rok);
                double vyuz = sc.Sum(a=>a.Dny);

                if (textFondDovolene == null)
                {
                    textFondDovolene = new AXTextDataField(this, "textFondDovolene");
                    textFondDovolene.DataMemberInfo = typeof(string);
                    textFondDovolene.Caption = "Nárok dovolené";
                    textFondDovolene.Caption = "Nárok dovolené";
                    this.Add(textFondDovolene);
                }
                textFondDovolene.Data = $"{rocnimnoznstvi} dnů.";

                if (textCerpanaDovolena == null)
                {
                    textCerpanaDovolena = new AXTextDataField(this, "textCerpanaDovolena");
                    textCerpanaDovolena.DataMemberInfo = typeof(string);
                    textCerpanaDovolena.Caption = "Čerpaná dovolená";
                    textCerpanaDovolena.Caption = "Čerpaná dovolená";
                    this.Add(textCerpanaDovolena);
                }
                textCerpanaDovolena.Data = $"{vyuz} dnů.";

                if (textDovolenaZbyva == null)
                {
                    textDovolenaZbyva = new AXTextDataField(this, "textDovolenaZbyva");
                    textDovolenaZbyva.DataMemberInfo = typeof(TimeSpan);
                    textDovolenaZbyva.Caption = "Zbývá dovolené";
                    textDovolenaZbyva.Caption = "Zbývá dovolené";
                    this.Add(textDovolenaZbyva);
                }
                // Entitlement minus days used: for example, 25 - 7.5 gives 17.5 days.
                textDovolenaZbyva.Data = $"{rocnimnoznstvi - vyuz} dnů.";
            }

        }



        private void GridMesicniDochazky_FocusedObjectChanged(object? sender, FocusedObjectChangedEventArgs e)
        {
            
        }

        void SmenyDS_DataChanged(object sender, EventArgs e)
        {

        }

        void FocusedData_DataChanged(object sender, EventArgs e)
        {

        }        

        /// <summary>
        /// For today's shift the timer runs and the current punch is saved. For any other day the
        /// timer is stopped.
        /// </summary>
        private void UpdateTickPracovniSmene(PracovniSmena pracovniSmena)
        {
            if (pracovniSmena.ZakladniDobaOd.Date == DateTime.Today)
            {
                StartTimer();

                PridejAktualniPich();
            }
            else
            {
                if (Timer != null)
                {
                    Timer.Stop();
                }
            }
        }

        /// <summary>
        /// Automatic reloads happen only in read-only mode, so a tick never reloads data under an
        /// edit in progress.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            if (ReadOnly)
            {
                Reload(true);
            }
        }

        /// <summary>
        /// Returns the first loaded shift starting today, after reloading it together with its work
        /// movements and attendance records. Returns null when no such shift is loaded.
        /// </summary>
        public PracovniSmena GetDnesniSmenu()
        {
            if (SmenyDS != null && SmenyDS.Collection != null)
            {
                foreach (PracovniSmena item in SmenyDS.Collection)
                {
                    if (item.ZakladniDobaOd.Date == DateTime.Today)
                    {
                        item.Reload();
                        item.PohybyPrace.Reload();
                        item.Dochazka.Reload();
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the DataSpace's objects pending save for a month record with the current
        /// employee and the given year and month. Returns null if there is none.
        /// </summary>
        private ZamestnanecMesic NeulozenyMesic(int rok, int mesic)
        {
            return DataSpace.GetObjectsToSave<ZamestnanecMesic>()
                .FirstOrDefault(z => z.Zamestnanec != null && z.Zamestnanec.Oid == Zamestnanec.Oid && z.Rok == rok && z.Mesic == mesic);
        }

        /// <summary>
        /// Nesting counter: while it is above zero, PridejAktualniPich does nothing. SmenaDne and
        /// PridejAktualniPich itself raise it around work that might re-enter.
        /// </summary>
        int pridavamPich = 0;

        /// <summary>
        /// Stores a punch on today's shift at the current time. It flags the shift to generate the
        /// punch and to recompute attendance and reported work, then validates and saves the
        /// DataSpace. If today's shift isn't in the loaded month, nothing happens.
        /// </summary>
        private void PridejAktualniPich(bool reloadUzivatele=false)
        {        
            if(pridavamPich==0)
            {
                var smena = GetDnesniSmenu();
                if (smena != null)
                {
                    // The counter is raised before validation and saving, so a call re-entering
                    // during them does nothing.
                    pridavamPich++;
                    if (smena.ZakladniDobaOd.Date == DateTime.Today)
                    {
                        smena.GenerovatPichPodleAktualnihoCasu = true;
                        smena.PrepocistDochazku = true;
                        smena.PrepocistVykazanouPraci = true;
                        smena.ForceObjectValidation();

                        // A failed save is logged and rethrown; the counter is decremented
                        // first, so later automatic punches still run.
                        if (!DataSpace.Save(true))
                        {
                            SupervisorCore.LogException(DataSpace.Exception, LogSeverityEnum.Error);
                            pridavamPich--;
                            throw DataSpace.Exception;
                        }
                        // The generate flag is cleared only after a successful save.
                        smena.GenerovatPichPodleAktualnihoCasu = false;
                    }
                    pridavamPich--;
                }
            }
        }

        /// <summary>
        /// Maps each submenu item to the work item it creates. It is rebuilt every time the add
        /// submenu is built, so it holds only the items of the latest menu.
        /// </summary>
        Dictionary<AXMenuItem, PolozkaPrace> absence;

        /// <summary>
        /// Builds the shift row's context menu. Přepočti směnu is always offered. A shift with a
        /// full-day activity gets a remove entry, worded in the plural when more rows are selected.
        /// Otherwise there is an add submenu listing every work item, plus an extra half-day entry
        /// for DOV.
        /// </summary>
        private void GridMesicniDochazky_CustomContextMenu(object sender, CustomContextMenuEventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var smena = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;
                e.AddMenuItem("Přepočti směnu", aktualizovatabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Refresh), true);

                if(smena.CelodenniAbsence!=null)
                {
                    if(GridMesicniDochazky.Grid.SelectedObjects.Count>1)
                    {
                        e.AddMenuItem($"Odstranit celodenní činnosti", zrusitabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Delete), false);
                    }
                    else
                    {
                        e.AddMenuItem($"Odstranit činnost {smena.CelodenniAbsence.Nazev}", zrusitabsenci, -1, Supervisor.GetSmallImage(ImageTypeEnum.Delete), false);
                    }
                }
                else
                {
                    var menu = e.AddSubMenuItem("Celodenní činnost", true, Supervisor.GetSmallImage(ImageTypeEnum.Add));
                    absence = new Dictionary<AXMenuItem, PolozkaPrace>();

                    var absencepolozky = DataSpace.Session.Query<PolozkaPrace>();
                    foreach (var absencepolozka in absencepolozky)
                    {
                        absence.Add(menu.AddButtonItem(absencepolozka.Nazev, zalozitabs,null, true), absencepolozka);
                        if (absencepolozka.Kod == "DOV")
                        {
                            absence.Add(menu.AddButtonItem(absencepolozka.Nazev + " - 1/2 den", zalozitabs, null, true), absencepolozka);
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Applies the chosen full-day item to every selected shift, then saves once and reloads.
        /// The half-day choice is recognised by 1/2 den in the item's caption, because both entries
        /// map to the same PolozkaPrace.
        /// </summary>
        private void zalozitabs(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                var polozka = (AXMenuItem)sender;
                if (absence.ContainsKey(polozka))
                {
                    foreach (var selo in GridMesicniDochazky.Grid.SelectedObjects)
                    {
                        if (selo is PracovniSmena)
                        {
                            var pres = (PracovniSmena)selo;
                            // A non-absence item is added only to a shift with no work movements
                            // yet; an absence item is added regardless.
                            if (pres.PohybyPrace.Count == 0 || absence[polozka].Absence)
                            {
                                new BLDochazka().GenerujVykazAbsence(pres, absence[polozka], vymazat: false, pulden: polozka.Caption.Contains("1/2 den"));
                            }
                            // When the shift ends up with exactly one movement, its duration is
                            // set to the whole day. That is the daily fund in hours if there is no
                            // attendance record, otherwise the attendance-based work time.
                            if (pres.PohybyPrace.Count == 1)
                            {
                                if (pres.PohybyPrace[0].Prace != null)
                                {
                                    pres.PohybyPrace[0].Doba = pres.Dochazka.Count == 0 ? TimeSpan.FromHours((double)pres.DenniFond) : pres.DenniDochazkaPrace;
                                }
                            }
                        }
                    }
                    // A failed save is logged and rethrown, so ReloadData isn't reached.
                    if (!DataSpace.Save(true))
                    {
                        SupervisorCore.LogException(DataSpace.Exception, LogSeverityEnum.Error);
                        throw DataSpace.Exception;
                    }
                    ReloadData();
                }
            }
        }

        /// <summary>
        /// Recomputes attendance and reported work of the focused shift only, even when several
        /// rows are selected, then saves and reloads.
        /// </summary>
        private void aktualizovatabsenci(object sender, EventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var pres = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;
                pres.PrepocistDochazku = true;
                pres.PrepocistVykazanouPraci = true;
                pres.ForceObjectValidation();

                if (!DataSpace.Save(true))
                {
                    SupervisorCore.LogException(DataSpace.Exception, LogSeverityEnum.Error);
                    throw DataSpace.Exception;
                }
                ReloadData();
            }
        }

        private void zrusitabsenci(object sender, EventArgs e)
        {
            if (GridMesicniDochazky.FocusedDataObject is PracovniSmena)
            {
                var pres = (PracovniSmena)GridMesicniDochazky.FocusedDataObject;
                // An approved vacation on the focused shift stops the whole action with a message,
                // even when other selected rows could be cleared.
                if (BLDochazka.JeCelodenniAbsenceSchvalenaDovolena(pres))
                {
                    SupervisorCore.ShowDialogMessage("Den kryje schválená dovolená. Nejdřív ji v kalendáři dovolených přepněte do stavu Plán, pak ji lze zrušit.", "", SupervisorCore.AXDialogButtons.OK, null);
                    return;
                }
                // Every selected shift is cleared, or the focused one when only one row is
                // selected.
                if (GridMesicniDochazky.Grid.SelectedObjects.Count > 1)
                {
                    foreach (var selo in GridMesicniDochazky.Grid.SelectedObjects)
                    {
                        if (selo is PracovniSmena smena && smena.CelodenniAbsence != null && !BLDochazka.JeCelodenniAbsenceSchvalenaDovolena(smena))
                            new BLDochazka().GenerujVykazAbsence(smena, smena.CelodenniAbsence, vymazat: true, pulden: false);
                    }
                }
                else
                    new BLDochazka().GenerujVykazAbsence(pres, pres.CelodenniAbsence, vymazat: true, pulden: false);
                if (!DataSpace.Save(true))
                {
                    SupervisorCore.LogException(DataSpace.Exception, LogSeverityEnum.Error);
                    throw DataSpace.Exception;
                }
                ReloadData();

            }
        }

        /// <summary>
        /// Rows whose fond is zero get the read-only colour, and Handled marks the appearance as
        /// set.
        /// </summary>
        private void Grid_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            dynamic data = e.Data;
            if (data != null && (float)data.fond == 0)
            {
                e.Appearance.BackColor = Supervisor.GetColorByName("ReadOnly");
                e.Handled = true;
            }
        }

        #endregion
    #region specialni nastaveni
        /// <summary>
        /// Wraps a static setting of AXMSSqlProvider, which is shared beyond this form.
        /// </summary>
        public bool SELECTWITHNOLOCK
        {
            get { return AXMSSqlProvider.SelectWithNOLOCK; }
            set { AXMSSqlProvider.SelectWithNOLOCK = value; }
        }
        #endregion

        #region vypis aktualnich uzivatelu


        /// <summary>
        /// Adds twelve month buttons whose Data is the month number, with Roman-numeral captions
        /// padded to four characters. Two arrow buttons carry a month offset of -1 or +1 in Data,
        /// and a Dnes button returns to today.
        /// </summary>
        public void PridejTlacitka()
        {
            pridejtlaitko(1, "I   ");
            pridejtlaitko(2, "II  ");
            pridejtlaitko(3, "III ");
            pridejtlaitko(4, "IV  ");
            pridejtlaitko(5, "V   ");
            pridejtlaitko(6, "VI  ");
            pridejtlaitko(7, "VII ");
            pridejtlaitko(8, "VIII");
            pridejtlaitko(9, "IX  ");
            pridejtlaitko(10, "X   ");
            pridejtlaitko(11, "XI  ");
            pridejtlaitko(12, "XII ");

            AXButtonDataField predrok = new AXButtonDataField(this, $"predrok");
            predrok.Caption = "";
            predrok.Data = -1;
            predrok.ImageName = "Backward";
            predrok.Clicked += rok_Clicked;
            this.Add(predrok);

            AXButtonDataField tentorok = new AXButtonDataField(this, $"tentorok");
            tentorok.Caption = "";
            tentorok.Data = 1;
            tentorok.ImageName = "Forward";
            tentorok.Clicked += rok_Clicked;
            this.Add(tentorok);

            AXButtonDataField dnes = new AXButtonDataField(this, $"dnes");
            dnes.Caption = "Dnes";
            dnes.Clicked += dnes_Clicked;
            this.Add(dnes);
        }

        public void pridejtlaitko(int mesic, string popis)
        {
            string buttonname = $"TlacitkoMesic{mesic}";
            AXButtonDataField TlacitkoMesic1 = new AXButtonDataField(this, buttonname);
            TlacitkoMesic1.Caption = popis;
            TlacitkoMesic1.Data = mesic;
            TlacitkoMesic1.Clicked += mesictl_Clicked;
            this.Add(TlacitkoMesic1);
        }



        /// <summary>
        /// Moves one month back or forward from the first loaded shift's start date. Example: if
        /// the first shift is in March, Data -1 sets Mesic to a day in February. With no shifts
        /// loaded nothing happens, since there is no date to move from.
        /// </summary>
        void rok_Clicked(object sender, EventArgs e)
        {
            if (sender != null && sender is AXButtonDataField)
            {
                var tl = (AXButtonDataField)sender;
                if (tl.Data != null && tl.Data is int)
                {
                    if (((AXListDataSource)SmenyDS).Collection.Count > 0)
                    {
                        object oa = ((AXListDataSource)SmenyDS).Collection[0];
                        if (oa is PracovniSmena)
                        {
                            var prudat = ((PracovniSmena)oa).ZakladniDobaOd;
                            Mesic = prudat.AddMonths((int)tl.Data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the current month and focuses today's shift.
        /// </summary>
        void dnes_Clicked(object sender, EventArgs e)
        {
            this.Mesic = DateTime.Now;
            SmenaDne();
        }

        /// <summary>
        /// Keeps the shown year and picks day 1 of the clicked month, so button V sets May of the
        /// year currently shown.
        /// </summary>
        void mesictl_Clicked(object sender, EventArgs e)
        {
            if (sender != null && sender is AXButtonDataField)
            {
                var tl = (AXButtonDataField)sender;
                if (tl.Data != null && tl.Data is int cislo)
                {
                    this.Mesic = new DateTime(this.Mesic.Year, cislo, 1);
                }
            }
        }

        void imagecol_CustomImage(object sender, CustomImageEventArgs e)
        {
            dynamic adat = e.forData;
            if (adat != null)
            {
                if (adat.JePritomen)
                {
                    e.Image = green;
                    return;
                }
                e.Image = red;
            }
        }

        /// <summary>
        /// Fills the present-users grid by joining every attendance-keeping employee with their
        /// latest start, arrival, departure or end record since midnight. The NOLOCK flag is set
        /// before the queries and cleared after the grid setup. The grid is built once; later calls
        /// only replace its data and keep the focus.
        /// </summary>
        private void PridejPrihlaseneUzivatele1()
        {
            var cas = DateTime.Now;
            var casOd = DateTime.Today;

            SELECTWITHNOLOCK = true;
            // A record counts as the latest when there is no next record, the next one isn't one
            // of these four kinds, or the next one lies after now.
            var poznmo = from zaznam in DataSpace.Session.Query<ZaznamDochazky>()
                                      where casOd <= zaznam.Cas && zaznam.Cas <= cas && (zaznam.JeZacatekSmeny || zaznam.JePrichod || zaznam.JeOdchod || zaznam.JeKonecSmeny) 
                                      && (zaznam.Nasledujici == null || !(zaznam.Nasledujici.JeZacatekSmeny || zaznam.Nasledujici.JePrichod || zaznam.Nasledujici.JeOdchod || zaznam.Nasledujici.JeKonecSmeny) || cas < zaznam.Nasledujici.Cas)
                                      select new {
                                          // ID is the Oid of the user who made the record. It is
                                          // matched against the employee's Uzivatel.Oid below, not
                                          // the employee's own Oid.
                                          ID = zaznam.Kdo.Oid,
                                          JePritomen = zaznam.JePrichod, Duvod = zaznam.TypDochazky.Nazev, Poznamka = zaznam.Poznamka, Auto = zaznam.Automobil.ThisString
                                          , Prichod = zaznam.JeOdchod ? zaznam.PredpokladanyCasUkonceni : null
                                          , Cas = (DateTime?)zaznam.Cas
                                          ,SmenaOID = zaznam.Smena.Oid
                                      };
            var zm = from u in DataSpace.Session.Query<Zamestnanec>()
                                            where u.PorizujeDochazku
                                            select new { ID = u.Uzivatel.Oid, Jmeno = u.Osoba.ThisString, Stredisko = u.Stredisko.ThisString, ZamOID = u.Oid };

            // Full outer join on user Oid: employees with no record today and records with no
            // matching employee both appear, with the missing side filled from the zero defaults
            // passed last. A record with a blank type shows KONEC. Without a record, the note is
            // the name of the employee's first work movement dated today, found by a separate
            // query for each such row.
            var zar2 = AXExtensionsCore.FullOuterJoin(zm, poznmo, u => u.ID, p => p.ID,
                (u, p, key) => new
                {
                    ZamOID = u.ZamOID,
                    SmenaOID = p.SmenaOID,
                    Jmeno = u.Jmeno,
                    Stredisko = u.Stredisko,
                    JePritomen = p.JePritomen,
                    Duvod = p.Cas.HasValue && string.IsNullOrWhiteSpace(p.Duvod) ? "KONEC" : p.Duvod,
                    Poznamka = p.Cas.HasValue
                        ? ZaznamDochazky.GetPopisDochazky(p.Poznamka, p.Auto, p.Prichod)
                        : DataSpace.Session.Query<PohybPrace>().Where(v => v.Zamestnanec.Oid == u.ZamOID && v.Datum.Date == DateTime.Today).Select(v => v.Prace.Nazev).FirstOrDefault(),
                    Cas = p.Cas
                },
                new { ID = 0, Jmeno = "", Stredisko = "", ZamOID = 0 },
                new { ID = 0, JePritomen = false, Duvod = "", Poznamka = "", Auto = "", Prichod = (DateTime?)null, Cas = (DateTime?)null, SmenaOID = 0 });

            // The grid is read-only and grouped by Středisko, with Jméno sorted.
            if (gridUzivatele == null)
            {
                gridUzivatele = new AXViewerControl(this, "UzivateleQueryGrid");
                this.Add(gridUzivatele);

                gridUzivatele.Views.Add(new AXGridViewControl(this, "Tabulka"));
                gridUzivatele.BeginUpdate();
                gridUzivatele.Grid.EnableNewData = false;
                gridUzivatele.Grid.EnableEditData = false;
                gridUzivatele.Grid.EnableReadData = false;
                this.gridUzivatele.Grid.CustomAppearance += GridUzivatele_CustomAppearance;
                gridUzivatele.Grid.ShowFindPanel = false;
                gridUzivatele.Grid.ShowGroupPanel = false;
                gridUzivatele.Grid.ShowVertLines = false;
                gridUzivatele.Grid.ShowHorzLines = true;
                gridUzivatele.Grid.ShowIndentColumn = false;
                gridUzivatele.Grid.ShowBorders = false;
                gridUzivatele.Grid.AutoColumnsWidth = true;


                gridUzivatele.ViewerMode = AXViewerControl.ViewerModeEnum.Viewer;
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this, null) { FieldName = "Jmeno", Caption = "Jméno", ColumnIndex = 1, Width = 200, SortIndex = 1 });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this, null) { FieldName = "Duvod", Caption = "Důvod", ColumnIndex = 3, Width = 150, SortIndex = 0 });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this, null) { FieldName = "Poznamka", Caption = "Poznámka", ColumnIndex = 4, Width = 200, SortIndex = 0 });
                gridUzivatele.Grid.Columns.Add(new AXColumnBase(this, null) { FieldName = "Stredisko", Caption = "Středisko", ColumnIndex = 5, Width = 200, SortIndex = 0 ,GroupIndex=0});

                gridUzivatele.Grid.Columns.Add(new AXDateTimeColumn(this, null) { FieldName = "Cas", Caption = "Čas", ColumnIndex = 2, Width = 200, Mask = "t" });

                gridUzivatele.Grid.FocusedObjectChanged += gridUzivatele_FocusedObjectChanged;

                gridUzivatele.EndUpdate(true);
            }
            SELECTWITHNOLOCK = false;

            gridUzivatele.Data = zar2;

            // On the first fill, the logged-in employee's row is focused.
            if(gridUzivatele.FocusedDataObject == null)
            {
                gridUzivatele.FocusedView.FocusedObject = zar2.FirstOrDefault(x => x.ZamOID == Zamestnanec.OidPrihlasenehoZamestnance);
            }
        }

        /// <summary>
        /// Only administrators can switch employees; focusing a different row loads that employee's
        /// month. Reload(false) keeps this grid from being refilled inside its own focus event. The
        /// IsLoaded check ignores focus changes made before the form has finished loading.
        /// </summary>
        private void gridUzivatele_FocusedObjectChanged(object sender, FocusedObjectChangedEventArgs e)
        {            
            if (Role.RolePrihlasenehouzivatele.JeAdministrator)
            {
                dynamic z = e.Data;
                if (z != null && !(VybranyZamestnanecOID == (int)z.ZamOID) && base.IsLoaded)
                {
                    VybranyZamestnanecOID = (int)z.ZamOID;
                    Reload(false);
                }
            }
        }

        /// <summary>
        /// Present employees are shown green. Absent ones are red only when they have a reason
        /// other than KONEC and a record time. Rows with no record keep the default colour.
        /// </summary>
        private void GridUzivatele_CustomAppearance(object sender, CustomAppearanceEventArgs e)
        {
            dynamic data = e.Data;
            if (data != null)
            {
                if (data.JePritomen)
                {
                    e.Appearance.BackColor = PrichodColor;
                }
                else
                {
                    var r = data.Duvod as string;
                    if (!string.IsNullOrWhiteSpace(r))
                    {
                        if (data.Duvod as string != "KONEC")
                        {
                            if (data.Cas as DateTime? != null)
                            {
                                e.Appearance.BackColor = OdchodColor;
                            }
                        }
                    }
                }
            }
        }
    #endregion
    }
}
