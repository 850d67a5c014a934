// Stand-in for the option sets of DevExpress.XtraGrid.Views.Grid.GridView (DevExpress isn't served):
// they keep what the code sets; MultiSelect, Editable/ReadOnly, AllowSort and NewItemRowPosition act on the shown grid.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public bool ShowFooter { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowPreview { get; set; }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public bool ShowViewCaption { get; set; }
        /// <summary>The new item row shown or hidden (the view made editable or read-only) changes the view's rows: the shown grid
        /// takes the view's edit options at once, and the row count is told when the view is laid out next (after the caller's work).</summary>
        public NewItemRowPosition NewItemRowPosition
        {
            get => newItemRowPosition;
            set
            {
                if (newItemRowPosition == value) return;
                newItemRowPosition = value;
                if (View?.GridControl?.Host is GridHost host) { host.Reload(View); if (host.IsHandleCreated) host.BeginInvoke((System.Action)View.RaiseRowCountChanged); }
            }
        }
        private NewItemRowPosition newItemRowPosition;
        internal GridView View;
        public bool AutoCalcPreviewLineCount { get; set; }
        public int BestFitMaxRowCount { get; set; } = -1;
        /// <summary>
        /// The option starts at Hidden here, the enum's first member, because nothing sets it;
        /// DevExpress's grid view starts it at VisibleIfExpanded.
        /// </summary>
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        public XtraEditors.Controls.FilterButtonShowMode HeaderFilterButtonShowMode { get; set; }
        public Base.ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowGroupedColumns { get; set; }
        public DefaultBoolean ShowPreviewRowLines { get; set; }
        public WaitAnimationOptions WaitAnimationOptions { get; set; }
    }

    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridOptionsBehavior : Base.ColumnViewOptionsBehavior
    {
        public bool AutoExpandAllGroups { get; set; }
        public DefaultBoolean AlignGroupSummaryInGroupRow { get; set; }
        public DefaultBoolean AllowPartialGroups { get; set; }
        public DefaultBoolean AllowPixelScrolling { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public int CheckBoxSelectorColumnWidth { get; set; }
        public string CheckBoxSelectorField { get; set; } = "";
        public DefaultBoolean ShowCheckBoxSelectorChangesSelectionNavigation { get; set; }
        public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; }
        public DefaultBoolean ShowCheckBoxSelectorInGroupRow { get; set; }
    }

    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }

    public class GridOptionsCustomization
    {
        public bool AllowSort { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public DefaultBoolean AllowMergedGrouping { get; set; }
        public bool CustomizationFormSearchBoxVisible { get; set; }
    }

    public class GridOptionsFind
    {
        public bool AlwaysVisible { get; set; }
        public bool AllowFindPanel { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public int FindDelay { get; set; } = 1000;
        public string FindFilterColumns { get; set; } = "*";
        public bool SearchInPreview { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public DefaultBoolean ShowAddNewSummaryItem { get; set; }
        public bool ShowConditionalFormattingItem { get; set; }
        public bool ShowGroupSummaryEditorItem { get; set; }
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool EnterMoveNextColumn { get; set; }
        public bool AutoMoveRowFocus { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsDetail
    {
        public DefaultBoolean ShowEmbeddedDetailIndent { get; set; }
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool AllowExpandEmptyDetails { get; set; }
        public DetailExpandButtonMode SmartDetailExpandButtonMode { get; set; }
    }

    public class GridOptionsFilter
    {
        public bool AllowMultiSelectInCheckedFilterPopup { get; set; }
        public bool AllowFilterEditor { get; set; } = true;
        public Base.ColumnFilterPopupMode ColumnFilterPopupMode { get; set; }
    }

    public class GridOptionsPrint
    {
        public bool ExpandAllDetails { get; set; }
        public bool PrintDetails { get; set; }
        public bool PrintSelectedRowsOnly { get; set; }
    }

    public class GridOptionsHint
    {
        public bool ShowCellHints { get; set; } = true;
    }

    public class GridOptionsLayout
    {
        public bool StoreFormatRules { get; set; }
        public bool StoreAllOptions { get; set; }
        public OptionsColumnLayout Columns { get; } = new OptionsColumnLayout();
    }

    public class OptionsColumnLayout
    {
        public bool StoreAllOptions { get; set; }
        public bool StoreLayout { get; set; } = true;
        public bool AddNewColumns { get; set; } = true;
        public bool RemoveOldColumns { get; set; } = true;
        public bool StoreAppearance { get; set; }
    }

    public enum DetailExpandButtonMode { Default, AlwaysEnabled, CheckDefaultDetail, CheckAllDetails }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public enum ColumnFilterPopupMode { Default, Classic, Excel }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum WaitAnimationOptions { Default, Indicator, Panel }
}
