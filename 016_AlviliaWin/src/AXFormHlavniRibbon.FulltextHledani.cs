/*
 * Part of the main ribbon form that polls for reminders, runs the full-text search popup, and
 * handles a set of ribbon buttons, window placement and container activation. A timer starts a
 * background worker on each tick and stops itself meanwhile. On every fifth run the worker also
 * checks documents. When the worker finishes, it either opens a reminders form or restarts the
 * timer. Search results come from a virtual-mode tree list whose nodes are VysledekHledani1
 * objects. Clicking a result or pressing Enter on it passes it to otevri. The popup height is
 * recomputed from the visible node count whenever nodes expand or collapse and after the popup
 * appears.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Xsl;
using Torravio.Framework;
using Torravio.Win;
using Torravio.Win.Containers;
using Torravio.Win.Controls;
using Torravio.Win.Ribbon;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System.Threading;

namespace Alvilia.Win
{
	public partial class AXFormHlavniRibbon : DevExpress.XtraBars.Ribbon.RibbonForm, IAXWinMainForm
	{
		/// <summary>
		/// Two parameter strings are equal when they hold the same number of parameters and each
		/// parameter of the first has an ordinally equal string value under the same name in the
		/// second. Lookup is by name, so the order of parameters does not matter.
		/// </summary>
		private static bool ArgsEquals(string args1, string args2)
		{
			var params1 = NamedParameters.Parse(args1).ToArray();
			var params2 = NamedParameters.Parse(args2);
			var params2Values = params2.ToArray();
			if (params1.Length != params2Values.Length) return false;

			foreach (var param1 in params1)
			{
				var value2 = params2.GetParameter(param1.Name);
				if (!string.Equals(Convert.ToString(param1.Value), Convert.ToString(value2), StringComparison.Ordinal))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Setting Enabled already starts the timer, and the interval is then applied. The default
		/// of 60000 ms is one minute.
		/// </summary>
		public void ZacniSledovatPripominky(int vIntervalu = 60000)
		{
			Timer.Enabled = true;
			Timer.Interval = vIntervalu;
			Timer.Start();
		}

		public void ZastavSledovaniPripominek()
		{
			// Guards against the timer not yet existing, for example when this is called before
			// initialization.
			if (Timer != null)
			{
				Timer.Stop();
			}
		}

		void Timer_Tick(object sender, EventArgs e)
		{
			// Stopping the timer before starting the worker keeps ticks from piling up while the
			// check runs. backgroundWorker1_RunWorkerCompleted restarts it, but not on the path
			// that shows reminders.
			if (!backgroundWorker1.IsBusy)
			{
				ZastavSledovaniPripominek();
				bool kontrolovatDokumenty = false;
				// The counter makes every fifth worker run also check documents. Starting from 1
				// it goes 2, 3, 4, 5, and on the tick that finds 5 the flag is set and the counter
				// resets to 1. A value of 0 also triggers the check.
				if (kontroladokumentu % 5 == 0)
				{
					kontrolovatDokumenty = true;
					kontroladokumentu = 1;
				}
				else
				{
					kontroladokumentu++;
				}
				backgroundWorker1.RunWorkerAsync(kontrolovatDokumenty);
			}
		}

		void barButtonItem14_ItemClick(object sender, ItemClickEventArgs e)
		{
			using FormNavrhuAkci frm = new FormNavrhuAkci();
			// The design-actions dialog works on the currently activated form.
			frm.Form = ActivatedForm;
			frm.StartPosition = FormStartPosition.CenterParent;
			frm.ShowDialog(this);
		}

		void ó_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			SupervisorKlasikWin.ModNavrhu = !SupervisorKlasikWin.ModNavrhu;
		}

		void barButtonItem15_ItemClick(object sender, ItemClickEventArgs e)
		{
			ReloadMenu();
		}

		void barButtonItem16_ItemClick(object sender, ItemClickEventArgs e)
		{
			Serializace.VymazCacheSerializaci(null);
		}

		void barButtonItemCustpanely_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The true argument opens customization of the panels and the false argument in the
			// next handler opens customization of the main container. Both apply only when the
			// selected page is a toolbar page that carries a form container.
			if (ribbon.SelectedPage is AXRibbonToolbarPage)
			{
				((AXFormContainer)((AXRibbonToolbarPage)ribbon.SelectedPage).FormContainer?.FormContainer).ShowCustomizationForm(true);
			}
		}

		void barButtonItemCustmain_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (ribbon.SelectedPage is AXRibbonToolbarPage)
			{
				((AXFormContainer)((AXRibbonToolbarPage)ribbon.SelectedPage).FormContainer.FormContainer).ShowCustomizationForm(false);
			}
		}

		void barButtonItem1_ItemClick_1(object sender, ItemClickEventArgs e)
		{
			if (ActivatedContainer != null)
			{
				using (UlozitNastaveniJakoForm2 frm = new UlozitNastaveniJakoForm2())
				{
					// The cast yields null when the active container does not hold an
					// UlohaContainer.
					frm.WinContainer = ActivatedContainer.FormContainer as UlohaContainer;
					frm.UzivatelskyMod = SupervisorCore.UserMode == SupervisorCore.UserTypeEnum.VseobecnyUzivatel;
					frm.StartPosition = FormStartPosition.CenterParent;
					frm.ShowDialog(this);
				}

				// Rebuilds the container menu after the dialog closes, so that newly saved
				// settings appear in it.
				ActivatedContainer?.UpdateMenu();
				this.Refresh();
			}
		}

		public void SetClientRectangle(Rectangle rectangle, bool isCentered)
		{
			// The request is stored before any early return, so it stays available when the handle
			// does not exist yet.
			RectangleToBeSet = Tuple.Create(rectangle, isCentered);
			if (!IsHandleCreated)
			{
				return;
			}
			if (SupervisorWin.IsLowResolution)
			{
				WindowState = FormWindowState.Maximized;
				return;
			}

			// Sizing happens only for a secondary form that has not yet been shown. The main form
			// and forms already on screen keep their bounds.
			if (!IsMainForm && !IsShown)
			{
				// The ribbon must be initialized and its view info updated before
				// ViewInfo.Bounds.Height gives a real height.
				ribbon.ForceInitialize();
				ribbon.UpdateViewInfo();
				ribbon.SetCurrentLayoutAsDefault();
				// The requested height is for content only, so ribbon height and visible status
				// bar height are added to it.
				rectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, ribbon.ViewInfo.Bounds.Height + (StatusBar.Visible ? StatusBar.Bounds.Height : 0) + rectangle.Height);

				// At 144 DPI the factor is 1.5, so a requested width of 800 becomes 1200 pixels.
				var scaleFactor = Convert.ToDouble(DeviceDpi) / 96.0;
				Size = new Size(Convert.ToInt32(scaleFactor * rectangle.Width), Convert.ToInt32(scaleFactor * rectangle.Height));
				// Placement falls back to the main form's screen when the form has no owner.
				var parentForm = Owner ?? SupervisorWin.MainForm?.ThisForm;

				var screenRectangle = SupervisorKlasikWin.GetScreenWorkingArea(parentForm);
                Rectangle placedRectangle;

				if (isCentered)
				{
					placedRectangle = Size.PlaceIntoRectangle(screenRectangle);
                }
				else
				{
					// The non-centered path starts from the unscaled rectangle and converts it
					// with ToDpiIndependent before fitting it into the working area.
					placedRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
						.ToDpiIndependent(DeviceDpi)
						.PlaceIntoRectangle(screenRectangle);
				}

				Top = placedRectangle.Top;
				Left = placedRectangle.Left;
				ClientSize = new Size(placedRectangle.Width, placedRectangle.Height);
			}
		}

		public bool IsShown
		{
			get { return _IsShown; }
		}

		void barButtonItem17_ItemClick(object sender, ItemClickEventArgs e)
		{
			Close();
		}

		void barButtonItem2_ItemClick_1(object sender, ItemClickEventArgs e)
		{

		}

		void barButtonItem3_ItemClick_1(object sender, ItemClickEventArgs e)
		{
			UkazFormNastaveniUzivatele();
		}

		void barButtonItem10_ItemClick_1(object sender, ItemClickEventArgs e)
		{
			ChangeUserType(SupervisorCore.UserTypeEnum.Programator);
		}

		void barButtonItem18_ItemClick(object sender, ItemClickEventArgs e)
		{
			ChangeUserType(SupervisorCore.UserTypeEnum.VseobecnyUzivatel);
		}

		void barButtonItem8_ItemClick(object sender, ItemClickEventArgs e)
		{
			var acmain = ActivatedForm;
			if (acmain != null)
			{
				// Exports the active form's settings XML. DisableFormatting writes it without
				// indentation.
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = "Soubor nastavení úlohy systému NetKlasik (*.xml)|*.xml";
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						acmain.XMLSerialization.Save(dialog.FileName, SaveOptions.DisableFormatting);
					}
				}
			}
		}

		private void barButtonItem21_ItemClick(object sender, ItemClickEventArgs e)
		{

		}

		void barmenupohledy_GetItemData(object sender, EventArgs e)
		{
			if (sender is BarSubItem)
			{
				BarSubItem cmibsi = (BarSubItem)sender;

				// The submenu is cleared and rebuilt on each open, so it reflects the views of the
				// container active at that moment.
				if (ActivatedContainer != null && ActivatedContainer.FormContainer.Form != null)
				{
					cmibsi.ClearLinks();
					var pohledy = ActivatedContainer.DejSerializace().ToList();


					foreach (Serializace serializace in pohledy.OrderBy(x => x.ThisString))
					{
						BarCheckItem bci = new BarCheckItem();
						bci.Caption = serializace.ThisString;
						bci.Tag = serializace;
						// A view is checked when the form's current serialization is a Serializace
						// with the same Oid.
						bci.Checked = ActivatedContainer.FormContainer.Form.Serialization as Serializace != null && ((Serializace)ActivatedContainer.FormContainer.Form.Serialization).Oid == serializace.Oid;
						bci.ItemClick += bbi_ItemClick;
						barmenupohledy.AddItem(bci);
					}
					// The full-text item is appended under a separator only when at least one view
					// exists.
					if (pohledy.Any())
						barmenupohledy.AddItem(barButtonItemPohledyFullText).BeginGroup = true;
				}
			}
		}

		void barButtonItem22_ItemClick(object sender, ItemClickEventArgs e)
		{
			var acmain = ActivatedForm;
			if (acmain is FormData)
			{

				var cr = ((FormData)acmain).Collection.GetCriteria();
				if (cr != null)
				{
					SupervisorCore.ShowDialogMessage(cr.LegacyToString());
				}
			}
		}

		void barButtonItem24_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (ActivatedContainer != null)
				ActivatedContainer.FlyMenuIn();
		}



		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread and blocks on the async check. An exception thrown there
			// reaches RunWorkerCompleted as e.Error.
			e.Result = new KontrolaPripominekIDokumentu().SpustitProvador((bool)e.Argument).GetAwaiter().GetResult();
		}

		void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The form may have been closed while the worker was running.
			if (IsDisposed || Disposing)
				return;
			if (!e.Cancelled)
			{
				if (e.Error == null)
				{
					// A non-empty int array opens the reminders form and returns without
					// restarting the timer. Cancellation, errors, an empty array or any other
					// result fall through to restarting it.
					if (e.Result is int[] && ((int[])e.Result).Length != 0)
					{
						Pripominky = new PripominkaForm();
						Pripominky.UkazPripominky((int[])e.Result);
						return;
					}

				}
			}
			if (e.Error != null)
			{
				SupervisorCore.LogException(e.Error, LogSeverityEnum.Warning);
			}
			ZacniSledovatPripominky(60000);
		}

		int MenuDataInfoOid
		{
			get { return SupervisorKlasikCore.DejKlicDataInfa(typeof(Alvilia.Aplikace.Menu)); }
		}

		static CriteriaOperator GetGetCriteriaWithFilter(string filter)
		{
			// Combines a full-text condition on KlicovaSlova with a requirement that DataInfo is
			// set.
			return ((filter != null) ? filter.GetFulltextCriteria("KlicovaSlova") : null) & !new NullOperator("DataInfo");
		}

		Session FormSession
		{
			get { return HledacekInfo.HledacekSession; }
		}

		public (NavigationPage PageContainer, AXFormsContainer FormContainer)? paneToBeShownAfterShown
		{
			get; set;
		}

		public XPView VyhledejVSystemuDetail(string filter, int datainfooid)
		{
			// Results are limited to a single DataInfo type given by its Oid.
			var cr = GetGetCriteriaWithFilter(filter) & new BinaryOperator("DataInfo.Oid", datainfooid);

			var xview = new XPView(FormSession, typeof(AXGUID));
			xview.AddProperty("GUID");
			xview.AddProperty("DataInfo.Oid");
			xview.AddProperty("DataInfo.Name");
			// Rows are sorted by DatumPoslZmeny descending (exposed as Poradi) and by
			// FulltextPopis ascending.
			xview.AddProperty("Poradi", "DatumPoslZmeny", false, false, DevExpress.Xpo.SortDirection.Descending);
			xview.AddProperty("FulltextPopis", "FulltextPopis", false, true, DevExpress.Xpo.SortDirection.Ascending);
			xview.Criteria = cr;
			return xview;
		}

		void callback(ICollection[] result, Exception ex)
		{
		}


		void hledacekedit_EditValueChanging(object sender, ChangingEventArgs e)
		{
		}

		void hledacekedit_EditValueChanged(object sender, EventArgs e)
		{

		}

		void treeList1_VirtualTreeGetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
		{
			// In virtual mode the tree asks for children on demand, and each result supplies its
			// own Podvysledky.
			if (e.Node is VysledekHledani1)
			{
				VysledekHledani1 vys = (VysledekHledani1)e.Node;
				e.Children = vys.Podvysledky;
			}
		}	

		void treeList1_VirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
		{
			if (e.Node is VysledekHledani1)
			{
				VysledekHledani1 vys = (VysledekHledani1)e.Node;
				// Values are loaded only when a cell is requested, just before Text is read.
				vys.NactiHodnoty();
				e.CellData = vys.Text;
			}
		}

		void treeList1_DoubleClick(object sender, EventArgs e)
		{

		}

		void otevri(object data)
		{
			if (data is VysledekHledani1)
			{
				VysledekHledani1 vys = (VysledekHledani1)data;
				// A result key is either a menu node, which navigates to its task with its
				// parameters, or a Guid, which opens the data record.
				AXMenuTree vytn = vys.Klic as AXMenuTree;
				if (vytn != null)
				{

					Naviguj(new IAXNavigationEventArgs() { SelectedTask = vytn.Task, Parameters = vytn.Parameters });
				}

				else
					if (vys.Klic is Guid)
				{
					// Finds the highest Oid of the DataTyp objects whose GUID matches the key.
					// When nothing matches the result is not an int and nothing opens.
					var oid = FormSession.Evaluate(vys.DataTyp, new AggregateOperand("", "Oid", DevExpress.Data.Filtering.Aggregate.Max), new BinaryOperator("GUID.GUID", vys.Klic));
					if (oid is int)
					{
						// The search box is cleared and its popup closed before the data view
						// opens.
						VynulujFullText();
						ChovaniAplikace.ZobrazData(vys.DataTyp, new object[] { new UrceniDat(vys.DataTyp, oid) });
					}
				}
			}
		}

		void treeList1_Click(object sender, EventArgs e)
		{
			object tnode = treeList1.GetDataRecordByNode(treeList1.FocusedNode);

			otevri(tnode);
		}

		void treeList1_MouseMove(object sender, MouseEventArgs e)
		{
			if (sender is TreeList)
			{
				TreeList tl = (TreeList)sender;
				// Focus follows the mouse. Over empty space the hit node is null, which clears the
				// focus.
				var hi = tl.CalcHitInfo(e.Location);
				TreeListNode vm = hi.Node;
				tl.FocusedNode = vm;
			}
		}

		void treeList1_AfterCollapse(object sender, NodeEventArgs e)
		{
			UpdatePopup();
		}
		void UpdatePopup()
		{
			NastavVelikostPopupuHledani();
		}

		void NastavVelikostPopupuHledani()
		{
			var size = DejVelikostPopupuHledani();
			popupContainerControl1.Size = size;

			// Once the popup window exists as a Form, its client size must be set as well, not
			// only the container control's size.
			var popup = ((IPopupControl)popupContainerControl1.OwnerEdit)?.PopupWindow;
			if (popup is System.Windows.Forms.Form)
			{
				((Form)popup).ClientSize = size;
			}
		}
		void hledacekedit_BeforePopup(object sender, EventArgs e)
		{

			popupContainerControl1.Size = DejVelikostPopupuHledani();

		}


		void hledacekedit_Popup(object sender, EventArgs e)
		{
			// Update the bounds when the popup is actually displayed

			var hledacekEdit = Ribbon.Manager.ActiveEditor as PopupContainerEdit;
			if (hledacekEdit != null && hledacekEdit.IsHandleCreated)
			{
				// Deferred with BeginInvoke so the resize runs after the popup has finished
				// showing.
				hledacekEdit.BeginInvoke(new MethodInvoker(NastavVelikostPopupuHledani));
			}
		}

		Size DejVelikostPopupuHledani()
		{
			var pocetViditelnychUzlu = DejPocetViditelnychUzluHledani();
			// Without a set row height, the row is the measured text height plus 6 DPI-scaled
			// pixels.
			var radek = treeList1.RowHeight > 0 ? treeList1.RowHeight : TextRenderer.MeasureText("X", treeList1.Font).Height + 6.ToDpiIndependent(DeviceDpi);
			var headerheight = SystemInformation.BorderSize.Height * 2 + 10.ToDpiIndependent(DeviceDpi);
			// With a 20-pixel row and a 12-pixel header the minimum is 92. Ten visible nodes give
			// 212, which is then capped by the maximum height.
			var minimalHeight = radek * 4 + headerheight;
			var contentHeight = Math.Max(minimalHeight, pocetViditelnychUzlu * radek + headerheight);
			var maximalHeight = Math.Max(minimalHeight, DejMaximalniVyskuPopupuHledani(minimalHeight));

			var newHeight = Math.Min(contentHeight, maximalHeight);
			// The width is 300 pixels adjusted for the form's DPI.
			return new Size(300.ToDpiIndependent(DeviceDpi), newHeight);
		}

		int DejMaximalniVyskuPopupuHledani(int minimalHeight)
		{
			var editor = Ribbon.Manager.ActiveEditor as PopupContainerEdit;

			var monitorRectangle = editor != null ? Screen.FromControl(editor).WorkingArea : Screen.FromControl(this).WorkingArea;
			// The popup never exceeds half of the monitor's working area, unless the minimum
			// height is larger.
			var maximalMonitorHeight = monitorRectangle.Height / 2;

			if (editor == null)
			{
				return Math.Max(minimalHeight, maximalMonitorHeight);
			}

			var editorScreenRect = editor.RectangleToScreen(editor.DisplayRectangle);
			var popupHeightOverhead = SystemInformation.FrameBorderSize.Height * 2 + SystemInformation.HorizontalScrollBarHeight + 8.ToDpiIndependent(DeviceDpi);
			// Example: on a 1040-pixel work area with the editor at 80 to 100 and 30 pixels of
			// overhead, the space below is 910 and above is 50. The larger value, 910, is capped
			// at 520.
			var spaceBelow = monitorRectangle.Bottom - editorScreenRect.Bottom - popupHeightOverhead;
			var spaceAbove = editorScreenRect.Top - monitorRectangle.Top - popupHeightOverhead;
			var biggerSpace = Math.Max(spaceBelow, spaceAbove);
			return Math.Max(minimalHeight, Math.Min(maximalMonitorHeight, biggerSpace));
		}

		int DejPocetViditelnychUzluHledani()
		{
			PocetViditelnychUzluOperace op = new PocetViditelnychUzluOperace();
			// The operation walks the nodes and counts those currently visible, so collapsed
			// children are not counted.
			treeList1.NodesIterator.DoOperation(op);

			return op.Count;
		}

		void treeList1_AfterExpand(object sender, NodeEventArgs e)
		{
			UpdatePopup();
		}


		void treeList1_KeyDown(object sender, KeyEventArgs e)
		{
			// Up on the first row returns focus to the search box with its text selected.
			if (e.KeyCode == Keys.Up && treeList1.FocusedNode == treeList1.Nodes.FirstNode)
			{
				var hledacekEdit = Ribbon.Manager.ActiveEditor as PopupContainerEdit;
				if (hledacekEdit != null)
				{
					hledacekEdit.SelectAll();
					hledacekEdit.Focus();
				}
			}

			// On a node with children, Space or Enter toggles expansion. On a leaf Enter opens the
			// result, and with no focused node otevri receives null and does nothing.
			if (treeList1.FocusedNode != null && treeList1.FocusedNode.HasChildren)
			{
				if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
				{
					treeList1.FocusedNode.Expanded = !treeList1.FocusedNode.Expanded;
					return;
				}

			}
			else
			{
				if (e.KeyCode == Keys.Enter)
				{
					var tnode = treeList1.GetDataRecordByNode(treeList1.FocusedNode);
					otevri(tnode);
				}
			}
		}

		void Manager_EditorKeyDown(object sender, KeyEventArgs e) // kdyz stisknu neco v hledacce
		{
			// Down in the search box moves focus into the popup and onto the first result.
			if (e.KeyCode == Keys.Down)
			{
				try
				{
					var popup = ((IPopupControl)popupContainerControl1.OwnerEdit)?.PopupWindow;
					if (popup is System.Windows.Forms.Form)
					{
						popup.Focus();
						treeList1.MoveFirst();
					}
				}
				catch (Exception ex)
				{
					SupervisorCore.ShowException(ex);
				}
			}
		}


		public void ZobrazFultextHleda()
		{

			var hledacekEdit = Ribbon.Manager.ActiveEditor as PopupContainerEdit;
			if (hledacekEdit != null)
			{
				// The first editor button becomes a 16x16 refresh glyph and is made visible.
				// SkryjFulltextHleda hides the same button again.
				var sbtn = ((RepositoryItemButtonEdit)hledacekEdit.Properties).Buttons[0];
				sbtn.Kind = ButtonPredefines.Glyph;
				sbtn.ImageOptions.ImageUri = "Refresh".ToSvgUri();
				sbtn.ImageOptions.SvgImageSize = new Size(16, 16);
				sbtn.Visible = true;

				hledacekEdit.Refresh();
			}
		}

		public void VynulujFullText()
		{

			var hledacekEdit = Ribbon.Manager.ActiveEditor as PopupContainerEdit;
			if (hledacekEdit != null)
			{
				// Clears both the bar item value and the editor's own value and text. DoValidate
				// commits the empty value.
				hledacekEdit.ClosePopup();
				barHledani.EditValue = null;
				hledacekEdit.EditValue = null;
				hledacekEdit.Text = null;
				hledacekEdit.DoValidate();
				hledacekEdit.Refresh();
			}
		}

		public void SkryjFulltextHleda()
		{

			var hledacekEdit = Ribbon.Manager.ActiveEditor as PopupContainerEdit;
			if (hledacekEdit != null)
			{
				((RepositoryItemButtonEdit)hledacekEdit.Properties).Buttons[0].Visible = false;
				hledacekEdit.Refresh();
			}
		}

		void barHledani_ItemPress(object sender, ItemClickEventArgs e)
		{

		}
		void barHledani_EditValueChanged(object sender, EventArgs e)
		{

		}

		void navigationFrame1_SelectedPageChanged(object sender, SelectedPageChangedEventArgs e)
		{
			// Page changes raised while the ribbon form is disposing are ignored.
			if (isDisposingRibbonForm)
				return;
			var a = (NavigationPage)(((NavigationPageEventArgs)e).Page as NavigationPage);
			if (a != null)
			{
				// Each navigation page carries its forms container in Tag.
				AXFormsContainer aXFormsContainer = a.Tag as AXFormsContainer;
				if (aXFormsContainer != null)
				{
					AktivujPouzeContainer(aXFormsContainer);
				}
			}
		}

		void AktivujPouzeContainer(AXFormsContainer aktivniContainer)
		{
			if (aktivniContainer == null)
				return;
			// Exactly the chosen container is activated and every other one in FormContainers is
			// deactivated. A null container leaves all of them unchanged.
			foreach (var i in FormContainers)
			{
				if (i == aktivniContainer)
				{
					i.Activate();
				}
				else
				{
					i.Deactivate();
				}
			}
		}

		void barButtonItem24_ItemClick_1(object sender, ItemClickEventArgs e)
		{
			FindFocus(this);

		}

		/// <summary>
		/// Descends only into children that contain focus and shows the name of the focused
		/// control. Once a child reports it was found, its siblings are skipped.
		/// </summary>
		bool FindFocus(Control c)
		{
			if (c.Focused)
			{
				SupervisorCore.ShowDialogMessage(c.Name);
				return true;
			}
			else if (c.ContainsFocus)
			{
				foreach (Control ci in c.Controls)
				{
					if (FindFocus(ci))
						break;
				}
			}
			return false;
		}

		async void barButtonItem2_ItemClick_2(object sender, ItemClickEventArgs e)
		{
			// Unsent documents are sent only when no background check is running. Resetting the
			// counter to 1 pushes the next document check to the fifth worker run after this one.
			if (!backgroundWorker1.IsBusy)
			{
				await ChovaniAplikace.OdesliNeodeslaneDokumenty();
				kontroladokumentu = 1;
			}

			var dokumentyvreseni = DokumentyHelper.Provider.DejSouboryVReseni();
			if (dokumentyvreseni.Any())
			{
				// Lists the files in solution one per line, or reports that there are none.
				SupervisorCore.ShowDialogMessage(dokumentyvreseni.Aggregate((x, y) => x + Environment.NewLine + y));
			}
			else
			{
				SupervisorCore.ShowDialogMessage("Žádné soubory v řešení.");
			}
		}
	}
}
