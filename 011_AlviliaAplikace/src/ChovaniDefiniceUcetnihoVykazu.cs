/*
 * Attaches behaviour to DefiniceUcetnihoVykazu records. The action menu is the base one unchanged.
 * A click handler opens the record's Vykaz bytes as a workbook and shows the text of its first
 * cell.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DefiniceUcetnihoVykazu))]
    public class ChovaniDefiniceUcetnihoVykazu:ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(Torravio.Framework.IAXInteractive proPrvek)
        {
            return base.DejMenuAkci(proPrvek);
        }

        /// <summary>
        /// Walks from sender to the menu item, then to its FormKarta, then to the focused
        /// DefiniceUcetnihoVykazu. It stops silently when any cast gives null. Validation is
        /// requested before the bytes are read.
        /// </summary>
        private void Prijmout_Clicked(object sender, EventArgs e)
        {
            var tento = sender as AXMenuItem;
            if (tento != null) {
                var forma = tento.Form as FormKarta;
                if (forma != null) {
                    var shen = forma.FocusedDataObject as DefiniceUcetnihoVykazu;
                    if (shen != null) {
                        forma.RequestValidation();
                        using (System.IO.Stream mem = new System.IO.MemoryStream(shen.Vykaz)) {
                            var wbk = new DevExpress.Spreadsheet.Workbook();
                            wbk.LoadDocument(mem);
                            // Cells[0, 0] is A1, and DisplayText is its text as formatted for
                            // display.
                            SupervisorCore.ShowDialogMessage(wbk.Worksheets[0].Cells[0, 0].DisplayText);
                        }
                    }

                }

            }

        }

    }
}
