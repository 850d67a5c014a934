/*
 * A DevExpress popup-container editor that holds a looked-up data object in Value and mirrors it
 * into EditValue, into an attached AXLookUpControl and into a context icon. Typed text is resolved
 * by LookUpMaskValue on Enter or during validation, which selects a matching row through the
 * repository item; on validation, text that does not resolve resets EditValue to the last data
 * object. EditValue writes can be held between BeginDataUpdate and EndDataUpdate and applied once.
 * Holding left Control while hovering the text turns the cursor into a hand, and a left click then
 * opens the provider's link. The editor buttons are rebuilt from the component's hyperlink
 * settings.
 */
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using Torravio.Win.Controls;
using Component = System.ComponentModel.Component;
using Application = System.Windows.Forms.Application;

namespace Torravio.Win.Controls
{
    public partial class AXHledacekEdit : PopupContainerEdit, IAXActiveEditorProvider, IAXReadOnly, IAXControl
    {
        /// <summary>
        /// When true, the ClosePopup(PopupCloseMode) override returns without closing, so the popup
        /// stays open; being internal, other classes in the assembly can set it.
        /// </summary>
        internal bool donotclosepopup=false;
        /// <summary>
        /// Set by BeginDataUpdate and cleared by EndDataUpdate; while it is true, seteditvalue
        /// stores values instead of applying them, and haspendingvalue records that one was stored.
        /// </summary>
        bool isupdating = false;
        bool haspendingvalue = false;
        internal string MaskText = null;
        /// <summary>
        /// Display text of the last value, compared case-insensitively with Text to tell whether
        /// the user has typed something different; while it is null, LookUpMaskValue does nothing.
        /// </summary>
        internal string lastSetValueString;
        /// <summary>
        /// Last AXDataObject seen in OnEditValueChanged; OnValidating writes it back to EditValue
        /// when typed text does not resolve, and it is cleared when EditValue becomes null or a set
        /// value is emptied.
        /// </summary>
        AXDataObject lastChangedDataObject;
        /// <summary>
        /// Set on every key down and cleared on Escape, on a handled Enter and on focus loss;
        /// OnTextChanged clears the context image only while it is true.
        /// </summary>
        public bool Pressed;
        public override void ClosePopup()
        {
            base.ClosePopup();
        }
        protected override void ClosePopup(PopupCloseMode closeMode)
        {
            if (donotclosepopup)
                return;
            base.ClosePopup(closeMode);
        }
        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so
        /// AXRepositoryItemHledacek.Register is called before any editor exists.
        /// </summary>
        static AXHledacekEdit()
        {
            AXRepositoryItemHledacek.Register();

        }
        /// <summary>
        /// Creates the editor's own tooltip controller, hooks the Keyboard events that drive the
        /// hand cursor, and points the repository item's EditorProvider back at this editor;
        /// Dispose removes the keyboard and tooltip hooks again.
        /// </summary>
        public AXHledacekEdit()
        {
            ToolTipController = new DevExpress.Utils.ToolTipController();
            ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
            Keyboard.KeyUp += Keyboard_KeyUp;
            Keyboard.KeyDown += Keyboard_KeyDown;
            PropertiesHledacek.EditorProvider = this;            
            ButtonClick+= AXHledacekEdit_ButtonClick;           
        }
        private void AXHledacekEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Undo clears the value through the Value setter, so the icon, the component data and
            // ValueChanged all follow; a Glyph button, which updatecontrol adds for Image or Text
            // hyperlinks, opens the link on the attached component.
            if (e.Button.Kind == ButtonPredefines.Undo)
            {
                Value = null;
            }
            if (e.Button.Kind == ButtonPredefines.Glyph&&AXComponent!=null)
            {
                ((AXControl)AXComponent).OpenLink();
            }

        }

