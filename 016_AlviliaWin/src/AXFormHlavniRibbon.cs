/*
 * Builds parts of the main ribbon window at run time: a side menu whose form depends on settings,
 * and a full-text search box with a tree-list drop-down placed on the ribbon. UpdateSideMenu acts
 * only for the main form and picks one of three layouts: a flyout panel in hamburger mode, a
 * left-docked panel hosting a HamburgerMenu when SideMenuNavigation is false, and otherwise a tree
 * navigation pane. UpdateFullText creates the search editor, its popup container and a virtual
 * tree list, wires their events and assigns the editor to barHledani and the ribbon, so ribbon and
 * barHledani must already exist. Pressing Enter in that editor with non-blank text shows the
 * search and starts a count query for the trimmed text.
 */
using Torravio.Framework;
using Torravio.Win;
using Torravio.Win.Controls;
using Torravio.Win.Ribbon;
using DevExpress.Utils;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Win;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win;

public partial class AXFormHlavniRibbon : RibbonForm, IAXWinMainForm, IAXWinForm, IAXDocumentManager
{
	/// <summary>
	/// Chooses the side menu layout outside hamburger mode: false gives the HamburgerMenu panel,
	/// true gives the tree navigation pane.
	/// </summary>
	private bool SideMenuNavigation;
	private bool nastavujeSeCompactUIMode;
	private XtraUserControl sidePanel1;
	/// <summary>
	/// Stays null until UpdateSideMenu builds the hamburger flyout; once set, later calls in
	/// hamburger mode return without building another.
	/// </summary>
	private FlyoutPanel flyoutPanel1;
	private FlyoutPanelControl flyoutPanelControl1;
	private RepositoryItemPopupContainerEdit hledacekedit;
	private PopupContainerControl popupContainerControl1;
	private AXTransparentTreeList treeList1;
	private TreeListColumn treeListColumn1;
	private BarEditItem barHledani;
	private bool isReorderingRibbonPages;
	internal bool donotdeactivate;
	/// <summary>
	/// Backing field for TaskToBeRunAfterShown; nothing here reads it beyond the getter.
	/// </summary>
	private string _TaskToBeRunAfterShown;
	private bool washidden;
	private bool _IsShown;
	private RibbonPage pagetobeselectedaftershown;
	private int? indexPageToBeSelectedAfterShown;
	private bool isclosing;
	private bool isDisposingRibbonForm;
	private bool ischangingpage;
	private System.Windows.Forms.Timer changingtabstimer;
	private Tuple<UlohaContainerWithRibbon, UlohaContainerWithRibbon> riboontobeupdated;
	public readonly List<AXFormsContainer> FormContainers = new List<AXFormsContainer>();
	private bool menuvytvoreno;
	internal Tuple<Rectangle, bool> RectangleToBeSet;
	internal PripominkaForm Pripominky;
	private int kontroladokumentu;
	private string PozadovanyFiltr;
	private string PosledniHledanyFiltr;
	private bool HledamVSystemu;
	private bool exitingapp;
	private AlertControl alertControl;
	private IContainer components;
	private AXRibbonControl ribbon;
	private RibbonStatusBar ribbonStatusBar;
	private SkinRibbonGalleryBarItem skinRibbonGalleryBarItem1;
	private StromovyNavigacniPane stromovyNavigacniPane1;
	private BarSubItem AXDesigner;
	private BarButtonItem barButtonSave;
	private BarButtonItem barButtonItemSaveAs;
	private BarButtonItem barButtonItemCustvyber;
	private BarButtonItem barButtonNastaveni;
	private BarStaticItem uzivatelMenuItem;
	private BarButtonItem barButtonItem5;
	private BarAndDockingController barAndDockingController1;
	private BarButtonItem barButtonItem4;
	private BarSubItem barMenuMoznosti;
	private BarButtonItem barButtonItemVymazat;
	private BarButtonItem barButtonItem9;
	private BarButtonItem barButtonItem8;
	private BarButtonItem barButtonItem7;
	private BarButtonItem barButtonItem6;
	private BarSubItem barSubItem1;
	private BarButtonItem barButtonItem13;
	private BarButtonItem barButtonItem11;
	private BarButtonItem barButtonItem12;
	private BarSubItem barSubItemNavrh;
	private BarButtonItem barButtonItem14;
	private BarCheckItem barCheckModNavrhu;
	private BarSubItem barSubItemPomoc;
	private BarButtonItem barButtonItem15;
	private BarButtonItem barButtonItem16;
	private BarButtonItem barButtonItemCustpanely;
	private BarButtonItem barButtonItemCustmain;
	private BarButtonItem barButtonItemUUlozitJako;
	private BarButtonItem barButtonItemUzivatel;
	private PopupMenu popupMenu1;
	private BarButtonItem barButtonItem3;
	private BarButtonItem barButtonItem17;
	private BarHeaderItem barHeaderItem1;
	private BarStaticItem barStaticItem2;
	private BarStaticItem barStaticItem3;
	private BarStaticItem barStaticItem1;
	private BarButtonItem barButtonItemUPrejmenovat;
	private BarButtonItem barButtonItem1;
	private BarSubItem barSubItemRezim;
	private BarButtonItem barButtonItem10;
	private BarButtonItem barButtonItem19;
	private BarButtonItem barButtonItem20;
	private BarButtonItem barButtonItem18;
	private BarButtonItem barButtonItem21;
	private BarButtonItem barButtonItem23;
	private BarSubItem barmenupohledy;
	private BarEditItem barEditItem1;
	private BarButtonItem barButtonItem22;
	private BarButtonItem barButtonItemPohledyFullText;
	public NavigationFrame Navigation;
	private BackgroundWorker backgroundWorker1;
	private System.Windows.Forms.Timer Timer;
	private RepositoryItemButtonEdit repositoryItemButtonEdit1;
	private BarButtonItem barButtonItem24;
	private BarButtonItem barButtonItem2;
	private BackgroundWorker backgroundWorker2;
	private BarButtonItem barButtonItem25;
	private BarButtonItem barButtonItem26;
	private BarStaticItem barStaticItem4;
	private BarStaticItem barStaticItem5;
	private BarStaticItem barStaticItem6;
	private BarButtonItem barButtonItem30;
	private BarStaticItem barStaticItem7;
	private BarSubItem aktualniRokMenu;
	private SkinPaletteRibbonGalleryBarItem skinPaletteRibbonGalleryBarItem1;
	private BarToggleSwitchItem barToggleSwitchItem1;
	private BarEditItem barEditItem2;
	private RepositoryItemTrackBar repositoryItemTrackBar1;
	private BarToggleSwitchItem barToggleSwitchItem2;
	private BarSubItem barMoznostiVzhledu;
	private PopupMenu popupMenu2;
	private NavigationPage navigationPage1;
	private NotifyIcon notifyIcon1;
	private BarToggleSwitchItem barToggleSwitchItem3;
	private TransitionManager transitionManager1;
	private SkinDropDownButtonItem skinDropDownButtonItem1;
	private SkinPaletteDropDownButtonItem skinPaletteDropDownButtonItem1;
	private BarHeaderItem barHeaderItem2;
	private BarToggleSwitchItem barToggleSwitchItem4;
	private SkinPaletteDropDownButtonItem skinPaletteDropDownButtonItem2;
	private SkinRibbonGalleryBarItem skinRibbonGalleryBarItem2;
	private BarSubItem barmenujazyk;
	private BarButtonItem barButtonItem27;
	private BarButtonItem barButtonItem28;
	private BarButtonItem barButtonItem29;
	private BarButtonItem barButtonItem31;
	private BarButtonItem barButtonItem32;
	private BarButtonItem barButtonItem33;

