/*
 * Loads the list of people into the upper grid and restores focus to the chosen person or the
 * logged-in one. Changing people then refreshes the dependent data. Two shift report forms can
 * also be opened for the selected person and month. A context menu item creates absence records on
 * the shifts selected in the lower grid. The isloading flag stops overlapping reloads, and
 * forcefocusedchanged stays true while focus is restored and onUzivatelChanged runs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;

namespace Alvilia.Win
{
    public partial class DochazkaNastenkaControl : DevExpress.XtraEditors.XtraUserControl, IPrubehSmenyProvider
    {
        /// <summary>
        /// When donotreloadothers is true, the focus is only restored and onUzivatelChanged is not
        /// called. The absence reload at the end runs in both cases.
        /// </summary>
        private async Task LoadUzivatele(bool donotreloadothers = false)
        {
            // A reload already in progress makes any further call return at once, so the calls are
            // not queued.
            if (isloading)
                return;
            try
            {
                isloading = true;
                IsLoading(this.gridView1, true);
                // The data is fetched on a worker thread so the UI stays responsive while the grid
                // shows its loading state.
                var list = await Task.Run(() => new BLDochazka().NactiChapne());
                IsLoading(this.gridView1, false);
                gridControl1.DataSource = list;
                gridView1.PreviewFieldName = "Poznamka";
                colJmeno.SortOrder = ColumnSortOrder.Ascending;
                colJmeno.SortIndex = 1;
                gridView1.OptionsView.ShowPreview = true;
                gridView1.OptionsView.ShowPreviewRowLines = DefaultBoolean.False;
                gridView1.OptionsView.AutoCalcPreviewLineCount = true;
                gridView1.Appearance.Preview.FontSizeDelta = 0;
                gridView1.Appearance.Preview.FontStyleDelta = FontStyle.Bold;
                // The width is measured after the data source and bold preview settings are
                // applied. Fixing min and max to it locks the name column at that width.
                var w = colJmeno.GetBestWidth();
                gridView1.FocusRectStyle = DrawFocusRectStyle.RowFocus;
                gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
                gridView2.FocusRectStyle = DrawFocusRectStyle.RowFocus;
                gridView2.OptionsSelection.EnableAppearanceFocusedCell = false;
                colJmeno.MaxWidth = w;
                colJmeno.MinWidth = w;
                if (donotreloadothers)
                {
                    if (this.uzivatel?.Oid > 0)
                        ((ColumnView)gridView1).FocusedRowHandle = ((ColumnView)gridView1)
                            .FindRow(list.FirstOrDefault(x => x.Oid == this.uzivatel.Oid));
                    // The guard is cleared before the method finishes so later reloads are not
                    // blocked.
                    isloading = false;
                }
                else
                {
                    forcefocusedchanged = true;
                    if (this.uzivatel?.Oid > 0)
                        ((ColumnView)gridView1).FocusedRowHandle = ((ColumnView)gridView1)
                            .FindRow(list.FirstOrDefault(x => x.Oid == this.uzivatel.Oid));
                    else if (Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid > 0)
                        ((ColumnView)gridView1).FocusedRowHandle = ((ColumnView)gridView1)
                            .FindRow(list.FirstOrDefault(x => x.Oid == ((DatovyObjekt)Uzivatel.PrihlasenehyUzivatel.Subjekt).Oid));
                    // The flag is cleared before awaiting onUzivatelChanged, so a reload started
                    // during that call is not rejected.
                    isloading = false;
                    await onUzivatelChanged();
                    forcefocusedchanged = false;
                }
                await nactiabsenci();
            }
            catch (Exception exception)
            {
                // Every flag is reset on failure, so the next call is not blocked by a stale
                // guard.
                IsLoading(this.gridView1, false);
                forcefocusedchanged = false;
                isloading = false;
                SupervisorCore.ShowException(exception, LogSeverityEnum.Error);
            }
        }

        private async void ZobrazVykazDochazkySmen()
        {
            // Nothing opens while no person is selected. The report form then receives that
            // person's Oid and the current Mesic.
            if (this.uzivatel == null)
                return;
            using (var session = SupervisorCore.GetSession())
            {
                (await new SestavaVykazDochazkySmen().RunEx() as FormSestavaVykazDochazkySmen)?.NastavSubjekt(this.uzivatel.Oid, Mesic);
            }
        }

        private async void ZobrazVykazySmen()
        {
            if (this.uzivatel == null)
                return;
            using (var session = SupervisorCore.GetSession())
            {
                (await new SestavaVykazySmen().RunEx() as FormSestavaVykazySmen)?.NastavSubjekt(this.uzivatel.Oid, Mesic);
            }
        }

        /// <summary>
        /// The clicked menu item is mapped through absence to a work item key. Each selected shift
        /// row is then processed on its own.
        /// </summary>
        private async void zalozitabs(object? sender, EventArgs e)
        {
            {
                var menu = sender as DXMenuItem;
                if (menu != null && absence.ContainsKey(menu))
                {
                    using var ax = new DatovyProstor<PracovniSmena>();
                    var selRows = ((ColumnView)gridView2).GetSelectedRows();
                    for (int i = 0; i < selRows.Length; i++)
                    {
                        var rowHandle = selRows[i];
                        var row = ((BaseView)gridView2).GetRow(rowHandle) as PracovniSmenaNast;
                        if (row == null) continue;

                        var selectedsmena = await ax.Session.GetObjectByKeyAsync<PracovniSmena>(row.SmenaOid);

                        var polozka = await ax.Session.GetObjectByKeyAsync<PolozkaPrace>(absence[menu]);
                        // An absence is generated only on shifts with no movements yet. A caption
                        // containing "1/2 den" makes it a half-day absence.
                        if (selectedsmena.PohybyPrace.Count == 0)
                        {
                            new BLDochazka().GenerujVykazAbsence(selectedsmena, polozka, false, menu.Caption.Contains("1/2 den"));
                        }

                        // When the shift has exactly one movement with work, its duration is set
                        // from the data. With no attendance it uses the daily fund, for example
                        // DenniFond 8 gives 8 hours. Otherwise it uses DenniDochazkaPrace.
                        if (selectedsmena.PohybyPrace.Count == 1 && selectedsmena.PohybyPrace[0].Prace != null)
                        {
                            selectedsmena.PohybyPrace[0].Doba = selectedsmena.Dochazka.Count == 0 ? TimeSpan.FromHours(selectedsmena.DenniFond) : selectedsmena.DenniDochazkaPrace;
                        }

                        // A failed save is logged and skips the refresh for that row only. The
                        // remaining rows are still processed.
                        if (!ax.Save())
                        {
                            SupervisorCore.LogException(ax.Exception, LogSeverityEnum.Normal);
                            continue;
                        }
                        await onUzivatelChanged();
                    }
                }
            }
        }
    }
}