        /// <summary>
        /// Holds the last EditValue written while a data update is open; several writes collapse
        /// into one, e.g. BeginDataUpdate, EditValue = A, EditValue = B, EndDataUpdate applies only
        /// B.
        /// </summary>
        public object ValueToBeSetAfterUpdated { get; private set; }
        public void BeginDataUpdate()
        {
            isupdating = true;
        }
        /// <summary>
        /// Writes the held value back only when something was assigned during the update.
        /// </summary>
        public void EndDataUpdate()
        {
            isupdating = false;
            if (haspendingvalue)
            {
                haspendingvalue = false;
                // isupdating is already false here, so this assignment reaches base.EditValue
                // instead of being held again.
                EditValue = ValueToBeSetAfterUpdated;
            }
        }
        /// <summary>
        /// Every write to this property goes through seteditvalue, so it can be held during a data
        /// update.
        /// </summary>
        public override object EditValue
        {
            get
            {
                return base.EditValue;
            }
            set
            {                
                seteditvalue(value);
            }
        }

        void seteditvalue(object? value)
        {
            // During a data update the value is only remembered; the base EditValue is not changed
            // until EndDataUpdate.
            if (isupdating)
            {
                ValueToBeSetAfterUpdated = value;
                haspendingvalue = true;
                return;
            }
            base.EditValue = value;
        }

        /// <summary>
        /// Pressing left Control re-checks the hover state, so the cursor becomes a hand over the
        /// text.
        /// </summary>
        private void Keyboard_KeyDown(System.Windows.Forms.Keys key)
        {
            if (key == System.Windows.Forms.Keys.LControlKey)
            {
                SetHand();
            }
        }

        private void Keyboard_KeyUp(System.Windows.Forms.Keys key)
        {
            // Any released key, not only Control, restores the default cursor.
            MyCursor = Cursors.Default;
        }

       
        public void SetCurrentDataObject(object value)
        {         
            EditValue = value;
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Only text the user typed can clear the icon, and only when it is blank or differs
            // from lastSetValueString ignoring case: "ABC" after "abc" keeps the icon, "AB" drops
            // it, since the icon no longer matches what is shown.
            if (Pressed)
            {
                if (string.IsNullOrWhiteSpace(Text) || Text.ToUpper() != lastSetValueString?.ToUpper())
                {
                    Properties.ContextImage = null;
                }
            }
        }
        protected override void OnValidating(CancelEventArgs e)
        {
            // Skipped while disposing and for history lookups; otherwise filtering stays suspended
            // until the editor next gains or loses focus.
            if (!IsDisposing && PropertiesHledacek.LookupInfo is not AXHistoryLookupInfo)
            {               
                    PropertiesHledacek.suspendApplyFilter = true;
                    // Resolution applies only when a lookup provider exists, its form is not
                    // disposed and its data type derives from XPBaseObject; otherwise base
                    // validation runs with EditValue unchanged.
                    if (PropertiesHledacek.LookupInfoProvider != null
                        && !PropertiesHledacek.LookupInfo.Form.IsDisposed
                        && PropertiesHledacek.LookupInfoProvider.DataType.IsSubclassOf(typeof(XPBaseObject)))
                    {
                        // Emptied text with a value set clears both the value and
                        // lastChangedDataObject, so the assignment below writes null.
                        if (string.IsNullOrWhiteSpace(Text))
                        {
                            if (PropertiesHledacek.Value != null)
                            {
                                lastChangedDataObject = null;
                                PropertiesHledacek.Value = null;
                            }
                        }
                        else
                        {
                            // Text that resolved to a row has already been selected through
                            // SelectRow; the method returns here without the EditValue reset and
                            // without base.OnValidating.
                            if (LookUpMaskValue())
                                return;
                        }

                        // Text that did not resolve is replaced by the last data object, which
                        // discards what was typed.
                        EditValue = lastChangedDataObject;
                    }

            }
            base.OnValidating(e);
        }

