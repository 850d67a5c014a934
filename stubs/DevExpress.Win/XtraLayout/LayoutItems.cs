// Stand-in for DevExpress.XtraLayout items and groups (DevExpress isn't served). Items keep their caption,
// control, size and place; LayoutControl lays them out: items placed by designer code (Location/Size) stay
// where they were put, items added by code stack in order, table groups follow their rows and columns.
// Each captioned item shows its caption as a WinForms Label before (or above) its control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize }

    public enum TextAlignModeGroup { UseParentOptions, AlignLocal, AlignWithChildren, AutoSize, CustomSize }

    public enum TextAlignMode { AlignInLayoutControl, AlignInGroups, AlignInGroupsRecursive, AutoSize, CustomSize }

    public enum ItemVisibility { Always, Never }

    public class OptionsTableLayoutItem
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
    }

    public class ColumnDefinition
    {
        public ColumnDefinition() { }
        public ColumnDefinition(double width, SizeType sizeType) { Width = width; SizeType = sizeType; }
        public SizeType SizeType { get; set; } = SizeType.Percent;
        public double Width { get; set; } = 100;
    }

    public class RowDefinition
    {
        public RowDefinition() { }
        public RowDefinition(double height, SizeType sizeType) { Height = height; SizeType = sizeType; }
        public SizeType SizeType { get; set; } = SizeType.AutoSize;
        public double Height { get; set; } = 24;
    }

    public class ColumnDefinitions : Collection<ColumnDefinition>
    {
        public void AddRange(ColumnDefinition[] items) { foreach (var i in items) Add(i); }
    }

    public class RowDefinitions : Collection<RowDefinition>
    {
        public void AddRange(RowDefinition[] items) { foreach (var i in items) Add(i); }
    }

    public class OptionsTableLayoutGroup
    {
        public ColumnDefinitions ColumnDefinitions { get; } = new ColumnDefinitions();
        public RowDefinitions RowDefinitions { get; } = new RowDefinitions();
        public ColumnDefinition AddColumn() { var c = new ColumnDefinition(); ColumnDefinitions.Add(c); return c; }
        public RowDefinition AddRow() { var r = new RowDefinition(); RowDefinitions.Add(r); return r; }
        public int RowCount => RowDefinitions.Count;
        public int ColumnCount => ColumnDefinitions.Count;
    }

    public class OptionsItemText
    {
        public TextAlignMode TextAlignMode { get; set; }
        public bool AlignControlsWithHiddenText { get; set; }
        public int TextToControlDistance { get; set; } = 5;
    }

    public class OptionsPrintItem
    {
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public AppearanceObject AppearanceGroupCaption { get; } = new AppearanceObject();
        public bool AllowPrint { get; set; } = true;
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
        public bool ShowPropertyGrid { get; set; }
        public bool ShowLoadButton { get; set; } = true;
        public bool ShowSaveButton { get; set; } = true;
    }

    public abstract class BaseLayoutItem : Component, System.ComponentModel.ISupportInitialize
    {
        public HorzAlignment ContentHorzAlignment { get; set; }

        public VertAlignment ContentVertAlignment { get; set; }

        private string text;
        private bool textVisible = true;
        private LayoutVisibility visibility;
        private Size size;
        private Point location;
        private Label caption;

        internal bool Placed { get; private set; }

        private LayoutGroup parent;
        private string parentName;

        /// <summary>The group holding the item; setting it moves the item into that group.</summary>
        [Browsable(false)]
        public LayoutGroup Parent
        {
            get => parent;
            set
            {
                if (parent == value)
                    return;
                if (parent != null)
                    parent.Items.Remove(this);
                if (value != null)
                    value.Items.Add(this);
            }
        }

        internal void SetParent(LayoutGroup group) => parent = group;

        /// <summary>The name of the group the item belongs (or last belonged) to.</summary>
        public string ParentName
        {
            get => parent?.Name ?? parentName;
            set => parentName = value;
        }

        /// <summary>Whether the item is selected for customization.</summary>
        public bool Selected { get; set; }

        /// <summary>Where the item was last shown in its layout control (empty while hidden).</summary>
        internal Rectangle ViewBounds { get; set; }

        public event EventHandler TextChanged;

        /// <summary>Raised when the item is about to be shown (it was hidden or not yet shown).</summary>
        public event EventHandler Showing;

        /// <summary>Raised after the item has been shown.</summary>
        public event EventHandler Shown;

        private bool wasShown, showing;

        /// <summary>Raised once per showing, whether its layout measures the item first or arranges it at once.</summary>
        internal void RaiseShowing(bool shown)
        {
            if (shown && !wasShown && !showing)
            {
                showing = true;
                Showing?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void RaiseShown(bool shown)
        {
            bool raise = shown && !wasShown;
            wasShown = shown;
            showing = false;
            if (raise)
                Shown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void UpdateVisibility() => Invalidate();

        /// <summary>Reads the caption from a restored layout.</summary>
        protected virtual void XtraDeserializeText(DevExpress.Utils.Serializing.XtraEventArgs e) => Text = e.Value as string;

        internal void DeserializeText(string text) => XtraDeserializeText(new DevExpress.Utils.Serializing.XtraEventArgs(text));

        public LayoutControl Owner => Parent?.Owner ?? ownerOfRoot;
        internal LayoutControl ownerOfRoot;

        public string Name { get; set; }

        public virtual string Text
        {
            get => text ?? Name ?? "";
            set { text = value; Invalidate(); TextChanged?.Invoke(this, EventArgs.Empty); }
        }

        public virtual string CustomizationFormText { get; set; }

        public virtual bool TextVisible
        {
            get => textVisible;
            set { textVisible = value; Invalidate(); }
        }

        public Size TextSize { get; set; }

        public Locations TextLocation { get; set; }

        public int TextToControlDistance { get; set; } = 5;

        public TextAlignModeItem TextAlignMode { get; set; }

        public LayoutVisibility Visibility
        {
            get => visibility;
            set { visibility = value; UpdateVisibility(); }
        }

        public bool Visible => visibility != LayoutVisibility.Never && visibility != LayoutVisibility.OnlyInCustomization;

        public Size Size
        {
            get => size;
            set { size = value; Placed = true; Invalidate(); }
        }

        public Point Location
        {
            get => location;
            set { location = value; Placed = true; Invalidate(); }
        }

        public int Width { get => size.Width; set => Size = new Size(value, size.Height); }

        public int Height { get => size.Height; set => Size = new Size(size.Width, value); }

        public Rectangle Bounds => new Rectangle(location, size);

        public Padding Padding { get; set; } = new Padding(2);

        public Padding Spacing { get; set; }

        public virtual Size MinSize { get; set; }

        public Size MaxSize { get; set; }

        public SizeConstraintsType SizeConstraintsType { get; set; }

        public bool AllowHotTrack { get; set; }

        public bool AllowHide { get; set; } = true;

        public bool ShowInCustomizationForm { get; set; } = true;

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();

        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();

        public OptionsPrintItem OptionsPrint { get; } = new OptionsPrintItem();

        public SuperToolTip OptionsToolTip { get; set; }

        public bool IsHidden => !Visible;

        public bool IsGroup => this is LayoutGroup;

        public void HideToCustomization() => Visibility = LayoutVisibility.OnlyInCustomization;

        public void RestoreFromCustomization() => Visibility = LayoutVisibility.Always;

        /// <summary>Brings a hidden item back into <paramref name="group"/> (at its table cell options).</summary>
        public void RestoreFromCustomization(LayoutGroup group)
        {
            if (group != null && Parent != group) group.AddItem(this);
            RestoreFromCustomization();
        }

        /// <summary>Brings a hidden item back next to <paramref name="baseItem"/> in its group: before it (Left, Top) or after it (Right, Bottom).</summary>
        public void RestoreFromCustomization(BaseLayoutItem baseItem, InsertType insertType)
        {
            LayoutGroup group = baseItem?.Parent;
            if (group != null && baseItem != this)
            {
                Parent?.Items.Remove(this);
                int i = group.Items.IndexOf(baseItem);
                group.Items.Insert(insertType == InsertType.Left || insertType == InsertType.Top ? i : i + 1, this);
            }
            RestoreFromCustomization();
        }

        public void BeginInit() { }

        public void EndInit() { }

        protected void Invalidate() => Owner?.PerformLayout();

        /// <summary>The label showing the caption, made when first needed.</summary>
        /// <summary>A click on the item's caption.</summary>
        public event EventHandler Click;

        internal Label CaptionLabel(LayoutControl owner)
        {
            if (caption == null)
            {
                caption = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
                caption.Click += (s, e) => Click?.Invoke(this, EventArgs.Empty);
                owner.Controls.Add(caption);
            }
            caption.Text = Text;
            if (AppearanceItemCaption.Options.UseFont && AppearanceItemCaption.Font != null)
                caption.Font = AppearanceItemCaption.Font;
            if (!AppearanceItemCaption.ForeColor.IsEmpty)
                caption.ForeColor = AppearanceItemCaption.ForeColor;
            return caption;
        }

        internal void HideCaption() { if (caption != null) caption.Visible = false; }

        /// <summary>Shows the item in the rectangle, or hides it.</summary>
        internal abstract void Arrange(LayoutControl owner, Rectangle bounds, bool shown);

        /// <summary>The height the item wants when stacked with the others.</summary>
        internal abstract int PreferredHeight(int width);

        protected override void Dispose(bool disposing)
        {
            if (disposing) caption?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        /// <summary>
        /// In this stub the image is only stored, because Arrange never draws it; DevExpress shows
        /// an item's image next to its caption.
        /// </summary>
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }

        public ContentAlignment ImageAlignment { get; set; }

        private Control control;

        public LayoutControlItem() { }

        public LayoutControlItem(LayoutControl layoutControl, Control control)
        {
            layoutControl?.Root.Add(this);
            Control = control;
        }

        /// <summary>An item made for a group; it joins the group's items only when addToParent is set.</summary>
        public LayoutControlItem(LayoutControlGroup parent, bool addToParent)
        {
            if (addToParent)
                parent?.Add(this);
        }

        private string controlName;

        /// <summary>The name of the item's control (kept for a control not yet created).</summary>
        public virtual string ControlName
        {
            get => control?.Name ?? controlName;
            set => controlName = value;
        }

        /// <summary>The item's default smallest (getMin) or largest size: its control's.</summary>
        protected virtual Size CalcDefaultMinMaxSize(bool getMin) => control == null ? Size.Empty : getMin ? control.MinimumSize : control.MaximumSize;

        /// <summary>Applies the layout's read-only state to the item's editor; the plain item has none of its own.</summary>
        protected virtual void UpdateControlReadonlyStatus(DefaultBoolean status) { }

        public virtual Control Control
        {
            get => control;
            set
            {
                control = value;
                // The item shows its control when it is laid out shown (its VisibleChanged then tells the control's owner).
                if (control != null)
                    control.Visible = false;
                if (control != null && Owner != null && control.Parent != Owner)
                    Owner.Controls.Add(control);
                Invalidate();
            }
        }

        public ContentAlignment ControlAlignment { get; set; }

        public bool TrimClientAreaToControl { get; set; } = true;

        /// <summary>Whether the control takes the item's whole client area; if not, it keeps its size, placed by ControlAlignment.</summary>
        public bool FillControlToClientArea { get; set; } = true;

        public Size ControlMaxSize { get; set; }

        public Size ControlMinSize { get; set; }

        public ImageOptions ContentImageOptions => ImageOptions;

        public bool ContentVisible
        {
            get => control?.Visible ?? false;
            set { if (control != null) control.Visible = value; }
        }

        private bool ShowsCaption => TextVisible && !string.IsNullOrEmpty(Text);

        /// <summary>The caption width shared by the items of a group, so their editors line up (0: its own).</summary>
        internal int AlignedTextWidth { get; set; }

        /// <summary>The width its caption takes left of the control; 0 with no caption there.</summary>
        internal int LeftCaptionWidth(Font font) => !Visible || !ShowsCaption || TextLocation == Locations.Top ? 0
            : TextSize.Width > 0 ? TextSize.Width : TextRenderer.MeasureText(Text, font).Width + 4;

        internal override int PreferredHeight(int width)
        {
            int h = control?.Height ?? 20;
            if (SizeConstraintsType == SizeConstraintsType.Custom && MinSize.Height > 0)
                h = Math.Max(h, MinSize.Height);
            if (ShowsCaption && (TextLocation == Locations.Top || TextLocation == Locations.Bottom))
                h += 18;
            return h + 4;
        }

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            shown = shown && Visible;
            RaiseShowing(shown);
            ViewBounds = shown ? bounds : Rectangle.Empty;
            if (control != null && control.Parent == null)
                owner.Controls.Add(control);
            if (!shown)
            {
                HideCaption();
                if (control != null) control.Visible = false;
                RaiseShown(false);
                return;
            }
            // Content always sits a fixed 2 pixels inside the item's bounds in this stub, whatever
            // Padding and Spacing hold; DevExpress lays the item's content out inside its Padding
            // and keeps Spacing as room around the item.
            Rectangle area = Rectangle.Inflate(bounds, -2, -2);
            if (ShowsCaption)
            {
                Label label = CaptionLabel(owner);
                label.Visible = true;
                if (TextLocation == Locations.Top)
                {
                    label.Bounds = new Rectangle(area.X, area.Y, area.Width, 16);
                    area = new Rectangle(area.X, area.Y + 18, area.Width, Math.Max(0, area.Height - 18));
                }
                else
                {
                    // Any TextLocation other than Top puts the caption on the left in this stub,
                    // so Right and Bottom behave like Left; DevExpress places the caption on the
                    // side that TextLocation names.
                    int w = AlignedTextWidth > 0 ? AlignedTextWidth : LeftCaptionWidth(label.Font);
                    w = Math.Min(w, area.Width / 2);
                    label.Bounds = new Rectangle(area.X, area.Y, w, Math.Min(area.Height, 22));
                    // The gap between caption and control is a fixed 4 pixels here, and this stub
                    // ignores TextToControlDistance; DevExpress uses that property as the distance
                    // between an item's caption and its control.
                    area = new Rectangle(area.X + w + 4, area.Y, Math.Max(0, area.Width - w - 4), area.Height);
                }
            }
            else
                HideCaption();
            if (control != null)
            {
                int height = control is TextBoxBase tb && !tb.Multiline || control is DevExpress.XtraEditors.BaseEdit && !(control is DevExpress.XtraEditors.MemoEdit)
                    ? Math.Min(area.Height, Math.Max(control.Height, 20)) : area.Height;
                // Only MaxSize.Width under the Custom constraint type limits the control in this
                // stub, and MinSize only raises the stacked height; DevExpress keeps a
                // Custom-constrained item within both MinSize and MaxSize, in width and height.
                if (MaxSize.Width > 0 && SizeConstraintsType == SizeConstraintsType.Custom)
                    area.Width = Math.Min(area.Width, MaxSize.Width);
                control.Bounds = new Rectangle(area.X, area.Y, area.Width, Math.Max(height, 1));
                if (!FillControlToClientArea)
                {
                    int w = Math.Min(control.Width, area.Width), h = Math.Min(control.Height, area.Height), a = (int)ControlAlignment;
                    control.Bounds = new Rectangle(area.X + ((a & 0x222) != 0 ? (area.Width - w) / 2 : (a & 0x444) != 0 ? area.Width - w : 0),
                        area.Y + ((a & 0x70) != 0 ? (area.Height - h) / 2 : (a & 0x700) != 0 ? area.Height - h : 0), w, h);
                }
                control.Visible = true;
            }
            RaiseShown(true);
        }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { }

        public EmptySpaceItem(LayoutControlGroup parent) => parent?.Add(this);

        public override bool TextVisible { get => false; set { } }

        internal override int PreferredHeight(int width) => MinSize.Height > 0 ? MinSize.Height : 10;

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown) { }
    }

    public class SimpleLabelItem : BaseLayoutItem
    {
        internal override int PreferredHeight(int width) => 22;

        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown)
        {
            if (!(shown && Visible)) { HideCaption(); return; }
            Label label = CaptionLabel(owner);
            label.Visible = true;
            label.Bounds = Rectangle.Inflate(bounds, -2, -2);
        }
    }

    public class SimpleSeparator : BaseLayoutItem
    {
        public override bool TextVisible { get => false; set { } }

        internal override int PreferredHeight(int width) => 4;

        /// <summary>
        /// This stub draws nothing for a separator; DevExpress draws a thin separator line across
        /// the item's bounds.
        /// </summary>
        internal override void Arrange(LayoutControl owner, Rectangle bounds, bool shown) { }
    }

    /// <summary>
    /// In this stub a splitter is only an undrawn separator that the user cannot drag; in
    /// DevExpress the user drags a SplitterItem to resize the items on either side of it.
    /// </summary>
    public class SplitterItem : SimpleSeparator
    {
    }

    /// <summary>The items of a group, in the order they were added.</summary>
    public class LayoutGroupItemCollection : Collection<BaseLayoutItem>
    {
        private readonly LayoutGroup owner;

        internal LayoutGroupItemCollection(LayoutGroup owner) => this.owner = owner;

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items)
                Add(item);
        }

        public BaseLayoutItem FindByName(string name) => this.FirstOrDefault(i => i.Name == name);

        public void BeginUpdate() { }

        public void EndUpdate() => owner.Owner?.PerformLayout();

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            item.SetParent(owner);
            base.InsertItem(index, item);
            owner.Owner?.OnItemAdded(item);
            if (item is LayoutControlItem lci && lci.Control != null && owner.Owner != null && lci.Control.Parent != owner.Owner)
                owner.Owner.Controls.Add(lci.Control);
            owner.Owner?.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            if (owner.Owner != null) this[index].Arrange(owner.Owner, Rectangle.Empty, false);
            this[index].SetParent(null);
            base.RemoveItem(index);
            owner.Owner?.PerformLayout();
        }

        protected override void ClearItems()
        {
            foreach (BaseLayoutItem item in this)
            {
                if (owner.Owner != null) item.Arrange(owner.Owner, Rectangle.Empty, false);
                item.SetParent(null);
            }
            base.ClearItems();
            owner.Owner?.PerformLayout();
        }
    }
}
