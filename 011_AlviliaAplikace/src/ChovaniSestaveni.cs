/*
 * Adds a "send to heaven" button to the action menu for Sestaveni records. Its click handler
 * checks the focused record and, when that record has SestaveniNaNebi set, calls
 * Menu.NahratNaAzure.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování pro objekt sestavení.
    /// </summary>
    [AXProxy(typeof(Sestaveni))]
    public class ChovaniSestaveni : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var ret = base.DejMenuAkci(proPrvek);
            // A new button is created and its handler attached on every call, and the button is
            // appended after the base items.
            AXMenuButton tlacitkoDonebe = new AXMenuButton(proPrvek.Form);
            tlacitkoDonebe.Caption = "Odešli sestavení do nebe";
            tlacitkoDonebe.Enabled = true;
            tlacitkoDonebe.ForControl = proPrvek;
            ret.Add(tlacitkoDonebe);
            tlacitkoDonebe.Clicked += donebe_Clicked;
            return ret;
        }

        private void donebe_Clicked(object sender, EventArgs e)
        {
            // Each check below guards the next cast. If any check fails, the click does nothing.
            if (sender is AXMenuItem)
            {
                AXMenuItem tlacitko = (AXMenuItem)sender;
                if (tlacitko.ForControl is IAXFocusedDataProvider provider)
                {
                    if (provider.FocusedDataObject != null)
                    {
                        if (provider.FocusedDataObject.DataType == typeof(Sestaveni))
                        {
                            Sestaveni s = provider.FocusedDataObject.GetDataObject(tlacitko.Form.DataSpace) as Sestaveni;
                            if (s != null && s.SestaveniNaNebi != null)
                            {
                                // The resolved Sestaveni is not passed; it only gates the call.
                                Menu.NahratNaAzure();
                            }
                        }
                    }
                }
            }
        }
    }
}
