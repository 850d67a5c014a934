// Stand-in for the option sets of DevExpress.XtraTreeList.TreeList (DevExpress isn't served): they keep
// what the code sets; check boxes and the root lines act on the shown TreeView.
namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool EnableFiltering { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool KeepSelectedOnClick { get; set; } = true;
        public bool ExpandNodesOnFiltering { get; set; }
    }

    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
        public bool ShowCheckBoxes { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool AutoWidth { get; set; } = true;
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowPreview { get; set; }
        public bool ShowSummaryFooter { get; set; }
        public Utils.DefaultBoolean ShowTreeLines { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class TreeListOptionsFind
    {
        public FindPanelBehavior Behavior { get; set; }
        public bool AlwaysVisible { get; set; }
        public bool AllowFindPanel { get; set; } = true;
        public int FindDelay { get; set; } = 1000;
        public Data.Filtering.FilterCondition Condition { get; set; }
        public bool ExpandNodesOnIncrementalSearch { get; set; }
    }

    public enum FindPanelBehavior { Default, Filter, Search }

    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
}
