/*
 * Adds an "Export rozvozu" button to the action menu of Rozvoz objects shown in a FormData form,
 * wired to Tlacitko_Clicked; other forms get only the base menu.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Rozvoz))]
    public partial class ChovaniRozvozu : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);

            if (proPrvek.Form is FormData)
            {
                // The button is created for the element's form and has no ForControl or shortcut
                // set.
                AXMenuButton bNFSClearBuffer = new AXMenuButton(proPrvek.Form, null);
                bNFSClearBuffer.Caption = "Export rozvozu";
                bNFSClearBuffer.Clicked += new EventHandler(Tlacitko_Clicked);
                bNFSClearBuffer.Enabled = true;
                bNFSClearBuffer.ImageName = "Export";
                menu.Add(bNFSClearBuffer);
            }
            return menu;
        }

    }
}
