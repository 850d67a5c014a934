/*
 * Loads one person's attendance for a date range into the daily grid and then fills the summary
 * panel beside it. LoadUzivatele fetches the shift rows on a background thread, computes a running
 * balance for each day before today, binds the rows and then starts NactiSumar. NactiSumar reads
 * carried-over hours and leave figures in a separate session and writes the totals, the balance
 * label and the leave fields. The isloading and tobeloaded fields keep loads one at a time: a call
 * made during a load is parked, and only the newest parked call runs afterwards.
 */
using Torravio.Framework;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using static Alvilia.Aplikace.Role;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;

namespace Alvilia.Win
{
    public partial class DochazkaNastenkaControl : DevExpress.XtraEditors.XtraUserControl, IPrubehSmenyProvider
    {
        public async Task LoadUzivatele(int oid, DateTime datumOd, DateTime datumDo, DateTime? datum = null)
        {
            // During a running load the request is only stored, and each later call overwrites it.
            // The running load replays it after binding its rows.
            if (isloading)
            {
                tobeloaded = (oid, datumOd, datumDo);
                return;
            }

            try
            {
                if (!datum.HasValue)
                    datum = Mesic;
                // Clearing the parked request before starting means the replay check later sees
                // only calls that arrived during this load.
                tobeloaded = (0, DateTime.MinValue, DateTime.MinValue);
                isloading = true;
                // Scroll position and focus are saved so they can be restored when no day is to be
                // focused.
                var rowindex = gridView2.TopRowIndex;
                var frh = gridView2.FocusedRowHandle;
                IsLoading(gridView3, true);
                IsLoading(gridView4, true);
                IsLoading(gridView2, true);
                (TimeSpan prevod, PracovniSmenaNast[] dochazka) result = await Task.Run(() =>
                {
                    // The end date is passed one day later. prevedeno is read right after the
                    // query on the same background thread and becomes the opening balance.
                    var query = OptimalizovanyDotazNaDochazku
                        .GetQuery(oid, datumOd, datumDo.AddDays(1))
                        .ToArray();

                    return (OptimalizovanyDotazNaDochazku.prevedeno, query);
                });
                // Running balance is the carried-over hours plus the cumulative Vykazano minus
                // NeplacenaAbsence, less the cumulative DenniFond. Example: carried 2h, day 1 fond
                // 8 and 9h worked gives 3h; day 2 fond 8 and 7h worked gives 2+16−16 = 2h.
                var saldo = 0.0;
                var savlasald = result.prevod;
                var predchozisaldo = savlasald;
                var dnyquery = from x in result.dochazka orderby x.Datum ascending select x;
                foreach (PracovniSmenaNast item in dnyquery)
                {
                    // Rows are sorted ascending, so the first row dated today or later ends the
                    // loop, and every later row keeps no Saldo from here.
                    if (item.Datum >= DateTime.Today)
                        break;
                    saldo += item.DenniFond;
                    savlasald = savlasald.Add(item.Vykazano - item.NeplacenaAbsence);
                    item.Saldo = savlasald - TimeSpan.FromHours(saldo);
                    // SaldoSalda is +1, 0 or −1 depending on whether the balance rose, held or
                    // fell against the previous day. The first day is compared with the
                    // carried-over hours.
                    item.SaldoSalda = Math.Sign((item.Saldo - predchozisaldo).Ticks);
                    predchozisaldo = item.Saldo;
                }
                // Only datumOd is checked, so a range starting in the current month counts as the
                // current month.
                bool jdecompletnicurrentmesic = (datumOd.Month == DateTime.Today.Month) && (datumOd.Year == DateTime.Today.Year);
                if (jdecompletnicurrentmesic)
                {
                    // When the user focused in gridView1 has JevPraci set, that user's Cas is
                    // copied onto today's row.
                    if (gridView1.GetFocusedRow() is UzivatelDochazkyNast u)
                    {
                        if (u.JevPraci)
                        {
                            foreach (var item in result.dochazka)
                            {
                                if (item.Datum.Date == DateTime.Today)
                                {
                                    item.PosleniZaznamPrace = u.Cas;
                                    break;
                                }
                            }
                        }
                    }
                }
                // The overlay is removed before binding so the grid shows the new rows.
                IsLoading(gridView2, false);
                gridControl2.DataSource = result.dochazka;
                if (datum.HasValue)
                {
                    gridView2.ClearSelection();
                    // The row whose date equals datum is focused and selected.
                    gridView2.FocusedRowHandle = gridView2.FindRow(result.dochazka.FirstOrDefault(x => x.Datum.Date == datum));
                    gridView2.SelectRow(gridView2.FocusedRowHandle);
                }
                else
                {
                    gridView2.FocusedRowHandle = frh;
                    gridView2.TopRowIndex = rowindex;
                }
                gridView2.BestFitColumns();
                // The flag is released before the summary runs, so a new load can start while
                // NactiSumar is still working.
                isloading = false;
                // A parked request with a positive oid replaces this load's summary step. It is
                // reloaded without a day, so focus falls back to Mesic.
                if (tobeloaded.oid > 0)
                {
                    var oid2 = tobeloaded.oid;
                    var datumOd2 = tobeloaded.datumOd;
                    var datumDo2 = tobeloaded.datumDo;
                    tobeloaded = (0, DateTime.MinValue, DateTime.MinValue);
                    await LoadUzivatele(oid2, datumOd2, datumDo2);
                }
                else
                    await Task.WhenAll([NactiSumar(result.dochazka, oid, datumOd, datumDo), OnUzivatelDenChanged()]);
            }
            catch (Exception ex)
            {
                // The error path clears all three overlays and the flag so that later calls are
                // not parked forever, then resets the user display.
                IsLoading(gridView2, false);
                IsLoading(gridView3, false);
                IsLoading(gridView4, false);
                isloading = false;
                nulluzivatele();
                SupervisorCore.ShowException(ex);
            }
        }

