// Stand-in for DevExpress.XtraEditors.ViewInfo, Drawing and Accessibility classes (DevExpress isn't served):
// the stand-in editors draw through WinForms, so these only name an editor's parts when it is registered.
namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo { }

    public class ButtonEditViewInfo : BaseEditViewInfo
    {
        private readonly System.Windows.Forms.Control owner, text;

        public ButtonEditViewInfo() { }

        internal ButtonEditViewInfo(System.Windows.Forms.Control owner, System.Windows.Forms.Control text)
        {
            this.owner = owner; this.text = text;
        }

        /// <summary>The text area, in the editor's coordinates.</summary>
        public System.Drawing.Rectangle GetTextBounds() => text?.Bounds ?? owner?.ClientRectangle ?? System.Drawing.Rectangle.Empty;

        /// <summary>What is under the mouse: the editor button there, if any.</summary>
        public EditHitInfo HotInfo => new EditHitInfo(FindButton(owner));

        private static object FindButton(System.Windows.Forms.Control parent)
        {
            if (parent == null)
                return null;
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                if (c.Tag is Controls.EditorButton b && c.Visible && c.ClientRectangle.Contains(c.PointToClient(System.Windows.Forms.Cursor.Position)))
                    return new Drawing.EditorButtonObjectInfoArgs(b);
                object inner = FindButton(c);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }

    /// <summary>What is at a point of an editor.</summary>
    public class EditHitInfo
    {
        public EditHitInfo(object hitObject) => HitObject = hitObject;

        public object HitObject { get; }
    }

    /// <summary>Can tell the height it needs for a width.</summary>
    public interface IHeightAdaptable
    {
        int CalcHeight(Utils.Drawing.GraphicsCache cache, int width);
    }

    /// <summary>Where a memo editor shows its text, and the height the text needs.</summary>
    public class MemoEditViewInfo : BaseEditViewInfo, IHeightAdaptable
    {
        private readonly System.Windows.Forms.Control owner, text;

        internal MemoEditViewInfo(System.Windows.Forms.Control owner, System.Windows.Forms.Control text)
        {
            this.owner = owner; this.text = text;
        }

        public System.Drawing.Rectangle MaskBoxRect => text?.Bounds ?? System.Drawing.Rectangle.Empty;

        public System.Drawing.Rectangle ClientRect => owner?.ClientRectangle ?? System.Drawing.Rectangle.Empty;

        public Utils.Drawing.ObjectPainter BorderPainter { get; } = new Utils.Drawing.ObjectPainter();

        /// <summary>The height of the editor's text wrapped at the width.</summary>
        public int CalcHeight(Utils.Drawing.GraphicsCache cache, int width)
        {
            string s = text?.Text ?? "";
            var font = text?.Font ?? System.Drawing.SystemFonts.DefaultFont;
            return System.Windows.Forms.TextRenderer.MeasureText(string.IsNullOrEmpty(s) ? " " : s, font, new System.Drawing.Size(System.Math.Max(1, width), int.MaxValue),
                System.Windows.Forms.TextFormatFlags.WordBreak | System.Windows.Forms.TextFormatFlags.TextBoxControl).Height;
        }
    }

    /// <summary>Measures rich text for an editor of its kind.</summary>
    public class RichTextEditViewInfo : BaseEditViewInfo, System.IDisposable
    {
        private readonly System.Windows.Forms.RichTextBox box = new System.Windows.Forms.RichTextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };

        public RichTextEditViewInfo(Repository.RepositoryItemRichTextEdit item) => Item = item;

        public Repository.RepositoryItemRichTextEdit Item { get; }

        /// <summary>Takes the text, RTF or plain.</summary>
        public void LoadText(string text)
        {
            if (text != null && text.TrimStart().StartsWith("{\\rtf"))
                box.Rtf = text;
            else
                box.Text = text ?? "";
        }

        /// <summary>Takes the item's font.</summary>
        public void UpdatePaintAppearance() => box.Font = Item?.Appearance.GetFont() ?? box.Font;

        /// <summary>The height the text needs wrapped at the width.</summary>
        public int CalcHeight(int width) =>
            System.Windows.Forms.TextRenderer.MeasureText(box.Text.Length == 0 ? " " : box.Text, box.Font, new System.Drawing.Size(System.Math.Max(1, width), int.MaxValue),
                System.Windows.Forms.TextFormatFlags.WordBreak | System.Windows.Forms.TextFormatFlags.TextBoxControl).Height;

        public void Dispose() => box.Dispose();
    }

    public class PopupContainerEditViewInfo : ButtonEditViewInfo
    {
        public PopupContainerEditViewInfo() { }

        internal PopupContainerEditViewInfo(System.Windows.Forms.Control owner, System.Windows.Forms.Control text) : base(owner, text) { }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }

    public class ButtonEditPainter : BaseEditPainter { }
}

namespace DevExpress.Accessibility
{
    public class BaseAccessible { }

    public class ButtonEditAccessible : BaseAccessible { }
}
