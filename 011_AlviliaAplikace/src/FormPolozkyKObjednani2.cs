/*
 * Lists stock cards that already carry a positive MnozstviKObjednani and belong to stock items
 * with a named supplier. The user can send the selected cards to a new issued order. It computes
 * no quantities itself: the filter set in OnRunning decides which cards appear, and the click
 * handler passes on the stored values.
 */
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    public class FormPolozkyKObjednani2 : Alvilia.Aplikace.Forms.FormKniha<SkladovaKarta>
    {
        Torravio.Framework.Application.AXMenuButton TlacitkoVytvorOV;

        public FormPolozkyKObjednani2(Torravio.Framework.AXFormTask task = null) : base(task)
        {

        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoVytvorOV = PridejTlacitkoAkce("Objednat u dodavatele", TlacitkoVytvorOV_Clicked);
            TlacitkoVytvorOV.ImageName = "Forward";
            TlacitkoVytvorOV.Enabled = true;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            // The filter keeps cards of stock items whose supplier's ThisString is not null.
            // Together with MnozstviKObjednani > 0, this means every listed card has something to
            // order.
            this.Collection.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("MnozstviKObjednani > 0 and Polozka.JeSkladovaPolozka and Polozka.Dodavatel.ThisString is not null");
        }

        /// <summary>
        /// Passes each selected card's key and MnozstviKObjednani to the new order form, taking
        /// only the first occurrence of each key. No positivity check is made here, so only the
        /// list filter keeps the quantities above zero.
        /// </summary>
        private void TlacitkoVytvorOV_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem menuItem)
            {
                Forms.FormData fce = (Forms.FormData)menuItem.Form;
                var item = ChovaniAplikace.ZalozData(fce, typeof(ObjednavkaVystavena));

                if (item is FormDokladObjednavkyVystavene form)
                {
                    var predat = new Dictionary<int, double>();

                    foreach (var id in fce.SelectedDataObjects)
                    {
                        if (!predat.ContainsKey((int)id.Key))
                        {
                            predat.Add((int)id.Key, id.GetValue<double>("MnozstviKObjednani"));
                        }
                    }

                    form.KliceSkladovýchKaretKNacteni = predat;
                }
            }
        }
    }
}