        /// <summary>
        /// Resolves typed Text to a row key and selects it. It needs non-blank text and a non-null
        /// lastSetValueString, and unless always is true it runs only when the text differs,
        /// ignoring case, from the last shown value. The lookup info must have a FastLookupProperty
        /// and a key property named Oid. Returns true only when a positive int key was found and
        /// SelectRow was called.
        /// </summary>
        bool LookUpMaskValue(bool always = false)
        {
            if (!string.IsNullOrWhiteSpace(this.Text)&&lastSetValueString!=null)
            {
                if (always || Text.ToUpper() != lastSetValueString?.ToUpper())
                {

                    var lui = PropertiesHledacek.LookupInfoProvider?.GetLookupInfo(false);
                    var prop = lui?.Metadata?.FastLookupProperty;
                    if (prop!=null)
                    {
                        if (lui?.Metadata?.KeyProperty?.Name == "Oid")
                        {
                            // FastLookup is tried first; the session query below runs only when it
                            // returns null.
                            var oid=lui.FastLookup(this.Text,prop);


                            if (oid == null && prop != null)
                            {
                                // The database fallback needs an indexed property that is
                                // persistent or a persistent alias.
                                if (prop.IsIndexed)
                                {
                                    if (prop.IsPersistent || prop.IsPersistentAlias)
                                    {
                                        object value = this.Text;
                                        // Numeric properties accept only text whose characters are
                                        // all numbers: "123" on an Int32 property becomes 123,
                                        // "-5" and "12a" return false, and "99999999999" overflows
                                        // Int32 and returns false.
                                        if (prop.MemberType.IsNumeric())
                                        {
                                            if (this.Text.All(x => char.IsNumber(x)))
                                            {
                                                try { value = Convert.ChangeType(value, prop.MemberType); }
                                                catch (OverflowException) { return false; }
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        // Asks the session to evaluate Oid over objects whose
                                        // property equals the typed value, with that value bound
                                        // as the parameter rather than spliced into the criteria
                                        // text.
                                        oid = PropertiesHledacek.LookupInfoProvider.Form.DataSpace.Session.Evaluate(PropertiesHledacek.LookupInfoProvider.DataType, DevExpress.Data.Filtering.CriteriaOperator.Parse("Oid"), DevExpress.Data.Filtering.CriteriaOperator.Parse(prop.Name + "=?", value));
                                    }
                                }
                            }

                            // Anything other than a positive int, including null, counts as no
                            // match.
                            if (oid is int && (int)oid > 0)
                            {
                                PropertiesHledacek.SelectRow((int)oid);  
                                return true;
                            }


                        }
                    }      


                }
            }
            
            return false;
        }

        /// <summary>
        /// Tracks the last data object for OnValidating: null clears it, an AXDataObject replaces
        /// it, and any other value keeps the previous one. lastSetValueString is read from Text
        /// after the base handler has run.
        /// </summary>
        protected override void OnEditValueChanged()
        {            
            if (EditValue == null)
            {
                lastChangedDataObject = null;
                lastSetValueString = null;
            }
            else if (EditValue is AXDataObject)
            {
                lastChangedDataObject = ((AXDataObject)EditValue);
            }
            base.OnEditValueChanged();
            lastSetValueString = this.Text;
        }

   



        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);            
        }
        /// <summary>
        /// Gaining focus refreshes the clear button for the focused state and lifts the filter
        /// suspension set in OnValidating.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e); 
            PropertiesHledacek?.updateclearbutton(true, this);
            if(PropertiesHledacek!=null)
                PropertiesHledacek.suspendApplyFilter = false;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {            
            // Marks that the user is typing, which lets OnTextChanged drop the icon once the text
            // changes.
            Pressed = true;
            // A key bound in the provider's context menu runs that entry and closes the popup, and
            // the key is not passed to the base handler.
            if (PropertiesHledacek.LookupInfoProvider!=null&&PropertiesHledacek.PressShortCut(this.PropertiesHledacek.LookupInfoProvider.GetContextMenu(), e.KeyCode))
            {
                ClosePopup();              
                return;
            }
            // Escape reverts to the committed Value: EditValue is reset, and the Value setter runs
            // again to restore the icon, lastSetValueString and the component data, all inside
            // BeginUpdate/EndUpdate.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.BeginUpdate();
                Pressed = false;
                EditValue = Value;
                Value = Value;                
                this.EndUpdate();                   
            }
            // Down moves focus into the open popup's grid, if it has one.
            if(e.KeyCode==System.Windows.Forms.Keys.Down&&IsPopupOpen)
            {
                
                PropertiesHledacek.PopupContainer.Grid?.Focus();
            }
            // Enter forces a lookup even for unchanged text because always is true; if that finds
            // nothing and the popup is open, SelectedRowIfOnlyOne is called. The popup is closed
            // whether or not Enter is listened to.
            if(e.KeyCode== System.Windows.Forms.Keys.Enter)
            {
                if(!PropertiesHledacek.DoNotListenToEnterKey)
                {
                    Pressed = false;                    
                    if(PropertiesHledacek?.LookupInfo is not AXHistoryLookupInfo)
                    {
                        if(!LookUpMaskValue(true)&&IsPopupOpen)
                            PropertiesHledacek.SelectedRowIfOnlyOne();
                        // Set here and reset in OnLostFocus.
                        PropertiesHledacek.stopShowingNextSearchResult= true;
                    }
                }
                ClosePopup();
            }
            SetHand();
            base.OnKeyDown(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus ends the typing state and resets both popup flags set on Enter and in
            // OnValidating.
            base.OnLostFocus(e);
            Pressed = false;
            PropertiesHledacek.stopShowingNextSearchResult = false;
            PropertiesHledacek.suspendApplyFilter= false;
        }
        protected override void Dispose(bool disposing)
        {
            
            // The Keyboard and tooltip handlers added in the constructor are removed so they no
            // longer run on a disposed control, and the held value is dropped.
            if (disposing)
            {
                Keyboard.KeyUp -= Keyboard_KeyUp;
                Keyboard.KeyDown -= Keyboard_KeyDown;
                if(ToolTipController!=null)
                    ToolTipController.GetActiveObjectInfo -= ToolTipController_GetActiveObjectInfo;            
                _Value = null;
            }
            base.Dispose(disposing);
        }

