namespace Alvilia.Win
{
    partial class DialogVyuctovaniZapujcky
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogVyuctovaniZapujcky));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.checkEditZobrazitPokladniDoklad = new DevExpress.XtraEditors.CheckEdit();
            this.spinEditTiskFVpocet = new DevExpress.XtraEditors.SpinEdit();
            this.comboBoxEditReportFV = new DevExpress.XtraEditors.ComboBoxEdit();
            this.checkEditTiskFV = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditFakturovat = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditStornovat = new DevExpress.XtraEditors.CheckEdit();
            this.dateEditVratkaJistiny = new DevExpress.XtraEditors.DateEdit();
            this.spinEdit1 = new DevExpress.XtraEditors.SpinEdit();
            this.dofakturovatEdit = new DevExpress.XtraEditors.TextEdit();
            this.checkEditvratitjistinu = new DevExpress.XtraEditors.CheckEdit();
            this.textEditJistina = new DevExpress.XtraEditors.TextEdit();
            this.checkEditTiskVratky = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditTiskDL = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditNaProdejku = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditnaFakturu = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.HotoveEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonDokoncit = new DevExpress.XtraEditors.SimpleButton();
            this.DoplatitEdit = new DevExpress.XtraEditors.TextEdit();
            this.VratitEdit = new DevExpress.XtraEditors.TextEdit();
            this.KartouEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.textEdit4 = new DevExpress.XtraEditors.TextEdit();
            this.textEdiJistinatvratit = new DevExpress.XtraEditors.TextEdit();
            this.checkEditVybavit = new DevExpress.XtraEditors.CheckEdit();
            this.dateEditVyuctovani = new DevExpress.XtraEditors.DateEdit();
            this.comboBoxEditZpusobUhradyFV = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditTypVyuctovani = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem28 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup8 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.groupDL = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.groupProdejka = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem25 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditZobrazitPokladniDoklad.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTiskFVpocet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditReportFV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskFV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditFakturovat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditStornovat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVratkaJistiny.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVratkaJistiny.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dofakturovatEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditvratitjistinu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditJistina.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskVratky.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskDL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNaProdejku.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditnaFakturu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HotoveEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DoplatitEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VratitEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KartouEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdiJistinatvratit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVybavit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVyuctovani.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVyuctovani.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditZpusobUhradyFV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditTypVyuctovani.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupProdejka)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.checkEditZobrazitPokladniDoklad);
            this.layoutControl1.Controls.Add(this.spinEditTiskFVpocet);
            this.layoutControl1.Controls.Add(this.comboBoxEditReportFV);
            this.layoutControl1.Controls.Add(this.checkEditTiskFV);
            this.layoutControl1.Controls.Add(this.checkEditFakturovat);
            this.layoutControl1.Controls.Add(this.checkEditStornovat);
            this.layoutControl1.Controls.Add(this.dateEditVratkaJistiny);
            this.layoutControl1.Controls.Add(this.spinEdit1);
            this.layoutControl1.Controls.Add(this.dofakturovatEdit);
            this.layoutControl1.Controls.Add(this.checkEditvratitjistinu);
            this.layoutControl1.Controls.Add(this.textEditJistina);
            this.layoutControl1.Controls.Add(this.checkEditTiskVratky);
            this.layoutControl1.Controls.Add(this.checkEditTiskDL);
            this.layoutControl1.Controls.Add(this.checkEditNaProdejku);
            this.layoutControl1.Controls.Add(this.checkEditnaFakturu);
            this.layoutControl1.Controls.Add(this.comboBoxEdit1);
            this.layoutControl1.Controls.Add(this.HotoveEdit);
            this.layoutControl1.Controls.Add(this.simpleButton2);
            this.layoutControl1.Controls.Add(this.simpleButtonDokoncit);
            this.layoutControl1.Controls.Add(this.DoplatitEdit);
            this.layoutControl1.Controls.Add(this.VratitEdit);
            this.layoutControl1.Controls.Add(this.KartouEdit);
            this.layoutControl1.Controls.Add(this.textEdit4);
            this.layoutControl1.Controls.Add(this.textEdiJistinatvratit);
            this.layoutControl1.Controls.Add(this.checkEditVybavit);
            this.layoutControl1.Controls.Add(this.dateEditVyuctovani);
            this.layoutControl1.Controls.Add(this.comboBoxEditZpusobUhradyFV);
            this.layoutControl1.Controls.Add(this.comboBoxEditTypVyuctovani);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(426, 421, 711, 476);
            this.layoutControl1.OptionsFocus.AllowFocusReadonlyEditors = false;
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(551, 610);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            this.layoutControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.layoutControl1_KeyDown);
            // 
            // checkEditZobrazitPokladniDoklad
            // 
            this.checkEditZobrazitPokladniDoklad.Location = new System.Drawing.Point(25, 120);
            this.checkEditZobrazitPokladniDoklad.Name = "checkEditZobrazitPokladniDoklad";
            this.checkEditZobrazitPokladniDoklad.Properties.Caption = "Zobrazit pokladní doklad";
            this.checkEditZobrazitPokladniDoklad.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditZobrazitPokladniDoklad.Size = new System.Drawing.Size(501, 22);
            this.checkEditZobrazitPokladniDoklad.StyleController = this.layoutControl1;
            this.checkEditZobrazitPokladniDoklad.TabIndex = 4;
            // 
            // spinEditTiskFVpocet
            // 
            this.spinEditTiskFVpocet.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditTiskFVpocet.Location = new System.Drawing.Point(435, 490);
            this.spinEditTiskFVpocet.Name = "spinEditTiskFVpocet";
            this.spinEditTiskFVpocet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditTiskFVpocet.Size = new System.Drawing.Size(86, 20);
            this.spinEditTiskFVpocet.StyleController = this.layoutControl1;
            this.spinEditTiskFVpocet.TabIndex = 18;
            // 
            // comboBoxEditReportFV
            // 
            this.comboBoxEditReportFV.Location = new System.Drawing.Point(188, 490);
            this.comboBoxEditReportFV.Name = "comboBoxEditReportFV";
            this.comboBoxEditReportFV.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditReportFV.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditReportFV.Size = new System.Drawing.Size(238, 20);
            this.comboBoxEditReportFV.StyleController = this.layoutControl1;
            this.comboBoxEditReportFV.TabIndex = 17;
            // 
            // checkEditTiskFV
            // 
            this.checkEditTiskFV.Location = new System.Drawing.Point(25, 492);
            this.checkEditTiskFV.Name = "checkEditTiskFV";
            this.checkEditTiskFV.Properties.Caption = "Vytisknout fakturu";
            this.checkEditTiskFV.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditTiskFV.Size = new System.Drawing.Size(156, 22);
            this.checkEditTiskFV.StyleController = this.layoutControl1;
            this.checkEditTiskFV.TabIndex = 19;
            this.checkEditTiskFV.CheckedChanged += new System.EventHandler(this.checkEditTiskFV_CheckedChanged);
            // 
            // checkEditFakturovat
            // 
            this.checkEditFakturovat.Location = new System.Drawing.Point(55, 328);
            this.checkEditFakturovat.Name = "checkEditFakturovat";
            this.checkEditFakturovat.Properties.Caption = "Fakturovat";
            this.checkEditFakturovat.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditFakturovat.Size = new System.Drawing.Size(466, 22);
            this.checkEditFakturovat.StyleController = this.layoutControl1;
            this.checkEditFakturovat.TabIndex = 11;
            this.checkEditFakturovat.CheckedChanged += new System.EventHandler(this.checkEditFakturovat_CheckedChanged);
            // 
            // checkEditStornovat
            // 
            this.checkEditStornovat.Location = new System.Drawing.Point(305, 247);
            this.checkEditStornovat.Name = "checkEditStornovat";
            this.checkEditStornovat.Properties.Caption = "Stornovat";
            this.checkEditStornovat.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditStornovat.Size = new System.Drawing.Size(216, 22);
            this.checkEditStornovat.StyleController = this.layoutControl1;
            this.checkEditStornovat.TabIndex = 8;
            // 
            // dateEditVratkaJistiny
            // 
            this.dateEditVratkaJistiny.EditValue = null;
            this.dateEditVratkaJistiny.Location = new System.Drawing.Point(363, 40);
            this.dateEditVratkaJistiny.Name = "dateEditVratkaJistiny";
            this.dateEditVratkaJistiny.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditVratkaJistiny.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditVratkaJistiny.Size = new System.Drawing.Size(163, 20);
            this.dateEditVratkaJistiny.StyleController = this.layoutControl1;
            this.dateEditVratkaJistiny.TabIndex = 2;
            // 
            // spinEdit1
            // 
            this.spinEdit1.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEdit1.Location = new System.Drawing.Point(435, 466);
            this.spinEdit1.Name = "spinEdit1";
            this.spinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEdit1.Size = new System.Drawing.Size(86, 20);
            this.spinEdit1.StyleController = this.layoutControl1;
            this.spinEdit1.TabIndex = 16;
            // 
            // dofakturovatEdit
            // 
            this.dofakturovatEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.dofakturovatEdit.Location = new System.Drawing.Point(144, 304);
            this.dofakturovatEdit.Name = "dofakturovatEdit";
            this.dofakturovatEdit.Properties.DisplayFormat.FormatString = "n2";
            this.dofakturovatEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.dofakturovatEdit.Properties.EditFormat.FormatString = "n2";
            this.dofakturovatEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.dofakturovatEdit.Size = new System.Drawing.Size(157, 20);
            this.dofakturovatEdit.StyleController = this.layoutControl1;
            this.dofakturovatEdit.TabIndex = 9;
            // 
            // checkEditvratitjistinu
            // 
            this.checkEditvratitjistinu.Location = new System.Drawing.Point(25, 39);
            this.checkEditvratitjistinu.Name = "checkEditvratitjistinu";
            this.checkEditvratitjistinu.Properties.AllowFocused = false;
            this.checkEditvratitjistinu.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.checkEditvratitjistinu.Properties.Caption = "Opravit vratku jistiny <href>PO-1901100023</href>";
            this.checkEditvratitjistinu.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditvratitjistinu.Properties.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.checkEditvratitjistinu_Properties_HyperlinkClick);
            this.checkEditvratitjistinu.Size = new System.Drawing.Size(247, 22);
            this.checkEditvratitjistinu.StyleController = this.layoutControl1;
            this.checkEditvratitjistinu.TabIndex = 0;
            this.checkEditvratitjistinu.CheckedChanged += new System.EventHandler(this.checkEditvratitjistinu_CheckedChanged);
            // 
            // textEditJistina
            // 
            this.textEditJistina.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.textEditJistina.Location = new System.Drawing.Point(77, 65);
            this.textEditJistina.Name = "textEditJistina";
            this.textEditJistina.Properties.DisplayFormat.FormatString = "n0";
            this.textEditJistina.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.textEditJistina.Properties.EditFormat.FormatString = "n0";
            this.textEditJistina.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.textEditJistina.Properties.ReadOnly = true;
            this.textEditJistina.Size = new System.Drawing.Size(195, 20);
            this.textEditJistina.StyleController = this.layoutControl1;
            this.textEditJistina.TabIndex = 1;
            this.textEditJistina.TabStop = false;
            // 
            // checkEditTiskVratky
            // 
            this.checkEditTiskVratky.Location = new System.Drawing.Point(25, 94);
            this.checkEditTiskVratky.Name = "checkEditTiskVratky";
            this.checkEditTiskVratky.Properties.Caption = "Vytisknout pokladní doklad s vrátkou jistiny";
            this.checkEditTiskVratky.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditTiskVratky.Size = new System.Drawing.Size(501, 22);
            this.checkEditTiskVratky.StyleController = this.layoutControl1;
            this.checkEditTiskVratky.TabIndex = 3;
            this.checkEditTiskVratky.CheckedChanged += new System.EventHandler(this.checkEdit5_CheckedChanged);
            // 
            // checkEditTiskDL
            // 
            this.checkEditTiskDL.Location = new System.Drawing.Point(25, 466);
            this.checkEditTiskDL.Name = "checkEditTiskDL";
            this.checkEditTiskDL.Properties.Caption = "Vytisknout prodejku/DL";
            this.checkEditTiskDL.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditTiskDL.Size = new System.Drawing.Size(156, 22);
            this.checkEditTiskDL.StyleController = this.layoutControl1;
            this.checkEditTiskDL.TabIndex = 14;
            this.checkEditTiskDL.CheckedChanged += new System.EventHandler(this.checkEditTiskProtokol_CheckedChanged);
            // 
            // checkEditNaProdejku
            // 
            this.checkEditNaProdejku.Location = new System.Drawing.Point(40, 359);
            this.checkEditNaProdejku.Name = "checkEditNaProdejku";
            this.checkEditNaProdejku.Properties.Caption = "Prodejka";
            this.checkEditNaProdejku.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgRadio2;
            this.checkEditNaProdejku.Properties.RadioGroupIndex = 1;
            this.checkEditNaProdejku.Size = new System.Drawing.Size(481, 22);
            this.checkEditNaProdejku.StyleController = this.layoutControl1;
            this.checkEditNaProdejku.TabIndex = 1;
            this.checkEditNaProdejku.TabStop = false;
            this.checkEditNaProdejku.CheckedChanged += new System.EventHandler(this.checkEditNaProdejku_CheckedChanged);
            // 
            // checkEditnaFakturu
            // 
            this.checkEditnaFakturu.Location = new System.Drawing.Point(40, 278);
            this.checkEditnaFakturu.Name = "checkEditnaFakturu";
            this.checkEditnaFakturu.Properties.Caption = "DL k fakturaci";
            this.checkEditnaFakturu.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgRadio2;
            this.checkEditnaFakturu.Properties.RadioGroupIndex = 1;
            this.checkEditnaFakturu.Size = new System.Drawing.Size(481, 22);
            this.checkEditnaFakturu.StyleController = this.layoutControl1;
            this.checkEditnaFakturu.TabIndex = 1;
            this.checkEditnaFakturu.TabStop = false;
            this.checkEditnaFakturu.CheckedChanged += new System.EventHandler(this.checkEditNaFakturu_CheckedChanged);
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Location = new System.Drawing.Point(188, 466);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit1.Size = new System.Drawing.Size(238, 20);
            this.comboBoxEdit1.StyleController = this.layoutControl1;
            this.comboBoxEdit1.TabIndex = 15;
            // 
            // HotoveEdit
            // 
            this.HotoveEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.HotoveEdit.EnterMoveNextControl = true;
            this.HotoveEdit.Location = new System.Drawing.Point(132, 409);
            this.HotoveEdit.Name = "HotoveEdit";
            this.HotoveEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "F10", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, serializableAppearanceObject5, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.HotoveEdit.Properties.Mask.EditMask = "n0";
            this.HotoveEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.HotoveEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.HotoveEdit.Size = new System.Drawing.Size(169, 22);
            this.HotoveEdit.StyleController = this.layoutControl1;
            this.HotoveEdit.TabIndex = 12;
            this.HotoveEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.HotoveEdit_ButtonClick);
            this.HotoveEdit.EditValueChanged += new System.EventHandler(this.HotoveEdit_EditValueChanged);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Appearance.BackColor = DevExpress.LookAndFeel.DXSkinColors.FillColors.Warning;
            this.simpleButton2.Appearance.Options.UseBackColor = true;
            this.simpleButton2.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.simpleButton2.Location = new System.Drawing.Point(291, 543);
            this.simpleButton2.MinimumSize = new System.Drawing.Size(0, 32);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(236, 32);
            this.simpleButton2.StyleController = this.layoutControl1;
            this.simpleButton2.TabIndex = 21;
            this.simpleButton2.Text = "Zpět (ESC)";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // simpleButtonDokoncit
            // 
            this.simpleButtonDokoncit.Appearance.BackColor = DevExpress.LookAndFeel.DXSkinColors.FillColors.Success;
            this.simpleButtonDokoncit.Appearance.Options.UseBackColor = true;
            this.simpleButtonDokoncit.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.simpleButtonDokoncit.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.simpleButtonDokoncit.Location = new System.Drawing.Point(24, 543);
            this.simpleButtonDokoncit.MinimumSize = new System.Drawing.Size(0, 32);
            this.simpleButtonDokoncit.Name = "simpleButtonDokoncit";
            this.simpleButtonDokoncit.Size = new System.Drawing.Size(243, 32);
            this.simpleButtonDokoncit.StyleController = this.layoutControl1;
            this.simpleButtonDokoncit.TabIndex = 20;
            this.simpleButtonDokoncit.Text = "Dokončit (F12)";
            this.simpleButtonDokoncit.Click += new System.EventHandler(this.simpleButtonDokoncit_Click);
            // 
            // DoplatitEdit
            // 
            this.DoplatitEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.DoplatitEdit.Location = new System.Drawing.Point(132, 385);
            this.DoplatitEdit.Name = "DoplatitEdit";
            this.DoplatitEdit.Properties.DisplayFormat.FormatString = "n0";
            this.DoplatitEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DoplatitEdit.Properties.EditFormat.FormatString = "n0";
            this.DoplatitEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DoplatitEdit.Properties.ReadOnly = true;
            this.DoplatitEdit.Size = new System.Drawing.Size(169, 20);
            this.DoplatitEdit.StyleController = this.layoutControl1;
            this.DoplatitEdit.TabIndex = 1;
            this.DoplatitEdit.TabStop = false;
            // 
            // VratitEdit
            // 
            this.VratitEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.VratitEdit.Location = new System.Drawing.Point(338, 385);
            this.VratitEdit.Name = "VratitEdit";
            this.VratitEdit.Properties.DisplayFormat.FormatString = "n0";
            this.VratitEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.VratitEdit.Properties.ReadOnly = true;
            this.VratitEdit.Size = new System.Drawing.Size(183, 20);
            this.VratitEdit.StyleController = this.layoutControl1;
            this.VratitEdit.TabIndex = 1;
            this.VratitEdit.TabStop = false;
            // 
            // KartouEdit
            // 
            this.KartouEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.KartouEdit.EnterMoveNextControl = true;
            this.KartouEdit.Location = new System.Drawing.Point(132, 435);
            this.KartouEdit.Name = "KartouEdit";
            serializableAppearanceObject7.FontSizeDelta = 3;
            serializableAppearanceObject7.Options.UseFont = true;
            serializableAppearanceObject8.FontSizeDelta = 3;
            serializableAppearanceObject8.Options.UseFont = true;
            serializableAppearanceObject9.FontSizeDelta = 3;
            serializableAppearanceObject9.Options.UseFont = true;
            this.KartouEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "F11", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, serializableAppearanceObject9, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.KartouEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.KartouEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.KartouEdit.Properties.Mask.EditMask = "n0";
            this.KartouEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.KartouEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.KartouEdit.Size = new System.Drawing.Size(169, 22);
            this.KartouEdit.StyleController = this.layoutControl1;
            this.KartouEdit.TabIndex = 13;
            this.KartouEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.KartouEdit_ButtonClick);
            this.KartouEdit.EditValueChanged += new System.EventHandler(this.KartouEdit_EditValueChanged);
            // 
            // textEdit4
            // 
            this.textEdit4.EnterMoveNextControl = true;
            this.textEdit4.Location = new System.Drawing.Point(305, 436);
            this.textEdit4.Name = "textEdit4";
            this.textEdit4.Properties.NullValuePrompt = "poslední 4 čísla bankovní karty";
            this.textEdit4.Size = new System.Drawing.Size(216, 20);
            this.textEdit4.StyleController = this.layoutControl1;
            this.textEdit4.TabIndex = 1;
            this.textEdit4.TabStop = false;
            // 
            // textEdiJistinatvratit
            // 
            this.textEdiJistinatvratit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.textEdiJistinatvratit.Location = new System.Drawing.Point(363, 65);
            this.textEdiJistinatvratit.Name = "textEdiJistinatvratit";
            this.textEdiJistinatvratit.Properties.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
            this.textEdiJistinatvratit.Properties.Appearance.Options.UseFont = true;
            this.textEdiJistinatvratit.Properties.DisplayFormat.FormatString = "n0";
            this.textEdiJistinatvratit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.textEdiJistinatvratit.Properties.EditFormat.FormatString = "n0";
            this.textEdiJistinatvratit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.textEdiJistinatvratit.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
            this.textEdiJistinatvratit.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
            this.textEdiJistinatvratit.Properties.MaskSettings.Set("mask", "n0");
            this.textEdiJistinatvratit.Properties.ReadOnly = true;
            this.textEdiJistinatvratit.Properties.UseMaskAsDisplayFormat = true;
            this.textEdiJistinatvratit.Size = new System.Drawing.Size(163, 20);
            this.textEdiJistinatvratit.StyleController = this.layoutControl1;
            this.textEdiJistinatvratit.TabIndex = 1;
            this.textEdiJistinatvratit.TabStop = false;
            // 
            // checkEditVybavit
            // 
            this.checkEditVybavit.Location = new System.Drawing.Point(25, 216);
            this.checkEditVybavit.Name = "checkEditVybavit";
            this.checkEditVybavit.Properties.AllowFocused = false;
            this.checkEditVybavit.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.checkEditVybavit.Properties.Caption = "Opravit <href>DL-1901100023</href> za 2589,60 kč bez DPH";
            this.checkEditVybavit.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1;
            this.checkEditVybavit.Properties.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.checkEditVybavit_Properties_HyperlinkClick);
            this.checkEditVybavit.Size = new System.Drawing.Size(501, 22);
            this.checkEditVybavit.StyleController = this.layoutControl1;
            this.checkEditVybavit.TabIndex = 6;
            this.checkEditVybavit.CheckedChanged += new System.EventHandler(this.checkEditVybavit_CheckedChanged);
            // 
            // dateEditVyuctovani
            // 
            this.dateEditVyuctovani.EditValue = null;
            this.dateEditVyuctovani.Location = new System.Drawing.Point(91, 248);
            this.dateEditVyuctovani.Name = "dateEditVyuctovani";
            this.dateEditVyuctovani.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditVyuctovani.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditVyuctovani.Size = new System.Drawing.Size(210, 20);
            this.dateEditVyuctovani.StyleController = this.layoutControl1;
            this.dateEditVyuctovani.TabIndex = 7;
            // 
            // comboBoxEditZpusobUhradyFV
            // 
            this.comboBoxEditZpusobUhradyFV.Location = new System.Drawing.Point(305, 304);
            this.comboBoxEditZpusobUhradyFV.Name = "comboBoxEditZpusobUhradyFV";
            this.comboBoxEditZpusobUhradyFV.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditZpusobUhradyFV.Size = new System.Drawing.Size(216, 20);
            this.comboBoxEditZpusobUhradyFV.StyleController = this.layoutControl1;
            this.comboBoxEditZpusobUhradyFV.TabIndex = 10;
            // 
            // comboBoxEditTypVyuctovani
            // 
            this.comboBoxEditTypVyuctovani.Location = new System.Drawing.Point(112, 192);
            this.comboBoxEditTypVyuctovani.Name = "comboBoxEditTypVyuctovani";
            this.comboBoxEditTypVyuctovani.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditTypVyuctovani.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditTypVyuctovani.Size = new System.Drawing.Size(414, 20);
            this.comboBoxEditTypVyuctovani.StyleController = this.layoutControl1;
            this.comboBoxEditTypVyuctovani.TabIndex = 5;
            this.comboBoxEditTypVyuctovani.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditTypVyuctovani_SelectedIndexChanged);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup5,
            this.layoutControlGroup2});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(551, 610);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlGroup5
            // 
            this.layoutControlGroup5.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup5.GroupBordersVisible = false;
            this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem9,
            this.layoutControlItem10});
            this.layoutControlGroup5.Location = new System.Drawing.Point(0, 529);
            this.layoutControlGroup5.Name = "layoutControlGroup5";
            this.layoutControlGroup5.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 0);
            this.layoutControlGroup5.Size = new System.Drawing.Size(551, 81);
            this.layoutControlGroup5.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.simpleButtonDokoncit;
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(267, 77);
            this.layoutControlItem9.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 15);
            this.layoutControlItem9.TextVisible = false;
            this.layoutControlItem9.TrimClientAreaToControl = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.simpleButton2;
            this.layoutControlItem10.Location = new System.Drawing.Point(267, 0);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(260, 77);
            this.layoutControlItem10.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 15);
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.ContentImageOptions.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup6,
            this.layoutControlGroup7});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 0);
            this.layoutControlGroup2.Size = new System.Drawing.Size(551, 529);
            this.layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlGroup6
            // 
            this.layoutControlGroup6.CaptionImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("layoutControlGroup6.CaptionImageOptions.SvgImage")));
            this.layoutControlGroup6.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem13,
            this.layoutControlItem15,
            this.layoutControlItem20,
            this.layoutControlItem17,
            this.layoutControlItem3,
            this.layoutControlItem28});
            this.layoutControlGroup6.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup6.Name = "layoutControlGroup6";
            this.layoutControlGroup6.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 10);
            this.layoutControlGroup6.Size = new System.Drawing.Size(527, 153);
            this.layoutControlGroup6.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup6.Text = "JISTINA";
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.checkEditTiskVratky;
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 50);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem13.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem13.Size = new System.Drawing.Size(505, 31);
            this.layoutControlItem13.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 0);
            this.layoutControlItem13.Text = "Vytisknout pokladní doklad";
            this.layoutControlItem13.TextLocation = DevExpress.Utils.Locations.Right;
            this.layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.textEdiJistinatvratit;
            this.layoutControlItem15.CustomizationFormText = "již vráceni";
            this.layoutControlItem15.Location = new System.Drawing.Point(251, 26);
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem15.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem15.Size = new System.Drawing.Size(254, 24);
            this.layoutControlItem15.Text = "Vráceno";
            this.layoutControlItem15.TextSize = new System.Drawing.Size(75, 13);
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.dateEditVratkaJistiny;
            this.layoutControlItem20.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItem20.Location = new System.Drawing.Point(251, 0);
            this.layoutControlItem20.Name = "layoutControlItem20";
            this.layoutControlItem20.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem20.Size = new System.Drawing.Size(254, 26);
            this.layoutControlItem20.Text = "Datum";
            this.layoutControlItem20.TextSize = new System.Drawing.Size(75, 13);
            this.layoutControlItem20.TrimClientAreaToControl = false;
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.checkEditvratitjistinu;
            this.layoutControlItem17.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem17.Name = "layoutControlItem17";
            this.layoutControlItem17.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem17.Size = new System.Drawing.Size(251, 26);
            this.layoutControlItem17.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.textEditJistina;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 26);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem3.Size = new System.Drawing.Size(251, 24);
            this.layoutControlItem3.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            this.layoutControlItem3.Text = "Složeno";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(37, 13);
            this.layoutControlItem3.TextToControlDistance = 5;
            // 
            // layoutControlItem28
            // 
            this.layoutControlItem28.Control = this.checkEditZobrazitPokladniDoklad;
            this.layoutControlItem28.Location = new System.Drawing.Point(0, 81);
            this.layoutControlItem28.Name = "layoutControlItem28";
            this.layoutControlItem28.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem28.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem28.Size = new System.Drawing.Size(505, 26);
            this.layoutControlItem28.TextVisible = false;
            // 
            // layoutControlGroup7
            // 
            this.layoutControlGroup7.CaptionImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("layoutControlGroup7.CaptionImageOptions.SvgImage")));
            this.layoutControlGroup7.CustomizationFormText = "VYBAVENÍ";
            this.layoutControlGroup7.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup8,
            this.layoutControlItem18,
            this.layoutControlItem5,
            this.layoutControlItem1,
            this.layoutControlItem19,
            this.layoutControlItem23,
            this.layoutControlItem24,
            this.layoutControlItem25,
            this.layoutControlItem29});
            this.layoutControlGroup7.Location = new System.Drawing.Point(0, 153);
            this.layoutControlGroup7.Name = "layoutControlGroup7";
            this.layoutControlGroup7.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 10);
            this.layoutControlGroup7.Size = new System.Drawing.Size(527, 372);
            this.layoutControlGroup7.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup7.Text = "DL/PRODEJKA";
            // 
            // layoutControlGroup8
            // 
            this.layoutControlGroup8.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup8.ExpandButtonVisible = true;
            this.layoutControlGroup8.GroupBordersVisible = false;
            this.layoutControlGroup8.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem21,
            this.layoutControlItem14,
            this.groupDL,
            this.groupProdejka});
            this.layoutControlGroup8.Location = new System.Drawing.Point(0, 50);
            this.layoutControlGroup8.Name = "layoutControlGroup8";
            this.layoutControlGroup8.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignWithChildren;
            this.layoutControlGroup8.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup8.Size = new System.Drawing.Size(505, 224);
            this.layoutControlGroup8.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 5, 5, 5);
            // 
            // layoutControlItem21
            // 
            this.layoutControlItem21.Control = this.dateEditVyuctovani;
            this.layoutControlItem21.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItem21.CustomizationFormText = "datum";
            this.layoutControlItem21.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem21.Name = "layoutControlItem21";
            this.layoutControlItem21.Size = new System.Drawing.Size(265, 26);
            this.layoutControlItem21.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem21.Text = "Datum";
            this.layoutControlItem21.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem21.TextSize = new System.Drawing.Size(31, 13);
            this.layoutControlItem21.TextToControlDistance = 5;
            this.layoutControlItem21.TrimClientAreaToControl = false;
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.checkEditStornovat;
            this.layoutControlItem14.Location = new System.Drawing.Point(265, 0);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Size = new System.Drawing.Size(220, 26);
            this.layoutControlItem14.TextVisible = false;
            // 
            // groupDL
            // 
            this.groupDL.GroupBordersVisible = false;
            this.groupDL.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem16,
            this.layoutControlItem26,
            this.layoutControlItem2,
            this.layoutControlItem22});
            this.groupDL.Location = new System.Drawing.Point(0, 26);
            this.groupDL.Name = "groupDL";
            this.groupDL.Size = new System.Drawing.Size(485, 81);
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.dofakturovatEdit;
            this.layoutControlItem16.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem16.ImageOptions.ImageIndex = 0;
            this.layoutControlItem16.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem16.Location = new System.Drawing.Point(0, 31);
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.Size = new System.Drawing.Size(265, 24);
            this.layoutControlItem16.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem16.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem16.Text = "Celkem bez DPH";
            this.layoutControlItem16.TextSize = new System.Drawing.Size(77, 13);
            this.layoutControlItem16.TrimClientAreaToControl = false;
            // 
            // layoutControlItem26
            // 
            this.layoutControlItem26.Control = this.comboBoxEditZpusobUhradyFV;
            this.layoutControlItem26.Location = new System.Drawing.Point(265, 31);
            this.layoutControlItem26.Name = "layoutControlItem26";
            this.layoutControlItem26.Size = new System.Drawing.Size(220, 24);
            this.layoutControlItem26.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.checkEditnaFakturu;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(485, 31);
            this.layoutControlItem2.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.checkEditFakturovat;
            this.layoutControlItem22.Location = new System.Drawing.Point(0, 55);
            this.layoutControlItem22.Name = "layoutControlItem22";
            this.layoutControlItem22.Size = new System.Drawing.Size(485, 26);
            this.layoutControlItem22.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem22.TextVisible = false;
            // 
            // groupProdejka
            // 
            this.groupProdejka.GroupBordersVisible = false;
            this.groupProdejka.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem8,
            this.layoutControlItem7,
            this.emptySpaceItem1,
            this.layoutControlItem11,
            this.layoutControlItem6,
            this.layoutControlItem4,
            this.layoutControlItem12});
            this.groupProdejka.Location = new System.Drawing.Point(0, 107);
            this.groupProdejka.Name = "groupProdejka";
            this.groupProdejka.Size = new System.Drawing.Size(485, 107);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.DoplatitEdit;
            this.layoutControlItem8.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem8.ImageOptions.ImageIndex = 0;
            this.layoutControlItem8.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 31);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(265, 24);
            this.layoutControlItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem8.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem8.Text = "Celkem s DPH";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(65, 13);
            this.layoutControlItem8.TrimClientAreaToControl = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.VratitEdit;
            this.layoutControlItem7.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem7.Location = new System.Drawing.Point(265, 31);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(220, 24);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.Spacing = new DevExpress.XtraLayout.Utils.Padding(2, 0, 0, 0);
            this.layoutControlItem7.Text = "Vrátit";
            this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(26, 13);
            this.layoutControlItem7.TextToControlDistance = 5;
            this.layoutControlItem7.TrimClientAreaToControl = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.Location = new System.Drawing.Point(265, 55);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(220, 26);
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.HotoveEdit;
            this.layoutControlItem11.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem11.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 55);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(265, 26);
            this.layoutControlItem11.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem11.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem11.Text = "Hotově";
            this.layoutControlItem11.TextSize = new System.Drawing.Size(65, 13);
            this.layoutControlItem11.TrimClientAreaToControl = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.KartouEdit;
            this.layoutControlItem6.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem6.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 81);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(265, 26);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Spacing = new DevExpress.XtraLayout.Utils.Padding(15, 0, 0, 0);
            this.layoutControlItem6.Text = "Kartou";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(65, 13);
            this.layoutControlItem6.TrimClientAreaToControl = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.textEdit4;
            this.layoutControlItem4.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem4.Location = new System.Drawing.Point(265, 81);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(220, 26);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextVisible = false;
            this.layoutControlItem4.TrimClientAreaToControl = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.checkEditNaProdejku;
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(485, 31);
            this.layoutControlItem12.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 0);
            this.layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.checkEditVybavit;
            this.layoutControlItem18.CustomizationFormText = "layoutControlItem17";
            this.layoutControlItem18.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Size = new System.Drawing.Size(505, 26);
            this.layoutControlItem18.Text = "layoutControlItem17";
            this.layoutControlItem18.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.checkEditTiskDL;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 274);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(160, 26);
            this.layoutControlItem5.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem5.TextLocation = DevExpress.Utils.Locations.Right;
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.comboBoxEdit1;
            this.layoutControlItem1.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem1.ImageOptions.ImageToTextDistance = 0;
            this.layoutControlItem1.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem1.Location = new System.Drawing.Point(160, 274);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(250, 24);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 5, 0, 0);
            this.layoutControlItem1.Text = " ";
            this.layoutControlItem1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(3, 13);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TrimClientAreaToControl = false;
            // 
            // layoutControlItem19
            // 
            this.layoutControlItem19.Control = this.spinEdit1;
            this.layoutControlItem19.Location = new System.Drawing.Point(410, 274);
            this.layoutControlItem19.Name = "layoutControlItem19";
            this.layoutControlItem19.Size = new System.Drawing.Size(95, 24);
            this.layoutControlItem19.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 5, 0, 0);
            this.layoutControlItem19.Text = "počet kopií";
            this.layoutControlItem19.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem19.TextToControlDistance = 0;
            this.layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            this.layoutControlItem23.Control = this.checkEditTiskFV;
            this.layoutControlItem23.Location = new System.Drawing.Point(0, 300);
            this.layoutControlItem23.Name = "layoutControlItem23";
            this.layoutControlItem23.Size = new System.Drawing.Size(160, 26);
            this.layoutControlItem23.TextVisible = false;
            // 
            // layoutControlItem24
            // 
            this.layoutControlItem24.Control = this.comboBoxEditReportFV;
            this.layoutControlItem24.ImageOptions.ImageToTextDistance = 0;
            this.layoutControlItem24.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.layoutControlItem24.Location = new System.Drawing.Point(160, 298);
            this.layoutControlItem24.Name = "layoutControlItem24";
            this.layoutControlItem24.Size = new System.Drawing.Size(250, 28);
            this.layoutControlItem24.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem24.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 5, 0, 0);
            this.layoutControlItem24.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem24.TextToControlDistance = 0;
            this.layoutControlItem24.TextVisible = false;
            // 
            // layoutControlItem25
            // 
            this.layoutControlItem25.Control = this.spinEditTiskFVpocet;
            this.layoutControlItem25.Location = new System.Drawing.Point(410, 298);
            this.layoutControlItem25.Name = "layoutControlItem25";
            this.layoutControlItem25.Size = new System.Drawing.Size(95, 28);
            this.layoutControlItem25.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 5, 0, 0);
            this.layoutControlItem25.TextVisible = false;
            // 
            // layoutControlItem29
            // 
            this.layoutControlItem29.Control = this.comboBoxEditTypVyuctovani;
            this.layoutControlItem29.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem29.Name = "layoutControlItem29";
            this.layoutControlItem29.Size = new System.Drawing.Size(505, 24);
            this.layoutControlItem29.Text = "Typ vyúčtování";
            this.layoutControlItem29.TextSize = new System.Drawing.Size(75, 13);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertGalleryImage("1", "images/number%20formats/currency2_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/number%20formats/currency2_16x16.png"), 0);
            this.imageCollection1.Images.SetKeyName(0, "1");
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.checkEditTiskVratky;
            this.layoutControlItem27.Location = new System.Drawing.Point(0, 50);
            this.layoutControlItem27.Name = "layoutControlItem13";
            this.layoutControlItem27.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem27.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem27.Size = new System.Drawing.Size(269, 31);
            this.layoutControlItem27.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 0);
            this.layoutControlItem27.Text = "Vytisknout pokladní doklad";
            this.layoutControlItem27.TextLocation = DevExpress.Utils.Locations.Right;
            this.layoutControlItem27.TextVisible = false;
            // 
            // DialogVyuctovaniZapujcky
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(551, 610);
            this.Controls.Add(this.layoutControl1);
            this.DoubleBuffered = true;
            this.HtmlImages = this.imageCollection1;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("DialogVyuctovaniZapujcky.IconOptions.Icon")));
            this.IconOptions.ShowIcon = false;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "DialogVyuctovaniZapujcky";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vyúčtování zápujčky";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditZobrazitPokladniDoklad.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTiskFVpocet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditReportFV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskFV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditFakturovat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditStornovat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVratkaJistiny.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVratkaJistiny.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dofakturovatEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditvratitjistinu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditJistina.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskVratky.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTiskDL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNaProdejku.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditnaFakturu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HotoveEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DoplatitEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VratitEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KartouEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdiJistinatvratit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVybavit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVyuctovani.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditVyuctovani.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditZpusobUhradyFV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditTypVyuctovani.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupProdejka)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.TextEdit textEdit4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton simpleButtonDokoncit;
        private DevExpress.XtraEditors.TextEdit DoplatitEdit;
        private DevExpress.XtraEditors.TextEdit VratitEdit;
        private DevExpress.XtraEditors.ButtonEdit KartouEdit;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraEditors.ButtonEdit HotoveEdit;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.CheckEdit checkEditNaProdejku;
        private DevExpress.XtraEditors.CheckEdit checkEditnaFakturu;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup8;
        private DevExpress.XtraEditors.CheckEdit checkEditTiskVratky;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraEditors.TextEdit textEditJistina;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.TextEdit textEdiJistinatvratit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraEditors.CheckEdit checkEditvratitjistinu;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraEditors.CheckEdit checkEditVybavit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraEditors.TextEdit dofakturovatEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraEditors.SpinEdit spinEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraEditors.DateEdit dateEditVratkaJistiny;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraEditors.CheckEdit checkEditTiskDL;
        private DevExpress.XtraEditors.DateEdit dateEditVyuctovani;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraEditors.CheckEdit checkEditStornovat;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraEditors.CheckEdit checkEditFakturovat;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraEditors.CheckEdit checkEditTiskFV;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
        private DevExpress.XtraEditors.SpinEdit spinEditTiskFVpocet;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditReportFV;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem24;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem25;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditZpusobUhradyFV;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
        private DevExpress.XtraEditors.CheckEdit checkEditZobrazitPokladniDoklad;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem28;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditTypVyuctovani;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem29;

        private DevExpress.XtraLayout.LayoutControlGroup groupDL;
        private DevExpress.XtraLayout.LayoutControlGroup groupProdejka;
    }
}