        private async Task NactiSumar(PracovniSmenaNast[] query, int oid, DateTime datumOd, DateTime datumDo)
        {
            try
            {
                IsLoading(this, true);
                var rok = datumOd.Year;
                var mesic = datumOd.Month;
                // AddMonths(−1) gives the previous month, so January correctly yields December of
                // the prior year.
                var mmesic = datumOd.AddMonths(-1).Month;
                var mrok = datumOd.AddMonths(-1).Year;
                var prvnihovroce = new DateTime(datumOd.Year, 1, 1);
                var poslednihohovroce = new DateTime(datumOd.Year, 12, 31);


                (TimeSpan prevod, TimeSpan prevodakt, double dovolena, double cerpanadovolena, double jizcerpanadovolena, (decimal, decimal, decimal) kalendar) data = await Task.Run(() =>
                {
                    using (var s = SupervisorCore.GetTSSession("dochazka"))
                    {

                        // prt is the previous month's PrevodHodin and prt2 the current month's. A
                        // month without a SubjektMesic record yields the default value.
                        var prt = (from x in s.Query<SubjektMesic>() where ((x.Subjekt.Oid == oid) && (x.Mesic == mmesic) && (x.Rok == mrok)) select x.PrevodHodin).FirstOrDefault();
                        var prt2 = (from x in s.Query<SubjektMesic>() where ((x.Subjekt.Oid == oid) && (x.Mesic == mesic) && (x.Rok == rok)) select x.PrevodHodin).FirstOrDefault();

                        var dovoleno = DejNarokDovoleneDny(s, oid, rok);
                        // "DOV" entries are summed by Dny: used leave runs from 1 January through
                        // today, and future leave runs after today through 31 December. The future
                        // sum is returned in the slot named jizcerpanadovolena and later shown as
                        // plan.
                        var cerpanadovolena = (from x in s.Query<PohybPrace>() where ((x.Zamestnanec.Osoba.Oid == oid) && (x.Datum >= prvnihovroce) && (x.Datum <= DateTime.Today) && (x.Prace.Kod == "DOV")) select x.Dny).Sum();

                        var buducidovolena = (from x in s.Query<PohybPrace>() where ((x.Zamestnanec.Osoba.Oid == oid) && (x.Datum.Date > DateTime.Today) && (x.Datum.Date <= poslednihohovroce) && (x.Prace.Kod == "DOV")) select x.Dny).Sum();
                        var pl =SpocitejKalendarDovolene(s, oid, rok);
                        return (prt, prt2, dovoleno, cerpanadovolena, buducidovolena, pl);
                    }
                });
                var prevod = data.prevod;
                var prevodakt = data.prevodakt;

                // Evidovano, Vykazano and fond cover every loaded row, while the "kdnesku" sums
                // stop before today.
                var evidovano = query.Aggregate(TimeSpan.Zero, (x, y) => x + y.Evidovano);
                textEditEvidovano.EditValue = evidovano;
                var vykazano = query.Aggregate(TimeSpan.Zero, (x, y) => x + y.Vykazano);
                var vykazanokdnesku = query.Where(x => x.Datum < DateTime.Today).Aggregate(TimeSpan.Zero, (x, y) => x + y.VzkazanoBezNVO);
                textEditVykazano.EditValue = vykazano;
                var fond = query.Sum(x => x.DenniFond);
                var fondkdnesku = query.Where(x => x.Datum < DateTime.Today).Sum(x => x.DenniFond);
                textEditFond.EditValue = fond;
                DateTime? podnes;
                // podnes is today for the current or a future month, otherwise the last day of
                // datumOd's month.
                podnes = (datumOd > DateTime.Now || datumOd.Month == DateTime.Today.Month && datumOd.Year == DateTime.Today.Year) ? DateTime.Today : new DateTime(datumOd.Year, datumOd.Month, 1).AddMonths(1).AddDays(-1);
                // This overrides the choice above with yesterday whenever uzivatel.JeKonec is
                // false.
                if (!uzivatel.JeKonec)
                    podnes = DateTime.Today.AddDays(-1);
                // For today the larger of the reported and the recorded time counts, whichever is
                // ahead.
                var onlytoday = Math.Max(query.Where(x => x.Datum.Date == DateTime.Today).Aggregate(TimeSpan.Zero, (x, y) => x + y.VzkazanoBezNVO).Ticks, query.Where(x => x.Datum.Date == DateTime.Today).Aggregate(TimeSpan.Zero, (x, y) => x + y.Evidovano).Ticks);
                var vypocet = podnes == DateTime.Today ? query.Where(x => x.Datum.Date < podnes).Aggregate(TimeSpan.Zero, (x, y) => x + y.VzkazanoBezNVO) + TimeSpan.FromTicks(onlytoday) : query.Where(x => x.Datum.Date <= podnes).Aggregate(TimeSpan.Zero, (x, y) => x + y.VzkazanoBezNVO);

                var hodinypohodine = TimeSpan.FromHours(query.Where(x => x.Datum.Date <= podnes).Sum(x => x.DenniFond));
                // Example: carried 1h, 41h counted through podnes and a fund of 5 × 8 = 40h give
                // +2h, labelled "nadbývá" in the success colour.
                var saldo = prevod + vypocet - hodinypohodine;

                var sss = $"{(saldo.Ticks > 0 ? "nadbývá" : "chybí")} {TimeSpan.FromTicks(Math.Abs(saldo.Ticks)).ToLongString()}";
                simpleLabelItem6.Text = $"Ke dni {podnes.Value.ToString("dddd dd.MM.")} {sss}";
                simpleLabelItem6.AppearanceItemCaption.FontStyleDelta = FontStyle.Bold;
                simpleLabelItem6.AppearanceItemCaption.ForeColor = saldo.Ticks < 0 ? DXSkinColors.FillColors.Danger : DXSkinColors.FillColors.Success;

                // The values are stored before the trigger so that listeners read the new totals.
                this.prubehmesicehodnoty = (fond,evidovano,vykazano);

                prubehmesice.TriggerPrubehDochazkyDataChanged();

                textEditPrevedeno.EditValue = prevod;
                var nadpracovano =  (vykazanokdnesku-TimeSpan.FromHours(fondkdnesku));
                textEditNadpracovano.EditValue = nadpracovano;

                // Only whole overtime hours are added, floored: carried 2h plus 3h40m overtime
                // gives 5h, which is at least 4 and so is offered. Anything under 4h clears the
                // field.
                var nad = prevod + new TimeSpan(Convert.ToInt32(Math.Floor(nadpracovano.TotalHours)), 0, 0);
                if (nad.TotalHours < 4)
                    textEditKPrevodu.EditValue = null;
                else
                    textEditKPrevodu.EditValue = nad;
                textEditPrevest.Properties.Buttons[0].Visible = textEditKPrevodu.EditValue != null && lzeprevest;

                // For non-administrators viewing last month, during the first seven days of the
                // current month with transfer possible, this gives the days left. For example, the
                // 3rd gives 4. Otherwise the value is −1 and the group is hidden.
                int zbyvadni = (textEditPrevest.Properties.Buttons[0].Visible && !RolePrihlasenehouzivatele.JeAdministrator && (Mesic.AddMonths(1).Year == DateTime.Today.Year) && (Mesic.AddMonths(1).Month == DateTime.Today.Month) && (DateTime.Today.Day <= 7)) ? 7 - DateTime.Today.Day : -1;
                if (zbyvadni >= 0)
                {
                    simpleLabelItem8.Text = $"K převodu hodin zbývá {zbyvadni} dní.";
                    layoutControlGroup1.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                }
                else
                {
                    layoutControlGroup1.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                }
                // Convert.ToInt32 rounds to the nearest whole hour, with ties going to even.
                textEditPrevest.EditValue = Convert.ToInt32(prevodakt.TotalHours);
                var dov = data.dovolena;
                var jecerpanadoved = data.cerpanadovolena;
                var plan = data.jizcerpanadovolena;
                textEditDovolenaCelkem.EditValue = dov;
                textEditDovPlan.EditValue = plan;
                textEditDovolenaCerpana.EditValue = jecerpanadoved;
                // Remaining leave is the entitlement minus both the planned future days and the
                // days already used.
                textEditDovolenaZbyva.EditValue = dov-(plan + jecerpanadoved);

                textEditDovKalendarNaplanovano.EditValue = data.kalendar.Item1;
                textEditDovKalendarSchvaleno.EditValue = data.kalendar.Item2;
                textEditDovKalendarNarok.EditValue = data.kalendar.Item3;


            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);

            }
            // The overlay is cleared after both success and a caught error.
            IsLoading(this, false);
        }


        /// <summary>
        /// Converts the yearly entitlement in hours into days by dividing by the daily load and
        /// rounding to two decimals, e.g. 160h / 8h = 20. A zero entitlement or a non-positive
        /// daily load returns 0 instead of dividing.
        /// </summary>
        private static double DejNarokDovoleneDny(DevExpress.Xpo.Session s, int oid, int rok)
        {
            var narokh = NarokDovolene.DejNarokHodin(s, oid, rok);
            if (narokh == decimal.Zero)
                return 0.0;

            var den = NarokDovolene.DejDenniUvazek(s, oid, rok);
            if (den <= decimal.Zero)
                return 0.0;
            return (double)AXMath.Round(narokh / den, 2);
        }
    }
}
