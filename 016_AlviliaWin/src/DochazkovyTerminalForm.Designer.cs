namespace Alvilia.Win
{
    partial class DochazkovyTerminalForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DochazkovyTerminalForm));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition5 = new DevExpress.XtraLayout.RowDefinition();
            this.dataLayoutControl1 = new DevExpress.XtraDataLayout.DataLayoutControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.durationEdit1 = new Torravio.Win.Controls.AXTimeSpanComboEdit();
            this.memoEdit2 = new DevExpress.XtraEditors.MemoEdit();
            this.timeEditUkonceni = new DevExpress.XtraEditors.TimeEdit();
            this.timeEditZahajeni = new DevExpress.XtraEditors.TimeEdit();
            this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            this.dateEdit1 = new DevExpress.XtraEditors.DateEdit();
            this.checkButtonSoukrome = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonSluzebka = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonObed = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonTypLekar = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonTypPochuzka = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonTypSmena = new DevExpress.XtraEditors.CheckButton();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.labelControlZamestnanec = new DevExpress.XtraEditors.LabelControl();
            this.checkButtonOdchod = new DevExpress.XtraEditors.CheckButton();
            this.checkButtonPrichod = new DevExpress.XtraEditors.CheckButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.axLayoutItemControl1 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.simpleSeparatorTypu = new DevExpress.XtraLayout.SimpleSeparator();
            this.layoutControlGroupOdchod = new DevExpress.XtraLayout.LayoutControlGroup();
            this.axLayoutItemControl15 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl7 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl14 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl6 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.layoutControlGroupPrichod = new DevExpress.XtraLayout.LayoutControlGroup();
            this.axLayoutItemControl16 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControlcasUkonceniSmeny = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl19 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.axLayoutItemControl9 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl8 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl10 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl11 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl12 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl13 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.simpleSeparator1 = new DevExpress.XtraLayout.SimpleSeparator();
            this.axLayoutItemControl2 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.axLayoutItemControl3 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.axLayoutItemControl5 = new Torravio.Win.Controls.AXLayoutItemControl();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.simpleSeparator2 = new DevExpress.XtraLayout.SimpleSeparator();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.defaultToolTipController1 = new DevExpress.Utils.DefaultToolTipController(this.components);
            this.simpleLabelItem1 = new DevExpress.XtraLayout.SimpleLabelItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).BeginInit();
            this.dataLayoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeEditUkonceni.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeEditZahajeni.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparatorTypu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupOdchod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupPrichod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControlcasUkonceniSmeny)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataLayoutControl1
            // 
            this.dataLayoutControl1.Controls.Add(this.labelControl1);
            this.dataLayoutControl1.Controls.Add(this.pictureEdit1);
            this.dataLayoutControl1.Controls.Add(this.durationEdit1);
            this.dataLayoutControl1.Controls.Add(this.memoEdit2);
            this.dataLayoutControl1.Controls.Add(this.timeEditUkonceni);
            this.dataLayoutControl1.Controls.Add(this.timeEditZahajeni);
            this.dataLayoutControl1.Controls.Add(this.radioGroup1);
            this.dataLayoutControl1.Controls.Add(this.dateEdit1);
            this.dataLayoutControl1.Controls.Add(this.checkButtonSoukrome);
            this.dataLayoutControl1.Controls.Add(this.checkButtonSluzebka);
            this.dataLayoutControl1.Controls.Add(this.checkButtonObed);
            this.dataLayoutControl1.Controls.Add(this.checkButtonTypLekar);
            this.dataLayoutControl1.Controls.Add(this.checkButtonTypPochuzka);
            this.dataLayoutControl1.Controls.Add(this.checkButtonTypSmena);
            this.dataLayoutControl1.Controls.Add(this.memoEdit1);
            this.dataLayoutControl1.Controls.Add(this.labelControlZamestnanec);
            this.dataLayoutControl1.Controls.Add(this.checkButtonOdchod);
            this.dataLayoutControl1.Controls.Add(this.checkButtonPrichod);
            this.dataLayoutControl1.Controls.Add(this.simpleButton1);
            this.dataLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataLayoutControl1.Location = new System.Drawing.Point(0, 0);
            this.dataLayoutControl1.Margin = new System.Windows.Forms.Padding(4);
            this.dataLayoutControl1.Name = "dataLayoutControl1";
            this.dataLayoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(982, 320, 773, 712);
            this.dataLayoutControl1.OptionsCustomizationForm.ShowPropertyGrid = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreAppearanceTabPage = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreGroupPadding = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreGroupSpacing = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreLayoutGroupAppearanceGroup = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreLayoutItemPadding = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreLayoutItemSpacing = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreRootGroupPadding = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreRootGroupSpacing = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreTabbedGroupPadding = true;
            this.dataLayoutControl1.OptionsSerialization.RestoreTabbedGroupSpacing = true;
            this.dataLayoutControl1.OptionsView.EnableIndentsInGroupsWithoutBorders = true;
            this.dataLayoutControl1.Root = this.layoutControlGroup1;
            this.dataLayoutControl1.Size = new System.Drawing.Size(681, 725);
            this.dataLayoutControl1.TabIndex = 0;
            this.dataLayoutControl1.Text = "dataLayoutControl1";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.FontSizeDelta = 4;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Location = new System.Drawing.Point(108, 51);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(94, 19);
            this.labelControl1.StyleController = this.dataLayoutControl1;
            this.labelControl1.TabIndex = 9;
            this.labelControl1.Text = "labelControl1";
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.EditValue = resources.GetObject("pictureEdit1.EditValue");
            this.pictureEdit1.Location = new System.Drawing.Point(22, 12);
            this.pictureEdit1.MinimumSize = new System.Drawing.Size(70, 70);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.pictureEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.InitialImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("pictureEdit1.Properties.InitialImageOptions.SvgImage")));
            this.pictureEdit1.Properties.ReadOnly = true;
            this.pictureEdit1.Properties.ShowMenu = false;
            this.pictureEdit1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            this.pictureEdit1.Properties.SvgImageSize = new System.Drawing.Size(30, 30);
            this.pictureEdit1.Size = new System.Drawing.Size(70, 70);
            this.pictureEdit1.StyleController = this.dataLayoutControl1;
            this.pictureEdit1.TabIndex = 1;
            // 
            // durationEdit1
            // 
            this.durationEdit1.AXComponent = null;
            this.durationEdit1.AXReadOnly = false;
            this.durationEdit1.IsShown = true;
            this.durationEdit1.LayoutItem = null;
            this.durationEdit1.Location = new System.Drawing.Point(24, 579);
            this.durationEdit1.Margin = new System.Windows.Forms.Padding(4);
            this.durationEdit1.MinimumSize = new System.Drawing.Size(0, 32);
            this.durationEdit1.Name = "durationEdit1";
            this.durationEdit1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.durationEdit1.Properties.Appearance.Options.UseFont = true;
            this.durationEdit1.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.durationEdit1.Properties.AppearanceDropDown.Options.UseFont = true;
            this.durationEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.durationEdit1.Size = new System.Drawing.Size(167, 32);
            this.durationEdit1.StyleController = this.dataLayoutControl1;
            this.durationEdit1.TabIndex = 2;
            this.durationEdit1.SelectedValueChanged += new System.EventHandler(this.durationEdit1_SelectedValueChanged);
            // 
            // memoEdit2
            // 
            this.memoEdit2.Location = new System.Drawing.Point(391, 313);
            this.memoEdit2.Margin = new System.Windows.Forms.Padding(4);
            this.memoEdit2.MinimumSize = new System.Drawing.Size(0, 60);
            this.memoEdit2.Name = "memoEdit2";
            this.memoEdit2.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.memoEdit2.Properties.Appearance.Options.UseFont = true;
            this.memoEdit2.Properties.LinesCount = 2;
            this.memoEdit2.Properties.NullValuePrompt = "zde zadejte poznámku k příchodu";
            this.memoEdit2.Size = new System.Drawing.Size(266, 224);
            this.memoEdit2.StyleController = this.dataLayoutControl1;
            this.memoEdit2.TabIndex = 5;
            // 
            // timeEditUkonceni
            // 
            this.timeEditUkonceni.EditValue = new System.DateTime(2013, 9, 26, 0, 0, 0, 0);
            this.timeEditUkonceni.Location = new System.Drawing.Point(391, 609);
            this.timeEditUkonceni.Margin = new System.Windows.Forms.Padding(4);
            this.timeEditUkonceni.Name = "timeEditUkonceni";
            this.timeEditUkonceni.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.timeEditUkonceni.Properties.Appearance.Options.UseFont = true;
            this.timeEditUkonceni.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeEditUkonceni.Properties.ContextImageOptions.ImageUri.Uri = "icon%20builder/security_warningcircled2";
            this.timeEditUkonceni.Properties.MaskSettings.Set("mask", "t");
            this.timeEditUkonceni.Size = new System.Drawing.Size(266, 36);
            this.timeEditUkonceni.StyleController = this.dataLayoutControl1;
            this.timeEditUkonceni.TabIndex = 7;
            // 
            // timeEditZahajeni
            // 
            this.timeEditZahajeni.EditValue = new System.DateTime(2013, 9, 26, 0, 0, 0, 0);
            this.timeEditZahajeni.Location = new System.Drawing.Point(391, 561);
            this.timeEditZahajeni.Margin = new System.Windows.Forms.Padding(4);
            this.timeEditZahajeni.Name = "timeEditZahajeni";
            this.timeEditZahajeni.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.timeEditZahajeni.Properties.Appearance.Options.UseFont = true;
            this.timeEditZahajeni.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeEditZahajeni.Properties.MaskSettings.Set("mask", "t");
            this.timeEditZahajeni.Size = new System.Drawing.Size(266, 24);
            this.timeEditZahajeni.StyleController = this.dataLayoutControl1;
            this.timeEditZahajeni.TabIndex = 6;
            // 
            // radioGroup1
            // 
            this.radioGroup1.AutoSizeInLayoutControl = true;
            this.radioGroup1.Location = new System.Drawing.Point(24, 635);
            this.radioGroup1.Margin = new System.Windows.Forms.Padding(4);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.radioGroup1.Properties.Appearance.Options.UseFont = true;
            this.radioGroup1.Properties.Columns = 2;
            this.radioGroup1.Size = new System.Drawing.Size(339, 10);
            this.radioGroup1.StyleController = this.dataLayoutControl1;
            this.radioGroup1.TabIndex = 4;
            this.radioGroup1.Enter += new System.EventHandler(this.radioGroup1_Enter);
            // 
            // dateEdit1
            // 
            this.dateEdit1.EditValue = new System.DateTime(((long)(0)));
            this.dateEdit1.Location = new System.Drawing.Point(195, 579);
            this.dateEdit1.Margin = new System.Windows.Forms.Padding(4);
            this.dateEdit1.Name = "dateEdit1";
            this.dateEdit1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.dateEdit1.Properties.Appearance.Options.UseFont = true;
            this.dateEdit1.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.dateEdit1.Properties.AppearanceDropDown.Options.UseFont = true;
            this.dateEdit1.Properties.AutoHeight = false;
            this.dateEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEdit1.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.True;
            this.dateEdit1.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEdit1.Properties.CalendarView = DevExpress.XtraEditors.Repository.CalendarView.Classic;
            this.dateEdit1.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.dateEdit1.Properties.MaskSettings.Set("mask", "d.M.yyyy HH:mm");
            this.dateEdit1.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
            this.dateEdit1.Size = new System.Drawing.Size(168, 32);
            this.dateEdit1.StyleController = this.dataLayoutControl1;
            this.dateEdit1.TabIndex = 3;
            this.dateEdit1.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.dateEdit1_CustomDisplayText);
            // 
            // checkButtonSoukrome
            // 
            this.checkButtonSoukrome.AllowFocus = false;
            this.checkButtonSoukrome.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonSoukrome.Appearance.Options.UseFont = true;
            this.checkButtonSoukrome.GroupIndex = 1;
            this.checkButtonSoukrome.Location = new System.Drawing.Point(342, 222);
            this.checkButtonSoukrome.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonSoukrome.Name = "checkButtonSoukrome";
            this.checkButtonSoukrome.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonSoukrome.Size = new System.Drawing.Size(315, 30);
            this.checkButtonSoukrome.StyleController = this.dataLayoutControl1;
            this.checkButtonSoukrome.TabIndex = 1;
            this.checkButtonSoukrome.TabStop = false;
            this.checkButtonSoukrome.Text = "SK";
            this.checkButtonSoukrome.CheckedChanged += new System.EventHandler(this.checkButtonSoukrome_CheckedChanged);
            // 
            // checkButtonSluzebka
            // 
            this.checkButtonSluzebka.AllowFocus = false;
            this.checkButtonSluzebka.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonSluzebka.Appearance.Options.UseFont = true;
            this.checkButtonSluzebka.GroupIndex = 1;
            this.checkButtonSluzebka.Location = new System.Drawing.Point(24, 222);
            this.checkButtonSluzebka.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonSluzebka.Name = "checkButtonSluzebka";
            this.checkButtonSluzebka.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonSluzebka.Size = new System.Drawing.Size(314, 30);
            this.checkButtonSluzebka.StyleController = this.dataLayoutControl1;
            this.checkButtonSluzebka.TabIndex = 1;
            this.checkButtonSluzebka.TabStop = false;
            this.checkButtonSluzebka.Text = "SC";
            this.checkButtonSluzebka.CheckedChanged += new System.EventHandler(this.checkButtonSluzebka_CheckedChanged);
            // 
            // checkButtonObed
            // 
            this.checkButtonObed.AllowFocus = false;
            this.checkButtonObed.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonObed.Appearance.Options.UseFont = true;
            this.checkButtonObed.GroupIndex = 1;
            this.checkButtonObed.Location = new System.Drawing.Point(342, 188);
            this.checkButtonObed.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonObed.Name = "checkButtonObed";
            this.checkButtonObed.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonObed.Size = new System.Drawing.Size(315, 30);
            this.checkButtonObed.StyleController = this.dataLayoutControl1;
            this.checkButtonObed.TabIndex = 1;
            this.checkButtonObed.TabStop = false;
            this.checkButtonObed.Text = "OB";
            this.checkButtonObed.CheckedChanged += new System.EventHandler(this.checkButtonObed_CheckedChanged);
            // 
            // checkButtonTypLekar
            // 
            this.checkButtonTypLekar.AllowFocus = false;
            this.checkButtonTypLekar.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonTypLekar.Appearance.Options.UseFont = true;
            this.checkButtonTypLekar.GroupIndex = 1;
            this.checkButtonTypLekar.Location = new System.Drawing.Point(24, 188);
            this.checkButtonTypLekar.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonTypLekar.Name = "checkButtonTypLekar";
            this.checkButtonTypLekar.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonTypLekar.Size = new System.Drawing.Size(314, 30);
            this.checkButtonTypLekar.StyleController = this.dataLayoutControl1;
            this.checkButtonTypLekar.TabIndex = 1;
            this.checkButtonTypLekar.TabStop = false;
            this.checkButtonTypLekar.Text = "L";
            this.checkButtonTypLekar.CheckedChanged += new System.EventHandler(this.checkButtonTypLekar_CheckedChanged);
            // 
            // checkButtonTypPochuzka
            // 
            this.checkButtonTypPochuzka.AllowFocus = false;
            this.checkButtonTypPochuzka.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonTypPochuzka.Appearance.Options.UseFont = true;
            this.checkButtonTypPochuzka.GroupIndex = 1;
            this.checkButtonTypPochuzka.Location = new System.Drawing.Point(342, 154);
            this.checkButtonTypPochuzka.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonTypPochuzka.Name = "checkButtonTypPochuzka";
            this.checkButtonTypPochuzka.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonTypPochuzka.Size = new System.Drawing.Size(315, 30);
            this.checkButtonTypPochuzka.StyleController = this.dataLayoutControl1;
            this.checkButtonTypPochuzka.TabIndex = 1;
            this.checkButtonTypPochuzka.TabStop = false;
            this.checkButtonTypPochuzka.Text = "SO";
            this.checkButtonTypPochuzka.CheckedChanged += new System.EventHandler(this.checkButtonTypPochuzka_CheckedChanged);
            // 
            // checkButtonTypSmena
            // 
            this.checkButtonTypSmena.AllowFocus = false;
            this.checkButtonTypSmena.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonTypSmena.Appearance.Options.UseFont = true;
            this.checkButtonTypSmena.GroupIndex = 1;
            this.checkButtonTypSmena.Location = new System.Drawing.Point(24, 154);
            this.checkButtonTypSmena.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonTypSmena.Name = "checkButtonTypSmena";
            this.checkButtonTypSmena.Padding = new System.Windows.Forms.Padding(8, 1, 8, 1);
            this.checkButtonTypSmena.Size = new System.Drawing.Size(314, 30);
            this.checkButtonTypSmena.StyleController = this.dataLayoutControl1;
            this.checkButtonTypSmena.TabIndex = 1;
            this.checkButtonTypSmena.TabStop = false;
            this.checkButtonTypSmena.Text = "SM";
            this.checkButtonTypSmena.CheckedChanged += new System.EventHandler(this.checkButtonTypSmena_CheckedChanged);
            // 
            // memoEdit1
            // 
            this.memoEdit1.Location = new System.Drawing.Point(24, 313);
            this.memoEdit1.Margin = new System.Windows.Forms.Padding(4);
            this.memoEdit1.MinimumSize = new System.Drawing.Size(0, 60);
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.memoEdit1.Properties.Appearance.Options.UseFont = true;
            this.memoEdit1.Properties.LinesCount = 2;
            this.memoEdit1.Properties.NullValuePrompt = "zde zadejte poznámku k odchodu";
            this.memoEdit1.Size = new System.Drawing.Size(339, 242);
            this.memoEdit1.StyleController = this.dataLayoutControl1;
            this.memoEdit1.TabIndex = 0;
            // 
            // labelControlZamestnanec
            // 
            this.labelControlZamestnanec.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.labelControlZamestnanec.Appearance.Options.UseFont = true;
            this.labelControlZamestnanec.Location = new System.Drawing.Point(107, 12);
            this.labelControlZamestnanec.Margin = new System.Windows.Forms.Padding(4);
            this.labelControlZamestnanec.Name = "labelControlZamestnanec";
            this.labelControlZamestnanec.Size = new System.Drawing.Size(139, 23);
            this.labelControlZamestnanec.StyleController = this.dataLayoutControl1;
            this.labelControlZamestnanec.TabIndex = 1;
            this.labelControlZamestnanec.Text = "Jan Novák";
            // 
            // checkButtonOdchod
            // 
            this.checkButtonOdchod.AllowFocus = false;
            this.checkButtonOdchod.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonOdchod.Appearance.Options.UseFont = true;
            this.checkButtonOdchod.GroupIndex = 0;
            this.checkButtonOdchod.Location = new System.Drawing.Point(342, 109);
            this.checkButtonOdchod.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonOdchod.Name = "checkButtonOdchod";
            this.checkButtonOdchod.Size = new System.Drawing.Size(315, 28);
            this.checkButtonOdchod.StyleController = this.dataLayoutControl1;
            this.checkButtonOdchod.TabIndex = 1;
            this.checkButtonOdchod.TabStop = false;
            this.checkButtonOdchod.Text = "Odchod";
            this.checkButtonOdchod.CheckedChanged += new System.EventHandler(this.checkButtonOdchod_CheckedChanged_1);
            // 
            // checkButtonPrichod
            // 
            this.checkButtonPrichod.AllowFocus = false;
            this.checkButtonPrichod.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.checkButtonPrichod.Appearance.Options.UseFont = true;
            this.checkButtonPrichod.GroupIndex = 0;
            this.checkButtonPrichod.Location = new System.Drawing.Point(24, 109);
            this.checkButtonPrichod.Margin = new System.Windows.Forms.Padding(4);
            this.checkButtonPrichod.Name = "checkButtonPrichod";
            this.checkButtonPrichod.Size = new System.Drawing.Size(314, 28);
            this.checkButtonPrichod.StyleController = this.dataLayoutControl1;
            this.checkButtonPrichod.TabIndex = 1;
            this.checkButtonPrichod.TabStop = false;
            this.checkButtonPrichod.Text = "Příchod";
            this.checkButtonPrichod.CheckedChanged += new System.EventHandler(this.checkButtonPrichod_CheckedChanged);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.AutoWidthInLayoutControl = true;
            this.simpleButton1.Location = new System.Drawing.Point(282, 673);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(4);
            this.simpleButton1.MinimumSize = new System.Drawing.Size(117, 0);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(117, 28);
            this.simpleButton1.StyleController = this.dataLayoutControl1;
            this.simpleButton1.TabIndex = 8;
            this.simpleButton1.Text = "OK";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup2,
            this.simpleSeparatorTypu,
            this.layoutControlGroupOdchod,
            this.layoutControlGroupPrichod,
            this.layoutControlGroup3,
            this.layoutControlItem2,
            this.axLayoutItemControl5,
            this.emptySpaceItem1,
            this.simpleSeparator2,
            this.layoutControlItem1});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(681, 725);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = "layoutControlGroup2";
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.axLayoutItemControl1});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 649);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(661, 56);
            // 
            // axLayoutItemControl1
            // 
            this.axLayoutItemControl1.AlwaysEditable = false;
            this.axLayoutItemControl1.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl1.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl1.Control = this.simpleButton1;
            this.axLayoutItemControl1.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.axLayoutItemControl1.CustomizationFormText = "axLayoutItemControl1";
            this.axLayoutItemControl1.DataField = null;
            this.axLayoutItemControl1.FillControlToClientArea = false;
            this.axLayoutItemControl1.IsVisible = false;
            this.axLayoutItemControl1.Location = new System.Drawing.Point(0, 0);
            this.axLayoutItemControl1.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl1.Name = "axLayoutItemControl1";
            this.axLayoutItemControl1.NoBinding = false;
            this.axLayoutItemControl1.ReadOnly = false;
            this.axLayoutItemControl1.Size = new System.Drawing.Size(637, 32);
            this.axLayoutItemControl1.TextColor = null;
            this.axLayoutItemControl1.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl1.TextVisible = false;
            // 
            // simpleSeparatorTypu
            // 
            this.simpleSeparatorTypu.CustomizationFormText = "simpleSeparatorTypu";
            this.simpleSeparatorTypu.Location = new System.Drawing.Point(0, 256);
            this.simpleSeparatorTypu.Name = "simpleSeparatorTypu";
            this.simpleSeparatorTypu.Size = new System.Drawing.Size(661, 13);
            this.simpleSeparatorTypu.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 6, 6);
            // 
            // layoutControlGroupOdchod
            // 
            this.layoutControlGroupOdchod.CustomizationFormText = "layoutControlGroup2";
            this.layoutControlGroupOdchod.GroupBordersVisible = false;
            this.layoutControlGroupOdchod.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.axLayoutItemControl15,
            this.axLayoutItemControl7,
            this.axLayoutItemControl14,
            this.axLayoutItemControl6});
            this.layoutControlGroupOdchod.Location = new System.Drawing.Point(0, 269);
            this.layoutControlGroupOdchod.Name = "layoutControlGroupOdchod";
            this.layoutControlGroupOdchod.Size = new System.Drawing.Size(367, 380);
            // 
            // axLayoutItemControl15
            // 
            this.axLayoutItemControl15.AlwaysEditable = false;
            this.axLayoutItemControl15.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl15.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl15.Control = this.radioGroup1;
            this.axLayoutItemControl15.CustomizationFormText = "axLayoutItemControl15";
            this.axLayoutItemControl15.DataField = null;
            this.axLayoutItemControl15.IsVisible = false;
            this.axLayoutItemControl15.Location = new System.Drawing.Point(0, 322);
            this.axLayoutItemControl15.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl15.Name = "axLayoutItemControl15";
            this.axLayoutItemControl15.NoBinding = false;
            this.axLayoutItemControl15.ReadOnly = false;
            this.axLayoutItemControl15.Size = new System.Drawing.Size(343, 34);
            this.axLayoutItemControl15.Text = "Firemní automobil";
            this.axLayoutItemControl15.TextColor = null;
            this.axLayoutItemControl15.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl15.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl15.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // axLayoutItemControl7
            // 
            this.axLayoutItemControl7.AlwaysEditable = false;
            this.axLayoutItemControl7.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl7.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl7.Control = this.memoEdit1;
            this.axLayoutItemControl7.CustomizationFormText = "axLayoutItemControl7";
            this.axLayoutItemControl7.DataField = null;
            this.axLayoutItemControl7.IsVisible = false;
            this.axLayoutItemControl7.Location = new System.Drawing.Point(0, 0);
            this.axLayoutItemControl7.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl7.Name = "axLayoutItemControl7";
            this.axLayoutItemControl7.NoBinding = false;
            this.axLayoutItemControl7.ReadOnly = false;
            this.axLayoutItemControl7.Size = new System.Drawing.Size(343, 266);
            this.axLayoutItemControl7.Text = "Poznámka";
            this.axLayoutItemControl7.TextColor = null;
            this.axLayoutItemControl7.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl7.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl7.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // axLayoutItemControl14
            // 
            this.axLayoutItemControl14.AlwaysEditable = false;
            this.axLayoutItemControl14.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl14.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl14.ContentVertAlignment = DevExpress.Utils.VertAlignment.Top;
            this.axLayoutItemControl14.Control = this.dateEdit1;
            this.axLayoutItemControl14.CustomizationFormText = "Předpokladaný návrat";
            this.axLayoutItemControl14.DataField = null;
            this.axLayoutItemControl14.IsVisible = false;
            this.axLayoutItemControl14.Location = new System.Drawing.Point(171, 266);
            this.axLayoutItemControl14.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl14.Name = "axLayoutItemControl14";
            this.axLayoutItemControl14.NoBinding = false;
            this.axLayoutItemControl14.ReadOnly = false;
            this.axLayoutItemControl14.Size = new System.Drawing.Size(172, 56);
            this.axLayoutItemControl14.Text = "Předpokládaný návrat";
            this.axLayoutItemControl14.TextColor = null;
            this.axLayoutItemControl14.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl14.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl14.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // axLayoutItemControl6
            // 
            this.axLayoutItemControl6.AlwaysEditable = false;
            this.axLayoutItemControl6.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl6.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl6.Control = this.durationEdit1;
            this.axLayoutItemControl6.CustomizationFormText = "Předpokládaná doba trvání";
            this.axLayoutItemControl6.DataField = null;
            this.axLayoutItemControl6.IsVisible = false;
            this.axLayoutItemControl6.Location = new System.Drawing.Point(0, 266);
            this.axLayoutItemControl6.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl6.Name = "axLayoutItemControl6";
            this.axLayoutItemControl6.NoBinding = false;
            this.axLayoutItemControl6.ReadOnly = false;
            this.axLayoutItemControl6.Size = new System.Drawing.Size(171, 56);
            this.axLayoutItemControl6.Text = "Předpokládaná doba trvání";
            this.axLayoutItemControl6.TextColor = null;
            this.axLayoutItemControl6.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl6.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl6.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // layoutControlGroupPrichod
            // 
            this.layoutControlGroupPrichod.CustomizationFormText = "layoutControlGroupPrichod";
            this.layoutControlGroupPrichod.GroupBordersVisible = false;
            this.layoutControlGroupPrichod.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.axLayoutItemControl16,
            this.axLayoutItemControlcasUkonceniSmeny,
            this.axLayoutItemControl19});
            this.layoutControlGroupPrichod.Location = new System.Drawing.Point(367, 269);
            this.layoutControlGroupPrichod.Name = "layoutControlGroupPrichod";
            this.layoutControlGroupPrichod.Size = new System.Drawing.Size(294, 380);
            // 
            // axLayoutItemControl16
            // 
            this.axLayoutItemControl16.AlwaysEditable = false;
            this.axLayoutItemControl16.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl16.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl16.Control = this.timeEditZahajeni;
            this.axLayoutItemControl16.CustomizationFormText = "Čas zahájení směny";
            this.axLayoutItemControl16.DataField = null;
            this.axLayoutItemControl16.IsVisible = false;
            this.axLayoutItemControl16.Location = new System.Drawing.Point(0, 248);
            this.axLayoutItemControl16.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl16.Name = "axLayoutItemControl16";
            this.axLayoutItemControl16.NoBinding = false;
            this.axLayoutItemControl16.ReadOnly = false;
            this.axLayoutItemControl16.Size = new System.Drawing.Size(270, 48);
            this.axLayoutItemControl16.Text = "Čas zahájení dnešní směny";
            this.axLayoutItemControl16.TextColor = null;
            this.axLayoutItemControl16.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl16.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl16.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // axLayoutItemControlcasUkonceniSmeny
            // 
            this.axLayoutItemControlcasUkonceniSmeny.AlwaysEditable = false;
            this.axLayoutItemControlcasUkonceniSmeny.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControlcasUkonceniSmeny.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControlcasUkonceniSmeny.Control = this.timeEditUkonceni;
            this.axLayoutItemControlcasUkonceniSmeny.CustomizationFormText = "Čas ukončení směny";
            this.axLayoutItemControlcasUkonceniSmeny.DataField = null;
            this.axLayoutItemControlcasUkonceniSmeny.IsVisible = false;
            this.axLayoutItemControlcasUkonceniSmeny.Location = new System.Drawing.Point(0, 296);
            this.axLayoutItemControlcasUkonceniSmeny.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControlcasUkonceniSmeny.Name = "axLayoutItemControlcasUkonceniSmeny";
            this.axLayoutItemControlcasUkonceniSmeny.NoBinding = false;
            this.axLayoutItemControlcasUkonceniSmeny.ReadOnly = false;
            this.axLayoutItemControlcasUkonceniSmeny.Size = new System.Drawing.Size(270, 60);
            this.axLayoutItemControlcasUkonceniSmeny.Text = "Čas ukončení směny";
            this.axLayoutItemControlcasUkonceniSmeny.TextColor = null;
            this.axLayoutItemControlcasUkonceniSmeny.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControlcasUkonceniSmeny.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControlcasUkonceniSmeny.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // axLayoutItemControl19
            // 
            this.axLayoutItemControl19.AlwaysEditable = false;
            this.axLayoutItemControl19.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10.25F);
            this.axLayoutItemControl19.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl19.Control = this.memoEdit2;
            this.axLayoutItemControl19.CustomizationFormText = "Poznámka";
            this.axLayoutItemControl19.DataField = null;
            this.axLayoutItemControl19.IsVisible = false;
            this.axLayoutItemControl19.Location = new System.Drawing.Point(0, 0);
            this.axLayoutItemControl19.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize40;
            this.axLayoutItemControl19.Name = "axLayoutItemControl19";
            this.axLayoutItemControl19.NoBinding = false;
            this.axLayoutItemControl19.ReadOnly = false;
            this.axLayoutItemControl19.Size = new System.Drawing.Size(270, 248);
            this.axLayoutItemControl19.Text = "Poznámka";
            this.axLayoutItemControl19.TextColor = null;
            this.axLayoutItemControl19.TextLocation = DevExpress.Utils.Locations.Top;
            this.axLayoutItemControl19.TextSize = new System.Drawing.Size(166, 17);
            this.axLayoutItemControl19.TextStyle = System.Drawing.FontStyle.Regular;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.axLayoutItemControl9,
            this.axLayoutItemControl8,
            this.axLayoutItemControl10,
            this.axLayoutItemControl11,
            this.axLayoutItemControl12,
            this.axLayoutItemControl13,
            this.simpleSeparator1,
            this.axLayoutItemControl2,
            this.axLayoutItemControl3});
            this.layoutControlGroup3.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 85);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 100D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 100D;
            this.layoutControlGroup3.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2});
            rowDefinition1.Height = 32D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.AutoSize;
            rowDefinition2.Height = 13D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.AutoSize;
            rowDefinition3.Height = 34D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.AutoSize;
            rowDefinition4.Height = 34D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.AutoSize;
            rowDefinition5.Height = 34D;
            rowDefinition5.SizeType = System.Windows.Forms.SizeType.AutoSize;
            this.layoutControlGroup3.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3,
            rowDefinition4,
            rowDefinition5});
            this.layoutControlGroup3.Size = new System.Drawing.Size(661, 171);
            // 
            // axLayoutItemControl9
            // 
            this.axLayoutItemControl9.AlwaysEditable = false;
            this.axLayoutItemControl9.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl9.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl9.Control = this.checkButtonTypPochuzka;
            this.axLayoutItemControl9.CustomizationFormText = "axLayoutItemControl9";
            this.axLayoutItemControl9.DataField = null;
            this.axLayoutItemControl9.IsVisible = false;
            this.axLayoutItemControl9.Location = new System.Drawing.Point(318, 45);
            this.axLayoutItemControl9.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl9.Name = "axLayoutItemControl9";
            this.axLayoutItemControl9.NoBinding = false;
            this.axLayoutItemControl9.OptionsTableLayoutItem.ColumnIndex = 1;
            this.axLayoutItemControl9.OptionsTableLayoutItem.RowIndex = 2;
            this.axLayoutItemControl9.ReadOnly = false;
            this.axLayoutItemControl9.Size = new System.Drawing.Size(319, 34);
            this.axLayoutItemControl9.TextColor = null;
            this.axLayoutItemControl9.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl9.TextVisible = false;
            // 
            // axLayoutItemControl8
            // 
            this.axLayoutItemControl8.AlwaysEditable = false;
            this.axLayoutItemControl8.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl8.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl8.Control = this.checkButtonTypSmena;
            this.axLayoutItemControl8.CustomizationFormText = "axLayoutItemControl8";
            this.axLayoutItemControl8.DataField = null;
            this.axLayoutItemControl8.IsVisible = false;
            this.axLayoutItemControl8.Location = new System.Drawing.Point(0, 45);
            this.axLayoutItemControl8.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl8.Name = "axLayoutItemControl8";
            this.axLayoutItemControl8.NoBinding = false;
            this.axLayoutItemControl8.OptionsTableLayoutItem.RowIndex = 2;
            this.axLayoutItemControl8.ReadOnly = false;
            this.axLayoutItemControl8.Size = new System.Drawing.Size(318, 34);
            this.axLayoutItemControl8.TextColor = null;
            this.axLayoutItemControl8.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl8.TextVisible = false;
            // 
            // axLayoutItemControl10
            // 
            this.axLayoutItemControl10.AlwaysEditable = false;
            this.axLayoutItemControl10.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl10.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl10.Control = this.checkButtonTypLekar;
            this.axLayoutItemControl10.CustomizationFormText = "axLayoutItemControl10";
            this.axLayoutItemControl10.DataField = null;
            this.axLayoutItemControl10.IsVisible = false;
            this.axLayoutItemControl10.Location = new System.Drawing.Point(0, 79);
            this.axLayoutItemControl10.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl10.Name = "axLayoutItemControl10";
            this.axLayoutItemControl10.NoBinding = false;
            this.axLayoutItemControl10.OptionsTableLayoutItem.RowIndex = 3;
            this.axLayoutItemControl10.ReadOnly = false;
            this.axLayoutItemControl10.Size = new System.Drawing.Size(318, 34);
            this.axLayoutItemControl10.TextColor = null;
            this.axLayoutItemControl10.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl10.TextVisible = false;
            // 
            // axLayoutItemControl11
            // 
            this.axLayoutItemControl11.AlwaysEditable = false;
            this.axLayoutItemControl11.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl11.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl11.Control = this.checkButtonObed;
            this.axLayoutItemControl11.CustomizationFormText = "axLayoutItemControl11";
            this.axLayoutItemControl11.DataField = null;
            this.axLayoutItemControl11.IsVisible = false;
            this.axLayoutItemControl11.Location = new System.Drawing.Point(318, 79);
            this.axLayoutItemControl11.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl11.Name = "axLayoutItemControl11";
            this.axLayoutItemControl11.NoBinding = false;
            this.axLayoutItemControl11.OptionsTableLayoutItem.ColumnIndex = 1;
            this.axLayoutItemControl11.OptionsTableLayoutItem.RowIndex = 3;
            this.axLayoutItemControl11.ReadOnly = false;
            this.axLayoutItemControl11.Size = new System.Drawing.Size(319, 34);
            this.axLayoutItemControl11.TextColor = null;
            this.axLayoutItemControl11.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl11.TextVisible = false;
            // 
            // axLayoutItemControl12
            // 
            this.axLayoutItemControl12.AlwaysEditable = false;
            this.axLayoutItemControl12.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl12.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl12.Control = this.checkButtonSluzebka;
            this.axLayoutItemControl12.CustomizationFormText = "axLayoutItemControl12";
            this.axLayoutItemControl12.DataField = null;
            this.axLayoutItemControl12.IsVisible = false;
            this.axLayoutItemControl12.Location = new System.Drawing.Point(0, 113);
            this.axLayoutItemControl12.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl12.Name = "axLayoutItemControl12";
            this.axLayoutItemControl12.NoBinding = false;
            this.axLayoutItemControl12.OptionsTableLayoutItem.RowIndex = 4;
            this.axLayoutItemControl12.ReadOnly = false;
            this.axLayoutItemControl12.Size = new System.Drawing.Size(318, 34);
            this.axLayoutItemControl12.TextColor = null;
            this.axLayoutItemControl12.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl12.TextVisible = false;
            // 
            // axLayoutItemControl13
            // 
            this.axLayoutItemControl13.AlwaysEditable = false;
            this.axLayoutItemControl13.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl13.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl13.Control = this.checkButtonSoukrome;
            this.axLayoutItemControl13.CustomizationFormText = "axLayoutItemControl13";
            this.axLayoutItemControl13.DataField = null;
            this.axLayoutItemControl13.IsVisible = false;
            this.axLayoutItemControl13.Location = new System.Drawing.Point(318, 113);
            this.axLayoutItemControl13.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl13.Name = "axLayoutItemControl13";
            this.axLayoutItemControl13.NoBinding = false;
            this.axLayoutItemControl13.OptionsTableLayoutItem.ColumnIndex = 1;
            this.axLayoutItemControl13.OptionsTableLayoutItem.RowIndex = 4;
            this.axLayoutItemControl13.ReadOnly = false;
            this.axLayoutItemControl13.Size = new System.Drawing.Size(319, 34);
            this.axLayoutItemControl13.TextColor = null;
            this.axLayoutItemControl13.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl13.TextVisible = false;
            // 
            // simpleSeparator1
            // 
            this.simpleSeparator1.CustomizationFormText = "simpleSeparator1";
            this.simpleSeparator1.Location = new System.Drawing.Point(0, 32);
            this.simpleSeparator1.Name = "simpleSeparator1";
            this.simpleSeparator1.OptionsTableLayoutItem.ColumnSpan = 2;
            this.simpleSeparator1.OptionsTableLayoutItem.RowIndex = 1;
            this.simpleSeparator1.Size = new System.Drawing.Size(637, 13);
            this.simpleSeparator1.Spacing = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            // 
            // axLayoutItemControl2
            // 
            this.axLayoutItemControl2.AlwaysEditable = false;
            this.axLayoutItemControl2.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl2.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl2.Control = this.checkButtonPrichod;
            this.axLayoutItemControl2.CustomizationFormText = "axLayoutItemControl2";
            this.axLayoutItemControl2.DataField = null;
            this.axLayoutItemControl2.IsVisible = false;
            this.axLayoutItemControl2.Location = new System.Drawing.Point(0, 0);
            this.axLayoutItemControl2.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl2.Name = "axLayoutItemControl2";
            this.axLayoutItemControl2.NoBinding = false;
            this.axLayoutItemControl2.ReadOnly = false;
            this.axLayoutItemControl2.Size = new System.Drawing.Size(318, 32);
            this.axLayoutItemControl2.TextColor = null;
            this.axLayoutItemControl2.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl2.TextVisible = false;
            // 
            // axLayoutItemControl3
            // 
            this.axLayoutItemControl3.AlwaysEditable = false;
            this.axLayoutItemControl3.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl3.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl3.Control = this.checkButtonOdchod;
            this.axLayoutItemControl3.CustomizationFormText = "axLayoutItemControl3";
            this.axLayoutItemControl3.DataField = null;
            this.axLayoutItemControl3.IsVisible = false;
            this.axLayoutItemControl3.Location = new System.Drawing.Point(318, 0);
            this.axLayoutItemControl3.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl3.Name = "axLayoutItemControl3";
            this.axLayoutItemControl3.NoBinding = false;
            this.axLayoutItemControl3.OptionsTableLayoutItem.ColumnIndex = 1;
            this.axLayoutItemControl3.ReadOnly = false;
            this.axLayoutItemControl3.Size = new System.Drawing.Size(319, 32);
            this.axLayoutItemControl3.TextColor = null;
            this.axLayoutItemControl3.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl3.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.pictureEdit1;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(84, 74);
            this.layoutControlItem2.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // axLayoutItemControl5
            // 
            this.axLayoutItemControl5.AlwaysEditable = false;
            this.axLayoutItemControl5.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.axLayoutItemControl5.AppearanceItemCaption.Options.UseFont = true;
            this.axLayoutItemControl5.ContentHorzAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.axLayoutItemControl5.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.axLayoutItemControl5.Control = this.labelControlZamestnanec;
            this.axLayoutItemControl5.CustomizationFormText = "axLayoutItemControl5";
            this.axLayoutItemControl5.DataField = null;
            this.axLayoutItemControl5.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.axLayoutItemControl5.IsVisible = false;
            this.axLayoutItemControl5.Location = new System.Drawing.Point(84, 0);
            this.axLayoutItemControl5.MyTextSize = Torravio.Framework.Application.TextSizeEnum.TextSize50;
            this.axLayoutItemControl5.Name = "axLayoutItemControl5";
            this.axLayoutItemControl5.NoBinding = false;
            this.axLayoutItemControl5.ReadOnly = false;
            this.axLayoutItemControl5.Size = new System.Drawing.Size(154, 27);
            this.axLayoutItemControl5.Text = " ";
            this.axLayoutItemControl5.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.axLayoutItemControl5.TextColor = null;
            this.axLayoutItemControl5.TextSize = new System.Drawing.Size(6, 23);
            this.axLayoutItemControl5.TextStyle = System.Drawing.FontStyle.Regular;
            this.axLayoutItemControl5.TextToControlDistance = 5;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.Location = new System.Drawing.Point(238, 0);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(423, 74);
            // 
            // simpleSeparator2
            // 
            this.simpleSeparator2.CustomizationFormText = "simpleSeparator2";
            this.simpleSeparator2.Location = new System.Drawing.Point(0, 74);
            this.simpleSeparator2.Name = "simpleSeparator2";
            this.simpleSeparator2.Size = new System.Drawing.Size(661, 11);
            this.simpleSeparator2.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 10, 0);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.AppearanceItemCaption.FontSizeDelta = 8;
            this.layoutControlItem1.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItem1.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem1.Control = this.labelControl1;
            this.layoutControlItem1.Location = new System.Drawing.Point(84, 27);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(154, 47);
            this.layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(12, 0, 0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // defaultToolTipController1
            // 
            this.defaultToolTipController1.DefaultController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.defaultToolTipController1_DefaultController_GetActiveObjectInfo);
            // 
            // simpleLabelItem1
            // 
            this.simpleLabelItem1.Location = new System.Drawing.Point(0, 0);
            this.simpleLabelItem1.Name = "simpleLabelItem1";
            this.simpleLabelItem1.TextSize = new System.Drawing.Size(50, 20);
            // 
            // DochazkovyTerminalForm
            // 
            this.defaultToolTipController1.SetAllowHtmlText(this, DevExpress.Utils.DefaultBoolean.Default);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(681, 725);
            this.Controls.Add(this.dataLayoutControl1);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("DochazkovyTerminalForm.IconOptions.Icon")));
            this.IconOptions.ImageUri.Uri = "icon%20builder/electronics_desktopwindows";
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DochazkovyTerminalForm";
            this.Text = "Docházkový terminál";
            this.Load += new System.EventHandler(this.DochazkovyTerminalForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataLayoutControl1)).EndInit();
            this.dataLayoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeEditUkonceni.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeEditZahajeni.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparatorTypu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupOdchod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupPrichod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControlcasUkonceniSmeny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axLayoutItemControl5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraDataLayout.DataLayoutControl dataLayoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem1;
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
        private DevExpress.XtraEditors.DateEdit dateEdit1;
        private DevExpress.XtraEditors.CheckButton checkButtonSoukrome;
        private DevExpress.XtraEditors.CheckButton checkButtonSluzebka;
        private DevExpress.XtraEditors.CheckButton checkButtonObed;
        private DevExpress.XtraEditors.CheckButton checkButtonTypLekar;
        private DevExpress.XtraEditors.CheckButton checkButtonTypPochuzka;
        private DevExpress.XtraEditors.CheckButton checkButtonTypSmena;
        private DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraEditors.LabelControl labelControlZamestnanec;
        private DevExpress.XtraEditors.CheckButton checkButtonOdchod;
        private DevExpress.XtraEditors.CheckButton checkButtonPrichod;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl13;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl1;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl2;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl5;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl8;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator1;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl3;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl9;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl10;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl11;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl12;
        private DevExpress.XtraEditors.TimeEdit timeEditUkonceni;
        private DevExpress.XtraEditors.TimeEdit timeEditZahajeni;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparatorTypu;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupOdchod;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl15;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl7;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl14;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupPrichod;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl16;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControlcasUkonceniSmeny;
        private DevExpress.XtraEditors.MemoEdit memoEdit2;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl19;
        private Torravio.Win.Controls.AXTimeSpanComboEdit durationEdit1;
        private Torravio.Win.Controls.AXLayoutItemControl axLayoutItemControl6;
        private DevExpress.Utils.DefaultToolTipController defaultToolTipController1;
    }
}