        private void ToolTipController_GetActiveObjectInfo(object? sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            
            // The hyperlink tooltip appears only while the pointer is over the text itself, the
            // item allows hyperlinks, the value is an IAXDataDescription and no other handler has
            // already supplied info.
            if (ismouseover&& (ModifierKeys != System.Windows.Forms.Keys.LControlKey) && PropertiesHledacek.CanHyperlink && Value is IAXDataDescription && e.Info == null)
            {
                e.Info = new ToolTipControlInfo();
                e.Info.Object = this;                
                e.Info.Text = Torravio.Win.Controls.HyperTextHelper.HypertextTooltip ;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);            
            SetHand();
        }
        /// <summary>
        /// Setting Hand saves the mask box's current cursor, and any other value restores it; the
        /// equality check stops a second Hand from overwriting the saved cursor with Hand itself.
        /// </summary>
        public Cursor MyCursor
        {
            get
            {
               return cursor; 
            }
            set
            {
                if (cursor == value)
                    return;
                cursor = value;
                if(value==Cursors.Hand)
                {                    
                    this.Cursor = value;
                    if (this.MaskBox != null)
                    {
                        maskboxcursor = this.MaskBox.Cursor;
                        this.MaskBox.Cursor = value;
                    }
                }
                else
                {
                    this.Cursor = value;
                    if (this.MaskBox != null)
                    {
                        this.MaskBox.Cursor = maskboxcursor;
                    }
                }                
            }
        }

        Cursor maskboxcursor = null;
        Cursor cursor = null;

