/*
 * Navigation, package and printing logic for the touch terminal form. Navigation methods switch
 * the WindowsUI view to a container or document and, when the hosted control already exists, hand
 * it the context object it works on. AktualizujMnozstvi and NactiBalicek walk the order lines in
 * Poradi order and change the matching work items in Prace, using the shared Zakazka and
 * PocetBalicku state. The tile handlers print the loaded order or its invoices; when no order is
 * loaded they print the one whose Oid is in ZakazkaKTisku.
 */
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Customization;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using Alvilia.ZalriVel.DotykovyTerminal;
using System;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Form1 : XtraForm
    {
        private void UI_NavigationBarsShowing(object sender, NavigationBarsCancelEventArgs e)
        {

        }

        /// <summary>
        /// Returns true unconditionally, so nothing is ever blocked on this check.
        /// </summary>
        bool canExecuteFunction()
        {
            return true;
        }

        void actionFunction()
        {
            UI.ActivateContainer(page2);
        }

        public void GoHome()
        {
            NavigateHome();
        }

        /// <summary>
        /// Both ZL and PK are cleared first so no context from an earlier visit remains; a Hlavicka
        /// sets only ZL, a PrijemKostry sets only PK, and any other detail (or null) leaves both
        /// null.
        /// </summary>
        public void Adresar(object detail)
        {
            UI.ActivateContainer(page3);
            UI.ActivateDocument(adresarDocument);
            // If the document's control has not been created yet, or is not an Adresar, the
            // context is not passed on.
            if ((adresarDocument.Control as Adresar) is Adresar a)
            {
                a.ZL = null;
                a.PK = null;

                if (detail is Hlavicka h)
                {
                    a.ZL = h;
                }

                if (detail is PrijemKostry pk)
                {
                    a.PK = pk;
                }
            }
        }



        /// <summary>
        /// PK is assigned after activation; if the document's control is not a Dezeny at that
        /// point, the detail is not passed on.
        /// </summary>
        public void Dezeny(PrijemKostry detail)
        {
            UI.ActivateContainer(dezenyPage);
            UI.ActivateDocument(dezenyDocument);
            if ((dezenyDocument.Control as Dezeny) is Dezeny d)
            {
                d.PK = detail;
            }
        }

        /// <summary>
        /// Same pattern as Dezeny, but the control must be a Katalog.
        /// </summary>
        public void Katalog(PrijemKostry detail)
        {
            UI.ActivateContainer(hledacekKosterCont);
            UI.ActivateDocument(katalogKEXDocument);
            if ((katalogKEXDocument.Control as Katalog) is Katalog d)
            {
                d.PK = detail;
            }
        }

        public void NavigujNaHlavicku()
        {
            UI.ActivateContainer(zakazkacont);
        }

        public void NavigujNaPrijemKostry(int? subjekt = null)
        {
            // The subject is set on the carcass intake's control, whichever document is active,
            // once that control exists. A null argument clears any earlier subject. This happens
            // before the container switch, which hands the subject to the intake.
            var pk = PrijemKostryDocument.Control as PrijemKostry;
            if (pk != null)
            {
                pk.SubjektOid = subjekt;
            }
            
            UI.ActivateContainer(prijemkostryCont);
        }

        /// <summary>
        /// Does nothing unless PocetBalicku is positive and the order has a package with a set.
        /// Each work item's quantity becomes PocetBalicku times the matching set item's quantity;
        /// for example 3 packages and a set quantity of 2 give 6. Items with no set entry, or a set
        /// quantity of zero or less, keep their current quantity.
        /// </summary>
        public void AktualizujMnozstvi()
        {
            if (PocetBalicku > 0)
            {
                foreach (RadekZL r in Zakazka.ZakazkovyList.Radky.Where(x => x.Produkt != null).OrderBy(x => x.Poradi))
                {
                    // Only the first work item for a product is updated when several share the
                    // same product Oid.
                    PraceNaZakazce pz = Prace.FirstOrDefault(x => x.Produkt.Oid == r.Produkt.Oid);
                    if (pz != null)
                    {
                        if (Zakazka.Balicek?.Sada != null)
                        {
                            PolozkaSady ps = Zakazka.Balicek.Sada.PolozkyVSade.FirstOrDefault(x => x.Polozka?.Oid == r.Produkt.Oid);
                            if (ps != null && ps.Mnozstvi > 0)
                            {
                                pz.Mnozstvi = PocetBalicku * ps.Mnozstvi;
                            }
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Applies package b to every work item matching an order line, or removes the package when
        /// b is null. If Prace is null, nothing changes, not even Zakazka.Balicek.
        /// </summary>
        public void NactiBalicek(BalicekZL b)
        {
            try
            {
                if (Prace != null)
                {
                    Zakazka.Balicek = b;
                    foreach (RadekZL r in Zakazka.ZakazkovyList.Radky.Where(x => x.Produkt != null).OrderBy(x => x.Poradi))
                    {
                        PraceNaZakazce pz = Prace.FirstOrDefault(x => x.Produkt.Oid == r.Produkt.Oid);
                        if (pz != null)
                        {
                            if (b != null)
                            {
                                // A positive return is taken as the price list to switch to; zero
                                // or a negative value leaves the current price list in place.
                                int novycenik = NastavBalicek(pz, r);
                                if (novycenik > 0)
                                {
                                    pz.NastavCenik(novycenik);
                                }
                            }
                            else
                            {
                                if (pz.Balicek != null)//zrušit dosavadní balíček.
                                {
                                    // -1 marks that no price list was selected; in that case
                                    // NastavCenik is not called after the package is removed.
                                    int noveMnozstvi = -1;
                                    if (pz.VybranyCenik != null)
                                    {
                                        noveMnozstvi = (int)pz.VybranyCenik;
                                    }

                                    // The selected price list is read before the package is
                                    // cleared and then applied again, so the price is recomputed
                                    // without the package.
                                    pz.Balicek = null;

                                    if (noveMnozstvi > -1)
                                    {
                                        pz.NastavCenik(noveMnozstvi);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the loop; work items processed before it keep their
                // changes.
                OnException(ex);
            }
        }

        /// <summary>
        /// Prints the loaded order. Otherwise it opens a new data space, loads the order whose Oid
        /// is in ZakazkaKTisku and disposes the data space after printing. The wait window is
        /// hidden in finally on every path.
        /// </summary>
        private void t1_Click_1(object sender, TileClickEventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow(null, null);
                if (Zakazka != null)
                {
                    Zakazka?.Vytisknout(null);
                }
                else if (ZakazkaKTisku != null)
                {
                    using (DatovyProstor ap = this.DejDatovyProstor())
                    {
                        // If no order has that Oid, nothing is printed.
                        ServisniZakazka z = ap.Query<ServisniZakazka>().FirstOrDefault(x => x.Oid == ZakazkaKTisku.Value);
                        z?.Vytisknout(null);
                    }
                }


            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }



        /// <summary>
        /// Prints every invoice linked to the order's billing rows. Distinct prints an invoice only
        /// once, even when several rows point to it.
        /// </summary>
        private void t2_Click(object sender, TileClickEventArgs e)
        {

            try
            {
                SupervisorCore.ShowWaitWindow(null, null);
                if (Zakazka != null)
                {

                    foreach (var item in ((Zakazka)Zakazka).Fakturace.Select(x => x.Faktura).Distinct())
                    {
                        item.Vytisknout(null);
                    }
                }
                else if (ZakazkaKTisku != null)
                {
                    using (DatovyProstor ap = this.DejDatovyProstor())
                    {
                        // Without a loaded order, the invoices are found through the
                        // issued-invoice rows that reference the order Oid in ZakazkaKTisku.
                        foreach (var item in ap.Query<RadekFakturyVystavene>().Where(x => x.Zakazka.Oid == ZakazkaKTisku.Value).Select(x => x.Faktura).Distinct())
                        {
                            item.Vytisknout(null);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }



        /// <summary>
        /// Prints only the first billing row's invoice and shows no wait window; errors go to
        /// OnException instead of ShowException.
        /// </summary>
        private void t3_Click(object sender, TileClickEventArgs e)
        {
            try
            {
                ((Zakazka)Zakazka).Fakturace.FirstOrDefault()?.Faktura?.Vytisknout(null);

            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }

        private void pageKatalogCely_ButtonUnchecked(object sender, ButtonEventArgs e)
        {

        }
    }
}
