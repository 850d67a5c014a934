/*
 * Adds a menu action to discount group forms that opens a dialog for filling in discounts for
 * subjects of the focused group. DejMenuAkci appends the button only on editable data forms and
 * wires its click to UpravySlev_Clicked. UpravySlev_Clicked reads the focused object's key as the
 * group Oid and shows the dialog modally.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Graphics;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraBars;
using static DevExpress.XtraBars.Bars;
using DevExpress.XtraReports.UI;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SkupinaSlevy))]
    public class ChovaniSkupinySlevy : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> items = base.DejMenuAkci(proPrvek);
            // Other form kinds receive only the base menu items.
            if (proPrvek.Form is FormEditovatelneData)
            {
                AXMenuButton pkSKLADLIST = new AXMenuButton(proPrvek.Form, "doplnitSlevu");
                pkSKLADLIST.Caption = "Doplnit slevy k subjektům";
                pkSKLADLIST.ImageName = "Add";
                pkSKLADLIST.Enabled = true;
                pkSKLADLIST.Clicked += UpravySlev_Clicked;
                items.Add(pkSKLADLIST);
            }
            return items;
        }

        private void UpravySlev_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                // The sender's form is cast to FormData. The key is read as int?, so with no
                // focused row the handler returns without opening anything.
                int? idskupinySlev = (int?)((FormData)((AXMenuItem)sender).Form).FocusedDataObject?.Key;
                if (idskupinySlev == null)
                    return;

                // The dialog is disposed after closing. It is shown nested without an OK button
                // and receives the group Oid before ShowDialog.
                using (DialogNastavitSlevuSubjektu dialog = new DialogNastavitSlevuSubjektu(null)) 
                {
                    dialog.IsNested = true;
                    dialog.ShowOKButton = false;
                    dialog.SkupinaSlevyOid = (int)idskupinySlev;
                    dialog.ShowDialog();
                }
            }
        }
       
    }
}
