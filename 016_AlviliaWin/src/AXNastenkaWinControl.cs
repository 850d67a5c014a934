/*
 * Shows a dashboard in a DevExpress DashboardViewer, built from the XML layout of the attached
 * AXNastenkaControl component (exposed as Nastenka). When the control becomes visible, it loads
 * that layout and asks a server API whether the dashboard's extract (.dat) or JSON data files have
 * changed, by comparing MD5 hashes. If they have, it may download the files into the common
 * "Dashboards" data folder, reload the dashboard, apply the component's "filtr" parameters and
 * swap it into the viewer. The local file name pattern {DatabaseName}_{Title}_{DataSourceName} is
 * rebuilt the same way in ConfigureDataConnection, IsNewDashboardAsync and StahniNastenkuAsync,
 * and all three must agree. Request events from the component drive refresh, server-side
 * regeneration, the parameter form and the designer. Grid clicks and item double-clicks open the
 * underlying records or a drill-down grid whose layout is stored through Serializace.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWin;
using DevExpress.DashboardWin.Native;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Json;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraVerticalGrid;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win.Nastenka;
using DevExpress.XtraEditors.Controls;

namespace Alvilia.Win
{
    /// <summary>
    /// Hosts one DashboardViewer and owns whichever dashboard is currently assigned to it,
    /// disposing the old one whenever it is replaced and the current one in Dispose.
    /// </summary>
    public class AXNastenkaWinControl : Torravio.Win.AXControlControl
    {
        /// <summary>
        /// Count of live controls across all instances, raised in the constructor and lowered in
        /// Dispose, always under locks.
        /// </summary>
        private static int Instances = 0;
        /// <summary>
        /// Shared lock object for Instances, because controls may be created and disposed
        /// independently.
        /// </summary>
        private static object locks = new object();
        /// <summary>
        /// Set while AktualizujNastenkyAsync is running from a regeneration request; a second
        /// request that arrives meanwhile gets a message and returns instead of calling the server
        /// again.
        /// </summary>
        private bool _generujeSeNovaTabulka;
        /// <summary>
        /// Set by Aktivuj when the window handle does not exist yet, so CreateHandle can replay
        /// activation once BeginInvoke becomes usable.
        /// </summary>
        bool aktivuj;
        public IAXSerialization AktivniNastenka;
        /// <summary>
        /// Wires all viewer events before any dashboard is assigned, so the first dashboard already
        /// gets its data connections configured and its item controls hooked.
        /// </summary>
        public AXNastenkaWinControl()
        {
            InitializeComponent();
            dashboardViewer1.DataLoading += dashboardViewer1_DataLoading;
            dashboardViewer1.ConfigureDataConnection += DashboardViewer1_ConfigureDataConnection;
            dashboardViewer1.DrillDownPerformed += dashboardViewer1_DrillDownPerformed;
            dashboardViewer1.DashboardItemClick += dashboardViewer1_DashboardItemClick;
            dashboardViewer1.DashboardItemDoubleClick += dashboardViewer1_DashboardItemDoubleClick;
            dashboardViewer1.DashboardItemVisualInteractivity += dashboardViewer1_DashboardItemVisualInteractivity;
            dashboardViewer1.ConfigureDataConnection += DashboardViewer1_ConfigureDataConnection;
            dashboardViewer1.DashboardItemControlCreated += DashboardViewer1_DashboardItemControlCreated;
            dashboardViewer1.DashboardItemControlUpdated += DashboardViewer1_DashboardItemControlUpdated;
            dashboardViewer1.DashboardItemBeforeControlDisposed += DashboardDesigner1_DashboardItemBeforeControlDisposed;
            dashboardViewer1.PopupMenuShowing += DashboardViewer1_PopupMenuShowing;
            // With AsyncMode the viewer processes data off the UI thread, so item controls can be
            // created or updated after the dashboard has been assigned.
            dashboardViewer1.AsyncMode = true;
            // Instances is static, so the increment is locked against controls being created or
            // disposed at the same time.
            lock (locks)
            {
                Instances++;
            }
        }
        /// <summary>
        /// Builds new menu items each time the menu opens. The export item is added for everyone,
        /// and the Designer item only when the logged-in user's role has PravoSpravce.
        /// </summary>
        private void DashboardViewer1_PopupMenuShowing(object sender, DashboardPopupMenuShowingEventArgs e)
        {
            BarButtonItem m = new BarButtonItem();
            m.Caption = "Fast export to excel";
            BarButtonItem d = m;
            d.ItemClick += ExportToExcelClick;
            e.Menu.AddItem(d);
            if (Alvilia.Aplikace.Role.RolePrihlasenehouzivatele.PravoSpravce)
            {
                BarButtonItem m2 = new BarButtonItem();
                m2.Caption = "Designer";
                d = m2;
                d.ItemClick += M_ItemClick;
                e.Menu.AddItem(d);
            }

        }

        /// <summary>
        /// Opens the component's designer; with no component attached, the null-conditional call
        /// does nothing.
        /// </summary>
        private void M_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Nastenka?.ZobrazDesigner();
        }

        private void ExportToExcelClick(object sender, ItemClickEventArgs e)
        {
            var nastenka = this.Nastenka;
        }

        /// <summary>
        /// Refits pivot columns after each data update, not only at creation, so re-bound data is
        /// still sized to its content.
        /// </summary>
        private void DashboardViewer1_DashboardItemControlUpdated(object sender, DashboardItemControlEventArgs e)
        {
            if (e.PivotGridControl != null)
                e.PivotGridControl.BestFit();
        }

        /// <summary>
        /// The grid Click subscription added here is removed in
        /// DashboardDesigner1_DashboardItemBeforeControlDisposed, so the two handlers must stay
        /// paired.
        /// </summary>
        private void DashboardViewer1_DashboardItemControlCreated(object sender, DashboardItemControlEventArgs e)
        {
            if (e.PivotGridControl != null)
                e.PivotGridControl.BestFit();

            if (e.GridControl != null)
            {
                e.GridControl.Click += GridControl_Click;
            }
        }

        /// <summary>
        /// Redirects extract data sources to a local file in the common "Dashboards" folder.
        /// Example: database "Db1", title "Sales", extract source "Ext" gives Db1_Sales_Ext.dat,
        /// the same file StahniNastenkuAsync writes. Only the dashboard's first extract data source
        /// is used to build the name.
        /// </summary>
        private void DashboardViewer1_ConfigureDataConnection(object sender, DashboardConfigureDataConnectionEventArgs e)
        {
            if (e.ConnectionParameters is ExtractDataSourceConnectionParameters extractParams)
            {
                var nastenkyDir = SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards");
                var fileName = $"{SupervisorCore.DatabaseName}_{dashboardViewer1.Dashboard?.Title.Text}_{(dashboardViewer1.Dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault())?.Name}.dat";
                extractParams.FileName = Path.Combine(nastenkyDir.FullName, fileName);
            }

            // Uses the same naming for the parameters used when an extract is rebuilt, so the
            // rebuilt file lands where the viewer later reads it.
            if (e.ConnectionParameters is UpdateExtractDataSourceConnectionParameters updateParams)
            {
                var nastenkyDir = SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards");
                var fileName = $"{SupervisorCore.DatabaseName}_{dashboardViewer1.Dashboard?.Title.Text}_{(dashboardViewer1.Dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault())?.Name}.dat";
                updateParams.FileName = Path.Combine(nastenkyDir.FullName, fileName);
            }

            // For SQL Server Express only, the user, password and database name are taken from
            // SupervisorCore and override what the dashboard XML holds; other database types keep
            // their stored connection settings.
            if (e.ConnectionParameters is MsSqlConnectionParameters msParams && SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.SQLServerExpress)
            {
                msParams.UserName = SupervisorCore.DatabaseUserName;
                msParams.Password = SupervisorCore.DatabasePassword;
                msParams.DatabaseName = SupervisorCore.DatabaseName;
            }
        }


        /// <summary>
        /// Aktivuj defers itself through CreateHandle when no handle exists yet, so calling it here
        /// is valid at any point.
        /// </summary>
        public override void AfterShown()
        {
            Aktivuj();
        }

        /// <summary>
        /// Registers the control type with DataFieldsColl once, before the first instance is
        /// created.
        /// </summary>
        static AXNastenkaWinControl()
        {
            Torravio.Framework.Application.DataFieldsColl.RegisterAXControl(typeof(AXNastenkaWinControl));
        }
        /// <summary>
        /// Removes the four handlers that AfterComponentSet added, so a component being replaced no
        /// longer sends requests into this control.
        /// </summary>
        protected override void BeforeComponentSet(Torravio.Framework.Application.AXControl oldComponent)
        {
            if (Nastenka != null)
            {
                Nastenka.PozadavekNaDesigner -= Nastenka_PozadavekNaDesigner;
                Nastenka.PozadavekNaParametry -= Nastenka_PozadavekNaParametry;
                Nastenka.PozadavekNaAktualizaci -= Nastenka_PozadavekNaAktualizaci;
                Nastenka.PozadavekNaAktualizaciZdrojeDat -= Nastenka_PozadavekNaAktualizaciZdrojeDat;
            }
            base.BeforeComponentSet(oldComponent);
        }

        /// <summary>
        /// Calls the base first, so Nastenka already returns the new component before its four
        /// request events are subscribed.
        /// </summary>
        protected override void AfterComponentSet(Torravio.Framework.Application.AXControl newcomponent)
        {
            base.AfterComponentSet(newcomponent);
            if (Nastenka != null)
            {
                Nastenka.PozadavekNaDesigner += Nastenka_PozadavekNaDesigner;
                Nastenka.PozadavekNaParametry += Nastenka_PozadavekNaParametry;
                Nastenka.PozadavekNaAktualizaci += Nastenka_PozadavekNaAktualizaci;
                Nastenka.PozadavekNaAktualizaciZdrojeDat += Nastenka_PozadavekNaAktualizaciZdrojeDat;
            }
            UpdateControl();
        }


        /// <summary>
        /// Manual refresh, run as an async void handler, so every failure has to be caught here. It
        /// first refills every SQL data source; a fill failure is only logged as a warning. It then
        /// fetches any newer file data through StahniNastenkuAsync and swaps the result in. The old
        /// dashboard's data sources are disposed first, then the dashboard itself, before the new
        /// one is assigned.
        /// </summary>
        private async void Nastenka_PozadavekNaAktualizaci(object sender, EventArgs e)
        {
            try
            {
                if (this.dashboardViewer1 != null)
                {
                    try
                    {
                        this.dashboardViewer1.Dashboard?.DataSources.ForEach(x =>
                        {
                            if (x is DashboardSqlDataSource sq)
                            {
                                sq.Fill();
                            }
                        });
                    }
                    catch (Exception fillEx)
                    {
                        SupervisorCore.LogException(fillEx, LogSeverityEnum.Warning);
                    }
                    SupervisorCore.ShowWaitWindow();
                    // StahniNastenkuAsync returns the instance it was given unless it downloaded
                    // something, in which case it returns a freshly loaded dashboard; the
                    // reference comparison below decides whether a swap is needed.
                    var dashboard = await StahniNastenkuAsync(dashboardViewer1.Dashboard as KlasikDashboard);
                    if (this.dashboardViewer1.Dashboard != dashboard)
                    {
                        dashboard = this.SetDashboardParams(dashboard);                        
                        dashboardViewer1.Dashboard?.DataSources.ForEach(x => ((IDisposable)x).Dispose());
                        ((IDisposable)dashboardViewer1.Dashboard)?.Dispose();
                        dashboardViewer1.Dashboard = dashboard;
                        dashboardViewer1.Visible = true;
                    }
                    SupervisorCore.HideWaitForm();
                }
            }
            catch (Exception p1)
            {
                // Hides the wait window even on failure, because the success path's HideWaitForm
                // is skipped when an exception is thrown.
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessage("Soubor se nepodarilo stahnout " + p1.Message);
                Console.WriteLine(p1);
            }
        }

        /// <summary>
        /// Asks the server to regenerate the data files. The finally block clears
        /// _generujeSeNovaTabulka even when the call fails, so a later request can start again.
        /// </summary>
        private async void Nastenka_PozadavekNaAktualizaciZdrojeDat(object sender, EventArgs e)
        {
            if (dashboardViewer1 != null)
            {
                if (_generujeSeNovaTabulka)
                {
                    SupervisorCore.ShowDialogMessage("Soubor se právě generuje");
                    return;
                }
                try
                {
                    _generujeSeNovaTabulka = true;
                    SupervisorCore.ShowDialogMessage("Zkusíme vygenerovat soubor");
                    await AktualizujNastenkyAsync();
                    SupervisorCore.ShowDialogMessage("Soubor byl vygenerován");
                }
                catch (Exception p1)
                {

                    SupervisorCore.ShowDialogMessage("Soubor se nepodarilo vygenerovat " + p1.Message);
                    Console.WriteLine(p1);
                }
                finally
                {
                    _generujeSeNovaTabulka = false;
                }
            }
        }

        /// <summary>
        /// Opens the viewer's built-in dialog for editing the current dashboard parameters.
        /// </summary>
        private void Nastenka_PozadavekNaParametry(object sender, EventArgs e)
        {
            if (dashboardViewer1 != null)
            {
                dashboardViewer1.ShowDashboardParametersForm();
            }
        }

        /// <summary>
        /// Shows NastenkaDesigner modally for the current component; the using block disposes the
        /// form once the dialog closes.
        /// </summary>
        private void Nastenka_PozadavekNaDesigner(object sender, EventArgs e)
        {
            if (dashboardViewer1 != null)
            {
                using (NastenkaDesigner frm = new NastenkaDesigner())
                {
                    frm.Nacti(this.Nastenka);
                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Null when no component is attached or the attached component is not an
        /// AXNastenkaControl; callers guard with null checks or the null-conditional operator.
        /// </summary>
        public AXNastenkaControl Nastenka { get => this.AXComponent as AXNastenkaControl; }
        private void UpdateControl()
        {
            var nastenka = this.Nastenka;
        }

        /// <summary>
        /// Detaches the Click handler that DashboardViewer1_DashboardItemControlCreated attached to
        /// the grid control being disposed.
        /// </summary>
        private void DashboardDesigner1_DashboardItemBeforeControlDisposed(object sender, DashboardItemControlEventArgs e)
        {
            if (e.GridControl != null)
            {
                e.GridControl.Click -= GridControl_Click;
            }
        }

        /// <summary>
        /// Opens a record from a dashboard hyperlink cell. Example: cell value "&lt;href=42
        /// faktura&gt;Open" splits on "&lt;href=" and "&gt;" into "42 faktura" and "Open". The
        /// first part splits on space into ["42","faktura"], so the code "faktura" selects the data
        /// type and 42 is the record id. Values starting with "&lt;href=http" (any case) return
        /// before Handled is set, so the grid's own link handling runs.
        /// </summary>
        private void GridControl_Click(object sender, EventArgs e)
        {
            // Hard cast: the grid is expected to pass DXMouseEventArgs, which carries the click
            // location and the Handled flag.
            var ev = (DXMouseEventArgs)e;
            var view = (sender as GridControl).MainView as GridView;
            var hit = view.CalcHitInfo(ev.Location);
            if (hit.InRowCell && hit.Column.ColumnEdit is DashboardGridRepositoryItemHyperlinkEdit)
            {
                var val = view.GetRowCellValue(hit.RowHandle, hit.Column) as string;
                if (val?.ToLower().StartsWith("<href=http") == true)
                {
                    return;
                }
                ev.Handled = true;
                string[] url = val?.Split(new string[] { "<href=", ">" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Split(' ');
                // Exactly two parts are required; a non-numeric first part makes Convert.ToInt32
                // throw.
                if (url?.Length == 2)
                {
                    // Only Kod is lowercased before comparing, so the code written in the cell
                    // must already be lowercase to match.
                    var dinfo = SupervisorKlasikCore.DejDataInfos().FirstOrDefault(x => x.Kod?.ToLower() == url[1])?.ObjectDataType;
                    if (dinfo != null)
                    {
                        ChovaniAplikace.ZobrazData(dinfo, Convert.ToInt32(url[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Opens the drill-down grid for the item's "drilldown" custom property; a blank value
        /// means the item has no drill-down. The modal grid shows the rows behind the clicked
        /// element. A layout stored under that name and the dashboard title decides which columns
        /// are visible, and on close the layout is written back.
        /// </summary>
        private void dashboardViewer1_DashboardItemDoubleClick(object sender, DashboardItemMouseActionEventArgs e)
        {
            var name = dashboardViewer1.Dashboard.Items[e.DashboardItemName].CustomProperties.GetValue("drilldown");
            if (!string.IsNullOrWhiteSpace(name))
            {
                using (XtraForm f = new XtraForm())
                {

                    var grid = new DevExpress.XtraGrid.GridControl();
                    grid.Dock = DockStyle.Fill;
                    f.Controls.Add(grid);

                    var view = grid.CreateView(nameof(GridView)) as GridView;
                    grid.MainView = view;
                    view.PopupMenuShowing += View_PopupMenuShowing;
                    view.OptionsLayout.StoreFormatRules = true;
                    view.OptionsLayout.StoreAllOptions = true; //Store appearance settings
                    view.OptionsLayout.Columns.StoreAllOptions = true; //Store column appearance settings
                    view.OptionsLayout.Columns.AddNewColumns = true; //Enable new columns to be added 
                    view.OptionsLayout.Columns.RemoveOldColumns = true; //Clear old columns when restore layout

                    // Passing every data member of the clicked element returns all underlying rows
                    // that make up that element.
                    grid.DataSource = e.GetUnderlyingData(e.Data.GetDataMembers());
                    grid.ForceInitialize();
                    view.PopulateColumns();
                    // Every column starts hidden, with its field name as caption, so only columns
                    // re-shown by a stored layout appear; with no stored layout, no column is
                    // visible at first.
                    foreach (GridColumn item in view.Columns)
                    {
                        item.Visible = false;
                        item.Caption = item.FieldName;
                    }

                    // Entries are stored per drill-down name and further filtered by dashboard
                    // title, so two dashboards using the same drill-down name keep separate
                    // layouts.
                    var s = Serializace.Query("Nastenka", name).FirstOrDefault(s => s.Name == dashboardViewer1.Dashboard.Title.Text);
                    if (s != null)
                    {
                        try
                        {
                            // Tries the stored bytes as a plain layout first; if restoring throws
                            // for any reason, the bytes are treated as compressed and decompressed
                            // before a second attempt.
                            using (MemoryStream ms = new MemoryStream(s.XML))
                            {
                                grid.FocusedView.RestoreLayoutFromStream(ms);
                            }
                        }
                        catch
                        {
                            using (var ms = s.XML.Decompress())
                            {
                                grid.FocusedView.RestoreLayoutFromStream(ms);
                            }
                        }
                    }

                    // A column gets a clickable hyperlink editor when a companion column named
                    // "<FieldName>_guid" exists, compared case-insensitively; for example
                    // "Zakaznik" pairs with "zakaznik_GUID".
                    foreach (GridColumn item in view.Columns)
                    {
                        var urlcolumnname = $"{item.FieldName}_guid";
                        if (view.Columns.Any(x => x.FieldName?.ToLower() == urlcolumnname.ToLower()))
                        {
                            var rep = new RepositoryItemHyperLinkEdit();
                            rep.TextEditStyle = TextEditStyles.HideTextEditor;
                            item.ColumnEdit = rep;
                            rep.Click += Hyper_Click;
                        }
                    }

                    // Saving happens on close. ZacniSledovatZmeny is called before the entry is
                    // changed. A missing entry is created and added to CacheSerializaci, so the
                    // same closure reuses it on later closes. The layout is saved uncompressed,
                    // which the first restore attempt reads directly.
                    f.FormClosing += (x, y) =>
                    {
                        Serializace.ZacniSledovatZmeny();
                        if (s == null)
                        {
                            s = Serializace.DejNovouSerializaciObjektu(dashboardViewer1.Dashboard.Title.Text, "Nastenka", name);
                            Serializace.CacheSerializaci.Add(s);
                        }
                        using (MemoryStream ms = new MemoryStream())
                        {
                            grid.FocusedView.SaveLayoutToStream(ms);
                            s.XML = ms.ToArray();
                        }
                        Serializace.Ulozit();

                    };
                    f.StartPosition = FormStartPosition.CenterParent;
                    // The dialog is 70% of this control's size and is centered over the form that
                    // owns the control.
                    f.Size = base.Size.MultiplyBy(0.7);
                    f.ShowDialog(base.FindForm());
                }
            }
        }

        /// <summary>
        /// Opens the record behind a drill-down hyperlink. It hit-tests the cursor to find the
        /// clicked column, reads its "_guid" companion value from the focused row, and accepts
        /// either a Guid or a string that parses as one; anything else throws. The GUID is resolved
        /// through AXGUID to a data type, and that type is queried for the Oid of the object
        /// carrying the GUID.
        /// </summary>
        private void Hyper_Click(object sender, EventArgs e)
        {
            if (sender is HyperLinkEdit hl)
            {
                var grid = hl.FindForm()?.Controls.OfType<DevExpress.XtraGrid.GridControl>().FirstOrDefault();
                var view = grid?.FocusedView as GridView;
                if (view != null)
                {
                    var hit = view.CalcHitInfo(grid.PointToClient(Cursor.Position));
                    var urlcolumnname = $"{hit.Column?.FieldName}_guid";
                    if (urlcolumnname != null)
                    {
                        var c = view.Columns.FirstOrDefault(x => x.FieldName?.ToLower() == urlcolumnname.ToLower());
                        if (c != null)
                        {
                            Guid guid;
                            var obj = view.GetRowCellValue(view.FocusedRowHandle, c);
                            if (obj is Guid)
                            {
                                guid = (Guid)obj;
                            }
                            else
                            {
                                var st = obj as string;
                                if (st == null || !Guid.TryParse(st, out guid))
                                    throw new Exception("Nesprávný formát sloupce s Guid");
                            }
                            using (Session sess = SupervisorCore.GetSession())
                            {
                                // If no AXGUID row matches, FirstOrDefault yields 0 for the
                                // DataInfo Oid, and the method returns when no type comes back.
                                var type = SupervisorKlasikCore.DejTypDat(sess.Query<AXGUID>().Where(x => x.GUID == guid).Select(x => x.DataInfo.Oid).FirstOrDefault());
                                if (type == null)
                                    return;
                                var classinfo = sess.GetClassInfo(type);
                                // Selects only the Oid column of objects whose GUID.GUID equals
                                // the value, limited to one row.
                                var props = sess.SelectData(classinfo, new DevExpress.Data.Filtering.CriteriaOperatorCollection { DevExpress.Data.Filtering.CriteriaOperator.Parse("Oid") }, new DevExpress.Data.Filtering.BinaryOperator("GUID.GUID", guid), true, 1, null);
                                if (type != null && props.Count == 1)
                                {
                                    ChovaniAplikace.ZobrazData(type, props[0][0]);
                                }
                            }
                        }
                    }
                }
            }
        }
        private void View_HyperlinkClick(object sender, GridHyperlinkClickEventArgs e)
        {
        }
        /// <summary>
        /// Adds a "Nastavit" item tagged with the column under the cursor or, when there is none,
        /// with the view that raised the event.
        /// </summary>
        private void View_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            var item = new DXMenuItem("Nastavit");
            item.Click += Item_Click;
            item.Tag = (e.HitInfo.Column ?? sender);
            e.Menu.Items.Add(item);
        }

        /// <summary>
        /// Edits the tagged column or view directly in a property grid. Changes apply immediately
        /// and are kept by the layout saved when the drill-down form closes.
        /// </summary>
        private void Item_Click(object sender, EventArgs e)
        {
            using (XtraForm f = new XtraForm())
            {
                var pg = new PropertyGridControl();
                pg.Dock = DockStyle.Fill;
                pg.SelectedObject = (sender as DXMenuItem).Tag;
                f.Controls.Add(pg);
                f.Size = new System.Drawing.Size(500, 1000);
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the data type and object id from the first row of the underlying data, or null.
        /// Both "Oid" and "DataInfoOid" columns must exist (a count of 2) and both values must be
        /// positive. Example: Oid 15 and DataInfoOid 3 give (DejTypDat(3), 15). The casts throw if
        /// the values are not boxed ints.
        /// </summary>
        public Tuple<Type, int> JdeOdskocit(string itemName, DashboardUnderlyingDataRow value, bool loadOid = true)
        {
            if (value != null)
            {
                if (value.DataSet.GetColumnNames().Count(x => x == "Oid" || x == "DataInfoOid") == 2)
                {
                    int oidz = (int)value.DataSet.GetValue(0, "Oid");
                    int datainfooid = (int)value.DataSet.GetValue(0, "DataInfoOid");
                    if (datainfooid > 0 && oidz > 0)
                    {
                        var type = SupervisorKlasikCore.DejTypDat(datainfooid);
                        return new Tuple<Type, int>(type, oidz);

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns on highlighting for every item, whatever kind of interaction it raises.
        /// </summary>
        private void dashboardViewer1_DashboardItemVisualInteractivity(object sender, DashboardItemVisualInteractivityEventArgs e)
        {
            e.EnableHighlighting = true;
        }

        private void dashboardViewer1_DashboardItemClick(object sender, DashboardItemMouseActionEventArgs e)
        {
        }

        private void dashboardViewer1_DrillDownPerformed(object sender, DrillActionEventArgs e)
        {
        }

        private void dashboardViewer1_DataLoading(object sender, DataLoadingEventArgs e)
        {
        }
        /// <summary>
        /// Replays an activation that was requested before the handle existed, since Aktivuj needs
        /// the handle for BeginInvoke.
        /// </summary>
        protected override void CreateHandle()
        {
            base.CreateHandle();
            if (aktivuj)
            {
                Aktivuj();
            }
        }

        /// <summary>
        /// Builds a new dashboard from the component's XML layout on every call; the caller owns it
        /// and must dispose it and its data sources.
        /// </summary>
        private KlasikDashboard LoadDashboard()
        {
            var dashboard = new KlasikDashboard();
            dashboard.Load(this.Nastenka?.XmlLayout);
            return dashboard;
        }

        /// <summary>
        /// Copies each value from Nastenka.Pars["filtr"] onto the dashboard parameter with the same
        /// name. Names with no match are ignored, nothing happens if the entry is not a
        /// NamedParameter array, and the same instance is returned. Requires Nastenka to be
        /// non-null.
        /// </summary>
        private KlasikDashboard SetDashboardParams(KlasikDashboard dashboard)
        {
            var dashboardpars = this.Nastenka.Pars["filtr"] as NamedParameter[];
            if (dashboardpars != null)
            {
                foreach (var par in dashboardpars)
                {
                    var dspar = dashboard.Parameters.FirstOrDefault(x => x.Name == par.Name);
                    if (dspar != null)
                    {
                        dspar.Value = par.Value;
                    }
                }
            }
            return dashboard;
        }
        /// <summary>
        /// Without a handle, it hides the viewer and sets the flag that CreateHandle replays. With
        /// a handle, it posts the work through BeginInvoke so it runs on the UI thread after the
        /// current message. It shows an overlay, loads the layout, asks the server about new data
        /// and, if the user agrees, downloads it. The result is then swapped into the viewer.
        /// </summary>
        public void Aktivuj()
        {
            if (!this.IsHandleCreated)
            {
                this.dashboardViewer1.Visible = false;
                aktivuj = true;
                return;
            }
            else
            {
                // The async lambda runs as async void, so the catch below is the only place its
                // exceptions are handled.
                this.BeginInvoke(new MethodInvoker(async () =>
                {
                    IOverlaySplashScreenHandle gif = null;
                    KlasikDashboard dashboard = null;
                    try
                    {
                        if (!this.IsDisposed && this.dashboardViewer1 != null && !this.dashboardViewer1.IsDisposed)
                        {
                            gif = SplashScreenManager.ShowOverlayForm(this);
                            dashboardViewer1.Visible = true;
                            dashboard = LoadDashboard();

                            // Besides checking the server, IsNewDashboardAsync points the extract
                            // data source at its local file.
                            var isnew = await this.IsNewDashboardAsync(dashboard);
                            if (isnew &&
                                SupervisorCore.ShowDialogMessage("Je nová nástěnka k dispozici. Přejete si ji stáhnout?", "", AXDialogButtons.YesNo, AXDialogIcons.Question) ==
                                AXDialogResultEnum.Yes)
                            {
                                try
                                {
                                    SupervisorCore.ShowWaitWindow();
                                    // The result is reassigned because StahniNastenkuAsync may
                                    // dispose the instance it received and return a new one.
                                    dashboard = await this.StahniNastenkuAsync(dashboard);
                                }
                                finally
                                {
                                    SupervisorCore.HideWaitForm();
                                }
                            }

                            if (this.dashboardViewer1.Dashboard != dashboard)
                            {
                                dashboard = this.SetDashboardParams(dashboard);
                                dashboard = this.SetDashboardParams(dashboard);
                                // Re-checks disposal because the control may have been closed
                                // while the awaits were pending.
                                if (!this.IsDisposed && !this.dashboardViewer1.IsDisposed)
                                {
                                    // The new dashboard is assigned before the old one is
                                    // disposed, so the viewer never holds a disposed dashboard.
                                    // Nulling the local hands ownership to the viewer, so the
                                    // finally block leaves it alone.
                                    var d = dashboardViewer1.Dashboard;
                                    dashboardViewer1.Dashboard = dashboard;
                                    dashboard = null;
                                    d?.DataSources.ForEach(x => ((IDisposable)x).Dispose());
                                    ((IDisposable)d)?.Dispose();
                                    dashboardViewer1.Visible = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowException(ex);
                    }
                    finally
                    {
                        // Disposes a loaded dashboard only if it never reached the viewer, for
                        // example after an exception or when the control was disposed meanwhile.
                        dashboard?.DataSources.ForEach(x => ((IDisposable)x).Dispose());
                        ((IDisposable)dashboard)?.Dispose();
                        if (gif != null)
                            SplashScreenManager.CloseOverlayForm(gif);
                    }
                }));
            }
        }

        /// <summary>
        /// Reads the API base address from the CestaKSouboru entry whose Kod is "dashboard", in any
        /// case, and calls RefreshDashboards for the current database. The 10-minute timeout allows
        /// for long server-side regeneration. Any non-empty response body is shown to the user,
        /// whatever the status code.
        /// </summary>
        public async Task AktualizujNastenkyAsync()
        {

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.Timeout = TimeSpan.FromMinutes(10);
                using (Session sess = SupervisorCore.GetSession())
                {
                    var api = sess.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod.ToLower() == "dashboard")?.Cesta;
                    if (api == null)
                    {
                        SupervisorCore.ShowDialogMessage("Není nastavena cesta k API");
                        return;
                    }

                    var resl = await httpClient.GetAsync($"{api}/api/dashboard/RefreshDashboards?database={SupervisorCore.DatabaseName}");
                    var msggl = await resl.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(msggl))
                        SupervisorCore.ShowDialogMessageAdv(msggl);
                }
            }
        }

        /// <summary>
        /// Returns true when the server answers exactly "true" for the first extract file or for
        /// any JSON file. A dashboard without such data sources returns false with no server call.
        /// A non-OK status throws with the reason phrase, which stops the remaining checks.
        /// </summary>
        public async Task<bool> IsNewDashboardAsync(KlasikDashboard dashboard)
        {
            var extractds = dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault();

            var jsonds = dashboard?.DataSources.OfType<DashboardJsonDataSource>().ToList();
            if ((jsonds == null || jsonds.Count == 0) && extractds == null)
            {
                return false;
            }

            bool isnew = false;
            string api;
            using (Session sess = SupervisorCore.GetSession())
            {
                api = sess.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod.ToLower() == "dashboard")?.Cesta;
                if (api == null)
                {
                    SupervisorCore.ShowDialogMessage("Není nastavena cesta k API");
                    return false;
                }
            }

            using (HttpClient httpClient = new HttpClient())
            {
                if (extractds != null)
                {
                    var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{extractds?.Name}.dat";
                    var localdatasource = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                    extractds.FileName = localdatasource;
                    var md5 = this.GetFileHash(localdatasource);
                    // Base64 can contain '+', '/' and '=', which would be misread in a query
                    // string, so the hash is URL-encoded.
                    md5 = HttpUtility.UrlEncode(md5);
                    var resp = await httpClient.GetAsync($"{api}/api/dashboard/IsNewDashboard?name={fileName}&md5Base64={md5}");
                    if (resp.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var msg = await resp.Content.ReadAsStringAsync();
                        isnew = msg == "true";
                    }
                    else
                    {
                        throw new Exception(resp.ReasonPhrase);
                    }
                }

                if (jsonds != null)
                {

                    foreach (var item in jsonds)
                    {
                        var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{item?.Name}.json";
                        var localdatasource = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                        var md5 = this.GetFileHash(localdatasource);
                        md5 = HttpUtility.UrlEncode(md5);
                        var resp = await httpClient.GetAsync($"{api}/api/dashboard/IsNewDashboard?name={fileName}&md5Base64={md5}");
                        if (resp.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var msg = await resp.Content.ReadAsStringAsync();
                            isnew |= msg == "true";
                        }
                        else
                        {
                            throw new Exception(resp.ReasonPhrase);
                        }
                    }
                }
            }
            return isnew;
        }

        /// <summary>
        /// For each file data source (the first extract and every JSON source), sends the local MD5
        /// to GetDashboard. 200 writes the response body over the local file, 204 means the file is
        /// current, and any other status throws, leaving files written earlier in place. After any
        /// download, it disposes the given dashboard, reloads it from the layout, repoints the data
        /// sources at the local files and returns the new instance; otherwise it returns the one it
        /// was given.
        /// </summary>
        public async Task<KlasikDashboard> StahniNastenkuAsync(KlasikDashboard dashboard)
        {
            var extractds = dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault();

            var jsonds = dashboard?.DataSources.OfType<DashboardJsonDataSource>().ToList();
            if ((jsonds == null || jsonds.Count == 0) && extractds == null)
            {
                return dashboard;
            }

            bool stahnuto = false;
            string api;
            using (Session sess = SupervisorCore.GetSession())
            {
                api = sess.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod.ToLower() == "dashboard")?.Cesta;
                if (api == null)
                {
                    SupervisorCore.ShowDialogMessage("Není nastavena cesta k API");
                    // Without an API address, it returns the dashboard unchanged, so callers see
                    // no swap.
                    return dashboard;
                }
            }

            using (HttpClient httpClient = new HttpClient())
            {
                string localdatasource = null;
                if (extractds != null)
                {
                    var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{extractds?.Name}.dat";
                    localdatasource = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                    extractds.FileName = localdatasource;
                    var md5 = this.GetFileHash(localdatasource);
                    md5 = HttpUtility.UrlEncode(md5);
                    var resp = await httpClient.GetAsync($"{api}/api/dashboard/GetDashboard?name={fileName}&md5Base64={md5}");
                    switch (resp.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            System.IO.File.WriteAllBytes(localdatasource, await resp.Content.ReadAsByteArrayAsync());
                            stahnuto = true;
                            break;
                        case System.Net.HttpStatusCode.NoContent:
                            break;
                        default:
                            throw new Exception(resp.ReasonPhrase);
                    }
                    localdatasource = null;
                }
                if (jsonds != null)
                {
                    foreach (var item in jsonds)
                    {
                        var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{item?.Name}.json";
                        localdatasource = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                        var md5 = this.GetFileHash(localdatasource);
                        md5 = HttpUtility.UrlEncode(md5);
                        var resp = await httpClient.GetAsync($"{api}/api/dashboard/GetDashboard?name={fileName}&md5Base64={md5}");
                        switch (resp.StatusCode)
                        {
                            case System.Net.HttpStatusCode.OK:
                                System.IO.File.WriteAllBytes(localdatasource, await resp.Content.ReadAsByteArrayAsync());
                                stahnuto = true;
                                break;
                            case System.Net.HttpStatusCode.NoContent:
                                break;
                            default:
                                throw new Exception(resp.ReasonPhrase);
                        }
                        localdatasource = null;
                    }
                }
            }
            if (stahnuto)
            {
                dashboard?.DataSources.ForEach(x => ((IDisposable)x).Dispose());
                ((IDisposable)dashboard)?.Dispose();
                await Task.Delay(1000);
                dashboard = LoadDashboard();
                extractds = dashboard?.DataSources.OfType<DashboardExtractDataSource>().FirstOrDefault();
                if (extractds != null)
                {
                    var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{extractds?.Name}.dat";
                    extractds.FileName = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                }

                // Each JSON source is pointed at its downloaded file through a file URI. Example:
                // source "Orders" in dashboard "Sales" on database "Db1" reads
                // Db1_Sales_Orders.json from the "Dashboards" folder.
                foreach (var item in dashboard?.DataSources.OfType<DashboardJsonDataSource>() ?? Enumerable.Empty<DashboardJsonDataSource>())
                {
                    var fileName = $"{SupervisorCore.DatabaseName}_{dashboard?.Title.Text}_{item?.Name}.json";
                    var localdatasource = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetCommonDataFolder("Dashboards").FullName, fileName);
                    item.JsonSource = new UriJsonSource(new Uri("file:///" + localdatasource));
                }
                SupervisorCore.ShowDialogMessage("Nástěnka byla aktualizována");
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nástěnka je aktuální");
            }
            return dashboard;
        }

        /// <summary>
        /// Returns the Base64 MD5 of the file's bytes, a 24-character string since MD5 is 16 bytes,
        /// or an empty string when the file does not exist.
        /// </summary>
        string GetFileHash(string path)
        {
            string hash = "";

            if (System.IO.File.Exists(path))
            {
                using (var stream = System.IO.File.OpenRead(path))
                using (var md5 = MD5.Create())
                {
                    hash = Convert.ToBase64String(md5.ComputeHash(stream));
                }
            }

            return hash;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Lowers the shared count under the same lock the constructor uses.
            lock (locks)
            {
                Instances--;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The viewer's dashboard data sources are disposed first, then the dashboard, then the
            // viewer, before the base control is disposed.
            if (this.dashboardViewer1 != null)
            {
                this.dashboardViewer1.Dashboard?.DataSources.ForEach(x => ((IDisposable)x).Dispose());
                ((IDisposable)this.dashboardViewer1.Dashboard)?.Dispose();
                ((IDisposable)this.dashboardViewer1)?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dashboardViewer1 = new DevExpress.DashboardWin.DashboardViewer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dashboardViewer1)).BeginInit();
            this.SuspendLayout();
            // 
            // dashboardViewer1
            // 
            this.dashboardViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dashboardViewer1.Location = new System.Drawing.Point(0, 0);
            this.dashboardViewer1.Name = "dashboardViewer1";
            this.dashboardViewer1.Size = new System.Drawing.Size(1449, 851);
            this.dashboardViewer1.TabIndex = 0;
            // 
            // AXNastenkaWinControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.dashboardViewer1);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "AXNastenkaWinControl";
            this.Size = new System.Drawing.Size(1449, 851);
            ((System.ComponentModel.ISupportInitialize)(this.dashboardViewer1)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Container created in InitializeComponent and passed to the viewer's constructor; it is
        /// disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The viewer fills the whole control, and all dashboard display and swapping in this class
        /// goes through it.
        /// </summary>
        private DashboardViewer dashboardViewer1;
        #endregion

    }
}