        System.Windows.Forms.Form form => FindForm();
        /// <summary>
        /// True when the control is visible and the screen pointer lies inside TextBounds converted
        /// to screen coordinates, so only the measured text area counts, not the whole text box.
        /// </summary>
        bool ismouseover
        {
            get
            {
                var mousepoint = System.Windows.Forms.Cursor.Position;
                var point = this.RectangleToScreen(TextBounds);
                if (Visible && point.Contains(mousepoint))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Picks the cursor on mouse moves, key events and mouse leave: a hand while hovering the
        /// text with left Control last pressed on a hyperlink-capable item, otherwise the default.
        /// </summary>
        void SetHand()
        {
            if (IsOverHyperlinkWithControlPressed)
            {
                MyCursor = Cursors.Hand;                
                return;
            }
            MyCursor = Cursors.Default;           
        }

        bool IsOverHyperlinkWithControlPressed
        {
            get {
                // Relies on Keyboard.LastPressedKey rather than on the current modifier state.
                return  ismouseover && Keyboard.LastPressedKey == System.Windows.Forms.Keys.LControlKey && PropertiesHledacek.CanHyperlink;                
            }
        }

        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHand();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
     
            SetHand();
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Pre-filters mask box messages; returning true ends handling here without calling the
        /// base method.
        /// </summary>
        protected override bool OnMaskBoxPreWndProc(ref Message msg)
        {
            var key = (System.Windows.Forms.Keys)(int)msg.WParam;
            // For message 256, F2 runs its context menu shortcut when a provider exists and is
            // consumed either way; the Control key only refreshes the cursor and is consumed too.
            if (msg.Msg == 256)
            {
                if (key == System.Windows.Forms.Keys.F2)
                {
                    if(this.PropertiesHledacek?.LookupInfoProvider != null)
                        PropertiesHledacek.PressShortCut(this.PropertiesHledacek.LookupInfoProvider.GetContextMenu(), System.Windows.Forms.Keys.F2);
                    return true;
                }
                if (key == System.Windows.Forms.Keys.ControlKey)
                {
                    SetHand();
                    return true;
                }
            }
            // For message 513, a click while hovering with Control opens the provider's link;
            // otherwise, if the mask box is not focused, it is focused and all text selected, and
            // the click gets no default handling.
            if(msg.Msg == 513)
            {
                if (IsOverHyperlinkWithControlPressed)
                {
                    PropertiesHledacek.LookupInfoProvider.OpenLink();
                    return true;
                }
                if (!MaskBox.Focused)
                {
                    this.MaskBox.Focus();                    
                    this.SelectAll();
                    return true;
                }
            }
           
            return base.OnMaskBoxPreWndProc(ref msg);
        }

        /// <summary>
        /// Returns the measured size of Text placed at the left of the view's text bounds; when
        /// measuring yields nothing, the whole bounds are used.
        /// </summary>
        System.Drawing.Rectangle TextBounds
        {
            get
            {
                var bounds = ViewInfo.GetTextBounds();
                Size? size = Supervisor.MeasureString(Text, null);
                if (!size.HasValue)
                    return bounds;
                return size.Value.PlaceIntoRectangleLeft(bounds);
            }
        }
        private void AXHledacekEdit_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
            }
            EditValue = Value;
        }

        private void AXHledacekEdit_MouseMove(object sender, MouseEventArgs e)
        {
          
          
        }
        public AXHledacekEdit(AXRepositoryItemHledacek properties)
        {
          
        }

        private void AXHledacekEdit_PropertiesChanged(object sender, EventArgs e)
        {
            PropertiesHledacek.EditorProvider = this;
        }