	public string TaskToBeRunAfterShown
	{
		get
		{
			return _TaskToBeRunAfterShown;
		}
		set
		{
			// String == compares contents, so assigning an equal value leaves the field as it is.
			if (!(_TaskToBeRunAfterShown == value))
			{
				_TaskToBeRunAfterShown = value;
			}
		}
	}

	/// <summary>
	/// AfterInitialization has the DevExpress form base show the window only once its
	/// initialization has finished.
	/// </summary>
	protected override FormShowMode ShowMode => FormShowMode.AfterInitialization;

	internal void HideMenu()
	{
		// The null-conditional call lets HideMenu run when no flyout panel was ever created, as in
		// the non-hamburger layouts.
		flyoutPanel1?.HidePopup();
		Refresh();
	}

	public bool IsMainForm { get; set; }

	/// <summary>
	/// Ties the side menu to IsMainForm, so UpdateSideMenu does nothing for windows that are not
	/// the main form.
	/// </summary>
	private bool SideMenuVisible => IsMainForm;

	/// <summary>
	/// Evaluated on every access, so a changed setting or resolution state affects the next
	/// UpdateSideMenu call; either condition alone turns hamburger mode on.
	/// </summary>
	private bool IsHamburger => AplikaceHelper.NastaveniProgramuObsolote.Vzhled.HamburgerMenu || SupervisorWin.IsLowResolution;

