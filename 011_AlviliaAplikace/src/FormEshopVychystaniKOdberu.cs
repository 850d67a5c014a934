/*
 * Variant of the order-dispatch form: it passes its base a delivery-type predicate that excludes
 * personal pickup, along with the action caption. The action reserves the selected orders in bulk
 * and then rebuilds the dispatch filter.
 */
using Torravio.Framework;

using System;

using System.Linq;

namespace Alvilia.Aplikace
{
    public class FormEshopVychystaniKOdberu : FormEshopVychystaniObjednavek
    {

        public FormEshopVychystaniKOdberu(AXFormTask task = null) : base(task, x => x.ZpusobDodani.Typ != TypDodaniEnum.Osobní_odběr, "Rezervovat a vyzvat k odběru")
        {
        }

        /// <summary>
        /// The result of the bulk reservation is shown as a dialog, and the "filtrkvybaveni" system
        /// filter is replaced with the one DejDiltrAkce returns.
        /// </summary>
        protected override void AkceClicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage(ObjednavkaDoslaValidace.HromadnaRezervaceObjednavek(Tabulka.SelectedDataObjects.Select(x => x.Key)));
            Collection.Filters.SystemFilters["filtrkvybaveni"] = DejDiltrAkce();
        }
    }
}
