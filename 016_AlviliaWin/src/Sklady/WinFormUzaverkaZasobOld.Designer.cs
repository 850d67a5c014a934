namespace Alvilia.Win.Sklady
{
    partial class WinFormUzaverkaZasobOld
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.checkEditKOntrolaObratu = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditKontrolaZustatku = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditPrepocetCen = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditUplnaBlokace = new DevExpress.XtraEditors.CheckEdit();
            this.memoEditProtokol = new DevExpress.XtraEditors.MemoEdit();
            this.simpleButtonOtevrit = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditObdobiDo = new DevExpress.XtraEditors.TextEdit();
            this.textEditObdobiOd = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonUzavrit = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonKontolaObratuOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonKontrolaObratu = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonOductovatZbytek = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonZuctovatZbytek = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonOductovatPrijmy = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonZuctovatPrijmy = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlKontrolaObratu = new DevExpress.XtraEditors.LabelControl();
            this.labelControlZuctovaniOstatni = new DevExpress.XtraEditors.LabelControl();
            this.labelControlZuctovaniPrijmu = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonKontrolaZustatkuOK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonKontrolaZustatku = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlKontrolaZustatku = new DevExpress.XtraEditors.LabelControl();
            this.labelControlPrepocetCen = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonPrepocetCen = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlUplnaBlokace = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonPrerusitUplnaBlokace = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonZahajitUplnaBlokace = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlCastecnaBlokace = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonPrerusitCastecnaBlokace = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonZahajitCastecnaBlokace = new DevExpress.XtraEditors.SimpleButton();
            this.textEditStav = new DevExpress.XtraEditors.TextEdit();
            this.dateEditKeDni = new DevExpress.XtraEditors.DateEdit();
            this.checkEditCastecnaBlokace = new DevExpress.XtraEditors.CheckEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem25 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem28 = new DevExpress.XtraLayout.LayoutControlItem();
            this.tabbedControlGroup1 = new DevExpress.XtraLayout.TabbedControlGroup();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem9 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem30 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem31 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem32 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem33 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem34 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem8 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKOntrolaObratu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKontrolaZustatku.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPrepocetCen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUplnaBlokace.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditObdobiDo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditObdobiOd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStav.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditKeDni.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditKeDni.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCastecnaBlokace.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem31)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem33)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem34)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.checkEditKOntrolaObratu);
            this.layoutControl1.Controls.Add(this.checkEditKontrolaZustatku);
            this.layoutControl1.Controls.Add(this.checkEditPrepocetCen);
            this.layoutControl1.Controls.Add(this.checkEditUplnaBlokace);
            this.layoutControl1.Controls.Add(this.memoEditProtokol);
            this.layoutControl1.Controls.Add(this.simpleButtonOtevrit);
            this.layoutControl1.Controls.Add(this.labelControl2);
            this.layoutControl1.Controls.Add(this.textEditObdobiDo);
            this.layoutControl1.Controls.Add(this.textEditObdobiOd);
            this.layoutControl1.Controls.Add(this.labelControl1);
            this.layoutControl1.Controls.Add(this.simpleButtonUzavrit);
            this.layoutControl1.Controls.Add(this.simpleButtonKontolaObratuOK);
            this.layoutControl1.Controls.Add(this.simpleButtonKontrolaObratu);
            this.layoutControl1.Controls.Add(this.simpleButtonOductovatZbytek);
            this.layoutControl1.Controls.Add(this.simpleButtonZuctovatZbytek);
            this.layoutControl1.Controls.Add(this.simpleButtonOductovatPrijmy);
            this.layoutControl1.Controls.Add(this.simpleButtonZuctovatPrijmy);
            this.layoutControl1.Controls.Add(this.labelControlKontrolaObratu);
            this.layoutControl1.Controls.Add(this.labelControlZuctovaniOstatni);
            this.layoutControl1.Controls.Add(this.labelControlZuctovaniPrijmu);
            this.layoutControl1.Controls.Add(this.simpleButtonKontrolaZustatkuOK);
            this.layoutControl1.Controls.Add(this.simpleButtonKontrolaZustatku);
            this.layoutControl1.Controls.Add(this.labelControlKontrolaZustatku);
            this.layoutControl1.Controls.Add(this.labelControlPrepocetCen);
            this.layoutControl1.Controls.Add(this.simpleButtonPrepocetCen);
            this.layoutControl1.Controls.Add(this.labelControlUplnaBlokace);
            this.layoutControl1.Controls.Add(this.simpleButtonPrerusitUplnaBlokace);
            this.layoutControl1.Controls.Add(this.simpleButtonZahajitUplnaBlokace);
            this.layoutControl1.Controls.Add(this.labelControlCastecnaBlokace);
            this.layoutControl1.Controls.Add(this.simpleButtonPrerusitCastecnaBlokace);
            this.layoutControl1.Controls.Add(this.simpleButtonZahajitCastecnaBlokace);
            this.layoutControl1.Controls.Add(this.textEditStav);
            this.layoutControl1.Controls.Add(this.dateEditKeDni);
            this.layoutControl1.Controls.Add(this.checkEditCastecnaBlokace);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(905, 371, 623, 350);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(748, 408);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // checkEditKOntrolaObratu
            // 
            this.checkEditKOntrolaObratu.Enabled = false;
            this.checkEditKOntrolaObratu.Location = new System.Drawing.Point(346, 320);
            this.checkEditKOntrolaObratu.Name = "checkEditKOntrolaObratu";
            this.checkEditKOntrolaObratu.Properties.Caption = "";
            this.checkEditKOntrolaObratu.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditKOntrolaObratu.Properties.ReadOnly = true;
            this.checkEditKOntrolaObratu.Size = new System.Drawing.Size(61, 19);
            this.checkEditKOntrolaObratu.StyleController = this.layoutControl1;
            this.checkEditKOntrolaObratu.TabIndex = 39;
            // 
            // checkEditKontrolaZustatku
            // 
            this.checkEditKontrolaZustatku.Enabled = false;
            this.checkEditKontrolaZustatku.Location = new System.Drawing.Point(346, 242);
            this.checkEditKontrolaZustatku.Name = "checkEditKontrolaZustatku";
            this.checkEditKontrolaZustatku.Properties.Caption = "";
            this.checkEditKontrolaZustatku.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditKontrolaZustatku.Properties.ReadOnly = true;
            this.checkEditKontrolaZustatku.Size = new System.Drawing.Size(61, 19);
            this.checkEditKontrolaZustatku.StyleController = this.layoutControl1;
            this.checkEditKontrolaZustatku.TabIndex = 38;
            // 
            // checkEditPrepocetCen
            // 
            this.checkEditPrepocetCen.Enabled = false;
            this.checkEditPrepocetCen.Location = new System.Drawing.Point(346, 216);
            this.checkEditPrepocetCen.Name = "checkEditPrepocetCen";
            this.checkEditPrepocetCen.Properties.Caption = "";
            this.checkEditPrepocetCen.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditPrepocetCen.Properties.ReadOnly = true;
            this.checkEditPrepocetCen.Size = new System.Drawing.Size(61, 19);
            this.checkEditPrepocetCen.StyleController = this.layoutControl1;
            this.checkEditPrepocetCen.TabIndex = 37;
            // 
            // checkEditUplnaBlokace
            // 
            this.checkEditUplnaBlokace.Enabled = false;
            this.checkEditUplnaBlokace.Location = new System.Drawing.Point(346, 190);
            this.checkEditUplnaBlokace.Name = "checkEditUplnaBlokace";
            this.checkEditUplnaBlokace.Properties.Caption = "";
            this.checkEditUplnaBlokace.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditUplnaBlokace.Properties.ReadOnly = true;
            this.checkEditUplnaBlokace.Size = new System.Drawing.Size(61, 19);
            this.checkEditUplnaBlokace.StyleController = this.layoutControl1;
            this.checkEditUplnaBlokace.TabIndex = 36;
            // 
            // memoEditProtokol
            // 
            this.memoEditProtokol.Location = new System.Drawing.Point(34, 164);
            this.memoEditProtokol.Name = "memoEditProtokol";
            this.memoEditProtokol.Size = new System.Drawing.Size(680, 210);
            this.memoEditProtokol.StyleController = this.layoutControl1;
            this.memoEditProtokol.TabIndex = 34;
            // 
            // simpleButtonOtevrit
            // 
            this.simpleButtonOtevrit.Enabled = false;
            this.simpleButtonOtevrit.Location = new System.Drawing.Point(564, 46);
            this.simpleButtonOtevrit.Name = "simpleButtonOtevrit";
            this.simpleButtonOtevrit.Size = new System.Drawing.Size(162, 22);
            this.simpleButtonOtevrit.StyleController = this.layoutControl1;
            this.simpleButtonOtevrit.TabIndex = 33;
            this.simpleButtonOtevrit.Text = "OTEVŘÍT";
            this.simpleButtonOtevrit.Click += new System.EventHandler(this.simpleButtonOtevrit_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.FontSizeDelta = 4;
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl2.Location = new System.Drawing.Point(22, 82);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(494, 19);
            this.labelControl2.StyleController = this.layoutControl1;
            this.labelControl2.TabIndex = 32;
            this.labelControl2.Text = "Aktuální uzávěrka";
            // 
            // textEditObdobiDo
            // 
            this.textEditObdobiDo.EnterMoveNextControl = true;
            this.textEditObdobiDo.Location = new System.Drawing.Point(564, 22);
            this.textEditObdobiDo.Name = "textEditObdobiDo";
            this.textEditObdobiDo.Properties.AllowFocused = false;
            this.textEditObdobiDo.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.textEditObdobiDo.Properties.Appearance.Options.UseBackColor = true;
            this.textEditObdobiDo.Properties.ReadOnly = true;
            this.textEditObdobiDo.Size = new System.Drawing.Size(162, 20);
            this.textEditObdobiDo.StyleController = this.layoutControl1;
            this.textEditObdobiDo.TabIndex = 31;
            this.textEditObdobiDo.TabStop = false;
            this.textEditObdobiDo.EditValueChanged += new System.EventHandler(this.textEditObdobiDo_EditValueChanged);
            // 
            // textEditObdobiOd
            // 
            this.textEditObdobiOd.EditValue = "";
            this.textEditObdobiOd.EnterMoveNextControl = true;
            this.textEditObdobiOd.Location = new System.Drawing.Point(356, 22);
            this.textEditObdobiOd.Name = "textEditObdobiOd";
            this.textEditObdobiOd.Properties.AllowFocused = false;
            this.textEditObdobiOd.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.textEditObdobiOd.Properties.Appearance.Options.UseBackColor = true;
            this.textEditObdobiOd.Properties.ReadOnly = true;
            this.textEditObdobiOd.Size = new System.Drawing.Size(160, 20);
            this.textEditObdobiOd.StyleController = this.layoutControl1;
            this.textEditObdobiOd.TabIndex = 30;
            this.textEditObdobiOd.TabStop = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.FontSizeDelta = 4;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Location = new System.Drawing.Point(22, 22);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(286, 19);
            this.labelControl1.StyleController = this.layoutControl1;
            this.labelControl1.TabIndex = 29;
            this.labelControl1.Text = "Poslední uzavřené období";
            // 
            // simpleButtonUzavrit
            // 
            this.simpleButtonUzavrit.Location = new System.Drawing.Point(411, 346);
            this.simpleButtonUzavrit.Name = "simpleButtonUzavrit";
            this.simpleButtonUzavrit.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonUzavrit.StyleController = this.layoutControl1;
            this.simpleButtonUzavrit.TabIndex = 28;
            this.simpleButtonUzavrit.Text = "UZAVŔÍT";
            this.simpleButtonUzavrit.Click += new System.EventHandler(this.simpleButtonUzavrit_Click);
            // 
            // simpleButtonKontolaObratuOK
            // 
            this.simpleButtonKontolaObratuOK.Location = new System.Drawing.Point(563, 320);
            this.simpleButtonKontolaObratuOK.Name = "simpleButtonKontolaObratuOK";
            this.simpleButtonKontolaObratuOK.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonKontolaObratuOK.StyleController = this.layoutControl1;
            this.simpleButtonKontolaObratuOK.TabIndex = 27;
            this.simpleButtonKontolaObratuOK.Text = "OK";
            this.simpleButtonKontolaObratuOK.Click += new System.EventHandler(this.simpleButtonKontolaObratuOK_Click);
            // 
            // simpleButtonKontrolaObratu
            // 
            this.simpleButtonKontrolaObratu.Location = new System.Drawing.Point(411, 320);
            this.simpleButtonKontrolaObratu.Name = "simpleButtonKontrolaObratu";
            this.simpleButtonKontrolaObratu.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonKontrolaObratu.StyleController = this.layoutControl1;
            this.simpleButtonKontrolaObratu.TabIndex = 26;
            this.simpleButtonKontrolaObratu.Text = "Sestavit";
            this.simpleButtonKontrolaObratu.Visible = false;
            this.simpleButtonKontrolaObratu.Click += new System.EventHandler(this.simpleButtonKontrolaObratu_Click);
            // 
            // simpleButtonOductovatZbytek
            // 
            this.simpleButtonOductovatZbytek.Location = new System.Drawing.Point(563, 294);
            this.simpleButtonOductovatZbytek.Name = "simpleButtonOductovatZbytek";
            this.simpleButtonOductovatZbytek.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonOductovatZbytek.StyleController = this.layoutControl1;
            this.simpleButtonOductovatZbytek.TabIndex = 25;
            this.simpleButtonOductovatZbytek.Text = "Odúčtovat";
            this.simpleButtonOductovatZbytek.Click += new System.EventHandler(this.simpleButtonOductovatZbytek_Click);
            // 
            // simpleButtonZuctovatZbytek
            // 
            this.simpleButtonZuctovatZbytek.Location = new System.Drawing.Point(411, 294);
            this.simpleButtonZuctovatZbytek.Name = "simpleButtonZuctovatZbytek";
            this.simpleButtonZuctovatZbytek.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonZuctovatZbytek.StyleController = this.layoutControl1;
            this.simpleButtonZuctovatZbytek.TabIndex = 24;
            this.simpleButtonZuctovatZbytek.Text = "Doúčtovat";
            this.simpleButtonZuctovatZbytek.Click += new System.EventHandler(this.simpleButtonZuctovatZbytek_Click);
            // 
            // simpleButtonOductovatPrijmy
            // 
            this.simpleButtonOductovatPrijmy.Location = new System.Drawing.Point(563, 268);
            this.simpleButtonOductovatPrijmy.Name = "simpleButtonOductovatPrijmy";
            this.simpleButtonOductovatPrijmy.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonOductovatPrijmy.StyleController = this.layoutControl1;
            this.simpleButtonOductovatPrijmy.TabIndex = 23;
            this.simpleButtonOductovatPrijmy.Text = "Odúčtovat";
            this.simpleButtonOductovatPrijmy.Click += new System.EventHandler(this.simpleButtonOductovatPrijmy_Click);
            // 
            // simpleButtonZuctovatPrijmy
            // 
            this.simpleButtonZuctovatPrijmy.Location = new System.Drawing.Point(411, 268);
            this.simpleButtonZuctovatPrijmy.Name = "simpleButtonZuctovatPrijmy";
            this.simpleButtonZuctovatPrijmy.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonZuctovatPrijmy.StyleController = this.layoutControl1;
            this.simpleButtonZuctovatPrijmy.TabIndex = 22;
            this.simpleButtonZuctovatPrijmy.Text = "Doúčtovat";
            this.simpleButtonZuctovatPrijmy.Click += new System.EventHandler(this.simpleButtonZuctovatPrijmy_Click);
            // 
            // labelControlKontrolaObratu
            // 
            this.labelControlKontrolaObratu.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlKontrolaObratu.Location = new System.Drawing.Point(34, 320);
            this.labelControlKontrolaObratu.Name = "labelControlKontrolaObratu";
            this.labelControlKontrolaObratu.Size = new System.Drawing.Size(308, 13);
            this.labelControlKontrolaObratu.StyleController = this.layoutControl1;
            this.labelControlKontrolaObratu.TabIndex = 20;
            this.labelControlKontrolaObratu.Text = "Kontrola obratů na účetní evidenci\r\n";
            // 
            // labelControlZuctovaniOstatni
            // 
            this.labelControlZuctovaniOstatni.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlZuctovaniOstatni.Location = new System.Drawing.Point(34, 294);
            this.labelControlZuctovaniOstatni.Name = "labelControlZuctovaniOstatni";
            this.labelControlZuctovaniOstatni.Size = new System.Drawing.Size(373, 13);
            this.labelControlZuctovaniOstatni.StyleController = this.layoutControl1;
            this.labelControlZuctovaniOstatni.TabIndex = 19;
            this.labelControlZuctovaniOstatni.Text = "Zaúčtování ostatních dokladů";
            // 
            // labelControlZuctovaniPrijmu
            // 
            this.labelControlZuctovaniPrijmu.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlZuctovaniPrijmu.Location = new System.Drawing.Point(34, 268);
            this.labelControlZuctovaniPrijmu.Name = "labelControlZuctovaniPrijmu";
            this.labelControlZuctovaniPrijmu.Size = new System.Drawing.Size(373, 13);
            this.labelControlZuctovaniPrijmu.StyleController = this.layoutControl1;
            this.labelControlZuctovaniPrijmu.TabIndex = 18;
            this.labelControlZuctovaniPrijmu.Text = "Zúčtování příjmu (mimo převod)";
            // 
            // simpleButtonKontrolaZustatkuOK
            // 
            this.simpleButtonKontrolaZustatkuOK.Location = new System.Drawing.Point(563, 242);
            this.simpleButtonKontrolaZustatkuOK.Name = "simpleButtonKontrolaZustatkuOK";
            this.simpleButtonKontrolaZustatkuOK.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonKontrolaZustatkuOK.StyleController = this.layoutControl1;
            this.simpleButtonKontrolaZustatkuOK.TabIndex = 17;
            this.simpleButtonKontrolaZustatkuOK.Text = "OK";
            this.simpleButtonKontrolaZustatkuOK.Click += new System.EventHandler(this.simpleButtonKontrolaZustatkuOK_Click);
            // 
            // simpleButtonKontrolaZustatku
            // 
            this.simpleButtonKontrolaZustatku.Location = new System.Drawing.Point(411, 242);
            this.simpleButtonKontrolaZustatku.Name = "simpleButtonKontrolaZustatku";
            this.simpleButtonKontrolaZustatku.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonKontrolaZustatku.StyleController = this.layoutControl1;
            this.simpleButtonKontrolaZustatku.TabIndex = 16;
            this.simpleButtonKontrolaZustatku.Text = "Sestavit";
            this.simpleButtonKontrolaZustatku.Visible = false;
            this.simpleButtonKontrolaZustatku.Click += new System.EventHandler(this.simpleButtonKontrolaZustatku_Click);
            // 
            // labelControlKontrolaZustatku
            // 
            this.labelControlKontrolaZustatku.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlKontrolaZustatku.Location = new System.Drawing.Point(34, 242);
            this.labelControlKontrolaZustatku.Name = "labelControlKontrolaZustatku";
            this.labelControlKontrolaZustatku.Size = new System.Drawing.Size(308, 13);
            this.labelControlKontrolaZustatku.StyleController = this.layoutControl1;
            this.labelControlKontrolaZustatku.TabIndex = 15;
            this.labelControlKontrolaZustatku.Text = "Kontrola zůstatků";
            // 
            // labelControlPrepocetCen
            // 
            this.labelControlPrepocetCen.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlPrepocetCen.Location = new System.Drawing.Point(34, 216);
            this.labelControlPrepocetCen.Name = "labelControlPrepocetCen";
            this.labelControlPrepocetCen.Size = new System.Drawing.Size(308, 13);
            this.labelControlPrepocetCen.StyleController = this.layoutControl1;
            this.labelControlPrepocetCen.TabIndex = 14;
            this.labelControlPrepocetCen.Text = "Přepočet cen";
            // 
            // simpleButtonPrepocetCen
            // 
            this.simpleButtonPrepocetCen.Location = new System.Drawing.Point(411, 216);
            this.simpleButtonPrepocetCen.Name = "simpleButtonPrepocetCen";
            this.simpleButtonPrepocetCen.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonPrepocetCen.StyleController = this.layoutControl1;
            this.simpleButtonPrepocetCen.TabIndex = 12;
            this.simpleButtonPrepocetCen.Text = "Přepočíst";
            this.simpleButtonPrepocetCen.Click += new System.EventHandler(this.simpleButtonPrepocetCen_Click);
            // 
            // labelControlUplnaBlokace
            // 
            this.labelControlUplnaBlokace.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlUplnaBlokace.Location = new System.Drawing.Point(34, 190);
            this.labelControlUplnaBlokace.Name = "labelControlUplnaBlokace";
            this.labelControlUplnaBlokace.Size = new System.Drawing.Size(308, 13);
            this.labelControlUplnaBlokace.StyleController = this.layoutControl1;
            this.labelControlUplnaBlokace.TabIndex = 11;
            this.labelControlUplnaBlokace.Text = "Úplná blokace zápisu";
            this.labelControlUplnaBlokace.UseMnemonic = false;
            // 
            // simpleButtonPrerusitUplnaBlokace
            // 
            this.simpleButtonPrerusitUplnaBlokace.Location = new System.Drawing.Point(563, 190);
            this.simpleButtonPrerusitUplnaBlokace.Name = "simpleButtonPrerusitUplnaBlokace";
            this.simpleButtonPrerusitUplnaBlokace.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonPrerusitUplnaBlokace.StyleController = this.layoutControl1;
            this.simpleButtonPrerusitUplnaBlokace.TabIndex = 10;
            this.simpleButtonPrerusitUplnaBlokace.Text = "Odblokovat";
            this.simpleButtonPrerusitUplnaBlokace.Click += new System.EventHandler(this.simpleButtonPrerusitUplnaBlokace_Click);
            // 
            // simpleButtonZahajitUplnaBlokace
            // 
            this.simpleButtonZahajitUplnaBlokace.Location = new System.Drawing.Point(411, 190);
            this.simpleButtonZahajitUplnaBlokace.Name = "simpleButtonZahajitUplnaBlokace";
            this.simpleButtonZahajitUplnaBlokace.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonZahajitUplnaBlokace.StyleController = this.layoutControl1;
            this.simpleButtonZahajitUplnaBlokace.TabIndex = 9;
            this.simpleButtonZahajitUplnaBlokace.Text = "Zablokovat";
            this.simpleButtonZahajitUplnaBlokace.Click += new System.EventHandler(this.simpleButtonZahajitUplnaBlokace_Click);
            // 
            // labelControlCastecnaBlokace
            // 
            this.labelControlCastecnaBlokace.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlCastecnaBlokace.Location = new System.Drawing.Point(34, 164);
            this.labelControlCastecnaBlokace.Name = "labelControlCastecnaBlokace";
            this.labelControlCastecnaBlokace.Size = new System.Drawing.Size(308, 13);
            this.labelControlCastecnaBlokace.StyleController = this.layoutControl1;
            this.labelControlCastecnaBlokace.TabIndex = 8;
            this.labelControlCastecnaBlokace.Text = "Částečná blokace zápisu";
            // 
            // simpleButtonPrerusitCastecnaBlokace
            // 
            this.simpleButtonPrerusitCastecnaBlokace.Location = new System.Drawing.Point(563, 164);
            this.simpleButtonPrerusitCastecnaBlokace.Name = "simpleButtonPrerusitCastecnaBlokace";
            this.simpleButtonPrerusitCastecnaBlokace.Size = new System.Drawing.Size(151, 22);
            this.simpleButtonPrerusitCastecnaBlokace.StyleController = this.layoutControl1;
            this.simpleButtonPrerusitCastecnaBlokace.TabIndex = 7;
            this.simpleButtonPrerusitCastecnaBlokace.Text = "Odblokovat";
            this.simpleButtonPrerusitCastecnaBlokace.Click += new System.EventHandler(this.simpleButtonPrerusitCastecnaBlokace_Click);
            // 
            // simpleButtonZahajitCastecnaBlokace
            // 
            this.simpleButtonZahajitCastecnaBlokace.Location = new System.Drawing.Point(411, 164);
            this.simpleButtonZahajitCastecnaBlokace.Name = "simpleButtonZahajitCastecnaBlokace";
            this.simpleButtonZahajitCastecnaBlokace.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonZahajitCastecnaBlokace.StyleController = this.layoutControl1;
            this.simpleButtonZahajitCastecnaBlokace.TabIndex = 6;
            this.simpleButtonZahajitCastecnaBlokace.Text = "Zablokovat";
            this.simpleButtonZahajitCastecnaBlokace.Click += new System.EventHandler(this.simpleButtonZahajitCastecnaBlokace_Click);
            // 
            // textEditStav
            // 
            this.textEditStav.Location = new System.Drawing.Point(564, 106);
            this.textEditStav.Name = "textEditStav";
            this.textEditStav.Size = new System.Drawing.Size(162, 20);
            this.textEditStav.StyleController = this.layoutControl1;
            this.textEditStav.TabIndex = 5;
            this.textEditStav.TabStop = false;
            // 
            // dateEditKeDni
            // 
            this.dateEditKeDni.EditValue = null;
            this.dateEditKeDni.Location = new System.Drawing.Point(564, 82);
            this.dateEditKeDni.Name = "dateEditKeDni";
            this.dateEditKeDni.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditKeDni.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditKeDni.Size = new System.Drawing.Size(162, 20);
            this.dateEditKeDni.StyleController = this.layoutControl1;
            this.dateEditKeDni.TabIndex = 4;
            this.dateEditKeDni.EditValueChanged += new System.EventHandler(this.dateEditKeDni_EditValueChanged);
            // 
            // checkEditCastecnaBlokace
            // 
            this.checkEditCastecnaBlokace.EditValue = true;
            this.checkEditCastecnaBlokace.Location = new System.Drawing.Point(346, 164);
            this.checkEditCastecnaBlokace.Name = "checkEditCastecnaBlokace";
            this.checkEditCastecnaBlokace.Properties.Caption = "";
            this.checkEditCastecnaBlokace.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.checkEditCastecnaBlokace.Properties.ReadOnly = true;
            this.checkEditCastecnaBlokace.Size = new System.Drawing.Size(61, 19);
            this.checkEditCastecnaBlokace.StyleController = this.layoutControl1;
            this.checkEditCastecnaBlokace.TabIndex = 35;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.layoutControlItem10,
            this.layoutControlItem25,
            this.layoutControlItem27,
            this.layoutControlItem28,
            this.tabbedControlGroup1,
            this.layoutControlItem26,
            this.emptySpaceItem8,
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(20, 20, 20, 20);
            this.layoutControlGroup1.Size = new System.Drawing.Size(748, 408);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 83);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(498, 25);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.labelControl1;
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(290, 60);
            this.layoutControlItem10.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem25
            // 
            this.layoutControlItem25.Control = this.textEditObdobiOd;
            this.layoutControlItem25.Location = new System.Drawing.Point(290, 0);
            this.layoutControlItem25.Name = "layoutControlItem25";
            this.layoutControlItem25.Size = new System.Drawing.Size(208, 24);
            this.layoutControlItem25.Text = "Ode dne";
            this.layoutControlItem25.TextSize = new System.Drawing.Size(41, 13);
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.labelControl2;
            this.layoutControlItem27.Location = new System.Drawing.Point(0, 60);
            this.layoutControlItem27.Name = "layoutControlItem27";
            this.layoutControlItem27.Size = new System.Drawing.Size(498, 23);
            this.layoutControlItem27.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem27.TextVisible = false;
            // 
            // layoutControlItem28
            // 
            this.layoutControlItem28.Control = this.simpleButtonOtevrit;
            this.layoutControlItem28.Location = new System.Drawing.Point(498, 24);
            this.layoutControlItem28.Name = "layoutControlItem28";
            this.layoutControlItem28.Size = new System.Drawing.Size(210, 36);
            this.layoutControlItem28.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.layoutControlItem28.Text = " ";
            this.layoutControlItem28.TextSize = new System.Drawing.Size(41, 13);
            // 
            // tabbedControlGroup1
            // 
            this.tabbedControlGroup1.Location = new System.Drawing.Point(0, 108);
            this.tabbedControlGroup1.Name = "tabbedControlGroup1";
            this.tabbedControlGroup1.SelectedTabPage = this.layoutControlGroup2;
            this.tabbedControlGroup1.SelectedTabPageIndex = 0;
            this.tabbedControlGroup1.Size = new System.Drawing.Size(708, 260);
            this.tabbedControlGroup1.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup2,
            this.layoutControlGroup3});
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem8,
            this.layoutControlItem11,
            this.layoutControlItem5,
            this.layoutControlItem15,
            this.layoutControlItem12,
            this.layoutControlItem16,
            this.layoutControlItem17,
            this.layoutControlItem21,
            this.layoutControlItem23,
            this.layoutControlItem22,
            this.layoutControlItem24,
            this.layoutControlItem20,
            this.layoutControlItem14,
            this.layoutControlItem7,
            this.emptySpaceItem6,
            this.layoutControlItem4,
            this.layoutControlItem3,
            this.layoutControlItem6,
            this.layoutControlItem9,
            this.layoutControlItem13,
            this.layoutControlItem19,
            this.layoutControlItem18,
            this.emptySpaceItem5,
            this.emptySpaceItem9,
            this.layoutControlItem30,
            this.layoutControlItem31,
            this.layoutControlItem32,
            this.layoutControlItem33,
            this.layoutControlItem34});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(684, 214);
            this.layoutControlGroup2.Text = "Zpracování";
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.labelControlUplnaBlokace;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 26);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(312, 26);
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.labelControlPrepocetCen;
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 52);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(312, 26);
            this.layoutControlItem11.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem11.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.labelControlCastecnaBlokace;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(312, 26);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.labelControlZuctovaniPrijmu;
            this.layoutControlItem15.Location = new System.Drawing.Point(0, 104);
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.Size = new System.Drawing.Size(377, 26);
            this.layoutControlItem15.Text = "Zúčtování příjmu";
            this.layoutControlItem15.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem15.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.labelControlKontrolaZustatku;
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 78);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(312, 26);
            this.layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.labelControlZuctovaniOstatni;
            this.layoutControlItem16.Location = new System.Drawing.Point(0, 130);
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.Size = new System.Drawing.Size(377, 26);
            this.layoutControlItem16.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem16.TextVisible = false;
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.labelControlKontrolaObratu;
            this.layoutControlItem17.Location = new System.Drawing.Point(0, 156);
            this.layoutControlItem17.Name = "layoutControlItem17";
            this.layoutControlItem17.Size = new System.Drawing.Size(312, 26);
            this.layoutControlItem17.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem17.TextVisible = false;
            // 
            // layoutControlItem21
            // 
            this.layoutControlItem21.Control = this.simpleButtonZuctovatZbytek;
            this.layoutControlItem21.Location = new System.Drawing.Point(377, 130);
            this.layoutControlItem21.Name = "layoutControlItem21";
            this.layoutControlItem21.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem21.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem21.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            this.layoutControlItem23.Control = this.simpleButtonKontrolaObratu;
            this.layoutControlItem23.Location = new System.Drawing.Point(377, 156);
            this.layoutControlItem23.Name = "layoutControlItem23";
            this.layoutControlItem23.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem23.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem23.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.simpleButtonOductovatZbytek;
            this.layoutControlItem22.Location = new System.Drawing.Point(529, 130);
            this.layoutControlItem22.Name = "layoutControlItem22";
            this.layoutControlItem22.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem22.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem22.TextVisible = false;
            // 
            // layoutControlItem24
            // 
            this.layoutControlItem24.Control = this.simpleButtonKontolaObratuOK;
            this.layoutControlItem24.Location = new System.Drawing.Point(529, 156);
            this.layoutControlItem24.Name = "layoutControlItem24";
            this.layoutControlItem24.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem24.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem24.TextVisible = false;
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.simpleButtonOductovatPrijmy;
            this.layoutControlItem20.Location = new System.Drawing.Point(529, 104);
            this.layoutControlItem20.Name = "layoutControlItem20";
            this.layoutControlItem20.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem20.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem20.TextVisible = false;
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.simpleButtonKontrolaZustatkuOK;
            this.layoutControlItem14.Location = new System.Drawing.Point(529, 78);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem14.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem14.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.simpleButtonPrerusitUplnaBlokace;
            this.layoutControlItem7.Location = new System.Drawing.Point(529, 26);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextVisible = false;
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            this.emptySpaceItem6.Location = new System.Drawing.Point(529, 52);
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            this.emptySpaceItem6.Size = new System.Drawing.Size(155, 26);
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.simpleButtonPrerusitCastecnaBlokace;
            this.layoutControlItem4.Location = new System.Drawing.Point(529, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(155, 26);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.simpleButtonZahajitCastecnaBlokace;
            this.layoutControlItem3.Location = new System.Drawing.Point(377, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.simpleButtonZahajitUplnaBlokace;
            this.layoutControlItem6.Location = new System.Drawing.Point(377, 26);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.simpleButtonPrepocetCen;
            this.layoutControlItem9.Location = new System.Drawing.Point(377, 52);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.simpleButtonKontrolaZustatku;
            this.layoutControlItem13.Location = new System.Drawing.Point(377, 78);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem13.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem19
            // 
            this.layoutControlItem19.Control = this.simpleButtonZuctovatPrijmy;
            this.layoutControlItem19.Location = new System.Drawing.Point(377, 104);
            this.layoutControlItem19.Name = "layoutControlItem19";
            this.layoutControlItem19.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem19.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.simpleButtonUzavrit;
            this.layoutControlItem18.Location = new System.Drawing.Point(377, 182);
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Size = new System.Drawing.Size(152, 32);
            this.layoutControlItem18.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem18.TextVisible = false;
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.Location = new System.Drawing.Point(0, 182);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(377, 32);
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem9
            // 
            this.emptySpaceItem9.AllowHotTrack = false;
            this.emptySpaceItem9.Location = new System.Drawing.Point(529, 182);
            this.emptySpaceItem9.Name = "emptySpaceItem9";
            this.emptySpaceItem9.Size = new System.Drawing.Size(155, 32);
            this.emptySpaceItem9.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem30
            // 
            this.layoutControlItem30.Control = this.checkEditCastecnaBlokace;
            this.layoutControlItem30.Location = new System.Drawing.Point(312, 0);
            this.layoutControlItem30.Name = "layoutControlItem30";
            this.layoutControlItem30.Size = new System.Drawing.Size(65, 26);
            this.layoutControlItem30.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem30.TextVisible = false;
            // 
            // layoutControlItem31
            // 
            this.layoutControlItem31.Control = this.checkEditUplnaBlokace;
            this.layoutControlItem31.Location = new System.Drawing.Point(312, 26);
            this.layoutControlItem31.Name = "layoutControlItem31";
            this.layoutControlItem31.Size = new System.Drawing.Size(65, 26);
            this.layoutControlItem31.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem31.TextVisible = false;
            // 
            // layoutControlItem32
            // 
            this.layoutControlItem32.Control = this.checkEditPrepocetCen;
            this.layoutControlItem32.Location = new System.Drawing.Point(312, 52);
            this.layoutControlItem32.Name = "layoutControlItem32";
            this.layoutControlItem32.Size = new System.Drawing.Size(65, 26);
            this.layoutControlItem32.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem32.TextVisible = false;
            // 
            // layoutControlItem33
            // 
            this.layoutControlItem33.Control = this.checkEditKontrolaZustatku;
            this.layoutControlItem33.Location = new System.Drawing.Point(312, 78);
            this.layoutControlItem33.Name = "layoutControlItem33";
            this.layoutControlItem33.Size = new System.Drawing.Size(65, 26);
            this.layoutControlItem33.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem33.TextVisible = false;
            // 
            // layoutControlItem34
            // 
            this.layoutControlItem34.Control = this.checkEditKOntrolaObratu;
            this.layoutControlItem34.Location = new System.Drawing.Point(312, 156);
            this.layoutControlItem34.Name = "layoutControlItem34";
            this.layoutControlItem34.Size = new System.Drawing.Size(65, 26);
            this.layoutControlItem34.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem34.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem29});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Size = new System.Drawing.Size(684, 214);
            this.layoutControlGroup3.Text = "Protokol";
            // 
            // layoutControlItem29
            // 
            this.layoutControlItem29.Control = this.memoEditProtokol;
            this.layoutControlItem29.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem29.Name = "layoutControlItem29";
            this.layoutControlItem29.Size = new System.Drawing.Size(684, 214);
            this.layoutControlItem29.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem29.TextVisible = false;
            // 
            // layoutControlItem26
            // 
            this.layoutControlItem26.Control = this.textEditObdobiDo;
            this.layoutControlItem26.Location = new System.Drawing.Point(498, 0);
            this.layoutControlItem26.Name = "layoutControlItem26";
            this.layoutControlItem26.Size = new System.Drawing.Size(210, 24);
            this.layoutControlItem26.Text = "Po den";
            this.layoutControlItem26.TextSize = new System.Drawing.Size(41, 13);
            // 
            // emptySpaceItem8
            // 
            this.emptySpaceItem8.AllowHotTrack = false;
            this.emptySpaceItem8.Location = new System.Drawing.Point(290, 24);
            this.emptySpaceItem8.Name = "emptySpaceItem8";
            this.emptySpaceItem8.Size = new System.Drawing.Size(208, 36);
            this.emptySpaceItem8.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.emptySpaceItem8.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.dateEditKeDni;
            this.layoutControlItem1.Location = new System.Drawing.Point(498, 60);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(210, 24);
            this.layoutControlItem1.Text = "Po den";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(41, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.textEditStav;
            this.layoutControlItem2.Location = new System.Drawing.Point(498, 84);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(210, 24);
            this.layoutControlItem2.Text = "Stav";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(41, 13);
            // 
            // WinFormUzaverkaZasobOld
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(748, 408);
            this.Controls.Add(this.layoutControl1);
            this.Name = "WinFormUzaverkaZasob";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uzávěrka evidence zásob";
            this.Load += new System.EventHandler(this.WinFormUzaverkaZasob_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKOntrolaObratu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditKontrolaZustatku.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditPrepocetCen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUplnaBlokace.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditProtokol.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditObdobiDo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditObdobiOd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStav.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditKeDni.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditKeDni.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCastecnaBlokace.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem31)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem33)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem34)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.DateEdit dateEditKeDni;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit textEditStav;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZahajitCastecnaBlokace;
        private DevExpress.XtraEditors.SimpleButton simpleButtonPrerusitCastecnaBlokace;
        private DevExpress.XtraEditors.LabelControl labelControlCastecnaBlokace;
        private DevExpress.XtraEditors.SimpleButton simpleButtonPrerusitUplnaBlokace;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZahajitUplnaBlokace;
        private DevExpress.XtraEditors.LabelControl labelControlUplnaBlokace;
        private DevExpress.XtraEditors.SimpleButton simpleButtonPrepocetCen;
        private DevExpress.XtraEditors.LabelControl labelControlPrepocetCen;
        private DevExpress.XtraEditors.SimpleButton simpleButtonKontrolaZustatkuOK;
        private DevExpress.XtraEditors.SimpleButton simpleButtonKontrolaZustatku;
        private DevExpress.XtraEditors.LabelControl labelControlKontrolaZustatku;
        private DevExpress.XtraEditors.SimpleButton simpleButtonUzavrit;
        private DevExpress.XtraEditors.SimpleButton simpleButtonKontolaObratuOK;
        private DevExpress.XtraEditors.SimpleButton simpleButtonKontrolaObratu;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOductovatZbytek;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZuctovatZbytek;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOductovatPrijmy;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZuctovatPrijmy;
        private DevExpress.XtraEditors.LabelControl labelControlKontrolaObratu;
        private DevExpress.XtraEditors.LabelControl labelControlZuctovaniOstatni;
        private DevExpress.XtraEditors.LabelControl labelControlZuctovaniPrijmu;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOtevrit;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditObdobiDo;
        private DevExpress.XtraEditors.TextEdit textEditObdobiOd;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem25;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem28;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem9;
        private DevExpress.XtraEditors.MemoEdit memoEditProtokol;
        private DevExpress.XtraLayout.TabbedControlGroup tabbedControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem24;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem29;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem8;
        private DevExpress.XtraEditors.CheckEdit checkEditCastecnaBlokace;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem30;
        private DevExpress.XtraEditors.CheckEdit checkEditPrepocetCen;
        private DevExpress.XtraEditors.CheckEdit checkEditUplnaBlokace;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem31;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem32;
        private DevExpress.XtraEditors.CheckEdit checkEditKontrolaZustatku;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem33;
        private DevExpress.XtraEditors.CheckEdit checkEditKOntrolaObratu;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem34;
    }
}
