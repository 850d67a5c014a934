/*
 * Works out, for each product resource and each day of a period, how much of its capacity
 * reservations use, and stores it in Zustatek as (balance, capacity). It also fills the scheduler
 * with appointments for the focused resource and handles the tile, button and tree events. When a
 * loan or serial tile is opened, the form's save event is hooked to UpdateData, which reloads the
 * visible interval through LoadData2. The loan form's Disposed event unhooks both handlers again.
 */
using Torravio.Framework;
using Torravio.Win;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System.Collections;
using System.ComponentModel;
using static DevExpress.XtraScheduler.TimelineView;

namespace Alvilia.Win
{
    public partial class RezervaceConrol : DevExpress.XtraEditors.XtraUserControl, IAXCustomGrid
    {

        /// <summary>
        /// Loads reservations in the period and returns them; as a side effect, writes a running
        /// balance per product resource per day, from zacatek through konec inclusive. Each
        /// reservation adds its Value on its start date and subtracts it on its end date. A
        /// positive onlyUpdateOid switches to a single-reservation refresh.
        /// </summary>
        public IEnumerable<Reservation> SetCapacities(DateTime zacatek, DateTime konec, DevExpress.Data.Filtering.CriteriaOperator criteria, int onlyUpdateOid = 0)
        {
            double zust = 0;
            double kap = 0;
            if(onlyUpdateOid > 0)
            {
                // The caller's criteria is discarded here, so only the reservation with this Oid
                // is loaded.
                criteria = new DevExpress.Data.Filtering.BinaryOperator("Oid", onlyUpdateOid);
            }

            IEnumerable<Reservation> reservations = GetReservations(zacatek, konec, criteria);

            var reslookup = reservations.ToLookup(x=>x.ResourceId);
            //Pokud je to update tak je asi plné. Data můžou viset.
            if(onlyUpdateOid == 0)
            {
                // A full recount starts from an empty table. A single-reservation refresh keeps
                // all entries and overwrites only the days of the affected resource.
                Zustatek.Clear();
            }

            // Only resources of type Produkt get balances; other resource types never get Zustatek
            // entries.
            var res = Resources.Values.Where(x => x.TypStroje == StrojResource.StrojResourceType.Produkt);

            if(onlyUpdateOid != 0 && reslookup.Any())
            {
                // On refresh, narrows the loop to the resource of the first lookup group, which is
                // the refreshed reservation's resource.
                res = res.Where(x => reslookup.FirstOrDefault().Key == x.Id);
            }


            foreach (var item in res) //SCHEDULE OWNER
            {
                zust = 0;
                kap = item.Capacity;

                DateTime d = zacatek;
                Dictionary<DateTime, double> dayNavic = new Dictionary<DateTime, double>();
                if (reslookup.Contains(item.Id))
                {
                    // Builds a date-to-change map: start-date sums are positive, end-date sums
                    // negative, and both are merged by date. Example: Value 2 from day 1 to day 3
                    // and Value 1 from day 3 to day 4 give {day1: +2, day3: -2+1 = -1, day4: -1}.
                    dayNavic = reslookup[item.Id].GroupBy(x => x.Start.Date)
                        .Select(x => new { date = x.Key, value = x.Sum(y => y.Value) })
                        .Union(reslookup[item.Id].GroupBy(x => x.End.Date)
                        .Select(x => new { date = x.Key, value = x.Sum(y => -y.Value) })).GroupBy(x => x.date).ToDictionary(x => x.Key, x => x.Sum(y => y.value));
                }
                // Walks day by day, carrying the balance forward. With the map above and zacatek
                // on day 1, the balances are day1 2, day2 2, day3 1, day4 0. Map dates before
                // zacatek or after konec are never read.
                while (d <= konec) //každý den
                {
                    if (dayNavic.TryGetValue(d, out double value)) //je nějaký nabidkový den
                    {
                        zust += value;
                    }
                    // Every day in the range gets an entry, including days with no change, so
                    // lookups never miss inside the period.
                    Zustatek[(item.Id, d)] = (zust, kap);
                    d = d.AddDays(1);
                }
            }
            return reservations;
        }


        public void UpdateData(int documentId)
        {
            if (Visible)
            {
                // With no view info yet, both ends fall back to today, so a one-day interval is
                // loaded.
                DateTime start = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.Start ?? DateTime.Today;
                DateTime end = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.End ?? DateTime.Today;
                // The balances are recounted from every reservation, not from the saved document's alone.
                LoadData2(start, end);
                // Repaints the scheduler so the recalculated data shows.
                schedulerControl1.Update();
            }
        }



        private bool IsLoading { get; set; }

