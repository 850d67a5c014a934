/*
 * Layout item that ties a DevExpress layout cell to an AXControl held in DataField. Assigning
 * DataField subscribes to the field's change events and, if the item counts as visible, builds the
 * editor through SupervisorWin.GetControl, asks it to load data and sets the caption. Otherwise
 * the editor is built later, on Showing, and loads data on Shown once the pane container is shown.
 * Field changes pass through _DataField_PropertyChanged, which updates the name, font, color,
 * caption, Enabled and read-only state. While the owning LayoutKlasik serializes, Control and
 * ControlName return null and IsVisible returns plain Visible, so the saved layout does not refer
 * to the generated editors.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using DevExpress.Data.Filtering;
using DevExpress.Diagram.Core;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using DevExpress.XtraPrinting.Native;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXLayoutItemControl : LayoutControlItem
    {
        /// <summary>
        /// GetLayoutItemName puts this prefix before the field name, so a field named "Price" gives
        /// the item name "AXItemForPrice". The field is static and writable, so a change applies to
        /// names built after it.
        /// </summary>
        public static string NamePrefix = "AXItemFor";
        private bool _MyVisible;
        private Color? _TextColor;
        private bool _NoBinding;
        private TextSizeEnum _TextSize;
        private FontStyle _Bold;
        private bool _ReadOnly;
        private bool _AlwaysEditable;
        /// <summary>
        /// True only while SetCaptionControlText runs, so that TextChanged does not copy the
        /// computed caption back into DataField.Caption.
        /// </summary>
        private bool _SettingCaptionText;
        public bool test = false;

        // Summary:
        //     Initializes a new instance of the AXLayoutItemControl class.
        public AXLayoutItemControl()
        {
            this.Init();
        }


        protected override void UpdateVisibility()
        {

            base.UpdateVisibility();
        }

        /// <summary>
        /// With no hosted control the minimum is an empty 0x0 size. An AXRichTextControlWin is
        /// given a fixed minimum height of 100 and keeps the base width. The setter passes to the
        /// base, so for those two cases the getter returns something other than what was set.
        /// </summary>
        public override Size MinSize { 
            get {
                if (this.Control == null)
                {
                    return new Size();
                }

                int height = base.MinSize.Height;
                int width = base.MinSize.Width;

                if (this.Control is AXRichTextControlWin)
                {
                    height = 100;
                }

                return new Size { Height = height, Width = width };
            }

        set { base.MinSize = value; }
        }

        /// <summary>
        /// Empty size for both minimum and maximum while no control is hosted. Otherwise the base
        /// calculation is used.
        /// </summary>
        protected override Size CalcDefaultMinMaxSize(bool getMin)
        {
            if (this.Control == null)
            {
                return new Size();
            }
            return base.CalcDefaultMinMaxSize(getMin);
        }

        public override string CustomizationFormText
        {
            // Shows the field's caption when a DataField exists and GetCaption returns non-null,
            // and falls back to the stored text otherwise.
            get { return DataField?.GetCaption() ?? base.CustomizationFormText; }
            set { base.CustomizationFormText = value; }
        }

        public LayoutKlasik AXLayout
        {
            // Null when the item has no owner or its owner is not a LayoutKlasik. Most members
            // below check for null before using it.
            get { return Owner as LayoutKlasik; }
        }

        /// <summary>
        /// Every constructor calls this. The Showing handler creates the editor, Shown loads its
        /// data, and TextChanged writes caption edits back to the field.
        /// </summary>
        private void Init()
        {
            this.Shown += new EventHandler(AXLayoutItemControl_Shown);
            this.Showing += new EventHandler(AXLayoutItemControl_Showing);
            this.TextChanged += AXLayoutItemControl_TextChanged;

        }


        /// <summary>
        /// Edits to the item caption flow back to the field, but only while the item is visible, so
        /// hidden items cannot overwrite field captions; the text the item shows for the field is not written back.
        /// </summary>
        private void AXLayoutItemControl_TextChanged(object sender, EventArgs e)
        {
            if (DataField != null&&Visible&&!_SettingCaptionText)
            {
                DataField.Caption = Text;
            }
        }
        private void AXLayoutItemControl_Showing(object sender, EventArgs e)
        {
            SetControl();
        }

        /// <summary>
        /// Does nothing unless there is no control yet, the owner is a LayoutKlasik and a field is
        /// bound. The platform supervisor is cast to SupervisorWin, so the cast throws if it is
        /// another type. A null result from GetControl leaves the item empty.
        /// </summary>
        public void SetControl()
        {
            if (Control == null && AXLayout != null && DataField != null)
            {
                Control c = ((SupervisorWin)(SupervisorCore.PlatformSuperVisor)).GetControl(DataField, this);

                if (c != null)
                {
                    // A fresh GUID name keeps the new control from clashing with others in
                    // AXLayout.Controls. ResetControl later renames it to DataField.Name.
                    c.Name = Guid.NewGuid().ToString();
                    AXLayout.Controls.Add(c);
                    // Assigning Control goes through the overridden setter below, which hooks
                    // VisibleChanged and Click and calls SetControlBindings.
                    Control = c;

                    if (c is IAXControl ic)
                    {
                        ic.LayoutItem = this;
                    }

                    // Editors move focus to the next control on Enter, toggle their border on
                    // focus, and draw a focused border in the "Highlight" color.
                    if (c is BaseEdit be)
                    {
                        be.EnterMoveNextControl = true;
                        be.Enter += Be_Enter;
                        be.Leave += Be_Leave;

                        be.Properties.AppearanceFocused.BorderColor = Supervisor.GetColorByName("Highlight");
                    }
                }
            }
        }

        /// <summary>
        /// Undoes Be_Enter: with a Standard-category skin, a TextEdit gets its default border back.
        /// Other skins and non-TextEdit editors are left alone.
        /// </summary>
        private void Be_Leave(object sender, EventArgs e)
        {

            if (SkinCollectionHelper.GetSkinCategory(DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName) == SkinCategory.Standard)
            {
                TextEdit s = sender as TextEdit;
                if (s != null)
                {
                    s.BorderStyle = BorderStyles.Default;
                }
            }
        }

        /// <summary>
        /// With a Standard-category skin, a focused TextEdit gets a Simple border, but only on an
        /// edit form whose DataSpace is Editable. In every other case the border is left as it is.
        /// </summary>
        private void Be_Enter(object sender, EventArgs e)
        {
            if (SkinCollectionHelper.GetSkinCategory(DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName) == SkinCategory.Standard)
            {
                TextEdit s = sender as TextEdit;
                if (s != null)
                {
                    if (AXLayout?.AXSite.IsEditForm == true)
                    {
                        if (AXLayout?.AXSite?.DataSpace?.Editable == true)
                        {
                            s.BorderStyle = BorderStyles.Simple;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls AfterShown on the editor only when the owner is a LayoutKlasik, its site has
        /// DataLoadingEnabled, the item is Visible and the control implements IAXControl. If any
        /// check fails, nothing is loaded by this call.
        /// </summary>
        public void SetControlDataSource()
        {

            if (AXLayout != null && AXLayout.AXSite.DataLoadingEnabled && Visible && Control is IAXControl)
            {
                ((IAXControl)Control).AfterShown();
            }
        }

        /// <summary>
        /// The empty override skips applying caption text from a restored layout. The caption comes
        /// from the field through SetCaptionControlText instead.
        /// </summary>
        protected override void XtraDeserializeText(XtraEventArgs e)
        {
        }

        private void AXLayoutItemControl_Shown(object sender, EventArgs e)
        {

            // Data is pushed only once the pane container reports IsShown. If it is not shown yet,
            // this Shown event loads nothing.
            if (AXLayout != null && AXLayout.PaneContainer != null && AXLayout.PaneContainer.IsShown)
            {
                SetControlDataSource();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Setting DataField to null goes through its setter, which removes the handlers this
            // item added to the old field.
            if (disposing)
            {
                this.Shown -= new EventHandler(AXLayoutItemControl_Shown);
                this.Showing-= new EventHandler(AXLayoutItemControl_Showing);

                DataField = null;
            }

            base.Dispose(disposing);
        }

        private AXControl _DataField;
        public AXControl DataField
        {
            get
            {
                return _DataField;
            }
            set
            {
                // Assigning the same field again returns here, so its handlers are never
                // subscribed twice.
                if (_DataField == value)
                    return;

                if (_DataField != null)
                {
                    _DataField.ObjectChanged -= _DataField_PropertyChanged;
                }

                // At this point _DataField is still the old field, so these lines remove the
                // caption-specific handlers from the outgoing field.
                if (_DataField is AXCaptionDataField)
                {
                    (_DataField as AXDataComponent).DataChanged -= value_DataChanged;
                    (_DataField as AXDataComponent).DataPropertyChanged -= _DataField_DataPropertyChanged;
                }

                _DataField = value;

                if (value != null)
                {
                    value.LoadIfNeeded();
                    var ts = this.TextVisible;
                    // IsVisible is read after the new field is stored, so the new field's Visible
                    // and Invisible flags decide whether the editor is built right away.
                    if (IsVisible)
                    {
                        SetControl();
                        SetControlDataSource();
                        SetCaptionControlText();
                        if (DataField.IsLoaded)
                        {
                            // A field that is already loaded gets a replayed Load notification, so
                            // it goes through the same setup (font, color, caption, ResetControl)
                            // as a field that loads later.
                            _DataField_PropertyChanged(this, new IAXObjectChangedEventArgs( value, IAXObjectChangedReasonEnum.Load));
                        }
                    }

                    // Subscribing after the initial setup means the replayed Load above is not
                    // followed by a duplicate from the field's own event.
                    _DataField.ObjectChanged += _DataField_PropertyChanged;

                    // Caption fields also refresh their text on DataChanged and
                    // DataPropertyChanged. AutoSize alignment lets the label width follow the
                    // caption.
                    if (_DataField is AXCaptionDataField)
                    {
                        (_DataField as AXDataComponent).DataChanged += value_DataChanged;
                        (_DataField as AXDataComponent).DataPropertyChanged += _DataField_DataPropertyChanged;
                        TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
                        SetCaptionControlText();
                    }
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                // While the layout serializes, only the item's own Visible counts.
                if (DataField != null && Owner as LayoutKlasik != null && (Owner as LayoutKlasik).IsSerializing)
                {
                    return Visible;
                }

                // With a field, Invisible overrides everything. For example, item hidden, field
                // Visible true and Invisible false gives true, while Invisible true gives false
                // whatever else is set. Without a field, the value stored by the setter is
                // returned; that stored value is used only in the no-field case.
                return DataField != null ? (Visible ||DataField.Visible) && !DataField.Invisible : _MyVisible;
            }
            set
            {
                _MyVisible = value;
            }
        }

        private void _DataField_DataPropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            SetCaptionControlText();
        }

        private void SetCaptionControlText()
        {
            // The flag brackets every Text assignment below so that TextChanged ignores these
            // writes.
            _SettingCaptionText = true;
            if (DataField is AXCaptionDataField)
            {
                // A caption field whose caption is blank shows a fixed placeholder caption instead
                // of an empty label.
                if (string.IsNullOrWhiteSpace(DataField.GetCaption()))
                {
                    this.Text = "Název";
                }
                else
                {
                    this.Text = ConvertToAXLetterStyle(DataField.GetCaption(), DataField.LetterStyle);
                }
            }
            else if (DataField is AXCheckBoxControl && ((AXCheckBoxControl)DataField).ShowLabel)
            {
                // A check box that has ShowLabel gets a single space, so the layout caption shows
                // nothing while the text stays non-empty.
                this.Text = " ";
            }
            else
            {
                this.Text = ConvertToAXLetterStyle(DataField.GetCaption(), DataField.LetterStyle);
            }
            _SettingCaptionText = false;
        }


        /// <summary>
        /// Default returns the text unchanged. Lower and Upper use current-culture casing and pass
        /// null through, so "order date" in Upper gives "ORDER DATE". FirstUpper calls the
        /// ToFirstUpper extension. An undefined enum value gives null.
        /// </summary>
        private string ConvertToAXLetterStyle(string text, AXControl.AXLetterStyle style)
        {
            switch (style)
            {
                case AXControl.AXLetterStyle.Default:
                    return text;
                case AXControl.AXLetterStyle.Lower:
                    return text?.ToLower();
                case AXControl.AXLetterStyle.Upper:
                    return text?.ToUpper();
                case AXControl.AXLetterStyle.FirstUpper:
                    return text.ToFirstUpper();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Data changes on a caption field can change both its caption and its read-only state, so
        /// both are refreshed.
        /// </summary>
        private void value_DataChanged(object sender, EventArgs e)
        {
            SetCaptionControlText();
            UpdateControlReadonlyStatus(DefaultBoolean.Default);
        }

        public static string GetLayoutItemName(AXControl control)
        {
            return NamePrefix + control.Name;
        }


        private void _DataField_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // The first block handles resets and every property except ReadOnly, and only when the
            // layout is not busy. Each IsResetOrPropertyName check matches either a reset or that
            // one property, so a reset refreshes all of them.
            if (e.IsReset || !e.IsPropertyChanged("ReadOnly"))
            {
                if (!AXLayout.IsBusy)
                {
                    if (e.IsResetOrPropertyName("Name"))
                    {
                        Name = GetLayoutItemName(DataField);
                    }

                    if (e.IsResetOrPropertyName("FontStyle"))
                    {
                        TextStyle = DataField.FontStyle;
                    }

                    if (e.IsResetOrPropertyName("TextSize"))
                    {
                        MyTextSize = DataField.TextSize;
                    }

                    if (e.IsResetOrPropertyName("CaptionColor"))
                    {
                        // The color is applied only when a color name is set. A name cleared to
                        // blank leaves the previous TextColor in place.
                        if (!String.IsNullOrWhiteSpace(DataField.CaptionColorName))
                        {
                            TextColor = DataField.CaptionColor;
                        }
                    }

                    if (e.IsResetOrPropertyName("Visible", "Caption", "LetterStyle"))
                    {
                        SetCaptionControlText();
                    }

                    // A Load ends here after ResetControl, so neither the CustomizationFormText
                    // update nor the read-only step at the end runs for it.
                    if (e.Reason == IAXObjectChangedReasonEnum.Load)
                    {
                        ResetControl();
                        return;
                    }

                    // An Enabled state change only copies Enabled to the editor and returns, which
                    // also skips the read-only step.
                    if (e.Reason == IAXObjectChangedReasonEnum.State && e.PropertyName == "Enabled")
                    {
                        if (Control!=null)
                            Control.Enabled = DataField.Enabled;
                        return;
                    }

                    if (e.IsResetOrPropertyName("Caption"))
                    {
                        CustomizationFormText= DataField.Caption;
                    }
                }
            }

            // The read-only step runs for a reset or a ReadOnly change, even while the layout is
            // busy, as long as no earlier return was taken.
            if (e.IsResetOrPropertyName("ReadOnly") && Control is IAXReadOnly)
            {
                UpdateControlReadonlyStatus(DefaultBoolean.Default);
            }
        }


        /// <summary>
        /// Both constructors below wire the same handlers through Init as the parameterless one
        /// does.
        /// </summary>
        public AXLayoutItemControl(LayoutControl layoutControl, Control control) : base(layoutControl, control)
        {
            Init();
        }

        public AXLayoutItemControl(LayoutControlGroup parent) : base(parent, false)
        {
            Init();
        }

        public void UpdateReadOnly()
        {
            this.UpdateControlReadonlyStatus(DefaultBoolean.Default);
        }

        public void UpdateAppearance2()
        {
            var control = this.Control as IAXAppearanceCapable;
            if (control != null)
            {
                control.UpdateAppearance();
            }
        }


        /// <summary>
        /// A focused editor first gets its Enter border styling applied again. Nothing else happens
        /// while the form container is disposing. A value from the site's GuessReadOnly wins over
        /// everything, AlwaysEditable included.
        /// </summary>
        protected override void UpdateControlReadonlyStatus(DevExpress.Utils.DefaultBoolean status)
        {
            var control = this.Control as BaseEdit;
            if(control!=null&&control.Focused)
            {
                Be_Enter(this.Control, new EventArgs());
            }

            if (AXLayout.PaneContainer.FormContainer.IsDisposing)
            {
                return;
            }

            if (AXLayout.AXSite.GuessReadOnly().HasValue)
            {
                if (this.Control is IAXReadOnly)
                {
                    (this.Control as IAXReadOnly).ReadOnly = AXLayout.AXSite.GuessReadOnly().Value;
                }
            }
            else
            {
                //pokud ucvi je schovaný pak nenastavovat readonly protože control neexisuje
                var parent = this.Parent; //this is AXLayoutItem
                // The walk stops at the first ancestor that sits in a tabbed group. If that
                // ancestor is not the group's selected page, the method returns and the control's
                // read-only state stays as it was.
                while (parent != null && !parent.IsInTabbedGroup)
                {
                    parent = parent.Parent; //this is AXTabbedControlGroup/AXTabPage/control
                } //this is AXTabbedControlGroup
                if (parent != null && parent.IsInTabbedGroup)
                {
                    if (parent.ParentTabbedGroup.SelectedTabPage != parent)
                        return;
                }

                if (this.Control is IAXReadOnly)
                {
                    // AlwaysEditable forces editing. Otherwise read-only follows the field, or
                    // false without one, but only while no customization form is open. During
                    // customization the current state is kept.
                    if (AlwaysEditable)
                    {
                        (this.Control as IAXReadOnly).ReadOnly = false;
                    }
                    else if (AXLayout == null || AXLayout.CustomizationForm == null)
                    {
                        (this.Control as IAXReadOnly).ReadOnly = DataField != null ? DataField.ReadOnly : false;
                    }
                }
            }
        }

        /// <summary>
        /// Read only by UpdateControlReadonlyStatus. Changing it does not update the editor by
        /// itself, so call UpdateReadOnly afterwards.
        /// </summary>
        public bool AlwaysEditable
        {
            get
            {
                return _AlwaysEditable;
            }
            set
            {
                _AlwaysEditable = value;
            }
        }

        /// <summary>
        /// The backing field holds the whole FontStyle, not just bold. Like TextColor and
        /// MyTextSize below, the setter returns early when the value is unchanged and otherwise
        /// rebuilds fonts and colors through UpravText.
        /// </summary>
        public FontStyle TextStyle
        {
            get { return _Bold; }
            set
            {
                if (_Bold == value)
                {
                    return;
                }

                _Bold = value;
                UpravText();
            }
        }

        public Color? TextColor
        {
            get { return _TextColor; }
            set
            {
                if (_TextColor == value)
                {
                    return;
                }

                _TextColor = value;
                UpravText();
            }
        }

        public TextSizeEnum MyTextSize
        {
            get { return _TextSize; }
            set
            {
                if (_TextSize == value)
                {
                    return;
                }

                _TextSize = value;
                UpravText();
            }
        }


        public override string ControlName
        {
            get
            {
                // Returning null while serializing keeps the generated control's name out of the
                // saved layout. SetControlBindings also relies on this null to skip its reset.
                if (DataField != null && Owner as LayoutKlasik != null && (Owner as LayoutKlasik).IsSerializing)
                {
                    return null;
                }

                return base.ControlName;
            }

            set { base.ControlName = value; }
        }

        public override Control Control
        {
            get
            {
                if (DataField != null && Owner as LayoutKlasik != null && (Owner as LayoutKlasik).IsSerializing)
                {
                    return null;
                }
                return base.Control;
            }
            set
            {
                // Without a field, the base always takes the value, null included. With a field, a
                // null assignment is ignored and the current control stays.
                if (DataField == null)
                {
                    base.Control = value;
                }

                if (value != null)
                {
                    base.Control=value;

                    // _Control tracks the control whose handlers are hooked. Reassigning the same
                    // control stops here, so handlers are not doubled and bindings are not reset
                    // again.
                    if (_Control == value)
                    {
                        return;
                    }

                    if (_Control != null)
                    {
                        _Control.VisibleChanged -= new EventHandler(Control_VisibleChanged);
                        _Control.Click-= new EventHandler(control_Click);
                    }

                    _Control = value;

                    if (_Control != null)
                    {
                        // Handlers move from the old control to the new one, and
                        // SetControlBindings syncs the new control with the field.
                        SetControlBindings();
                        _Control.VisibleChanged += new EventHandler(Control_VisibleChanged);
                        _Control.Click += new EventHandler(control_Click);
                    }
                }
            }
        }

        /// <summary>
        /// A SimpleButton is disabled while DataField.Click runs. Afterwards it takes the field's
        /// Enabled value, read again at that point, or its earlier state when there is no field.
        /// </summary>
        void control_Click(object sender, EventArgs e)
        {
            bool oldenabled = true;
            var sb = sender as SimpleButton;
            if (sb != null)
            {
                oldenabled = sb.Enabled;
                sb.Enabled = false;
            }
            var dataField = DataField;
            if (dataField != null)
            {
                dataField.Click();
            }
            var sb2 = sender as SimpleButton;
            if (sb2 != null)
            {
                sb2.Enabled = DataField?.Enabled ?? oldenabled;
            }
        }

        private Control _Control;

        /// <summary>
        /// Acts only when forced or when the item counts as visible. A missing control is created,
        /// and if creation fails the method returns. A newly created control is made visible, its
        /// field is marked Visible, and when forced the field is loaded too.
        /// </summary>
        public void ResetControl(bool force = false)
        {
            if (force || IsVisible)
            {
                if (this.Control == null)
                {
                    SetControl();

                    if (this.Control == null)
                    {
                        return;
                    }
                    else
                    {
                        if (force)
                        {
                            DataField?.LoadIfNeeded();
                        }
                        this.Control.Visible = true;
                        DataField.Visible = true;
                    }
                }

                // Copies Enabled to the editor, ReadOnly to this item's own flag and the field
                // name to the control, replacing the GUID set in SetControl.
                if (this.Control != null && DataField != null)
                {
                    this.Control.Enabled = DataField.Enabled;
                    ReadOnly = DataField.ReadOnly;
                    this.Control.Name = DataField.Name;
                }
            }
        }

        public void SetControlBindings()
        {
            if (ControlName != null)
            {
                ResetControl();
            }
        }

        /// <summary>
        /// The field is loaded before its Visible flag is set when the control becomes visible. The
        /// flag is mirrored in both directions of the change.
        /// </summary>
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            if (DataField != null && Control != null)
            {
                if (Control.Visible)
                {
                    DataField.LoadIfNeeded(); //to je kvuli fonu tak to tady nechat. kvuli bold pravdepodobne
                }
                DataField.Visible = Control.Visible;
            }
        }

        /// <summary>
        /// The font keeps the default family and adds MyTextSize's numeric value to the size, with
        /// TextStyle as the style. If the default is 8.25 and the enum's value is 2, the result is
        /// 10.25. When TextColor is null, colors set earlier remain.
        /// </summary>
        public void UpravText()
        {
            Font defaultFont = AppearanceObject.DefaultFont;
            this.AppearanceItemCaption.Options.UseFont = true;
            Font newDefaultfont = new Font(defaultFont.FontFamily, defaultFont.Size + (long)MyTextSize, TextStyle);

            if (TextColor.HasValue)
            {
                this.AppearanceItemCaption.ForeColor = TextColor.Value;
            }

            if (Control is BaseEdit)
            {
                BaseEdit be = (BaseEdit)Control;
                be.Properties.Appearance.Font = newDefaultfont;
                be.Properties.Appearance.Options.UseFont = true;
                if (TextColor.HasValue)
                {
                    be.Properties.Appearance.ForeColor = TextColor.Value;
                    be.Properties.Appearance.Options.UseForeColor = true;
                }
            }

            // PopupBaseEdit is also a BaseEdit, so a popup editor gets both its main appearance
            // above and its drop-down appearance here.
            if (Control is PopupBaseEdit)
            {
                PopupBaseEdit pbe = (PopupBaseEdit)Control;
                pbe.Properties.AppearanceDropDown.Font = newDefaultfont;
                pbe.Properties.AppearanceDropDown.Options.UseFont = true;
                if (TextColor.HasValue)
                {
                    pbe.Properties.AppearanceDropDown.ForeColor = TextColor.Value;
                    pbe.Properties.AppearanceDropDown.Options.UseForeColor = true;
                }
            }

            if (Control is SimpleButton)
            {
                SimpleButton sb = (SimpleButton)Control;
                sb.Appearance.Font = newDefaultfont;
                sb.Appearance.Options.UseFont = true;
                if (TextColor.HasValue)
                {
                    sb.Appearance.ForeColor = TextColor.Value;
                    sb.Appearance.Options.UseForeColor = true;
                }
            }

            if (Control is LabelControl)
            {
                LabelControl sb = (LabelControl)Control;
                sb.Appearance.Font = newDefaultfont;
                sb.Appearance.Options.UseFont = true;
                if (TextColor.HasValue)
                {
                    sb.Appearance.ForeColor = TextColor.Value;
                    sb.Appearance.Options.UseForeColor = true;
                }
            }
        }

        public bool NoBinding
        {
            get
            {
                return _NoBinding;
            }
            set
            {
                _NoBinding = value;
            }
        }

        /// <summary>
        /// This item's own flag, set by ResetControl from the field. The editor's read-only state
        /// is set separately through IAXReadOnly.
        /// </summary>
        public bool ReadOnly {
            get {
                return _ReadOnly;
            }
            set {
                _ReadOnly = value;
            }
        }
    }
}
