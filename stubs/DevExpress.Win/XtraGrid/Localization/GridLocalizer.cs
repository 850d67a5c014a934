// Stand-in for DevExpress.XtraGrid.Localization.GridLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraGrid.Localization
{
    public class GridLocalizer
    {
        private static GridLocalizer active = new GridLocalizer();

        public static GridLocalizer Active
        {
            get => active;
            set => active = value ?? new GridLocalizer();
        }

        /// <summary>
        /// In this stub an id's text is just its enum member name, unlike DevExpress, whose default
        /// localizer returns readable English captions for the grid's UI.
        /// </summary>
        public virtual string GetLocalizedString(GridStringId id) => id.ToString();
    }

    public enum GridStringId
    {
        CardViewNewCardCaption,
        ColumnGroupIntervalAutomaticCaption,
        ColumnGroupIntervalCaption,
        ColumnGroupIntervalDayCaption,
        ColumnGroupIntervalMonthCaption,
        ColumnGroupIntervalNoneCaption,
        ColumnGroupIntervalYearCaption,
        ColumnViewExceptionMessage,
        CustomFilterDialog2FieldCheck,
        CustomFilterDialogCancelButton,
        CustomFilterDialogCaption,
        CustomFilterDialogClearFilter,
        CustomFilterDialogEmptyOperator,
        CustomFilterDialogEmptyValue,
        CustomFilterDialogFormCaption,
        CustomFilterDialogHint,
        CustomFilterDialogOkButton,
        CustomFilterDialogRadioAnd,
        CustomFilterDialogRadioOr,
        CustomizationFormBandsTabCaption,
        CustomizationFormText,
        FilterBuilderApplyButton,
        FilterBuilderCancelButton,
        FilterBuilderCaption,
        FilterPanelCustomizeButton,
        FilteringCaption,
        FilteringHideAutoFilterRow,
        FilteringShowAutoFilterRow,
        GridGroupSortBySummaryOfCaption,
        GridNewRowText,
        GroupPanelCaption,
        GroupPanelText,
        LayoutViewButtonApply,
        LayoutViewButtonCancel,
        LayoutViewButtonMultipleCards,
        LayoutViewButtonSaveLayout,
        MenuColumnBestFit,
        MenuColumnBestFitAllColumns,
        MenuColumnClearAllSorting,
        MenuColumnClearFilter,
        MenuColumnClearSummarySortInfo,
        MenuColumnColumnCustomization,
        MenuColumnConditionalFormatFilters,
        MenuColumnConditionalFormatting,
        MenuColumnExpressionEditor,
        MenuColumnFilterEditor,
        MenuColumnFilterMode,
        MenuColumnFilterModeDisplayText,
        MenuColumnFilterModeValue,
        MenuColumnFindFilterHide,
        MenuColumnFindFilterShow,
        MenuColumnGroup,
        MenuColumnGroupSummaryEditor,
        MenuColumnHideColumn,
        MenuColumnShowAutoFilterRow,
        MenuColumnSortAscending,
        MenuColumnSortDescending,
        MenuColumnUnsort,
        MenuFooterAverage,
        MenuFooterCount,
        MenuFooterMax,
        MenuFooterMin,
        MenuFooterNone,
        MenuFooterSum,
        MenuGroupClear,
        MenuGroupPanelFilterEditor,
        MenuGroupPanelHide,
        MenuGroupPanelShow,
        PopupFilterAll,
        PopupFilterBlanks,
        PopupFilterCustom,
        PopupFilterNonBlanks,
        SortingCaption,
        WindowErrorCaption
    }
}
