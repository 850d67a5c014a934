/*
 * Extends the Slozka context menu, inherited through ChovaniSouboruSlozek, with upload and
 * download buttons bound to the control that opened the menu. Upload hands the control's focused
 * object to Soubor.Nahrat, and download passes every selected object to AplikaceHelper.Stahnout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework.Application;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.XtraReports.Parameters;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Slozka))]
    public class ChovaniSlozek : ChovaniSouboruSlozek
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);

            var nahrat = new AXMenuButton(proPrvek.Form) { ForControl = proPrvek, ImageName = "Up", Enabled = true, Caption = "Nahrát soubor" };
            nahrat.Clicked += nahrat_Clicked;
            menu.Add(nahrat);
            var stahnout = new AXMenuButton(proPrvek.Form) { Enabled = true, ForControl = proPrvek, Caption = "Stáhnout soubor" };
            stahnout.ImageName = "Download";
            stahnout.Clicked += stahnout_Clicked;
            menu.Add(stahnout);

            return menu;
        }

        private void stahnout_Clicked(object sender, EventArgs e)
        {
            // A click from a control that is not a selection provider does nothing; the selection
            // is read when the button is clicked, not when the menu is built.
            if(sender is AXMenuItem ami && ami.ForControl is IAXDataSelectionProvider asp)
                AplikaceHelper.Stahnout(asp.SelectedDataObjects.ToArray());
        }

        private void nahrat_Clicked(object sender, System.EventArgs e)
        {
            // Does nothing unless the control exposes a focused object, which goes to
            // Soubor.Nahrat unchanged, so a null focus is passed through.
            if(sender is AXMenuItem ami && ami.ForControl is IAXFocusedDataProvider idp)
                Soubor.Nahrat(idp.FocusedDataObject);
        }
    }
}
