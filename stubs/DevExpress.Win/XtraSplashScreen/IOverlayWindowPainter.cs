// Stand-in for DevExpress.XtraSplashScreen.IOverlayWindowPainter (DevExpress isn't served): a custom painter of the
// overlay; the stand-in overlay draws nothing, so it is never called.
namespace DevExpress.XtraSplashScreen
{
    public interface IOverlayWindowPainter
    {
    }
}
