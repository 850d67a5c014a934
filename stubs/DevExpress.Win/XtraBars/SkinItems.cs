// Stand-in for the DevExpress.XtraBars skin and palette selector items (DevExpress isn't served): plain bar items;
// skins aren't drawn here, so they offer no list.
namespace DevExpress.XtraBars
{
    public class SkinRibbonGalleryBarItem : BarItem { }

    public class SkinPaletteRibbonGalleryBarItem : BarItem { }

    public class SkinDropDownButtonItem : BarItem { }

    public class SkinPaletteDropDownButtonItem : BarItem { }
}
