/*
 * Keeps inventory stock rows consistent while they are edited and checks them before commit. On
 * CheckProperties it does several things. It keeps Produkt and Serie in agreement and fills Sklad
 * from the inventory or the location. It resolves a barcode into a product or series and
 * recomputes the stock price and the book quantity from product movements dated up to the
 * inventory date. It also warns when the product falls outside the inventory filter and asks the
 * inventory to refresh its totals. On BeforeCommit it deletes rows left completely empty;
 * otherwise it sets an error for the first missing or inconsistent field. PropertiesToValidate
 * names the properties this rule declares.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekInventuryZasob))]
    public class RadekInventuryZasobValidace : AXDataRule<RadekInventuryZasob>
    {
        public RadekInventuryZasobValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(RadekInventuryZasob data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Property-level pass: every branch below reacts to the single property named in
            // e.PropertyName.
            if (e.Reason == IAXObjectChangedReasonEnum.CheckProperties)
            {
                if (e.PropertyName == "Inventura" )
                {
                    // When a row is detached from its inventory, the old inventory's totals must
                    // be refreshed here. The block below runs only while Inventura is set, so it
                    // would never reach the old inventory.
                    if (data.Inventura == null && e.OldValue is InventuraZasob inv)
                    {
                        inv.TriggerPropertyChanged("CelkemChybi");
                        inv.TriggerPropertyChanged("CelkemNadbyva");
                        inv.TriggerPropertyChanged("Rozdil");
                    }
                }
                if (data.Inventura is { } )
                {
                    data.Inventura.ForceObjectValidation();

                    // A series belonging to another product is cleared when the product changes. A
                    // series that matches the new product is kept.
                    if (e.PropertyName == "Produkt" && data.Serie is { } && data.Serie.Produkt != data.Produkt)
                    {
                        data.Serie = null;
                    }

                    // Choosing a series forces the product. For example, picking a series of
                    // product A on a row showing product B sets Produkt to A.
                    if (e.PropertyName == "Serie" && data.Serie is { })
                    {
                        data.Produkt = data.Serie.Produkt;
                    }


                    if (e.PropertyName == "Inventura" )
                    {
                        // The warehouse follows the inventory's SkladInventury whenever the
                        // inventory changes. This overwrites any warehouse entered before.
                        data.Sklad = data.Inventura?.SkladInventury;
                    }

                    // Price and book quantity are recomputed only for the properties that change
                    // which movements match, and only on live rows with both product and
                    // warehouse.
                    if (e.PropertyName == "Produkt" || e.PropertyName == "Sklad" || e.PropertyName == "Serie" || e.PropertyName == "Lokace")
                    {

                        if (data.IsDeleted == false)
                        {
                            if (data.Produkt is { } && data.Sklad is { })
                            {
                                // Grouping by the constant 1 puts all matching movements into one
                                // group, giving a single row of signed sums where receipts add and
                                // issues subtract. The price uses the whole warehouse group
                                // (Skupina), not just this warehouse. Example: a receipt of 10
                                // units costing 100 and an issue of 4 costing 40 give Castka 60
                                // and Mnozstvi 6, so CenaSklad is 10.
                                var vsechnyPrijmy = (from x in data.Session.Query<PohybProduktu>()
                                                     where x.NeskladovyPohyb == false
                                                     && x.Produkt.Oid == data.Produkt.Oid
                                                     && x.Sklad.Skupina.Oid == data.Sklad.Skupina.Oid
                                                     && x.Doklad.Datum <= data.Inventura.Datum

                                                     group x by 1 into g

                                                     select new
                                                     {
                                                         Castka = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad),
                                                         Mnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi)
                                                     });

                                // There is no group when no movement matches, and a zero net
                                // quantity would divide by zero. Both cases fall back to the
                                // product's PosledniNakupCena.
                                var pp = vsechnyPrijmy.FirstOrDefault();
                                if (pp != null && pp.Mnozstvi != 0)
                                {
                                    data.CenaSklad = AXMath.Round(pp.Castka / (decimal)pp.Mnozstvi, 4);
                                }
                                else
                                {
                                    data.CenaSklad = data.Produkt.PosledniNakupCena;
                                }


                                // The book quantity is counted in this exact warehouse. It uses
                                // one of four queries depending on whether a location and a series
                                // are set, each adding an equality filter on that field. The net
                                // signed sum up to the inventory date becomes MnozstviEvidencni.
                                double velikost = 0;
                                if (data.Lokace == null)
                                {
                                    if (data.Serie == null)
                                    {

                                        velikost = (from x in data.Session.Query<PohybProduktu>()
                                                    where x.NeskladovyPohyb == false
                                                    && x.Produkt.Oid == data.Produkt.Oid
                                                    && x.Sklad.Oid == data.Sklad.Oid
                                                    && x.Doklad.Datum <= data.Inventura.Datum

                                                    select x
                                              ).Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);
                                    }
                                    else
                                    {

                                        velikost = (from x in data.Session.Query<PohybProduktu>()
                                                    where x.NeskladovyPohyb == false
                                                    && x.Produkt.Oid == data.Produkt.Oid
                                                    && x.Sklad.Oid == data.Sklad.Oid
                                                    && x.Serie.Oid == data.Serie.Oid
                                                    && x.Doklad.Datum <= data.Inventura.Datum

                                                    select x
                                               ).Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);

                                    }
                                    data.MnozstviEvidencni = velikost;
                                }
                                else
                                {
                                    if (data.Serie == null)
                                    {

                                        velikost = (from x in data.Session.Query<PohybProduktu>()
                                                    where x.NeskladovyPohyb == false
                                                    && x.Produkt.Oid == data.Produkt.Oid
                                                    && x.Lokace.Oid == data.Lokace.Oid
                                                    && x.Sklad.Oid == data.Sklad.Oid
                                                    && x.Doklad.Datum <= data.Inventura.Datum

                                                    select x
                                              ).Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);
                                    }
                                    else
                                    {

                                        velikost = (from x in data.Session.Query<PohybProduktu>()
                                                    where x.NeskladovyPohyb == false
                                                    && x.Produkt.Oid == data.Produkt.Oid
                                                    && x.Lokace.Oid == data.Lokace.Oid
                                                    && x.Sklad.Oid == data.Sklad.Oid
                                                    && x.Serie.Oid == data.Serie.Oid
                                                    && x.Doklad.Datum <= data.Inventura.Datum

                                                    select x
                                               ).Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);

                                    }
                                    data.MnozstviEvidencni = velikost;
                                }

                            }
                        }
                    }

                    // The inventory's Criteria is compiled into an in-memory predicate and tested
                    // on the chosen product. A mismatch only shows a dialog; the product stays
                    // set.
                    if (e.PropertyName == "Produkt" && data.Produkt != null)
                    {

                        CriteriaOperator krit = data.Inventura?.Criteria;
                        if (krit != null)
                        {
                            Func<Produkt, bool> fc = krit.CreatePredicate<Produkt>(data.Session, false);
                            var aa = fc.Invoke(data.Produkt);

                            if (aa == false)
                            {
                                SupervisorCore.ShowDialogMessage($"Produkt {data.Produkt} neodpovídata filtru {krit.LegacyToString()}!");
                            }


                        }
                 

                    }
                    // A barcode resolving to a Produkt sets the product, and one resolving to a
                    // Serie sets the series. Any other result, and a blank code, leave the row
                    // unchanged.
                    if (e.PropertyName == "CarovyKod")
                    {
                        if (!string.IsNullOrWhiteSpace(data.CarovyKod))
                        {
                            var objekt = CarovyKodObjektu.DejObjektPodleCarovehoKodu(data.Session, data.CarovyKod);

                            if (objekt is Produkt pr)
                            {
                                data.Produkt = pr;
                            }
                            else
                            {
                                if (objekt is Serie serie)
                                {
                                    data.Serie = serie;
                                }
                            }
                        }
                    }
                    // A location overrides the warehouse only when that location has its own
                    // Sklad.
                    if (e.PropertyName == "Lokace" )
                    {
                        if (data.Lokace?.Sklad is { })
                        {
                            data.Sklad = data.Lokace.Sklad;
                        }
                    }

                    // The inventory totals are refreshed after every property check on an attached
                    // row, whichever property changed.
                    data.Inventura.TriggerPropertyChanged("CelkemChybi");
                    data.Inventura.TriggerPropertyChanged("CelkemNadbyva");
                    data.Inventura.TriggerPropertyChanged("Rozdil");
                }
      


  

            }


            // Commit check, applied only to live rows and only for the whole-object check, where
            // PropertyName is null.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeCommit)
            {
                if (data.IsDeleted == false)
                {
                    if (e.PropertyName == null)
                    {
                        // A row with no product, no warehouse and zero counted quantity is treated
                        // as an unused blank line and is deleted instead of failing the commit.
                        if (data.Produkt == null && data.Sklad == null && data.MnozstviSkutecne == 0)
                        {
                            data.Delete();

                        }
                        else
                        {
                            // The else-if chain reports only the first problem, in this order:
                            // product, warehouse, location when the warehouse has MaLokace, series
                            // for Výrobní_čísla or Šarže products, and then a series belonging to
                            // another product.
                            if (data.Produkt == null)
                                e.Error = $"Nezadána položka";
                            else
                            if (data.Sklad == null)
                            {
                                e.Error = $"Nezadán sklad";

                            }
                            else
                            if (data.Sklad is { } && data.Sklad.MaLokace == true && data.Lokace == null)
                            {
                                e.Error = $"Nezadána lokace pro sklad {data.Sklad.ThisString}";

                            }
                            else
                            if ((data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla || data.Produkt.DalsiCleneni == DalsiCleneniProduktu.Šarže) && data.Serie == null)
                            {
                                e.Error = $"Nezadána série u produktu {data.Produkt.ThisString}";
                            }
                            else
                            if (data.Serie is { } && data.Serie.Produkt != data.Produkt)
                            {
                                e.Error = $"Produkt dokladu neodpovída produktu serie {data.Serie.ThisString}";

                            }
                        }

                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection is built on every read, so changes made by a caller never
                // affect later reads.
                var collection = new Collection<string>();
                collection.Add("Inventura");
                collection.Add("Sklad");
                collection.Add("Lokace");
                collection.Add("Produkt");
                collection.Add("MnozstviEvidencni");
                collection.Add("MnozstviSkutecne");
                collection.Add("Serie");
                collection.Add("Lokace");
                collection.Add("CarovyKod");
                collection.Add("MnozstviSkutecneKorekce");
                return collection;
            }
        }
    }
}
