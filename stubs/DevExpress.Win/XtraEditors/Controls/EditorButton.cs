// Stand-in for DevExpress.XtraEditors.Controls.EditorButton (DevExpress isn't served): a button of a
// ButtonEdit; the editor shows each visible one as a small WinForms button beside its text.
using System;
using System.Collections.ObjectModel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButton
    {
        public System.Drawing.Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }

        private bool enabled = true, visible = true;
        private string caption = "";

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind) => Kind = kind;

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            EditorButtonImageOptions imageOptions)
        {
            Kind = kind; this.caption = caption; Width = width; this.enabled = enabled; this.visible = visible;
            IsLeft = isLeft; ImageOptions = imageOptions ?? new EditorButtonImageOptions();
        }

        /// <summary>
        /// The hovered, pressed and disabled appearances and the tool-tip anchor are ignored in
        /// this stub, while DevExpress keeps them in the button's AppearanceHovered,
        /// AppearancePressed, AppearanceDisabled and ToolTipAnchor; only the normal appearance is
        /// copied.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            EditorButtonImageOptions imageOptions, KeyShortcut shortcut, AppearanceObject appearance,
            AppearanceObject appearanceHovered, AppearanceObject appearancePressed, AppearanceObject appearanceDisabled,
            string toolTip, object tag, SuperToolTip superTip, ToolTipAnchor toolTipAnchor)
            : this(kind, caption, width, enabled, visible, isLeft, imageOptions)
        {
            Shortcut = shortcut; ToolTip = toolTip; Tag = tag; SuperTip = superTip;
            Appearance.Assign(appearance);
        }

        internal event EventHandler Changed;

        public ButtonPredefines Kind { get; set; }

        public string Caption { get => caption; set { caption = value; OnChanged(); } }

        public int Width { get; set; } = -1;

        public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }

        public bool Visible { get => visible; set { visible = value; OnChanged(); } }

        public bool IsLeft { get; set; }

        public bool IsDefaultButton { get; set; }

        public EditorButtonImageOptions ImageOptions { get; set; } = new EditorButtonImageOptions();

        public KeyShortcut Shortcut { get; set; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public string ToolTip { get; set; }

        public object Tag { get; set; }

        public SuperToolTip SuperTip { get; set; }

        /// <summary>Position of the button in its collection.</summary>
        public int Index => Collection?.IndexOf(this) ?? -1;

        internal EditorButtonCollection Collection { get; set; }

        /// <summary>The text the stand-in's button shows for the kind.</summary>
        internal string DisplayCaption
        {
            get
            {
                if (!string.IsNullOrEmpty(caption))
                    return caption;
                // DevExpress paints each predefined kind as a skin glyph, but this stub shows a
                // text character instead. It uses the character only when Caption is empty, and
                // falls back to the ellipsis for Glyph, Ellipsis and any kind not listed.
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.DropDown: case ButtonPredefines.Down: return "▾";
                    case ButtonPredefines.Up: return "▴";
                    case ButtonPredefines.Delete: case ButtonPredefines.Close: case ButtonPredefines.Clear: return "×";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    case ButtonPredefines.OK: return "OK";
                    case ButtonPredefines.Left: return "<";
                    case ButtonPredefines.Right: return ">";
                    case ButtonPredefines.Search: return "?";
                    default: return "…";
                }
            }
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class EditorButtonImageOptions : ImageOptions
    {
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                Add(button);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            item.Collection = this;
            item.Changed += ItemChanged;
            base.InsertItem(index, item);
            OnCollectionChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= ItemChanged;
            base.RemoveItem(index);
            OnCollectionChanged();
        }

        protected override void ClearItems()
        {
            foreach (EditorButton button in this)
                button.Changed -= ItemChanged;
            base.ClearItems();
            OnCollectionChanged();
        }

        private void ItemChanged(object sender, EventArgs e) => OnCollectionChanged();

        private void OnCollectionChanged() => CollectionChanged?.Invoke(this, EventArgs.Empty);
    }
}
