// Stand-in for DevExpress.XtraEditors.HtmlContentControl (DevExpress isn't served): shows its HTML template filled from
// its data context (${Name} takes the context's property Name) as plain text, a line for each block element; an image
// field (<img src='${Name}'>) is drawn at the top left when its value is an image.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class HtmlContentControl : Control
    {
        private object dataContext;

        public HtmlContentControl()
        {
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
        }

        public Utils.Html.HtmlTemplate HtmlTemplate { get; } = new Utils.Html.HtmlTemplate();

        public object DataContext
        {
            get => dataContext;
            set { dataContext = value; Invalidate(); }
        }

        private object Field(string name) => dataContext?.GetType().GetProperty(name)?.GetValue(dataContext, null);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string template = HtmlTemplate.Template ?? "";
            int top = 4;
            var img = Regex.Match(template, @"<img[^>]*src=['""]\$\{(\w+)\}['""]");
            if (img.Success && Field(img.Groups[1].Value) is Image image)
            {
                int h = Math.Min(image.Height, 64), w = image.Width * h / Math.Max(1, image.Height);
                e.Graphics.DrawImage(image, new Rectangle(4, top, w, h));
                top += h + 4;
            }
            string text = Regex.Replace(template, @"<img[^>]*>", "");
            text = Regex.Replace(text, @"</(div|p|li|h\d)>|<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</span>\s*<span[^>]*>", " ");
            text = Regex.Replace(text, @"<[^>]+>", "");
            text = Regex.Replace(text, @"\$\{(\w+)\}", m => Convert.ToString(Field(m.Groups[1].Value)));
            text = Regex.Replace(text, @"[ \t]*\n\s*", "\n").Trim();
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(4, top, Width - 8, Height - top), ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
