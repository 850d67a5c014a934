// Stand-in for DevExpress.XtraTreeList.Localization.TreeListLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraTreeList.Localization
{
    public class TreeListLocalizer
    {
        private static TreeListLocalizer active = new TreeListLocalizer();

        public static TreeListLocalizer Active
        {
            get => active;
            set => active = value ?? new TreeListLocalizer();
        }

        /// <summary>
        /// Gives the id's name, such as MenuColumnSortAscending, unlike DevExpress, which gives
        /// readable English texts.
        /// </summary>
        public virtual string GetLocalizedString(TreeListStringId id) => id.ToString();
    }

    public enum TreeListStringId
    {
        CaptionClearButton,
        CaptionCommandColumnCancel,
        CaptionCommandColumnSave,
        CaptionFindButton,
        CaptionHeaderSearchPanel,
        CaptionShowHeaderSearchPanel,
        FindControlExpressionEditorTitle,
        FindControlNullValuePrompt,
        HeaderPanelFilterButtonFilterApply,
        HeaderPanelFilterButtonFilterBuilder,
        HeaderPanelFilterButtonFilterCancel,
        HeaderPanelFilterButtonFilterErrorTitle,
        HeaderPanelFilterButtonFilterOk,
        HeaderPanelFilterButtonFilterTitle,
        MenuColumnAllCustomFilter,
        MenuColumnBestFit,
        MenuColumnBestFitAllColumns,
        MenuColumnBlanksCustomFilter,
        MenuColumnClearFilter,
        MenuColumnClearSorting,
        MenuColumnColumnCustomization,
        MenuColumnHideAutoFilterRow,
        MenuColumnNonBlanksCustomFilter,
        MenuColumnShowAutoFilterRow,
        MenuColumnSortAscending,
        MenuColumnSortDescending,
        MenuFilterEditor,
        MenuFooterAverage,
        MenuFooterCount,
        MenuFooterMax,
        MenuFooterMin,
        MenuFooterNone,
        MenuFooterSum,
        MenuItemAddChildNode,
        MenuItemAddNode,
        MenuItemCollapse,
        MenuItemCollapseAll,
        MenuItemEditNewRow,
        MenuItemExpand,
        MenuItemExpandAll,
        NextButton,
        PreviousButton,
        TextNewColumn
    }
}
