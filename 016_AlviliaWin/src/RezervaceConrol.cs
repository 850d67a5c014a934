/*
 * Hosts a reservation planner: a DevExpress timeline scheduler whose resources are listed in a
 * linked resources tree, with a search box that narrows the resources to products matching a
 * full-text query. The constructor configures the scheduler, tree, tooltip and search controls and
 * wires their events. It also turns off appointment drag, resize and in-place editing, so new
 * reservations start from the context menu, which opens a Zapujcka detail form prefilled with the
 * focused resource and the selected dates. Time cells are painted from the Zustatek cache of
 * per-resource, per-day counts and limits, which GetUsage sums up the resource hierarchy, and are
 * colored by the capacity left. Selecting a cell in the scheduler focuses the matching tree node,
 * and each tree collapse is bracketed by a scheduler update suspension.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Services;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Native;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class RezervaceConrol : DevExpress.XtraEditors.XtraUserControl, Torravio.Win.IAXCustomGrid
    {
        Torravio.Framework.Application.AXColumnsView view = null;

        /// <summary>
        /// Starts as an empty lookup built from an empty int array, so it can be enumerated or
        /// indexed before any data is assigned.
        /// </summary>
        public ILookup<int, int> Products
        {
            get;
            set;
        } = new int[0].ToLookup(x => x);
        public Dictionary<int, double> Capacity = new Dictionary<int, double>();

        /// <summary>
        /// Set to false only while SchedulerControl1_SelectionChanged moves the tree focus or
        /// refreshes reservations, then set back to true.
        /// </summary>
        private bool selectWholeRow = true;

        /// <summary>
        /// Per-resource, per-day (count, limit) pairs read by GetUsage. A key missing here makes
        /// GetUsage sum the resource's children instead, and while the cache is empty the time
        /// cells get only default painting.
        /// </summary>
        ConcurrentDictionary<(Guid, DateTime), (Double, Double)> Zustatek = new();
    
        public bool zaserie = false;
        public bool pouzivateKategorie = true;
        private (DateTime zacatek, DateTime konec) LastInterval;

        public RezervaceConrol()
        {
            // Must run first, because it creates every control configured below.
            InitializeComponent();



            // AutoPopDelay is in milliseconds, so 11100 keeps a tooltip up for about eleven
            // seconds.
            schedulerControl1.ToolTipController = toolTipController1;
            toolTipController1.AutoPopDelay = 11100;
            // No delay
            toolTipController1.InitialDelay = 111;
            // No delay if hovering over another cell in appointment
            toolTipController1.ReshowDelay = 111;
            // GetActiveObjectInfo for ToolTip Content
            toolTipController1.GetActiveObjectInfo += ToolTipController1_GetActiveObjectInfo;
            schedulerControl1.VisibleIntervalChanged += SchedulerControl1_VisibleIntervalChanged;
            schedulerControl1.EditAppointmentFormShowing += SchedulerControl1_EditAppointmentFormShowing;
            schedulerControl1.SelectionChanged += SchedulerControl1_SelectionChanged;

            // Resource headers are hidden because resourcesTree1 lists the resources, and grouping
            // by resource gives each resource its own timeline row.
            schedulerControl1.TimelineView.ShowResourceHeaders = false;
            schedulerControl1.GroupType = SchedulerGroupType.Resource;

            // Full auto-height lets a row grow to fit stacked appointments, but never below 30
            // pixels.
            schedulerControl1.TimelineView.CellsAutoHeightOptions.AutoHeightMode = SchedulerCellAutoHeightMode.Full;
            schedulerControl1.TimelineView.CellsAutoHeightOptions.MinHeight = 30;

            // The tree search matches on substrings and expands nodes while filtering, so a match
            // inside a collapsed group is still shown.
            resourcesTree1.OptionsFind.Behavior = FindPanelBehavior.Search;
            resourcesTree1.OptionsFind.Condition = FilterCondition.Contains;
            resourcesTree1.CustomDrawColumnHeader += ResourcesTree1_CustomDrawColumnHeader;
            resourcesTree1.OptionsView.ShowAutoFilterRow = false;
            resourcesTree1.CustomDrawRow += ResourcesTree1_CustomDrawRow;
            // BeforeCollapse and AfterCollapse are wired as a pair; see the handlers below.
            resourcesTree1.BeforeCollapse += ResourcesTree1_BeforeCollapse;
            resourcesTree1.AfterCollapse += ResourcesTree1_AfterCollapse;
            resourcesTree1.OptionsBehavior.ExpandNodesOnFiltering = true;

            schedulerControl1.CustomizeAppointmentFlyout += SchedulerControl1_CustomizeAppointmentFlyout;
            schedulerControl1.CustomDrawAppointmentBackground += SchedulerControl1_CustomDrawAppointmentBackground;
            
            // Status strips are hidden and the fore color adapts automatically, so text stays
            // readable on the background colors set in
            // SchedulerControl1_CustomDrawAppointmentBackground.
            schedulerControl1.TimelineView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Never;
            schedulerControl1.TimelineView.AppointmentDisplayOptions.AutoAdjustForeColor = true;
            resourcesTree1.FocusedNodeChanged += ResourcesTree1_FocusedNodeChanged;

            schedulerControl1.CustomDrawTimeCell += SchedulerControl1_CustomDrawTimeCell;
            // Appointments are drawn at their actual times instead of being stretched to whole
            // cells.
            schedulerControl1.TimelineView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Never;

            // Drag between resources, in-place editing, drag and resize are all disabled, so
            // nothing is changed in the timeline itself; reservations are created from the context
            // menu.
            schedulerControl1.OptionsCustomization.AllowAppointmentDragBetweenResources = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowInplaceEditor = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentDrag = UsedAppointmentType.None;
            schedulerControl1.OptionsCustomization.AllowAppointmentResize = UsedAppointmentType.None;
            schedulerControl1.TimelineView.EnableInfiniteScrolling = false;
            resourcesTree1.OptionsFind.ExpandNodesOnIncrementalSearch = true;
            schedulerControl1.PopupMenuShowing += SchedulerControl1_PopupMenuShowing;
            // The existing mouse handler is wrapped in CustomMouseHandlerService and swapped in.
            // The old registration is removed first so the new one replaces it. If no handler is
            // registered, the default behavior is kept.
            IMouseHandlerService customMouseHandler = schedulerControl1.GetService(typeof(IMouseHandlerService)) as IMouseHandlerService;
            if (customMouseHandler != null)
            {
                CustomMouseHandlerService mouseHandler = new CustomMouseHandlerService(schedulerControl1, customMouseHandler);

                schedulerControl1.RemoveService(typeof(IMouseHandlerService));
                schedulerControl1.AddService(typeof(IMouseHandlerService), mouseHandler);
            }
            schedulerControl1.ActiveViewChanged += SchedulerControl1_ActiveViewChanged;

            // Opens on the current date. LimitInterval confines the view to the range from today
            // to six months ahead: opened on the 15th of a month, the range ends on the 15th six
            // months later.
            schedulerControl1.GoToDate(DateTime.Now);
            schedulerControl1.LimitInterval = new TimeInterval(System.DateTime.Today, System.DateTime.Today.AddMonths(6));
            schedulerControl1.TimelineView.DeferredScrolling.Allow = true;
            // Enter and picking a dropdown entry apply the typed text. A button click applies with
            // null, and adding MRU entries is cancelled, so no search history builds up.
            searchControl2.KeyPress += SearchControl2_KeyPress;
            searchControl2.SelectedIndexChanged += SearchControl2_SelectedIndexChanged;
            searchControl2.Properties.ShowDefaultButtonsMode = DevExpress.XtraEditors.Repository.ShowDefaultButtonsMode.AutoChangeSearchToClear;

            searchControl2.Properties.ShowSearchByButton = true;
            searchControl2.AddingMRUItem += SearchControl2_AddingMRUItem;
            searchControl2.ButtonClick += SearchControl2_ButtonClick;

            resourcesTree1.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.Never;
        }

        /// <summary>
        /// Builds a tooltip only for timeline day-header cells. It shows the resource caption
        /// followed by one line for each reservation of that StrojResource that overlaps the cell's
        /// interval.
        /// </summary>
        private void ToolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.SelectedControl != schedulerControl1)
                return;

            // Any hit other than a day header, or a header without a SelectableIntervalViewInfo,
            // returns without setting e.Info, so no tooltip appears.
            var hit = schedulerControl1.ActiveView.ViewInfo.CalcHitInfo(e.ControlMousePosition, false);
            if (hit.HitTest != DevExpress.XtraScheduler.Drawing.SchedulerHitTest.DayHeader)
                return;
            var select = hit.ViewInfo as DevExpress.XtraScheduler.Drawing.SelectableIntervalViewInfo;
            if (select == null)
                return;
            var interval = select.Interval;
            var resource = select.Resource;
            // The key combines the resource id with the interval ticks, so the controller treats
            // each header cell as a separate object and replaces the text when the mouse moves to
            // another cell.
            string key = $"{resource?.Id}-{interval.Start.Ticks}-{interval.End.Ticks}";
            StrojResource roww = resource?.RowHandle as StrojResource;
            if (roww == null)
                return;

            // Najdi všechny rezervace pro tento stroj, které překrývají interval
            var relevantReservations = Reservations
                .Where(x => x.ResourceId == roww.Id && x.Start < interval.End && x.End > interval.Start)
                .ToList();

            // The overlap test is strict at both ends: a reservation that ends exactly at the
            // interval start, or starts exactly at its end, is left out. With no overlaps the
            // tooltip is just the caption.
            string tooltip = resource?.Caption + "\n";
            foreach (var res in relevantReservations)
            {
                tooltip += $"- {res.Subject} ({res.Start2:dd.MM.yyyy} – {res.End2:dd.MM.yyyy})\n";
            }

            e.Info = new DevExpress.Utils.ToolTipControlInfo(key, tooltip);
        }

        /// <summary>
        /// Passes null, but applyfilter reads searchControl2.Text itself, so the result depends on
        /// what the box holds at that moment.
        /// </summary>
        private void SearchControl2_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            applyfilter(null);
        }

        private void SearchControl2_AddingMRUItem(object sender, DevExpress.XtraEditors.Controls.AddingMRUItemEventArgs e)
        {
            e.Cancel = true;
        }

        private void SearchControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            applyfilter(searchControl2.Text);
        }

        private void SearchControl2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                applyfilter(searchControl2.Text);
            }
        }

        /// <summary>
        /// Rebinds the scheduler's resources to those whose Id is among the GUIDs of Produkt
        /// records matching the full-text criteria on GUID.KlicovaSlova; the criteria come from
        /// searchControl2.Text. A blank box or a query that matches no product binds all of
        /// Resources, so an unmatched search shows every resource, not an empty list.
        /// </summary>
        void applyfilter(string text)
        {
            var ids = default(Guid[]);
            if (!string.IsNullOrWhiteSpace(searchControl2.Text))
            {
                // ToArray materializes the ids before the session is disposed at the end of the
                // using block.
                using (var ses = SupervisorCore.GetSession())
                {
                    ids = ses.Query<Produkt>()
                            .AddWherePart(searchControl2.Text.GetFulltextCriteria("GUID.KlicovaSlova"))
                            .Select(x=>x.GUID.GUID).ToArray();
                }
            }
            // Both controls stay suspended while the data source is replaced. The finally block
            // resumes them in reverse order even if the rebind throws.
            schedulerControl1.BeginUpdate();
            resourcesTree1.BeginUpdate();
            try
            {
                // A null result (blank box) and an empty result both fall through to the
                // unfiltered branch.
                if (ids?.Any() == true)
                {
                    schedulerDataStorage1.Resources.DataSource = Resources.Values.Where(x => ids.Contains(x.Id)).ToArray();
                }
                else
                    schedulerDataStorage1.Resources.DataSource = Resources.Values.ToArray();
            }
            finally
            {
                resourcesTree1.EndUpdate();
                schedulerControl1.EndUpdate();
            }
        }

        /// <summary>
        /// In the timeline view, replaces the default navigation: a Previous-type button moves the
        /// visible start back 7 days, a Next-type button moves it forward 7 days, and any other or
        /// unreadable button goes to today. Other views return before e.Handled is set, so their
        /// default navigation still runs. Errors are shown through ShowException.
        /// </summary>
        private void SchedulerControl1_NavigationButtonClick(object sender, DevExpress.XtraScheduler.NavigationButtonClickEventArgs e)
        {
            try
            {
                // Správné přetypování odesílatele
                SchedulerControl scheduler = sender as SchedulerControl;
                if (scheduler == null)
                    return;

                // kontrola typu view
                if (!(scheduler.ActiveView is TimelineView))
                    return;

                // zakázat výchozí navigaci
                e.Handled = true;

                // aktuální TimeInterval collection z aktivního view
                var intervals = scheduler.ActiveView?.GetVisibleIntervals();
                // e.Handled is already true at this point, so returning here when there are no
                // visible intervals leaves the scheduler where it was.
                if (intervals == null || intervals.Count == 0)
                    return;

                // pro *timeline* view můžeme používat jen první interval (nebo charakteristický začátek)
                var visibleStart = intervals[0].Start; // může být nějaký "prázdný" interval

                // detekce tlačítka (použij název/typ, dle toho jak tvé verze SchedulerControl splňují)
                var button = GetNavigationButtonIdSafe(e); // helper níže — udělá bezpečný výběr názvu

                // Example: visible start on a Monday plus the Next button gives deltaDays 7, and
                // GoToDate moves to the following Monday.
                int deltaDays = 0;
                switch (button)
                {
                    case "Prev":
                    case "Previous":
                    case "ViewNavigatorPrevious": // různé verze mají různé názvy
                        deltaDays = -7;
                        break;
                    case "Next":
                    case "ViewNavigatorNext":
                        deltaDays = 7;
                        break;
                    default:
                        deltaDays = 0;
                        break;
                }

                if (deltaDays == 0)
                {
                    // pokud nevíme, vrátit interval na „teď“
                    scheduler.GoToToday();
                    return;
                }

                // nastav datum na nový počátek
                DateTime newDate = visibleStart.AddDays(deltaDays);
                scheduler.GoToDate(newDate);
            }
            catch (Exception ex)
            {
                ex.ShowException();
            }
        }

        // Helper: bezpečně zjistí název tlačítka z event args bez compile-time závislosti
        private static string GetNavigationButtonIdSafe(DevExpress.XtraScheduler.NavigationButtonClickEventArgs e)
        {
            try
            {
                // nejpoužívánější cesta: property "Button" nebo "ButtonType" — zkusit obě přes reflexi
                var t = e.GetType();
                // Tries the property names ButtonType, Button and NavigationButton in that order;
                // the first one found supplies the id through its value's ToString. If none is
                // found, the value is null or reflection throws, the result is null, which the
                // switch treats as unknown, so the caller goes to today.
                var p = t.GetProperty("ButtonType") ?? t.GetProperty("Button") ?? t.GetProperty("NavigationButton");
                var val = p?.GetValue(e);
                return val?.ToString();
            }
            catch
            {
                return null;
            }
        }

        private void SchedulerControl1_SelectionChanged(object sender, EventArgs e)
        {
            
            // Acts only when the selected resource has a Guid id that is present in Resources;
            // otherwise the tree focus is left as it is.
            if(schedulerControl1.SelectedResource?.Id is Guid id1 && Resources.TryGetValue(id1, out var selres))
            {
                try
                {
                    selectWholeRow = false;
                    // Finds the tree node whose row is a ResourceTreeData for the same resource.
                    // FirstOrDefault yields null when there is none.
                    var node = resourcesTree1.FindNodes(x => resourcesTree1.GetRow(x.Id) is ResourceTreeData data && (Guid)data.Resource.Id == selres.Id).FirstOrDefault();
                    // Setting FocusedNode raises ResourcesTree1_FocusedNodeChanged. When the node
                    // is already focused no focus change happens, so UpdateReservations is called
                    // here instead.
                    if (node != resourcesTree1.FocusedNode)
                    {
                        resourcesTree1.FocusedNode = node;
                    }
                    else
                    {
                        UpdateReservations();
                    }
                }
                catch (Exception ex)
                {
                    ex.ShowException();
                }
                // Reached after the catch as well, so the flag is restored even when finding the
                // node or refreshing fails.
                selectWholeRow = true;
            }
        }

        private void SchedulerControl1_CustomizeAppointmentFlyout(object sender, CustomizeAppointmentFlyoutEventArgs e)
        {
        }

        private void SchedulerControl1_AppointmentViewInfoCustomizing(object sender, AppointmentViewInfoCustomizingEventArgs e)
        {
        }
        /// <summary>
        /// Maps appointment StatusKey integers to background colors; appointments whose status is
        /// not in the map keep the default look.
        /// </summary>
        Dictionary<int, Color> Barvy = new Dictionary<int, Color>();
        private void SchedulerControl1_CustomDrawAppointmentBackground(object sender, CustomDrawObjectEventArgs e)
        {
            // Only timeline appointments are recolored, and each recolored one also gets a gray
            // border.
            TimeLineAppointmentViewInfo appointment = e.ObjectInfo as TimeLineAppointmentViewInfo;

            if (appointment != null)
            {
                if (appointment.Appointment.StatusKey is int status && Barvy.TryGetValue(status, out var col1))
                {
                    appointment.Appearance.BackColor = col1;
                    appointment.Appearance.BorderColor = Color.Gray;
                }
            }
        }

        

        /// <summary>
        /// Ends the BeginUpdate started in ResourcesTree1_BeforeCollapse. The two calls must stay
        /// balanced, or scheduler redraws remain suspended.
        /// </summary>
        private void ResourcesTree1_AfterCollapse(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            schedulerControl1.EndUpdate();
        }

        /// <summary>
        /// Suspends scheduler redraws while the tree collapses; ResourcesTree1_AfterCollapse
        /// resumes them.
        /// </summary>
        private void ResourcesTree1_BeforeCollapse(object sender, DevExpress.XtraTreeList.BeforeCollapseEventArgs e)
        {
            schedulerControl1.BeginUpdate();
        }

        private void SchedulerControl1_PopupMenuShowing(object sender, DevExpress.XtraScheduler.PopupMenuShowingEventArgs e)
        {
                // The built-in menu is emptied, so the single Nová rezervace item is the only
                // command shown on any scheduler right-click.
                e.Menu.Items.Clear();
                var res = new DXMenuItem("Nová rezervace", novaclicked);
                res.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("plus");
                e.Menu.Items.Add(res);
            
        }

        /// <summary>
        /// Opens a new Zapujcka form prefilled from the focused resource and the selected interval.
        /// The form must be a KartaZapujckaForm and FocusedResourceId must be found in Resources.
        /// That resource needs Oid above zero and type Produkt or Serie; if any check fails,
        /// nothing is shown.
        /// </summary>
        void novaclicked(object sender, EventArgs e)
        {
            if (ChovaniAplikace.DejFormDetailu(null, typeof(Zapujcka)).Form is KartaZapujckaForm form)
            {
                if (FocusedResourceId is Guid gid)
                {
                    if (Resources.TryGetValue(gid, out var res))
                    {
                        if (res.Oid > 0)
                        {
                            if (res.TypStroje == StrojResource.StrojResourceType.Produkt || res.TypStroje == StrojResource.StrojResourceType.Serie)
                            {
                                // The selected interval's end is exclusive, so one day is
                                // subtracted: cells selected from day 1 00:00 to day 4 00:00 give
                                // DatumOd day 1 and DatumDo day 3. Exactly one of ProduktOid and
                                // SerieOid receives res.Oid, depending on TypStroje.
                                form.RezervovatPoNacteni = new KartaZapujckaForm.RezervacePoNacteni
                                {
                                    DatumOd = schedulerControl1.SelectedInterval.Start,
                                    DatumDo = schedulerControl1.SelectedInterval.End.AddDays(-1),
                                    ProduktOid = res.TypStroje == StrojResource.StrojResourceType.Produkt ? (int?)res.Oid : null,
                                    SerieOid = res.TypStroje == StrojResource.StrojResourceType.Serie ? (int?)res.Oid : null
                                };
                                form.Poridit();
                                // Karta_PoUlozeni and Karta_Disposed are attached before Show, so
                                // this control receives the form's save event and its disposal.
                                form.PoUlozeni += Karta_PoUlozeni;
                                form.Disposed += Karta_Disposed;
                                form.Show();
                            }
                        }
                    }
                }
            }
        }

        private void ResourcesTree1_CustomDrawRow(object sender, DevExpress.XtraTreeList.CustomDrawRowEventArgs e)
        {
        }

        private void SchedulerControl1_ActiveViewChanged(object sender, EventArgs e)
        {
            UpdateControl(false);
        }

        private void Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            UpdateControl(false);
        }
      
        private Color Green => Color.Green;
        private Color Red => Color.Red;


        /// <summary>
        /// Returns (count, limit) for a resource on a day. A cached entry is returned as is and
        /// wins even for a group. Otherwise the result is the sum over the resource's Children,
        /// computed recursively. Example: a group with no entry whose two children hold (2, 5) and
        /// (1, 3) returns (3, 8). A resource found neither in the cache nor in Resources returns
        /// (0, 0).
        /// </summary>
        public (double, double) GetUsage(Guid oid, DateTime date)
        {
            double count = 0d;
            double limit = 0d;
            if (Zustatek.TryGetValue((oid, date), out var val1))
            {
                count = val1.Item1;
                limit = val1.Item2;
            } else
            {

                if (Resources.TryGetValue(oid, out var res))
                {
                    foreach (var cild in res.Children)
                    {
                        var val2 = GetUsage(cild.Id, date);
                        count += val2.Item1;
                        limit += val2.Item2;
                    }
                }
            }

            return (count, limit);
        }

        /// <summary>
        /// Paints each resource's time cell with the remaining capacity, limit minus count, as a
        /// colored box and a centered number.
        /// </summary>
        private void SchedulerControl1_CustomDrawTimeCell(object sender, CustomDrawObjectEventArgs e)
        {
            // The default cell is drawn first and the event is marked handled, so the overlay is
            // painted on top. While IsLoading is true, only the default appears.
            e.DrawDefault();
            e.Handled = true;
            if (IsLoading)
                return;
            if (e.ObjectInfo is DevExpress.XtraScheduler.Drawing.SelectableIntervalViewInfo cell && Zustatek.Any())
            {
                if(cell.Resource?.Id is Guid gid)
                {
                    // The lookup key is the cell's start, so each day cell reads the entry for its
                    // own day.
                    var vals = GetUsage(gid, cell.Interval.Start);

                    var haChildren = false;
                    if (Resources.TryGetValue(gid, out var grp) && grp.Children.Any())
                        haChildren = true;

                    var count = vals.Item1;
                    var limit = vals.Item2;

                    Padding padding = new Padding(2, 1, 2, 2);
                    // Weekdays use alpha 190 and weekends 140, and selection adds 65, giving 255
                    // for a selected weekday and 205 for a selected weekend day.
                    var alpha = 190;
                    if (cell.Interval.Start.DayOfWeek == DayOfWeek.Saturday || cell.Interval.Start.DayOfWeek == DayOfWeek.Sunday)
                        alpha = 140;

                    if (cell.Selected)
                        alpha += 65;
                    Color  color = Color.FromArgb(alpha, Green);
                    // Color rules on free = limit − count: limit 4 with count 4 gives red; limit 4
                    // with count 3 gives free 1 and orange; limit 10 with count 6 gives orange
                    // because 6 > 5; limit 10 with count 5 stays green because 5 is not above 5.
                    if (limit - count <= 0)
                        color = Color.FromArgb(alpha, Red);
                    else if (limit - count == 1)
                        color = Color.FromArgb(alpha, Color.Orange);
                    else if (count > limit / 2)
                        color = Color.FromArgb(alpha, Color.Orange);

                    // Group rows, meaning resources with children, are always white whatever their
                    // totals.
                    if (haChildren)
                        color = Color.White;

                    // The fill is inset by the padding, 2 pixels left and right, 1 at the top and
                    // 2 at the bottom, so cell borders stay visible.
                    Rectangle rect = new Rectangle(e.Bounds.X + padding.Left, e.Bounds.Y + padding.Top, e.Bounds.Width - (padding.Left + padding.Right), e.Bounds.Height - (padding.Top + padding.Bottom));
                    e.Cache.FillRectangle(color, rect);

                    // The text uses a font one point smaller than the default. It is white only on
                    // a selected colored cell and black otherwise, including on white group cells.
                    e.Cache.DrawString($"{limit - count}",
                        new Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size - 1), cell.Selected && color != Color.White? Color.White: Color.Black, rect,
                        new DevExpress.Utils.StringFormatInfo(new StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        }));
                }
            }



        }

        /// <summary>
        /// Resource used by novaclicked for a new reservation; while it is null the menu item opens
        /// nothing.
        /// </summary>
        Guid? FocusedResourceId { get; set; } = null;

        /// <summary>
        /// These fields are created and laid out by InitializeComponent, which the constructor
        /// calls before configuring any of them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraScheduler.SchedulerControl schedulerControl1;
        private DevExpress.XtraScheduler.SchedulerDataStorage schedulerDataStorage1;
        private DevExpress.XtraScheduler.UI.ResourcesTree resourcesTree1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraScheduler.Native.ResourceTreeColumn resourceTreeColumn1;
        private DevExpress.XtraScheduler.Native.ResourceTreeColumn resourceTreeColumn2;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitch1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private System.Windows.Forms.BindingSource reservationBindingSource;
        private DevExpress.Utils.Layout.StackPanel stackPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraGrid.GridControl gridControl2;
        private DevExpress.XtraGrid.Views.Tile.TileView tileView2;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn2;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn3;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn4;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn5;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn6;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn7;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn8;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn9;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn10;
        private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn11;
        private DevExpress.XtraGrid.Columns.TileViewColumn colInterval;
        private DevExpress.XtraGrid.Columns.TileViewColumn colValueTransport;
        private DevExpress.XtraEditors.ToggleSwitch toggleSwitch2;
        private DevExpress.XtraGrid.Columns.TileViewColumn colSerialNumber;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTransport;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.Utils.Animation.TransitionManager transitionManager1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.Utils.Html.HtmlTemplate htmlTemplate1;
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        private DevExpress.XtraEditors.SearchControl searchControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.Utils.ToolTipController toolTipController1;
    }
}
