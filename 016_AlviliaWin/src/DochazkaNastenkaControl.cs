/*
 * A DevExpress WinForms control that shows attendance per user: a user grid (gridView1 bound to
 * Uzivatele), a shift grid (gridView2) and two detail grids (gridControl3 and gridControl4), a
 * month picker and two gauges. OnLoad calls LoadUzivatele, then starts the SignalR client and
 * reloads when a change notification names a shift currently shown. The gridView2 context menu
 * drives the database edits: shift recalculation (aktualizovatabsenci), removing a whole-day
 * activity (zrusitabsenci) and creating one (zalozitabs, through the absence dictionary). The
 * field uzivatel feeds the approved-vacation check, and absenceloading stops nactiabsenci from
 * running twice at once.
 */
namespace Alvilia.Win
{
    using Torravio.Framework;
    using DevExpress.Utils;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using Alvilia.Aplikace;
    using Alvilia.Komunikace;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class DochazkaNastenkaControl : DevExpress.XtraEditors.XtraUserControl, IPrubehSmenyProvider
    {
        #region Force refresh gridview

        private bool forcefocusedchanged;
        /// <summary>
        /// Set by nactiabsenci for the whole load, so a second call made while the first is still
        /// awaiting returns at once instead of querying again.
        /// </summary>
        private bool absenceloading;
        private bool isloading;
        private (int oid, DateTime datumOd, DateTime datumDo) tobeloaded;
        /// <summary>
        /// Only its Oid is read here, by JeDenKrytSchvalenouDovolenou; while it is null or has Oid
        /// &lt;= 0, no day counts as covered by approved vacation.
        /// </summary>
        private UzivatelDochazkyNast uzivatel;
        /// <summary>
        /// Rebuilt each time the gridView2 menu is built for a row with no whole-day activity. It
        /// maps each menu item to the Oid of its entry in abs. Both DOV items (full day and half
        /// day) map to the same Oid, so only their captions tell them apart.
        /// </summary>
        private Dictionary<DevExpress.Utils.Menu.DXMenuItem, int> absence;
        private Torravio.Framework.Application.AXControl aXControl;

        /// <summary>
        /// Does anything only when sender is a GridView. It switches the panel-style loading
        /// animation on or off to match isloading.
        /// </summary>
        private void IsLoading(object sender, bool isloading, bool force = false)
        {
            var gv = sender as GridView;
            if (gv != null)
            {
                gv.OptionsView.WaitAnimationOptions = WaitAnimationOptions.Panel;
                gv.LoadingPanelVisible = isloading;
            }
        }

        #endregion Force refresh gridview

        #region UzivatelDochzky

        /// <summary>
        /// Assigned to gridControl1.DataSource once, in the constructor. nactiabsenci works only
        /// while that DataSource is still an ObservableCollection of UzivatelDochazkyNast.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<UzivatelDochazkyNast> Uzivatele { get; set; } = new System.Collections.ObjectModel.ObservableCollection<UzivatelDochazkyNast>();

        #endregion UzivatelDochzky

        public System.Collections.ObjectModel.ObservableCollection<DochazkaSmenyNast> Smeny { get; set; } = new System.Collections.ObjectModel.ObservableCollection<DochazkaSmenyNast>();

        public System.Collections.ObjectModel.ObservableCollection<PracovniSmenaNast> Dochazka { get; set; } = new System.Collections.ObjectModel.ObservableCollection<PracovniSmenaNast>();

        public System.Collections.ObjectModel.ObservableCollection<VykazSmenyNast> Vykaz { get; set; } = new System.Collections.ObjectModel.ObservableCollection<VykazSmenyNast>();

        /// <summary>
        /// Defaults to today and is reset to today in OnLoad. nactiabsenci passes it as the month
        /// for which absences are summarised.
        /// </summary>
        public DateTime Mesic { get; set; } = DateTime.Today;

        /// <summary>
        /// InitializeComponent must run first, because every grid, column, editor and gauge set up
        /// below is created there.
        /// </summary>
        public DochazkaNastenkaControl()
        {
            InitializeComponent();

            // This control itself serves the first gauge through IPrubehSmenyProvider. The second
            // gauge gets its own provider, whose Func returns whatever prubehmesicehodnoty holds
            // when it is called.
            prubehSmenyGaugeControl1.PrubehDataProvider = this;

            prubehmesice = new PrubehSmenyProvider
            {
                Func = func,
            };
            prubehSmenyGaugeControl2.PrubehDataProvider = prubehmesice;

            // With the mask used as display format, the editor shows only month name and year,
            // which matches the month held in Mesic.
            dateEdit1.Properties.Mask.MaskType = MaskType.DateTime;
            dateEdit1.Properties.Mask.EditMask = "MMMM yyyy";
            dateEdit1.Properties.Mask.UseMaskAsDisplayFormat = true;

            dateEdit1.Properties.ShowToday = false;
            dateEdit1.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
            // The calendar opens on year and year-group views, so the user picks a month rather
            // than a single day.
            dateEdit1.Properties.VistaCalendarViewStyle = VistaCalendarViewStyle.YearView | VistaCalendarViewStyle.YearsGroupView;
            gridControl1.DataSource = Uzivatele;
            gridView1.OptionsSelection.EnableAppearanceHideSelection = true;
            // Focused-cell and focused-row colouring are turned off in gridView3, and the focus
            // rectangle spans the whole row, so focus shows as an outline rather than a fill.
            gridView3.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView3.OptionsSelection.EnableAppearanceFocusedRow = false;
            gridView3.FocusRectStyle = DrawFocusRectStyle.RowFullFocus;
            dateEdit1.DateTime = Mesic;

            var style = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default).SvgPalettes[DevExpress.Skins.Skin.DefaultSkinPaletteName];
            // Runs only when the current skin has a default SVG palette. The First lookups throw
            // if gridView2 has no rule named Format1 or Format0, and the casts throw if those
            // rules are not expression rules.
            if (style != null)
            {
                WindowsFormsSettings.AutoCorrectForeColor = DevExpress.Utils.DefaultBoolean.True;

                ((FormatConditionRuleExpression)gridView2.FormatRules.First(x => x.Name == "Format1").Rule).Appearance.BackColor = style.Colors.FirstOrDefault(x => x.Name == "Paint").Value;
                ((FormatConditionRuleExpression)gridView2.FormatRules.First(x => x.Name == "Format0").Rule).PredefinedName = "Yellow Fill, Yellow Text";
            }
            // Caps the absence column in gridView1 so long absence summaries cannot widen it past
            // 130 pixels.
            colAbsence.MaxWidth = 130;

            colEvidovano.AppearanceCell.FontSizeDelta = -1;
            colVykazano.AppearanceCell.FontSizeDelta = -1;
            colPrestavka.AppearanceCell.FontSizeDelta = -1;
            colZakazka.AppearanceCell.TextOptions.WordWrap = WordWrap.NoWrap;

            // Lets gridView4 rows grow in height to fit multi-line cell content.
            gridView4.OptionsView.RowAutoHeight = true;

            gridView2.PopupMenuShowing += GridView2_PopupMenuShowing;

            gridView1.CustomDrawCell += GridView1_CustomDrawCell;
            // One handler serves both gridView1 and gridView2; it works out which view is being
            // drawn from sender.
            gridView2.CustomDrawCell += GridView1_CustomDrawCell;
        }