        private static bool JeNeplatnyClenFiltru(System.InvalidOperationException ex)
        {
            // True only for a non-null message that starts with "Member '" and ends with "' not
            // found.", using exact ordinal comparison.
            return ex.Message?.StartsWith("Member '", StringComparison.Ordinal) == true &&
                   ex.Message.EndsWith("' not found.", StringComparison.Ordinal);
        }

        private void NastavFiltrKategorie()
        {
        }


        private void searchControl1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void searchControl1_EditValueChanged(object sender, EventArgs e)
        {

        }

        private void toggleSwitch1_Toggled(object sender, EventArgs e)
        {
            updateActivities();
        }

        private void updateActivities(Reservation[] res = null)
        {
            // Appointments are shown only while the switch is on and a resource is focused;
            // otherwise the storage is emptied.
            if (toggleSwitch1.IsOn)
            {
                if (FocusedResourceId is not null)
                {
                    bool clear = false;
                    // With no array given, rebuilds from scratch: takes all reservations of the
                    // focused resource and clears the storage. A caller passing an array instead
                    // merges into the existing appointments.
                    if (res is null)
                    {
                        res = Reservations.Where(x => x.ResourceId == FocusedResourceId).ToArray();
                        schedulerDataStorage1.Appointments.Clear();
                        clear = true;
                    }

                    // Only entries of type Rezervace become appointments; other plan types are
                    // skipped.
                    foreach (Reservation reservation in res.Where(x => x.Plan == RezervationTypEnum.Rezervace))
                    {
                        // The display options are set inside the loop, so they change only if at
                        // least one reservation is added.
                        schedulerControl1.TimelineView.AppointmentDisplayOptions.EndTimeVisibility = AppointmentTimeVisibility.Never;
                        schedulerControl1.TimelineView.AppointmentDisplayOptions.StartTimeVisibility = AppointmentTimeVisibility.Never;
                        schedulerControl1.TimelineView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Bounds;
                        schedulerControl1.TimelineView.AppointmentDisplayOptions.AppointmentInterspacing = 10;
                        // After a clear, the storage is empty, so the id lookup is skipped and a
                        // new appointment is always created.
                        var apt = clear ? null : schedulerDataStorage1.Appointments.GetAppointmentById(reservation.DocumentId);
                        if(apt is null)
                        {
                            apt = schedulerDataStorage1.CreateAppointment(AppointmentType.Normal);
                        }
                        apt.SetId(reservation.DocumentId);
                        apt.Start = reservation.Start;
                        apt.End = reservation.End;
                        apt.AllDay = true;
                        apt.StatusKey = reservation.LabelId;
                        apt.Location = reservation.Location;
                        // Example: serial number "A1" and subject "Drill" give "s/n: A1 Drill"; a
                        // blank serial leaves just the subject.
                        apt.Subject = (!string.IsNullOrWhiteSpace(reservation.SerialNumber) ? "s/n: " + reservation.SerialNumber + " " : null ) + reservation.Subject;
                        apt.ResourceId = reservation.ResourceId;
                        apt.Description = reservation.Description;
                        // Stores the document id again as a custom field, next to the appointment
                        // id.
                        apt.CustomFields.Add(new CustomField("ZapujckaOid", reservation.DocumentId));
                        schedulerDataStorage1.Appointments.Add(apt);
                    }
                }
                else
                {
                    schedulerDataStorage1.Appointments.Clear();
                }
            }
            else
            {
                schedulerDataStorage1.Appointments.Clear();
            }
        }


        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // The button toggles on its icon. While it shows drilldown, a click only switches it
            // to the delete icon without loading.
            if ((string)simpleButton1.ImageOptions.ImageUri == SvgImagesHelper.ToSvgUri("dashboards/drilldown"))
            {
                DateTime start = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.Start ?? DateTime.Today;
                DateTime end = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.End ?? DateTime.Today;
                simpleButton1.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("delete");
                return;
            }
            DateTime zacatek = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.Start ?? DateTime.Today;
            DateTime konec = schedulerControl1.ActiveView.ViewInfo?.VisibleIntervals.End ?? DateTime.Today;
            // Any other icon reloads the visible interval, then the icon is set back to drilldown.
            this.LoadData2(zacatek, konec);
            simpleButton1.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("dashboards/drilldown");
        }

        private void resourcesTree1_DoubleClick(object sender, EventArgs e)
        {
            if (FocusedResourceId is not null)
            {
                // Opens the resource's own record only when the focused id is still in Resources;
                // otherwise the double-click does nothing.
                if (Resources.TryGetValue(FocusedResourceId.Value, out var strojRes))
                {
                    ChovaniAplikace.ZobrazData(strojRes.TypDat, strojRes.Oid);
                }
            }
        }

