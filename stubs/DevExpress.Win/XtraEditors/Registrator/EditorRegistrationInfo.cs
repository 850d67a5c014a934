// Stand-in for DevExpress.XtraEditors.Registrator (DevExpress isn't served): the table of editor kinds by
// name, giving each its editor class and repository item class.
using System;
using System.Collections.ObjectModel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Registrator
{
    public class EditorClassInfo
    {
        /// <summary>
        /// Only the name, editor type and repository item type are kept; the view info type,
        /// painter, design-time flag, image and accessible type are dropped, whereas DevExpress's
        /// EditorClassInfo keeps them.
        /// </summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType,
            object painter, bool designTimeVisible, System.Drawing.Image image, Type accessibleType)
        {
            Name = name;
            EditorType = editorType;
            PropertiesType = propertiesType;
        }

        public EditorClassInfo(string name, Type editorType, Type propertiesType)
        {
            Name = name;
            EditorType = editorType;
            PropertiesType = propertiesType;
        }

        public string Name { get; }
        public Type EditorType { get; }
        public Type PropertiesType { get; }
    }

    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        /// <summary>By name; else the nearest registered editor class the given type derives from.</summary>
        public EditorClassInfo Find(string name, Type editorType)
        {
            for (int i = Count - 1; i >= 0; i--)
                if (this[i].Name == name)
                    return this[i];
            for (Type t = editorType; t != null && t != typeof(object); t = t.BaseType)
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i].EditorType == t)
                        return this[i];
            return null;
        }

        /// <summary>The entry whose repository item class is the given type or its nearest base.</summary>
        public EditorClassInfo FindByProperties(Type propertiesType)
        {
            for (Type t = propertiesType; t != null && t != typeof(object); t = t.BaseType)
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i].PropertiesType == t)
                        return this[i];
            return null;
        }
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();

        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();

        private EditorRegistrationInfo()
        {
            Add<TextEdit, RepositoryItemTextEdit>();
            Add<ButtonEdit, RepositoryItemButtonEdit>();
            Add<MemoEdit, RepositoryItemMemoEdit>();
            Add<SpinEdit, RepositoryItemSpinEdit>();
            Add<CheckEdit, RepositoryItemCheckEdit>();
            Add<ComboBoxEdit, RepositoryItemComboBox>();
            Add<ImageComboBoxEdit, RepositoryItemImageComboBox>();
            Add<CheckedComboBoxEdit, RepositoryItemCheckedComboBoxEdit>();
            Add<LookUpEdit, RepositoryItemLookUpEdit>();
            Add<DateEdit, RepositoryItemDateEdit>();
            Add<TimeEdit, RepositoryItemTimeEdit>();
            Add<PictureEdit, RepositoryItemPictureEdit>();
            Add<PopupContainerEdit, RepositoryItemPopupContainerEdit>();
            Add<HyperLinkEdit, RepositoryItemHyperLinkEdit>();
            Add<BreadCrumbEdit, RepositoryItemBreadCrumbEdit>();
            Add<ColorEdit, RepositoryItemColorEdit>();
            Add<CalcEdit, RepositoryItemCalcEdit>();
            Add<MRUEdit, RepositoryItemMRUEdit>();
            Add<TrackBarControl, RepositoryItemTrackBar>();
            Add<ProgressBarControl, RepositoryItemProgressBar>();
            Add<MarqueeProgressBarControl, RepositoryItemMarqueeProgressBar>();
            Add<RadioGroup, RepositoryItemRadioGroup>();
            Add<ToggleSwitch, RepositoryItemToggleSwitch>();
            Add<SearchControl, RepositoryItemSearchControl>();
        }

        private void Add<TEdit, TItem>() => Editors.Add(new EditorClassInfo(typeof(TEdit).Name, typeof(TEdit), typeof(TItem)));
    }
}
