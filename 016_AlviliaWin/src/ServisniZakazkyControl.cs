/*
 * Fills a DevExpress tile view with ZakazkaWrapper rows grouped by StavPoradi, and handles drag
 * and drop reordering, Stav and Typ changes from a right-click menu, search and printing. Setting
 * View calls SetData and subscribes it to the viewer's DataChanged, so the grid is rebuilt from
 * View.Data on every change. Tile events all read the same wrappers, and Oid 0 marks a placeholder
 * row that cannot be dragged, opened or given a context button. A drop renumbers Poradi in every
 * group and saves the changed rows as UzivatelZakazky records; for the dropped row it also saves
 * Zakazka.Stav. StavyDict maps a group value to a StavZakazky key and a display name, and it
 * serves both the display text and that save.
 */
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraGrid.Views.Tile.ViewInfo;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Win;

namespace Alvilia.Win
{
    public partial class ServisniZakazkyControl : XtraUserControl, IAXCustomGrid, DevExpress.Utils.ISearchControlClient
    {
        /// <summary>
        /// Set by TileView1_BeforeItemDrag to the row whose drag was allowed.
        /// </summary>
        ZakazkaWrapper dragged;

        /// <summary>
        /// Backing field for StavyDict, which creates it empty on first use.
        /// </summary>
        private Dictionary<int, Tuple<int, string>> stavydict;

        /// <summary>
        /// Maps a StavPoradi group value to a tuple: Item1 is a StavZakazky key, used when a drop
        /// is saved, and Item2 is the group caption shown by TileView1_CustomColumnDisplayText. Its
        /// keys also decide which placeholder tiles SetData adds.
        /// </summary>
        private Dictionary<int, Tuple<int, string>> StavyDict => (stavydict ?? (stavydict = new Dictionary<int, Tuple<int, string>>()));

        public BarManager MenuManager { get; set; }

        public Control Control => gridControl1;

        AXColumnsView view;
        public AXColumnsView View
        {
            get => view;
            set
            {
                // Returning early when the same view is assigned again keeps DataChanged and
                // OnVytisknout from being subscribed twice.
                if (view == value) return;
                view = value;
                SetData();
                view.Viewer.DataChanged += Viewer_DataChanged;

                // The print action is connected only when the view belongs to a
                // NastenkaZakazekForm.
                if (View?.Form is NastenkaZakazekForm nf)
                {
                    nf.OnVytisknout += ZakazkyControl_OnVytisknout;
                }
            }
        }

        private void ZakazkyControl_OnVytisknout(object sender, CustomUserActionEventArgs e)
        {
            // The active filter captions are joined with this separator, so captions "A" and "B"
            // become "A, B". If there is no "podleuzivatele" group, the list is empty and the
            // header names nobody.
            string filtrText = ", ";
            string[] filtry = View.DataSource?.Filters?.UserFilters?.FirstOrDefault(x => x.Name == "podleuzivatele")?.Filters?.Where(x => x.Active)?.Select(x => x.Caption)?.ToArray() ?? new string[] { };
            string filtr = string.Join(filtrText, filtry);

            tileView1.OptionsPrint.RtfReportHeader = "Nástěnka zakázek uživatele " + filtr + " ke dni " + DateTime.Now.ToShortDateString();

            // These print appearances only take effect because UsePrintStyles is turned on below.
            tileView1.AppearancePrint.Item.Font = new Font("Calibri", 10f);
            tileView1.AppearancePrint.FilterPanel.Font = new Font("Calibri", 10f);
            tileView1.AppearancePrint.Item.BackColor = Color.White;
            tileView1.AppearancePrint.Item.TextOptions.WordWrap = WordWrap.Wrap;
            tileView1.AppearancePrint.Item.ForeColor = Color.Black;

            tileView1.OptionsPrint.UsePrintStyles = true;
            tileView1.ShowPrintPreview();
            // Marks the print request handled once the preview has been shown.
            e.Handled = true;
        }

        public bool IsAttachedToSearchControl => ((ISearchControlClient)gridControl1).IsAttachedToSearchControl;

        private void Viewer_DataChanged(object sender, EventArgs e)
        {
            SetData();
        }

