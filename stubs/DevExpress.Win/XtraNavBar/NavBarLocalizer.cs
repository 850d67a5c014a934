// Stand-in for the DevExpress localizer of the navigation bar (DevExpress isn't served): the active localizer gives
// each string id its text; the stand-in's own default is the id's name.
using DevExpress.Utils.Localization;

namespace DevExpress.XtraNavBar
{
    public enum NavBarStringId
    {
        
    }

    public class NavBarLocalizer : XtraLocalizer<NavBarStringId>
    {
    }
}