	private void UpdateSideMenu()
	{
		if (!SideMenuVisible)
		{
			return;
		}
		if (IsHamburger)
		{
			// Guard against a repeated call adding a second flyout panel to Controls.
			if (flyoutPanel1 != null)
			{
				return;
			}
			flyoutPanel1 = new FlyoutPanel();
			flyoutPanelControl1 = new FlyoutPanelControl();
			((ISupportInitialize)flyoutPanel1).BeginInit();
			flyoutPanel1.SuspendLayout();
			((ISupportInitialize)flyoutPanelControl1).BeginInit();
			flyoutPanel1.Controls.Add(flyoutPanelControl1);
			flyoutPanel1.Location = new Point(69, 376);
			flyoutPanel1.Name = "flyoutPanel1";
			// Anchored top-left to Navigation and closed by any click outside it, so it behaves as
			// a pop-out menu rather than a fixed pane.
			flyoutPanel1.Options.AnchorType = PopupToolWindowAnchor.TopLeft;
			flyoutPanel1.Options.CloseOnOuterClick = true;
			flyoutPanel1.OwnerControl = Navigation;
			flyoutPanel1.Size = new Size(200, 150);
			flyoutPanel1.TabIndex = 0;
			// The panel joins the form's controls before EndInit, while its settings are still
			// frozen.
			Controls.Add(flyoutPanel1);
			flyoutPanel1.OwnerControl = Navigation;
			flyoutPanelControl1.Dock = DockStyle.Fill;
			flyoutPanelControl1.Location = new Point(0, 0);
			flyoutPanelControl1.Name = "flyoutPanelControl1";
			flyoutPanelControl1.Size = new Size(200, 150);
			flyoutPanelControl1.TabIndex = 0;
			flyoutPanelControl1.FlyoutPanel = flyoutPanel1;
			((ISupportInitialize)flyoutPanel1).EndInit();
			flyoutPanel1.ResumeLayout(performLayout: false);
			((ISupportInitialize)flyoutPanelControl1).EndInit();
			return;
		}
		// Non-hamburger layout without tree navigation: a 200-pixel left-docked panel that hosts
		// the HamburgerMenu control.
		if (!SideMenuNavigation)
		{
			sidePanel1 = new XtraUserControl();
			sidePanel1.Dock = DockStyle.Left;
			sidePanel1.Location = new Point(138, 49);
			sidePanel1.Name = "sidePanel1";
			sidePanel1.Size = new Size(200, 589);
			sidePanel1.TabIndex = 11;
			sidePanel1.Text = "sidePanel1";
			HamburgerMenu hamburgerMenu = new HamburgerMenu { Dock = DockStyle.Fill };
			// If DejStromoveMenu returns null, or its Items is empty, the menu receives null
			// through the null-conditional call and FirstOrDefault.
			hamburgerMenu.Menu = SupervisorKlasikCore.DejStromoveMenu()?.Items.FirstOrDefault();
			// Both the HamburgerMenu and the tree pane send navigation to the same
			// stromovyNavigacniPane1_Navigated handler.
			hamburgerMenu.Navigated += new IAXNavigationHandler(stromovyNavigacniPane1_Navigated);
			sidePanel1.Controls.Add(hamburgerMenu);
			// Load runs after Menu is assigned and the control is placed in the panel, so it sees
			// the chosen menu root.
			hamburgerMenu.Load();
			Controls.Add(sidePanel1);
			// WinForms docks controls in reverse z-order; bringing the side panel forward and then
			// Navigation puts Navigation on top, so it is laid out after the left-docked panel and
			// is not covered by it.
			sidePanel1.BringToFront();
			Navigation.BringToFront();
			return;
		}
		// Tree navigation layout: a left-docked 138-pixel navigation pane, with the same z-order
		// step at the end as the panel variant.
		stromovyNavigacniPane1 = new StromovyNavigacniPane();
		((ISupportInitialize)stromovyNavigacniPane1).BeginInit();
		stromovyNavigacniPane1.ActiveGroup = null;
		stromovyNavigacniPane1.Dock = DockStyle.Left;
		stromovyNavigacniPane1.Location = new Point(0, 49);
		stromovyNavigacniPane1.Name = "stromovyNavigacniPane1";
		// A group client height of 10 and an expanded width equal to the control width keep the
		// pane at its 138-pixel design width when expanded.
		stromovyNavigacniPane1.NavigationPaneGroupClientHeight = 10;
		stromovyNavigacniPane1.OptionsNavPane.ExpandedWidth = 138;
		stromovyNavigacniPane1.PaintStyleKind = NavBarViewKind.NavigationPane;
		stromovyNavigacniPane1.Size = new Size(138, 589);
		stromovyNavigacniPane1.TabIndex = 2;
		stromovyNavigacniPane1.Text = "stromovyNavigacniPane1";
		stromovyNavigacniPane1.Visible = true;
		stromovyNavigacniPane1.Navigated += new IAXNavigationHandler(stromovyNavigacniPane1_Navigated);
		Controls.Add(stromovyNavigacniPane1);
		((ISupportInitialize)stromovyNavigacniPane1).EndInit();
		stromovyNavigacniPane1.BringToFront();
		Navigation.BringToFront();
	}

