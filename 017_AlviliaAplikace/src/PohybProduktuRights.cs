/*
 * Decides what a user may do with a product movement row. HasDataRight stops removal of a receipt
 * row whose invoice is already posted, and otherwise defers to the base class. GetDataRightEnum
 * returns All or ReadAndRemove for each property. It works from the row's document type, its side
 * (receipt or issue), its links to other movements and its pairing with a received invoice. Some
 * branches also show a dialog message as a side effect.
 */
using System;
using Torravio.Framework;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PohybProduktu))]
    public class PohybProduktuRights : PravaKDatum
    {
        public PohybProduktuRights(AXSpace dataSpace) : base(dataSpace)
        { }

        /// <summary>
        /// The lock on removal applies only to a whole-row check (propertyName null).
        /// Property-level removal checks pass straight to the base.
        /// </summary>
        public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
        {
            
            
           
                // Removal is blocked when all of these hold: the row is on a receipt, its received
                // invoice is posted, and it is paired to an invoiced line.
                if ((data is PohybProduktu) && ((PohybProduktu)data).Doklad is Prijemka
                && rightType == RightEnum.Remove && (((PohybProduktu)data).FakturaDosla != null && ((PohybProduktu)data).FakturaDosla.JeZuctovan && ((PohybProduktu)data).VyfakturovanoRadek != null && propertyName == null))
            {
                    // The message is shown before the refusal is returned, so every such check
                    // raises a dialog.
                    SupervisorCore.ShowDialogMessage("Nelze vymazat řádek příjemky. Spárovaná faktura " + ((PohybProduktu)data).FakturaDosla.ThisString + " je zaúčtovaná. Fakturu je nutné nejprve odúčtovat.");
                    return new ActionResult(false, "Nelze vymazat řádek příjemky.");
           }

            return base.HasDataRight(rightType, propertyName, data);
        }


        /// <summary>
        /// Returns the rights on a property; All means no restriction, ReadAndRemove means
        /// the property is read-only. The first matching branch wins, so the order of checks
        /// matters.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
#pragma warning disable CS0612 // Type or member is obsolete
            // Anything that is not a PohybProduktu skips every rule and gets All.
            if (data is PohybProduktu)
#pragma warning restore CS0612 // Type or member is obsolete
            {
                PohybProduktu data_ = (PohybProduktu)data;
                // For an assembly transfer every property is decided here. Sklad is editable.
                // PevnaCenaNaklad is editable on the issue side. CenaNaklad is editable on the
                // issue side only when the fixed-cost flag is set. Everything else is read-only.
                if (data_.Doklad is Prevodka && (data_.Doklad as Prevodka).DruhPrevodky == DruhPrevodkyEnum.Montáž)
                {
                    if (propertyName == nameof(PohybProduktu.Sklad) || (propertyName == nameof(PohybProduktu.PevnaCenaNaklad) && data_.Strana == DruhPrijemVydejEnum.Výdej) || (propertyName == nameof(PohybProduktu.CenaNaklad) && data_.PevnaCenaNaklad && data_.Strana == DruhPrijemVydejEnum.Výdej))
                        return RightEnum.All;
                    else
                        return RightEnum.ReadAndRemove;
                }
                else if (data_.Doklad is Prevodka && (data_.Doklad as Prevodka).DruhPrevodky == DruhPrevodkyEnum.Výroba && data_.Strana == DruhPrijemVydejEnum.Výdej)
                {
                    // On a production transfer's issue side only Serie is decided here; every
                    // other property falls through to the rules below.
                    if (propertyName == nameof(PohybProduktu.Serie))
                    {
                        if (data_.Produkt != null && data_.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné)
                            return RightEnum.ReadAndRemove;
                        else
                            return RightEnum.All;
                    }
                }

                // Product, quantity and DP are locked on non-transfer documents once the row is
                // linked. If no link locks them, control drops past the whole else-if chain to the
                // receipt rules.
                if (!(data_.Doklad is Prevodka) && (propertyName == nameof(PohybProduktu.Produkt) || propertyName == nameof(PohybProduktu.Mnozstvi) || propertyName == nameof(PohybProduktu.DP)))
                {
                    // A row with two issue-to-receipt links, one with a null Prijem, fails the All
                    // test and stays editable. A single receipt-to-issue link locks it at once.
                    if (data_.VazbyPrijmuNaVydeje.Any() || (data_.VazbyVydejeNaPrijmy.Any() && data_.VazbyVydejeNaPrijmy.All(y => y.Prijem != null)))
                        return RightEnum.ReadAndRemove;
                }
                else if (data_.RadekSady != null && data_.RadekSady != data_)
                {
                    // These rules cover component rows of a set and run only when the check above
                    // did not match. The component's location, centre and activity stay editable.
                    // The whole row is editable only when its parent is not itself a component.
                    if (propertyName == nameof(PohybProduktu.DP) || propertyName == nameof(PohybProduktu.Sklad)
                        || propertyName == nameof(PohybProduktu.Stredisko) || propertyName == nameof(PohybProduktu.Cinnost))
                        return RightEnum.All;
                    else if (propertyName == null && data_.RadekSady.RadekSady == null)
                        return RightEnum.All;
                    else
                        return RightEnum.ReadAndRemove;
                }
                else if (propertyName == nameof(PohybProduktu.Serie))
                {
                    // A series makes sense only for products with further breakdown, so it is
                    // read-only when the product has none (Žádné).
                    if (data_.Produkt != null && data_.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné)
                        return RightEnum.ReadAndRemove;
                    else
                        return RightEnum.All;

                }
                else if (propertyName == nameof(PohybProduktu.CenaNaklad))
                {
                    // The cost of a stock item comes from the stock, so it can be typed in only
                    // when the row is marked as fixed-cost.
                    if (!data_.PevnaCenaNaklad && data_.JeSkladovaPolozka)
                        return RightEnum.ReadAndRemove;
                    else
                        return RightEnum.All;
                }
                else if (propertyName == nameof(PohybProduktu.Vybavit))
                {
                    // Vybavit can be set only before the row is first saved.
                    if (!data_.IsNew)
                        return RightEnum.ReadAndRemove;
                    else
                        return RightEnum.All;
                }
                else if (propertyName == nameof(PohybProduktu.SerioveCislo))
                {
#pragma warning disable CS0612 // Type or member is obsolete
                    // A serial number is editable only on the receipt side for a product with
                    // breakdown, and only while the series is missing or still unsaved. Every
                    // other case falls to ReadAndRemove.
                    if (data_.Strana == DruhPrijemVydejEnum.Příjem && data_.Produkt != null && data_.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
#pragma warning restore CS0612 // Type or member is obsolete
                    {
                        if (data_.Serie == null || data_.Serie.IsNew)
                        {
                            return RightEnum.All;
                        }
                    }
                    return RightEnum.ReadAndRemove;
                }

                // Receipt rules are reached only when no earlier branch returned.
                if (data_.Doklad is Prijemka)
                {
                    // A posted invoice freezes the invoice link, quantity and revenue price and
                    // amount on saved rows. Each such query also shows a dialog asking the user to
                    // unpost the invoice first.
                    if (data_.FakturaDosla != null && data_.FakturaDosla.JeZuctovan && data_.VyfakturovanoRadek != null)
                    {
                        if (propertyName == nameof(PohybProduktu.FakturaDosla) || propertyName == nameof(PohybProduktu.Mnozstvi) || propertyName == nameof(PohybProduktu.CenaVynos) || propertyName == nameof(PohybProduktu.CastkaVynos))
                        {
                            if (!data_.IsNew)
                            {
                                SupervisorCore.ShowDialogMessage("Tento údaj nelze měnit, protože spárovaná faktura " + data_.FakturaDosla.ThisString + " je zaúčtovaná.  Fakturu je nutné nejprve odúčtovat.");
                                return RightEnum.ReadAndRemove;
                            }
                            else
                                return RightEnum.All;
                        }
                    }

                    // The pairing key can be edited only when detailed pairing is switched on.
                    if (propertyName == nameof(PohybProduktu.ParovaciKlic))
                    {
                        // A missing settings object compares as null, not true, so it locks the
                        // key just as a false setting does.
                        if (SupervisorKlasikCore.Nastaveni?.DetailniParovani != true)
                            return RightEnum.ReadAndRemove;
                        else
                            return RightEnum.All;
                    }

                    // This handles an invoice that is paired but not posted. Posted invoices have
                    // already returned above for these properties, both for new and for saved
                    // rows.
                    if (data_.FakturaDosla != null && data_.VyfakturovanoRadek != null)
                    {
                        if (propertyName == nameof(PohybProduktu.Mnozstvi) || propertyName == nameof(PohybProduktu.CenaVynos) || propertyName == nameof(PohybProduktu.CastkaVynos))
                        {
                            if (!data_.IsNew)
                            {
                                SupervisorCore.ShowDialogMessage("Tento údaj nelze měnit, protože existuje spárovaná faktura " + data_.FakturaDosla.ThisString + ".  Fakturu je nutné nejprve odpárovat.");
                                return RightEnum.ReadAndRemove;
                            }
                            else
                                return RightEnum.All;
                        }
                    }

                    // The invoiced-line link on a receipt row is never editable through this form
                    // of access.
                    if (propertyName == nameof(PohybProduktu.VyfakturovanoRadek))
                        return RightEnum.ReadAndRemove;

                    
                }
            }


            // Any property not caught by a rule above has no restriction.
            return RightEnum.All;
        }

    }
}
