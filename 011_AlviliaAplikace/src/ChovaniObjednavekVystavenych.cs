/*
 * Adds an issuing action to the menu for ObjednavkaVystavena records that opens a Prijemka detail
 * form loaded with the selected records' keys. DejMenuAkci builds the button and wires it to
 * NactiPR_Clicked. The handler passes the keys to the new form and shows it.
 */
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using System.Threading.Tasks;
using static System.Windows.Forms.ListView;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ObjednavkaVystavena))]
    public class ChovaniObjednavekVystavenych : ChovaniDokladu
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var lst = base.DejMenuAkci(proPrvek);

            // When SupervisorKlasikCore.Projekt2010 is set, only the base menu is returned.
            if (SupervisorKlasikCore.Projekt2010) return lst;

            // The button appears only in a top-level KnihaObjednavkaVystavena form that is not
            // opened as a lookup.
            if (proPrvek.Form.Task is KnihaObjednavkaVystavena
                && !((FormData)proPrvek.Form).FormJakoHledacek
                && proPrvek.Form.ParentForm == null
                )
            {
                var btn = new AXMenuButton(proPrvek.Form, "vystavPR");
                btn.Caption = "Vystavit příjemku";
                btn.ImageName = "Forward";
                btn.Enabled = true;
                btn.Clicked += NactiPR_Clicked;
                lst.Add(btn);
            }
            return lst;
        }


        void NactiPR_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem polozka)
            {
                var oData = (FormData)polozka.Form;
                // An editable form whose StavEditace is anything but Zobrazeni gets no action, so
                // keys are read only from a form in display state.
                if (oData is FormEditovatelneData
                    && ((FormEditovatelneData)polozka.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    return;
                }
                // If DejFormDetailu does not return a FormDokladPrijemka, nothing is shown.
                if (ChovaniAplikace.DejFormDetailu(oData, typeof(Prijemka)) is FormDokladPrijemka formData)
                {
                    // Each selected object's Key is unboxed to int, so a key of another type fails
                    // when the sequence is enumerated.
                    formData.KliceObjednavekKNacteni = oData.SelectedDataObjects.Select(x => (int)x.Key);
                    formData.Show();
                }
            }
        }
    }
}
