// Stand-in for the DevExpress.XtraEditors.Repository items of the text editors (DevExpress isn't served):
// settings that TextEdit, ButtonEdit, MemoEdit, SpinEdit and the popup editors apply to their TextBox.
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int maxLength;
        private char passwordChar;
        private bool useSystemPasswordChar;
        private CharacterCasing characterCasing;
        private TextEditStyles textEditStyle;

        public RepositoryItemTextEdit()
        {
            MaskSettings = new MaskSettings(mask);
        }

        private readonly MaskProperties mask = new MaskProperties();

        public virtual MaskProperties Mask => mask;

        public MaskSettings MaskSettings { get; }

        public bool UseMaskAsDisplayFormat { get => Mask.UseMaskAsDisplayFormat; set => Mask.UseMaskAsDisplayFormat = value; }

        public int MaxLength { get => maxLength; set { maxLength = value; Changed(); } }

        public char PasswordChar { get => passwordChar; set { passwordChar = value; Changed(); } }

        public bool UseSystemPasswordChar { get => useSystemPasswordChar; set { useSystemPasswordChar = value; Changed(); } }

        public CharacterCasing CharacterCasing { get => characterCasing; set { characterCasing = value; Changed(); } }

        public TextEditStyles TextEditStyle { get => textEditStyle; set { textEditStyle = value; Changed(); } }

        public string NullValuePrompt { get; set; }

        public bool NullValuePromptShowForEmptyValue { get; set; }

        public DefaultBoolean AllowNullInput { get; set; }

        public ContextImageOptions ContextImageOptions { get; } = new ContextImageOptions();

        public System.Drawing.Image ContextImage { get => ContextImageOptions.Image; set => ContextImageOptions.Image = value; }

        public bool HideSelection { get; set; } = true;

        /// <summary>
        /// Copies the length, password, casing, style, null prompt and mask settings, but
        /// HideSelection, NullValuePromptShowForEmptyValue and the context image keep their own
        /// values, unlike DevExpress, whose Assign copies these settings too.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemTextEdit source)
            {
                maxLength = source.maxLength; passwordChar = source.passwordChar;
                useSystemPasswordChar = source.useSystemPasswordChar; characterCasing = source.characterCasing;
                textEditStyle = source.textEditStyle; NullValuePrompt = source.NullValuePrompt;
                AllowNullInput = source.AllowNullInput;
                Mask.MaskType = source.Mask.MaskType; Mask.EditMask = source.Mask.EditMask;
                Mask.UseMaskAsDisplayFormat = source.Mask.UseMaskAsDisplayFormat;
                Changed();
            }
        }
    }

    public class ContextImageOptions : ImageOptions
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public BorderStyles ButtonsStyle { get; set; }

        /// <summary>Whether the mouse wheel changes the value (the stand-in's text boxes take no wheel input).</summary>
        public bool AllowMouseWheel { get; set; } = true;

        /// <summary>The button a click into the text presses (-1: none).</summary>
        public int ActionButtonIndex { get; set; } = -1;

        /// <summary>Whether Enter validates the value.</summary>
        public bool ValidateOnEnterKey { get; set; }

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo() => new DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo(OwnerEdit, OwnerEdit?.InnerTextControl);

        public bool UseParentBackground { get; set; }

        private readonly EditorButton defaultButton = new EditorButton();

        public RepositoryItemButtonEdit()
        {
            Buttons.Add(defaultButton);
        }

        /// <summary>Designer code lists all buttons between BeginInit and EndInit, so the default one goes.</summary>
        public override void BeginInit()
        {
            if (Buttons.Count == 1 && Buttons[0] == defaultButton)
                Buttons.Clear();
            base.BeginInit();
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public event ButtonPressedEventHandler ButtonClick;

        public event ButtonPressedEventHandler ButtonPressed;

        internal void RaiseButtonClick(ButtonEdit editor, ButtonPressedEventArgs e) => ButtonClick?.Invoke(editor, e);

        internal void RaiseButtonPressed(ButtonEdit editor, ButtonPressedEventArgs e) => ButtonPressed?.Invoke(editor, e);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemButtonEdit source)
            {
                Buttons.Clear();
                foreach (EditorButton b in source.Buttons)
                    Buttons.Add(b);
                ButtonClick = source.ButtonClick;
                ButtonPressed = source.ButtonPressed;
            }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private bool wordWrap = true;
        private ScrollBars scrollBars = ScrollBars.Vertical;

        public bool WordWrap { get => wordWrap; set { wordWrap = value; Changed(); } }

        public ScrollBars ScrollBars { get => scrollBars; set { scrollBars = value; Changed(); } }

        public bool AcceptsTab { get; set; }

        public int LinesCount { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// Leaves the spin editor with no buttons at all, unlike DevExpress, whose spin editor item
        /// starts with a spin up-down button in Buttons.
        /// </summary>
        public RepositoryItemSpinEdit()
        {
            Buttons.Clear();
        }

        public bool IsFloatValue { get; set; } = true;

        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public decimal Increment { get; set; } = 1m;

        public SpinStyles SpinStyle { get; set; }
    }

}