        protected void SetData()
        {
            // If View.Data is not enumerable, the grid keeps its previous DataSource.
            if (View.Data is IEnumerable)
            {
                List<ZakazkaWrapper> zakazky = new List<ZakazkaWrapper>();
                try
                {
                    foreach (ViewRecord record in (IEnumerable)View.Data)
                    {
                        string stav = record.GetValue<string>("Stav.Nazev");
                        // Records with a blank Stav.Nazev are skipped, so they never get a tile.
                        if (!string.IsNullOrWhiteSpace(stav))
                        {
                            zakazky.Add(new ZakazkaWrapper
                            {
                                Nazev = record.GetValue<string>("Nazev"),
                                Stav = stav,
                                StavPoradi = record.GetValue<int>("Stav.Poradi"),
                                StavOid = record.GetValue<int?>("Stav.Oid"),
                                Odberatel = record.GetValue<string>("Odberatel.ThisString"),
                                Poradi = record.GetValue<int>("Poradi"),
                                Oid = (int)record.GetKey(),
                                Guid = (Guid)record["GUID.GUID"],
                                Barva = record.GetValue<int?>("Typ.Barva").ToColor(),
                                Typ = record.GetValue<int>("Typ.Oid"),
                                Aktivita = record.GetValue<int?>("Aktivita.Oid"),
                                PristiKrok = record.GetValue<DateTime?>("Aktivita.DatumOd")
                            });
                        }
                    }
                    var guids = zakazky.Select(x => x.Guid).ToList();
                    // Activity links are read only for the GUIDs of the rows loaded above. Each
                    // link gives the activity's DataInfo Oid, used later to pick an icon, and its
                    // DatumOd.
                    using (Session session = SupervisorCore.GetSession())
                    {
                        var vazby = session.Query<VazbaAktivityNaGUID>().Where(x => guids.Contains(x.Objekt.GUID));
                        var data = vazby.Select(x => new { guid = x.Objekt.GUID, typ = x.Aktivita.DataInfo.Oid, datum = x.Aktivita.DatumOd }).ToList();
                        // Sorting by Stav then Poradi puts rows in order before the renumbering
                        // below.
                        zakazky = zakazky.OrderBy(x => x.Stav).ThenBy(x => x.Poradi).ToList();

                        if (zakazky.Any())
                        {
                            foreach (string stav in zakazky.Select(x => x.Stav).Distinct())
                            {
                                // Poradi is renumbered from 1 within each Stav, keeping the stored
                                // order. For example, stored values 5, 9 and 12 become 1, 2 and 3.
                                int pp = 1;
                                foreach (ZakazkaWrapper zz in zakazky.Where(x => x.Stav == stav).OrderBy(x => x.Poradi))
                                {
                                    zz.Poradi = pp;
                                    pp++;
                                }
                            }

                            foreach (ZakazkaWrapper z in zakazky)
                            {
                                // At most five activities per row are kept, newest first. The
                                // first one gives PoslAktivita, which is the value the "Datum"
                                // tile element shows.
                                var pAktivity = data.Where(x => x.guid == z.Guid).OrderByDescending(x => x.datum).Take(5).ToArray();
                                // The array always has five slots. Unused slots stay null, so
                                // TileView1_ItemCustomize sets no image for them.
                                var image = new Image[5];
                                int pp = 0;
                                foreach (var p in pAktivity)
                                {
                                    if (pp == 0)
                                    {
                                        z.PoslAktivita = p.datum;
                                    }
                                    // The icon comes from the metadata of the data type that the
                                    // activity's DataInfo Oid resolves to.
                                    var m = SupervisorCore.GetMetadata(SupervisorKlasikCore.DejTypDat(p.typ));
                                    image[pp] = m.GetImage();
                                    pp++;
                                }

                                z.Obrazky = image;
                            }
                            // Adds one placeholder row per StavyDict key. It is marked Hidden, and
                            // so filtered out by the view's Hidden = false criteria, whenever a
                            // real row (Oid > 0) already has that StavPoradi. The result is that
                            // only empty groups show the placeholder.
                            foreach (int poradi in StavyDict.Keys)
                            {
                                zakazky.Add(new ZakazkaWrapper { StavPoradi = poradi, Odberatel = "zde přetáhni ...", Hidden = zakazky.Any(x => x.StavPoradi == poradi && x.Oid > 0), Barva = Supervisor.GetColorByName("Control") });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a logged exception, the grid still receives the list exactly as it was
                    // built up to the point of failure.
                    SupervisorCore.LogException(ex);
                }


                gridControl1.DataSource = zakazky;
            }
        }

        private void gridControl1_Click(object sender, EventArgs e)
        {

        }

        private void textEdit1_EditValueChanged(object sender, EventArgs e)
        {

        }

        private void simpleButton1_DragOver(object sender, DragEventArgs e)
        {
            // Accepts any drag over this control as a move.
            e.Effect = DragDropEffects.Move;
        }

        private void simpleButton1_DragDrop(object sender, DragEventArgs e)
        {
            SupervisorCore.ShowDialogMessage("aaa");
        }

        private void simpleButton1_MouseUp(object sender, MouseEventArgs e)
        {

        }

        private void simpleButton1_MouseMove(object sender, MouseEventArgs e)
        {

        }

        public void SetSearchControl(ISearchControl searchControl)
        {
            return;
        }

        public SearchControlProviderBase CreateSearchProvider()
        {
            // Search provider creation is delegated to the grid control.
            return ((ISearchControlClient)gridControl1).CreateSearchProvider();
        }

        public void ApplyFindFilter(SearchInfoBase searchInfo)
        {
            // Searching works only through an AXListDataSource, as a system filter on the data
            // source rather than inside the grid.
            if (view != null && searchInfo != null && view.DataSource is AXListDataSource)
            {
                if (string.IsNullOrWhiteSpace(searchInfo.SearchText))
                {
                    // Blank text removes the "fullTextSearch" filter. Any other text sets a
                    // full-text criteria on GUID.KlicovaSlova under that same name.
                    view.DataSource.Filters.SystemFilters.RemoveFilter("fullTextSearch");
                }
                else
                {
                    var criteria = searchInfo.SearchText.GetFulltextCriteria("GUID.KlicovaSlova");
                    view.DataSource.Filters.SystemFilters.SetFilter(criteria, "fullTextSearch");
                }
            }
        }

        private void tileView1_ContextButtonClick(object sender, ContextItemClickEventArgs e)
        {
        }

        private void barSubItem1_GetItemData(object sender, EventArgs e)
        {
        }
        private void barSubItem2_GetItemData(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Oid of the tile last right-clicked, or 0 when that row is not a ZakazkaWrapper.
        /// Bi_ItemClick1 reads it.
        /// </summary>
        int lastclickedzakazka;
        private void tileView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var hit = tileView1.CalcHitInfo(e.Location);
                if (hit.Item != null)
                {
                    var zakazka = tileView1.GetRow(hit.Item.RowHandle) as ZakazkaWrapper;
                    lastclickedzakazka = zakazka?.Oid ?? 0;
                    // The popup is shown first, and then the check marks of each submenu are
                    // synced. A Typ item is checked when its Tag equals the row's Typ, and a Stav
                    // item when its Tag equals StavOid. Submenus not filled yet have no links and
                    // are skipped.
                    popupMenu1.ShowPopup(Cursor.Position);

                    if (barSubItem1.ItemLinks.Any())
                    {
                        foreach (BarItemLink item in barSubItem1.ItemLinks)
                        {
                            ((BarCheckItem)item.Item).Checked = zakazka.Typ == item.Item.Tag as int?;
                        }
                    }
                    if (barSubItem2.ItemLinks.Any())
                    {
                        foreach (BarItemLink item in barSubItem2.ItemLinks)
                        {
                            ((BarCheckItem)item.Item).Checked = zakazka.StavOid == item.Item.Tag as int?;
                        }
                    }
                }
            }
        }

        private void barSubItem1_GetItemData_1(object sender, EventArgs e)
        {
            // The Typ submenu is filled once, on its first opening, with one check item per
            // TypZakazky. Each item holds that record's Oid in Tag.
            if (!barSubItem1.ItemLinks.Any())
            {
                using (var session = SupervisorCore.GetSession())
                { 
                    var q = from x in session.Query<TypZakazky>()
                        select new { oid = x.Oid, nazev = x.Nazev };

                    var items = new List<BarItem>();
                    foreach (var t in q)
                    {
                        var it = new BarCheckItem { Caption = t.nazev, Tag = t.oid };
                        it.ItemClick += Bi_ItemClick;
                        items.Add(it);
                    }

                    barSubItem1.AddItems(items.ToArray());
                }
            }
        }

        private void Bi_ItemClick(object sender, ItemClickEventArgs e)
        {
        }
        private void Bi_ItemClick1(object sender, ItemClickEventArgs e)
        {
            // Runs only for an int Tag and a real right-clicked row. It loads that Zakazka, sets
            // its Stav to the StavZakazky keyed by the Tag, and calls View.Form.ReloadData only
            // after Ulozit succeeds.
            if (e.Item.Tag is int && lastclickedzakazka > 0)
            {
                using (var data = new DatovyProstor<Zakazka>())
                {
                    var zakazka = data.Session.GetObjectByKey<Zakazka>(lastclickedzakazka);
                    if (zakazka != null)
                    {
                        zakazka.Stav = data.Session.GetObjectByKey<StavZakazky>(e.Item.Tag);
                        if (data.Ulozit())
                        {
                            View.Form.ReloadData();
                        }
                    }
                }
            }
        }

        private void barSubItem2_GetItemData_1(object sender, EventArgs e)
        {
            // The Stav submenu is filled once, on its first opening, with one check item per
            // StavZakazky. Each item holds that record's Oid in Tag and is wired to Bi_ItemClick1.
            if (!barSubItem2.ItemLinks.Any())
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var q = from x in session.Query<StavZakazky>()
                            select new { oid = x.Oid, nazev = x.Nazev };

                    var items = new List<BarItem>();
                    foreach (var t in q)
                    {
                        var it = new BarCheckItem { Caption = t.nazev, Tag = t.oid };
                        it.ItemClick += Bi_ItemClick1;
                        items.Add(it);
                    }

                    barSubItem2.AddItems(items.ToArray());
                }
            }
        }

