// Stand-in for the DevExpress localizer of bars and ribbon (DevExpress isn't served): the active localizer gives
// each string id its text; the stand-in's own default is the id's name.
using DevExpress.Utils.Localization;

namespace DevExpress.XtraBars.Localization
{
    /// <summary>
    /// Only part of the library's string ids is listed here, so an id's number in this stub need
    /// not equal the library's.
    /// </summary>
    public enum BarString
    {
        AddCommand,
        AddItemToRibbonQAToolbarMenuCaption,
        AddOrRemoveButtons,
        BarNameFormatString,
        BottomRibbonQAToolbarMenuCaption,
        ButtonCustomization,
        CancelCaption,
        CaptionRename,
        CustomizeCaptionButton,
        CustomizeOtherToolbarMenuCaption,
        CustomizeRibbonMenuCaption,
        CustomizeRibbonQAToorbarMenuCaption,
        MenuCloseCaption2,
        MenuCustomizationCloseCaption,
        MenuCustomizationContextHelpCaption,
        MenuCustomizationFullscreenCaption,
        MenuCustomizationMaximizeCaption,
        MenuCustomizationMinimizeCaption,
        MenuCustomizationNoCommandsCaption,
        MenuCustomizationRestoreCaption,
        MenuCustomizationRootCaption,
        MinimizeRibbonMenuCaption,
        MoreComandsCaption,
        MoveDownCommand,
        MoveUpCommand,
        NavigationItemCaptionAutomatic,
        NavigationItemDropDownSearch,
        NewToolBarCaption,
        None,
        RemoveCommand,
        RemoveItemFromRibbonQAToolbarMenuCaption,
        RenameCommand,
        RenameToolBarCaption,
        ResetCommand,
        ResetPopupMenuCaption,
        ToolbarCaptionFormat,
        TopRibbonQAToolbarMenuCaption,
        Visible
    }

    public class BarLocalizer : XtraLocalizer<BarString>
    {
    }
}
