namespace Alvilia.Win;

partial class RezervaceConrol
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
        radideZapujckyStrojuBindingSource = new System.Windows.Forms.BindingSource(this.components);
        RadkyZapujckyStrojeGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
        documentIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        zakazkaColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        datumZalozeniColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        datumRezervaceOdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        datumRezervaceDoColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        statusColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        statusColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
        stavZapujckySkladuColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        GridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
        datumColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        celkemColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        ((System.ComponentModel.ISupportInitialize)(radideZapujckyStrojuBindingSource)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(RadkyZapujckyStrojeGridView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(GridView1)).BeginInit();
        SuspendLayout();
        // 
        // toolTipController1
        // 
        toolTipController1.GetActiveObjectInfo += toolTipController1_GetActiveObjectInfo;
        // 
        // radideZapujckyStrojuBindingSource
        // 
        radideZapujckyStrojuBindingSource.DataMember = "RadkyRezervaciStrojeSkladu";
        radideZapujckyStrojuBindingSource.DataSource = typeof(Alvilia.Aplikace.Zapujcka);
        radideZapujckyStrojuBindingSource.Sort = "DatumZalozeni desc";
        // 
        // RadkyZapujckyStrojeGridView
        // 
        RadkyZapujckyStrojeGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { documentIdColumn, zakazkaColumn, datumZalozeniColumn, datumRezervaceOdColumn, datumRezervaceDoColumn, statusColumn, statusColumn1, stavZapujckySkladuColumn });
        RadkyZapujckyStrojeGridView.GridControl = Grid;
        RadkyZapujckyStrojeGridView.Name = "RadkyZapujckyStrojeGridView";
        RadkyZapujckyStrojeGridView.OptionsBehavior.Editable = false;
        RadkyZapujckyStrojeGridView.OptionsCustomization.AllowGroup = false;
        RadkyZapujckyStrojeGridView.OptionsView.ColumnAutoWidth = false;
        RadkyZapujckyStrojeGridView.OptionsView.ShowGroupPanel = false;
        RadkyZapujckyStrojeGridView.RowCellClick += GridView1_RowCellClick;
        // 
        // documentIdColumn
        // 
        documentIdColumn.Caption = "ID";
        documentIdColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
        documentIdColumn.Name = "documentIdColumn";
        documentIdColumn.Visible = true;
        documentIdColumn.VisibleIndex = 0;
        // 
        // zakazkaColumn
        // 
        zakazkaColumn.Caption = "Zakázka";
        zakazkaColumn.Name = "zakazkaColumn";
        zakazkaColumn.Visible = true;
        zakazkaColumn.VisibleIndex = 1;
        // 
        // datumZalozeniColumn
        // 
        datumZalozeniColumn.Caption = "Datum založení";
        datumZalozeniColumn.DisplayFormat.FormatString = "dd.MM.yyyy";
        datumZalozeniColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
        datumZalozeniColumn.Name = "datumZalozeniColumn";
        datumZalozeniColumn.Visible = true;
        datumZalozeniColumn.VisibleIndex = 2;
        // 
        // datumRezervaceOdColumn
        // 
        datumRezervaceOdColumn.Caption = "Datum rezervace od";
        datumRezervaceOdColumn.DisplayFormat.FormatString = "dd.MM.yyyy";
        datumRezervaceOdColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
        datumRezervaceOdColumn.Name = "datumRezervaceOdColumn";
        datumRezervaceOdColumn.Visible = true;
        datumRezervaceOdColumn.VisibleIndex = 3;
        // 
        // datumRezervaceDoColumn
        // 
        datumRezervaceDoColumn.Caption = "Datum rezervace do";
        datumRezervaceDoColumn.DisplayFormat.FormatString = "dd.MM.yyyy";
        datumRezervaceDoColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
        datumRezervaceDoColumn.Name = "datumRezervaceDoColumn";
        datumRezervaceDoColumn.Visible = true;
        datumRezervaceDoColumn.VisibleIndex = 4;
        // 
        // statusColumn
        // 
        statusColumn.Caption = "Status2";
        statusColumn.Name = "statusColumn";
        statusColumn.Visible = true;
        statusColumn.VisibleIndex = 5;
        // 
        // statusColumn1
        // 
        statusColumn1.Caption = "Status";
        statusColumn1.Name = "statusColumn1";
        statusColumn1.Visible = true;
        statusColumn1.VisibleIndex = 6;
        // 
        // stavZapujckySkladuColumn
        // 
        stavZapujckySkladuColumn.Caption = "Stav skladu";
        stavZapujckySkladuColumn.Name = "stavZapujckySkladuColumn";
        stavZapujckySkladuColumn.Visible = true;
        stavZapujckySkladuColumn.VisibleIndex = 7;
        // 
        // GridView1
        // 
        GridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { datumColumn, celkemColumn });
        GridView1.DetailHeight = 431;
        GridView1.FixedLineWidth = 3;
        GridView1.GridControl = Grid;
        GridView1.GroupRowHeight = 37;
        GridView1.Name = "GridView1";
        GridView1.OptionsBehavior.Editable = false;
        GridView1.OptionsView.AutoCalcPreviewLineCount = true;
        GridView1.OptionsView.ColumnAutoWidth = false;
        GridView1.OptionsView.ShowGroupedColumns = true;
        GridView1.OptionsView.ShowGroupPanel = false;
        // 
        // datumColumn
        // 
        datumColumn.Caption = "Datum";
        datumColumn.Name = "datumColumn";
        datumColumn.Visible = true;
        datumColumn.VisibleIndex = 0;
        // 
        // celkemColumn
        // 
        celkemColumn.Caption = "Celkem k použití";
        celkemColumn.Name = "celkemColumn";
        celkemColumn.Visible = true;
        celkemColumn.VisibleIndex = 1;
        // 
        // RezervaceConrol
        // 
        Name = "RezervaceConrol";
        toolTipController1.SetSuperTip(this, null);
        ((System.ComponentModel.ISupportInitialize)(toolTipController1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(radideZapujckyStrojuBindingSource)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(RadkyZapujckyStrojeGridView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(GridView1)).EndInit();
        ResumeLayout(false);
    }

    #endregion

    private DevExpress.Utils.ToolTipController toolTipController1;
    private System.Windows.Forms.BindingSource radideZapujckyStrojuBindingSource;
    private DevExpress.XtraGrid.Views.Grid.GridView RadkyZapujckyStrojeGridView;
    private DevExpress.XtraGrid.Columns.GridColumn documentIdColumn;
    private DevExpress.XtraGrid.Columns.GridColumn zakazkaColumn;
    private DevExpress.XtraGrid.Columns.GridColumn datumZalozeniColumn;
    private DevExpress.XtraGrid.Columns.GridColumn stavZapujckySkladuColumn;
    private DevExpress.XtraGrid.Views.Grid.GridView GridView1;
    private DevExpress.XtraGrid.Columns.GridColumn datumColumn;
    private DevExpress.XtraGrid.Columns.GridColumn celkemColumn;
    private DevExpress.XtraGrid.Columns.GridColumn datumRezervaceOdColumn;
    private DevExpress.XtraGrid.Columns.GridColumn datumRezervaceDoColumn;
    private DevExpress.XtraGrid.Columns.GridColumn statusColumn;
    private DevExpress.XtraGrid.Columns.GridColumn statusColumn1;
}
