namespace Alvilia.Win
{
    partial class ContainerSerializaci
    {
        /// <summary> 
        /// Vyžaduje se proměnná návrháře.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Uvolněte všechny používané prostředky.
        /// </summary>
        /// <param name="disposing">true, když by se měl spravovaný prostředek odstranit; jinak false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kód vygenerovaný pomocí Návrháře komponent

        /// <summary> 
        /// Metoda vyžadovaná pro podporu Návrháře - neupravovat
        /// obsah této metody v editoru kódu.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            gridControl1 = new global::DevExpress.XtraGrid.GridControl();
            gridView1 = new global::DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn1 = new global::DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn2 = new global::DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn3 = new global::DevExpress.XtraGrid.Columns.GridColumn();
            gridSplitContainer1 = new global::DevExpress.XtraGrid.GridSplitContainer();
            barManager1 = new global::DevExpress.XtraBars.BarManager(components);
            bar1 = new global::DevExpress.XtraBars.Bar();
            barCheckItem1 = new global::DevExpress.XtraBars.BarCheckItem();
            barCheckItem2 = new global::DevExpress.XtraBars.BarCheckItem();
            barListItem1 = new global::DevExpress.XtraBars.BarListItem();
            barDockControlTop = new global::DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new global::DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new global::DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new global::DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridSplitContainer1).BeginInit();
            gridSplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            SuspendLayout();
            // 
            // gridControl1
            // 
            gridControl1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            gridControl1.Location = new global::System.Drawing.Point(0, 0);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new global::System.Drawing.Size(392, 637);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new global::DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            gridControl1.Click += gridControl1_Click;
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new global::DevExpress.XtraGrid.Columns.GridColumn[] { gridColumn1, gridColumn2, gridColumn3 });
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsBehavior.ReadOnly = true;
            // 
            // gridColumn1
            // 
            gridColumn1.Caption = "Varianta";
            gridColumn1.FieldName = "Varianta";
            gridColumn1.Name = "gridColumn1";
            gridColumn1.Visible = true;
            gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn2
            // 
            gridColumn2.Caption = "Název";
            gridColumn2.FieldName = "Nazev";
            gridColumn2.Name = "gridColumn2";
            gridColumn2.Visible = true;
            gridColumn2.VisibleIndex = 1;
            // 
            // gridColumn3
            // 
            gridColumn3.Caption = "Třída";
            gridColumn3.FieldName = "Trida";
            gridColumn3.Name = "gridColumn3";
            gridColumn3.Visible = true;
            gridColumn3.VisibleIndex = 2;
            // 
            // gridSplitContainer1
            // 
            gridSplitContainer1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            gridSplitContainer1.Grid = gridControl1;
            gridSplitContainer1.Location = new global::System.Drawing.Point(0, 29);
            gridSplitContainer1.Name = "gridSplitContainer1";
            gridSplitContainer1.Panel1.Controls.Add(gridControl1);
            gridSplitContainer1.Size = new global::System.Drawing.Size(392, 637);
            gridSplitContainer1.TabIndex = 0;
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new global::DevExpress.XtraBars.Bar[] { bar1 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Items.AddRange(new global::DevExpress.XtraBars.BarItem[] { barCheckItem1, barCheckItem2, barListItem1 });
            barManager1.MaxItemId = 4;
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = global::DevExpress.XtraBars.BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] { new global::DevExpress.XtraBars.LinkPersistInfo(barCheckItem1), new global::DevExpress.XtraBars.LinkPersistInfo(barCheckItem2), new global::DevExpress.XtraBars.LinkPersistInfo(barListItem1) });
            bar1.Text = "Tools";
            // 
            // barCheckItem1
            // 
            barCheckItem1.Caption = "Filtr";
            barCheckItem1.Id = 1;
            barCheckItem1.Name = "barCheckItem1";
            barCheckItem1.CheckedChanged += barCheckItem1_CheckedChanged;
            // 
            // barCheckItem2
            // 
            barCheckItem2.Caption = "Jen aktuální verze";
            barCheckItem2.Id = 2;
            barCheckItem2.Name = "barCheckItem2";
            barCheckItem2.CheckedChanged += barCheckItem2_CheckedChanged;
            // 
            // barListItem1
            // 
            barListItem1.Caption = "Bez fitru na verzi";
            barListItem1.Id = 3;
            barListItem1.Name = "barListItem1";
            barListItem1.ListItemClick += barListItem1_ListItemClick;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = global::System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new global::System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new global::System.Drawing.Size(392, 29);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new global::System.Drawing.Point(0, 666);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new global::System.Drawing.Size(392, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = global::System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new global::System.Drawing.Point(0, 29);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new global::System.Drawing.Size(0, 637);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = global::System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new global::System.Drawing.Point(392, 29);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new global::System.Drawing.Size(0, 637);
            // 
            // ContainerSerializaci
            // 
            AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(gridSplitContainer1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "ContainerSerializaci";
            Size = new global::System.Drawing.Size(392, 666);
            Load += FormSerializaci_Load;
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridSplitContainer1).EndInit();
            gridSplitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private global::DevExpress.XtraGrid.GridControl gridControl1;
        private global::DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private global::DevExpress.XtraGrid.GridSplitContainer gridSplitContainer1;
        private global::DevExpress.XtraBars.BarManager barManager1;
        private global::DevExpress.XtraBars.Bar bar1;
        private global::DevExpress.XtraBars.BarDockControl barDockControlTop;
        private global::DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private global::DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private global::DevExpress.XtraBars.BarDockControl barDockControlRight;
        private global::DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private global::DevExpress.XtraBars.BarCheckItem barCheckItem2;
        private global::DevExpress.XtraBars.BarListItem barListItem1;



    }
}
