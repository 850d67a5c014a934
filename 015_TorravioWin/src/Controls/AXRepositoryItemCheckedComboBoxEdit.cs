/*
 * Supplies the settings and behavior behind the checked combo box editor. UpdateControl builds the
 * list from the lookup info of LookupInfoProvider. SetDataSource turns the bound field value into
 * the text the editor shows. OnOKButtonClick writes the checked items back to the current data
 * object through the lookup info. These methods do nothing until both EditorProvider and
 * LookupInfoProvider are set. When the popup opens, the code finds its OK button and list, sizes
 * it to its items, and keeps the zero and highest values of rights enums consistent with the other
 * checks.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Alvilia.Aplikace;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Names the static Register method that adds this editor to the editor registry.
    /// </summary>
    [UserRepositoryItem("Register")]
    class AXRepositoryItemCheckedComboBoxEdit : RepositoryItemCheckedComboBoxEdit
    {
        private CheckedListBoxControl _popupListBox;
        private Control _OKButton;
        public Control OKButton
        {
            get
            {
                return _OKButton;
            }
            // Moves the click handler from the previous button to the new one; assigning the same
            // button again returns early, so it never gets a second handler.
            set
            {
                if (_OKButton == value) { return; }
                if (_OKButton != null) { _OKButton.Click -= c_Click; }

                _OKButton = value;
                if(_OKButton != null) { _OKButton.Click += c_Click; }
            }
        }

        /// <summary>
        /// When true, SetDataSource does nothing; Value sets it while pushing a value into the
        /// editor.
        /// </summary>
        public bool LookupSuspended = false;

        private IAXLookupControl _LookupInfoProvider;
        public IAXLookupControl LookupInfoProvider
        {
            get
            {
                return _LookupInfoProvider;
            }
            // Assigning a different provider rebuilds the list at once; assigning the same one
            // does nothing.
            set
            {
                if (_LookupInfoProvider == value) { return; }
                _LookupInfoProvider = value;
                UpdateControl();
            }
        }

        private object _Value;
        public object Value
        {
            get
            {
                return _Value;
            }
            // The flag stays raised while the editor receives the value and ValueChanged
            // subscribers run. Any SetDataSource call in that window leaves the editor text alone
            // instead of overwriting the value just set.
            set
            {
                if (_Value == value) { return; }
                _Value = value;

                LookupSuspended = true;
                EditorProvider.ActiveEditor.EditValue = value;
                if (ValueChanged != null) { ValueChanged(this, new EventArgs()); }
                LookupSuspended = false;
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Checked lookup info fills Items directly, each entry indeterminate, with one drop-down
        /// row more than there are entries (4 entries give 5 rows). Other lookup info is bound as
        /// DataSource, using Value and Description as members for value and enum lookups. Both
        /// paths end with SetDataSource. Without a lookup or editor provider, the data source is
        /// cleared.
        /// </summary>
        public void UpdateControl()
        {
            if (LookupInfoProvider != null  && EditorProvider != null)
            {
                // This local shadows the property of the same name and holds the lookup info, not
                // the provider.
                AXLookupInfoBase LookupInfoProvider = this.LookupInfoProvider.GetLookupInfo(false);

                // The select-all row is hidden only for checked enum lookups.
                this.SelectAllItemVisible = !(LookupInfoProvider is AXCheckedEnumLookupInfo);

                if (LookupInfoProvider is AXCheckedLookupInfo)
                {
                    AXCheckedLookupInfo i = (AXCheckedLookupInfo)LookupInfoProvider;

                    base.Items.Clear();

                    System.Collections.IList LookupList = i.GetDataList(null, null, 50);

                    foreach (AXValue value in LookupList)
                    {
                        this.Items.Add(value.Value, value.Description, CheckState.Indeterminate, value.Enabled);
                    }

                    base.DropDownRows = LookupList.Count + 1;
                }
                else
                {
                    if (LookupInfoProvider is AXCheckedLookupValuesInfo || LookupInfoProvider is AXCheckedEnumLookupInfo)
                    {
                        ValueMember = "Value";
                        DisplayMember = "Description";
                    }

                    if (LookupInfoProvider != null)
                    {
                        this.DataSource = LookupInfoProvider.GetDataList(EditorProvider.GetCurrentDataObject(), null, 50);
                    }
                }

                SetDataSource();
            }
            else
            {
                this.DataSource = null;
            }
        }

        
        /// <summary>
        /// Returns the bound value: the provider's field read from the current object when that
        /// object is an IAXBindableObject, otherwise the object itself. It is null unless both
        /// providers are set.
        /// </summary>
        private object Data
        {
            get
            {
                if (EditorProvider != null  && LookupInfoProvider != null)
                {
                    object obj = EditorProvider.GetCurrentDataObject();

                    if (obj is IAXBindableObject)
                    {
                        return (obj as IAXBindableObject).GetValue(LookupInfoProvider.FieldName);
                    }

                    return obj;
                }

                return null;
            }
        }

        /// <summary>
        /// Collects the values of items whose state is Checked, in list order, into an ArrayList
        /// and passes it to the lookup info's SetValue for the provider's field. Indeterminate and
        /// unchecked items are left out, so with nothing checked an empty list is written.
        /// </summary>
        public void OnOKButtonClick()
        {
            if (EditorProvider != null && LookupInfoProvider != null)
            {
                AXLookupInfoBase Binder = LookupInfoProvider.GetLookupInfo(false);

                if (Binder != null)
                {
                    System.Collections.ArrayList Items = new System.Collections.ArrayList();
                    foreach (CheckedListBoxItem item in this.Items)
                    {
                        if (item.CheckState == CheckState.Checked)
                        {
                            Items.Add(item.Value);
                        }
                    }

                    Binder.SetValue(EditorProvider.GetCurrentDataObject(), LookupInfoProvider.FieldName, Items);

                    SetDataSource(); // Ať je text správně ukázaný.
                }
            }
        }


        public const string CustomEditName = "AXCheckedComboBoxEdit";

        /// <summary>
        /// Set while SetDataSource runs, so a nested call made during it returns at once.
        /// </summary>
        private bool settingdatasource = false;

        /// <summary>
        /// The active editor when it is a CheckedComboBoxEdit, otherwise null; in that case
        /// SetDataSource computes the text but shows nothing.
        /// </summary>
        private CheckedComboBoxEdit edit
        {
            get
            {
                if (EditorProvider != null && EditorProvider.ActiveEditor is CheckedComboBoxEdit)
                {
                    return (CheckedComboBoxEdit)EditorProvider.ActiveEditor;
                }

                return null;
            }
        }

        /// <summary>
        /// Text comes from the checked lookup info's GetValueString when there is one. For an enum,
        /// every defined name whose bits are all set is joined with commas, and the zero name is
        /// used only for a zero value. With None=0, Read=1, Write=2, a value of 3 gives
        /// "Read,Write" and 0 gives "None". Anything else falls back to ToString. The editor is
        /// written only for non-blank text that differs from its current text, or when it has no
        /// edit value.
        /// </summary>
        public void SetDataSource()
        {
            if (settingdatasource)
            {
                return;
            }

            if (!LookupSuspended)
            {
                settingdatasource = true;

                string Text = null;
                if (Data != null)
                {
                    AXCheckedLookupInfo CheckedLookupInfo = LookupInfoProvider.GetLookupInfo(false) as AXCheckedLookupInfo;
                    if (CheckedLookupInfo != null)
                    {
                        Text = CheckedLookupInfo.GetValueString(Data);
                    }
                    else
                    {
                        if (Data is System.Enum)
                        {
                            System.Collections.Generic.List<string> textHodnoty = new System.Collections.Generic.List<string>();
                            foreach (object val in Data.GetType().GetEnumValues())
                            {
                                int currval = (int)Data;
                                int valval = (int)val;
                                if (valval == 0)
                                {
                                    if (currval == 0)
                                    {
                                        textHodnoty.Add(Data.GetType().GetEnumName(val));
                                    }
                                }
                                else if ((currval & valval) == valval)
                                {
                                    textHodnoty.Add(Data.GetType().GetEnumName(val));
                                }
                            }
                            if (textHodnoty.Count > 0)
                            {
                                Text = textHodnoty.Aggregate((x, y) => x + "," + y);
                            }

                            // The drop-down gets one row per defined enum value.
                            this.DropDownRows = (Data.GetType().GetEnumValues().Length);
                        }

                        if (Text == null)
                        {
                            Text = Data.ToString();
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(Text) && edit != null)
                    {
                        if (edit.EditValue == null || edit.Text != Text)
                        {
                            edit.SetEditValue(Text);
                        }
                    }
                }

                settingdatasource = false;
            }
        }


        public IAXActiveEditorProvider EditorProvider = null;

        static AXRepositoryItemCheckedComboBoxEdit()
        {
            Register();
        }

        public AXRepositoryItemCheckedComboBoxEdit()
        {
            this.Popup += new EventHandler(Properties_Popup);
            this.EditValueChanged += new EventHandler(AXRepositoryItemCheckedComboBoxEdit_EditValueChanged);
            this.QueryPopUp += new CancelEventHandler(AXRepositoryItemCheckedComboBoxEdit_QueryPopUp);
            this.CloseUp += new CloseUpEventHandler(AXRepositoryItemCheckedComboBoxEdit_CloseUp);
            this.UsePopupControlMinSize = true;
        }

        /// <summary>
        /// Refreshes the text before the popup opens and sizes the drop-down to the current item
        /// count; an empty list keeps the previous row count.
        /// </summary>
        private void AXRepositoryItemCheckedComboBoxEdit_QueryPopUp(object sender, CancelEventArgs e)
        {
            SetDataSource();

            if (Items.Count > 0)
            {
                DropDownRows = Items.Count;
            }
        }

        private void AXRepositoryItemCheckedComboBoxEdit_EditValueChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Each time the popup opens, its control tree is searched for the OK button and the
        /// checked list. For the two rights enum types, the item-check rule is removed and added
        /// again, so repeated popups leave a single subscription.
        /// </summary>
        private void Properties_Popup(object sender, EventArgs e)
        {
            DevExpress.Utils.Win.IPopupControl popupControl = sender as DevExpress.Utils.Win.IPopupControl;
            Control popup = popupControl?.PopupWindow;
            if (popup == null) { return; }
            _popupListBox = null;
            FindPopupControls(popup.Controls);

            if (_popupListBox != null && Data is Enum)
            {
                if (Data is Torravio.Framework.RightEnum || Data is Alvilia.Aplikace.UzivatelskePravoKUloze.PravoKUlozeEnum)
                {
                    _popupListBox.ItemCheck -= PopupListBox_RightEnumItemCheck;
                    _popupListBox.ItemCheck += PopupListBox_RightEnumItemCheck;
                }
            }

            if (_popupListBox != null && _popupListBox.ItemCount > 0)
            {
                Control capturedPopup = popup;
                var capturedList = _popupListBox;

                // Resizing is queued on the list's UI thread to run after this handler returns; it
                // is skipped if the list has emptied or the last item's rectangle is empty.
                capturedList.BeginInvoke(new Action(() =>
                {
                    if (capturedList.ItemCount == 0)
                    {
                        return;
                    }

                    Rectangle rect = capturedList.GetItemRectangle(capturedList.ItemCount - 1);
                    if (rect.IsEmpty)
                    {
                        return;
                    }

                    // chrome is the part of the popup outside the list. If the last item ends at
                    // 120 with 30 of chrome, the popup becomes 152 high and the list 122. The
                    // popup never exceeds 300, so a last item ending at 400 gives 300 and 270.
                    int chrome = capturedPopup.Height - capturedList.Height;
                    int desiredHeight = Math.Min(rect.Bottom + 2 + chrome, 300);
                    
                    capturedPopup.Height = desiredHeight;
                    capturedList.Height = desiredHeight - chrome;
                }));
            }
        }

        /// <summary>
        /// Drops the rights rule and the list reference when the popup closes; the OK button
        /// handler stays attached.
        /// </summary>
        private void AXRepositoryItemCheckedComboBoxEdit_CloseUp(object sender, CloseUpEventArgs e)
        {
            if (_popupListBox != null)
            {
                _popupListBox.ItemCheck -= PopupListBox_RightEnumItemCheck;
                _popupListBox = null;
            }
        }

        /// <summary>
        /// Searches depth-first; a later match replaces an earlier one, so the last OK button and
        /// last checked list found are kept.
        /// </summary>
        private void FindPopupControls(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                if (c.Text == "&OK" || c.Text == "OK")
                    OKButton = c;
                if (c is CheckedListBoxControl lb)
                    _popupListBox = lb;
                FindPopupControls(c.Controls);
            }
        }

        /// <summary>
        /// Keeps the rights checkboxes consistent. Checking the zero value unchecks all others, and
        /// checking the highest value checks all others except the zero value. Checking any other
        /// value unchecks the zero value, and unchecking it unchecks the highest value. Unchecking
        /// the zero or highest value changes nothing else.
        /// </summary>
        private void PopupListBox_RightEnumItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            var list = (CheckedListBoxControl)sender;
            Type enumType = (Data as Enum)?.GetType();
            if (enumType == null)
            {
                return;
            }

            bool checkedIsNothing = IsNothingRightValue(enumType, ((ListBoxItem)list.Items[e.Index]).Value);
            bool checkedIsAll = IsAllRightValue(enumType, ((ListBoxItem)list.Items[e.Index]).Value);
            // Detached during the loops so the programmatic state changes below do not run this
            // rule again; reattached at the end.
            list.ItemCheck -= PopupListBox_RightEnumItemCheck;

            if (e.State == CheckState.Checked)
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    if (i == e.Index)
                    {
                        continue;
                    }

                    if (checkedIsNothing)
                    {
                        list.SetItemCheckState(i, CheckState.Unchecked);
                    }
                    else if (checkedIsAll)
                    {
                        list.SetItemCheckState(i, IsNothingRightValue(enumType, ((ListBoxItem)list.Items[i]).Value) ? CheckState.Unchecked : CheckState.Checked);
                    }
                    else if (IsNothingRightValue(enumType, ((ListBoxItem)list.Items[i]).Value))
                    {
                        list.SetItemCheckState(i, CheckState.Unchecked);
                    }
                }
            }
            else if (e.State == CheckState.Unchecked && !checkedIsNothing && !checkedIsAll)
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    if (i != e.Index && IsAllRightValue(enumType, ((ListBoxItem)list.Items[i]).Value))
                    {
                        list.SetItemCheckState(i, CheckState.Unchecked);
                    }
                }
            }

            list.ItemCheck += PopupListBox_RightEnumItemCheck;
        }

        /// <summary>
        /// Returns the first defined value equal to zero, or null, in which case no item counts as
        /// the zero value.
        /// </summary>
        private static object GetZeroEnumValue(Type enumType)
        {
            foreach (object val in Enum.GetValues(enumType))
            {
                if (Convert.ToInt64(val) == 0)
                {
                    return val;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the numerically largest defined value, for example 7 from 0, 1, 2, 4 and 7; null
        /// for an enum with no values.
        /// </summary>
        private static object GetAllEnumValue(Type enumType)
        {
            object allValue = null;
            long allValueNumber = long.MinValue;
            foreach (object val in Enum.GetValues(enumType))
            {
                long number = Convert.ToInt64(val);
                if (allValue == null || number > allValueNumber)
                {
                    allValue = val;
                    allValueNumber = number;
                }
            }

            return allValue;
        }

        /// <summary>
        /// Matches an item value against an enum value when the item holds the enum itself, its int
        /// number, or its name compared ignoring case. A null on either side never matches.
        /// </summary>
        private static bool JeHodnotaEnumu(Type enumType, object value, object enumValue)
        {
            if (value == null || enumValue == null)
            {
                return false;
            }

            if (enumType.IsInstanceOfType(value))
            {
                return value.Equals(enumValue);
            }

            if (value is int intValue)
            {
                return intValue == Convert.ToInt32(enumValue);
            }

            return value is string textValue && string.Equals(textValue, Enum.GetName(enumType, enumValue), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNothingRightValue(Type enumType, object value)
        {
            return JeHodnotaEnumu(enumType, value, GetZeroEnumValue(enumType));
        }

        private static bool IsAllRightValue(Type enumType, object value)
        {
            return JeHodnotaEnumu(enumType, value, GetAllEnumValue(enumType));
        }

        private void c_Click(object sender, EventArgs e)
        {
            OnOKButtonClick();
        }

        public override string EditorTypeName
        {
            get
            {
                return CustomEditName;
            }
        }

        /// <summary>
        /// Adds an entry pairing the editor name with AXCheckedComboBoxEdit as the control and this
        /// class as its settings, drawn by the button edit painter with popup container view info.
        /// Both EditorTypeName overrides return this name, which links the pair.
        /// </summary>
        public static void Register()
        {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName,
                typeof(AXCheckedComboBoxEdit), typeof(AXRepositoryItemCheckedComboBoxEdit),
                typeof(PopupContainerEditViewInfo), new ButtonEditPainter(), true, null,
                typeof(DevExpress.Accessibility.ButtonEditAccessible)));
        }
    }
}
