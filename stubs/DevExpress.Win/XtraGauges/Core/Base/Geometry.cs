// Stand-in for DevExpress.XtraGauges.Core.Base (DevExpress isn't served): points and factors of gauge
// layouts.
namespace DevExpress.XtraGauges.Core.Base
{
    public struct PointF2D
    {
        public PointF2D(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public struct FactorF2D
    {
        public FactorF2D(float x, float y) { XFactor = x; YFactor = y; }
        public float XFactor { get; set; }
        public float YFactor { get; set; }
    }
}
