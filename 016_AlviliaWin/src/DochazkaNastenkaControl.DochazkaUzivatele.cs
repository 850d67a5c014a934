/*
 * Drives the per-user part of the attendance board: picking a user in the first grid loads that
 * user's shifts for the month held in Mesic, and focusing a day loads that shift's attendance
 * events and work report into two more grids. Each detail load opens its own XPO session on a
 * worker thread and projects rows into plain board objects before the session is disposed. The
 * fields isloading, uzivatel and Mesic are shared by the handlers: isloading blocks reloads while
 * data is being loaded, uzivatel keeps the chosen user and Mesic picks the month. The same part
 * hooks into the host form's menu and refresh events, opens the vacation card, the attendance
 * terminal and the shift editor, and computes a year's vacation balance.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;

namespace Alvilia.Win
{
    public partial class DochazkaNastenkaControl : XtraUserControl, IPrubehSmenyProvider
    {
        /// <summary>
        /// Raised when a day row gains focus, before that day's details load, so listeners can read
        /// the new day's figures through GetPrubehDochazkyData.
        /// </summary>
        public event EventHandler PrubehDochazkyDataChanged;

        public PraceNast[] abs { get; private set; }

        /// <summary>
        /// Only LayoutVisibility.Always counts as visible; setting false hides the plan calendar
        /// group with Never.
        /// </summary>
        public bool PlanKalendarViditelny
        {
            get => layoutControlGroupPlanKalendar.Visibility == DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            set => layoutControlGroupPlanKalendar.Visibility = value
                ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        }


        public AXControl AXControl
        {
            get
            {
                return this.aXControl;
            }

            // Assigning the same control again returns early, so the form's events are not
            // subscribed twice for it; only a FormNastenkaDochazky host gets the menu and refresh
            // hooks.
            internal set
            {
                if (this.aXControl == value) return;

                this.aXControl = value;

                if (this.aXControl.Form is FormNastenkaDochazky form)
                {
                    form.MenuItemClicked += Form_SelectedTabChanged;
                    form.Refreshdata += Form_Refreshdata;
                }

            }
        }

        /// <summary>
        /// The host form's refresh request reloads the user list through LoadUzivatele.
        /// </summary>
        private async void Form_Refreshdata(object sender, EventArgs e)
        {
            await LoadUzivatele(false);
        }

        /// <summary>
        /// A shortcut button of the attendance board (its Tag is the task it stands for) opens that task.
        /// </summary>
        private void Form_SelectedTabChanged(object sender, EventArgs e)
        {
            if ((sender as AXMenuButton)?.Tag is IAXTask task)
                AXFormHlavniRibbon.Naviguj(new IAXNavigationEventArgs { SelectedTask = task });
        }

        private async void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Selection changes made while isloading is set are ignored, so filling the grid does
            // not start another load.
            if (isloading)
                return;

            await onUzivatelChanged();
        }

        /// <summary>
        /// Loads the focused user's month only for an administrator, a user with manager rights, or
        /// a user viewing their own record. The range starts on day 1 of Mesic's month and ends on
        /// day 1 of the next month, so month 12 of a year ends on day 1 of month 1 of the next
        /// year.
        /// </summary>
        private Task onUzivatelChanged()
        {
            if (gridView1.GetFocusedRow() is UzivatelDochazkyNast f)
            {
                if (
                  (Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false) ||
                  (Role.RolePrihlasenehouzivatele?.PravoSpravce ?? false) ||
                  Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid == f.Oid)
                {
                    uzivatel = f;
                    simpleLabelItem1.Text = $"{f.Jmeno}";
                    simpleButtonNaplanovatDovolenou.Enabled = true;

                    return LoadUzivatele(f.Oid, new DateTime(Mesic.Year, Mesic.Month, 1), new DateTime(Mesic.Year, Mesic.Month, 1).AddMonths(1));
                }
            }

            // When the row is not a user or the rights check fails, a completed task is returned
            // and the previously chosen user stays in uzivatel.
            return Task.Delay(0);
        }

        private async void gridView2_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            if (isloading)
                return;

            await OnUzivatelDenChanged();
        }

        private Task OnUzivatelDenChanged()
        {
            if (gridView2.GetFocusedRow() is PracovniSmenaNast s)
            {
                // Moving Mesic to the focused day means later reloads through onUzivatelChanged,
                // such as after saving a vacation, stay in that day's month.
                Mesic = s.Datum;
                simpleLabelItem1.Text = $"{uzivatel?.Jmeno} {s.Datum.ToString("dddd dd.MM.yyyy")}";

                PrubehDochazkyDataChanged?.Invoke(this, new EventArgs());
                // Both detail grids load at the same time, each in its own session, and the
                // returned task finishes when both are done.
                return Task.WhenAll(
                    LoadDochazkuUzivatele(s.Oid),
                    LoadVykazUzivatele(s.Oid)
                    );

            }
            return Task.Delay(0);
        }

        private void gridView2_RowClick(object sender, RowClickEventArgs e)
        {

        }

        public async Task LoadDochazkuUzivatele(int smenaoid)
        {
            try
            {
                IsLoading(gridView3, true);

                // The query runs off the UI thread in a session owned by this call, and only
                // projected DochazkaSmenyNast values leave it, so the grid holds nothing tied to
                // the disposed session.
                DochazkaSmenyNast[] data = await Task.Run(() =>
                {
                    using (DevExpress.Xpo.Session s = new DevExpress.Xpo.Session())
                    {
                        PracovniSmena psmena = s.GetObjectByKey<PracovniSmena>(smenaoid, false);

                        // An unknown shift key yields an empty array, which clears the grid
                        // instead of failing.
                        if (psmena == null)
                            return new DochazkaSmenyNast[0];

                        return psmena
                                  .Dochazka
                                  .OrderBy(d => d.Cas)
                                  .Select(x => new DochazkaSmenyNast
                                  {
                                      Oid = x.Oid,
                                      Cas = x.Cas,
                                      Duvod = x.TypPrichodOdchod?.Nazev,
                                      JeOdchod = x.JeOdchod,
                                      JeKonec = x.JeKonecSmeny,
                                      Typ = x.Typ,
                                      Poznamka = x.Poznamka
                                  }).ToArray();
                    }
                });

                IsLoading(gridView3, false);

                gridControl3.DataSource = data;





                colTyp.BestFit();
                colCas.BestFit();
                colDuvod.BestFit();
            }
            catch(Exception e)
            {
                // The loading state is also cleared on failure, so gridView3 does not stay in its
                // loading state after the error is shown.
                IsLoading(gridView3, false);

                SupervisorCore.ShowException(e);
            }
        }

        public async Task LoadVykazUzivatele(int smenaoid)
        {
            try
            {
                IsLoading(gridView4, true);
                // Preview rows are switched on with a smaller font on every load before the data
                // arrives.
                gridView4.OptionsView.ShowPreview = true;
                gridView4.Appearance.Preview.FontSizeDelta = -2;


                VykazSmenyNast[] data = await Task.Run(() =>
                {
                    using (DevExpress.Xpo.Session s = new DevExpress.Xpo.Session())
                    {
                        PracovniSmena psmena = s.GetObjectByKey<PracovniSmena>(smenaoid, false);

                        if (psmena == null)
                            return new VykazSmenyNast[0];

                        // Orders are optional: ZakazkaOid and ZakazkaCislo fall back to 0 and
                        // ZakazkaNazev to null when a work entry has no order.
                        return psmena.PohybyPrace.Select(v => new VykazSmenyNast
                        {
                            Oid = v.Oid,
                            Doba = v.Doba,
                            Hodin = v.Hodin,
                            Prace = v.Prace?.Nazev,
                            ZakazkaOid = v.Zakazka?.Oid ?? 0,
                            ZakazkaCislo = v.Zakazka?.Cislo ?? 0,
                            ZakazkaNazev = v.Zakazka?.Nazev,
                            Poznamka = v.Text,
                        }).ToArray();
                    }
                });


                IsLoading(gridView4, false);



                gridControl4.DataSource = data;
                colDoba.BestFit();
            }
            catch (Exception e)
            {
                IsLoading(gridView4, false);

                SupervisorCore.ShowException(e);
            }
        }

        /// <summary>
        /// Changing the month reruns the user check and reload for the focused user.
        /// </summary>
        private Task NastavUzivatelMesic(DateTime mesic)
        {
            Mesic = mesic;
            return onUzivatelChanged();
        }

        /// <summary>
        /// Sums one subject's vacation days for a calendar year, split into approved and other
        /// (pending or no state) days, and the remaining balance in half-day steps.
        /// </summary>
        private static (decimal CerpaneDny, decimal NaPotvrzeniDny, decimal SaldoDnu) SpocitejKalendarDovolene(
         DevExpress.Xpo.Session s, int oid, int rok)
        {
            DateTime zacatekRoku = new DateTime(rok, 1, 1);
            DateTime konecRoku = zacatekRoku.AddYears(1).AddDays(-1);
            // Vacations overlapping the year are taken; a null state is kept and only Neschvaleno
            // is excluded.
            var dovolenaDoba = s.Query<SubjektDovolena>()
              .Where(x => x.Subjekt != null &&
                          x.Subjekt.Oid == oid &&
                          x.DatumDo >= zacatekRoku &&
                          x.DatumOd <= konecRoku && (x.Stav == null || x.Stav != StavDovoleneEnum.Neschvaleno))
              .Select(x => new { x.DatumOd, x.DatumDo, x.PulDen, x.Stav })
              .ToArray();

            decimal schvalenoDny = 0;
            decimal naPotvrzeniDny = 0;

            if (dovolenaDoba.Any())
            {
                // Working-day data is built only when at least one vacation overlaps the year.
                var pracovniDny = new Alvilia.Aplikace.PracovniDnyDovolene(s, new int[] { oid }, zacatekRoku, konecRoku);

                foreach (var dovolena in dovolenaDoba)
                {
                    var datumOd = dovolena.DatumOd.Date < zacatekRoku ? zacatekRoku : dovolena.DatumOd.Date;
                    var datumDo = dovolena.DatumDo.Date > konecRoku ? konecRoku : dovolena.DatumDo.Date;
                    // The half-day flag counts only if the vacation ends inside the year, so a
                    // range cut at year end is counted as full days.
                    var pulDen = dovolena.PulDen && dovolena.DatumDo.Date <= konecRoku;

                    decimal dny = pracovniDny.SumaDnu(oid, datumOd, datumDo, pulDen);

                    if (dovolena.Stav == StavDovoleneEnum.Schvalen)
                        schvalenoDny += dny;
                    else
                        naPotvrzeniDny += dny;
                }
            }

            decimal setrvacne = schvalenoDny + naPotvrzeniDny;

            decimal narokHodinDoRoku = Alvilia.Aplikace.NarokDovolene.DejNarokHodin(s, oid, rok);
            decimal uvazekDne = Alvilia.Aplikace.NarokDovolene.DejDenniUvazek(s, oid, rok);
            // Entitlement hours are turned into days, taken plus pending days are subtracted, and
            // the result is rounded to half days: 100 h at 7.5 h a day gives 13.33, minus 2 days
            // gives 11.33, doubled 22.66 rounds to 23, halved gives 11.5. A daily load of zero
            // gives a balance of 0 instead of dividing by zero.
            decimal saldoDoalokace = uvazekDne > 0
              ? AXMath.Round((AXMath.Round(narokHodinDoRoku / uvazekDne, 2) - setrvacne) * 2, 0) / 2
              : 0;

            return (schvalenoDny, naPotvrzeniDny, saldoDoalokace);
        }





        private void simpleButtonNaplanovatDovolenou_Click(object sender, EventArgs e)
        {
            try
            {
                int oidUzivatele = uzivatel?.Oid ?? 0;
                if (oidUzivatele <= 0)
                    return;

                // The button repeats the same rights rule as loading a user, so a vacation can be
                // created only for oneself unless the user is an administrator or manager.
                if (!(Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false) &&
                    !(Role.RolePrihlasenehouzivatele?.PravoSpravce ?? false) &&
                    Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid != oidUzivatele)
                {
                    SupervisorCore.ShowDialogMessage("Dovolenou lze zalozit jen sobe nebo jako administrator.");
                    return;
                }

                // Both date parameters passed below receive konec, which is tomorrow unless the
                // focused day lies in the future, in which case it is that day.
                DateTime zaciname = DateTime.Today.AddDays(1);
                DateTime konec = zaciname;

                // Když je ve dnech/detail vybraný den, navazat od něj (budoucí)
                if (gridView2.GetFocusedRow() is PracovniSmenaNast den)
                {
                    zaciname = den.Datum;
                    if (zaciname.Date > DateTime.Today) konec = zaciname.Date;
                }

                // Otevřeme kartu dovolené a po uložení obnovíme kalendář dovolené tohoto uživatele.
                var kartaForm = ChovaniAplikace.ZalozData(this.AXControl, typeof(SubjektDovolena),
                    new NamedParameter { Name = "subjektDovolenaSubjektOid", Value = oidUzivatele },
                    new NamedParameter { Name = "subjektDovolenaDatumOd", Value = konec },
                    new NamedParameter { Name = "subjektDovolenaDatumDo", Value = konec })?.Form as FormKarta;

                // If no card opens or it is not a FormKarta, no handlers are attached.
                if (kartaForm != null)
                {
                    kartaForm.PoUlozeni += DovolenaKarta_PoUlozeni;
                    kartaForm.Disposed += DovolenaKarta_Disposed;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// After the card saves, the current user's month is reloaded before the confirmation is
        /// shown.
        /// </summary>
        private async void DovolenaKarta_PoUlozeni(object sender, EventArgs e)
        {
            await onUzivatelChanged();
            SupervisorCore.ShowDialogMessage("Dovolená byla naplánována.");
        }

        /// <summary>
        /// Detaching both handlers when the card is disposed removes the card's references to this
        /// control.
        /// </summary>
        private void DovolenaKarta_Disposed(object sender, EventArgs e)
        {
            if (sender is FormKarta kf)
            {
                kf.PoUlozeni -= DovolenaKarta_PoUlozeni;
                kf.Disposed -= DovolenaKarta_Disposed;
            }
        }

        private void chartControl1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The terminal dialog is modal and centered over the owner form's screen; when it asks for
        /// a new form, the handler calls itself and opens a fresh one, repeating until the flag is
        /// false.
        /// </summary>
        private async void simpleButton2_Click(object sender, EventArgs e)
        {

            DochazkovyTerminalForm f = new DochazkovyTerminalForm();

            SupervisorKlasikWin.CenterOnOwnerScreen(f, this.ParentForm);

            f.ShowDialog();

            if (f.OtevriNovyForm)
            {
                simpleButton2_Click(this, new EventArgs());
            }

        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            if (isloading)
                return;

            // Only rows with a positive SmenaOid open the shift editor, with the serializace
            // parameter set to znastenky.
            if (gridView2.GetFocusedRow() is PracovniSmenaNast s && s.SmenaOid > 0)
            {
                ChovaniAplikace.OpravData(typeof(PracovniSmena),
                    s.SmenaOid,
                    new NamedParameter { Name = "serializace", Value = "znastenky" });
            }
        }


        private void layoutControl1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// TimeSpan cells outside colSaldo use the long format. Saldo is left blank for today and
        /// later days when the source is a PracovniSmenaNast array, because ListSourceRowIndex
        /// indexes that array directly. Otherwise it shows signed hours and minutes: minus 1 h 30
        /// min gives TotalHours -1.5, floor of 1.5 is 1 and minutes 30, so the cell reads -1:30.
        /// </summary>
        private void gridView2_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Value is TimeSpan t)
            {
                if (e.Column != colSaldo)
                {
                    e.DisplayText = t.ToLongString(false);
                }
                else
                {
                    colAbsence.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

                    var ord = gridView2.DataSource as PracovniSmenaNast[];
                    if (ord != null && ord[e.ListSourceRowIndex].Datum >= DateTime.Today)
                    {
                        e.DisplayText = null;
                        return;

                    }
                    e.DisplayText = $"{(Math.Sign(t.TotalHours) < 0 ? "-" : "")}{Math.Floor(Math.Abs(t.TotalHours)).ToString("#0")}:{Math.Abs(t.Minutes).ToString("#00")}";

                }
            }
        }

        /// <summary>
        /// Returns null unless the focused day has a real shift (SmenaOid greater than 0). The
        /// tuple is positional: vykazano takes Evidovano and prace takes Vykazano.
        /// </summary>
        public (double fond, TimeSpan vykazano, TimeSpan prace)? GetPrubehDochazkyData()
        {
            if (gridView2.GetFocusedRow() is PracovniSmenaNast focusedrow &&
              focusedrow.SmenaOid > 0)
            {
                return ((double)focusedrow.DenniFond,
                focusedrow.Evidovano, focusedrow.Vykazano);
            }

            return null;
        }

        /// <summary>
        /// Numeric values are read as hours, so 1.5 is shown as one and a half hours in the long
        /// format; other types, such as decimal, keep their default text.
        /// </summary>
        private void textEditPrevedeno_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value is double cas)
            {
                e.DisplayText = TimeSpan.FromHours(cas).ToLongString(false);
            }
            if (e.Value is int icas)
            {
                e.DisplayText = TimeSpan.FromHours(icas).ToLongString(false);
            }
            if (e.Value is float fcas)
            {
                e.DisplayText = TimeSpan.FromHours(fcas).ToLongString(false);
            }
            if (e.Value is TimeSpan tcas)
            {
                e.DisplayText = tcas.ToLongString(false);
            }
        }

        /// <summary>
        /// Choosing a date sets Mesic to it and reloads the chosen user for that month.
        /// </summary>
        private async void dateEdit1_EditValueChanged(object sender, EventArgs e)
        {
            await NastavUzivatelMesic(dateEdit1.DateTime);
        }

        private void dockPanel1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True for an administrator, or when Mesic is in the month before today's month and today
        /// is day 1 to 7: with Mesic in month 12 and today day 3 of month 1 of the next year,
        /// AddMonths gives a match; on day 8 it is false.
        /// </summary>
        private bool lzeprevest =>
            Role.RolePrihlasenehouzivatele.JeAdministrator ||
            (this.Mesic.AddMonths(1).Year == DateTime.Today.Year &&
              this.Mesic.AddMonths(1).Month == DateTime.Today.Month &&
              DateTime.Today.Day <= 7);


    }

}
