// Stand-in for DevExpress.XtraGauges.Core.Drawing (DevExpress isn't served): gauge brushes and
// appearances, kept as set; a solid brush reads its colour from "Color:#RRGGBB" or a colour name.
using System.Drawing;

namespace DevExpress.XtraGauges.Core.Drawing
{
    public abstract class BrushObject : System.IDisposable
    {
        public void Dispose() { }
    }

    public class SolidBrushObject : BrushObject
    {
        public SolidBrushObject() { }

        public SolidBrushObject(Color color) { Color = color; }

        public SolidBrushObject(string description)
        {
            string s = description ?? "";
            if (s.StartsWith("Color:")) s = s.Substring(6);
            try { Color = ColorTranslator.FromHtml(s); } catch (System.Exception) { Color = Color.Empty; }
        }

        public Color Color { get; set; }
    }

    public class BaseShapeAppearance
    {
        public BrushObject ContentBrush { get; set; }
        public BrushObject BorderBrush { get; set; }
        public BrushObject BackgroundBrush { get; set; }
        public float BorderWidth { get; set; }
    }

    public class RangeBarAppearance : BaseShapeAppearance { }

    public class ScaleAppearance
    {
        public BrushObject Brush { get; set; }
        public float Width { get; set; } = 2;
    }

    public class TextSpotAppearance
    {
        public BrushObject TextBrush { get; set; }
        public Font Font { get; set; }
    }
}
