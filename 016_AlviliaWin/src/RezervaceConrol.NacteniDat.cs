/*
 * Loads the rental machines and their reservations and loans for the scheduler's visible interval,
 * and lists the focused machine's entries as tiles filtered to the selected interval. Scrolling
 * the scheduler, pressing Enter or changing the view's filter calls UpdateControl, which skips
 * ranges already covered by LastInterval and otherwise posts LoadData2 to the UI thread. LoadData2
 * sets the warehouse group, loads the machines once, fills Reservations and refreshes the lists.
 * Resources, Reservations, LastInterval, SkladyOids and the IsLoading flag are shared across these
 * steps. GetReservations runs three queries in parallel and snaps their dates to whole days
 * clipped to the interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Win;
using AXColumnsView = Torravio.Framework.Application.AXColumnsView;
using DevExpress.XtraBars;
using Alvilia.Aplikace;
using Torravio.Framework.Application;
using AXNamedFilter = Torravio.Framework.Application.AXNamedFilter;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraScheduler;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.XtraScheduler.UI;
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraGrid.Views.Tile;
using AXDataComponent = Torravio.Framework.Application.AXDataComponent;
using StavZapujckyStrojeEnum = Alvilia.Aplikace.StavZapujckyStrojeEnum;

namespace Alvilia.Win
{
    public partial class RezervaceConrol : XtraUserControl, IAXCustomGrid
    {
        /// <summary>
        /// Only a row that is a ResourceTreeData with a Guid id becomes the focused machine; any
        /// other node hides the caption and sets FocusedResourceId to null, so the list is then
        /// filtered on a null id.
        /// </summary>
        private void ResourcesTree1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            if (e.Node != null && resourcesTree1.GetRow(e.Node.Id) is ResourceTreeData row && row.Resource.Id is Guid ResourceId)
            {
                layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                layoutControlItem2.Text = row.Resource.Caption;
                FocusedResourceId = ResourceId;

                if (selectWholeRow)
                {
                    // SetSelection spans the whole visible range for this resource, so the
                    // SelectedInterval read next by UpdateReservations covers everything shown.
                    schedulerControl1.TimelineView.SetSelection(new TimeInterval(schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.Start, schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.End), row.Resource);
                }
            }
            else
            {
                layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                layoutControlItem2.Text = " ";
                FocusedResourceId = null;
            }

            // Activities are updated with null here, whereas LoadData2 passes the loaded array.
            updateActivities(null);

            UpdateReservations();

            schedulerControl1.Refresh();
        }

        /// <summary>
        /// Runs no query: it narrows the last loaded Reservations to the focused machine and
        /// filters the tiles by the scheduler's selected interval.
        /// </summary>
        private void UpdateReservations()
        {
            var start = schedulerControl1.SelectedInterval.Start;
            var end = schedulerControl1.SelectedInterval.End;

            var res = Reservations.Where(x => x.ResourceId == FocusedResourceId).ToList();

            gridControl2.DataSource = res;

            // Overlap test: the entry starts inside the interval, ends inside it, or spans its
            // start. With a selection of 1 Mar to 2 Mar, an entry from 28 Feb to 3 Mar matches by
            // the third clause, while one ending exactly at 1 Mar 00:00 matches none, so touching
            // edges don't count.
            CriteriaOperator crit = new BetweenOperator(nameof(Reservation.Start), start, end.AddTicks(-1))
            | new BetweenOperator(nameof(Reservation.End), start.AddTicks(1), end)
            | new BetweenOperator(start.AddTicks(1), CriteriaOperator.Parse(nameof(Reservation.Start)), CriteriaOperator.Parse(nameof(Reservation.End)));

            // With the switch on, every overlapping entry shows; off, an extra condition on Plan
            // is combined with the overlap.
            if (toggleSwitch2.IsOn)
                tileView2.ActiveFilterCriteria = crit;
            else
                tileView2.ActiveFilterCriteria = new BinaryOperator(nameof(Reservation.Plan), true) & crit;


        }

        /// <summary>
        /// Enter calls UpdateControl without force, so data is reloaded only when the visible range
        /// is not covered by the last load.
        /// </summary>
        private void Properties_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                UpdateControl();
            }
        }

        private void ResourcesTree1_CustomDrawColumnHeader(object sender, DevExpress.XtraTreeList.CustomDrawColumnHeaderEventArgs e)
        {

        }

        /// <summary>
        /// Zobrazení okna půjčovného
        /// </summary>
        private void SchedulerControl1_EditAppointmentFormShowing(object sender, DevExpress.XtraScheduler.AppointmentFormEventArgs e)
        {
            // Opens the rental whose Oid the appointment carries in its ZapujckaOid custom field;
            // Handled keeps the scheduler from showing its own editor.
            ChovaniAplikace.ZobrazData(typeof(Zapujcka), e.Appointment.CustomFields["ZapujckaOid"]);

            e.Handled = true;
        }

        private void SchedulerControl1_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each scroll or zoom requests a load, which UpdateControl drops while the range lies
        /// within LastInterval.
        /// </summary>
        private void SchedulerControl1_VisibleIntervalChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        public BarManager MenuManager { get; set; }

        public Control Control => this;

        public Torravio.Framework.Application.AXColumnsView View
        {
            get => view;
            // The viewer must be an AXDataComponent or the cast throws; once hooked, every filter
            // change forces a reload.
            set
            {
                view = value;
                ((AXDataComponent)view.Viewer).DataSource.Filters.FilterChanged += Filters_FilterChanged;
            }
        }

        /// <summary>
        /// Machines keyed by product GUID; LoadData2 fills it only while it is empty.
        /// </summary>
        public Dictionary<Guid, StrojResource> Resources { get; private set; } = new();

        /// <summary>
        /// Entries of the last loaded interval for all machines.
        /// </summary>
        public IEnumerable<Reservation> Reservations { get; private set; } = Enumerable.Empty<Reservation>();


        private void Filters_FilterChanged(object? sender, EventArgs e)
        {
            UpdateControl(true);
        }

        /// <summary>
        /// Returns at once while a load is pending or the control is hidden. Without force it also
        /// returns when the visible range lies inside LastInterval: with 1–31 Mar loaded, showing
        /// 5–20 Mar does nothing, but 25 Mar–10 Apr loads.
        /// </summary>
        void UpdateControl(bool force = false)
        {
            try
            {
                if (IsLoading)
                    return;

                if (Visible)
                {
                    var start = schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.Start;
                    var end = schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.End;

                    if (!force && LastInterval.zacatek <= start && end <= LastInterval.konec)
                        return;

                    IsLoading = true;

                    SetLoadingCursor();

                    // BeginInvoke posts the load to the control's message loop, so it runs after
                    // this handler returns; the range is read again there because it may have
                    // moved in between.
                    this.BeginInvoke(async () =>
                    {
                        try
                        {
                            var start = schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.Start;
                            var end = schedulerControl1.ActiveView.ViewInfo.VisibleIntervals.End;

                            LoadData2(start, end);
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.ShowException(ex);
                        }
                        finally
                        {
                            // IsLoading stays set for the 250 ms wait, so any request arriving
                            // then returns at once and is not queued.
                            await Task.Delay(250);

                            IsLoading = false;

                            SetLoadingCursor(false);

                            schedulerControl1.TimelineView.LayoutChanged();
                        }

                        return;
                    });

                }
            }
            catch (Exception ex)
            {
                // Reached only if scheduling the load fails, when the posted finally block never
                // runs, so the flag and cursor are reset here.
                IsLoading = false;
                SetLoadingCursor(false);
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Sets the wait cursor on the control, scheduler and tree together and on Cursor.Current
        /// so it shows at once; false restores the default.
        /// </summary>
        private void SetLoadingCursor(bool loading = true)
        {
            this.UseWaitCursor = loading;
            schedulerControl1.UseWaitCursor = loading;
            resourcesTree1.UseWaitCursor = loading;
            Cursor.Current = loading ? Cursors.WaitCursor : Cursors.Default;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }




        /// <summary>
        /// Shifts the view by half the visible span: showing 1–15 Mar gives 7 days, so btnNext goes
        /// to 8 Mar and any other sender to 22 Feb.
        /// </summary>
        private void B_MouseDown(object? sender, MouseEventArgs e)
        {
            var intervaly = schedulerControl1.ActiveView?.GetVisibleIntervals();

            if (intervaly == null || intervaly.Count == 0)
                return;

            var start = intervaly[0].Start;

            var posun = Convert.ToInt16((intervaly.Last().End - start).TotalDays / 2);

            schedulerControl1.GoToDate(start.AddDays((((sender as Control)?.Name == "btnNext") ? 1 : -1) * posun));
        }

        public void LoadData(DateTime zacatek, DateTime konec, int[] kdo = null, int[] co = null)
        {
        }



        /// <summary>
        /// The warehouse lookup and the combo items are built only on the first call, while Sklady
        /// is still null; later calls only re-read the combo's selection.
        /// </summary>
        private void NastavSkupinuSkladu()
        {
            if (Sklady == null)
            {
                using (var session = SupervisorCore.GetSession())
                {
                    // Groups the warehouses with a non-empty rental group by that group, keeping
                    // each one's Oid and name.
                    Sklady
                        = session.Query<Sklad>().Where(x => !string.IsNullOrEmpty(x.SkupinaPujcovny))
                        .Select(x => new { x.Oid, x.Nazev, x.SkupinaPujcovny })
                        .ToLookup(x => x.SkupinaPujcovny, x => (x.Oid, x.Nazev));

                    comboBoxEdit1.Properties.Items.AddRange(Sklady.Select(x => x.Key).ToArray());

                    // A user whose role has a centre gets that centre's rental warehouse group
                    // preselected, or no selection if none exists.
                    if (Role.RolePrihlasenehouzivatele.Stredisko != null)
                        comboBoxEdit1.SelectedItem = session.Query<Sklad>().Where(x => x.Stredisko.Oid == Role.RolePrihlasenehouzivatele.Stredisko.Oid && x.JeSkladPujcovny).Select(x => x.SkupinaPujcovny).FirstOrDefault();

                }
            }

            var value = comboBoxEdit1.SelectedItem?.ToString() ?? null;
            // SkupinaSkladu always takes the selection, but SkladyOids changes only when the
            // selection is a known group; while it stays null, queries are not limited by
            // warehouse.
            if (Sklady.Contains(SkupinaSkladu = value))
            {
                SkladyOids = Sklady[value].Select(x => x.Item1).ToArray();
            }
        }

        /// <summary>
        /// The machines: the rental products (of a material group whose products are the rental's), each with its stock
        /// in the warehouses of the chosen rental group (all rental warehouses while none is chosen) as its capacity.
        /// </summary>
        private void NactiStroje()
        {
            using (var session = SupervisorCore.GetSession())
            {
                // Stock cards are summed per product Oid below; a product with no card gets an
                // empty group, so its capacity is 0, and cards of 3 and 2 give 5.
                var karty = session.Query<SkladovaKarta>().Where(x => x.Polozka != null && x.Sklad != null);
                // The chosen group's warehouses limit the stock; with no group, all rental
                // warehouses count.
                var skladem = (SkladyOids != null ? karty.Where(x => SkladyOids.Contains(x.Sklad.Oid)) : karty.Where(x => x.Sklad.JeSkladPujcovny))
                    .Select(x => new { x.Polozka.Oid, x.ZustatekMnozstvi }).ToLookup(x => x.Oid, x => x.ZustatekMnozstvi);
                // The projection runs in the query and the dictionary is built in memory; a
                // duplicate product GUID would make ToDictionary throw.
                Resources = session.Query<Produkt>().Where(x => x.MS != null && x.MS.JsouProduktyPujcovny).Select(x => new { x.GUID.GUID, x.Oid, x.Kod, x.Nazev }).ToArray()
                    .ToDictionary(x => x.GUID, x => new StrojResource { Id = x.GUID, Oid = x.Oid, ProduktKod = x.Kod, ProduktNazev = x.Nazev, TypStroje = StrojResource.StrojResourceType.Produkt, Capacity = skladem[x.Oid].Sum() });
            }
            // Re-applies the current search text to the newly loaded machines.
            applyfilter(searchControl2.Text);
        }

        public String SkupinaSkladu { get; set; }

        /// <summary>
        /// Null means not loaded yet and triggers the one-time load in NastavSkupinuSkladu.
        /// </summary>
        public ILookup<String, (Int32, String)> Sklady { get; set; } = null;
        public Int32[] SkladyOids { get; set; }

        /// <summary>
        /// The rental rows under the view's filter, of the warehouses of the chosen rental group (all warehouses while
        /// no group is chosen).
        /// </summary>
        private IQueryable<RadekZapujcky> ApplyBasicCriteria(IQueryable<RadekZapujcky> query, CriteriaOperator criteria, Session session)
        {
            query = query.AddWherePart(criteria);
            if (SkladyOids != null)
                query = query.Where(x => x.Sklad != null && SkladyOids.Contains(x.Sklad.Oid));
            return query;
        }

        /// <summary>
        /// Loads the interval: the warehouses of the chosen rental group, the machines the first time, their remaining
        /// capacities and the reservations under the view's filter (a filter naming a member the rental rows lack is left
        /// out), then the activities and the tiles; the interval is then the one last loaded.
        /// </summary>
        private void LoadData2(DateTime start, DateTime end)
        {
            NastavSkupinuSkladu();
            // Machines and their capacities are loaded only once, so a later change of warehouse
            // group does not reload them.
            if (Resources.Count == 0)
                NactiStroje();
            // Any missing link in the chain yields a null filter, and the view's current filter is
            // read at load time.
            var criteria = ((AXDataComponent)view?.Viewer)?.DataSource?.Filters?.Filter;
            try
            {
                Reservations = SetCapacities(start, end, criteria).ToList();
            }
            catch (InvalidOperationException ex) when (JeNeplatnyClenFiltru(ex))
            {
                Reservations = SetCapacities(start, end, null).ToList();
            }
            // Recorded after the load so that later range changes inside it are skipped.
            LastInterval = (start, end);
            updateActivities(Reservations.ToArray());
            UpdateReservations();
        }

        /// <summary>
        /// Each of the three queries opens its own session because they run at the same time, and
        /// they append to the shared list under a lock, since List is not thread-safe.
        /// </summary>
        private void DejRezervace(DateTime start, DateTime end, CriteriaOperator criteria, List<Reservation> data)
        {
            using var session = SupervisorCore.GetSession();

            // Pending reservations whose rental has not started and whose reserved period overlaps
            // the interval: it begins or ends inside it, or begins before it and is open-ended or
            // ends after it.
            var rezervace = ApplyBasicCriteria(session.Query<RadekZapujcky>(), criteria, session)
                .Where(x => x.Stav == StavZapujckyStrojeEnum.Rezervace
                    && x.Zapujcka.StavRezervace == Zapujcka.StavRezervaceEnum.Rezervace
                    && x.Zapujcka.DatumZahajeni == null
                    && ((start <= x.Zapujcka.DatumRezervaceOd && x.Zapujcka.DatumRezervaceOd <= end)
                    || (start <= x.Zapujcka.DatumRezervaceDo && x.Zapujcka.DatumRezervaceDo <= end)
                    || (x.Zapujcka.DatumRezervaceOd < start && (x.Zapujcka.DatumRezervaceDo == null || end < x.Zapujcka.DatumRezervaceDo))
                    ));

            var radky = GetReservations(rezervace, true).ToList();
            lock (data)
                data.AddRange(radky);

        }

        private void DejZapujcky(DateTime start, DateTime end, CriteriaOperator criteria, List<Reservation> data)
        {
            using var session = SupervisorCore.GetSession();
            // Machines still lent, with no lower bound, so a loan begun long before the interval
            // is still included.
            var rezervace = ApplyBasicCriteria(session.Query<RadekZapujcky>(), criteria, session)
                .Where(x => x.Stav == StavZapujckyStrojeEnum.Zapůjčeno
                    && x.DatumZapujckyVypocteny < end
                    );


            var radky = GetReservations(rezervace, false).ToList();
            lock (data)
                data.AddRange(radky);
        }

        private void DejZapujcky2(DateTime start, DateTime end, CriteriaOperator criteria, List<Reservation> data)
        {
            using var session = SupervisorCore.GetSession();
            // Returned machines whose loan period overlaps the interval by the same three cases as
            // the reservations.
            var rezervace = ApplyBasicCriteria(session.Query<RadekZapujcky>(), criteria, session)
                .Where(x => x.Stav == StavZapujckyStrojeEnum.Vráceno
                && ((start <= x.DatumZapujckyVypocteny && x.DatumZapujckyVypocteny <= end)
                    || (start <= x.DatumVratky && x.DatumVratky <= end)
                    || (x.DatumZapujckyVypocteny < start && (end < x.DatumVratky || x.DatumVratky == null))
                    )
                );

            var radky = GetReservations(rezervace, false).ToList();
            lock (data)
                data.AddRange(radky);
        }

        /// <summary>
        /// The three queries run together; their results are snapped to whole days, clipped to the
        /// interval and filtered. A failure is shown and an empty sequence is returned.
        /// </summary>
        public IEnumerable<Reservation> GetReservations(DateTime start, DateTime end, CriteriaOperator criteria)
        {
            using var session = SupervisorCore.GetSession();

            try
            {
                var data = new List<Reservation>();

                // Parallel.Invoke waits for all three; an error in any of them arrives as one
                // exception caught below.
                Parallel.Invoke(
                    () => DejRezervace(start, end, criteria, data),
                    () => DejZapujcky(start, end, criteria, data),
                    () => DejZapujcky2(start, end, criteria, data)
                );

                foreach (var reservation in data)
                {
                    reservation.Start = reservation.Start.Date;

                    if (reservation.Plan != RezervationTypEnum.Vraceno)
                    {
                        // For non-returned entries End becomes the start of the next day, so a
                        // reservation from 3 Mar 14:00 to 5 Mar 09:00 covers 3–6 Mar; a MaxValue
                        // end stays open.
                        reservation.End = reservation.End.Date;

                        if (reservation.End.Date != DateTime.MaxValue.Date)
                            reservation.End = reservation.End.AddDays(1);
                    }
                    else
                    {
                        // A return after 12:59 counts the whole day (5 Mar 15:00 gives 6 Mar),
                        // while an earlier one ends at midnight (5 Mar 10:00 gives 5 Mar).
                        if (reservation.End.TimeOfDay.Hours > 12 && reservation.End.Date != DateTime.MaxValue.Date)
                            reservation.End = reservation.End.Date.AddDays(1);
                        else
                            reservation.End = reservation.End.Date;
                    }

                    if (reservation.Plan == RezervationTypEnum.Plan)
                    {
                        // A plan ending before the interval is stretched to its end.
                        if (reservation.End <= start)
                            reservation.End = end;
                    }

                    reservation.End = reservation.End.Date;

                    // Entries are clipped to the interval before the minimum length is applied.
                    if (reservation.Start < start)
                        reservation.Start = start;

                    if (reservation.End > end)
                        reservation.End = end;

                    // Non-returned entries are kept at least one day long; a returned one may end
                    // on its start day and stay zero-length.
                    if (reservation.Plan != RezervationTypEnum.Vraceno && reservation.End <= reservation.Start && reservation.Start.Date != DateTime.MaxValue.Date)
                        reservation.End = reservation.Start.AddDays(1);
                }

                // The filter is deferred and runs when the caller enumerates it; entries starting
                // after the interval's end are dropped.
                return data.Where(x => x.Start <= end && x.End >= start);

            }
            catch (Exception e)
            {
                SupervisorCore.ShowException(e);
            }

            return Enumerable.Empty<Reservation>();
        }
    }
}