        public ServisniZakazkyControl()
        {
            InitializeComponent();
            tileView1.ItemDrop += TileView1_ItemDrop;
            tileView1.OptionsDragDrop.AllowDrag = true;
            tileView1.OptionsDragDrop.ShowDropIndicators = true;

            // A maximal AutoPopDelay keeps the SuperTip open for as long as the pointer stays on
            // the context button.
            gridControl1.GetToolTipController().AutoPopDelay = Int32.MaxValue;
            gridControl1.GetToolTipController().GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;

            tileView1.ItemDoubleClick += TileView1_ItemDoubleClick;
            tileView1.ItemCustomize += TileView1_ItemCustomize;
            tileView1.BeforeItemDrag += TileView1_BeforeItemDrag;
            // Hides placeholder rows whose Hidden flag is set, so a group with real rows shows no
            // placeholder.
            tileView1.ActiveFilterCriteria = new BinaryOperator("Hidden", false);
            tileView1.OptionsTiles.ScrollMode = TileControlScrollMode.ScrollBar;
            tileView1.CustomItemTemplate += TileView1_CustomItemTemplate;

            // The grid's scroll bars, if any, are switched to touch mode.
            ScrollBarBase.ApplyUIMode(gridControl1.Controls.OfType<VScrollBarBase>().FirstOrDefault(), ScrollUIMode.Touch);
            ScrollBarBase.ApplyUIMode(gridControl1.Controls.OfType<HScrollBarBase>().FirstOrDefault(), ScrollUIMode.Touch);
            tileView1.ContextButtonCustomize += TileView1_ContextButtonCustomize;
            tileView1.OptionsTiles.ItemBorderVisibility = TileItemBorderVisibility.Never;
            gridControl1.DragDrop += GridControl1_DragDrop;
            gridControl1.MouseCaptureChanged += GridControl1_MouseCaptureChanged;
            tileView1.CustomColumnDisplayText += TileView1_CustomColumnDisplayText;
            tileView1.PrintInitialize += TileView1_PrintInitialize;
        }

