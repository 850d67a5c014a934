using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The rich text editor of a layout item (AXLayoutItemControl gives it at least 100 points of height so
    /// it is never squeezed to one line). Written from its caller; nothing more of it is in the files.
    /// </summary>
    public class AXRichTextControlWin : RichTextBox
    {
    }
}