	private void UpdateFullText()
	{
		// Each call creates a fresh editor, popup container, tree list and column and replaces the
		// earlier field values.
		hledacekedit = new RepositoryItemPopupContainerEdit();
		popupContainerControl1 = new PopupContainerControl();
		treeList1 = new AXTransparentTreeList();
		treeListColumn1 = new TreeListColumn();
		((ISupportInitialize)hledacekedit).BeginInit();
		((ISupportInitialize)popupContainerControl1).BeginInit();
		popupContainerControl1.SuspendLayout();
		((ISupportInitialize)treeList1).BeginInit();
		// Resources come from the form's own resource set; the search icon reuses the image stored
		// under barButtonItem25's key.
		ComponentResourceManager resources = new ComponentResourceManager(typeof(AXFormHlavniRibbon));
		hledacekedit.Buttons.AddRange(new EditorButton[1]
		{
			new EditorButton(ButtonPredefines.DropDown, "", -1, true, false, false, new EditorButtonImageOptions())
		});
		hledacekedit.ContextImageOptions.SvgImage = (SvgImage)resources.GetObject("barButtonItem25.ImageOptions.SvgImage");
		hledacekedit.ContextImageOptions.SvgImageSize = new Size(16, 16);
		hledacekedit.Name = "hledacekedit";
		hledacekedit.NullValuePrompt = SupervisorCore.Translate("Prohledat Torravio ERP");
		// Shows the translated prompt for an empty string as well as for null, so a cleared box
		// still shows the hint.
		hledacekedit.NullValuePromptShowForEmptyValue = true;
		hledacekedit.PopupControl = popupContainerControl1;
		// Standard text style keeps the box typeable, which the Enter handler depends on to read
		// its Text.
		hledacekedit.TextEditStyle = TextEditStyles.Standard;
		hledacekedit.EditValueChanged += hledacekedit_EditValueChanged;
		hledacekedit.EditValueChanging += hledacekedit_EditValueChanging;
		hledacekedit.KeyDown += Hledacekedit_KeyDown;
		hledacekedit.BeforePopup += hledacekedit_BeforePopup;
		hledacekedit.Popup += hledacekedit_Popup;
		popupContainerControl1.Controls.Add(treeList1);
		popupContainerControl1.Location = new Point(303, 38);
		popupContainerControl1.Name = "popupContainerControl1";
		popupContainerControl1.Size = new Size(474, 391);
		popupContainerControl1.TabIndex = 0;
		treeList1.BorderStyle = BorderStyles.NoBorder;
		treeList1.Columns.AddRange(new TreeListColumn[1]
		{
			treeListColumn1
		});
		treeList1.Cursor = Cursors.Default;
		treeList1.Dock = DockStyle.Fill;
		// Clicking expands a node, and hovering moves focus to the node under the mouse, so the
		// list works like a menu of results.
		treeList1.ExpandNodeWhenClicked = true;
		// No focused-row colour and no focus rectangle, so the hover focus set on the next line
		// leaves no highlight of its own.
		treeList1.FocusedColor = null;
		treeList1.FocusNodeOnMouseOver = true;
		treeList1.Location = new Point(0, 0);
		treeList1.Name = "treeList1";
		treeList1.OptionsBehavior.AllowPixelScrolling = DefaultBoolean.True;
		treeList1.OptionsBehavior.Editable = false;
		treeList1.OptionsBehavior.ReadOnly = true;
		treeList1.OptionsView.FocusRectStyle = DrawFocusRectStyle.None;
		treeList1.OptionsView.ShowColumns = false;
		treeList1.OptionsView.ShowHorzLines = false;
		treeList1.OptionsView.ShowIndentAsRowStyle = true;
		treeList1.OptionsView.ShowIndicator = false;
		treeList1.OptionsView.ShowVertLines = false;
		// repositoryItemButtonEdit1 is a designer field, so it must be created before this method
		// runs.
		treeList1.RepositoryItems.AddRange(new RepositoryItem[1] { repositoryItemButtonEdit1 });
		treeList1.Size = new Size(474, 391);
		treeList1.TabIndex = 0;
		treeList1.AfterExpand += treeList1_AfterExpand;
		treeList1.AfterCollapse += treeList1_AfterCollapse;
		// Virtual mode: child nodes and cell texts are supplied on demand by these two handlers
		// instead of a bound data source.
		treeList1.VirtualTreeGetChildNodes += treeList1_VirtualTreeGetChildNodes;
		treeList1.VirtualTreeGetCellValue += treeList1_VirtualTreeGetCellValue;
		treeList1.Click += treeList1_Click;
		treeList1.DoubleClick += treeList1_DoubleClick;
		treeList1.KeyDown += treeList1_KeyDown;
		treeList1.MouseMove += treeList1_MouseMove;
		treeListColumn1.Caption = "treeListColumn1";
		// The handler for cell values is asked for this single "Text" column, which is the only
		// column and is shown without a header.
		treeListColumn1.FieldName = "Text";
		treeListColumn1.MinWidth = 34;
		treeListColumn1.Name = "treeListColumn1";
		treeListColumn1.OptionsColumn.AllowFocus = false;
		treeListColumn1.Visible = true;
		treeListColumn1.VisibleIndex = 0;
		// The search item sits at the right end of the ribbon as a 300 by 22 editor with no
		// caption text shown.
		barHledani.Alignment = BarItemLinkAlignment.Right;
		barHledani.Caption = SupervisorCore.Translate("Vyhledat");
		barHledani.CausesValidation = true;
		barHledani.Edit = hledacekedit;
		barHledani.EditHeight = 22;
		barHledani.EditWidth = 300;
		barHledani.Id = 3;
		barHledani.Name = "barHledani";
		barHledani.RibbonStyle = RibbonItemStyles.SmallWithoutText;
		barHledani.EditValueChanged += barHledani_EditValueChanged;
		barHledani.ItemPress += barHledani_ItemPress;
		// Registering the editor in the ribbon's repository makes the ribbon hold it alongside its
		// other editors.
		ribbon.RepositoryItems.AddRange(new RepositoryItem[1] { hledacekedit });
		((ISupportInitialize)hledacekedit).EndInit();
		((ISupportInitialize)popupContainerControl1).EndInit();
		popupContainerControl1.ResumeLayout(performLayout: false);
		((ISupportInitialize)treeList1).EndInit();
	}

	private void Hledacekedit_KeyDown(object sender, KeyEventArgs e)
	{
		// Returns for any key other than Enter, for a sender that is not a PopupContainerEdit, and
		// for empty or whitespace-only text.
		if (e.KeyCode != Keys.Enter || !(sender is PopupContainerEdit popupContainerEdit) || string.IsNullOrWhiteSpace(popupContainerEdit.Text))
		{
			return;
		}
		ZobrazFultextHleda();
		// Moves focus to the first visible link of barHledani; with no visible link the
		// null-conditional makes this step do nothing.
		barHledani.Links.FirstOrDefault((BarItemLink x) => x.Visible)?.Focus();
		// The search runs on the trimmed text, so "  faktura " is queried as "faktura".
		VyhledejVSystemuPocty(popupContainerEdit.Text.Trim());
		// Marks Enter as handled so it is not processed further after the search has started.
		e.Handled = true;
	}
}
