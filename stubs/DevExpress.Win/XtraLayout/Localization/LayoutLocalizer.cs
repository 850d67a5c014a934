// Stand-in for the DevExpress localizer of the layout control (DevExpress isn't served): the active localizer gives
// each string id its text; the stand-in's own default is the id's name.
using DevExpress.Utils.Localization;

namespace DevExpress.XtraLayout.Localization
{
    public enum LayoutStringId
    {
        CMenuAddItem,
        CMenuAddTab,
        CMenuCreateTabbedGroup,
        CMenuGroupItems,
        CMenuHideCustomization,
        CMenuHideItem,
        CMenuHidePlaceholder,
        CMenuHideText,
        CMenuLockItemSize,
        CMenuRename,
        CMenuRollback,
        CMenuShowCustomization,
        CMenuShowPlaceholder,
        CMenuShowText,
        CMenuUngroupItems,
        CMenuUngroupTabbedGroup,
        CMenuUnlockItemSize,
        CustomizationForm,
        CustomizationFormHiddenItems,
        CustomizationFormTreeView,
        LockHeightCaption,
        LockSizeCaption,
        LockWidthCaption,
        MSGText,
        MenuRenameCaption,
        QuestionDoYouWantToRollback,
        SmartSizeCommandCaption,
        TextPositionBottom,
        TextPositionCaption,
        TextPositionLeft,
        TextPositionRight,
        TextPositionTop,
        TooltipLoad,
        TooltipRedo,
        TooltipSave,
        TooltipUndo
    }

    public class LayoutLocalizer : XtraLocalizer<LayoutStringId>
    {
    }
}
