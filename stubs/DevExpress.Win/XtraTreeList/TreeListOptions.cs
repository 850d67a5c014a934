// Stand-in for the option sets of DevExpress.XtraTreeList.TreeList (DevExpress isn't served): they keep
// what the code sets.
using System;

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
        public bool AllowIndeterminateCheckState { get; set; }
        public Utils.DefaultBoolean AllowPixelScrolling { get; set; }
        public bool AllowRecursiveNodeChecking { get; set; }
    }

    public enum DefaultNodeCheckBoxStyle { Default, Check, Radio }

    public class TreeListOptionsView
    {
        private readonly TreeList owner;
        private bool showCheckBoxes;
        private DefaultNodeCheckBoxStyle checkBoxStyle;

        internal TreeListOptionsView(TreeList owner) { this.owner = owner; }

        /// <summary>Check boxes show on the nodes when asked for, or when the check box style is Check.</summary>
        public bool ShowCheckBoxes
        {
            get => showCheckBoxes;
            set { showCheckBoxes = value; Apply(); }
        }

        public DefaultNodeCheckBoxStyle CheckBoxStyle
        {
            get => checkBoxStyle;
            set { checkBoxStyle = value; Apply(); }
        }

        /// <summary>
        /// DefaultNodeCheckBoxStyle.Radio turns no marks on here, unlike DevExpress, which shows
        /// radio buttons on the nodes for that style.
        /// </summary>
        private void Apply() => owner.CheckBoxes = showCheckBoxes || checkBoxStyle == DefaultNodeCheckBoxStyle.Check;

        public bool ShowIndentAsRowStyle { get; set; }
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool AutoWidth { get; set; } = true;
        public Utils.DrawFocusRectStyle FocusRectStyle { get; set; }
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
        public XtraEditors.FindPanelBehavior Behavior { get; set; }
        public bool AlwaysVisible { get; set; }
        public bool AllowFindPanel { get; set; } = true;
        public int FindDelay { get; set; } = 1000;
        public global::DevExpress.Data.Filtering.FilterCondition Condition { get; set; }
        public bool ExpandNodesOnIncrementalSearch { get; set; }
    }

    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
}

namespace DevExpress.XtraTreeList
{
    public enum ScrollVisibility { Never, Always, Auto }

    public enum FilterMode { Default, Standard, Smart, Extended, ParentBranch, EntireBranch, Matches }

    public enum DragNodesMode { None, Single, Multiple }

    public enum DropNodesMode { Default, Standard, Advanced }

    public class TreeListOptionsFilter
    {
        public FilterMode FilterMode { get; set; }
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class TreeListOptionsDragAndDrop
    {
        public DragNodesMode DragNodesMode { get; set; }
        public DropNodesMode DropNodesMode { get; set; }
        public bool ExpandNodeOnDrag { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool ShowConditionalFormattingItem { get; set; }
    }

    public class TreeListAppearanceCollection
    {
        public Utils.AppearanceObject Empty { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject Row { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject FocusedRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject FocusedCell { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject SelectedRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject HideSelectionRow { get; } = new Utils.AppearanceObject();
        public Utils.AppearanceObject HeaderPanel { get; } = new Utils.AppearanceObject();
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(Menu.TreeListMenu menu, System.Drawing.Point point) { Menu = menu; Point = point; }
        public Menu.TreeListMenu Menu { get; set; }
        public System.Drawing.Point Point { get; }
        public bool Allow { get; set; } = true;
        public TreeListHitInfo HitInfo { get; internal set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum FindPanelBehavior { Default, Filter, Search }
}
