namespace Torravio.Win.Controls
{
    partial class AXViewerControlWin
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXViewerControlWin));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.Utils.Animation.Transition transition1 = new DevExpress.Utils.Animation.Transition();
            DevExpress.Utils.Animation.FadeTransition fadeTransition1 = new DevExpress.Utils.Animation.FadeTransition();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.RuntimeBar = new DevExpress.XtraBars.Bar();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barAkci = new DevExpress.XtraBars.Bar();
            this.barButtonItemFilter = new DevExpress.XtraBars.BarButtonItem();
            this.popupControlContainer1 = new DevExpress.XtraBars.PopupControlContainer(this.components);
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.filerTreeList = new AXNamedFilterTreeWinControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleLabelItem1 = new DevExpress.XtraLayout.SimpleLabelItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.barEditItemFullText = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.barBezAkci = new DevExpress.XtraBars.Bar();
            this.barStaticItemNazevTabulky = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemPopisFiltru = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.progressPanel1 = new DevExpress.XtraWaitForm.ProgressPanel();
            this.transitionManager1 = new DevExpress.Utils.Animation.TransitionManager(this.components);
            this.stackPanel1 = new DevExpress.Utils.Layout.StackPanel();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).BeginInit();
            this.popupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filerTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).BeginInit();
            this.stackPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // RuntimeBar
            // 
            this.RuntimeBar.BarItemVertIndent = 5;
            this.RuntimeBar.BarName = "Akce";
            this.RuntimeBar.DockCol = 0;
            this.RuntimeBar.DockRow = 0;
            this.RuntimeBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.RuntimeBar.FloatLocation = new System.Drawing.Point(289, 118);
            this.RuntimeBar.OptionsBar.AllowQuickCustomization = false;
            this.RuntimeBar.OptionsBar.DrawDragBorder = false;
            this.RuntimeBar.OptionsBar.UseWholeRow = true;
            this.RuntimeBar.Text = "Custom 3";
            this.RuntimeBar.Visible = false;
            // 
            // barManager1
            // 
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barAkci,
            this.barBezAkci});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barEditItemFullText,
            this.barStaticItemNazevTabulky,
            this.barStaticItemPopisFiltru,
            this.barButtonItemFilter});
            this.barManager1.MaxItemId = 14;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1});
            this.barManager1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.barManager1_ItemPress);
            this.barManager1.EditorKeyDown += new System.Windows.Forms.KeyEventHandler(this.barManager1_EditorKeyDown);
            this.barManager1.EditorKeyPress += new System.Windows.Forms.KeyPressEventHandler(this.barManager1_EditorKeyPress);
            // 
            // barAkci
            // 
            this.barAkci.BarName = "Custom 2";
            this.barAkci.DockCol = 0;
            this.barAkci.DockRow = 1;
            this.barAkci.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barAkci.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemFullText)});
            this.barAkci.OptionsBar.DrawBorder = false;
            this.barAkci.OptionsBar.DrawDragBorder = false;
            this.barAkci.OptionsBar.UseWholeRow = true;
            this.barAkci.Text = "Custom 2";
            // 
            // barButtonItemFilter
            // 
            this.barButtonItemFilter.ActAsDropDown = true;
            this.barButtonItemFilter.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItemFilter.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barButtonItemFilter.Caption = "Filtr";
            this.barButtonItemFilter.DropDownControl = this.popupControlContainer1;
            this.barButtonItemFilter.Id = 13;
            this.barButtonItemFilter.ImageOptions.ImageUri.Uri = "dashboards/ignoremasterfilters";
            this.barButtonItemFilter.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemFilter.ImageOptions.LargeImage")));
            this.barButtonItemFilter.Name = "barButtonItemFilter";
            this.barButtonItemFilter.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemFilter_ItemClick);
            // 
            // popupControlContainer1
            // 
            this.popupControlContainer1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.popupControlContainer1.Controls.Add(this.layoutControl1);
            this.popupControlContainer1.Location = new System.Drawing.Point(588, 67);
            this.popupControlContainer1.Manager = this.barManager1;
            this.popupControlContainer1.Name = "popupControlContainer1";
            this.popupControlContainer1.ShowCloseButton = true;
            this.popupControlContainer1.ShowSizeGrip = true;
            this.popupControlContainer1.Size = new System.Drawing.Size(346, 443);
            this.popupControlContainer1.TabIndex = 20;
            this.popupControlContainer1.Visible = false;
            this.popupControlContainer1.Popup += new System.EventHandler(this.popupControlContainer1_Popup);
            this.popupControlContainer1.VisibleChanged += new System.EventHandler(this.popupControlContainer1_VisibleChanged);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.simpleButton2);
            this.layoutControl1.Controls.Add(this.filerTreeList);
            this.layoutControl1.Controls.Add(this.simpleButton1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(529, 19, 250, 350);
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(346, 443);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.TabStop = false;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // simpleButton2
            // 
            this.simpleButton2.AutoWidthInLayoutControl = true;
            this.simpleButton2.Location = new System.Drawing.Point(178, 414);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(70, 22);
            this.simpleButton2.StyleController = this.layoutControl1;
            this.simpleButton2.TabIndex = 7;
            this.simpleButton2.Text = "Definice filtrů";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click_1);
            // 
            // filerTreeList
            // 
            this.filerTreeList.Appearance.Empty.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.filerTreeList.Appearance.Empty.Options.UseBackColor = true;
            this.filerTreeList.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(226, 234, 253);
            this.filerTreeList.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.filerTreeList.Appearance.Row.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.filerTreeList.Appearance.Row.Options.UseBackColor = true;
            this.filerTreeList.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(226, 234, 253);
            this.filerTreeList.Appearance.SelectedRow.Options.UseBackColor = true;
            this.filerTreeList.AreStatesVisible = false;
            this.filerTreeList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.filerTreeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.filerTreeList.ExpandNodeWhenClicked = false;
            this.filerTreeList.Filter = null;
            this.filerTreeList.FocusedColor = null;
            this.filerTreeList.FocusNodeOnMouseOver = false;
            this.filerTreeList.Location = new System.Drawing.Point(4, 21);
            this.filerTreeList.Name = "filerTreeList";
            this.filerTreeList.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
            this.filerTreeList.OptionsDragAndDrop.DropNodesMode = DevExpress.XtraTreeList.DropNodesMode.Standard;
            this.filerTreeList.OptionsDragAndDrop.ExpandNodeOnDrag = false;
            this.filerTreeList.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
            this.filerTreeList.Size = new System.Drawing.Size(338, 386);
            this.filerTreeList.TabIndex = 6;
            this.filerTreeList.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.filerTreeList_BeforeExpand);
            this.filerTreeList.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(this.filerTreeList_BeforeCollapse);
            this.filerTreeList.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.axCategoryTreeList1_AfterExpand);
            this.filerTreeList.AfterCollapse += new DevExpress.XtraTreeList.NodeEventHandler(this.filerTreeList_AfterCollapse);
            this.filerTreeList.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.filerTreeList_AfterCheckNode);
            this.filerTreeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filerTreeList_MouseDown);
            // 
            // simpleButton1
            // 
            this.simpleButton1.AutoWidthInLayoutControl = true;
            this.simpleButton1.Location = new System.Drawing.Point(105, 414);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(63, 22);
            this.simpleButton1.StyleController = this.layoutControl1;
            this.simpleButton1.TabIndex = 4;
            this.simpleButton1.Text = "  Aplikovat  ";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click_1);
            // 
            // Root
            // 
            this.Root.CustomizationFormText = "Root";
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.simpleLabelItem1,
            this.layoutControlGroup1});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 2);
            this.Root.Size = new System.Drawing.Size(346, 443);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.filerTreeList;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 17);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem1.Size = new System.Drawing.Size(342, 390);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // simpleLabelItem1
            // 
            this.simpleLabelItem1.AllowHotTrack = false;
            this.simpleLabelItem1.CustomizationFormText = "Pojmenované filtry";
            this.simpleLabelItem1.Location = new System.Drawing.Point(0, 0);
            this.simpleLabelItem1.Name = "simpleLabelItem1";
            this.simpleLabelItem1.Size = new System.Drawing.Size(342, 17);
            this.simpleLabelItem1.Text = "Pojmenované filtry";
            this.simpleLabelItem1.TextSize = new System.Drawing.Size(90, 13);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.layoutControlItem3});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 407);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 50D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 50D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2});
            rowDefinition1.Height = 32D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.AutoSize;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1});
            this.layoutControlGroup1.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlGroup1.Size = new System.Drawing.Size(342, 32);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.simpleButton1;
            this.layoutControlItem2.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
            this.layoutControlItem2.Size = new System.Drawing.Size(171, 32);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.simpleButton2;
            this.layoutControlItem3.Location = new System.Drawing.Point(171, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
            this.layoutControlItem3.Size = new System.Drawing.Size(171, 32);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // barEditItemFullText
            // 
            this.barEditItemFullText.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemFullText.Caption = "Pole pro fulltextové hledání v tabulce";
            this.barEditItemFullText.Edit = this.repositoryItemSearchControl1;
            this.barEditItemFullText.EditWidth = 167;
            this.barEditItemFullText.Id = 2;
            this.barEditItemFullText.Name = "barEditItemFullText";
            this.barEditItemFullText.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.barEditItem2_ItemPress);
            // 
            // repositoryItemSearchControl1
            // 
            this.repositoryItemSearchControl1.AllowAutoApply = false;
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            this.repositoryItemSearchControl1.NullValuePrompt = Torravio.Framework.SupervisorCore.Translate("Vyhledat ...");
            this.repositoryItemSearchControl1.QueryProcessKey += new DevExpress.XtraEditors.Controls.QueryProcessKeyEventHandler(this.repositoryItemSearchControl1_QueryProcessKey);
            this.repositoryItemSearchControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repositoryItemSearchControl1_KeyDown);
            // 
            // barBezAkci
            // 
            this.barBezAkci.BarName = "bar1";
            this.barBezAkci.DockCol = 0;
            this.barBezAkci.DockRow = 0;
            this.barBezAkci.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barBezAkci.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemNazevTabulky),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemPopisFiltru),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemFullText)});
            this.barBezAkci.OptionsBar.DrawBorder = false;
            this.barBezAkci.OptionsBar.DrawDragBorder = false;
            this.barBezAkci.OptionsBar.UseWholeRow = true;
            this.barBezAkci.Text = "Custom 3";
            // 
            // barStaticItemNazevTabulky
            // 
            this.barStaticItemNazevTabulky.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barStaticItemNazevTabulky.Caption = "Název tabulky";
            this.barStaticItemNazevTabulky.Id = 5;
            this.barStaticItemNazevTabulky.Name = "barStaticItemNazevTabulky";
            this.barStaticItemNazevTabulky.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barStaticItemNazevTabulky.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // barStaticItemPopisFiltru
            // 
            this.barStaticItemPopisFiltru.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barStaticItemPopisFiltru.Caption = "Bez filtru";
            this.barStaticItemPopisFiltru.Id = 8;
            this.barStaticItemPopisFiltru.Name = "barStaticItemPopisFiltru";
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(943, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 542);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(943, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 493);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(943, 49);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 493);
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // progressPanel1
            // 
            this.progressPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.progressPanel1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressPanel1.Appearance.Options.UseBackColor = true;
            this.progressPanel1.AutoWidth = true;
            this.progressPanel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.progressPanel1.Location = new System.Drawing.Point(6, 8);
            this.progressPanel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.progressPanel1.Name = "progressPanel1";
            this.progressPanel1.ShowCaption = false;
            this.progressPanel1.ShowDescription = false;
            this.progressPanel1.Size = new System.Drawing.Size(127, 36);
            this.progressPanel1.TabIndex = 25;
            this.progressPanel1.Text = "progressPanel1";
            // 
            // transitionManager1
            // 
            this.transitionManager1.FrameCount = 0;
            this.transitionManager1.FrameInterval = 0;
            transition1.BarWaitingIndicatorProperties.Caption = "";
            transition1.BarWaitingIndicatorProperties.Description = "";
            transition1.Control = this;
            transition1.LineWaitingIndicatorProperties.AnimationElementCount = 5;
            transition1.LineWaitingIndicatorProperties.Caption = "";
            transition1.LineWaitingIndicatorProperties.Description = "";
            transition1.RingWaitingIndicatorProperties.AnimationElementCount = 5;
            transition1.RingWaitingIndicatorProperties.Caption = "";
            transition1.RingWaitingIndicatorProperties.Description = "";
            transition1.ShowWaitingIndicator = DevExpress.Utils.DefaultBoolean.False;
            transition1.TransitionType = fadeTransition1;
            transition1.WaitingIndicatorProperties.Caption = "";
            transition1.WaitingIndicatorProperties.Description = "";
            this.transitionManager1.Transitions.Add(transition1);
            // 
            // stackPanel1
            // 
            this.stackPanel1.AutoSize = true;
            this.stackPanel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.stackPanel1.Controls.Add(this.progressPanel1);
            this.stackPanel1.Controls.Add(this.simpleButton3);
            this.stackPanel1.LayoutDirection = DevExpress.Utils.Layout.StackPanelLayoutDirection.TopDown;
            this.stackPanel1.Location = new System.Drawing.Point(410, 181);
            this.stackPanel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.stackPanel1.Name = "stackPanel1";
            this.stackPanel1.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            this.stackPanel1.Size = new System.Drawing.Size(139, 82);
            this.stackPanel1.TabIndex = 30;
            // 
            // simpleButton3
            // 
            this.simpleButton3.Location = new System.Drawing.Point(29, 48);
            this.simpleButton3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.PaintStyle = DevExpress.XtraEditors.Controls.PaintStyles.Light;
            this.simpleButton3.Size = new System.Drawing.Size(81, 24);
            this.simpleButton3.TabIndex = 26;
            this.simpleButton3.Text = "storno";
            this.simpleButton3.Click += new System.EventHandler(this.simpleButton3_Click_2);
            // 
            // AXViewerControlWin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.stackPanel1);
            this.Controls.Add(this.popupControlContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(10, 10, 10, 10);
            this.Name = "AXViewerControlWin";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.Size = new System.Drawing.Size(943, 544);
            this.Load += new System.EventHandler(this.AXViewerControlWin_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).EndInit();
            this.popupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.filerTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).EndInit();
            this.stackPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.Bar RuntimeBar;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar barAkci;
        private DevExpress.XtraBars.PopupControlContainer popupControlContainer1;
        private DevExpress.XtraBars.BarEditItem barEditItemFullText;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraBars.Bar barBezAkci;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private AXNamedFilterTreeWinControl filerTreeList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarStaticItem barStaticItemNazevTabulky;
        private DevExpress.XtraBars.BarStaticItem barStaticItemPopisFiltru;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemFilter;
        private DevExpress.XtraWaitForm.ProgressPanel progressPanel1;
        private DevExpress.Utils.Animation.TransitionManager transitionManager1;
        private DevExpress.Utils.Layout.StackPanel stackPanel1;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
    }
}
