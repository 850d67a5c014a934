// Stand-in for DevExpress.XtraPivotGrid.PivotGridControl (DevExpress isn't served): fields, options and
// events are kept as the code sets them; the control shows the data source's rows through its fields in
// a plain grid (no cross-tabulation is computed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPivotGrid.Data;

namespace DevExpress.XtraPivotGrid
{
    public class PivotGridControl : UserControl
    {
        /// <summary>The menu manager the pivot grid's menus use.</summary>
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }

        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoGenerateColumns = false };
        private object dataSource;
        private int updateCount;

        public PivotGridControl() : this(null) { }

        protected PivotGridControl(PivotGridViewInfoData viewInfoData)
        {
            Data = viewInfoData ?? CreateData();
            Fields = new PivotGridFieldCollection(this);
            Controls.Add(grid);
        }

        internal PivotGridViewInfoData Data { get; }

        protected virtual PivotGridViewInfoData CreateData() => new PivotGridViewInfoData();

        public PivotGridFieldCollection Fields { get; }

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; RefreshData(); }
        }

        public string OLAPConnectionString { get; set; }

        public OLAPDataProvider OLAPDataProvider { get; set; }

        /// <summary>
        /// Always false here, as the stub runs nothing asynchronously; in DevExpress it is true
        /// while an asynchronous operation runs.
        /// </summary>
        public bool IsAsyncInProgress => false;

        public Rectangle CustomizationFormBounds { get; set; }

        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public PivotGridOptionsLayout OptionsLayout { get; } = new PivotGridOptionsLayout();
        public PivotGridOptionsFilterPopup OptionsFilterPopup { get; } = new PivotGridOptionsFilterPopup();
        public PivotGridOptionsPrint OptionsPrint { get; } = new PivotGridOptionsPrint();
        public PivotGridOptionsBehavior OptionsBehavior { get; } = new PivotGridOptionsBehavior();
        public PivotGridOptionsCustomization OptionsCustomization { get; } = new PivotGridOptionsCustomization();
        public PivotGridOptionsData OptionsData { get; } = new PivotGridOptionsData();
        public PivotGridOptionsView OptionsView { get; } = new PivotGridOptionsView();
        public PivotGridOptionsMenu OptionsMenu { get; } = new PivotGridOptionsMenu();

        /// <summary>
        /// The stub never raises these events, whereas DevExpress raises the filter, cell-value,
        /// popup-menu and customization-form events as the user works with the grid; only
        /// BeginRefresh below is raised, from RefreshData.
        /// </summary>
        public event PivotFieldFilterChangingEventHandler FieldFilterChanging;
        public event PivotFieldEventHandler FieldFilterChanged;
        public event PivotCustomGroupIntervalEventHandler CustomGroupInterval;
        public event PivotCellValueEventHandler CustomCellValue;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event CustomizationFormShowingEventHandler ShowingCustomizationForm;
        public event EventHandler DataLoadRequested;
        public event Utils.FilterPopupExcelQueryFilterCriteriaEventHandler FilterPopupExcelQueryFilterCriteria;

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) RefreshData();
        }

        /// <summary>Raised when the pivot grid starts showing its data anew.</summary>
        public event EventHandler BeginRefresh;

        /// <summary>Whether BeginUpdate holds the showing of the data.</summary>
        public bool IsUpdateLocked => updateCount > 0;

        /// <summary>The fields the data source offers (its rows' property names).</summary>
        public string[] GetFieldList()
        {
            IList list = dataSource is IListSource ls ? ls.GetList() : dataSource as IList;
            PropertyDescriptorCollection props = list is ITypedList typed ? typed.GetItemProperties(null)
                : list != null && list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : null;
            return props?.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray() ?? new string[0];
        }

        /// <summary>Saves where each field stands (area, index, visibility, width), one field a line.</summary>
        public void SaveLayoutToStream(System.IO.Stream stream)
        {
            var writer = new System.IO.StreamWriter(stream);
            foreach (PivotGridField f in Fields)
                writer.WriteLine(string.Join("\t", f.Name, f.FieldName, f.Area, f.AreaIndex, f.Visible, f.Width));
            writer.Flush();
        }

        /// <summary>Puts the fields where SaveLayoutToStream saved them (matched by name, else by field name).</summary>
        public void RestoreLayoutFromStream(System.IO.Stream stream)
        {
            var reader = new System.IO.StreamReader(stream);
            string line;
            BeginUpdate();
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 6)
                        continue;
                    PivotGridField f = Fields.FirstOrDefault(x => !string.IsNullOrEmpty(p[0]) && x.Name == p[0]) ?? Fields.FirstOrDefault(x => x.FieldName == p[1]);
                    if (f == null)
                        continue;
                    if (Enum.TryParse(p[2], out PivotArea area)) f.Area = area;
                    if (int.TryParse(p[3], out int index)) f.AreaIndex = index;
                    if (bool.TryParse(p[4], out bool visible)) f.Visible = visible;
                    if (int.TryParse(p[5], out int width)) f.Width = width;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// No connection is made: the string is stored and completed is called at once on the
        /// calling thread, whereas DevExpress connects in the background before calling back.
        /// </summary>
        public void SetOLAPConnectionStringAsync(string connectionString, Action<PivotGridControl> completed = null)
        {
            OLAPConnectionString = connectionString;
            completed?.Invoke(this);
        }

        /// <summary>
        /// Does nothing here; DevExpress opens the customization form.
        /// </summary>
        public void ShowCustomization() { }

        public void BestFit() => grid.AutoResizeColumns();

        /// <summary>
        /// Does nothing here; DevExpress opens a print preview in a ribbon form.
        /// </summary>
        public void ShowRibbonPrintPreview() { }

        /// <summary>Shows the rows of the data source through the visible fields.</summary>
        public void RefreshData()
        {
            if (updateCount > 0) return;
            BeginRefresh?.Invoke(this, EventArgs.Empty);
            grid.Columns.Clear();
            grid.Rows.Clear();
            var rows = GetRows();
            if (rows == null) return;
            // Area only orders the columns (by its enum value, then AreaIndex); unlike DevExpress,
            // fields are not placed in row, column or data areas and nothing is summarized, so
            // each source row becomes one grid row.
            var fields = Fields.Where(f => f.Visible && !string.IsNullOrEmpty(f.FieldName)).OrderBy(f => f.Area).ThenBy(f => f.AreaIndex).ToList();
            foreach (var f in fields) grid.Columns.Add(f.FieldName, string.IsNullOrEmpty(f.Caption) ? f.FieldName : f.Caption);
            foreach (var row in rows)
            {
                var props = TypeDescriptor.GetProperties(row);
                grid.Rows.Add(fields.Select(f => props.Find(f.FieldName, true)?.GetValue(row)).ToArray());
            }
        }

        /// <summary>The rows of the data source, or null without one.</summary>
        internal List<object> GetRows() => (dataSource is IListSource ls ? ls.GetList() : dataSource as IEnumerable)?.Cast<object>().ToList();
    }

    public class PivotGridFieldCollection : List<PivotGridField>
    {
        private readonly PivotGridControl owner;
        internal PivotGridFieldCollection(PivotGridControl owner) { this.owner = owner; }

        public PivotGridField this[string fieldName] => this.FirstOrDefault(f => f.FieldName == fieldName);

        public PivotGridField Add(string fieldName, PivotArea area)
        {
            var f = new PivotGridField(fieldName, area);
            Add(f);
            return f;
        }

        public new void Add(PivotGridField field)
        {
            field.PivotGrid = owner;
            base.Add(field);
        }

        public new void AddRange(IEnumerable<PivotGridField> fields)
        {
            foreach (PivotGridField f in fields)
                f.PivotGrid = owner;
            base.AddRange(fields);
            owner.RefreshData();
        }

    }

    public enum OLAPDataProvider { Default, Adomd, OleDb, Xmla }

    [Flags]
    public enum FilterPopupToolbarButtons { None = 0, ShowOnlyAvailableItems = 1, ShowNewValues = 2, IncrementalSearch = 4, MultiSelection = 8, RadioMode = 16, InvertFilter = 32, All = 63 }

    public enum CustomizationFormLayout { StackedDefault, StackedSideBySide, TopPanelOnly, BottomPanelOnly2by2, BottomPanelOnly1by4 }

    public enum CustomizationFormStyle { Simple, Excel2007 }

    public enum FieldFilterPopupMode { Default, Classic, Excel }

    public enum PivotGridHitTest { None, Cell, Value, HeadersArea }

    public class PivotGridHitInfo
    {
        public PivotGridHitTest HitTest { get; internal set; }
    }

    public class PivotGridOptionsLayout
    {
        public bool StoreAllOptions { get; set; }
        public bool StoreAppearance { get; set; }
        public bool StoreFormatRules { get; set; }
        public XtraGrid.Views.Grid.OptionsColumnLayout Columns { get; } = new XtraGrid.Views.Grid.OptionsColumnLayout();
    }

    public class PivotGridOptionsFilterPopup
    {
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool ShowToolbar { get; set; } = true;
        public FieldFilterPopupMode FieldFilterPopupMode { get; set; }
        public bool ShowOnlyAvailableItems { get; set; } = true;
        public FilterPopupToolbarButtons ToolbarButtons { get; set; } = FilterPopupToolbarButtons.All;
    }

    public class PivotGridOptionsPrint
    {
        public DevExpress.Utils.DefaultBoolean PrintColumnHeaders { get; set; }
        public DevExpress.Utils.DefaultBoolean PrintDataHeaders { get; set; }
        public DevExpress.Utils.DefaultBoolean PrintFilterHeaders { get; set; }
        public bool MergeColumnFieldValues { get; set; } = true;
        public PivotGridPageSettings PageSettings { get; } = new PivotGridPageSettings();
    }

    public class PivotGridPageSettings
    {
        public bool Landscape { get; set; }
        public System.Drawing.Printing.PaperKind PaperKind { get; set; } = System.Drawing.Printing.PaperKind.A4;
    }

    public class PivotGridOptionsBehavior
    {
        public bool ApplyBestFitOnFieldDragging { get; set; }
        public int LoadingPanelDelay { get; set; }
        public bool UseAsyncMode { get; set; }
    }

    public class PivotGridOptionsCustomization
    {
        public bool AllowDrag { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowExpand { get; set; } = true;
        public bool AllowCustomizationForm { get; set; } = true;
        public bool AllowFilterInCustomizationForm { get; set; }
        public bool AllowSortInCustomizationForm { get; set; }
        public CustomizationFormLayout CustomizationFormLayout { get; set; }
        public CustomizationFormStyle CustomizationFormStyle { get; set; }
    }

    public enum DataFieldUnboundExpressionMode { Default, UseSummaryValues }

    public class PivotGridOptionsData
    {
        public DataFieldUnboundExpressionMode DataFieldUnboundExpressionMode { get; set; }

        public DevExpress.Utils.DefaultBoolean AutoExpandGroups { get; set; }
        public int DrillDownMaxRowCount { get; set; } = -1;
        public bool FilterByVisibleFieldsOnly { get; set; }
    }

    public class PivotGridOptionsView
    {
        public bool ShowFilterHeaders { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public XtraEditors.Controls.FilterButtonShowMode HeaderFilterButtonShowMode { get; set; }
    }

    public class PivotGridOptionsMenu
    {
        public bool EnableFormatRulesMenu { get; set; }
    }
}
