/*
 * Adds an action button to the SkladovaKarta book form. The button creates a new
 * ObjednavkaVystavena through ChovaniAplikace.ZalozData and gives the resulting order form the
 * keys of the selected cards, each mapped to its MnozstviKObjednani value. The button field is set
 * only in GenerujMenu, and the handler reads the data form from the clicked menu item.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    public class FormKnihaSkladovychPolozek : FormKniha<SkladovaKarta>
    {
        private AXMenuButton TlacitkoVytvorOV;

        public FormKnihaSkladovychPolozek(AXFormTask task = null) : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoVytvorOV = PridejTlacitkoAkce("Objednat u dodavatele", TlacitkoVytvorOV_Clicked);
            TlacitkoVytvorOV.ImageName = "Forward";
            TlacitkoVytvorOV.Enabled = true;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        private void TlacitkoVytvorOV_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem tlacitko)
            {
                var formData = (FormData)tlacitko.Form;
                var rezultat = ChovaniAplikace.ZalozData(formData, typeof(ObjednavkaVystavena));
                // If ZalozData yields anything other than an order form, no keys are passed.
                if (rezultat is FormDokladObjednavkyVystavene formOV)
                {
                    var klice = new Dictionary<int, double>();
                    foreach (var skl in formData.SelectedDataObjects)
                    {
                        // Only the first occurrence of a key is kept, so Add never meets a
                        // duplicate.
                        if (!klice.ContainsKey((int)skl.Key))
                        {
                            klice.Add((int)skl.Key, skl.GetValue<double>("MnozstviKObjednani"));
                        }
                    }
                    formOV.KliceSkladovýchKaretKNacteni = klice;
                }
            }
        }
    }
}
