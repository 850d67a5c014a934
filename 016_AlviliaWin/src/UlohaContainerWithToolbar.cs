/*
 * Hosts a form with a single DevExpress bar named "Tools" instead of a ribbon. UpdateToolBar binds
 * that bar to the parent forms container, rebuilds it and hides it when it has no item links.
 * After loading, and only when Supervisor.Blikani is set inside an extended container, the bar's
 * controller is reapplied with the parent's back color and the tab fore color.
 */
using Torravio.Framework;
using Torravio.Win;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Alvilia.Win;

public class UlohaContainerWithToolbar : UlohaContainerWithBars {
	private IContainer components;
	private BarManager barManager1;
	private AXBar bar1;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
	private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
	private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;

	public UlohaContainerWithToolbar() {
		InitializeComponent();
	}

	public override BarManager BarManager => barManager1;

	public override void UpdateToolBar() {
		bar1.FormContainer = ParentAXForm as AXFormsContainer;
		bar1.UpdateToolbar();
		// An empty toolbar is hidden, so no blank strip is left at the top.
		bar1.Visible = bar1.ItemLinks.Count != 0;
		base.UpdateToolBar();
	}


	/// <summary>
	///     When the form has been loaded and is ready to paint.
	/// </summary>
	public override void AfterLoad() {
		base.AfterLoad();

		if (Supervisor.Blikani)
			if (ParentAXForm is AXUlohaContainerExteded) {
				var ul = (AXUlohaContainerExteded)ParentAXForm;
				// The designer controller is reassigned before its appearance is changed, so the
				// bar manager uses these colors.
				BarManager.Controller = barAndDockingController1;
				barAndDockingController1.AppearancesBar.Dock.BackColor = ul.ParentBackColor;
				barAndDockingController1.AppearancesBar.Bar.ForeColor = SupervisorWin.TabForeColor;
			}
	}

	/// <summary>
	///     Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">
	///     true if managed resources should be disposed; otherwise, false
	///     .
	/// </param>
	protected override void Dispose(bool disposing) {
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary>
	///     Required method for Designer support - do not modify
	///     the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		components = new System.ComponentModel.Container();
		barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
		barManager1 = new DevExpress.XtraBars.BarManager(components);
		bar1 = new AXBar();
		barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
		repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
		((System.ComponentModel.ISupportInitialize)flyoutPanelControl1).BeginInit();
		((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
		((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
		((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
		((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).BeginInit();
		SuspendLayout();
		// 
		// barAndDockingController1
		// 
		barAndDockingController1.AppearancesRibbon.FormCaption.FontSizeDelta = 4;
		barAndDockingController1.AppearancesRibbon.FormCaption.FontStyleDelta =
				System.Drawing.FontStyle.Bold;
		barAndDockingController1.AppearancesRibbon.FormCaption.Options.UseFont = true;
		barAndDockingController1.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
		barAndDockingController1.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
		// 
		// barManager1
		// 
		barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1 });
		barManager1.Controller = barAndDockingController1;
		barManager1.DockControls.Add(barDockControlTop);
		barManager1.DockControls.Add(barDockControlBottom);
		barManager1.DockControls.Add(barDockControlLeft);
		barManager1.DockControls.Add(barDockControlRight);
		barManager1.Form = this;
		barManager1.MaxItemId = 4;
		barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[]
				{ repositoryItemTextEdit1, repositoryItemButtonEdit1 });
		barManager1.TransparentEditors = true;
		// 
		// bar1
		// 
		bar1.BarName = "Tools";
		bar1.DockCol = 0;
		bar1.DockRow = 0;
		bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		bar1.FormContainer = null;
		bar1.OptionsBar.DrawBorder = false;
		bar1.OptionsBar.DrawDragBorder = false;
		bar1.OptionsBar.UseWholeRow = true;
		bar1.Text = "Tools";
		// 
		// barDockControlTop
		// 
		barDockControlTop.CausesValidation = false;
		barDockControlTop.Dock = DockStyle.Top;
		barDockControlTop.Location = new System.Drawing.Point(0, 0);
		barDockControlTop.Size = new System.Drawing.Size(977, 25);
		// 
		// barDockControlBottom
		// 
		barDockControlBottom.CausesValidation = false;
		barDockControlBottom.Dock = DockStyle.Bottom;
		barDockControlBottom.Location = new System.Drawing.Point(0, 677);
		barDockControlBottom.Size = new System.Drawing.Size(977, 0);
		// 
		// barDockControlLeft
		// 
		barDockControlLeft.CausesValidation = false;
		barDockControlLeft.Dock = DockStyle.Left;
		barDockControlLeft.Location = new System.Drawing.Point(0, 25);
		barDockControlLeft.Size = new System.Drawing.Size(0, 652);
		// 
		// barDockControlRight
		// 
		barDockControlRight.CausesValidation = false;
		barDockControlRight.Dock = DockStyle.Right;
		barDockControlRight.Location = new System.Drawing.Point(977, 25);
		barDockControlRight.Size = new System.Drawing.Size(0, 652);
		// 
		// repositoryItemTextEdit1
		// 
		repositoryItemTextEdit1.AutoHeight = false;
		repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
		repositoryItemTextEdit1.NullValuePrompt = "hledat...";
		// 
		// repositoryItemButtonEdit1
		// 
		repositoryItemButtonEdit1.AutoHeight = false;
		repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
				{ new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls
						.ButtonPredefines.Close) });
		repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
		repositoryItemButtonEdit1.NullValuePrompt = "hledaný text ...";
		repositoryItemButtonEdit1.NullValuePromptShowForEmptyValue = true;
		// 
		// UlohaContainerWithToolbar
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		AutoScaleMode = AutoScaleMode.Dpi;
		Controls.Add(barDockControlLeft);
		Controls.Add(barDockControlRight);
		Controls.Add(barDockControlBottom);
		Controls.Add(barDockControlTop);
		Name = "UlohaContainerWithToolbar";
		Controls.SetChildIndex(barDockControlTop, 0);
		Controls.SetChildIndex(barDockControlBottom, 0);
		Controls.SetChildIndex(barDockControlRight, 0);
		Controls.SetChildIndex(barDockControlLeft, 0);
		((System.ComponentModel.ISupportInitialize)flyoutPanelControl1).EndInit();
		((System.ComponentModel.ISupportInitialize)barAndDockingController1).EndInit();
		((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
		((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
		((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).EndInit();
		ResumeLayout(false);
	}

	#endregion
}
