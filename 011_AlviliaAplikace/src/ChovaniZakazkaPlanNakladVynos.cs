using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování plánu zakázky.
    /// </summary>
    [AXProxy(typeof(ZakazkaPlanNakladVynos))]
    public class ChovaniZakazkaPlanNakladVynos : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Poskytuje nabídku prvků dostupných v menu Akce glbobálního menu pro aplikaci.
        /// </summary>
        /// <param name="proPrvek">Prvek pro který je nabídka dotazována.</param>
        /// <returns>Seznam položek menu.</returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var akce = base.DejMenuAkci(proPrvek);

            var doplnik = new AXMenuItem(proPrvek.Form, null)
            {
                Caption = "Prepočti",
                ImageName = "arrows/next",
                ShowMode = AXMenuItem.MenuShowModeEnum.Bar | AXMenuItem.MenuShowModeEnum.Context |
                    AXMenuItem.MenuShowModeEnum.Shortcut | AXMenuItem.MenuShowModeEnum.Grid,
                Enabled = true
            };
            doplnik.Clicked += Spusteni_Clicked;
            akce.Add(doplnik);
            return akce;
        }

        private void Spusteni_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem menuItem)
            {
                // Unlike the plan recalculation, this works directly on the order object from the
                // form, in the form's session, and nothing is saved here.
                if((menuItem.Form as Forms.FormEditovatelneData)?.FocusedDataObject is Zakazka zakazka)
                    ZakazkaPlanNakladVynos.PrepoctiZakazku(zakazka);
            }
        }
    }
}
