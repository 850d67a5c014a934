/*
 * Lists advance-payment orders that are waiting for a payment request. The action button reserves
 * the selected orders in bulk and issues advance invoices for the same keys. It then shows the
 * resulting message and recomputes the order filter so the processed orders can drop out of the
 * list.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Data;
using System.Linq;


namespace Alvilia.Aplikace
{
    public class FormEshopVychystaniPlatbaPredem : FormEshopVychystaniObjednavek
    {
        public FormEshopVychystaniPlatbaPredem(AXFormTask task = null) : 
            
            base(task, x => x.ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha && x.SystemovyStav == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení, "Rezervovat a vyzvat k plabě") { }

        
        protected override async void AkceClicked(object sender, EventArgs e) {
            var objednavkyPordezapatku = ObjednavkaDoslaValidace.HromadnaRezervaceObjednavek(Tabulka.SelectedDataObjects.Select(x => x.Key));
            // The reservation result is passed by ref, so the invoice step can change it, and its
            // final value is what the user sees.
            ChovaniObjednavekDoslych.HromadneVystaveniZalohovychFaktur(ref objednavkyPordezapatku, Tabulka.SelectedDataObjects.Select(x => x.Key));
            SupervisorCore.ShowDialogMessage(objednavkyPordezapatku);
            // Writes the new criteria straight into the "filtrkvybaveni" slot without the wait
            // window used by nactiobjednavky.
            Collection.Filters.SystemFilters["filtrkvybaveni"] = DejDiltrAkce();
        }
    }
}