        private void gridControl1_Click(object sender, EventArgs e)
        {

        }

        private void tileView1_CustomItemTemplate(object sender, TileViewCustomItemTemplateEventArgs e)
        {
            // With categories on, tileView1 borrows the first HTML template of tileView2;
            // otherwise its own template stays.
            if (pouzivateKategorie)
            {
                e.HtmlTemplate = tileView2.TileHtmlTemplates.FirstOrDefault();
            }
        }

        private void tileView1_ItemCustomize(object sender, DevExpress.XtraGrid.Views.Tile.TileViewItemCustomizeEventArgs e)
        {
            if (sender is TileView view)
            {
                if (view.GetRow(e.RowHandle) is Reservation reservation)
                {
                    var el = e.HtmlElement.FindElementById("root");
                    // Colour by plan type: 0 is blue, Plan is green, anything else is red. The
                    // same mapping is used for the value element below.
                    el?.Style.SetProperty("border-color", reservation.Plan == 0 ? "@blue" : reservation.Plan == RezervationTypEnum.Plan ? "@green" : "@red");
                    var ell = e.HtmlElement.FindElementById("value");
                    ell?.Style.SetProperty("background-color", reservation.Plan == 0 ? "@blue" : reservation.Plan == RezervationTypEnum.Plan ? "@green" : "@red");
                    // A SerialId of 0 hides the serial element of the tile.
                    if (reservation.SerialId == 0)
                    {
                        var el2 = e.HtmlElement.FindElementById("serial");
                        el2?.Style.SetProperty("Visibility", "Hidden");
                    }
                }
            }
        }

        private void tileView1_ItemDoubleClick(object sender, TileViewItemClickEventArgs e)
        {
            if (sender is TileView view)
            {
                if (view.GetRow(e.Item.RowHandle) is Reservation reservation)
                {
                    if (ChovaniAplikace.ZobrazData(typeof(Zapujcka), reservation.DocumentId).Form is FormData karta)
                    {
                        // Hooking the save event makes a saved loan refresh this control; the
                        // Disposed hook removes both handlers when the form goes away.
                        karta.PoUlozeni += Karta_PoUlozeni;
                        karta.Disposed += Karta_Disposed;
                    }
                }
            }
        }

        private void Karta_Disposed(object sender, EventArgs e)
        {
            if (sender is FormData karta)
            {
                // Unsubscribing lets the disposed form drop its references to this control and
                // stops stale refreshes.
                karta.PoUlozeni -= Karta_PoUlozeni;
                karta.Disposed -= Karta_Disposed;
            }
        }

        private void Karta_PoUlozeni(object sender, EventArgs e)
        {
            if (sender is FormData fkarta)
            {
                // Refreshes only when the focused object's key is an int; other key types are
                // ignored.
                if (fkarta.FocusedDataObject?.Key is int docid)
                {
                    UpdateData(docid);
                }
            }
        }

        private void labelControl1_Click(object sender, EventArgs e)
        {

        }

        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControl(false);
        }

        private void stackPanel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void toggleSwitch2_Toggled(object sender, EventArgs e)
        {
            UpdateReservations();
        }

        private void comboBoxEdit2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Disabled while UpdateControl(true) runs, so repeated clicks cannot start it again
            // mid-update.
            this.simpleButton2.Enabled = false;
            UpdateControl(true);
            this.simpleButton2.Enabled = true;
        }

        private void tileView2_HtmlElementMouseClick(object sender, TileViewHtmlElementMouseEventArgs e)
        {
            // The clicked element's id picks the action: "document" opens the loan with the same
            // save/dispose hooks as a double-click, and "serial" opens the serial record.
            if(e.Element.Id == "document")
            {
                if (sender is TileView view)
                {
                    if (view.GetRow(e.RowHandle) is Reservation reservation)
                    {
                        if (ChovaniAplikace.ZobrazData(typeof(Zapujcka), reservation.DocumentId).Form is FormData karta)
                        {
                            karta.PoUlozeni += Karta_PoUlozeni;
                            karta.Disposed += Karta_Disposed;
                        }
                    }
                }
            }
            if (e.Element.Id == "serial")
            {
                if (sender is TileView view)
                {
                    if (view.GetRow(e.RowHandle) is Reservation reservation)
                    {
                        // The serial form is opened without hooks, so saving it does not refresh
                        // this control.
                        ChovaniAplikace.ZobrazData(typeof(Serie), reservation.SerialId);
                    }
                }
            }
        }

        private void searchControl2_TextChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only on explicit disposal, not from a finalizer,
            // then lets the base control release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