        /// <summary>
        /// The committed lookup value. The setter records its display text, updates the context
        /// icon, writes EditValue, pushes the value into AXComponent.Data, raises ValueChanged and
        /// refreshes the clear button, in that order; settingvalue stays true throughout, so
        /// SetComponentValue can defer a re-entrant set.
        /// </summary>
        public object Value
        {
            get
            {
                return _Value;
            }
            set
            {
                settingvalue = true;                
                if(value is AXDataObject)
                {
                    var lui = PropertiesHledacek?.LookupInfoProvider?.GetLookupInfo(true);
                    // With a lookup Mask the display text is the object's GetValue(Mask); without
                    // one it is ToString().
                    lastSetValueString = string.IsNullOrWhiteSpace(lui?.Mask) ? ((AXDataObject)value)?.ToString() : ((AXDataObject)value)?.GetValue(lui.Mask)?.ToString();
                       
                }
                _Value = value;
                var des = value as IAXDataDescription;
                if (des != null && PropertiesHledacek.LookupInfoProvider != null)
                {
                    Properties.ContextImageOptions.SvgImageSize = new Size(16, 16);
                    string? uri = PropertiesHledacek.LookupInfo.GetImage(des, true);
                    // A "c#" prefix holds an ARGB integer drawn as a filled circle: "c#255" gives
                    // FromArgb(255), that is R 0, G 0, B 255, and alpha is ignored because only R,
                    // G and B go into the SVG. Any other uri is used as an SVG image uri.
                    if (uri?.StartsWith("c#") == true)
                    {
                        uri = uri.Replace("c#", "");
                        var color = System.Drawing.Color.FromArgb(Convert.ToInt32(uri));
                        var data = $@"<svg viewBox=""0 0 20 20"" xmlns=""http://www.w3.org/2000/svg""> <circle cx=""8"" cy=""10"" r=""8"" stroke=""black"" fill=""rgb({color.R},{color.G},{color.B})"" /> </svg>";
                        Properties.ContextImageOptions.SvgImage = SvgImage.FromStream(new MemoryStream(Encoding.UTF8.GetBytes(data)));
                    }
                    else
                        Properties.ContextImageOptions.ImageUri = uri?.ToSvgUri();
                }
                else
                {
                    // A value without a data description, or an editor with no provider, shows no
                    // image uri.
                    Properties.ContextImageOptions.ImageUri = null;
                }
                
                EditValue = value;
                if (AXComponent != null)
                    AXComponent.Data = value;
                ValueChanged?.Invoke(this, new EventArgs());
                settingvalue = false;
                PropertiesHledacek.updateclearbutton(ContainsFocus, null);
            }
        }
        object _Value;
        bool settingvalue;
        public  event EventHandler ValueChanged;   
        public override string EditorTypeName => "AXLookupEdit";
        /// <summary>
        /// Prefers the explicitly assigned _PropertiesHledacek and otherwise casts Properties,
        /// which yields null if Properties is another repository type.
        /// </summary>
        public AXRepositoryItemHledacek PropertiesHledacek { 
            get {                
                if (_PropertiesHledacek != null)
                    return _PropertiesHledacek;
                return Properties as AXRepositoryItemHledacek;               
            } }
        internal AXRepositoryItemHledacek _PropertiesHledacek;

        /// <summary>
        /// Swapping components unhooks the old one's events, makes the new one the lookup provider,
        /// copies its Data into Value before subscribing, then rebuilds the buttons; the same
        /// component again does nothing, and null only unhooks the old one.
        /// </summary>
        public AXLookUpControl AXComponent 
        {
            get
            {
                return _AXComponent;
            }
            set
            {
                if (value == _AXComponent)
                    return;
                if(_AXComponent!=null)
                {
                    _AXComponent.DataChanged -= _AXComponent_DataChanged;
                    _AXComponent.ObjectChanged -= _AXComponent_ObjectChanged;
                }
                _AXComponent = value;
                if (_AXComponent!=null)
                {
                    PropertiesHledacek.LookupInfoProvider = AXComponent;
                    SetComponentValue();
                    _AXComponent.DataChanged += _AXComponent_DataChanged;
                    _AXComponent.ObjectChanged += _AXComponent_ObjectChanged;
                    updatecontrol();
                }
            }
        }
        AXLookUpControl _AXComponent;

