/*
 * Hosts an AXForm inside a container that carries its own DevExpress ribbon. It registers itself
 * as the FormContainer of the given AXFormsContainer and hands the previous container to the main
 * ribbon form's UpdateRibbon. It lazily creates one toolbar page per container, fills it once from
 * the form's toolbar and titles it with the task or form caption. UpdateSize works out the window
 * rectangle from the pane's minimum size, the form's size and an optional OK-button strip, and
 * applies it to the parent container. The font-ratio cache lives in static fields shared by all
 * instances.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using Torravio.Win.Controls;
using Torravio.Win.Ribbon;
using DevExpress.XtraLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win;

public class UlohaContainerWithRibbon : UlohaContainerWithBars {
	/// <summary>
	/// Holds the font the cached _fontRatio was measured with; a change of the DevExpress default
	/// font triggers a new measurement.
	/// </summary>
	public static Font _fontRatioFont;
	/// <summary>
	/// Size of the test string in Segoe UI 10, measured once and used as the baseline for the
	/// ratio.
	/// </summary>
	public static SizeF? _fontRatioDefaultFontSize;
	public static string _fontRatioTestString = "abcdefghchijklmnopqrstuvwxy 0123456789!?:-)(";
	public static SizeF _fontRatio = new SizeF(1, 1);
	/// <summary>
	/// Cleared by initialize, so init registers the container with its parent right away instead of
	/// waiting for AfterShown.
	/// </summary>
	private bool aftershown = true;
	private bool _RibbonPageMerged;
	private AXRibbonToolbarPage _ToolbarPage;
	private IContainer components;
	private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl1;
	private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;

	public UlohaContainerWithRibbon(AXForm form = null, AXFormsContainer container = null,
			AXFormHlavniRibbon parentForm = null)
			: base(form) {
		// Captures the container's previous ribbon container before it is replaced, so
		// UpdateRibbon can work from both.
		UlohaContainerWithRibbon oldformcontainer = null;
		if ((container?.FormContainer as UlohaContainerWithRibbon) != null)
			oldformcontainer = container?.FormContainer as UlohaContainerWithRibbon;
		ParentAXForm = container;
		// Requires a non-null container, since this container is installed as its FormContainer
		// here.
		ParentAXForm.FormContainer = this;
		initialize(oldformcontainer);
	}


	public UlohaContainerWithRibbon()
			: base() {
		initialize(null);
	}

	protected override void OnLoad(EventArgs e) {
		base.OnLoad(e);
		// Auto-sized forms are sized again once loaded, because the layout's preferred size is
		// only used after the handle exists.
		if (Form.AutoSize)
			UpdateSize();
		SupervisorCore.ShowTime("container loaded");
	}

	private void initialize(UlohaContainerWithRibbon oldformcontainer) {
		aftershown = false;
		// Layout stays suspended through designer setup, init and the first toolbar build, and is
		// performed once before the initial UpdateSize.
		SuspendLayout();

		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		var pcontainer = ParentAXForm as AXFormsContainer;
		var pform = pcontainer?.ParentWinForm as AXFormHlavniRibbon;
		// Add any initialization after the InitializeComponent() call
		init(Form, pcontainer, pform, oldformcontainer);

		UpdateToolBar();

		ResumeLayout(false);
		PerformLayout();

		UpdateSize();
	}

	public void UkazNahled() {
	}

	/// <summary>
	/// Refreshes the AXLayout of every pane that is an AXPaneContainer; other panes are skipped.
	/// </summary>
	public void UpdateSerialization() { Panes.ForEach(x => (x as AXPaneContainer)?.AXLayout?.Refresh()); }

	public override void AfterShown() {
		MyInvoke((Action)(() => {
			if (aftershown)
				(ParentAXForm as AXFormsContainer)?.AddContainer(this);
		}));
		base.AfterShown();
		// Checked after base.AfterShown so that a merged ribbon stays hidden.
		if (RibbonPageMerged)
			Ribbon.Visible = false;
	}

	public void ukazpdf() {
		// Expects a pane docked as Main to be present.
		Panes.FirstOrDefault(x => x.Pane.Dock == AXPane.AXPaneDockingEnum.Main).Pane.Visible = true;
	}

	private void init(AXForm form, AXFormsContainer container, AXFormHlavniRibbon parentForm,
			UlohaContainerWithRibbon oldformcontainer) {
		Dock = DockStyle.Fill;

		if (!aftershown)
			(ParentAXForm as AXFormsContainer)?.AddContainer(this);

		var parentform = ParentAXForm?.ThisForm as AXFormHlavniRibbon;
		if (parentform != null) {
			UpdateToolBar();
			// The parent ribbon is updated only when the hosting form is an AXFormHlavniRibbon,
			// after this container's own toolbar has been built.
			parentform.UpdateRibbon(this, oldformcontainer);
		}
	}

	public void UpdateSize(AXPaneContainer pane = null) {
		var form = Form;
		if (form == null)
			return;
		var container = ParentAXForm as AXFormsContainer;
		var parentform = container?.ParentWinForm as AXFormHlavniRibbon;

		var margins = 0;
		if (form.AutoSize)
			AfterLoad();
		if (form.IsNested) {
			// The OK strip is added for nested forms that show an OK button, unless the form is
			// auto-sized and has no handle yet. The margin is the strip's minimum height plus its
			// top and bottom spacing.
			if ((!form.AutoSize || IsHandleCreated) && form.ShowOKButton) {
				var layout = new DevExpress.XtraLayout.LayoutControl { Dock = DockStyle.Bottom };
				layout.Root.DefaultLayoutType = DevExpress.XtraLayout.Utils.LayoutType.Horizontal;

				if (form.ShowOKButton) {
					var cmdOk = new DevExpress.XtraEditors.SimpleButton {
						Text = "OK", Width = 80, Dock = DockStyle.Bottom, MinimumSize = new Size(80, 0),
						MaximumSize = new Size(80, 0)
					};
					cmdOk.Click += (s, e) => {
						form.AXDialogResult = SupervisorCore.AXDialogResultEnum.AXDialogResultOK;
						form.Close(true);
					};
					layout.Root.Add(new DevExpress.XtraLayout.LayoutControlItem
							{ Control = cmdOk, ControlAlignment = ContentAlignment.MiddleCenter, TextVisible = false });
					layout.Height = layout.Root.MinSize.Height;
					Controls.Add(layout);
				}

				margins = layout.Root.MinSize.Height + layout.Root.Spacing.Top + layout.Root.Spacing.Bottom;
			}
		} else
			margins = 0;
		var panewidth = pane?.MinSize.Width ?? MinSize.Width;
		var minw = panewidth;
		// The width never shrinks below the pane minimum: with a form 600 wide and a minimum of
		// 400 it is 601, and with a minimum of 700 it is 700.
		var maxw = Math.Max(form.Width + 1, minw);
		var rec = new Rectangle();
		// An auto-sized form with a handle gets the layout root's minimum height plus the layout
		// margins, the OK margin and 10 units converted for DeviceDpi. A maximized form in the
		// other case leaves the rectangle empty.
		if (form.AutoSize && IsHandleCreated) {
			pane = MainPane as AXPaneContainer;
			var mh = pane.AXLayout.GetPreferredSize(new Size()).Height +
					((LayoutControl)pane.AXLayout).Root.MinSize.Height;
			var msize = ((LayoutControl)pane.AXLayout).Root.MinSize;
			msize = new Size(msize.Width + pane.AXLayout.Margin.Left + pane.AXLayout.Margin.Right,
					msize.Height + pane.AXLayout.Margin.Top + pane.AXLayout.Margin.Bottom);

			rec = new Rectangle(Point.Empty,
				new Size(maxw, msize.Height + margins + 10.ToDpiIndependent(DeviceDpi)));
		} else if (!form.Maximizied) {
			var h = form.Height;
			rec = new Rectangle(form.Left, form.Top, maxw, (h + margins).ToDpiIndependent(DeviceDpi));
		}

		// Only containers under a form that is not the main form are resized: they are either
		// maximized or given the rectangle, centered when the form asks for it.
		if (container != null && !parentform.IsMainForm)
			if (form.Maximizied)
				parentform.ThisForm.WindowState = FormWindowState.Maximized;
			else
				container.SetClientRectangle(rec, form.IsCentered || form.IsParentCentered);

		return;
	}

	/// <summary>
	///     Factor pro škálování konstantních skaler (např. velikost
	///     popisku, margin může být závislá na fontu.
	/// </summary>
	public SizeF FontRatioxxx {
		get {
			// On the first call the cache takes the current default font, so the ratio stays 1:1
			// until that font changes. After a change, a test string 330 wide against a baseline
			// of 300 gives a width ratio of 1.1.
			if (_fontRatioFont == null)
				_fontRatioFont = DevExpress.Utils.AppearanceObject.DefaultFont;
			if (DevExpress.Utils.AppearanceObject.DefaultFont.Name != _fontRatioFont.Name ||
					DevExpress.Utils.AppearanceObject.DefaultFont.Size != _fontRatioFont.Size) {
				if (_fontRatioDefaultFontSize == null)
					_fontRatioDefaultFontSize =
						CreateGraphics().MeasureString(_fontRatioTestString, new Font("Segoe UI", 10));
				_fontRatioFont = DevExpress.Utils.AppearanceObject.DefaultFont;
				var measure = CreateGraphics().MeasureString(_fontRatioTestString, _fontRatioFont);

				_fontRatio = new SizeF(measure.Width / _fontRatioDefaultFontSize.Value.Width,
					measure.Height / _fontRatioDefaultFontSize.Value.Height);
			}

			return _fontRatio;
		}
	}

	/// <summary>
	/// Clears the reference only when the released page is this container's own page.
	/// </summary>
	internal void ReleaseToolbarPage(AXRibbonToolbarPage toolbarPage) { if (_ToolbarPage == toolbarPage) _ToolbarPage = null; }


	/// <summary>
	///     Ribbon stránka z lištou specifická pro aktuální formulář.
	///     Pokud není zatím založena, je založena a přidána do ribbonu.
	/// </summary>
	public AXRibbonToolbarPage ToolbarPage {
		get {
			// Created on first access and selected in the ribbon. Reading this property from
			// UpdateCaption or UpdateToolBar therefore creates the page.
			if (Ribbon != null && _ToolbarPage == null) {
				_ToolbarPage = new AXRibbonToolbarPage();
				_ToolbarPage.Text = "Lišta";
				_ToolbarPage.Visible = true;
				Ribbon.Pages.Add(_ToolbarPage);
				ribbonControl1.SelectedPage = _ToolbarPage;
			}

			return _ToolbarPage;
		}
	}

	protected override void UpdateCaption() {
		// Under a main-form ribbon, the uppercased form caption goes on the toolbar page instead
		// of the base caption, unless the page keeps its saved caption.
		if (ParentAXForm?.ThisForm is AXFormHlavniRibbon &&
				((AXFormHlavniRibbon)ParentAXForm.ThisForm).Ribbon is AXRibbonControl && ToolbarPage != null &&
				((AXRibbonControl)((AXFormHlavniRibbon)ParentAXForm.ThisForm).Ribbon).IsMainForm) {
			if (ToolbarPage.PreserveSavedCaption)
				return;

			var caption = Form.GetCaption();
			ToolbarPage.Text = caption == null ? null : caption.ToUpper();

			return;
		}

		base.UpdateCaption();
	}

	public DevExpress.XtraBars.Ribbon.RibbonControl Ribbon => ribbonControl1;

	public bool RibbonPageMerged {
		get => _RibbonPageMerged;
		set {
			if (_RibbonPageMerged == value)
				return;
			_RibbonPageMerged = value;

			// Setting false does not show the ribbon again.
			if (value)
				Ribbon.Visible = false;
		}
	}

	public override void UpdateToolBar() {
		// The page's FormContainer is null only until the first successful pass, so the toolbar is
		// filled once per page.
		if (ToolbarPage != null && ToolbarPage.FormContainer == null && Form != null) {
			if (Form != null) Form.LoadIfNeeded();
			ToolbarPage.FormContainer = ParentAXForm as AXFormsContainer;
			ToolbarPage.UpdateToolbar();
			if (!ToolbarPage.PreserveSavedCaption)
				if (!string.IsNullOrWhiteSpace(Form?.Task?.Caption))
					ToolbarPage.Text = Form.Task.Caption;
			// Nested forms get a minimized ribbon; in an extended container the quick access
			// toolbar moves below and page headers stay visible.
			if (Form.IsNested) {
				ribbonControl1.Minimized = true;
			} else {
				if (ParentAXForm is AXUlohaContainerExteded) {
					ribbonControl1.ToolbarLocation =
						DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Below;
					ribbonControl1.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
					ribbonControl1.Minimized =
						true;
				}
			}

			base.UpdateToolBar();
			// Runs last, so the form caption can replace the task caption set above.
			UpdateCaption();
		}
	}


	public override DevExpress.XtraBars.BarManager BarManager => Ribbon.Manager;

	/// <summary>
	///     Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">
	///     true if managed resources should be disposed; otherwise, false
	///     .
	/// </param>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			// The page is removed from the ribbon before it is disposed, and the field is cleared
			// so ReleaseToolbarPage finds nothing.
			if (_ToolbarPage != null) {
				Ribbon?.Pages.Remove(_ToolbarPage);
				_ToolbarPage.Dispose();
				_ToolbarPage = null;
			}

			components?.Dispose();
		}

		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary>
	///     Required method for Designer support - do not modify
	///     the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		ribbonControl1 = new DevExpress.XtraBars.Ribbon.RibbonControl();
		ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
		((ISupportInitialize)flyoutPanelControl1).BeginInit();
		((ISupportInitialize)ribbonControl1).BeginInit();
		SuspendLayout();
		// 
		// ribbonControl1
		// 
		ribbonControl1.Dock = DockStyle.None;
		ribbonControl1.ExpandCollapseItem.Id = 0;
		ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[]
				{ ribbonControl1.ExpandCollapseItem, ribbonControl1.SearchEditItem });
		ribbonControl1.Location = new Point(15, 14);
		ribbonControl1.MaxItemId = 1;
		ribbonControl1.Name = "ribbonControl1";
		ribbonControl1.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] { ribbonPage1 });
		ribbonControl1.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
		ribbonControl1.Size = new Size(835, 95);
		ribbonControl1.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
		// 
		// ribbonPage1
		// 
		ribbonPage1.Name = "ribbonPage1";
		ribbonPage1.Text = "ribbonPage1";
		// 
		// UlohaContainerWithRibbon
		//
		AutoScaleMode = AutoScaleMode.Dpi;
		Controls.Add(ribbonControl1);
		Name = "UlohaContainerWithRibbon";
		Controls.SetChildIndex(ribbonControl1, 0);
		((ISupportInitialize)flyoutPanelControl1).EndInit();
		((ISupportInitialize)ribbonControl1).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	#endregion
}
