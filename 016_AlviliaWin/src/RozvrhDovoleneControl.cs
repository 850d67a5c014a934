/*
 * Shows leave records on a year-bounded timeline. A resource tree on the left lists cost centres
 * with their employees and other subjects, the scheduler paints each resource-day with its leave
 * value, and a side grid lists the focused subject's leave for the displayed year. UpdateControl
 * defers LoadData through BeginInvoke; LoadData reads everything in one session, then precomputes
 * per-day cells (SestavDnyDovolene) and per-year totals (AktualizujSouctyZdroju).
 * focusedResourceId, set from the tree, the scheduler selection or a right-click, drives
 * highlighting, the side list and the enabled state of the toolbar button. Saving a form opened
 * from here, deleting a planned leave, a filter change and BLDochazka.ZmenaDovolenych all force a
 * reload.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.UI;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class RozvrhDovoleneControl : XtraUserControl, IAXCustomGrid
    {
        /// <summary>
        /// Caption of the shared cost-centre node and of subject rows whose employee has no cost
        /// centre.
        /// </summary>
        private const string BezStrediskaNazev = "Bez strediska";
        /// <summary>
        /// Background of the focused resource, both in its tree row and in its timeline cells.
        /// </summary>
        private static readonly Color BarvaVybranehoZamestnance = Color.FromArgb(232, 241, 255);
        private static readonly Color BarvaStatnihoSvatku = Color.FromArgb(255, 246, 214);
        /// <summary>
        /// Used instead of the two colours above when a focused employee's cell falls on a public
        /// holiday.
        /// </summary>
        private static readonly Color BarvaVybranehoZamestnanceStatniSvatek = Color.FromArgb(244, 240, 222);
        /// <summary>
        /// Fixed id of the one node that collects every subject without a cost centre, so they all
        /// share a single parent.
        /// </summary>
        private static readonly Guid BezStrediskaResourceId = new Guid("c8b7f2b4-6d29-4f67-a74e-b327f528ebc2");

        /// <summary>
        /// Child controls are created in the constructor before InitializeComponent configures and
        /// arranges them; Dispose releases each of them explicitly.
        /// </summary>
        private readonly SchedulerControl schedulerControl1;
        private readonly SchedulerDataStorage schedulerDataStorage1;
        private readonly ResourcesTree resourcesTree1;
        private readonly ResourceTreeColumn resourceTreeColumn1;
        private readonly ResourceTreeColumn resourceTreeColumnDny;
        private readonly ResourceTreeColumn resourceTreeColumnNarok;
        private readonly SplitContainerControl splitContainerControl1;
        private readonly SplitContainerControl splitContainerControl2;
        private readonly PanelControl dovoleneHeaderPanel;
        private readonly LabelControl dovoleneHeaderLabel;
        private readonly GridControl dovoleneGridControl;
        private readonly GridView dovoleneGridView;
        private readonly System.ComponentModel.IContainer components;

        private AXColumnsView view;
        private BarManager menuManager;
        private BarButtonItem novaDovolenaButton;
        /// <summary>
        /// Resource last chosen in the tree, the scheduler or by right-click. Resource ids are
        /// built from Oids, so this stays valid across reloads.
        /// </summary>
        private Guid? focusedResourceId;
        /// <summary>
        /// Working-day calendar for the subjects that have leave; rebuilt by each LoadData and
        /// consulted by DejHodnotuDne for employee records.
        /// </summary>
        private PracovniDnyDovolene pracovniDny;
        /// <summary>
        /// Set while a deferred GoToDate from ZajistiJedenRokKalendare is pending, so the
        /// VisibleIntervalChanged it raises does not start another year correction.
        /// </summary>
        private bool upravujeRokKalendare;
        /// <summary>
        /// True from the moment a load is scheduled until its callback finishes; blocks a second
        /// load and limits cell drawing to the default look.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Cleared by a forced UpdateControl; while it is set, unforced UpdateControl calls do
        /// nothing.
        /// </summary>
        private bool dataLoaded;
        /// <summary>
        /// Inclusive day range of the last scheduler selection or right-clicked cell; used as the
        /// dates of new leave.
        /// </summary>
        private DateTime selectedDatumOd = DateTime.Today;
        private DateTime selectedDatumDo = DateTime.Today;
        /// <summary>
        /// Every loaded leave record; DopocitejZustatkyDovolene fills their PocetDnu and ZbyvaDnu.
        /// </summary>
        private DovolenaZaznam[] nacteneDovolene = Array.Empty<DovolenaZaznam>();
        /// <summary>
        /// Entitlement in days keyed by DejNarokKey, i.e. "employeeOid|year".
        /// </summary>
        private Dictionary<string, decimal> narokyDovolene = new();
        /// <summary>
        /// Leave value per resource and day keyed by DejDenKey; only days with a positive value get
        /// an entry.
        /// </summary>
        private Dictionary<string, DovolenaDenInfo> dovolenaDny = new();
        /// <summary>
        /// Public holiday dates with the time part stripped, so Contains works on any
        /// DateTime.Date.
        /// </summary>
        private HashSet<DateTime> statniSvatky = new();

        /// <summary>
        /// Cost-centre nodes and subject rows by id. LoadData replaces the whole dictionary at its
        /// end rather than editing it.
        /// </summary>
        public Dictionary<Guid, DovolenaResource> Resources { get; private set; } = new Dictionary<Guid, DovolenaResource>();

        public RozvrhDovoleneControl()
        {
            components = new System.ComponentModel.Container();
            schedulerDataStorage1 = new SchedulerDataStorage(components);
            schedulerControl1 = new SchedulerControl();
            resourcesTree1 = new ResourcesTree();
            resourceTreeColumn1 = new ResourceTreeColumn();
            resourceTreeColumnDny = new ResourceTreeColumn();
            resourceTreeColumnNarok = new ResourceTreeColumn();
            splitContainerControl1 = new SplitContainerControl();
            splitContainerControl2 = new SplitContainerControl();
            dovoleneHeaderPanel = new PanelControl();
            dovoleneHeaderLabel = new LabelControl();
            dovoleneGridControl = new GridControl();
            dovoleneGridView = new GridView();

            // The fields must exist before InitializeComponent configures them; the two Nastav
            // calls then attach the event handlers.
            InitializeComponent();
            NastavScheduler();
            NastavResourcesTree();

            // A static event holds a reference to this control until Dispose removes the handler.
            BLDochazka.ZmenaDovolenych += BLDochazka_ZmenaDovolenych;
        }

        /// <summary>
        /// BeginInvoke moves the reload onto the control's thread and defers it. The checks skip a
        /// control without a window, and the catch covers one disposed between the check and the
        /// call.
        /// </summary>
        private void BLDochazka_ZmenaDovolenych()
        {
            if (IsDisposed || !IsHandleCreated)
                return;

            try
            {
                BeginInvoke(new Action(() => UpdateControl(true)));
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Setting the manager schedules adding the toolbar button to it.
        /// </summary>
        public BarManager MenuManager
        {
            get { return menuManager; }
            set
            {
                menuManager = value;
                NaplanujPripojeniTlacitkaNovaDovolena();
            }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Moves the FilterChanged subscription from the old view's filters to the new one's, then
        /// forces a reload and reschedules the toolbar button.
        /// </summary>
        public AXColumnsView View
        {
            get { return view; }
            set
            {
                if (view?.Viewer?.DataSource?.Filters != null)
                    view.Viewer.DataSource.Filters.FilterChanged -= Filters_FilterChanged;

                view = value;

                if (view?.Viewer?.DataSource?.Filters != null)
                    view.Viewer.DataSource.Filters.FilterChanged += Filters_FilterChanged;

                UpdateControl(true);
                NaplanujPripojeniTlacitkaNovaDovolena();
            }
        }

        /// <summary>
        /// Unsubscribes the static event first so a pending change notification cannot reach a
        /// disposed control, then detaches all handlers and disposes the button and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BLDochazka.ZmenaDovolenych -= BLDochazka_ZmenaDovolenych;

                if (view?.Viewer?.DataSource?.Filters != null)
                    view.Viewer.DataSource.Filters.FilterChanged -= Filters_FilterChanged;

                OdeberTlacitkoNovaDovolena();

                schedulerControl1.VisibleIntervalChanged -= SchedulerControl1_VisibleIntervalChanged;
                schedulerControl1.ActiveViewChanged -= SchedulerControl1_ActiveViewChanged;
                schedulerControl1.SelectionChanged -= SchedulerControl1_SelectionChanged;
                schedulerControl1.PopupMenuShowing -= SchedulerControl1_PopupMenuShowing;
                schedulerControl1.CustomDrawTimeCell -= SchedulerControl1_CustomDrawTimeCell;
                schedulerControl1.DoubleClick -= SchedulerControl1_DoubleClick;
                schedulerControl1.EditAppointmentFormShowing -= SchedulerControl1_EditAppointmentFormShowing;
                resourcesTree1.FocusedNodeChanged -= ResourcesTree1_FocusedNodeChanged;
                resourcesTree1.DoubleClick -= ResourcesTree1_DoubleClick;
                resourcesTree1.CustomDrawNodeCell -= ResourcesTree1_CustomDrawNodeCell;
                resourcesTree1.BeforeCollapse -= ResourcesTree1_BeforeCollapse;
                resourcesTree1.AfterCollapse -= ResourcesTree1_AfterCollapse;
                dovoleneGridControl.DoubleClick -= DovoleneGridControl_DoubleClick;
                dovoleneGridView.PopupMenuShowing -= DovoleneGridView_PopupMenuShowing;

                schedulerControl1.Dispose();
                schedulerDataStorage1.Dispose();
                resourcesTree1.Dispose();
                resourceTreeColumn1.Dispose();
                resourceTreeColumnDny.Dispose();
                resourceTreeColumnNarok.Dispose();
                splitContainerControl1.Dispose();
                splitContainerControl2.Dispose();
                dovoleneHeaderPanel.Dispose();
                dovoleneHeaderLabel.Dispose();
                dovoleneGridControl.Dispose();
                dovoleneGridView.Dispose();
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A MenuManager set before the handle existed had its attach skipped by
        /// NaplanujPripojeniTlacitkaNovaDovolena, so it is rescheduled here now that the handle
        /// exists.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateControl();
            NaplanujPripojeniTlacitkaNovaDovolena();
        }

        /// <summary>
        /// UpdateControl returns while the control is hidden, so a load skipped then is retried
        /// when it becomes visible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
                UpdateControl();
        }

        /// <summary>
        /// Makes the timeline the active view grouped by resource and binds the three tree columns
        /// to DovolenaResource.ThisString, DovolenaDny and DovolenaNarok. Linking the tree through
        /// SchedulerControl makes its rows follow the scheduler's resources. Layout: the outer
        /// split holds tree plus scheduler on the left and, on a fixed 270 px right panel, the
        /// leave grid filling below a header docked at the top.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            //
            // schedulerControl1
            //
            schedulerControl1.ActiveViewType = SchedulerViewType.Timeline;
            schedulerControl1.DataStorage = schedulerDataStorage1;
            schedulerControl1.Dock = DockStyle.Fill;
            schedulerControl1.GroupType = SchedulerGroupType.Resource;
            schedulerControl1.Name = "schedulerControl1";
            schedulerControl1.DateNavigationBar.CalendarButton.Show = true;
            schedulerControl1.Views.FullWeekView.Enabled = true;
            schedulerControl1.Views.WeekView.Enabled = false;
            schedulerControl1.Views.TimelineView.StatusDisplayType = SchedulerViewStatusDisplayType.None;
            schedulerControl1.Views.YearView.UseOptimizedScrolling = false;
            //
            // resourceTreeColumn1
            //
            resourceTreeColumn1.Caption = "Stredisko / subjekt";
            resourceTreeColumn1.FieldName = "ThisString";
            resourceTreeColumn1.FilterMode = ColumnFilterMode.DisplayText;
            resourceTreeColumn1.Name = "resourceTreeColumn1";
            resourceTreeColumn1.OptionsColumn.AllowFocus = false;
            resourceTreeColumn1.OptionsColumn.AllowMove = false;
            resourceTreeColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            resourceTreeColumn1.OptionsColumn.AllowSort = false;
            resourceTreeColumn1.Visible = true;
            resourceTreeColumn1.VisibleIndex = 0;
            resourceTreeColumn1.Width = 190;
            //
            // resourceTreeColumnDny
            //
            resourceTreeColumnDny.Caption = "Dny";
            resourceTreeColumnDny.FieldName = "DovolenaDny";
            resourceTreeColumnDny.Format.FormatString = "0.##";
            resourceTreeColumnDny.Format.FormatType = FormatType.Numeric;
            resourceTreeColumnDny.Name = "resourceTreeColumnDny";
            resourceTreeColumnDny.OptionsColumn.AllowFocus = false;
            resourceTreeColumnDny.OptionsColumn.AllowMove = false;
            resourceTreeColumnDny.OptionsColumn.AllowMoveToCustomizationForm = false;
            resourceTreeColumnDny.OptionsColumn.AllowSort = false;
            resourceTreeColumnDny.Visible = true;
            resourceTreeColumnDny.VisibleIndex = 1;
            resourceTreeColumnDny.Width = 45;
            resourceTreeColumnDny.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            //
            // resourceTreeColumnNarok
            //
            resourceTreeColumnNarok.Caption = "Narok";
            resourceTreeColumnNarok.FieldName = "DovolenaNarok";
            resourceTreeColumnNarok.Format.FormatString = "0.##";
            resourceTreeColumnNarok.Format.FormatType = FormatType.Numeric;
            resourceTreeColumnNarok.Name = "resourceTreeColumnNarok";
            resourceTreeColumnNarok.OptionsColumn.AllowFocus = false;
            resourceTreeColumnNarok.OptionsColumn.AllowMove = false;
            resourceTreeColumnNarok.OptionsColumn.AllowMoveToCustomizationForm = false;
            resourceTreeColumnNarok.OptionsColumn.AllowSort = false;
            resourceTreeColumnNarok.Visible = true;
            resourceTreeColumnNarok.VisibleIndex = 2;
            resourceTreeColumnNarok.Width = 55;
            resourceTreeColumnNarok.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            //
            // resourcesTree1
            //
            resourcesTree1.Columns.AddRange(new ResourceTreeColumn[] { resourceTreeColumn1, resourceTreeColumnDny, resourceTreeColumnNarok });
            resourcesTree1.Dock = DockStyle.Fill;
            resourcesTree1.Name = "resourcesTree1";
            resourcesTree1.OptionsBehavior.Editable = false;
            resourcesTree1.OptionsFind.AlwaysVisible = true;
            resourcesTree1.OptionsFind.Behavior = FindPanelBehavior.Filter;
            resourcesTree1.OptionsFind.Condition = FilterCondition.Contains;
            resourcesTree1.OptionsFind.ExpandNodesOnIncrementalSearch = true;
            resourcesTree1.OptionsView.ShowAutoFilterRow = false;
            resourcesTree1.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.Never;
            resourcesTree1.OptionsSelection.EnableAppearanceFocusedCell = false;
            resourcesTree1.OptionsSelection.EnableAppearanceFocusedRow = false;
            resourcesTree1.RowHeight = 30;
            resourcesTree1.SchedulerControl = schedulerControl1;
            NastavGridDovolenych();
            NastavHlavickuDovolenych();
            //
            // splitContainerControl1
            //
            splitContainerControl1.Dock = DockStyle.Fill;
            splitContainerControl1.Name = "splitContainerControl1";
            splitContainerControl1.Panel1.Controls.Add(resourcesTree1);
            splitContainerControl1.Panel2.Controls.Add(schedulerControl1);
            splitContainerControl1.SplitterPosition = 320;
            //
            // splitContainerControl2
            //
            splitContainerControl2.Dock = DockStyle.Fill;
            splitContainerControl2.FixedPanel = SplitFixedPanel.Panel2;
            splitContainerControl2.Name = "splitContainerControl2";
            splitContainerControl2.Panel1.Controls.Add(splitContainerControl1);
            splitContainerControl2.Panel2.Controls.Add(dovoleneGridControl);
            splitContainerControl2.Panel2.Controls.Add(dovoleneHeaderPanel);
            splitContainerControl2.SplitterPosition = 270;
            //
            // RozvrhDovoleneControl
            //
            Controls.Add(splitContainerControl2);
            Name = "RozvrhDovoleneControl";
            Size = new Size(1303, 494);
            ResumeLayout(false);
        }

        /// <summary>
        /// Grid columns bind by field name to DovolenaSeznamZaznam properties; the footer sums Dny
        /// and SchvaleneDny over the listed rows.
        /// </summary>
        private void NastavGridDovolenych()
        {
            dovoleneGridControl.Dock = DockStyle.Fill;
            dovoleneGridControl.MainView = dovoleneGridView;
            dovoleneGridControl.Name = "dovoleneGridControl";
            dovoleneGridControl.ViewCollection.AddRange(new BaseView[] { dovoleneGridView });
            dovoleneGridControl.DoubleClick += DovoleneGridControl_DoubleClick;

            dovoleneGridView.GridControl = dovoleneGridControl;
            dovoleneGridView.Name = "dovoleneGridView";
            dovoleneGridView.PopupMenuShowing += DovoleneGridView_PopupMenuShowing;
            dovoleneGridView.OptionsBehavior.Editable = false;
            dovoleneGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            dovoleneGridView.OptionsView.ShowFooter = true;
            dovoleneGridView.OptionsView.ShowGroupPanel = false;
            dovoleneGridView.OptionsView.ShowHorizontalLines = DefaultBoolean.True;
            dovoleneGridView.OptionsView.ShowIndicator = false;
            dovoleneGridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            dovoleneGridView.OptionsView.ShowViewCaption = false;
            dovoleneGridView.RowHeight = 30;

            var colObdobi = dovoleneGridView.Columns.AddVisible("Obdobi", "Datum od-do");
            colObdobi.VisibleIndex = 0;
            colObdobi.Width = 108;

            var colDny = dovoleneGridView.Columns.AddVisible("Dny", "Dny");
            colDny.VisibleIndex = 1;
            colDny.DisplayFormat.FormatString = "0.##";
            colDny.DisplayFormat.FormatType = FormatType.Numeric;
            colDny.Width = 45;
            colDny.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            colDny.SummaryItem.DisplayFormat = "{0:0.##}";

            var colStav = dovoleneGridView.Columns.AddVisible("Stav", "Stav");
            colStav.VisibleIndex = 2;
            colStav.Width = 80;

            var colSchvaleneDny = dovoleneGridView.Columns.AddVisible("SchvaleneDny", "Schv. dny");
            colSchvaleneDny.VisibleIndex = 3;
            colSchvaleneDny.DisplayFormat.FormatString = "0.##";
            colSchvaleneDny.DisplayFormat.FormatType = FormatType.Numeric;
            colSchvaleneDny.Width = 70;
            colSchvaleneDny.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
            colSchvaleneDny.SummaryItem.DisplayFormat = "{0:0.##}";
        }

        /// <summary>
        /// The header label shows "Dovolene" until AktualizujSeznamDovolenych replaces it with the
        /// focused subject's name, year and remaining days.
        /// </summary>
        private void NastavHlavickuDovolenych()
        {
            dovoleneHeaderPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            dovoleneHeaderPanel.Dock = DockStyle.Top;
            dovoleneHeaderPanel.Height = 58;
            dovoleneHeaderPanel.Name = "dovoleneHeaderPanel";
            dovoleneHeaderPanel.Padding = new Padding(12, 8, 12, 8);

            dovoleneHeaderLabel.AutoSizeMode = LabelAutoSizeMode.None;
            dovoleneHeaderLabel.Dock = DockStyle.Fill;
            dovoleneHeaderLabel.Name = "dovoleneHeaderLabel";
            dovoleneHeaderLabel.Text = "Dovolene";
            // Font one point larger than the application default, bold.
            dovoleneHeaderLabel.Appearance.Font = new Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size + 1, FontStyle.Bold);
            dovoleneHeaderLabel.Appearance.Options.UseFont = true;
            dovoleneHeaderLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            dovoleneHeaderLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            dovoleneHeaderPanel.Controls.Add(dovoleneHeaderLabel);
        }

        /// <summary>
        /// Leave is not stored as appointments; the storage only receives resources, and
        /// CustomDrawTimeCell paints the values from dovolenaDny. That is why every appointment
        /// create, edit, drag and resize option is turned off and the scrollbars and infinite
        /// scrolling are disabled.
        /// </summary>
        private void NastavScheduler()
        {
            schedulerControl1.VisibleIntervalChanged += SchedulerControl1_VisibleIntervalChanged;
            schedulerControl1.ActiveViewChanged += SchedulerControl1_ActiveViewChanged;
            schedulerControl1.SelectionChanged += SchedulerControl1_SelectionChanged;
            schedulerControl1.PopupMenuShowing += SchedulerControl1_PopupMenuShowing;
            schedulerControl1.CustomDrawTimeCell += SchedulerControl1_CustomDrawTimeCell;
            schedulerControl1.DoubleClick += SchedulerControl1_DoubleClick;
            schedulerControl1.EditAppointmentFormShowing += SchedulerControl1_EditAppointmentFormShowing;

            schedulerControl1.TimelineView.ShowResourceHeaders = false;
            schedulerControl1.TimelineView.ResourceHeight = 30;
            schedulerControl1.TimelineView.CellsAutoHeightOptions.AutoHeightMode = SchedulerCellAutoHeightMode.None;
            schedulerControl1.TimelineView.CellsAutoHeightOptions.MinHeight = 30;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Never;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.AutoAdjustForeColor = true;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Never;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.StartTimeVisibility = AppointmentTimeVisibility.Never;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.EndTimeVisibility = AppointmentTimeVisibility.Never;
            schedulerControl1.TimelineView.TimelineScrollBarVisible = false;
            schedulerControl1.TimelineView.DateTimeScrollbarVisible = false;
            schedulerControl1.TimelineView.EnableInfiniteScrolling = false;
            schedulerControl1.TimelineView.DeferredScrolling.Allow = true;
            schedulerControl1.OptionsCustomization.AllowAppointmentDragBetweenResources = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentCreate = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentDrag = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentEdit = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentResize = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowInplaceEditor = UsedAppointmentType.None;
            // The base scale gives each day a 50 px cell labelled with its day number.
            var baseTimeScale = schedulerControl1.TimelineView.GetBaseTimeScale();
            baseTimeScale.Width = 50;
            baseTimeScale.DisplayFormat = "dd";
            // All other scales are hidden so the header shows days only.
            foreach (var scale in schedulerControl1.TimelineView.Scales)
            {
                if (scale != baseTimeScale)
                    scale.Visible = false;
            }

            // Opens on today's date.
            schedulerControl1.GoToDate(DateTime.Today);
        }

        private void NastavResourcesTree()
        {
            resourcesTree1.FocusedNodeChanged += ResourcesTree1_FocusedNodeChanged;
            resourcesTree1.DoubleClick += ResourcesTree1_DoubleClick;
            resourcesTree1.CustomDrawNodeCell += ResourcesTree1_CustomDrawNodeCell;
            // Collapse is bracketed by BeginUpdate and EndUpdate so the scheduler lays out once
            // after its resource rows change.
            resourcesTree1.BeforeCollapse += ResourcesTree1_BeforeCollapse;
            resourcesTree1.AfterCollapse += ResourcesTree1_AfterCollapse;
            resourcesTree1.OptionsBehavior.ExpandNodesOnFiltering = true;
        }

        /// <summary>
        /// A true result means a jump to the same year is queued and its callback recalculates
        /// totals, so nothing is done now. Otherwise only totals are recomputed for the possibly
        /// new year, or a full load starts if none has finished.
        /// </summary>
        private void SchedulerControl1_VisibleIntervalChanged(object sender, EventArgs e)
        {
            if (ZajistiJedenRokKalendare())
                return;

            if (dataLoaded)
                AktualizujSouctyZdroju();
            else
                UpdateControl();
        }

        /// <summary>
        /// Unforced, so switching views reloads only when no load has finished yet.
        /// </summary>
        private void SchedulerControl1_ActiveViewChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// Keeps the visible range inside one calendar year. Example: 20 days visible from Dec 20
        /// 2024 end on Jan 8 2025; DejRokKalendare takes the midpoint Dec 30, so the year is 2024,
        /// and because Dec 20 plus 20 days passes Jan 1 2025 the start is moved to Dec 12 2024.
        /// Returns true only when such a jump is queued.
        /// </summary>
        private bool ZajistiJedenRokKalendare()
        {
            // Re-entry during a queued jump returns false so the caller continues normally.
            if (upravujeRokKalendare)
                return false;

            var intervaly = schedulerControl1.ActiveView?.ViewInfo?.VisibleIntervals;
            if (intervaly == null)
                return false;

            DateTime startSmena = intervaly.Start.Date;
            DateTime endSmena = DejDatumDo(intervaly);
            if (startSmena.Year == endSmena.Year)
                return false;

            int rok = DejRokKalendare();
            DateTime cilOd = new DateTime(rok, 1, 1);
            DateTime cilDoExcl = cilOd.AddYears(1);
            TimeSpan delkaIntervalu = intervaly.End - intervaly.Start;
            // A range of a year or more cannot fit into one year and is left as it is.
            if (delkaIntervalu >= (cilDoExcl - cilOd))
                return false;

            DateTime stareDatum = schedulerControl1.Start.Date;
            DateTime cil = stareDatum;
            // A start outside the chosen year snaps to its Jan 1.
            if (cil < cilOd || cil >= cilDoExcl)
                cil = cilOd;

            // Shifts the start back so the end does not pass Dec 31.
            if (cil + delkaIntervalu > cilDoExcl)
                cil = cilDoExcl - delkaIntervalu;

            if (cil < cilOd)
                cil = cilOd;

            // Already inside the year; nothing to move.
            if (cil == stareDatum)
                return false;

            upravujeRokKalendare = true;
            // The jump is deferred so it runs after the current VisibleIntervalChanged, and the
            // flag is cleared in finally even if GoToDate throws.
            BeginInvoke(new Action(() =>
            {
                try
                {
                    schedulerControl1.GoToDate(cil);
                }
                finally
                {
                    upravujeRokKalendare = false;
                    if (dataLoaded)
                        AktualizujSouctyZdroju();
                }
            }));

            return true;
        }

        /// <summary>
        /// Year the totals and side list refer to: the visible year when the range lies in one
        /// year, else the year at the range's midpoint, else the scheduler start, or today when
        /// that is unset.
        /// </summary>
        private int DejRokKalendare()
        {
            var intervaly = schedulerControl1.ActiveView?.ViewInfo?.VisibleIntervals;
            if (intervaly != null)
            {
                var datumDo = DejDatumDo(intervaly);
                if (intervaly.Start.Date.Year == datumDo.Year)
                    return intervaly.Start.Date.Year;

                // Midpoint example: Dec 28 to Jan 5 spans 8 days, start plus 4 days is Jan 1, so
                // the later year wins.
                return intervaly.Start.AddTicks((intervaly.End - intervaly.Start).Ticks / 2).Year;
            }

            var start = schedulerControl1.Start.Date;
            return start == DateTime.MinValue ? DateTime.Today.Year : start.Year;
        }

        private void SchedulerControl1_SelectionChanged(object sender, EventArgs e)
        {
            // A selection without a resource keeps the previous focus.
            if (schedulerControl1.SelectedResource?.Id is Guid resourceId)
                focusedResourceId = resourceId;

            var interval = schedulerControl1.SelectedInterval;
            // An unset selection start falls back to today.
            selectedDatumOd = interval.Start == DateTime.MinValue ? DateTime.Today : interval.Start.Date;
            // DejDatumDo turns the exclusive end into the last selected day.
            selectedDatumDo = DejDatumDo(interval);
            AktualizujTlacitkoNovaDovolena();
            AktualizujSeznamDovolenych();
            // Invalidate and Refresh repaint the focus highlight in both the tree and the
            // timeline.
            resourcesTree1.Invalidate();
            schedulerControl1.Refresh();
        }

        private void SchedulerControl1_PopupMenuShowing(object sender, DevExpress.XtraScheduler.PopupMenuShowingEventArgs e)
        {
            // The scheduler's own menu is cleared; only the create and delete items below are
            // offered.
            e.Menu.Items.Clear();

            // Besides building the context, this moves focus and the selected dates to the clicked
            // cell.
            var kontext = DejKontextDovoleneZMouse();
            if (kontext == null)
                return;

            if (LzeZalozitDovolenou(kontext.Resource))
            {
                var nova = new DevExpress.Utils.Menu.DXMenuItem("Nová dovolená", NovaDovolena_Clicked)
                {
                    Tag = kontext
                };
                nova.ImageOptions.ImageUri = Torravio.Framework.SvgImagesHelper.ToSvgUri("plus");
                e.Menu.Items.Add(nova);
            }

            var dovolena = DejDovolenouZMouse();
            // Delete is offered only for saved, planned leave on a subject the user may edit. The
            // day info carries the most prominent state and the Oid of the overlapping records, so
            // a day mixing a planned and a rejected leave offers no delete.
            if (dovolena != null && dovolena.Oid > 0 && dovolena.Stav == StavDovoleneEnum.Plan && LzeUpravitDovolenouSubjektu(kontext.Resource.Oid))
            {
                // The Oid is copied to a local so the click handler uses this value and not the
                // record object.
                int oid = dovolena.Oid;
                e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Smazat dovolenou", (_, _) => SmazDovolenou(oid))
                {
                    Image = Supervisor.GetSmallImage("Remove"),
                    BeginGroup = e.Menu.Items.Count > 0
                });
            }
        }

        /// <summary>
        /// Hit-tests the current mouse position; returns null unless it is over a day cell of a
        /// resource that has leave that day.
        /// </summary>
        private DovolenaDenInfo DejDovolenouZMouse()
        {
            var hitInfo = schedulerControl1.TimelineView.CalcHitInfo(schedulerControl1.PointToClient(Control.MousePosition), true);
            if (hitInfo.HitTest != SchedulerHitTest.Cell)
            {
                return null;
            }

            if (hitInfo.ViewInfo?.Resource?.Id is not Guid resourceId)
                return null;

            return dovolenaDny.TryGetValue(DejDenKey(resourceId, hitInfo.ViewInfo.Interval.Start.Date), out var dovolena) ? dovolena : null;
        }

        private void SchedulerControl1_CustomDrawTimeCell(object sender, DevExpress.XtraScheduler.CustomDrawObjectEventArgs e)
        {
            // DrawDefault paints the standard cell first; Handled stops the scheduler painting it
            // again over the overlay.
            e.DrawDefault();
            e.Handled = true;

            // While a load is pending or running, only the default cell is shown.
            if (isLoading || e.ObjectInfo is not SelectableIntervalViewInfo timeCellInfo)
                return;

            var datum = timeCellInfo.Interval.Start.Date;
            bool statniSvatek = statniSvatky.Contains(datum);
            // Fills are inset by one pixel so the cell grid lines stay visible.
            var bounds = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);
            // Cost-centre rows and unknown resources get only the holiday shading and the
            // selection border.
            if (timeCellInfo.Resource?.Id is not Guid resourceId ||
                !Resources.TryGetValue(resourceId, out var resource) ||
                resource.Typ != DovolenaResourceTyp.Subjekt)
            {
                if (statniSvatek && bounds.Width > 0 && bounds.Height > 0)
                    e.Cache.FillRectangle(BarvaStatnihoSvatku, bounds);

                if (timeCellInfo.Selected)
                    PrekresliSelectedBorder(e);

                return;
            }

            bool vybranyZamestnanec = focusedResourceId == resourceId;

            if (bounds.Width > 0 && bounds.Height > 0)
            {
                // Order of precedence: selection, focused on a holiday, focused, holiday.
                if (timeCellInfo.Selected)
                    e.Cache.FillRectangle(Color.FromArgb(198, 219, 255), bounds);
                else if (vybranyZamestnanec && statniSvatek)
                    e.Cache.FillRectangle(BarvaVybranehoZamestnanceStatniSvatek, bounds);
                else if (vybranyZamestnanec)
                    e.Cache.FillRectangle(BarvaVybranehoZamestnance, bounds);
                else if (statniSvatek)
                    e.Cache.FillRectangle(BarvaStatnihoSvatku, bounds);
            }

            var hasDovoleneDen = dovolenaDny.TryGetValue(DejDenKey(resourceId, datum), out var dovoleneDen);
            // Days without an entry show a faint 0.
            var dny = hasDovoleneDen ? dovoleneDen.PocetDnu : 0;
            var padding = new Padding(2, 1, 2, 2);
            var textBounds = new Rectangle(
                e.Bounds.X + padding.Left,
                e.Bounds.Y + padding.Top,
                e.Bounds.Width - padding.Left - padding.Right,
                e.Bounds.Height - padding.Top - padding.Bottom);
            if (textBounds.Width <= 0 || textBounds.Height <= 0)
                return;

            if (hasDovoleneDen)
            {
                // Leave colour is semi-transparent; weekend days with a value, possible through
                // the working-day calendar, are drawn lighter.
                int alpha = timeCellInfo.Selected ? 235 : 190;
                if (datum.DayOfWeek == DayOfWeek.Saturday || datum.DayOfWeek == DayOfWeek.Sunday)
                    alpha = timeCellInfo.Selected ? 220 : 150;

                e.Cache.FillRectangle(Color.FromArgb(alpha, DejBarvu(dovoleneDen.Stav)), textBounds);
            }

            var color = hasDovoleneDen ? Color.White : Color.FromArgb(130, Color.Gray);
            // The font is created and disposed for each painted cell.
            using var font = new Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size - 1);
            e.Cache.DrawString(FormatujDny(dny), font, color, textBounds,
                new StringFormatInfo(new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }));

            // Drawn last so no fill covers it.
            if (timeCellInfo.Selected)
                PrekresliSelectedBorder(e);
        }

        private void SchedulerControl1_DoubleClick(object sender, EventArgs e)
        {
            var hitInfo = schedulerControl1.TimelineView.CalcHitInfo(schedulerControl1.PointToClient(Control.MousePosition), true);
            if (hitInfo.HitTest != SchedulerHitTest.Cell)
            {
                return;
            }

            if (hitInfo.ViewInfo?.Resource?.Id is not Guid resourceId)
                return;

            // Opens the record whose Oid the day keeps, which for overlapping leave is the one
            // with the most prominent state.
            if (dovolenaDny.TryGetValue(DejDenKey(resourceId, hitInfo.ViewInfo.Interval.Start.Date), out var dovolena) && dovolena.Oid > 0)
                OtevriDovolenou(dovolena.Oid);
        }

        private void SchedulerControl1_EditAppointmentFormShowing(object sender, AppointmentFormEventArgs e)
        {
            // Marks the event handled so no appointment form appears.
            e.Handled = true;
        }

        private static void PrekresliSelectedBorder(DevExpress.XtraScheduler.CustomDrawObjectEventArgs e)
        {
            // Width and height are reduced by one because DrawRectangle paints one pixel beyond
            // its size, which would spill into the neighbouring cell.
            var bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, Math.Max(0, e.Bounds.Width - 1), Math.Max(0, e.Bounds.Height - 1));
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            using var pen = new Pen(Color.FromArgb(210, 220, 232));
            e.Cache.Graphics.DrawRectangle(pen, bounds);
        }

        /// <summary>
        /// Focusing a tree row selects that resource over the whole visible range;
        /// JeCelyViditelnyInterval later treats such a selection as no particular days when dates
        /// for new leave are chosen.
        /// </summary>
        private void ResourcesTree1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            if (e.Node != null && resourcesTree1.GetRow(e.Node.Id) is ResourceTreeData row &&
                row.Resource.Id is Guid resourceId)
            {
                focusedResourceId = resourceId;
                schedulerControl1.TimelineView.SetSelection(new TimeInterval(schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.Start, schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.End), row.Resource);
                AktualizujTlacitkoNovaDovolena();
                AktualizujSeznamDovolenych();
                resourcesTree1.Invalidate();
                schedulerControl1.Refresh();
            }
        }

        private void ResourcesTree1_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Only the focused resource's row is coloured; other rows keep the tree's appearance.
            if (e.Node != null && resourcesTree1.GetRow(e.Node.Id) is ResourceTreeData row &&
                row.Resource.Id is Guid resourceId &&
                focusedResourceId == resourceId)
            {
                e.Appearance.BackColor = BarvaVybranehoZamestnance;
                e.Appearance.Options.UseBackColor = true;
            }
        }

        private void ResourcesTree1_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            schedulerControl1.BeginUpdate();
        }

        private void ResourcesTree1_AfterCollapse(object sender, NodeEventArgs e)
        {
            schedulerControl1.EndUpdate();
        }

        /// <summary>
        /// Opens the record behind the row through ChovaniAplikace; rows with Oid 0 or no TypDat,
        /// such as the shared cost-centre node, do nothing.
        /// </summary>
        private void ResourcesTree1_DoubleClick(object sender, EventArgs e)
        {
            if (resourcesTree1.FocusedNode == null)
                return;

            if (resourcesTree1.GetRow(resourcesTree1.FocusedNode.Id) is ResourceTreeData row &&
                row.Resource.Id is Guid resourceId &&
                Resources.TryGetValue(resourceId, out var resource) &&
                resource.Oid > 0 &&
                resource.TypDat != null)
            {
                ChovaniAplikace.ZobrazData(resource.TypDat, resource.Oid);
            }
        }

        private void Filters_FilterChanged(object sender, EventArgs e)
        {
            // A changed filter in the hosting view changes which leave is loaded, so a reload is
            // forced.
            UpdateControl(true);
        }

        /// <summary>
        /// force clears dataLoaded even when the load cannot start now, so the next call with a
        /// visible, handled control loads. The load itself is queued with BeginInvoke; isLoading
        /// prevents a second queue meanwhile.
        /// </summary>
        private void UpdateControl(bool force = false)
        {
            if (force)
                dataLoaded = false;

            if (isLoading || !Visible || !IsHandleCreated)
                return;

            if (dataLoaded)
                return;

            isLoading = true;
            BeginInvoke(new Action(() =>
                                   {
                                       try
                                       {
                                           // LoadData returns false when no view is set, leaving
                                           // dataLoaded clear so a later call retries.
                                           if (LoadData())
                                               dataLoaded = true;
                                       }
                                       catch (Exception ex)
                                       {
                                           // Errors are shown to the user; dataLoaded stays clear.
                                           SupervisorCore.ShowException(ex);
                                       }
                                       finally
                                       {
                                           isLoading = false;
                                           // Runs even after a failure, so cells are redrawn now
                                           // that isLoading is cleared.
                                           schedulerControl1.TimelineView.LayoutChanged();
                                       }
                                   }));
        }

        /// <summary>
        /// Loads the leave that the hosting view's filter lets through, every employee (and each
        /// subject of a leave) as a row under its cost centre, the entitlements, public holidays and
        /// working days, and binds the rows to the tree and the timeline. Row ids come from the
        /// Oids, so the focused row survives a reload. False when there is no view yet.
        /// </summary>
        private bool LoadData()
        {
            if (view == null)
                return false;

            using (var session = SupervisorCore.GetSession())
            {
                // The hosting view's filter is rewritten from the employee to the leave entity
                // before querying.
                var kriteria = PrevedCriteriaNaSubjektDovolenou(session, DejCriteria(session));
                // A null criterion loads every leave; records without a subject are dropped.
                var dovolene = new DevExpress.Xpo.XPCollection<SubjektDovolena>(session, kriteria).Where(x => x.Subjekt != null).ToArray();
                var resources = new Dictionary<Guid, DovolenaResource>();

                // Creates each cost-centre node once. The id puts the Oid in the first Guid field
                // and 1 in the second, so Oid 42 gives 0000002a-0001-0000-0000-000000000000;
                // subjects use 2, so a cost centre and a subject with the same Oid never share an
                // id, and ids stay equal across reloads.
                Guid DejStredisko(Stredisko stredisko)
                {
                    var id = stredisko == null ? BezStrediskaResourceId : new Guid(stredisko.Oid, 1, 0, new byte[8]);
                    if (!resources.ContainsKey(id))
                        resources.Add(id, new DovolenaResource { Id = id, Oid = stredisko?.Oid ?? 0, Typ = DovolenaResourceTyp.Stredisko, Stredisko = stredisko?.Nazev ?? BezStrediskaNazev, StrediskoKod = stredisko?.Kod });
                    return id;
                }

                // Returns the cached subject row or creates it under its employee's cost centre.
                // The employee passed in from the loop below wins; otherwise the subject's own
                // employee is used, and a subject without one gets employee values of 0.
                DovolenaResource DejSubjekt(Subjekt subjekt, Zamestnanec zamestnanec = null)
                {
                    var id = new Guid(subjekt.Oid, 2, 0, new byte[8]);
                    if (!resources.TryGetValue(id, out var resource))
                    {
                        zamestnanec ??= subjekt.Zamestnanec;
                        resource = new DovolenaResource
                        {
                            Id = id,
                            ParentId = DejStredisko(zamestnanec?.Stredisko),
                            Oid = subjekt.Oid,
                            ZamestnanecOid = zamestnanec?.Oid ?? 0,
                            OsobniCislo = zamestnanec?.OsobniCislo ?? 0,
                            Jmeno = subjekt.DejKratkyPopis(),
                            Stredisko = zamestnanec?.Stredisko?.Nazev ?? BezStrediskaNazev,
                            StrediskoKod = zamestnanec?.Stredisko?.Kod,
                            Typ = DovolenaResourceTyp.Subjekt
                        };
                        resources.Add(id, resource);
                    }
                    return resource;
                }

                // Every employee with a person gets a row even without leave, so the tree lists
                // them all.
                foreach (var zamestnanec in session.Query<Zamestnanec>().Where(x => x.Osoba != null).ToArray())
                    DejSubjekt(zamestnanec.Osoba, zamestnanec);

                // Subjects that are not employees get rows here as soon as they have leave.
                nacteneDovolene = dovolene.Select(x =>
                {
                    var resource = DejSubjekt(x.Subjekt);
                    return new DovolenaZaznam
                    {
                        Oid = x.Oid,
                        ResourceId = resource.Id,
                        ZamestnanecOid = resource.ZamestnanecOid,
                        SubjektOid = resource.Oid,
                        OsobniCislo = resource.OsobniCislo,
                        Jmeno = resource.Jmeno,
                        Stredisko = resource.Stredisko,
                        DatumOd = x.DatumOd,
                        DatumDo = x.DatumDo,
                        PulDen = x.PulDen,
                        Stav = x.Stav,
                        Duvod = x.Duvod,
                        Poznamka = x.Poznamka
                    };
                }).ToArray();

                // Entitlements by employee and year; the daily hours are those of the year.
                var zamestnanciOids = new HashSet<int>(resources.Values.Where(x => x.ZamestnanecOid > 0).Select(x => x.ZamestnanecOid));
                // Maps each employee to the Oid of its first subject row, which
                // NarokDovolene.DejDenniUvazek needs.
                var subjektyZamestnancu = resources.Values.Where(x => x.ZamestnanecOid > 0).GroupBy(x => x.ZamestnanecOid).ToDictionary(g => g.Key, g => g.First().Oid);
                // All employee-year rows are read and then filtered in memory to the employees
                // present in the tree.
                var roky = session.Query<ZamestnanecRok>().Where(x => x.Zamestnanec != null).ToArray().Where(x => zamestnanciOids.Contains(x.Zamestnanec.Oid)).ToArray();
                var denniUvazky = new Dictionary<string, decimal>();
                // Daily hours are filled for every key first because DejNarokDny reads them in the
                // next loop.
                foreach (var rok in roky)
                    denniUvazky[DejNarokKey(rok.Zamestnanec.Oid, rok.Rok)] = NarokDovolene.DejDenniUvazek(session, subjektyZamestnancu[rok.Zamestnanec.Oid], rok.Rok);
                narokyDovolene = new Dictionary<string, decimal>();
                foreach (var rok in roky)
                    narokyDovolene[DejNarokKey(rok.Zamestnanec.Oid, rok.Rok)] = DejNarokDny(rok, denniUvazky);

                // Holidays and the working-day calendar must be ready before the next two calls,
                // which value each day through DejHodnotuDne.
                statniSvatky = NactiStatniSvatky(session);
                // Covers only subjects with loaded leave and the date span of that leave.
                pracovniDny = SestavPracovniDny(session, nacteneDovolene.Select(x => x.SubjektOid).ToArray(), nacteneDovolene);
                DopocitejZustatkyDovolene(nacteneDovolene, narokyDovolene);
                dovolenaDny = SestavDnyDovolene(nacteneDovolene);
                Resources = resources;
            }

            // Mappings go by property name; ParentId nests subject rows under their cost-centre
            // node.
            schedulerDataStorage1.Resources.Mappings.Id = nameof(DovolenaResource.Id);
            schedulerDataStorage1.Resources.Mappings.ParentId = nameof(DovolenaResource.ParentId);
            schedulerDataStorage1.Resources.Mappings.Caption = nameof(DovolenaResource.ThisString);
            // Rows are ordered by Typ enum order, then by caption.
            schedulerDataStorage1.Resources.DataSource = Resources.Values
                .OrderBy(x => x.Typ)
                .ThenBy(x => x.ThisString)
                .ToList();
            // Computes the tree totals for the displayed year and refreshes the tree and side
            // list.
            AktualizujSouctyZdroju();
            return true;
        }

        /// <summary>
        /// Returns the hosting view's filter parsed into this session, or null when the view has no
        /// AXViewDataSource. ApplyRights is switched off while GetCriteria runs so whatever it adds
        /// is left out, and restored in finally even if parsing throws.
        /// </summary>
        private CriteriaOperator DejCriteria(DevExpress.Xpo.Session session)
        {
            if ((view?.DataSource as AXViewDataSource ?? view?.Viewer?.DataSource as AXViewDataSource) is not AXViewDataSource viewDataSource)
                return null;

            bool applyRights = viewDataSource.ApplyRights;
            viewDataSource.ApplyRights = false;
            try
            {
                return DevExpress.Xpo.XpoObjectInCriteriaProcessingHelper.ParseCriteria(
                    session,
                    viewDataSource.GetCriteria()?.ToString(),
                    Array.Empty<object>());
            }
            finally
            {
                viewDataSource.ApplyRights = applyRights;
            }
        }

        /// <summary>
        /// Rewrites every "Zamestnanec." in the filter text to "Subjekt.Zamestnanec.", so
        /// "[Zamestnanec.Stredisko.Kod] = 'A'" becomes "[Subjekt.Zamestnanec.Stredisko.Kod] = 'A'".
        /// An empty filter, or one that does not parse, gives null and thus no filtering.
        /// </summary>
        private static CriteriaOperator PrevedCriteriaNaSubjektDovolenou(DevExpress.Xpo.Session session, CriteriaOperator criteria)
        {
            string kriteriaText = criteria?.ToString();
            if (string.IsNullOrWhiteSpace(kriteriaText))
                return null;

            string prepsanaKriteria = kriteriaText.Replace("Zamestnanec.", "Subjekt.Zamestnanec.");
            var spravnaKriteria = DevExpress.Xpo.XpoObjectInCriteriaProcessingHelper.ParseCriteria(session, prepsanaKriteria, Array.Empty<object>());
            if (spravnaKriteria == null)
                return null;

            // When the text changed, leave of subjects without an employee is OR-ed in so the
            // employee filter does not hide it.
            if (!string.Equals(prepsanaKriteria, kriteriaText, StringComparison.Ordinal))
                return new NullOperator("Subjekt.Zamestnanec") | spravnaKriteria;

            return spravnaKriteria;
        }

        private static string FormatujDny(decimal dny)
        {
            // Invariant culture with up to two decimals: 2.50 gives "2.5", 3 gives "3".
            return dny.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sums DejHodnotuDne over each day from start to end inclusive; an end before the start
        /// counts as the start day only.
        /// </summary>
        private decimal DejPocetDnu(DovolenaZaznam dovolena)
        {
            var od = dovolena.DatumOd.Date;
            var doDatum = dovolena.DatumDo.Date < od ? od : dovolena.DatumDo.Date;
            decimal result = 0;
            for (var den = od; den <= doDatum; den = den.AddDays(1))
            {
                result += DejHodnotuDne(dovolena, den);
            }

            return result;
        }

        private static string DejNarokKey(int zamestnanecOid, int rok)
        {
            return zamestnanecOid + "|" + rok;
        }

        private static string DejDenKey(Guid resourceId, DateTime datum)
        {
            // Date ticks make the key independent of the time part.
            return resourceId + "|" + datum.Date.Ticks;
        }

        /// <summary>
        /// Builds one entry per resource and day with a positive value. Overlapping records add up:
        /// a planned 1 and a rejected 1 on one day give 2, state rejected, and the Oid of the
        /// rejected record. The Oid switches only to a strictly more prominent state, so equal
        /// states keep the first record.
        /// </summary>
        private Dictionary<string, DovolenaDenInfo> SestavDnyDovolene(DovolenaZaznam[] dovolene)
        {
            var result = new Dictionary<string, DovolenaDenInfo>();
            if (dovolene == null)
                return result;

            foreach (var dovolena in dovolene)
            {
                var od = dovolena.DatumOd.Date;
                var doDatum = dovolena.DatumDo.Date < od ? od : dovolena.DatumDo.Date;
                // A missing state counts as approved.
                var stav = DejStavProZobrazeni(dovolena.Stav);

                for (var den = od; den <= doDatum; den = den.AddDays(1))
                {
                    var dny = DejHodnotuDne(dovolena, den);
                    // Days worth nothing, such as weekends or holidays, get no entry, so the cell
                    // shows 0.
                    if (dny <= 0)
                        continue;

                    string klic = DejDenKey(dovolena.ResourceId, den);
                    if (result.TryGetValue(klic, out var info))
                    {
                        info.PocetDnu += dny;
                        if (JeVyraznejsiStav(stav, info.Stav))
                            info.Oid = dovolena.Oid;

                        info.Stav = DejVyraznejsiStav(info.Stav, stav);
                    }
                    else
                    {
                        result.Add(klic, new DovolenaDenInfo
                        {
                            Oid = dovolena.Oid,
                            PocetDnu = dny,
                            Stav = stav
                        });
                    }
                }
            }

            return result;
        }

        private PracovniDnyDovolene SestavPracovniDny(
            DevExpress.Xpo.Session session,
            int[] osobaOids,
            DovolenaZaznam[] dovolene)
        {
            // Non-positive and duplicate Oids are removed; a null array becomes empty.
            var osobaOidsDostupne = (osobaOids ?? [])
                .Where(x => x > 0)
                .Distinct()
                .ToArray();

            if (dovolene == null || dovolene.Length == 0)
                return new PracovniDnyDovolene(session, osobaOidsDostupne, DateTime.MinValue, DateTime.MinValue);

            var minDatum = dovolene.Min(x => x.DatumOd.Date);
            // The end of the range uses each record's effective end, the start when the end is
            // earlier.
            var maxDatum = dovolene.Max(x => x.DatumDo.Date < x.DatumOd.Date ? x.DatumOd.Date : x.DatumDo.Date);
            return new PracovniDnyDovolene(session, osobaOidsDostupne, minDatum, maxDatum);
        }

        private bool JeNepracovniDen(DateTime den)
        {
            // Weekends and public holidays.
            return den.DayOfWeek == DayOfWeek.Saturday ||
                   den.DayOfWeek == DayOfWeek.Sunday ||
                   statniSvatky.Contains(den.Date);
        }

        /// <summary>
        /// Value of one day of a leave: 1, 0.5 on the last day of a half-day leave, or 0 on
        /// non-working days. Example, a non-employee half-day leave Monday to Wednesday without
        /// holidays: 1 + 1 + 0.5 = 2.5. Employee leave uses the working-day calendar, which is null
        /// only before the first load.
        /// </summary>
        private decimal DejHodnotuDne(DovolenaZaznam dovolena, DateTime den)
        {
            var datumDoDovolene = dovolena.DatumDo.Date < dovolena.DatumOd.Date ? dovolena.DatumOd.Date : dovolena.DatumDo.Date;
            if (dovolena.ZamestnanecOid <= 0)
            {
                if (JeNepracovniDen(den))
                    return 0;

                return dovolena.PulDen && den.Date == datumDoDovolene ? 0.5m : 1m;
            }

            if (pracovniDny != null)
                return pracovniDny.HodnotaDne(dovolena.SubjektOid, den, dovolena.PulDen, datumDoDovolene);

            if (JeNepracovniDen(den))
                return 0;

            return dovolena.PulDen && den.Date == datumDoDovolene ? 0.5m : 1m;
        }

        /// <summary>
        /// Neschvaleno beats Plan, which beats Schvalen; any other value results in Schvalen.
        /// </summary>
        private static StavDovoleneEnum DejVyraznejsiStav(StavDovoleneEnum prvni, StavDovoleneEnum druhy)
        {
            if (prvni == StavDovoleneEnum.Neschvaleno || druhy == StavDovoleneEnum.Neschvaleno)
                return StavDovoleneEnum.Neschvaleno;
            if (prvni == StavDovoleneEnum.Plan || druhy == StavDovoleneEnum.Plan)
                return StavDovoleneEnum.Plan;
            return StavDovoleneEnum.Schvalen;
        }

        /// <summary>
        /// True only for a strictly higher priority, per DejPriorituStavu.
        /// </summary>
        private static bool JeVyraznejsiStav(StavDovoleneEnum stav, StavDovoleneEnum aktualniStav)
        {
            return DejPriorituStavu(stav) > DejPriorituStavu(aktualniStav);
        }

        /// <summary>
        /// Same order as DejVyraznejsiStav; any unlisted state ranks lowest.
        /// </summary>
        private static int DejPriorituStavu(StavDovoleneEnum stav)
        {
            switch (stav)
            {
                case StavDovoleneEnum.Neschvaleno:
                    return 3;
                case StavDovoleneEnum.Plan:
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Entitlement in days is (DovolenaNarokHodin + DovolenaPrevodHodin) divided by the daily
        /// hours, rounded to two decimals: (160 + 16) / 8 = 22. Missing or non-positive daily hours
        /// give 0.
        /// </summary>
        private static decimal DejNarokDny(ZamestnanecRok rok, Dictionary<string, decimal> denniUvazky)
        {
            int zamestnanecOid = rok.Zamestnanec.Oid;
            if (!denniUvazky.TryGetValue(DejNarokKey(zamestnanecOid, rok.Rok), out decimal denniUvazek) || denniUvazek <= 0)
                denniUvazky.TryGetValue(zamestnanecOid.ToString(), out denniUvazek);

            if (denniUvazek <= 0)
                return 0;

            return AXMath.Round((rok.DovolenaNarokHodin + rok.DovolenaPrevodHodin) / denniUvazek, 2);
        }

        private static HashSet<DateTime> NactiStatniSvatky(DevExpress.Xpo.Session session)
        {
            // Time parts are stripped so lookups by date match.
            return new HashSet<DateTime>(session.Query<StatniSvatek>().Select(x => x.Datum).ToArray().Select(x => x.Date));
        }

        /// <summary>
        /// Groups leave by employee, or by negated subject Oid for non-employees so the two cannot
        /// clash, and by the start year. Within a group, in date order, each leave's days are
        /// subtracted from a running remainder. Example: entitlement 20 and leaves of 5 approved, 3
        /// rejected, 2 planned give remainders 15, 15, 13. Non-employees start at 0 and go
        /// negative; a leave crossing the year end counts entirely to its start year.
        /// </summary>
        private void DopocitejZustatkyDovolene(DovolenaZaznam[] dovolene, Dictionary<string, decimal> naroky)
        {
            if (dovolene == null || dovolene.Length == 0)
                return;

            foreach (var skupina in dovolene.GroupBy(x => (x.ZamestnanecOid > 0 ? x.ZamestnanecOid : -x.SubjektOid) + "|" + x.DatumOd.Year))
            {
                var prvni = skupina.First();
                decimal zbyva = prvni.ZamestnanecOid > 0 ? DejNarokDovolene(naroky, prvni.ZamestnanecOid, prvni.DatumOd.Year) : 0;
                foreach (var dovolena in skupina.OrderBy(x => x.DatumOd).ThenBy(x => x.DatumDo).ThenBy(x => x.Oid))
                {
                    // PocetDnu is set for every record, rejected ones included; only the
                    // subtraction skips them.
                    dovolena.PocetDnu = DejPocetDnu(dovolena);
                    if (DejStavProZobrazeni(dovolena.Stav) != StavDovoleneEnum.Neschvaleno)
                        zbyva -= dovolena.PocetDnu;
                    dovolena.ZbyvaDnu = zbyva;
                }
            }
        }

        /// <summary>
        /// Totals per subject for the displayed year: used days exclude rejected leave and count
        /// only days inside the year. DovolenaNarok is entitlement minus used, rounded to half
        /// days: 20.3 - 4 = 16.3 becomes 16.5. Cost-centre rows get null so their cells stay blank,
        /// and subjects without an employee get 0.
        /// </summary>
        private void AktualizujSouctyZdroju(bool refresh = true)
        {
            int rok = DejRokKalendare();
            var souctyPodleSubjektu = new Dictionary<int, decimal>();
            foreach (var dovolena in nacteneDovolene)
            {
                var stav = DejStavProZobrazeni(dovolena.Stav);
                if (stav == StavDovoleneEnum.Neschvaleno)
                    continue;

                decimal dny = DejPocetDnuVRoce(dovolena, rok);
                if (dny <= 0)
                    continue;

                if (souctyPodleSubjektu.ContainsKey(dovolena.SubjektOid))
                    souctyPodleSubjektu[dovolena.SubjektOid] += dny;
                else
                    souctyPodleSubjektu.Add(dovolena.SubjektOid, dny);
            }

            foreach (var resource in Resources.Values)
            {
                if (resource.Typ != DovolenaResourceTyp.Subjekt || resource.Oid <= 0)
                {
                    resource.DovolenaDny = null;
                    resource.DovolenaNarok = null;
                    continue;
                }

                souctyPodleSubjektu.TryGetValue(resource.Oid, out var dny);
                resource.DovolenaDny = dny;
                resource.DovolenaNarok = resource.ZamestnanecOid > 0
                    ? ZaokrouhliNaPulDne(DejNarokDovolene(narokyDovolene, resource.ZamestnanecOid, rok) - dny)
                    : 0;
            }

            if (refresh)
                resourcesTree1.RefreshDataSource();

            // The side list reads DovolenaNarok, so it is rebuilt after the totals.
            AktualizujSeznamDovolenych();
        }

        private void AktualizujSeznamDovolenych()
        {
            // Without a focused subject row the list is emptied and the header reset.
            if (!focusedResourceId.HasValue ||
                !Resources.TryGetValue(focusedResourceId.Value, out var resource) ||
                resource.Typ != DovolenaResourceTyp.Subjekt)
            {
                dovoleneHeaderLabel.Text = "Dovolene";
                dovoleneGridControl.DataSource = Array.Empty<DovolenaSeznamZaznam>();
                return;
            }

            int rok = DejRokKalendare();
            // Only leave of the focused resource with days inside the displayed year is listed.
            var polozky = nacteneDovolene
                .Where(x => x.ResourceId == resource.Id)
                .Select(x => VytvorZaznamSeznamuDovolene(x, rok))
                .Where(x => x.Dny > 0)
                .OrderBy(x => x.DatumOd)
                .ThenBy(x => x.DatumDo)
                .ToArray();

            decimal narok = resource.DovolenaNarok ?? 0;
            // The header shows the remaining days computed by AktualizujSouctyZdroju, not the raw
            // entitlement.
            dovoleneHeaderLabel.Text = resource.ThisString + Environment.NewLine +
                "Rok " + rok + " | narok " + FormatujDny(narok);
            dovoleneGridControl.DataSource = polozky;
        }

        /// <summary>
        /// Dny counts only the days inside the year, while the dates keep the full range;
        /// SchvaleneDny repeats Dny only for approved (or state-less) leave.
        /// </summary>
        private DovolenaSeznamZaznam VytvorZaznamSeznamuDovolene(DovolenaZaznam dovolena, int rok)
        {
            var od = dovolena.DatumOd.Date;
            var doDatum = dovolena.DatumDo.Date < od ? od : dovolena.DatumDo.Date;
            decimal dny = DejPocetDnuVRoce(dovolena, rok);
            var stav = DejStavProZobrazeni(dovolena.Stav);
            return new DovolenaSeznamZaznam
            {
                Oid = dovolena.Oid,
                DatumOd = od,
                DatumDo = doDatum,
                Obdobi = FormatujObdobi(od, doDatum),
                Dny = dny,
                Stav = DejTextStavu(stav),
                SchvaleneDny = stav == StavDovoleneEnum.Schvalen ? dny : 0
            };
        }

        private static string FormatujObdobi(DateTime datumOd, DateTime datumDo)
        {
            // Same-year ranges omit the year, as "3.7. - 14.7."; others show it, as "28.12.2024 -
            // 3.1.2025".
            string format = datumOd.Year == datumDo.Year ? "d.M." : "d.M.yyyy";
            return datumOd.ToString(format, CultureInfo.InvariantCulture) + " - " + datumDo.ToString(format, CultureInfo.InvariantCulture);
        }

        private void DovoleneGridControl_DoubleClick(object sender, EventArgs e)
        {
            // Opens the leave of the row under focus; rows with Oid 0 are ignored.
            if (dovoleneGridView.GetFocusedRow() is DovolenaSeznamZaznam zaznam && zaznam.Oid > 0)
                OtevriDovolenou(zaznam.Oid);
        }

        private void DovoleneGridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // Only row menus get the item, with the same rules as the scheduler: a saved, planned
            // leave the user may edit.
            if (e.MenuType != GridMenuType.Row)
                return;

            var zaznam = dovoleneGridView.GetRow(e.HitInfo.RowHandle) as DovolenaSeznamZaznam;
            if (zaznam == null || zaznam.Oid <= 0)
                return;

            var dovolena = nacteneDovolene.FirstOrDefault(x => x.Oid == zaznam.Oid);
            if (dovolena == null || DejStavProZobrazeni(dovolena.Stav) != StavDovoleneEnum.Plan || !LzeUpravitDovolenouSubjektu(dovolena.SubjektOid))
                return;

            int oid = dovolena.Oid;
            e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Smazat dovolenou", (_, _) => SmazDovolenou(oid))
            {
                Image = Supervisor.GetSmallImage("Remove"),
                BeginGroup = true
            });
        }

        private static decimal DejNarokDovolene(Dictionary<string, decimal> naroky, int zamestnanecOid, int rok)
        {
            // Missing keys or a null dictionary give 0.
            return naroky != null && naroky.TryGetValue(DejNarokKey(zamestnanecOid, rok), out decimal narok) ? narok : 0;
        }

        private static decimal ZaokrouhliNaPulDne(decimal hodnota)
        {
            // Doubling, rounding to whole and halving yields multiples of 0.5: 16.3 gives 32.6,
            // then 33, then 16.5.
            return AXMath.Round(hodnota * 2, 0) / 2;
        }

        /// <summary>
        /// Clips the leave to Jan 1 to Dec 31 of the given year before summing day values; Dec 30
        /// 2024 to Jan 2 2025 in year 2025 sums only Jan 1 and Jan 2.
        /// </summary>
        private decimal DejPocetDnuVRoce(DovolenaZaznam dovolena, int rok)
        {
            var rokOd = new DateTime(rok, 1, 1);
            var rokDo = rokOd.AddYears(1).AddDays(-1);
            var od = dovolena.DatumOd.Date;
            var doDatum = dovolena.DatumDo.Date < od ? od : dovolena.DatumDo.Date;
            if (doDatum < rokOd || od > rokDo)
                return 0;

            var zacatek = od < rokOd ? rokOd : od;
            var konec = doDatum > rokDo ? rokDo : doDatum;
            decimal result = 0;
            for (var den = zacatek; den <= konec; den = den.AddDays(1))
            {
                result += DejHodnotuDne(dovolena, den);
            }

            return result;
        }

        private static string DejTextStavu(StavDovoleneEnum? stav)
        {
            // Null states display as approved.
            return DejTextStavu(DejStavProZobrazeni(stav));
        }

        private static string DejTextStavu(StavDovoleneEnum stav)
        {
            // Unlisted states display as "Plan".
            switch (stav)
            {
                case StavDovoleneEnum.Schvalen:
                    return "Schvaleno";
                case StavDovoleneEnum.Neschvaleno:
                    return "Neschvaleno";
                default:
                    return "Plan";
            }
        }

        private static StavDovoleneEnum DejStavProZobrazeni(StavDovoleneEnum? stav)
        {
            // Null counts as approved for display, colours, totals and remainders alike.
            return stav ?? StavDovoleneEnum.Schvalen;
        }

        private static Color DejBarvu(StavDovoleneEnum stav)
        {
            // Opaque colours; CustomDrawTimeCell applies the transparency.
            switch (stav)
            {
                case StavDovoleneEnum.Schvalen:
                    return Color.FromArgb(45, 156, 84);
                case StavDovoleneEnum.Neschvaleno:
                    return Color.FromArgb(214, 57, 57);
                default:
                    return Color.FromArgb(48, 114, 208);
            }
        }

        private void NovaDovolena_Clicked(object sender, EventArgs e)
        {
            // The scheduler menu item carries its context in Tag; without one the current
            // selection is used.
            NovaDovolenaContext context = null;
            if (sender is DevExpress.Utils.Menu.DXMenuItem menuItem)
                context = menuItem.Tag as NovaDovolenaContext;

            ZalozDovolenou(context ?? DejAktualniKontextDovolene());
        }

        private void NovaDovolenaButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZalozDovolenou(DejAktualniKontextDovolene());
        }

        private void ZalozDovolenou(NovaDovolenaContext context)
        {
            // Rights are checked again because the button or menu may be used after focus changed.
            if (context == null || !LzeZalozitDovolenou(context.Resource))
            {
                SupervisorCore.ShowDialogMessage("Dovolenou lze zalozit jen sobe nebo jako administrator.");
                return;
            }

            // Opens a new-leave form prefilled with the subject and dates; a FormKarta result is
            // watched so its save forces a reload, and its Disposed handler removes both
            // subscriptions.
            if (ChovaniAplikace.ZalozData((IAXInteractive)view,
                                          typeof(SubjektDovolena),
                                          new NamedParameter { Name = "subjektDovolenaSubjektOid", Value = context.Resource.Oid },
                                          new NamedParameter { Name = "subjektDovolenaDatumOd", Value = context.DatumOd },
                                          new NamedParameter { Name = "subjektDovolenaDatumDo", Value = context.DatumDo })?.Form is FormKarta karta)
            {
                karta.PoUlozeni += Karta_PoUlozeni;
                karta.Disposed += Karta_Disposed;
            }
        }

        /// <summary>
        /// Returns null unless the mouse is over a day cell of a known resource. As a side effect
        /// it focuses that resource, stores the chosen dates and updates the button.
        /// </summary>
        private NovaDovolenaContext DejKontextDovoleneZMouse()
        {
            var hitInfo = schedulerControl1.TimelineView.CalcHitInfo(schedulerControl1.PointToClient(Control.MousePosition), true);
            if (hitInfo.HitTest != SchedulerHitTest.Cell)
            {
                return null;
            }

            if (hitInfo.ViewInfo?.Resource?.Id is Guid resourceId && Resources.TryGetValue(resourceId, out var resource))
            {
                var interval = DejIntervalProNovouDovolenou(hitInfo);
                focusedResourceId = resourceId;
                selectedDatumOd = interval.Start.Date;
                selectedDatumDo = DejDatumDo(interval);
                AktualizujTlacitkoNovaDovolena();
                return new NovaDovolenaContext(resource, selectedDatumOd, selectedDatumDo);
            }

            return null;
        }

        /// <summary>
        /// Keeps the user's selection when it lies on the clicked resource, covers the clicked day
        /// and is not the whole visible range; otherwise only the clicked cell. Selection 10 to 14
        /// with a click on 12 gives 10 to 14, a click on 16 gives 16 only.
        /// </summary>
        private TimeInterval DejIntervalProNovouDovolenou(SchedulerHitInfo hitInfo)
        {
            TimeInterval interval = hitInfo.ViewInfo.Interval;
            TimeInterval selectedInterval = schedulerControl1.SelectedInterval;
            if (schedulerControl1.SelectedResource?.Id is Guid selectedResourceId &&
                hitInfo.ViewInfo?.Resource?.Id is Guid resourceId &&
                selectedResourceId == resourceId &&
                !JeCelyViditelnyInterval(selectedInterval) &&
                selectedInterval.Start.Date <= interval.Start.Date &&
                DejDatumDo(selectedInterval) >= interval.Start.Date)
            {
                return selectedInterval;
            }

            return interval;
        }

        private bool JeCelyViditelnyInterval(TimeInterval interval)
        {
            var visibleIntervals = schedulerControl1.ActiveView?.ViewInfo?.VisibleIntervals;
            // Matches the selection made by tree focus, which spans exactly the visible range.
            return visibleIntervals != null && interval.Start == visibleIntervals.Start && interval.End == visibleIntervals.End;
        }

        /// <summary>
        /// Prefers the scheduler's selected resource over focusedResourceId; the end date is never
        /// before the start.
        /// </summary>
        private NovaDovolenaContext DejAktualniKontextDovolene()
        {
            Guid? resourceId = null;
            if (schedulerControl1.SelectedResource?.Id is Guid selectedResourceId)
                resourceId = selectedResourceId;
            else if (focusedResourceId.HasValue)
                resourceId = focusedResourceId.Value;

            if (resourceId.HasValue && Resources.TryGetValue(resourceId.Value, out var resource))
                return new NovaDovolenaContext(resource, selectedDatumOd, selectedDatumDo < selectedDatumOd ? selectedDatumOd : selectedDatumDo);

            return null;
        }

        /// <summary>
        /// Converts an exclusive end to the last day included: Mar 3 00:00 to Mar 6 00:00 gives Mar
        /// 5, one day Mar 3 to Mar 4 gives Mar 3, and an end not after the start gives the start
        /// day.
        /// </summary>
        private static DateTime DejDatumDo(TimeInterval interval)
        {
            var od = interval.Start.Date;
            var doDatum = interval.End.Date;
            if (doDatum > od)
                doDatum = doDatum.AddDays(-1);
            if (doDatum < od)
                doDatum = od;
            return doDatum;
        }

        /// <summary>
        /// Same conversion for the visible interval collection.
        /// </summary>
        private static DateTime DejDatumDo(TimeIntervalCollection interval)
        {
            var od = interval.Start.Date;
            var doDatum = interval.End.Date;
            if (doDatum > od)
                doDatum = doDatum.AddDays(-1);
            if (doDatum < od)
                doDatum = od;
            return doDatum;
        }

        /// <summary>
        /// Only subject rows with a positive Oid qualify, subject to the edit rule.
        /// </summary>
        private static bool LzeZalozitDovolenou(DovolenaResource resource)
        {
            if (resource == null || resource.Typ != DovolenaResourceTyp.Subjekt || resource.Oid <= 0)
                return false;

            return LzeUpravitDovolenouSubjektu(resource.Oid);
        }

        /// <summary>
        /// Administrators may edit any subject; others only their own, taken from the user's
        /// Subjekt or, when that is missing, the person of the user's employee.
        /// </summary>
        private static bool LzeUpravitDovolenouSubjektu(int subjektOid)
        {
            if (subjektOid <= 0)
                return false;

            int prihlaseneSubjektOid = Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid ?? 0;
            if (prihlaseneSubjektOid <= 0)
                prihlaseneSubjektOid = Uzivatel.PrihlasenehyUzivatel?.Zamestnanec?.Osoba?.Oid ?? 0;
            return Role.RolePrihlasenehouzivatele?.JeAdministrator == true || subjektOid == prihlaseneSubjektOid;
        }

        /// <summary>
        /// Deferred so the bar manager is complete before the button is added; without a handle
        /// nothing is queued and OnLoad retries.
        /// </summary>
        private void NaplanujPripojeniTlacitkaNovaDovolena()
        {
            if (!IsHandleCreated)
                return;

            BeginInvoke(new Action(PripojTlacitkoNovaDovolena));
        }

        /// <summary>
        /// Creates the button once, adds it to a bar only if no bar already links it, and refreshes
        /// its enabled state.
        /// </summary>
        private void PripojTlacitkoNovaDovolena()
        {
            if (menuManager == null)
                return;

            if (novaDovolenaButton == null)
            {
                novaDovolenaButton = new BarButtonItem(menuManager, "Nová dovolená");
                novaDovolenaButton.Name = "barButtonNovaDovolena";
                novaDovolenaButton.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                novaDovolenaButton.ImageOptions.Image = Supervisor.GetSmallImage("Add");
                novaDovolenaButton.ItemClick += NovaDovolenaButton_ItemClick;
            }

            if (!JeTlacitkoPripojene())
            {
                var bar = DejBarProTlacitko();
                if (bar != null)
                    bar.AddItem(novaDovolenaButton).BeginGroup = true;
            }

            AktualizujTlacitkoNovaDovolena();
        }

        /// <summary>
        /// First visible top-docked bar, else the first bar in the manager even if hidden, or null
        /// when there are none.
        /// </summary>
        private Bar DejBarProTlacitko()
        {
            Bar firstVisibleBar = null;
            foreach (Bar bar in menuManager.Bars)
            {
                firstVisibleBar ??= bar;
                if (!bar.Visible)
                    continue;
                if (bar.DockStyle == BarDockStyle.Top)
                    return bar;
            }

            return firstVisibleBar;
        }

        /// <summary>
        /// Scans every link of every bar for this exact button instance.
        /// </summary>
        private bool JeTlacitkoPripojene()
        {
            if (novaDovolenaButton == null || menuManager == null)
                return false;

            foreach (Bar bar in menuManager.Bars)
            {
                foreach (BarItemLink link in bar.ItemLinks)
                {
                    if (ReferenceEquals(link.Item, novaDovolenaButton))
                        return true;
                }
            }

            return false;
        }

        private void AktualizujTlacitkoNovaDovolena()
        {
            // Enabled only when the current context points to a subject the user may edit.
            if (novaDovolenaButton != null)
                novaDovolenaButton.Enabled = LzeZalozitDovolenou(DejAktualniKontextDovolene()?.Resource);
        }

        /// <summary>
        /// Detaches the click handler before disposing, and clears the field so a later attach
        /// creates a new button.
        /// </summary>
        private void OdeberTlacitkoNovaDovolena()
        {
            if (novaDovolenaButton != null)
            {
                novaDovolenaButton.ItemClick -= NovaDovolenaButton_ItemClick;
                novaDovolenaButton.Dispose();
                novaDovolenaButton = null;
            }
        }

        private void Karta_PoUlozeni(object sender, EventArgs e)
        {
            // A saved form may have changed any leave, so everything is reloaded.
            UpdateControl(true);
        }

        private void OtevriDovolenou(int oid)
        {
            if (oid <= 0)
                return;

            // Watches the opened form like ZalozDovolenou does, so saving it reloads the timeline.
            if (ChovaniAplikace.ZobrazData(typeof(SubjektDovolena), oid)?.Form is FormKarta karta)
            {
                karta.PoUlozeni += Karta_PoUlozeni;
                karta.Disposed += Karta_Disposed;
            }
        }

        /// <summary>
        /// After confirmation the leave is read again in a new data space and its state and rights
        /// are checked against the stored object, since the loaded list may be out of date. A
        /// reload is forced only after a successful save; every early return skips it.
        /// </summary>
        private void SmazDovolenou(int oid)
        {
            if (oid <= 0)
                return;

            var dotaz = SupervisorCore.ShowDialogMessage("Opravdu smazat plánovanou dovolenou?",
                                  "Dotaz",
                                  SupervisorCore.AXDialogButtons.YesNo);
            if (dotaz != SupervisorCore.AXDialogResultEnum.Yes)
                return;

            try
            {
                using (var space = new DatovyProstor<SubjektDovolena>((string)null, true))
                {
                    var dovolena = space.Session.GetObjectByKey<SubjektDovolena>(oid);
                    if (dovolena == null)
                        return;

                    if (DejStavProZobrazeni(dovolena.Stav) != StavDovoleneEnum.Plan)
                    {
                        SupervisorCore.ShowDialogMessage("Smazat lze pouze dovolenou ve stavu Plán.");
                        return;
                    }

                    if (!LzeUpravitDovolenouSubjektu(dovolena.Subjekt?.Oid ?? 0))
                    {
                        SupervisorCore.ShowDialogMessage("Dovolenou lze smazat jen sobě nebo jako administrátor.");
                        return;
                    }

                    dovolena.Delete();
                    // A failed save shows the data space's exception.
                    if (!space.Save(true))
                    {
                        SupervisorCore.ShowException(space.Exception);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
                return;
            }

            UpdateControl(true);
        }

        private void Karta_Disposed(object sender, EventArgs e)
        {
            // Removes both handlers so the closed form keeps no reference to this control.
            if (sender is FormKarta karta)
            {
                karta.PoUlozeni -= Karta_PoUlozeni;
                karta.Disposed -= Karta_Disposed;
            }
        }

        /// <summary>
        /// Leave record flattened with its subject's data; PocetDnu and ZbyvaDnu are filled by
        /// DopocitejZustatkyDovolene.
        /// </summary>
        private sealed class DovolenaZaznam
        {
            public int Oid { get; set; }
            public Guid ResourceId { get; set; }
            public int ZamestnanecOid { get; set; }
            public int SubjektOid { get; set; }
            public int OsobniCislo { get; set; }
            public string Jmeno { get; set; }
            public string Stredisko { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public bool PulDen { get; set; }
            public StavDovoleneEnum? Stav { get; set; }
            public string Duvod { get; set; }
            public string Poznamka { get; set; }
            public decimal PocetDnu { get; set; }
            public decimal ZbyvaDnu { get; set; }
        }

        /// <summary>
        /// Combined value of one resource-day: summed days, most prominent state and that record's
        /// Oid.
        /// </summary>
        private sealed class DovolenaDenInfo
        {
            public int Oid { get; set; }
            public decimal PocetDnu { get; set; }
            public StavDovoleneEnum Stav { get; set; }
        }

        /// <summary>
        /// Row of the side grid; property names match the grid's column field names.
        /// </summary>
        private sealed class DovolenaSeznamZaznam
        {
            public int Oid { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public string Obdobi { get; set; }
            public decimal Dny { get; set; }
            public string Stav { get; set; }
            public decimal SchvaleneDny { get; set; }
        }

        private sealed class NovaDovolenaContext
        {
            /// <summary>
            /// Normalises the range to whole dates with the end never before the start.
            /// </summary>
            public NovaDovolenaContext(DovolenaResource resource, DateTime datumOd, DateTime datumDo)
            {
                Resource = resource;
                DatumOd = datumOd.Date;
                DatumDo = datumDo.Date < DatumOd ? DatumOd : datumDo.Date;
            }

            public DovolenaResource Resource { get; }
            public DateTime DatumOd { get; }
            public DateTime DatumDo { get; }
        }
    }
}