        /// <summary>
        /// Removes every Glyph-kind button and, for a hyperlink component, adds one button whose
        /// kind follows HyperlinkType: Image and Text both give Glyph, which the ButtonClick
        /// handler turns into OpenLink, Pin gives Redo, and Close, Left, Right, Up and Down give
        /// Close and the matching spin kinds.
        /// </summary>
        void updatecontrol()
        {
            
            var accerssref = AXComponent;
            if (accerssref!=null)
            {                
                foreach (var button in Properties.Buttons.Where(x => x.Kind == ButtonPredefines.Glyph).ToArray())
                {
                    Properties.Buttons.Remove(button);
                }
                if (accerssref.IsHyperlink)
                {
                    var button=new EditorButton();
                    switch (accerssref.HyperlinkType)
                    {
                        case AXControl.HyperlinkButtonTypeEnum.Close:
                            button.Kind = ButtonPredefines.Close;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Pin:
                            button.Kind = ButtonPredefines.Redo;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Image:
                            button.Kind = ButtonPredefines.Glyph;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Text:
                            button.Kind = ButtonPredefines.Glyph;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Left:
                            button.Kind = ButtonPredefines.SpinLeft;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Right:
                            button.Kind = ButtonPredefines.SpinRight;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Up:
                            button.Kind = ButtonPredefines.SpinUp;
                            break;
                        case AXControl.HyperlinkButtonTypeEnum.Down:
                            button.Kind = ButtonPredefines.SpinDown;
                            break;
                    }
                    // Text buttons show HyperlinkText as their caption with no image; Image
                    // buttons load a 16x16 SVG from ImageName.
                    if (accerssref.HyperlinkType == AXControl.HyperlinkButtonTypeEnum.Text)
                    {
                        button.Image = null;
                        button.Caption = accerssref.HyperlinkText;
                    }
                    if (accerssref.HyperlinkType == AXControl.HyperlinkButtonTypeEnum.Image)
                    {
                        button.ImageOptions.SvgImageSize = new Size(16, 16);
                        button.ImageOptions.ImageUri = accerssref.ImageName?.ToSvgUri();
                    }
                    Properties.Buttons.Add(button);
                }
            }
        }

        private void _AXComponent_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // Buttons are rebuilt only for a reset or a change of IsHyperlink, HyperlinkType or
            // HyperlinkText.
            if (e.IsResetOrPropertyName(nameof(AXComponent.IsHyperlink),nameof(AXComponent.HyperlinkType), nameof(AXComponent.HyperlinkText)))
            {
                updatecontrol();                
            }
        }

        /// <summary>
        /// Copies AXComponent.Data into Value. If this happens while the Value setter is running
        /// and the handle exists, the copy is posted with BeginInvoke so it runs after the current
        /// set has finished; without a handle it runs at once.
        /// </summary>
        void SetComponentValue()
        {
            if (AXComponent != null)
            {
                if (settingvalue&&IsHandleCreated)
                {
                    BeginInvoke(() => {
                        Value = AXComponent.Data;
                    });                    
                    return;
                }                
                Value = AXComponent.Data;
            }
        }

        private void _AXComponent_DataChanged(object? sender, EventArgs e)
        {
            SetComponentValue();
        }

        public BaseEdit ActiveEditor => this;

        /// <summary>
        /// Returns the component's DataSource.Data, or null when there is no component or no data
        /// source.
        /// </summary>
        public object GetCurrentDataObject()
        {
            if (AXComponent != null && AXComponent.DataSource != null)
            {
                return AXComponent.DataSource.Data;
            }
            return null;
        }

        public AXLayoutItemControl LayoutItem { get; set; }
        /// <summary>
        /// The explicit IAXControl.AXComponent is its own stored property, separate from the public
        /// AXComponent; setting it wires nothing.
        /// </summary>
        AXDataComponent IAXControl.AXComponent { get; set; }
        public bool IsShown { get; set; }
        public void AfterShown()
        {
            IsShown = true;
        }

       

        /// <summary>
        /// AXReadOnly maps to the repository item's ReadOnly, while the explicit
        /// IAXReadOnly.ReadOnly maps to the editor's base ReadOnly, so the two can differ.
        /// </summary>
        public bool AXReadOnly
        {
            get
            {
                return Properties.ReadOnly;
            }
            set
            {
                Properties.ReadOnly = value;
            }
        }

        bool IAXReadOnly.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }

       
    }
}