        private void TileView1_PrintInitialize(object sender, PrintInitializeEventArgs e)
        {
            // Print output is landscape. Margins takes hundredths of an inch, so each margin is
            // 0.2 inch.
            e.Link.Landscape = true;
            e.Link.Margins = new System.Drawing.Printing.Margins(20, 20, 20, 20);
            e.Link.CreateReportHeaderArea += Link_CreateReportHeaderArea;
            e.Link.BeforeCreateAreas += Link_BeforeCreateAreas;
        }

        private void Link_BeforeCreateAreas(object sender, EventArgs e)
        {
            return;
        }

        private void Link_CreateReportHeaderArea(object sender, DevExpress.XtraPrinting.CreateAreaEventArgs e)
        {
            e.Graph.Font = new Font("Calibri", 12, FontStyle.Bold);
        }

        private void TileView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Group captions come from StavyDict. Values without an entry keep the default display
            // text, which is the number itself.
            if (e.Column.FieldName == "StavPoradi" && StavyDict.ContainsKey((int)e.Value))
            {
                e.DisplayText = StavyDict[(int)e.Value].Item2;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

   

        private void GridControl1_MouseCaptureChanged(object sender, EventArgs e)
        {
            var drag = dragged;
        }

        private void GridControl1_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void TileView1_ContextButtonCustomize(object sender, TileViewContextButtonCustomizeEventArgs e)
        {
            // The context button is hidden on placeholder tiles.
            e.Item.Visibility = (tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0 ? ContextItemVisibility.Hidden : ContextItemVisibility.Visible;
        }

        private void TileView1_CustomItemTemplate(object sender, TileViewCustomItemTemplateEventArgs e)
        {
        }

        private void TileView1_BeforeItemDrag(object sender, BeforeItemDragEventArgs e)
        {
            // Placeholders cannot be dragged.
            if ((tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0)
            {
                e.Cancel = true;
                return;
            }

            var filtry = View.DataSource?.Filters?.UserFilters?.FirstOrDefault(x => x.Name == "podleuzivatele")?.Filters?.Where(x => x.Active)?.Select(x => x.Caption)?.ToArray();
            // A drag is allowed only when the "podleuzivatele" group has exactly one active filter
            // and its caption equals the logged-in user's ThisString. The dropped order is then
            // saved to UzivatelZakazky records. In every other case the drag is cancelled.
            if (filtry?.Length == 1)
            {
                if (filtry[0] == Uzivatel.PrihlasenehyUzivatel.ThisString)
                {
                    dragged = tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
                    return;
                }
            }

            e.Cancel = true;
        }

        private void TileView1_ItemCustomize(object sender, TileViewItemCustomizeEventArgs e)
        {
            var z = tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
            // Rows with a null Barva are left as the view draws them by default.
            if (z?.Barva != null)
            {
                var hiddenZero = (tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0;
                if (hiddenZero)
                {
                    e.Item.AllowAnimation = false;
                }
                // A placeholder gets a full-tile color fill with no border or animation. A real
                // row gets a 16-pixel color strip at its left edge. With the designer's 206x76
                // ItemSize, that means a 206x76 bitmap versus a 16x76 one.
                e.Item.BorderVisibility = hiddenZero ? TileItemBorderVisibility.Never : TileItemBorderVisibility.Always;
                e.Item.BackgroundImageAlignment = hiddenZero ? TileItemContentAlignment.MiddleCenter : TileItemContentAlignment.MiddleLeft;
                e.Item.BackgroundImageScaleMode = hiddenZero ? TileItemImageScaleMode.Stretch : TileItemImageScaleMode.NoScale;
                int width = hiddenZero ? tileView1.OptionsTiles.ItemSize.Width : 16;
                int height = tileView1.OptionsTiles.ItemSize.Height;
                // With offset at 0, the loops fill every pixel of the bitmap.
                int offset = 0;
                Bitmap image = new Bitmap(width, height);
                for (int j = offset; j < width; j++)
                {
                    for (int k = offset; k < height - offset; k++)
                    {
                        image.SetPixel(j - offset, k - offset, z.Barva.Value);
                    }
                }
                e.Item.BackgroundImage = image;

                // Element index 3 is the fourth TileTemplate element. Indices 3 to 7 are the five
                // 16x16 image cells in the third tile row, and they get Obrazky[0] to Obrazky[4]
                // in turn. The Count check skips any slot the item lacks.
                var poz = 3;
                if (z.Obrazky != null)
                {
                    foreach (var zi in z.Obrazky)
                    {
                        if (e.Item.Elements.Count > poz)
                        {
                            e.Item.Elements[poz].Image = zi;
                        }
                        poz++;
                    }
                }
            }
        }

        private void TileView1_ItemDoubleClick(object sender, TileViewItemClickEventArgs e)
        {
            var z = tileView1.GetRow(e.Item.RowHandle) as ZakazkaWrapper;
            // Only real rows open the Zakazka editor, and placeholders are ignored.
            if (z?.Oid > 0)
            {
                ChovaniAplikace.OpravData(typeof(Zakazka), z.Oid);
            }
        }

        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            TileViewHitInfo hitInfo = tileView1.CalcHitInfo(e.ControlMousePosition);
            if (hitInfo.InItem)
            {
                // The SuperTip is produced only while the pointer is inside the bounds of the
                // TopFar context button, not anywhere else on the tile.
                var rectangle = hitInfo.ItemInfo.ContextButtonsInfo.GetViewInfosByAlignment(ContextItemAlignment.TopFar).FirstOrDefault()?.Bounds;
                if (rectangle != null && rectangle.Value.Contains(hitInfo.HitPoint))
                {
                    var z = tileView1.GetRow(hitInfo.RowHandle) as ZakazkaWrapper;
                    if (z != null)
                    {
                        var pInfo = new ToolTipControlInfo();
                        // The row's Guid is the tooltip's Object, so moving to another row's
                        // button produces a new tooltip.
                        pInfo.Object = z.Guid;
                        pInfo.ToolTipType = ToolTipType.SuperTip;
                        pInfo.SuperTip = (tileView1.GetRow(hitInfo.RowHandle) as ZakazkaWrapper)?.DejPopis();
                        e.Info = pInfo;
                    }
                }
            }
        }

        private void TileView1_CustomContextButtonToolTip(object sender, TileViewContextButtonToolTipEventArgs e)
        {
        }

        private void TileView1_ItemDrop(object sender, ItemDropEventArgs e)
        {
            // BeginDataUpdate holds off grid updates while Poradi and Hidden change, until
            // EndDataUpdate below.
            tileView1.BeginDataUpdate();
            var d = gridControl1.DataSource as List<ZakazkaWrapper>;
            if (d?.Any() ?? false)
            {

                // The dropped row always goes into the save list, so its Stav is written even if
                // its Poradi did not change.
                var zakazka = tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
                var zakazky = new List<ZakazkaWrapper> { zakazka };

                foreach (var s in d.Select(x => x.StavPoradi).Distinct())
                {
                    int pp = 1;
                    // Each group's real rows are ordered by their current row handle, which means
                    // their visual order after the drop, and then renumbered from 1. Any other row
                    // whose Poradi changes is added to the save list. For example, dropping C
                    // above A and B in a group holding A=1, B=2, C=3 gives C=1, A=2, B=3, and A
                    // and B get saved.
                    foreach (var z in d.Where(x => x.StavPoradi == s && x.Oid > 0).OrderBy(x => tileView1.GetRowHandle(d.IndexOf(x))))
                    {
                        if (z != zakazka && z.Poradi != pp && z.Oid > 0)
                        {
                            zakazky.Add(z);
                        } 
                        z.Poradi = pp;
                        pp++;
                    }
                }

                if (zakazky.Any())
                {
                    using (DatovyProstor<Zakazka> data = new DatovyProstor<Zakazka>("poradiNaNastence"))
                    {
                        var metr = data.GetXPClassInfo(typeof(UzivatelZakazky)).GetMember("Zakazka");
                        // Zakazka is explicitly loaded along with the UzivatelZakazky records,
                        // because the loop below reads Zakazka.Oid and sets Zakazka.Stav.
                        metr.AddAttribute(new ExplicitLoadingAttribute(1));
                        var xpCollection = new XPCollection<UzivatelZakazky>(data, new InOperator("Zakazka.Oid", zakazky.Select(x => x.Oid).ToArray()));
                        foreach (var zw in zakazky)
                        {
                            // Each row's UzivatelZakazky is found by Zakazka Oid.
                            var uz = xpCollection.FirstOrDefault(x => x.Zakazka.Oid == zw.Oid);
                            uz.Poradi = zw.Poradi;
                            if (zw == zakazka)
                            {
                                // The dropped row's StavPoradi after the drop is looked up in
                                // StavyDict to find the StavZakazky key to save.
                                uz.Zakazka.Stav = data.Session.GetObjectByKey<StavZakazky>(StavyDict[zw.StavPoradi].Item1);
                            }
                        }
                        // A failed save shows the exception, while the new numbers stay on the
                        // grid's rows.
                        if (!data.Ulozit())
                        {
                            SupervisorCore.ShowException(data.Exception);
                        }
                    }
                }
                // Placeholder visibility is recomputed because the drop may have emptied one group
                // or filled another.
                foreach (var z in d.Where(x => x.Oid == 0))
                {
                    z.Hidden = d.Any(x => x.StavPoradi == z.StavPoradi && x.Oid > 0);
                }
            }

            tileView1.EndDataUpdate();
            // RefreshDataSource makes the view re-read the list, so the new Hidden values are
            // filtered.
            gridControl1.RefreshDataSource();
        }
    }

}