        /// <summary>
        /// Runs for every cell drawn in gridView1 and gridView2, and looks up the skin palette each
        /// time. Cells in selected rows get the palette colour named Accent Paint Light; cells in
        /// other rows keep the background the grid already set. Without a palette, no colour is
        /// changed.
        /// </summary>
        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (sender is GridView gv)
            {
                var style = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default).SvgPalettes[DevExpress.Skins.Skin.DefaultSkinPaletteName];
                if (style != null)
                {
                    // GetSelectedRows returns row handles, so this checks whether the row being
                    // drawn is among the selected ones.
                    if (!gv.GetSelectedRows().Contains(e.RowHandle))
                    {
                        e.Appearance.BackColor = e.Appearance.BackColor;
                    }
                    else
                    {
                        e.Appearance.BackColor = style.Colors.FirstOrDefault(x => x.Name == "Accent Paint Light").Value;
                    }
                }
            }
        }

        #region Prubeh smeny

        /// <summary>
        /// Stays null until something assigns it; func hands it to the second gauge unchanged.
        /// </summary>
        private (double Percent, TimeSpan Remaining, TimeSpan Total)? prubehmesicehodnoty;
        private PrubehSmenyProvider prubehmesice;

        private (double Percent, TimeSpan Remaining, TimeSpan Total)? func() => prubehmesicehodnoty;

        #endregion Prubeh smeny

        /// <summary>
        /// Builds the gridView2 context menu from the focused row, and only when that row is a
        /// PracovniSmenaNast. The recalculation item is always added. A row that already has a
        /// whole-day activity gets removal items; a row without one gets one item per activity in
        /// abs.
        /// </summary>
        private void GridView2_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            var selected = gridView2.GetFocusedRow() as PracovniSmenaNast;
            if (selected != null)
            {
                var mipr = new DXMenuItem
                {
                    Caption = "Přepočti směnu",
                };
                mipr.Click += aktualizovatabsenci;
                e.Menu.Items.Add(mipr);
                if (!string.IsNullOrWhiteSpace(selected.CelodenniAbsence))
                {
                    // True only if the row's activity name matches the DOV activity and the day is
                    // covered by approved vacation; the second check opens a database session. The
                    // result is used only in the single-row branch.
                    var jeschvalena = JeCelodenniCinnostDovolena(selected.CelodenniAbsence)
                                      && JeDenKrytSchvalenouDovolenou(selected.Datum);
                    // With several rows selected, the removal item stays enabled. Rows covered by
                    // approved vacation are then skipped one by one in zrusitabsenci.
                    if (gridView2.SelectedRowsCount > 1)
                    {
                        var mi = new DXMenuItem
                        {
                            Caption = "Odstranit celodenní činnosti",
                        };
                        mi.Click += zrusitabsenci;
                        e.Menu.Items.Add(mi);
                    }
                    else
                    {
                        var mi = new DXMenuItem
                        {
                            Caption = "Odstranit činnost " + selected.CelodenniAbsence,
                        };
                        mi.Click += zrusitabsenci;
                        // For a single row covered by approved vacation, the item is shown but
                        // disabled.
                        mi.Enabled = !jeschvalena;
                        e.Menu.Items.Add(mi);
                    }
                }
                else
                {
                    using (var bd = SupervisorCore.GetSession())
                    {
                        DXSubMenuItem subMenuItem = new DXSubMenuItem();
                        subMenuItem.Caption = "Celodenní činnost";
                        subMenuItem.BeginGroup = true;
                        // A fresh dictionary is created each time, so mappings from menu items of
                        // earlier menus are dropped.
                        absence = new Dictionary<DevExpress.Utils.Menu.DXMenuItem, int>();
                        foreach (var item in abs)
                        {
                            var mi = new DXMenuItem
                            {
                                Caption = item.Nazev
                            };
                            mi.Click += zalozitabs;
                            e.Menu.Items.Add(mi);
                            absence.Add(mi, item.Oid);
                            // The DOV activity gets a second, half-day item, mapped to the same
                            // Oid as the full-day item.
                            if (item.Kod == "DOV")
                            {
                                mi = new DXMenuItem
                                {
                                    Caption = item.Nazev + " - 1/2 den"
                                };
                                mi.Click += zalozitabs;
                                e.Menu.Items.Add(mi);
                                absence.Add(mi, item.Oid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the trimmed name, ignoring case under the current culture, with the Nazev of
        /// the first abs entry whose Kod is DOV. For example " dovolená " matches "Dovolená".
        /// Returns false for a blank name, a null abs, or no DOV entry; the stored Nazev is not
        /// trimmed.
        /// </summary>
        private bool JeCelodenniCinnostDovolena(string nazevCinnosti)
        {
            if (string.IsNullOrWhiteSpace(nazevCinnosti) || abs == null)
            {
                return false;
            }
            var dov = abs.FirstOrDefault(x => x.Kod == "DOV");
            return dov != null && string.Equals(dov.Nazev, nazevCinnosti.Trim(),
                StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns false without touching the database when no user is set. Otherwise it opens a
        /// session named dochazka and lets BLDochazka decide for the current user and day.
        /// </summary>
        private bool JeDenKrytSchvalenouDovolenou(DateTime den)
        {
            int uzivOid = uzivatel?.Oid ?? 0;
            if (uzivOid <= 0)
            {
                return false;
            }
            using (var bdt = SupervisorCore.GetTSSession("dochazka"))
            {
                return BLDochazka.JeDenKrytSchvalenouDovolenou(bdt, uzivOid, den);
            }
        }

        /// <summary>
        /// Odstraní celodenní činnost. Den krytý schválenou dovolenou nezruší.
        /// </summary>
        private async void zrusitabsenci(object sender, EventArgs e)
        {
            // With more than one row selected, every selected row is taken; otherwise only the
            // focused row. Handles that do not resolve to a PracovniSmenaNast, such as group rows,
            // are dropped.
            var radky = gridView2.SelectedRowsCount > 1
                ? gridView2.GetSelectedRows().Select(h => gridView2.GetRow(h) as PracovniSmenaNast).Where(x => x != null).ToArray()
                : new[] { gridView2.GetFocusedRow() as PracovniSmenaNast }.Where(x => x != null).ToArray();
            if (radky.Any())
            {
                // One data space holds every changed shift, so they are all saved together by a
                // single Save.
                using (var bd = new DatovyProstor<PracovniSmena>())
                {
                    var zmeneno = false;
                    var blokovano = false;
                    foreach (var selected in radky)
                    {
                        // Each shift is reloaded by SmenaOid so the check and the change apply to
                        // the stored object, not to the grid copy.
                        var v = await bd.Session.GetObjectByKeyAsync<PracovniSmena>(selected.SmenaOid);
                        if (v.CelodenniAbsence != null)
                        {
                            // Shifts covered by approved vacation are left as they are and only
                            // flagged. Each other shift with a whole-day activity has
                            // GenerujVykazAbsence called on it with true.
                            if (BLDochazka.JeCelodenniAbsenceSchvalenaDovolena(v))
                            {
                                blokovano = true;
                                continue;
                            }
                            new BLDochazka().GenerujVykazAbsence(v, v.CelodenniAbsence, true);
                            zmeneno = true;
                        }
                    }
                    // The warning is shown once, whatever the number of blocked rows, and before
                    // any save. In a mixed selection the other rows are still saved.
                    if (blokovano)
                    {
                        SupervisorCore.ShowDialogMessage(
                            "Den kryje schválená dovolená. Nejdřív ji v kalendáři dovolených přepněte do stavu Plán, pak ji lze zrušit.",
                            "");
                    }
                    // Nothing is saved or reloaded unless at least one shift changed. A failed
                    // save is logged and the grid is not reloaded.
                    if (zmeneno)
                    {
                        if (!bd.Save(true))
                        {
                            SupervisorCore.LogException(bd.Exception);
                            return;
                        }
                        await LoadUzivatele(false);
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates only the focused shift. It sets both recalculation flags and forces
        /// validation, and the save applies them. After a successful save, onUzivatelChanged
        /// refreshes the views; a failed save is only logged.
        /// </summary>
        private async void aktualizovatabsenci(object sender, EventArgs e)
        {
            var selected = gridView2.GetFocusedRow() as PracovniSmenaNast;
            if (selected != null)
            {
                using (var bd = new DatovyProstor<PracovniSmena>())
                {
                    var v = await bd.Session.GetObjectByKeyAsync<PracovniSmena>(selected.SmenaOid);
                    v.PrepocistDochazku = true;
                    v.PrepocistVykazanouPraci = true;
                    v.ForceObjectValidation();
                    if (!bd.Save(true))
                    {
                        SupervisorCore.LogException(bd.Exception);
                        return;
                    }
                    await onUzivatelChanged();
                }
            }
        }

        private void Mi_Click(object sender, EventArgs e)
        {
        }

        #region SignalrHandlers

        /// <summary>
        /// The SignalR subscription is attached only after StartAsync completes. Loading users is
        /// skipped in the designer, but the client is started there as well.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Mesic = DateTime.Today;

            simpleLabelItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            simpleLabelItem1.MinSize = new Size(0, layoutControlGroup2.MinSize.Height);
            simpleLabelItem1.MaxSize = new Size(0, layoutControlGroup2.MinSize.Height);
            if (!DesignMode)
            {
                await LoadUzivatele(false);
            }
            await SignalRClient.StartAsync();
            SignalRClient.ZmenaDochazky += SignalRClient_ZmenaDochazky;
        }

        /// <summary>
        /// The notification can arrive off the UI thread, so the work is posted with BeginInvoke.
        /// If the control has no window handle yet, the notification is dropped.
        /// </summary>
        private async void SignalRClient_ZmenaDochazky(int[] oids)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new System.Action(async () =>
                {
                    // A reload happens only if gridView2 currently shows a non-empty
                    // PracovniSmenaNast array. The argument is true when none of the changed Oids
                    // is among the shown shifts. For example, oids {5, 9} against shown shifts {1,
                    // 2, 9} intersect on 9, so LoadUzivatele(false) is called.
                    if (oids.Any())
                    {
                        PracovniSmenaNast[] smeny = gridView2.DataSource as PracovniSmenaNast[];
                        if (smeny != null && smeny.Any())
                        {
                            await LoadUzivatele(!oids.Intersect(smeny.Select(x => x.SmenaOid)).Any());
                        }
                    }
                }));
            }
        }

        #endregion SignalrHandlers

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Fills Absence on each user in the user grid for the month in Mesic. The database query
        /// runs on the thread pool with its own session. The await resumes on the UI context, so
        /// the properties are set and the grid refreshed there.
        /// </summary>
        private async Task nactiabsenci()
        {
            if (absenceloading)
            {
                return;
            }
            absenceloading = true;
            try
            {
                var a = gridControl1.DataSource;
                if (a is System.Collections.ObjectModel.ObservableCollection<UzivatelDochazkyNast> zams)
                {
                    var udaje = await Task.Run(async () =>
                    {
                        using (var bdd = SupervisorCore.GetSession())
                        {
                            var zct = await BLDochazka.NactiZamestnanceAsync(bdd, zams.Select(x => x.Oid).ToArray());
                            // The result is keyed by user Oid. Users with no entry keep whatever
                            // Absence value they already had.
                            return BLDochazka.NactiPrehledAbsenceZamestnancu2(bdd, zct, Mesic);
                        }
                    });
                    foreach (var item in zams)
                    {
                        string val;
                        if (udaje.TryGetValue(item.Oid, out val))
                        {
                            item.Absence = val;
                        }
                    }
                    // A refresh is needed so gridView1 repaints the new values.
                    gridView1.RefreshData();
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            // Cleared after the catch as well, so a failed load does not block later calls.
            absenceloading = false;
        }

        /// <summary>
        /// Clears the detail grids and the summary editors and disables the plan-vacation button.
        /// textEditPrevest is set to 0 instead of null.
        /// </summary>
        private void nulluzivatele()
        {
            gridControl3.DataSource = null;
            gridControl4.DataSource = null;

            textEditDovolenaCelkem.EditValue = null;
            textEditDovolenaCerpana.EditValue = null;
            textEditDovKalendarNaplanovano.EditValue = null;
            textEditDovKalendarSchvaleno.EditValue = null;
            textEditDovKalendarNarok.EditValue = null;
            simpleButtonNaplanovatDovolenou.Enabled = false;
            textEditFond.EditValue = null;
            textEditNadpracovano.EditValue = null;
            textEditPrevedeno.EditValue = null;
            textEditPrevest.EditValue = 0;
            textEditVykazano.EditValue = null;
            textEditEvidovano.EditValue = null;
            textEditFond.EditValue = null;
        }

        /// <summary>
        /// Designer-created components; each one is instantiated and laid out in
        /// InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private GridColumn colJmeno;
        private GridColumn colJeKonec;
        private GridColumn colPoznamka;
        private GridColumn colPritomen;
        private GridColumn colPredpokladNavratu;
        private DevExpress.XtraGrid.GridControl gridControl2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private GridColumn colDatum;
        private GridColumn colVykazano;
        private GridColumn colDenniFond;
        private GridColumn colAbsence;
        private DevExpress.XtraGrid.GridControl gridControl4;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView4;
        private DevExpress.XtraGrid.GridControl gridControl3;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private GridColumn colHodin;
        private GridColumn colDoba;
        private GridColumn colPoznamka1;
        private GridColumn colPrace;
        private GridColumn colZakazka;
        private GridColumn colCas;
        private GridColumn colDuvod;
        private GridColumn colJeOdchod;
        private DevExpress.XtraEditors.DateEdit dateEdit1;
        private GridColumn colStredisko;
        private GridColumn colEvidovano;
        private GridColumn colPrestavka;
        private GridColumn colPoznamka2;
        private GridColumn colTyp;
        private DevExpress.XtraEditors.TextEdit textEditPrevedeno;
        private DevExpress.XtraEditors.TextEdit textEditNadpracovano;
        private DevExpress.XtraEditors.TextEdit textEditDovolenaCerpana;
        private DevExpress.XtraEditors.TextEdit textEditDovolenaCelkem;
        private DevExpress.XtraEditors.TextEdit textEditFond;
        private DevExpress.XtraEditors.TextEdit textEditEvidovano;
        private DevExpress.XtraEditors.TextEdit textEditVykazano;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton4;
        /// <summary>
        /// Gets its data from this control through IPrubehSmenyProvider.
        /// </summary>
        private PrubehSmenyGaugeControl prubehSmenyGaugeControl1;
        private GridColumn colSemafor;
        private DevExpress.XtraEditors.TextEdit textEditPrestavky;
        private DevExpress.XtraEditors.TextEdit textEditDovPlan;
        private DevExpress.XtraEditors.TextEdit textEditDovKalendarNaplanovano;
        private DevExpress.XtraEditors.TextEdit textEditDovKalendarSchvaleno;
        private DevExpress.XtraEditors.TextEdit textEditDovKalendarNarok;
        private DevExpress.XtraEditors.TextEdit textEditDovolenaZbyva;
        /// <summary>
        /// Disabled by nulluzivatele whenever the user details are cleared.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton simpleButtonNaplanovatDovolenou;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupPlanKalendar;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDovKalendarNaplanovano;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDovKalendarSchvaleno;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDovKalendarNarok;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemNaplanovatDovolenou;
        private DevExpress.XtraEditors.ButtonEdit textEditKPrevodu;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private GridColumn colvikend;
        private GridColumn colnadvykazano;
        private GridColumn colnaddochazka;
        private GridColumn colexistujeabsence;
        private GridColumn colJeKonec1;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;
        /// <summary>
        /// Gets its data from prubehmesice, that is, from the value held in prubehmesicehodnoty.
        /// </summary>
        private PrubehSmenyGaugeControl prubehSmenyGaugeControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private GridColumn colPopis;
        private GridColumn colSemafor1;
        private DevExpress.Utils.Animation.TransitionManager transitionManager1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem1;
        private DevExpress.XtraLayout.SplitterItem splitterItem2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraLayout.SplitterItem splitterItem5;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem2;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem3;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.SplitterItem splitterItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.SplitterItem splitterItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem6;
        private GridColumn colSaldo;
        private GridColumn colSaldoHours;
        private GridColumn colSaldoSalda;
        /// <summary>
        /// Reset to 0 by nulluzivatele, unlike the other summary editors, which are reset to null.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit textEditPrevest;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
    }
}
