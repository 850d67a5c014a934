/*
 * Adds three buttons to the book of production orders: a receipt for finished products, an issue
 * slip for components, and a production-plan report. The receipt and issue handlers pass the
 * selected orders' keys to the matching detail form through KliceVPKNacteni and show that form.
 * Both return early when the book is editable and not in display state. The plan button runs the
 * SestavaPlanVyroby task and is enabled according to the user's right to that task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniPrikaz))]
    public class ChovaniVyrobnihoPrikazu : ChovaniDokladu
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menuList = base.DejMenuAkci(proPrvek);

            // The buttons appear only in a book whose DataType is exactly VyrobniPrikaz; a book
            // typed to a subclass gets none.
            var fm = proPrvek.Form as FormKniha;
            if (fm != null)
            {
                if (fm.DataType == typeof(VyrobniPrikaz))
                {
                    var d1 = new AXMenuButton(proPrvek.Form, "vystavPR")
                    {
                        Caption = "Příjemka na výrobky",
                        
                        ImageName = "Forward",
                        Enabled = true,
                    };
                    d1.Clicked += nactiPR_Clicked;
                    menuList.Add(d1);

                    var d = new AXMenuButton(proPrvek.Form, "vystavVY")
                    {
                        Caption = "Výdejka na komponenty",
                        
                        ImageName = "Forward",
                        Enabled = true,
                    };
                    d.Clicked += VystavVY_Clicked;
                    menuList.Add(d);

                    // A new plan task is created on each menu build, and its permission check is
                    // read once, when the button is built.
                    SestavaPlanVyroby planVyroby = new Katalog.Ulohy.SestavaPlanVyroby();

                    var planVyrobyBtn = new AXMenuButton(proPrvek.Form, "planVyroby")
                    {
                        Caption = "Plán výroby",
                        Enabled = planVyroby.MaPrihlasenyUzivatelPravoKUloze,
                    };
                    // The async lambda catches and shows failures from RunEx, because nothing
                    // awaits an event handler.
                    planVyrobyBtn.Clicked += async (sender, e) => {
                        try
                        {
                            await planVyroby.RunEx();
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.ShowException(ex);
                        }
                    };
                    menuList.Add(planVyrobyBtn);
                }
            }

            return menuList;
        }

        private void VystavVY_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem itm)
            {
                var form = (FormData)itm.Form;

                // Nothing happens while the form is in any editing state other than Zobrazeni.
                if (form is FormEditovatelneData feda && feda.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    return;
                // Asks for the detail form of Vydejka. Nothing opens unless it is a
                // FormDokladVydejka.
                var desser = ChovaniAplikace.DejFormDetailu(form, typeof(Vydejka)) as IAXInteractive;
                if (desser is FormDokladVydejka prijemkaForm)
                {
                    // The keys are cast to int and evaluated lazily from SelectedDataObjects.
                    prijemkaForm.KliceVPKNacteni = form.SelectedDataObjects.Select(x => (int)x.Key);
                    prijemkaForm.Show();
                }
            }
        }

        private void nactiPR_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem itm)
            {
                var form = (FormData)itm.Form;

                if (form is FormEditovatelneData feda && feda.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    return;
                // Same flow as the issue-slip handler, but for the receipt detail form.
                var desser = ChovaniAplikace.DejFormDetailu(form, typeof(Prijemka)) as IAXInteractive;
                if (desser is FormDokladPrijemka prijemkaForm)
                {
                    prijemkaForm.KliceVPKNacteni = form.SelectedDataObjects.Select(x=>(int)x.Key);
                    prijemkaForm.Show();
                }
            }
        }

    }
}
