// Stand-in for DevExpress.XtraGauges.Core.StyleManager (DevExpress isn't served): the gauge style chooser;
// the stand-in has no styles to offer.
namespace DevExpress.XtraGauges.Core
{
    public static class StyleManager
    {
        public static void Show(Win.GaugeControl gaugeControl) { }
    }
}
