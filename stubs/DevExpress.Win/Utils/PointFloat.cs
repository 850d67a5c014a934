// Stand-in for DevExpress.Utils.PointFloat (DevExpress isn't served): a report control's location.
namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static implicit operator System.Drawing.PointF(PointFloat p) => new System.Drawing.PointF(p.X, p.Y);
    }
}
