/*
 * Creates the control's parts, hooks its switch, button, tree, scheduler and tile events to the
 * control's handlers, and binds the tiles to Reservation rows.
 */
namespace Alvilia.Win
{
    /// <summary>
    /// The designer part of the fields RezervaceConrol.cs declares (its InitializeComponent was in no file;
    /// RezervaceConrol.Designer.cs is another version's grid of rental rows). Written from how the control uses them:
    /// a top bar (rental warehouse group, the switches, reload), the machine tree beside the timeline scheduler, and the
    /// reservation tiles whose template elements "document" and "serial" open the rental and the serial number.
    /// </summary>
    public partial class RezervaceConrol
    {
        /// <summary>
        /// The split is added before the top panel, so the panel is docked first and takes the top
        /// strip, and the filling split gets the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.schedulerDataStorage1 = new DevExpress.XtraScheduler.SchedulerDataStorage(this.components);
            this.reservationBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.transitionManager1 = new DevExpress.Utils.Animation.TransitionManager(this.components);
            this.svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.htmlTemplate1 = new DevExpress.Utils.Html.HtmlTemplate();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.stackPanel1 = new DevExpress.Utils.Layout.StackPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.toggleSwitch1 = new DevExpress.XtraEditors.ToggleSwitch();
            this.toggleSwitch2 = new DevExpress.XtraEditors.ToggleSwitch();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.resourcesTree1 = new DevExpress.XtraScheduler.UI.ResourcesTree();
            this.resourceTreeColumn1 = new DevExpress.XtraScheduler.Native.ResourceTreeColumn();
            this.resourceTreeColumn2 = new DevExpress.XtraScheduler.Native.ResourceTreeColumn();
            this.schedulerControl1 = new DevExpress.XtraScheduler.SchedulerControl();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.searchControl2 = new DevExpress.XtraEditors.SearchControl();
            this.gridControl2 = new DevExpress.XtraGrid.GridControl();
            this.tileView2 = new DevExpress.XtraGrid.Views.Tile.TileView();
            this.tileViewColumn2 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn3 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn4 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn5 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn6 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn7 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn8 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn9 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn10 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.tileViewColumn11 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colInterval = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colValueTransport = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colSerialNumber = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTransport = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.SuspendLayout();
            //
            // top bar: the rental warehouse group, the switches and the reload
            //
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Text = "Skupina půjčovny:";
            this.labelControl1.Click += new System.EventHandler(this.labelControl1_Click);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Size = new System.Drawing.Size(200, 22);
            this.comboBoxEdit1.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit1_SelectedIndexChanged);
            this.toggleSwitch1.Name = "toggleSwitch1";
            this.toggleSwitch1.Properties.OnText = "Aktivity stroje";
            this.toggleSwitch1.Properties.OffText = "Aktivity stroje";
            this.toggleSwitch1.Size = new System.Drawing.Size(160, 22);
            this.toggleSwitch1.Toggled += new System.EventHandler(this.toggleSwitch1_Toggled);
            this.toggleSwitch2.Name = "toggleSwitch2";
            this.toggleSwitch2.Properties.OnText = "Všechny rezervace";
            this.toggleSwitch2.Properties.OffText = "Plánované";
            this.toggleSwitch2.Size = new System.Drawing.Size(170, 22);
            this.toggleSwitch2.Toggled += new System.EventHandler(this.toggleSwitch2_Toggled);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Text = "Obnovit";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            this.stackPanel1.Controls.Add(this.labelControl1);
            this.stackPanel1.Controls.Add(this.comboBoxEdit1);
            this.stackPanel1.Controls.Add(this.toggleSwitch1);
            this.stackPanel1.Controls.Add(this.toggleSwitch2);
            this.stackPanel1.Controls.Add(this.simpleButton2);
            this.stackPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stackPanel1.Name = "stackPanel1";
            this.stackPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.stackPanel1_Paint);
            this.panelControl1.Controls.Add(this.stackPanel1);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(1200, 36);
            //
            // the machine tree (with the load button above it) beside the timeline
            //
            this.simpleButton1.ImageOptions.ImageUri = Torravio.Framework.SvgImagesHelper.ToSvgUri("dashboards/drilldown");
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Text = "Načíst";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            this.layoutControlItem2.Control = this.simpleButton1;
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.TextVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { this.layoutControlItem2 });
            this.Root.Name = "Root";
            this.Root.TextVisible = false;
            this.layoutControl1.Controls.Add(this.simpleButton1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(300, 36);
            this.resourceTreeColumn1.Caption = "Stroj";
            this.resourceTreeColumn1.FieldName = "ThisString";
            this.resourceTreeColumn1.Name = "resourceTreeColumn1";
            this.resourceTreeColumn1.Visible = true;
            this.resourceTreeColumn1.Width = 200;
            this.resourceTreeColumn2.Caption = "Kapacita";
            this.resourceTreeColumn2.FieldName = "Capacity";
            this.resourceTreeColumn2.Name = "resourceTreeColumn2";
            this.resourceTreeColumn2.Visible = true;
            this.resourceTreeColumn2.Width = 70;
            this.resourcesTree1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { this.resourceTreeColumn1, this.resourceTreeColumn2 });
            this.resourcesTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourcesTree1.Name = "resourcesTree1";
            this.resourcesTree1.DoubleClick += new System.EventHandler(this.resourcesTree1_DoubleClick);
            this.schedulerDataStorage1.Resources.Mappings.Id = "Id";
            this.schedulerDataStorage1.Resources.Mappings.Caption = "ThisString";
            this.schedulerDataStorage1.Resources.Mappings.ParentId = "ParentId";
            this.schedulerControl1.ActiveViewType = DevExpress.XtraScheduler.SchedulerViewType.Timeline;
            this.schedulerControl1.DataStorage = this.schedulerDataStorage1;
            this.resourcesTree1.SchedulerControl = this.schedulerControl1;
            this.schedulerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulerControl1.Name = "schedulerControl1";
            this.schedulerControl1.DoubleClick += new System.EventHandler(this.SchedulerControl1_DoubleClick);
            this.schedulerControl1.NavigationButtonClick += new DevExpress.XtraScheduler.NavigationButtonClickEventHandler(this.SchedulerControl1_NavigationButtonClick);
            this.schedulerControl1.AppointmentViewInfoCustomizing += new DevExpress.XtraScheduler.AppointmentViewInfoCustomizingEventHandler(this.SchedulerControl1_AppointmentViewInfoCustomizing);
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.resourcesTree1);
            this.splitContainerControl1.Panel1.Controls.Add(this.layoutControl1);
            this.splitContainerControl1.Panel2.Controls.Add(this.schedulerControl1);
            this.splitContainerControl1.Size = new System.Drawing.Size(1200, 420);
            this.splitContainerControl1.SplitterPosition = 300;
            //
            // the reservation tiles with their search
            //
            this.tileViewColumn2.FieldName = "DocumentId";
            this.tileViewColumn2.Name = "tileViewColumn2";
            this.tileViewColumn3.FieldName = "DocumentName";
            this.tileViewColumn3.Name = "tileViewColumn3";
            this.tileViewColumn3.Visible = true;
            this.tileViewColumn3.VisibleIndex = 0;
            this.tileViewColumn4.FieldName = "Subject";
            this.tileViewColumn4.Name = "tileViewColumn4";
            this.tileViewColumn4.Visible = true;
            this.tileViewColumn4.VisibleIndex = 4;
            this.tileViewColumn5.FieldName = "Description";
            this.tileViewColumn5.Name = "tileViewColumn5";
            this.tileViewColumn6.FieldName = "Start";
            this.tileViewColumn6.Name = "tileViewColumn6";
            this.tileViewColumn7.FieldName = "End";
            this.tileViewColumn7.Name = "tileViewColumn7";
            this.tileViewColumn8.FieldName = "Value";
            this.tileViewColumn8.Name = "tileViewColumn8";
            this.tileViewColumn9.FieldName = "LabelName";
            this.tileViewColumn9.Name = "tileViewColumn9";
            this.tileViewColumn10.FieldName = "Location";
            this.tileViewColumn10.Name = "tileViewColumn10";
            this.tileViewColumn11.FieldName = "Plan";
            this.tileViewColumn11.Name = "tileViewColumn11";
            this.colInterval.FieldName = "Interval";
            this.colInterval.Name = "colInterval";
            this.colInterval.Visible = true;
            this.colInterval.VisibleIndex = 1;
            this.colValueTransport.FieldName = "ValueTransport";
            this.colValueTransport.Name = "colValueTransport";
            this.colValueTransport.Visible = true;
            this.colValueTransport.VisibleIndex = 3;
            this.colSerialNumber.FieldName = "SerialNumber";
            this.colSerialNumber.Name = "colSerialNumber";
            this.colSerialNumber.Visible = true;
            this.colSerialNumber.VisibleIndex = 2;
            this.colTransport.FieldName = "Transport";
            this.colTransport.Name = "colTransport";
            this.htmlTemplate1.Name = "htmlTemplate1";
            this.htmlTemplate1.Template = "<div class=\"tile\"><div id=\"document\" class=\"link\">${DocumentName}</div><div>${Interval}</div>"
                + "<div id=\"serial\" class=\"link\">${SerialNumber}</div><div>${ValueTransport}</div><div>${Subject}</div></div>";
            this.htmlTemplate1.Styles = ".tile { padding: 6px; } .link { color: @Primary; cursor: pointer; }";
            this.tileView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.tileViewColumn2, this.tileViewColumn3, this.tileViewColumn4, this.tileViewColumn5, this.tileViewColumn6, this.tileViewColumn7,
                this.tileViewColumn8, this.tileViewColumn9, this.tileViewColumn10, this.tileViewColumn11, this.colInterval, this.colValueTransport,
                this.colSerialNumber, this.colTransport });
            this.tileView2.GridControl = this.gridControl2;
            this.tileView2.Name = "tileView2";
            this.tileView2.TileHtmlTemplates.Add(this.htmlTemplate1);
            this.tileView2.HtmlElementMouseClick += new DevExpress.XtraGrid.Views.Tile.TileViewHtmlElementMouseEventHandler(this.tileView2_HtmlElementMouseClick);
            this.reservationBindingSource.DataSource = typeof(Reservation);
            this.gridControl2.DataSource = this.reservationBindingSource;
            this.gridControl2.MainView = this.tileView2;
            this.gridControl2.Name = "gridControl2";
            this.gridControl2.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.tileView2 });
            this.searchControl2.Name = "searchControl2";
            this.searchControl2.TextChanged += new System.EventHandler(this.searchControl2_TextChanged);
            this.layoutControlItem4.Control = this.searchControl2;
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.TextVisible = false;
            this.layoutControlItem3.Control = this.gridControl2;
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.TextVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { this.layoutControlItem4, this.layoutControlItem3 });
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Text = "Rezervace";
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { this.layoutControlGroup2 });
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            this.layoutControl2.Controls.Add(this.searchControl2);
            this.layoutControl2.Controls.Add(this.gridControl2);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.layoutControlGroup1;
            //
            // the scheduler part above the reservations
            //
            this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl2.Horizontal = false;
            this.splitContainerControl2.Name = "splitContainerControl2";
            this.splitContainerControl2.Panel1.Controls.Add(this.splitContainerControl1);
            this.splitContainerControl2.Panel2.Controls.Add(this.layoutControl2);
            this.splitContainerControl2.Size = new System.Drawing.Size(1200, 664);
            this.splitContainerControl2.SplitterPosition = 420;
            //
            // RezervaceConrol
            //
            this.Controls.Add(this.splitContainerControl2);
            this.Controls.Add(this.panelControl1);
            this.Name = "RezervaceConrol";
            this.Size = new System.Drawing.Size(1200, 700);
            this.ResumeLayout(false);
        }
    }
}
