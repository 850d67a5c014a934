namespace Alvilia.Win.NSMajetek
{
    partial class WinFormUzaverkaMajetku
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.memoEditProtokol = new DevExpress.XtraEditors.MemoEdit();
            this.simpleButtonOtevrit = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditPosledniMesic = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonUzavrit = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonOductovatZmeny = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonZuctovatZmeny = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlZuctovani = new DevExpress.XtraEditors.LabelControl();
            this.labelControlOdpisy = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonStornovatOdpisy = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonVytvoritOdpisy = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditOdpisy = new DevExpress.XtraEditors.CheckEdit();
            this.textEditZaMesic = new DevExpress.XtraEditors.TextEdit();
            this.checkEditZuctovano = new DevExpress.XtraEditors.CheckEdit();
            this.layoutControlItem30 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem28 = new DevExpress.XtraLayout.LayoutControlItem();
            this.tabbedControlGroup1 = new DevExpress.XtraLayout.TabbedControlGroup();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem9 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.memoEditProtokol2 = new DevExpress.XtraEditors.MemoEdit();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPosledniMesic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOdpisy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditZaMesic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditZuctovano.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.memoEditProtokol);
            this.layoutControl1.Controls.Add(this.simpleButtonOtevrit);
            this.layoutControl1.Controls.Add(this.labelControl2);
            this.layoutControl1.Controls.Add(this.textEditPosledniMesic);
            this.layoutControl1.Controls.Add(this.labelControl1);
            this.layoutControl1.Controls.Add(this.simpleButtonUzavrit);
            this.layoutControl1.Controls.Add(this.simpleButtonOductovatZmeny);
            this.layoutControl1.Controls.Add(this.simpleButtonZuctovatZmeny);
            this.layoutControl1.Controls.Add(this.labelControlZuctovani);
            this.layoutControl1.Controls.Add(this.labelControlOdpisy);
            this.layoutControl1.Controls.Add(this.simpleButtonStornovatOdpisy);
            this.layoutControl1.Controls.Add(this.simpleButtonVytvoritOdpisy);
            this.layoutControl1.Controls.Add(this.checkEditOdpisy);
            this.layoutControl1.Controls.Add(this.textEditZaMesic);
            this.layoutControl1.Controls.Add(this.checkEditZuctovano);
            this.layoutControl1.Controls.Add(this.memoEditProtokol2);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem30,
            this.layoutControlItem9});
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(905, 371, 623, 350);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(590, 554);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // memoEditProtokol
            // 
            this.memoEditProtokol.Location = new System.Drawing.Point(34, 147);
            this.memoEditProtokol.Name = "memoEditProtokol";
            this.memoEditProtokol.Size = new System.Drawing.Size(522, 373);
            this.memoEditProtokol.StyleController = this.layoutControl1;
            this.memoEditProtokol.TabIndex = 34;
            // 
            // simpleButtonOtevrit
            // 
            this.simpleButtonOtevrit.Enabled = false;
            this.simpleButtonOtevrit.Location = new System.Drawing.Point(449, 46);
            this.simpleButtonOtevrit.Name = "simpleButtonOtevrit";
            this.simpleButtonOtevrit.Size = new System.Drawing.Size(119, 22);
            this.simpleButtonOtevrit.StyleController = this.layoutControl1;
            this.simpleButtonOtevrit.TabIndex = 33;
            this.simpleButtonOtevrit.Text = "OTEVŘÍT";
            this.simpleButtonOtevrit.Click += new System.EventHandler(this.simpleButtonOtevrit_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
            this.labelControl2.Appearance.FontSizeDelta = 1;
            this.labelControl2.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl2.Location = new System.Drawing.Point(206, 88);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(150, 18);
            this.labelControl2.StyleController = this.layoutControl1;
            this.labelControl2.TabIndex = 32;
            this.labelControl2.Text = "Uzávěrka za období";
            this.labelControl2.Click += new System.EventHandler(this.labelControl2_Click);
            // 
            // textEditPosledniMesic
            // 
            this.textEditPosledniMesic.Enabled = false;
            this.textEditPosledniMesic.EnterMoveNextControl = true;
            this.textEditPosledniMesic.Location = new System.Drawing.Point(360, 22);
            this.textEditPosledniMesic.Name = "textEditPosledniMesic";
            this.textEditPosledniMesic.Properties.AllowFocused = false;
            this.textEditPosledniMesic.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.textEditPosledniMesic.Properties.Appearance.Options.UseBackColor = true;
            this.textEditPosledniMesic.Properties.ReadOnly = true;
            this.textEditPosledniMesic.Size = new System.Drawing.Size(208, 20);
            this.textEditPosledniMesic.StyleController = this.layoutControl1;
            this.textEditPosledniMesic.TabIndex = 31;
            this.textEditPosledniMesic.TabStop = false;
            this.textEditPosledniMesic.EditValueChanged += new System.EventHandler(this.textEditMesic_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Location = new System.Drawing.Point(206, 22);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(150, 13);
            this.labelControl1.StyleController = this.layoutControl1;
            this.labelControl1.TabIndex = 29;
            this.labelControl1.Text = "Minulé období";
            // 
            // simpleButtonUzavrit
            // 
            this.simpleButtonUzavrit.Location = new System.Drawing.Point(360, 199);
            this.simpleButtonUzavrit.Name = "simpleButtonUzavrit";
            this.simpleButtonUzavrit.Size = new System.Drawing.Size(90, 22);
            this.simpleButtonUzavrit.StyleController = this.layoutControl1;
            this.simpleButtonUzavrit.TabIndex = 28;
            this.simpleButtonUzavrit.Text = "UZAVŔÍT";
            this.simpleButtonUzavrit.Click += new System.EventHandler(this.simpleButtonUzavrit_Click);
            // 
            // simpleButtonOductovatZmeny
            // 
            this.simpleButtonOductovatZmeny.Location = new System.Drawing.Point(454, 173);
            this.simpleButtonOductovatZmeny.Name = "simpleButtonOductovatZmeny";
            this.simpleButtonOductovatZmeny.Size = new System.Drawing.Size(102, 22);
            this.simpleButtonOductovatZmeny.StyleController = this.layoutControl1;
            this.simpleButtonOductovatZmeny.TabIndex = 23;
            this.simpleButtonOductovatZmeny.Text = "Odúčtovat";
            this.simpleButtonOductovatZmeny.Click += new System.EventHandler(this.simpleButtonOductovatZmeny_Click);
            // 
            // simpleButtonZuctovatZmeny
            // 
            this.simpleButtonZuctovatZmeny.Location = new System.Drawing.Point(360, 173);
            this.simpleButtonZuctovatZmeny.Name = "simpleButtonZuctovatZmeny";
            this.simpleButtonZuctovatZmeny.Size = new System.Drawing.Size(90, 22);
            this.simpleButtonZuctovatZmeny.StyleController = this.layoutControl1;
            this.simpleButtonZuctovatZmeny.TabIndex = 22;
            this.simpleButtonZuctovatZmeny.Text = "Doúčtovat";
            this.simpleButtonZuctovatZmeny.Click += new System.EventHandler(this.simpleButtonZuctovatZmeny_Click);
            // 
            // labelControlZuctovani
            // 
            this.labelControlZuctovani.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlZuctovani.Location = new System.Drawing.Point(34, 173);
            this.labelControlZuctovani.Name = "labelControlZuctovani";
            this.labelControlZuctovani.Size = new System.Drawing.Size(322, 13);
            this.labelControlZuctovani.StyleController = this.layoutControl1;
            this.labelControlZuctovani.TabIndex = 18;
            this.labelControlZuctovani.Text = "Změnové doklady";
            // 
            // labelControlOdpisy
            // 
            this.labelControlOdpisy.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlOdpisy.Location = new System.Drawing.Point(34, 147);
            this.labelControlOdpisy.Name = "labelControlOdpisy";
            this.labelControlOdpisy.Size = new System.Drawing.Size(322, 13);
            this.labelControlOdpisy.StyleController = this.layoutControl1;
            this.labelControlOdpisy.TabIndex = 8;
            this.labelControlOdpisy.Text = "Účetní odpisy";
            // 
            // simpleButtonStornovatOdpisy
            // 
            this.simpleButtonStornovatOdpisy.Location = new System.Drawing.Point(454, 147);
            this.simpleButtonStornovatOdpisy.Name = "simpleButtonStornovatOdpisy";
            this.simpleButtonStornovatOdpisy.Size = new System.Drawing.Size(102, 22);
            this.simpleButtonStornovatOdpisy.StyleController = this.layoutControl1;
            this.simpleButtonStornovatOdpisy.TabIndex = 7;
            this.simpleButtonStornovatOdpisy.Text = "Stornovat";
            this.simpleButtonStornovatOdpisy.Click += new System.EventHandler(this.simpleButtonStornovatOdpisy_Click);
            // 
            // simpleButtonVytvoritOdpisy
            // 
            this.simpleButtonVytvoritOdpisy.Location = new System.Drawing.Point(360, 147);
            this.simpleButtonVytvoritOdpisy.Name = "simpleButtonVytvoritOdpisy";
            this.simpleButtonVytvoritOdpisy.Size = new System.Drawing.Size(90, 22);
            this.simpleButtonVytvoritOdpisy.StyleController = this.layoutControl1;
            this.simpleButtonVytvoritOdpisy.TabIndex = 6;
            this.simpleButtonVytvoritOdpisy.Text = "Vytvořit";
            this.simpleButtonVytvoritOdpisy.Click += new System.EventHandler(this.simpleButtonVytvoritOdpisy_Click);
            // 
            // checkEditOdpisy
            // 
            this.checkEditOdpisy.EditValue = true;
            this.checkEditOdpisy.Location = new System.Drawing.Point(291, 151);
            this.checkEditOdpisy.Name = "checkEditOdpisy";
            this.checkEditOdpisy.Properties.Caption = "";
            this.checkEditOdpisy.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditOdpisy.Properties.ReadOnly = true;
            this.checkEditOdpisy.Size = new System.Drawing.Size(65, 20);
            this.checkEditOdpisy.StyleController = this.layoutControl1;
            this.checkEditOdpisy.TabIndex = 35;
            // 
            // textEditZaMesic
            // 
            this.textEditZaMesic.Enabled = false;
            this.textEditZaMesic.Location = new System.Drawing.Point(360, 88);
            this.textEditZaMesic.Name = "textEditZaMesic";
            this.textEditZaMesic.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.textEditZaMesic.Properties.Appearance.FontSizeDelta = 1;
            this.textEditZaMesic.Properties.Appearance.Options.UseBackColor = true;
            this.textEditZaMesic.Properties.Appearance.Options.UseFont = true;
            this.textEditZaMesic.Properties.ReadOnly = true;
            this.textEditZaMesic.Size = new System.Drawing.Size(208, 20);
            this.textEditZaMesic.StyleController = this.layoutControl1;
            this.textEditZaMesic.TabIndex = 4;
            this.textEditZaMesic.TabStop = false;
            this.textEditZaMesic.EditValueChanged += new System.EventHandler(this.dateEditKeDni_EditValueChanged);
            // 
            // checkEditZuctovano
            // 
            this.checkEditZuctovano.EditValue = true;
            this.checkEditZuctovano.Location = new System.Drawing.Point(291, 177);
            this.checkEditZuctovano.Name = "checkEditZuctovano";
            this.checkEditZuctovano.Properties.Caption = "";
            this.checkEditZuctovano.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditZuctovano.Properties.ReadOnly = true;
            this.checkEditZuctovano.Size = new System.Drawing.Size(65, 20);
            this.checkEditZuctovano.StyleController = this.layoutControl1;
            this.checkEditZuctovano.TabIndex = 35;
            // 
            // layoutControlItem30
            // 
            this.layoutControlItem30.Control = this.checkEditOdpisy;
            this.layoutControlItem30.Location = new System.Drawing.Point(257, 0);
            this.layoutControlItem30.Name = "layoutControlItem30";
            this.layoutControlItem30.Size = new System.Drawing.Size(69, 26);
            this.layoutControlItem30.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem30.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.checkEditZuctovano;
            this.layoutControlItem9.CustomizationFormText = "layoutControlItem30";
            this.layoutControlItem9.Location = new System.Drawing.Point(257, 26);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(69, 26);
            this.layoutControlItem9.Text = "layoutControlItem30";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem10,
            this.layoutControlItem27,
            this.layoutControlItem28,
            this.tabbedControlGroup1,
            this.layoutControlItem26,
            this.layoutControlItem1,
            this.emptySpaceItem3,
            this.emptySpaceItem4,
            this.emptySpaceItem6,
            this.emptySpaceItem7});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(20, 20, 20, 20);
            this.layoutControlGroup1.Size = new System.Drawing.Size(590, 554);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.labelControl1;
            this.layoutControlItem10.Location = new System.Drawing.Point(184, 0);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(154, 50);
            this.layoutControlItem10.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.labelControl2;
            this.layoutControlItem27.Location = new System.Drawing.Point(184, 66);
            this.layoutControlItem27.Name = "layoutControlItem27";
            this.layoutControlItem27.Size = new System.Drawing.Size(154, 24);
            this.layoutControlItem27.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem27.TextVisible = false;
            // 
            // layoutControlItem28
            // 
            this.layoutControlItem28.Control = this.simpleButtonOtevrit;
            this.layoutControlItem28.Location = new System.Drawing.Point(421, 24);
            this.layoutControlItem28.Name = "layoutControlItem28";
            this.layoutControlItem28.Size = new System.Drawing.Size(129, 26);
            this.layoutControlItem28.Text = " ";
            this.layoutControlItem28.TextSize = new System.Drawing.Size(3, 13);
            // 
            // tabbedControlGroup1
            // 
            this.tabbedControlGroup1.AppearanceGroup.FontSizeDelta = 1;
            this.tabbedControlGroup1.AppearanceGroup.Options.UseFont = true;
            this.tabbedControlGroup1.AppearanceItemCaption.FontSizeDelta = 1;
            this.tabbedControlGroup1.AppearanceItemCaption.Options.UseFont = true;
            this.tabbedControlGroup1.Location = new System.Drawing.Point(0, 90);
            this.tabbedControlGroup1.Name = "tabbedControlGroup1";
            this.tabbedControlGroup1.SelectedTabPage = this.layoutControlGroup2;
            this.tabbedControlGroup1.Size = new System.Drawing.Size(550, 424);
            this.tabbedControlGroup1.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup2,
            this.layoutControlGroup3});
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem20,
            this.layoutControlItem4,
            this.layoutControlItem3,
            this.layoutControlItem19,
            this.layoutControlItem18,
            this.emptySpaceItem5,
            this.emptySpaceItem9,
            this.layoutControlItem5,
            this.layoutControlItem15,
            this.layoutControlItem2,
            this.emptySpaceItem2});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(526, 377);
            this.layoutControlGroup2.Text = "Zpracování";
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.simpleButtonOductovatZmeny;
            this.layoutControlItem20.Location = new System.Drawing.Point(420, 26);
            this.layoutControlItem20.Name = "layoutControlItem20";
            this.layoutControlItem20.Size = new System.Drawing.Size(106, 26);
            this.layoutControlItem20.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem20.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.simpleButtonStornovatOdpisy;
            this.layoutControlItem4.Location = new System.Drawing.Point(420, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(106, 26);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.simpleButtonVytvoritOdpisy;
            this.layoutControlItem3.Location = new System.Drawing.Point(326, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(94, 26);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem19
            // 
            this.layoutControlItem19.Control = this.simpleButtonZuctovatZmeny;
            this.layoutControlItem19.Location = new System.Drawing.Point(326, 26);
            this.layoutControlItem19.Name = "layoutControlItem19";
            this.layoutControlItem19.Size = new System.Drawing.Size(94, 26);
            this.layoutControlItem19.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.simpleButtonUzavrit;
            this.layoutControlItem18.Location = new System.Drawing.Point(326, 52);
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Size = new System.Drawing.Size(94, 26);
            this.layoutControlItem18.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem18.TextVisible = false;
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.Location = new System.Drawing.Point(0, 52);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(326, 26);
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem9
            // 
            this.emptySpaceItem9.AllowHotTrack = false;
            this.emptySpaceItem9.Location = new System.Drawing.Point(420, 52);
            this.emptySpaceItem9.Name = "emptySpaceItem9";
            this.emptySpaceItem9.Size = new System.Drawing.Size(106, 26);
            this.emptySpaceItem9.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 78);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(526, 12);
            this.emptySpaceItem2.Text = "emptySpaceItem1";
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.labelControlOdpisy;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(326, 26);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.labelControlZuctovani;
            this.layoutControlItem15.Location = new System.Drawing.Point(0, 26);
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.Size = new System.Drawing.Size(326, 26);
            this.layoutControlItem15.Text = "Zúčtování příjmu";
            this.layoutControlItem15.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem15.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem29});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Size = new System.Drawing.Size(526, 377);
            this.layoutControlGroup3.Text = "Protokol";
            // 
            // layoutControlItem29
            // 
            this.layoutControlItem29.Control = this.memoEditProtokol;
            this.layoutControlItem29.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem29.Name = "layoutControlItem29";
            this.layoutControlItem29.Size = new System.Drawing.Size(526, 377);
            this.layoutControlItem29.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem29.TextVisible = false;
            // 
            // layoutControlItem26
            // 
            this.layoutControlItem26.Control = this.textEditPosledniMesic;
            this.layoutControlItem26.Location = new System.Drawing.Point(338, 0);
            this.layoutControlItem26.Name = "layoutControlItem26";
            this.layoutControlItem26.Size = new System.Drawing.Size(212, 24);
            this.layoutControlItem26.Text = "Měsíc";
            this.layoutControlItem26.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem26.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.textEditZaMesic;
            this.layoutControlItem1.Location = new System.Drawing.Point(338, 66);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(212, 24);
            this.layoutControlItem1.Text = "Měsíc";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem3.Location = new System.Drawing.Point(338, 24);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(83, 26);
            this.emptySpaceItem3.Text = "emptySpaceItem1";
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem4.Location = new System.Drawing.Point(0, 50);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(550, 16);
            this.emptySpaceItem4.Text = "emptySpaceItem1";
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            this.emptySpaceItem6.Location = new System.Drawing.Point(0, 66);
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            this.emptySpaceItem6.Size = new System.Drawing.Size(184, 24);
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            this.emptySpaceItem7.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            this.emptySpaceItem7.Size = new System.Drawing.Size(184, 50);
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // memoEditProtokol2
            // 
            this.memoEditProtokol2.Location = new System.Drawing.Point(34, 237);
            this.memoEditProtokol2.Name = "memoEditProtokol2";
            this.memoEditProtokol2.Size = new System.Drawing.Size(522, 283);
            this.memoEditProtokol2.StyleController = this.layoutControl1;
            this.memoEditProtokol2.TabIndex = 36;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.memoEditProtokol2;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 90);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(526, 287);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // WinFormUzaverkaMajetku
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(590, 554);
            this.Controls.Add(this.layoutControl1);
            this.Name = "WinFormUzaverkaMajetku";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uzávěrka majetku";
            this.Load += new System.EventHandler(this.WinFormUzaverkaZasob_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPosledniMesic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditOdpisy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditZaMesic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditZuctovano.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonVytvoritOdpisy;
        private DevExpress.XtraEditors.SimpleButton simpleButtonStornovatOdpisy;
        private DevExpress.XtraEditors.LabelControl labelControlOdpisy;
        private DevExpress.XtraEditors.SimpleButton simpleButtonUzavrit;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOductovatZmeny;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZuctovatZmeny;
        private DevExpress.XtraEditors.LabelControl labelControlZuctovani;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOtevrit;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditPosledniMesic;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem28;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem9;
        private DevExpress.XtraEditors.MemoEdit memoEditProtokol;
        private DevExpress.XtraLayout.TabbedControlGroup tabbedControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem29;
        private DevExpress.XtraEditors.CheckEdit checkEditOdpisy;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem30;
        private DevExpress.XtraEditors.TextEdit textEditZaMesic;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraEditors.CheckEdit checkEditZuctovano;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
        private DevExpress.XtraEditors.MemoEdit memoEditProtokol2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    }
}
