/*
 * Shows orders as tiles grouped by their state's order number, lets the user drag them to reorder
 * or move them to another state, and saves the new order and state. SetData builds a list of
 * ZakazkaWrapper from View.Data whenever View is assigned or its viewer reports a data change. It
 * also adds one placeholder tile (Oid 0) per board state, so an empty group still has a drop
 * target. TileView1_ItemDrop renumbers the orders and saves them. The right-click menu changes an
 * order's state through lastclickedzakazka. StavyDict is the shared lookup of board states, loaded
 * lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using DevExpress.Data.Filtering;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraGrid.Views.Tile.ViewInfo;
using DevExpress.XtraPrinting;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
	public partial class ZakazkyControl : DevExpress.XtraEditors.XtraUserControl, IAXCustomGrid, ISearchControlClient
	{
		private ZakazkaWrapper dragged;
		/// <summary>
		/// Cache behind StavyDict, keyed by the state's Poradi with the state's Oid and Nazev as
		/// value; it is filled on first access and not reloaded afterwards in this class.
		/// </summary>
		private Dictionary<int, Tuple<int, string>> stavydict;
		/// <summary>
		/// Oid of the tile last right-clicked, or 0 when that row is not a ZakazkaWrapper;
		/// Bi_ItemClick1 uses it to know which order to change.
		/// </summary>
		private int lastclickedzakazka;

		/// <summary>
		/// Backing field of View; the setter compares against it so the same view does not rerun
		/// SetData or subscribe again.
		/// </summary>
		AXColumnsView view = null;

		public ZakazkyControl()
		{
			InitializeComponent();

            tileView1.ItemDrop += TileView1_ItemDrop;
			

			tileView1.OptionsDragDrop.AllowDrag = true;
			tileView1.OptionsDragDrop.ShowDropIndicators = true;

			// The longest delay keeps a supertip open until the mouse leaves instead of closing on
			// a timer.
			gridControl1.GetToolTipController().AutoPopDelay = int.MaxValue;
			gridControl1.GetToolTipController().GetActiveObjectInfo  += ToolTipController_GetActiveObjectInfo;

			tileView1.ItemDoubleClick += TileView1_ItemDoubleClick;
			tileView1.ItemCustomize += TileView1_ItemCustomize;
			tileView1.BeforeItemDrag += TileView1_BeforeItemDrag;
			// Hides every placeholder whose Hidden flag is set, i.e. one whose state already holds
			// real orders; placeholders stay visible only in empty groups.
			tileView1.ActiveFilterCriteria = new DevExpress.Data.Filtering.BinaryOperator("Hidden", false);
			tileView1.OptionsTiles.ScrollMode = TileControlScrollMode.TouchScrollBar;

			tileView1.CustomItemTemplate += TileView1_CustomItemTemplate;

			ScrollBarBase.ApplyUIMode(gridControl1.Controls.OfType<VScrollBarBase>().FirstOrDefault(), ScrollUIMode.Desktop);
			ScrollBarBase.ApplyUIMode(gridControl1.Controls.OfType<HScrollBarBase>().FirstOrDefault(), ScrollUIMode.Desktop);

			tileView1.ContextButtonCustomize += TileView1_ContextButtonCustomize;
			tileView1.OptionsTiles.ItemBorderVisibility = TileItemBorderVisibility.Never;

			gridControl1.DragDrop += GridControl1_DragDrop;
			gridControl1.MouseCaptureChanged += GridControl1_MouseCaptureChanged;

			tileView1.CustomColumnDisplayText += TileView1_CustomColumnDisplayText;

			tileView1.PrintInitialize += TileView1_PrintInitialize;

		}

		/// <summary>
		/// Prints in landscape with 20-unit margins (hundredths of an inch in
		/// System.Drawing.Printing) and sets the header font when the header area is built.
		/// </summary>
		private void TileView1_PrintInitialize(object sender, PrintInitializeEventArgs e)
		{
			e.Link.Landscape = true;
			e.Link.Margins = new System.Drawing.Printing.Margins(20, 20, 20, 20);
			e.Link.CreateReportHeaderArea += Link_CreateReportHeaderArea;
			e.Link.BeforeCreateAreas += Link_BeforeCreateAreas;

		}

		private void Link_BeforeCreateAreas(object sender, EventArgs e)
		{
		}

		private void Link_CreateReportHeaderArea(object sender, CreateAreaEventArgs e)
		{
			e.Graph.Font = new System.Drawing.Font("Calibri", 12, FontStyle.Bold);
		}

		/// <summary>
		/// Replaces the numeric StavPoradi with the state name from StavyDict; a value for a state
		/// not shown on the board has no entry and keeps its default text. The cast assumes the
		/// value is a boxed int.
		/// </summary>
		private void TileView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{
			if (e.Column.FieldName == "StavPoradi")
			{
				if (StavyDict.ContainsKey((int)e.Value))
                	e.DisplayText = StavyDict[(int)e.Value].Item2;
			}
		}

		

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}

		private void GridControl1_MouseCaptureChanged(object sender, EventArgs e)
		{
		}

		private void GridControl1_DragDrop(object sender, DragEventArgs e)
		{
		}

		private void TileView1_ContextButtonCustomize(object sender, TileViewContextButtonCustomizeEventArgs e)
		{
			// Placeholders get no context button; a non-wrapper row gives null, which is not 0, so
			// its button stays Auto.
			e.Item.Visibility = (tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0 ? ContextItemVisibility.Hidden : ContextItemVisibility.Auto;
		}

		private void TileView1_CustomItemTemplate(object sender, TileViewCustomItemTemplateEventArgs e)
		{
		}

		/// <summary>
		/// Placeholders cannot be dragged. Dragging is allowed only when the "podleuzivatele" user
		/// filter has exactly one active entry whose caption equals the logged-in user's text. Two
		/// active entries, or a missing filter (empty array, length 0), cancel the drag.
		/// </summary>
		private void TileView1_BeforeItemDrag(object sender, BeforeItemDragEventArgs e)
		{
			if ((tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0)
			{
				e.Cancel = true;
				return;
			}

			String[] uzivatelfltr = View.DataSource?.Filters?.UserFilters?.FirstOrDefault(x => x.Name == "podleuzivatele")?.Filters?.Where(x => x.Active).Select(x => x.Caption).ToArray() ?? new String[]{};
			if (uzivatelfltr.Length == 1 && uzivatelfltr[0] == Uzivatel.PrihlasenehyUzivatel.ThisString)
			{
				this.dragged = this.tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
			}
			else
			{
				e.Cancel = true;
			}

		}

		/// <summary>
		/// Paints a bitmap filled with the order's Barva as the tile background. A real order gets
		/// a 16-pixel-wide strip, unscaled and aligned left, so it shows as a coloured bar. A
		/// placeholder gets a full ItemSize bitmap, squeezed and centered, with no border or
		/// animation. With ItemSize 206x76 this is 206x76 for a placeholder and 16x76 for an order;
		/// dist is 0, so the loops fill every pixel. Rows with no colour are left untouched.
		/// </summary>
		private void TileView1_ItemCustomize(object sender, TileViewItemCustomizeEventArgs e)
		{
			var z = tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
			var barva = z?.Barva;
			if (barva != null)
			{
				var impending = (tileView1.GetRow(e.RowHandle) as ZakazkaWrapper)?.Oid == 0;
				if (impending) 
				{
 					e.Item.AllowAnimation = false;
				}
				var border = impending ? TileItemBorderVisibility.Never : TileItemBorderVisibility.Always;
				e.Item.BorderVisibility = border;
				var itemWidth = impending ? tileView1.OptionsTiles.ItemSize.Width: 16;
				var itemHeight = tileView1.OptionsTiles.ItemSize.Height;
				var dist = 0;
				e.Item.BackgroundImageAlignment = impending ? TileItemContentAlignment.MiddleCenter : TileItemContentAlignment.MiddleLeft;
				e.Item.BackgroundImageScaleMode = impending ? TileItemImageScaleMode.Squeeze : TileItemImageScaleMode.NoScale;
				Bitmap t = new Bitmap(itemWidth, itemHeight);
				for (int i = dist; i < itemWidth; i++)
				for (int _i = dist; _i < itemHeight - dist; _i++)
				{
					t.SetPixel(i - dist, _i - dist, barva.Value);
				}
				e.Item.BackgroundImage = t;
				// Icons start at element 3 because template elements 0 to 2 are the three text
				// fields, and 3 to 7 are the five 16x16 icon slots in the last row; the bound
				// check drops any icon beyond the template.
				var ik = 3;
				if (z.Obrazky != null)
					foreach (var i in z.Obrazky)
					{
						if (ik < e.Item.Elements.Count)
						{
							e.Item.Elements[ik].Image = i;
						}
						
						ik++;
					}
			}
		}

		private void TileView1_ItemDoubleClick(object sender, TileViewItemClickEventArgs e)
		{
			// Opens the edit form only for real orders; placeholders (Oid 0) and non-wrapper rows
			// are skipped.
			var z = tileView1.GetRow(e.Item.RowHandle) as ZakazkaWrapper;
			if (z?.Oid > 0)
				ChovaniAplikace.OpravData(typeof(Zakazka), z.Oid);
		}

		private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			var v = tileView1.CalcHitInfo(e.ControlMousePosition);
			if (v.InItem != true)
			{
				return;
			}

			// Shows a tip only while the pointer is over the first context button aligned
			// top-right. The tip is keyed to the order's Guid and its text comes from DejPopis.
			if ((v.ItemInfo.ContextButtonsInfo.GetViewInfosByAlignment (ContextItemAlignment.TopRight).FirstOrDefault())?.Bounds.Contains(v.HitPoint) == true)
			{
				ZakazkaWrapper z = tileView1.GetRow(v.RowHandle) as ZakazkaWrapper;
				if (z == null)
				{
					return;
				}
				ToolTipControlInfo info = new ToolTipControlInfo ();
				info.Object = z.Guid;
				info.ToolTipType = ToolTipType.SuperTip;
				info.SuperTip = (tileView1.GetRow(v.RowHandle) as ZakazkaWrapper)?.DejPopis();
				e.Info = info;
			}

		}

		private void TileView1_CustomContextButtonToolTip(object sender, TileViewContextButtonToolTipEventArgs e)
		{
		}


		/// <summary>
		/// Runs after the view has placed the dropped tile, so the dropped row's StavPoradi is read
		/// as its new state. Inside each StavPoradi group, real orders are numbered 1..n in
		/// displayed row order. For example, with A=1, B=2, C=3, dropping C before A gives C=1,
		/// A=2, B=3, and A and B are added to the save list. The dropped order is always saved,
		/// even if its Poradi did not change. BeginDataUpdate and EndDataUpdate batch the view
		/// updates, and RefreshDataSource reapplies the Hidden filter.
		/// </summary>
		private void TileView1_ItemDrop(object sender, ItemDropEventArgs e)
		{
			tileView1.BeginDataUpdate();
				var zakazky = gridControl1.DataSource as List<ZakazkaWrapper>;

				if (zakazky != null && zakazky.Any())
				{
					var z = tileView1.GetRow(e.RowHandle) as ZakazkaWrapper;
					List<ZakazkaWrapper> zaktopreproc = new List<ZakazkaWrapper>() { z };

					foreach (var s in zakazky.Select(x => x.StavPoradi).Distinct())
					{
						int i = 1;
						foreach (var zakazka in zakazky.Where(x => x.StavPoradi == s && x.Oid > 0).OrderBy(x => tileView1.GetRowHandle(zakazky.IndexOf(x))))
						{
							if ((object)zakazka != (object)z && zakazka.Poradi != i && zakazka.Oid > 0)
							{
								zaktopreproc.Add(zakazka);
							}
							zakazka.Poradi = i;
							i++;
						}
					}

					if (zaktopreproc.Any())
					{
						using (var space = new DatovyProstor<Zakazka>("poradiNaNastence"))
						{
							// Loads the referenced Zakazka together with each UzivatelZakazky, so
							// reading uz.Zakazka in the loop does not query once per row.
							space.GetXPClassInfo(typeof(UzivatelZakazky)).GetMember("Zakazka").AddAttribute(new ExplicitLoadingAttribute(1));
							XPCollection<UzivatelZakazky> savezky = new XPCollection<UzivatelZakazky>(space, new InOperator("Zakazka.Oid", zaktopreproc.Select(x => x.Oid).ToArray()));

							foreach (var zw in zaktopreproc)
							{
								var uz = savezky.FirstOrDefault(x => x.Zakazka.Oid == zw.Oid);
								uz.Poradi = zw.Poradi;
								if ((object)zw == (object)z)
									uz.Zakazka.Stav = space.Session.GetObjectByKey<StavZakazky>(this.StavyDict[zw.StavPoradi].Item1);
							}

							// On a failed save the exception is shown, but the in-memory Poradi
							// values stay renumbered.
							if (!space.Ulozit()) SupervisorCore.ShowException(space.Exception);
						}
					}

					// Recomputes placeholder visibility, since a drop can empty one group and fill
					// another.
					foreach (var _z in zakazky.Where(x => x.Oid == 0))
					{
						_z.Hidden = zakazky.Any(x => x.StavPoradi == _z.StavPoradi && x.Oid > 0);
					}
				}

			tileView1.EndDataUpdate();
			gridControl1.RefreshDataSource();
			}

		/// <summary>
		/// On first read, loads the states flagged ZobrazovatNaNastence and keys them by Poradi;
		/// two such states with the same Poradi would make Dictionary.Add throw.
		/// </summary>
		private Dictionary<int, Tuple<int, String>> StavyDict {
			get{
				if (this.stavydict == null)
				using (var ses = SupervisorCore.GetSession())
				{
					stavydict = new Dictionary<int, Tuple<int, string>>();
					var stav = ses.Query<StavZakazky>().Where(x => x.ZobrazovatNaNastence).Select(x => new {oid = x.Oid, poradi = x.Poradi, stav = x.Nazev});
					foreach (var s in stav)
					{
						stavydict.Add (s.poradi, new Tuple<int, string> (s.oid, s.stav));
					}
				}
				return this.stavydict;
			}
		}

		#region IAXCustomGrid Member

		public DevExpress.XtraBars.BarManager MenuManager
		{
			get;
			set;
		}

		public Control Control
		{
			get
			{
				return gridControl1;
			}
		}

		#endregion

		#region IAXCustomGrid Member
		/// <summary>
		/// Assigning a new view reloads the data, subscribes SetData to the viewer's DataChanged,
		/// and hooks the print action when the owning form is a NastenkaZakazekForm.
		/// </summary>
		public AXColumnsView View
		{
			get
			{
				return view;
			}
			set
			{
				if (this.view == value)
					return;
				this.view = value;
				this.SetData();

				View.Viewer.DataChanged += this.Viewer_DataChanged;


				if ((this.view as AXSerializable)?.Form is NastenkaZakazekForm nf)
					nf.OnVytisknout += ZakazkyControl_OnVytisknout;
			}
		}

		/// <summary>
		/// Builds a print header from the active user-filter captions joined with ", " (for example
		/// two users give "A, B") plus today's date. It then applies print fonts and colours, opens
		/// the preview, and marks the form's print action as handled.
		/// </summary>
		private void ZakazkyControl_OnVytisknout(object sender, CustomUserActionEventArgs e)
		{
			String delic = ", ";
			String[] uzivatelfltr = View.DataSource?.Filters?.UserFilters?.FirstOrDefault(x => x.Name == "podleuzivatele")?.Filters?.Where(x => x.Active).Select(x => x.Caption).ToArray() ?? new String[]{};
			string filtrnazev = String.Join(delic, uzivatelfltr);
			(tileView1.OptionsPrint).RtfReportHeader = @"Nástěnka zakázek uživatele " + filtrnazev + @" ke dni " + DateTime.Now.ToShortDateString();
			tileView1.AppearancePrint.Item.Font = new System.Drawing.Font("Calibri", 10);
			tileView1.AppearancePrint.FilterPanel.Font = new System.Drawing.Font("Calibri", 10);
			tileView1.AppearancePrint.Item.BackColor = Color.White;
			tileView1.AppearancePrint.Item.TextOptions.WordWrap = WordWrap.Wrap;
			tileView1.AppearancePrint.Item.ForeColor = Color.Black;

			tileView1.OptionsPrint.UsePrintStyles = true;
			tileView1.ShowPrintPreview();
			
			e.Handled = true;
		}

		#endregion

		#region ISearchControlClient Members
		public bool IsAttachedToSearchControl
		{
			get
			{
				return this.gridControl1.IsAttachedToSearchControl;
			}
		}
		#endregion

		private void Viewer_DataChanged(object sender, EventArgs e)
		{
			this.SetData();
		}

		/// <summary>
		/// Returns without touching DataSource when View.Data is not enumerable. Records with a
		/// blank state name are skipped. Activity links for all GUIDs are loaded in one query. If
		/// an exception occurs, it is logged and whatever list was built so far is still bound.
		/// </summary>
		protected void SetData()
		{
			if (!(View.Data is System.Collections.IEnumerable))
				return;

			List<ZakazkaWrapper> zakazky = new List<ZakazkaWrapper>();
			try
			{
				foreach (ViewRecord x in View.Data as System.Collections.IEnumerable)
				{
					string name;
					if (!string.IsNullOrWhiteSpace (name = x.GetValue<string>("Stav.Nazev")))
					zakazky.
						Add(new ZakazkaWrapper()
						{
							Nazev = x.GetValue<string>("Nazev"),
							Stav = name,
							StavPoradi = x.GetValue<int>("Stav.Poradi"),
							StavOid = x.GetValue<int?>("Stav.Oid"),
							Odberatel = x.GetValue<string>("Odberatel.ThisString"),
							Poradi = x.GetValue<int>("Poradi"),
							Oid = (int)x.GetKey(),
							Guid = (Guid)x["GUID.GUID"],
							Barva = x.GetValue<int?>("Typ.Barva").ToColor(),
							Typ = x.GetValue<int>("Typ.Oid"),
							Aktivita = x.GetValue<int?>("Aktivita.Oid"),
							PristiKrok = x.GetValue<DateTime?>("Aktivita.DatumOd")
						});
				}

				var guids = zakazky.Select(x => x.Guid).ToList();
				using (var s = SupervisorCore.GetSession())
				{
					var typ = (from x in s.Query<VazbaAktivityNaGUID>() where guids.Contains(x.Objekt.GUID) select new { guid = x.Objekt.GUID, typ = x.Aktivita.DataInfo.Oid, datum = x.Aktivita.DatumOd}).ToList();
					// Sorts by state name, then Poradi, and renumbers each state 1..n; stored
					// values 3, 7, 7 become 1, 2, 3, and the stable sort keeps the tie in its
					// original order.
					zakazky = zakazky.OrderBy(x => x.Stav).ThenBy(x => x.Poradi).ToList();

					if (zakazky.Any())
					{
						foreach (var stav in zakazky.Select(x => x.Stav).Distinct())
						{
							int poradi = 1;
							foreach (var zakazka in zakazky.Where(x => x.Stav == stav).OrderBy(x => x.Poradi))
							{
								zakazka.Poradi = poradi++;
							}
						}

						foreach (var z in zakazky)
						{
							// Takes up to five most recent activities. The newest date becomes
							// PoslAktivita, and their type icons fill the five-slot array, with
							// unused slots left null.
							var actions = (from x in typ where x.guid == z.Guid orderby x.datum descending select x).Take(5).ToArray();
							var images = new Image[5];
							int i = 0;
							foreach (var action in actions)
							{
								if (i == 0)
								{
									z.PoslAktivita = action.datum;
								}
								var meta = SupervisorCore.GetMetadata (SupervisorKlasikCore.DejTypDat (action.typ));
								images[i] = meta.GetImage();
								i++;
							}

							z.Obrazky = images;
						}

						// Placeholders are added only when at least one order exists, one for each
						// board state, and start hidden when that state has real orders.
						foreach (var stav in StavyDict.Keys)
						{
							zakazky.Add(new ZakazkaWrapper() {StavPoradi = stav, Odberatel = "zde přetáhni ...", Hidden = zakazky.Any(x => x.StavPoradi == stav && x.Oid > 0), Barva = Supervisor.GetColorByName("Control") });
						}
					}
				}
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException (ex);
			}
			gridControl1.DataSource = zakazky;
		}

		private void gridControl1_Click(object sender, EventArgs e)
		{

		}

		private void textEdit1_EditValueChanged(object sender, EventArgs e)
		{

		}

		private void simpleButton1_DragOver(object sender, DragEventArgs e)
		{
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
		}

		public SearchControlProviderBase CreateSearchProvider()
		{
			return this.gridControl1.CreateSearchProvider();
		}

		/// <summary>
		/// Acts only for an AXListDataSource. Blank search text removes the "fullTextSearch" system
		/// filter; otherwise it sets full-text criteria over GUID.KlicovaSlova under that name.
		/// </summary>
		public void ApplyFindFilter(SearchInfoBase searchInfo)
		{
			if (this.view != null && searchInfo != null && this.view.DataSource is AXListDataSource)
			{
				if (String.IsNullOrWhiteSpace(searchInfo.SearchText))
				{
					this.view.DataSource.Filters.SystemFilters.RemoveFilter("fullTextSearch");
					return;
				}
				CriteriaOperator fulltextCriteria = searchInfo.SearchText.GetFulltextCriteria("GUID.KlicovaSlova");
				this.view.DataSource.Filters.SystemFilters.SetFilter(fulltextCriteria, "fullTextSearch", true);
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
        /// On right-click over a tile, remembers its Oid, shows the menu, then ticks the type and
        /// state items whose Tag Oid matches the row. The submenus are filled only by GetItemData,
        /// so before the first opening the tick loops find no links.
        /// </summary>
        private void tileView1_MouseDown(object sender, MouseEventArgs e)
        {
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				var hi = tileView1.CalcHitInfo(e.Location);
				if (hi.Item != null)
				{
					var r = tileView1.GetRow(hi.Item.RowHandle) as ZakazkaWrapper;
					lastclickedzakazka = r?.Oid ?? 0;
					popupMenu1.ShowPopup(System.Windows.Forms.Control.MousePosition);
					if (barSubItem1.ItemLinks.Any())
					foreach (BarItemLink item in barSubItem1.ItemLinks)
					{
						(item.Item as DevExpress.XtraBars.BarCheckItem).Checked = r.Typ == item.Item.Tag as int?;
					}
					if (barSubItem2.ItemLinks.Any())
					foreach (BarItemLink item in barSubItem2.ItemLinks)
					{
						(item.Item as DevExpress.XtraBars.BarCheckItem).Checked = r.StavOid == item.Item.Tag as int?;
					}
				}
			}
        }

		private void barSubItem1_GetItemData_1(object sender, EventArgs e)
		{
			// Fills the type submenu only once, with one check item per TypZakazky, each tagged
			// with that type's Oid.
			if (barSubItem1.ItemLinks.Any())
				return;

			using (var ses = SupervisorCore.GetSession())
			{
				var typy = ses.Query<TypZakazky>().Select(x => new {oid = x.Oid, nazev = x.Nazev});
				var items = new List<BarItem>();
				foreach (var typ in typy)
				{
					DevExpress.XtraBars.BarCheckItem bi = new DevExpress.XtraBars.BarCheckItem();
					bi.Caption = typ.nazev;
					bi.Tag = typ.oid;
					bi.ItemClick += Bi_ItemClick;
					items.Add(bi);
				}
				barSubItem1.AddItems(items.ToArray());
			}
		}

		private void Bi_ItemClick(object sender, ItemClickEventArgs e)
		{
			// nic nebude
		}

		private void Bi_ItemClick1(object sender, ItemClickEventArgs e)
		{
			// Needs an int Tag and a remembered order. It loads that Zakazka, sets its state to
			// the StavZakazky with the tagged Oid, and reloads the form's data only when the save
			// succeeds.
			if (e.Item.Tag is int && lastclickedzakazka > 0)
			using (var space = new DatovyProstor<Zakazka>())
			{
				var z = space.Session.GetObjectByKey<Zakazka> (lastclickedzakazka);
				if (z != null) 
				{
					z.Stav = space.Session.GetObjectByKey<StavZakazky>(e.Item.Tag);
					if (space.Ulozit())
						(this.View as AXSerializable).Form.ReloadData(false);
				}
			}
		}

		private void barSubItem2_GetItemData_1(object sender, EventArgs e)
		{
			// Fills the state submenu only once, with every StavZakazky including states not shown
			// on the board; the item click changes the order's state.
			if (barSubItem2.ItemLinks.Any())
				return;

			using (var ses = SupervisorCore.GetSession())
			{
				var typy = ses.Query<StavZakazky>().Select(x => new {oid = x.Oid, nazev = x.Nazev});
				var items = new List<BarItem>();
				foreach (var typ in typy)
				{
					DevExpress.XtraBars.BarCheckItem bi = new DevExpress.XtraBars.BarCheckItem();
					bi.Caption = typ.nazev;
					bi.Tag = typ.oid;
					bi.ItemClick += Bi_ItemClick1;
					items.Add(bi);
				}
				barSubItem2.AddItems(items.ToArray());
			}
		}
	}

}
