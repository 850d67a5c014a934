// Stand-in for DevExpress.XtraEditors.TextEdit, ButtonEdit, MemoEdit and SpinEdit (DevExpress isn't served):
// editors on a WinForms TextBox; ButtonEdit adds its buttons as small WinForms buttons beside the text.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : BaseEdit
    {
        public TextEdit()
        {
            InnerControl = CreateInner();
        }

        /// <summary>The WinForms control the editor shows: a text box, a combo box for the list editors.</summary>
        protected virtual Control CreateInner() => new HookedTextBox(this) { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };

        /// <summary>Sees each window message of the text box first; true keeps the box from handling it.</summary>
        protected virtual bool OnMaskBoxPreWndProc(ref Message msg) => false;

        /// <summary>The text box of a TextEdit, handing its messages to the editor first.</summary>
        private sealed class HookedTextBox : TextBoxMaskBox
        {
            private readonly TextEdit owner;

            public HookedTextBox(TextEdit owner) => this.owner = owner;

            protected override void WndProc(ref Message m)
            {
                if (!owner.OnMaskBoxPreWndProc(ref m))
                    base.WndProc(ref m);
            }
        }

        public string SelectedText
        {
            // In this stub, selected text is read and written only through a text box, so an
            // editor that shows a combo box gives an empty string and ignores setting it, whereas
            // DevExpress list editors also have selected text.
            get => Box?.SelectedText ?? "";
            set { if (Box != null) Box.SelectedText = value; }
        }

        /// <summary>The WinForms text box the editor shows, if it shows one.</summary>
        protected TextBox Box => InnerControl as TextBox;

        private ComboBox Combo => InnerControl as ComboBox;

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        public override string EditorTypeName => "TextEdit";

        /// <summary>The box the user types in.</summary>
        public TextBoxMaskBox MaskBox => Box as TextBoxMaskBox;

        public int SelectionStart
        {
            get => Box?.SelectionStart ?? Combo?.SelectionStart ?? 0;
            set { if (Box != null) Box.SelectionStart = value; else if (Combo != null) Combo.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get => Box?.SelectionLength ?? Combo?.SelectionLength ?? 0;
            set { if (Box != null) Box.SelectionLength = value; else if (Combo != null) Combo.SelectionLength = value; }
        }

        public void Select(int start, int length)
        {
            if (Box != null) Box.Select(start, length); else Combo?.Select(start, length);
        }

        public override void SelectAll()
        {
            if (Box != null) Box.SelectAll(); else Combo?.SelectAll();
        }

        protected override void OnInnerTextChanged()
        {
            SetValueFromInput(ParseText(InnerControl.Text));
            base.OnInnerTextChanged();
        }

        /// <summary>The value the typed text stands for.</summary>
        protected virtual object ParseText(string text)
        {
            object value = text;
            // Here a mask only decides whether the text is turned into a decimal and does not
            // limit what can be typed, unlike DevExpress, which enforces the mask while the user
            // types.
            if (Properties.Mask.MaskType == MaskType.Numeric)
                value = decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal d) ? (object)d : null;
            return Properties.RaiseParseEditValue(this, value);
        }

        protected override void ShowValue(object value)
        {
            var e = new ConvertEditValueEventArgs(value);
            Properties.RaiseFormatEditValue(this, e);
            InnerControl.Text = e.Handled ? Convert.ToString(e.Value) : DisplayText;
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            RepositoryItemTextEdit p = Properties;
            if (Box == null)
                return;
            // In this stub a MaxLength of 0 caps the box at 32767 characters, the TextBox default,
            // while in DevExpress 0 means the length is not limited.
            Box.MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
            Box.UseSystemPasswordChar = p.UseSystemPasswordChar;
            Box.PasswordChar = p.PasswordChar;
            Box.CharacterCasing = p.CharacterCasing;
            Box.TextAlign = p.Appearance.TextOptions.HAlignment == Utils.HorzAlignment.Far ? HorizontalAlignment.Right
                : p.Appearance.TextOptions.HAlignment == Utils.HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            if (p.TextEditStyle != TextEditStyles.Standard)
                Box.ReadOnly = true;
        }
    }

    /// <summary>The text box of a TextEdit.</summary>
    public class TextBoxMaskBox : TextBox
    {
        public string MaskBoxText { get => Text; set => Text = value; }

        public void MaskBoxSelectAll() => SelectAll();
    }

    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel
        {
            Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty
        };

        public ButtonEdit()
        {
            Controls.Add(buttonPanel);
            InnerControl.BringToFront();
            Properties.Buttons.CollectionChanged += (s, e) => ShowButtons();
            ShowButtons();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public override string EditorTypeName => "ButtonEdit";

        public event ButtonPressedEventHandler ButtonClick;

        public event ButtonPressedEventHandler ButtonPressed;

        /// <summary>Raises ButtonPressed and ButtonClick for the button, as a click on it does.</summary>
        public void PerformClick(EditorButton button)
        {
            var e = new ButtonPressedEventArgs(button);
            OnButtonPressed(e);
            OnClickButton(new Drawing.EditorButtonObjectInfoArgs(button));
        }

        /// <summary>A click on a button; raises ButtonClick.</summary>
        protected virtual void OnClickButton(Drawing.EditorButtonObjectInfoArgs buttonInfo) => OnClickButton(new ButtonPressedEventArgs(buttonInfo.Button));

        /// <summary>Where the editor shows its parts.</summary>
        public ViewInfo.ButtonEditViewInfo ViewInfo => new ViewInfo.ButtonEditViewInfo(this, InnerControl);

        protected virtual void OnButtonPressed(ButtonPressedEventArgs e)
        {
            ButtonPressed?.Invoke(this, e);
            Properties.RaiseButtonPressed(this, e);
        }

        protected virtual void OnClickButton(ButtonPressedEventArgs e)
        {
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            ShowButtons();
        }

        /// <summary>A list or date editor's own drop-down arrow stands for its Combo/DropDown button.</summary>
        protected virtual bool ShowsButton(EditorButton button) => true;

        private void ShowButtons()
        {
            if (buttonPanel == null)
                return;
            buttonPanel.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                if (!editorButton.Visible || !ShowsButton(editorButton))
                    continue;
                EditorButton b = editorButton;
                var button = new Button
                {
                    Text = b.DisplayCaption, Enabled = b.Enabled && !Properties.ReadOnly, Margin = Padding.Empty,
                    Width = b.Width > 0 ? b.Width : 22, Height = 20, FlatStyle = FlatStyle.Flat, TabStop = false,
                    Image = b.ImageOptions?.Image, Tag = b
                };
                button.Click += (s, e) => PerformClick(b);
                buttonPanel.Controls.Add(button);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            foreach (EditorButton b in Properties.Buttons)
                if (b.Shortcut != null && b.Shortcut.Key != Keys.None && b.Shortcut.Key == e.KeyData)
                {
                    PerformClick(b);
                    e.Handled = true;
                    return;
                }
        }
    }

    public class MemoEdit : TextEdit
    {
        /// <summary>Where the memo shows its text.</summary>
        public ViewInfo.BaseEditViewInfo GetViewInfo() => new ViewInfo.MemoEditViewInfo(this, InnerControl);

        public MemoEdit()
        {
            Size = new System.Drawing.Size(100, 96);
        }

        protected override Control CreateInner() => new TextBoxMaskBox
        {
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle, Multiline = true, AcceptsReturn = true,
            ScrollBars = System.Windows.Forms.ScrollBars.Vertical, AutoSize = false
        };

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        public override string EditorTypeName => "MemoEdit";

        public string[] Lines { get => Box.Lines; set => Box.Lines = value; }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.WordWrap = Properties.WordWrap;
            Box.ScrollBars = Properties.ScrollBars;
            Box.AcceptsTab = Properties.AcceptsTab;
        }
    }

    public class SpinEdit : ButtonEdit
    {
        public SpinEdit()
        {
            base.EditValue = 0m;
            Box.TextAlign = HorizontalAlignment.Right;
        }

        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        public override string EditorTypeName => "SpinEdit";

        public decimal Value
        {
            get => EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue);
            set => EditValue = value;
        }

        public override object EditValue
        {
            get => base.EditValue;
            set => base.EditValue = value == null || value is DBNull || value is decimal ? value : (object)Convert.ToDecimal(value);
        }

        protected override object ParseText(string text)
        {
            if (!decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal d))
                return Properties.AllowNullInput == Utils.DefaultBoolean.True ? null : (object)0m;
            if (!Properties.IsFloatValue)
                d = Math.Round(d);
            return Properties.RaiseParseEditValue(this, d);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || Properties.ReadOnly)
                return;
            if (e.KeyCode == Keys.Up) { Value = Clamp(Value + Properties.Increment); e.Handled = true; }
            if (e.KeyCode == Keys.Down) { Value = Clamp(Value - Properties.Increment); e.Handled = true; }
        }

        private decimal Clamp(decimal value)
        {
            if (Properties.MinValue != Properties.MaxValue)
                value = Math.Max(Properties.MinValue, Math.Min(Properties.MaxValue, value));
            return value;
        }
    }
}
