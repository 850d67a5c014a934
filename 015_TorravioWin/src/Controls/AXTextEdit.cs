/*
 * Binds a DevExpress ButtonEdit to an AXTextDataField component. The AXComponent setter creates an
 * AXBaseEditBinder and handles ObjectChanged by rebuilding the null text, hyperlink buttons,
 * underline and input masks. EditValue writes made between BeginDataUpdate and EndDataUpdate are
 * held, and only the last one is applied at the end. The shared Keyboard events and the mouse
 * position drive a hand cursor and Ctrl+click link opening over hypertext. ParseEditValue
 * normalizes MinValue dates and HTML strings and colors the box from BackgroundColor. Phone masks
 * switch pattern whenever a '+' appears in the value.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.Drawing;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Win.Interfaces;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXTextEdit : ButtonEdit, IAXReadOnly, IAXControl ,IAXAppearanceCapable
    {
        private Torravio.Framework.Application.AXDataComponent _XComponent;
        private AXBinder _Binder;
        /// <summary>
        /// True between BeginDataUpdate and EndDataUpdate. While it is set, seteditvalue buffers
        /// values instead of writing them to the base editor.
        /// </summary>
        private bool isupdating;
        /// <summary>
        /// Marks that ValueToBeSetAfterUpdated holds a buffered value, so a buffered null can be
        /// told apart from no write at all.
        /// </summary>
        private bool haspendingvalue;
        /// <summary>
        /// Maps the component's info type to a skin fill color with white text. Neutral calls the
        /// control's reset methods. Any other value, or a component that is not an AXControl,
        /// leaves the appearance as it is.
        /// </summary>
        public void UpdateAppearance()
        {
            if (AXComponent is AXControl axr)
            {
                switch (axr.GetInfoType())
                {
                    case AXForm.AXInfoEnumType.Danger:
                        Properties.Appearance.BackColor = Color.FromArgb(DevExpress.LookAndFeel.DXSkinColors.FillColors.Danger.ToArgb());
                        Properties.Appearance.ForeColor = Color.White;
                        break;
                    case AXForm.AXInfoEnumType.Warning:
                        Properties.Appearance.BackColor = Color.FromArgb(DevExpress.LookAndFeel.DXSkinColors.FillColors.Warning.ToArgb());
                        Properties.Appearance.ForeColor = Color.White;
                        break;
                    case AXForm.AXInfoEnumType.Question:
                        Properties.Appearance.BackColor = Color.FromArgb(DevExpress.LookAndFeel.DXSkinColors.FillColors.Question.ToArgb());
                        Properties.Appearance.ForeColor = Color.White;
                        break;
                    case AXForm.AXInfoEnumType.Success:
                        Properties.Appearance.BackColor = Color.FromArgb(DevExpress.LookAndFeel.DXSkinColors.FillColors.Success.ToArgb());
                        Properties.Appearance.ForeColor = Color.White;
                        break;
                    case AXForm.AXInfoEnumType.Neutral:
                        ResetBackColor();
                        ResetForeColor();
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// This field is use when updating.
        /// </summary>
        public object ValueToBeSetAfterUpdated
        {
            get;
            private set;
        }
        public void BeginDataUpdate()
        {
            isupdating = true;
        }
        public void EndDataUpdate()
        {
            // The flag is cleared before the assignment, otherwise the setter would capture the
            // value again. If nothing was set during the update, nothing is applied.
            isupdating = false;
            if (haspendingvalue)
            {
                haspendingvalue = false;
                EditValue = ValueToBeSetAfterUpdated;
            }
        }
        public override object EditValue
        {
            get => base.EditValue;
            set => seteditvalue(value);
        }
        /// <summary>
        /// Example: BeginDataUpdate, then EditValue = "a", then EditValue = "b", then
        /// EndDataUpdate. The editor receives only "b", once. Reads of EditValue during the update
        /// still return the old base value.
        /// </summary>
        private void seteditvalue(object value)
        {
            if (isupdating)
            {
                ValueToBeSetAfterUpdated = value;
                haspendingvalue = true;
                return;
            }
            base.EditValue = value;
        }

        /// <summary>
        /// Intercepts left clicks on the inner mask box. A Ctrl+click over hypertext opens the
        /// link. The first click into an unfocused box focuses it and selects all the text.
        /// Returning true consumes the message, so the base editor does not handle that click.
        /// </summary>
        protected override bool OnMaskBoxPreWndProc(ref System.Windows.Forms.Message msg)
        {
            if (msg.Msg == (int)Keyboard.MouseMessages.WM_LBUTTONDOWN)
            {
                if (IsOverHyperlinkWithControlPressed)
                {
                    TextControl.OpenLink();
                    return true;
                }

                if (MaskBox.Focused == false)
                {
                    MaskBox.Focus();

                    SelectAll();

                    return true;
                }
            }

            return base.OnMaskBoxPreWndProc(ref msg);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ToolTipController != null)
                {
                    ToolTipController.GetActiveObjectInfo -= ToolTipController_GetActiveObjectInfo;
                }

                // Keyboard comes from the static SupervisorCore import. Without removing the
                // handlers attached in the constructor, it would keep calling into a disposed
                // editor.
                Keyboard.KeyDown -= Keyboard_KeyPressed;
                Keyboard.KeyUp -= Keyboard_KeyUp;
            }

            base.Dispose(disposing);
        }

        public AXLayoutItemControl LayoutItem
        {
            get; set;
        }
        public AXBinder Binder
        {
            get { return _Binder; }
            set { _Binder = value; }
        }
        public virtual void AfterShown()
        {
            IsShown = true;
        }
        public bool IsShown
        {
            get;
            set;
        }
        public AXDataComponent AXComponent
        {
            get
            {
                return _XComponent;
            }
            set
            {
                // Reassigning the same component does nothing, which avoids a second ObjectChanged
                // subscription.
                if (_XComponent == value)
                {
                    return;
                }
                _XComponent = value;
                // A null component drops the binder but leaves the current masks, buttons and
                // appearance as they are.
                if (value == null)
                {
                    Binder = null;
                    return;
                }
                Binder = new AXBaseEditBinder(this, value);
                // An already loaded component gets a synthetic Loaded event through the same
                // handler, so its settings are applied now. The subscription below only catches
                // later changes.
                if (value.IsLoaded)
                {
                    value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Loaded));
                }
                value.ObjectChanged += value_PropertyChanged;
            }
        }

        /// <summary>
        /// Each block runs only when the event is a reset or names one of the listed properties, so
        /// a single property change rebuilds just the matching part. The cast requires the
        /// component to be an AXTextDataField.
        /// </summary>
        private void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (AXComponent != null)
            {
                var ax = (AXTextDataField)AXComponent;
                if (e.IsResetOrPropertyName("NullText"))
                {
                    Properties.NullText = ax.NullText;
                }
                if (e.IsResetOrPropertyName("IsHyperlink", "HyperlinkType", "HyperlinkText"))
                {

                    // Buttons are rebuilt from scratch, which also removes the Delete button that
                    // ApplyMask adds for nullable types. When IsHyperlink is false, the editor
                    // ends up with no buttons.
                    Properties.Buttons.Clear();
                    if (ax.IsHyperlink)
                    {
                        var x = new EditorButton();
                        Properties.Buttons.Add(x);
                        // Text and Image both get the Plus kind here, and the checks below then
                        // give them a caption or an SVG image. An unlisted type keeps the new
                        // button's default kind.
                        switch (ax.HyperlinkType)
                        {
                            case AXTextDataField.HyperlinkButtonTypeEnum.Dots:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Search:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Search;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Text:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Plus;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Image:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Plus;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Up:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Up;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Down:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Down;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Left:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Left;
                                break;
                            case AXTextDataField.HyperlinkButtonTypeEnum.Right:
                                x.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Right;
                                break;
                        }
                        if (ax.HyperlinkType == AXTextDataField.HyperlinkButtonTypeEnum.Text)
                        {
                            x.Image = null;
                            x.Caption = ax.HyperlinkText.Translate();
                            // The literal "..." is shown as a pen SVG glyph, and the caption is
                            // reset to the untranslated text.
                            if (ax.HyperlinkText == "...")
                            {
                                x.ImageOptions.AllowGlyphSkinning = DefaultBoolean.True;
                                x.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("pen");
                                x.ImageOptions.SvgImageSize = new Size(16, 16);
                                x.Caption = ax.HyperlinkText;

                            }

                            // přydáním tlačítka SK
                            if (ax.FieldName == "Ico")
                            {
                                // For the Ico field, "ARES" gets the translated caption "ARES CZ"
                                // plus a second Plus button captioned "SK". On click, each
                                // button's caption is copied into TextControl.Tag, which tells the
                                // two buttons apart.
                                if (ax.HyperlinkText == "ARES")
                                {
                                    x.Caption = "ARES CZ".Translate();


                                    // přidáme tlačítko SK
                                    var skButton = new EditorButton();
                                    skButton.Kind = ButtonPredefines.Plus;
                                    skButton.Image = null;
                                    skButton.Caption = "SK";

                                    Properties.Buttons.Add(skButton);
                                }
                            }
                        }
                        if (ax.HyperlinkType == AXTextDataField.HyperlinkButtonTypeEnum.Image)
                        {
                            x.ImageOptions.SvgImageSize = new Size(16, 16);
                            // A null ImageName leaves the button without an image URI.
                            x.ImageOptions.ImageUri = ax.ImageName == null ? null : SvgImagesHelper.ToSvgUri(ax.ImageName);
                        }
                        // The button was already added right after it was created, so it is only
                        // added here when missing.
                        if (Properties.Buttons.IndexOf(x) < 0)
                        {
                            Properties.Buttons.Add(x);
                        }
                    }


                }

                if (e.IsResetOrPropertyName("IsHypertext"))
                {
                    // IsHypertext switches the editor's font style delta between Underline and
                    // Regular.
                    if (ax.IsHypertext)
                    {
                        Properties.Appearance.FontStyleDelta = FontStyle.Underline;
                    }
                    else
                    {
                        Properties.Appearance.FontStyleDelta = FontStyle.Regular;
                    }
                }
                // ApplyMask depends on both the mask string and the member's data type, so a
                // change to either reapplies it.
                if (e.IsResetOrPropertyName("Mask", "DataMemberInfo"))
                {
                    ApplyMask();
                }
            }
        }
        /// <summary>
        /// The constructor subscribes to the shared Keyboard events to track Ctrl and installs its
        /// own ToolTipController. Dispose removes both subscriptions. The mouse wheel is turned
        /// off, so scrolling does not act on the editor.
        /// </summary>
        public AXTextEdit()
        {
            ButtonClick += AXTextEdit_ButtonClick;
            Keyboard.KeyDown += Keyboard_KeyPressed;
            Keyboard.KeyUp += Keyboard_KeyUp;

            ToolTipController = new ToolTipController();

            ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
            Properties.AllowMouseWheel = false;

            ParseEditValue += AXTextEdit_ParseEditValue;
        }


        private void AXTextEdit_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            // oprava zobrazení data min value při vyreprintování textedit - např. v záložce detaily nově založenného záznamu.
            bool invalidated = true;
            if (e.Value is DateTime dt)
            {
                // DateTime.MinValue becomes null, so an unset date shows as empty instead of that
                // date.
                if (dt == DateTime.MinValue)
                {
                    e.Value = null;
                    e.Handled = true;
                }
            }
            string v = e.Value as string;
            // A string starting with an HTML doctype is reduced to plain text. invalidated is
            // never false, so Handled is always set in this case.
            if (v != null && v.StartsWith("<!DOCTYPE html"))
            {
                e.Value = v.ConvertHTMLString2PlainString();
                e.Handled |= invalidated;
            }

            // provádění barvy pozadí textboxu podle hodnoty axformegnastaveni
            var ax = AXComponent as AXControl;
            // Coloring applies only when BackgroundColor is not Neutral. An empty or whitespace
            // value clears the colors, the three red variants share one color pair, and other
            // values clear them. Example: Red with " 12 " gets the red pair; Red with "  " gets
            // Color.Empty.
            if (ax != null && ax.BackgroundColor != AXControl.BarvaPozadiEnum.Neutral)
            {
                if (string.IsNullOrEmpty((e.Value as string)?.Trim()))
                {
                    Properties.Appearance.BackColor = Color.Empty;
                    Properties.Appearance.ForeColor = Color.Empty;
                }
                else
                {

                    switch (ax.BackgroundColor)
                    {
                        case AXControl.BarvaPozadiEnum.Red:
                            Properties.Appearance.BackColor = Color.FromArgb(255, 248, 196, 196);
                            Properties.Appearance.ForeColor = Color.FromArgb(255, 198, 16, 28);
                            break;
                        case AXControl.BarvaPozadiEnum.RedColorScale1:
                            Properties.Appearance.BackColor = Color.FromArgb(255, 248, 196, 196);
                            Properties.Appearance.ForeColor = Color.FromArgb(255, 198, 16, 28);
                            break;
                        case AXControl.BarvaPozadiEnum.RedColorScale2:
                            Properties.Appearance.BackColor = Color.FromArgb(255, 248, 196, 196);
                            Properties.Appearance.ForeColor = Color.FromArgb(255, 198, 16, 28);
                            break;
                        default:
                            Properties.Appearance.BackColor = Color.Empty;
                            Properties.Appearance.ForeColor = Color.Empty;
                            break;
                    }
                }
            }
        }

        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // The hypertext hint is offered only when no other tooltip info is set yet. Otherwise
            // a read-only editor shows its own Text, replacing any existing info.
            if (ismouseover && !ctrlpressed && CanHypertext && e.Info == null)
            {
                e.Info = new ToolTipControlInfo();
                e.Info.Object = this;
                e.Info.Text = HyperTextHelper.HypertextTooltip;
            }
            else
            {
                if (ReadOnly)
                {
                    e.Info = new ToolTipControlInfo();
                    e.Info.Object = this;
                    e.Info.Text = Text;
                }
            }
        }

        public bool CanHypertext
        {
            get
            {
                return TextControl.IsHypertext;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHand();
        }
        Cursor maskboxcursor;
        Cursor cursor;
        /// <summary>
        /// Switching to Hand remembers the mask box's own cursor, and switching away restores it.
        /// If MaskBox is null at that moment, only the stored value changes.
        /// </summary>
        public Cursor MyCursor
        {
            get { return cursor; }
            set
            {
                if (cursor == value)
                {
                    return;
                }
                cursor = value;
                if (value == Cursors.Hand)
                {
                    if (MaskBox != null)
                    {
                        maskboxcursor = MaskBox.Cursor;
                        this.Cursor = value;
                        MaskBox.Cursor = value;
                    }
                }
                else
                {
                    this.Cursor = value;
                    if (MaskBox != null)
                    {
                        MaskBox.Cursor = maskboxcursor;
                    }
                }
            }
        }

        Form form { get => FindForm(); }
        bool ismouseover
        {
            // Compares the screen mouse position with the screen rectangle of the measured text
            // rather than the whole control, so the hit test covers only the text itself.
            get
            {
                var mp = Cursor.Position;
                var rect = RectangleToScreen(TextBounds);
                return (Visible && rect.Contains(mp));
            }
        }

        void SetHand()
        {
            if (IsOverHyperlinkWithControlPressed)
            {
                MyCursor = Cursors.Hand;
            }
            else
            {
                MyCursor = Cursors.Default;
            }
        }
        bool IsOverHyperlinkWithControlPressed
        {
            get
            {
                // The last key reported by Keyboard must be LControlKey. A right Ctrl key does not
                // match.
                return ismouseover && ((Keys)Keyboard.LastPressedKey) == Keys.LControlKey && CanHypertext;
            }
        }
        /// <summary>
        /// Returning false suppresses the focus cues drawn by the base control.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }


        AXTextDataField TextControl { get => AXComponent as AXTextDataField; }
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        bool ctrlpressed = false;
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ctrlpressed = false;

            SetHand();
        }
        public override Cursor Cursor
        {
            // The getter reports Hand whenever the Ctrl-over-hypertext condition holds, whatever
            // cursor is stored.
            get
            {
                if (IsOverHyperlinkWithControlPressed)
                {
                    return Cursors.Hand;
                }
                else
                {
                    return base.Cursor;
                }
            }
            set
            {
                base.Cursor = value;
            }
        }
        private void Keyboard_KeyUp(Keys key)
        {
            // Any key release resets the cursor to Default, without checking which key was
            // released.
            MyCursor = Cursors.Default;
        }
        private void Keyboard_KeyPressed(Keys key)
        {
            if (key == Keys.LControlKey)
            {
                // Only a left Ctrl press re-evaluates the cursor. Other keys leave it as it is.
                SetHand();
            }
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        Rectangle TextBounds
        {
            get
            {
                // Measures Text in the control's font and places that size at the left of the
                // view's text bounds through PlaceIntoRectangleLeft.
                var x = base.ViewInfo.GetTextBounds();
                return TextRenderer.MeasureText(Text, Font).PlaceIntoRectangleLeft(x);
            }
        }
        private async void AXTextEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Validates the pending edit before any button logic. A Delete button then clears the
            // value.
            DoValidate();
            if (e.Button.Kind == ButtonPredefines.Delete)
            {
                EditValue = null;
            }

            if (TextControl != null)
            {
                // The Ellipsis type runs the "Nested detail" action when the data source holds an
                // AXDataObject. Otherwise the button opens the link (a dialog's field its LinkOpened).
                if (TextControl.HyperlinkType == AXTextDataField.HyperlinkButtonTypeEnum.Dots
                    && AXComponent.DataSource != null && AXComponent.DataSource.Data is AXDataObject)
                {
                    var res = await ApplicationSupervisor.RunAction("Nested detail", TextControl);
                }
                else
                {
                    TextControl.Tag = e.Button.Caption; // kvůli rozlišování otevření odkazu hvl+lkm nebo kvp - např. na formuláři detailů.
                    TextControl.OpenLink();

                }
            }
        }
        private void ApplyMask()
        {
            if (AXComponent != null)
            {
                // GetMask supplies an optional custom mask, which overrides each type's default
                // pattern below.
                var mask = AXComponent.GetMask();
                // Numeric types are right-aligned and default to "n0".
                if (AXComponent.DataType.ToBaseTypeIfNullable().IsNumeric())
                {
                    Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
                    var x = (RepositoryItemTextEdit)Properties;
                    x.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                    x.Mask.EditMask = string.IsNullOrWhiteSpace(mask) ? "n0" : mask;
                    x.Mask.UseMaskAsDisplayFormat = true;
                }
                // This is an exact type check, so DateTime? gets no date mask here, though it
                // still gets the Delete button below.
                if (AXComponent.DataType == typeof(DateTime))
                {
                    var x = (RepositoryItemTextEdit)Properties;
                    x.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
                    x.Mask.EditMask = string.IsNullOrWhiteSpace(mask) ? "d" : mask;
                    x.Mask.UseMaskAsDisplayFormat = true;
                }
                // TimeSpan, nullable or not, defaults to "dd : mm". Placeholders are hidden and
                // optimistic auto-complete is used.
                if (AXComponent.DataType?.ToBaseTypeIfNullable() == typeof(TimeSpan))
                {
                    var x = (RepositoryItemTextEdit)Properties;
                    x.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.TimeSpan;
                    x.Mask.EditMask = string.IsNullOrWhiteSpace(mask) ? "dd : mm" : mask;
                    x.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Optimistic;
                    x.Mask.ShowPlaceHolders = false;
                    x.Mask.UseMaskAsDisplayFormat = true;
                }
                // String and null data types share this branch. A null mask removes masking,
                // "phone" in any letter case selects phone mode, and any other text is used as a
                // regular expression.
                if (AXComponent.DataType == typeof(string) || AXComponent.DataType == null) // podle všeho to může být aj null, když se jedná například o columnu, která vrací pole, ktere bude vždy null
                {
                    if (mask == null)
                    {
                        var x = (RepositoryItemTextEdit)Properties;
                        x.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
                    }
                    else
                    {
                        isphonemask = mask.ToLower() == "phone";
                        if (isphonemask)
                        {
                            // The current Text decides between the international form with '+' and
                            // the national form.
                            applyphonemask(Text?.Contains("+")??false);
                        }
                        else
                        {
                            var x = (RepositoryItemTextEdit)Properties;
                            x.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                            x.Mask.EditMask = mask;
                            x.Mask.ShowPlaceHolders = false;
                            x.Mask.SaveLiteral = false;
                            x.Mask.UseMaskAsDisplayFormat = true;
                        }
                    }

                }
                // When ToBaseTypeIfNullable changes the type, as for a nullable member, all
                // buttons are replaced by one Delete button so the value can be cleared.
                if (AXComponent.DataType.ToBaseTypeIfNullable() != AXComponent.DataType)
                {
                    Properties.Buttons.Clear();
                    var x = new EditorButton();
                    x.Kind = ButtonPredefines.Delete;
                    Properties.Buttons.Add(x);
                }
            }
        }

        bool isphonemask = false;
        /// <summary>
        /// In phone mode every value change picks the mask again. A value containing '+' uses the
        /// international pattern, and an empty or other value uses the national one. Example: "+1
        /// 234 567 890" keeps the '+' pattern, while clearing the box returns to the national
        /// pattern.
        /// </summary>
        protected override void OnEditValueChanged()
        {
            if(isphonemask)
            {
                if(string.IsNullOrWhiteSpace(EditValue?.ToString()))
                {
                    applyphonemask(false);
                }
                else
                {
                    applyphonemask(EditValue.ToString().Contains('+'));
                }
            }
            base.OnEditValueChanged();
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Typing '+' in phone mode sets a fixed prefix as the value and switches to the
            // international pattern before the key is passed to the base editor.
            if (e.KeyChar == '+' && isphonemask == true)
            {
                EditValue = "+42";
                applyphonemask(true);
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// Both patterns group digits with spaces, and the '+' variant adds a 1 to 3 digit prefix.
        /// Placeholders are shown here, unlike the generic regex mask in ApplyMask.
        /// </summary>
        private void applyphonemask(bool plus)
        {
            if (plus)
            {
                var rt = ((RepositoryItemTextEdit)Properties);
                rt.MaskSettings.UseMaskAsDisplayFormat = true;
                rt.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                rt.Mask.EditMask = @"\+\d{1,3} \d{2,3} \d{3} \d{3}";
                rt.Mask.ShowPlaceHolders = true;
                rt.UseMaskAsDisplayFormat = true;
            }
            else
            {
                var rt = ((RepositoryItemTextEdit)Properties);
                rt.MaskSettings.UseMaskAsDisplayFormat = true;
                rt.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                rt.Mask.EditMask = @"\d{2,3} \d{3} \d{3}";
                rt.Mask.ShowPlaceHolders = true;
                rt.UseMaskAsDisplayFormat = true;
            }
        }

        /// <summary>
        /// The explicit interface member maps to the base editor's ReadOnly, while AXReadOnly goes
        /// through Properties.ReadOnly.
        /// </summary>
        bool IAXReadOnly.ReadOnly { get => base.ReadOnly; set => base.ReadOnly = value; }

        public bool AXReadOnly
        {
            get
            {
                return Properties.ReadOnly;
            }
            set
            {
                // Setting the same value returns early, so the repository item is not written
                // again.
                if (Properties.ReadOnly == value)
                {
                    return;
                }
                Properties.ReadOnly = value;
            }
        }
    }
}
