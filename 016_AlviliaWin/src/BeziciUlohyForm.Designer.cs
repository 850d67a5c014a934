namespace Alvilia.Win
{
    partial class BeziciUlohyForm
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
            if (disposing)
            {
                this.Disposed -= BeziciUlohyForm_Disposed;
                StopRefresh();
                _cts?.Dispose();
                _cts = null;
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
                components?.Dispose();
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
            DevExpress.XtraGrid.GridFormatRule gridFormatRule1 = new DevExpress.XtraGrid.GridFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleDataBar formatConditionRuleDataBar1 = new DevExpress.XtraEditors.FormatConditionRuleDataBar();
            colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            colId = new DevExpress.XtraGrid.Columns.GridColumn();
            colDatum = new DevExpress.XtraGrid.Columns.GridColumn();
            colHlaska = new DevExpress.XtraGrid.Columns.GridColumn();
            colUloha = new DevExpress.XtraGrid.Columns.GridColumn();
            colDone = new DevExpress.XtraGrid.Columns.GridColumn();
            colTodo = new DevExpress.XtraGrid.Columns.GridColumn();
            colDuration = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            colSkupina = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            realTimeSource1 = new DevExpress.Data.RealTimeSource();
            colCancel = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemProgressBar1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).BeginInit();
            SuspendLayout();
            // 
            // colProgress
            // 
            colProgress.FieldName = "Progress";
            colProgress.Name = "colProgress";
            colProgress.Visible = true;
            colProgress.VisibleIndex = 6;
            colProgress.Width = 301;
            // 
            // gridControl1
            // 
            gridControl1.DataSource = typeof(Win.BeziciUlohaDTO);
            gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(0, 0);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemProgressBar1, repositoryItemTextEdit1, repositoryItemButtonEdit1 });
            gridControl1.Size = new System.Drawing.Size(1402, 439);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colId, colDatum, colHlaska, colUloha, colDone, colTodo, colProgress, colDuration, colSkupina, colCancel });
            gridFormatRule1.Column = colProgress;
            gridFormatRule1.Name = "Format0";
            formatConditionRuleDataBar1.AllowAnimation = DevExpress.Utils.DefaultBoolean.True;
            formatConditionRuleDataBar1.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            formatConditionRuleDataBar1.MaximumType = DevExpress.XtraEditors.FormatConditionValueType.Number;
            formatConditionRuleDataBar1.MinimumType = DevExpress.XtraEditors.FormatConditionValueType.Number;
            formatConditionRuleDataBar1.PredefinedName = null;
            formatConditionRuleDataBar1.ShowBarOnly = true;
            gridFormatRule1.Rule = formatConditionRuleDataBar1;
            gridView1.FormatRules.Add(gridFormatRule1);
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] { new DevExpress.XtraGrid.Columns.GridColumnSortInfo(colId, DevExpress.Data.ColumnSortOrder.Ascending) });
            // 
            // colId
            // 
            colId.FieldName = "Id";
            colId.Name = "colId";
            colId.Visible = true;
            colId.VisibleIndex = 0;
            colId.Width = 73;
            // 
            // colDatum
            // 
            colDatum.DisplayFormat.FormatString = "g";
            colDatum.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            colDatum.FieldName = "Datum";
            colDatum.Name = "colDatum";
            colDatum.Visible = true;
            colDatum.VisibleIndex = 1;
            colDatum.Width = 116;
            // 
            // colHlaska
            // 
            colHlaska.FieldName = "Hlaska";
            colHlaska.Name = "colHlaska";
            colHlaska.Visible = true;
            colHlaska.VisibleIndex = 3;
            colHlaska.Width = 187;
            // 
            // colUloha
            // 
            colUloha.FieldName = "Uloha";
            colUloha.Name = "colUloha";
            colUloha.Visible = true;
            colUloha.VisibleIndex = 2;
            colUloha.Width = 162;
            // 
            // colDone
            // 
            colDone.FieldName = "Done";
            colDone.Name = "colDone";
            colDone.Visible = true;
            colDone.VisibleIndex = 4;
            colDone.Width = 61;
            // 
            // colTodo
            // 
            colTodo.FieldName = "Todo";
            colTodo.Name = "colTodo";
            colTodo.Visible = true;
            colTodo.VisibleIndex = 5;
            colTodo.Width = 68;
            // 
            // colDuration
            // 
            colDuration.ColumnEdit = repositoryItemTextEdit1;
            colDuration.FieldName = "Duration";
            colDuration.Name = "colDuration";
            colDuration.Visible = true;
            colDuration.VisibleIndex = 7;
            colDuration.Width = 164;
            // 
            // repositoryItemTextEdit1
            // 
            repositoryItemTextEdit1.AutoHeight = false;
            repositoryItemTextEdit1.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.TimeSpanMaskManager));
            repositoryItemTextEdit1.MaskSettings.Set("mask", "hh H mm M ss S");
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            repositoryItemTextEdit1.UseMaskAsDisplayFormat = true;
            // 
            // colSkupina
            // 
            colSkupina.Caption = "Skupina";
            colSkupina.FieldName = "Skupina";
            colSkupina.Name = "colSkupina";
            colSkupina.Visible = true;
            colSkupina.VisibleIndex = 8;
            colSkupina.Width = 83;
            // 
            // repositoryItemProgressBar1
            // 
            repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            // 
            // simpleButton1
            // 
            simpleButton1.ImageOptions.ImageUri.Uri = "spreadsheet/general";
            simpleButton1.ImageOptions.SvgImageSize = new System.Drawing.Size(14, 14);
            simpleButton1.Location = new System.Drawing.Point(349, 8);
            simpleButton1.Margin = new System.Windows.Forms.Padding(2);
            simpleButton1.Name = "simpleButton1";
            simpleButton1.Size = new System.Drawing.Size(75, 19);
            simpleButton1.TabIndex = 1;
            simpleButton1.Text = "Test";
            simpleButton1.Click += simpleButton1_Click;
            // 
            // simpleButton2
            // 
            simpleButton2.ImageOptions.ImageUri.Uri = "outlook%20inspired/gettingstarted";
            simpleButton2.ImageOptions.SvgImageSize = new System.Drawing.Size(14, 14);
            simpleButton2.Location = new System.Drawing.Point(439, 8);
            simpleButton2.Margin = new System.Windows.Forms.Padding(2);
            simpleButton2.Name = "simpleButton2";
            simpleButton2.Size = new System.Drawing.Size(75, 19);
            simpleButton2.TabIndex = 2;
            simpleButton2.Text = "Run";
            simpleButton2.Click += simpleButton2_Click;
            // 
            // realTimeSource1
            // 
            realTimeSource1.DisplayableProperties = null;
            // 
            // colCancel
            // 
            colCancel.Caption = "Cancel";
            colCancel.ColumnEdit = repositoryItemButtonEdit1;
            colCancel.Name = "colCancel";
            colCancel.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            colCancel.Visible = true;
            colCancel.VisibleIndex = 9;
            colCancel.Width = 162;
            // 
            // repositoryItemButtonEdit1
            // 
            repositoryItemButtonEdit1.AutoHeight = false;
            repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton() });
            repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            repositoryItemButtonEdit1.ButtonClick += repositoryItemButtonEdit1_ButtonClick;
            // 
            // BeziciUlohyForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(1402, 439);
            Controls.Add(simpleButton2);
            Controls.Add(simpleButton1);
            Controls.Add(gridControl1);
            Name = "BeziciUlohyForm";
            Text = "BeziciUlohyForm";
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemProgressBar1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraGrid.Columns.GridColumn colDatum;
        private DevExpress.XtraGrid.Columns.GridColumn colHlaska;
        private DevExpress.XtraGrid.Columns.GridColumn colUloha;
        private DevExpress.XtraGrid.Columns.GridColumn colDone;
        private DevExpress.XtraGrid.Columns.GridColumn colTodo;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraGrid.Columns.GridColumn colProgress;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.Data.RealTimeSource realTimeSource1;
        private DevExpress.XtraGrid.Columns.GridColumn colDuration;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraGrid.Columns.GridColumn colSkupina;
        private DevExpress.XtraGrid.Columns.GridColumn colCancel;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
    }
}
