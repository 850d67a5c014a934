// Stand-in for DevExpress.XtraGauges.Core.Model (DevExpress isn't served): shape types, tick marks and
// ranges of gauge scales, kept as set.
using DevExpress.XtraGauges.Core.Drawing;

namespace DevExpress.XtraGauges.Core.Model
{
    public enum TickmarkShapeType { Default, Style1, Style2, Style3, Style4, Circular_Style1_1, Linear_Style1_1, Circular_Style11_1, Linear_Style2_1 }
    public enum LabelOrientation { Default, Horizontal, Radial, Tangent, LeftToRight, RightToLeft, BottomToTop, TopToBottom }
    public enum ScaleOrientation { Vertical, Horizontal }
    public enum NeedleShapeType { Default, CircularFull_Style1, CircularFull_Style2, CircularFull_Style3, CircularFull_Style4 }
    public enum MarkerPointerShapeType { Default, Style1, Style2, Style3, Triangle, Diamond }
    public enum BackgroundLayerShapeType { Default, CircularFull_Style1, CircularFull_Style2, CircularFull_Style3, Linear_Style1 }

    public class MajorTickmark
    {
        public string FormatString { get; set; } = "{0}";
        public float ShapeOffset { get; set; }
        public TickmarkShapeType ShapeType { get; set; }
        public Base.FactorF2D ShapeScale { get; set; }
        public float TextOffset { get; set; }
        public LabelOrientation TextOrientation { get; set; }
        public bool AllowTickOverlap { get; set; }
        public bool ShowTick { get; set; } = true;
        public bool ShowText { get; set; } = true;
    }

    public class MinorTickmark
    {
        public float ShapeOffset { get; set; }
        public TickmarkShapeType ShapeType { get; set; }
        public bool ShowTick { get; set; } = true;
    }

    public interface IRange
    {
        string Name { get; set; }
        float StartValue { get; set; }
        float EndValue { get; set; }
    }

    public class RangeBase : IRange
    {
        public string Name { get; set; }
        public float StartValue { get; set; }
        public float EndValue { get; set; }
        public float StartThickness { get; set; }
        public float EndThickness { get; set; }
        public float ShapeOffset { get; set; }
        public BaseShapeAppearance AppearanceRange { get; } = new BaseShapeAppearance();
    }

    public class ArcScaleRange : RangeBase { }
}
