using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The data-field control SupervisorKlasikWin.GetControl builds for the custom control "map" of a form (a postal address on a map; no form asks for it yet): the control host only.
    /// </summary>
    public class PostovniAdresaMapaControl : AXControlControl
    {
    }
}
