/*
 * Adds download and open buttons to the menu for VerzeSouboru records. Download passes all
 * selected objects of the calling control to AplikaceHelper.Stahnout, while open awaits
 * AplikaceHelper.Otevrit for the focused object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VerzeSouboru))]
    public class ChovaniVerzeSouboru : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);

            var stahnout = new AXMenuButton(proPrvek.Form) { Enabled = true, ForControl = proPrvek, ImageName = "Download", Caption = "Stáhnout soubor" };
            stahnout.Clicked += stahnout_Clicked;
            menu.Add(stahnout);
            var otevrit = new AXMenuButton(proPrvek.Form) { Enabled = true, ForControl = proPrvek, ImageName = "Open", Caption = "Otevřít soubor" };
            otevrit.Clicked += otevrit_Clicked;
            menu.Add(otevrit);
            
            return menu;
        }

        /// <summary>
        /// As an async void handler the menu does not wait for Otevrit, and its exceptions are not
        /// returned to the caller; only a focused VerzeSouboru is opened, any other focus is
        /// ignored.
        /// </summary>
        private async void otevrit_Clicked(object sender, EventArgs e)
        {
            if(sender is AXMenuItem ami && ami.ForControl is IAXFocusedDataProvider idp && idp.FocusedDataObject is VerzeSouboru v)
                await AplikaceHelper.Otevrit(idp.FocusedDataObject);
        }

        private void stahnout_Clicked(object sender, EventArgs e)
        {
            if(sender is AXMenuItem ami && ami.ForControl is IAXDataSelectionProvider asp)
                AplikaceHelper.Stahnout(asp.SelectedDataObjects.ToArray());
        }
    }
}
