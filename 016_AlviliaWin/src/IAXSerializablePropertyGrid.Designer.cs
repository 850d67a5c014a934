namespace Alvilia.Win
{
    partial class IAXSerializablePropertyGrid
    {
        /// <summary> 
        /// Vyžaduje se proměnná návrháře.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Kód vygenerovaný pomocí Návrháře komponent

        /// <summary> 
        /// Metoda vyžadovaná pro Designer – neupravujte
        /// její obsah v editoru kódu.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.propertyDescriptionControl1 = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
            this.labelZahlavi = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelZahlavi
            // 
            this.labelZahlavi.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelZahlavi.Appearance.Options.UseFont = true;
            this.labelZahlavi.Appearance.Options.UseTextOptions = true;
            this.labelZahlavi.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.labelZahlavi.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.labelZahlavi.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelZahlavi.Location = new System.Drawing.Point(0, 0);
            this.labelZahlavi.Name = "labelZahlavi";
            this.labelZahlavi.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.labelZahlavi.Size = new System.Drawing.Size(304, 21);
            this.labelZahlavi.TabIndex = 3;
            this.labelZahlavi.TabStop = false;
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.Size = new System.Drawing.Size(304, 588);
            this.propertyGridControl1.TabIndex = 0;
            // 
            // propertyDescriptionControl1
            // 
            this.propertyDescriptionControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyDescriptionControl1.Location = new System.Drawing.Point(0, 588);
            this.propertyDescriptionControl1.Name = "propertyDescriptionControl1";
            this.propertyDescriptionControl1.PropertyGrid = this.propertyGridControl1;
            this.propertyDescriptionControl1.Size = new System.Drawing.Size(304, 59);
            this.propertyDescriptionControl1.TabIndex = 1;
            this.propertyDescriptionControl1.TabStop = false;
            // 
            // splitterControl1
            // 
            this.splitterControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitterControl1.Location = new System.Drawing.Point(0, 582);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(304, 6);
            this.splitterControl1.TabIndex = 2;
            this.splitterControl1.TabStop = false;
            // 
            // IAXSerializablePropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.propertyGridControl1);
            this.Controls.Add(this.splitterControl1);
            this.Controls.Add(this.propertyDescriptionControl1);
            this.Controls.Add(this.labelZahlavi);
            this.Name = "IAXSerializablePropertyGrid";
            this.Size = new System.Drawing.Size(304, 647);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;
        private DevExpress.XtraVerticalGrid.PropertyDescriptionControl propertyDescriptionControl1;
        private DevExpress.XtraEditors.SplitterControl splitterControl1;
        private DevExpress.XtraEditors.LabelControl labelZahlavi;
    }
}
