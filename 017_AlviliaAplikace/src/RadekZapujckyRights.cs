/*
 * Decides what the logged-in user may do with a loan row: whether it may be edited or deleted at
 * all, and which of its properties are read-only. HasDataRight starts from the base check, then
 * refuses editing of an already billed row and deletion once the parent loan is finally billed,
 * unless the user's role grants correction rights. GetDataRightEnum starts from the base right for
 * one property and lowers it to read-only according to billing state, set membership, product unit
 * and division, and the loan's running-billing variant. Static helpers read billing state from the
 * row's billing links of kinds DL_průběžný and DL_konečný.
 */
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekZapujcky))]
    public class RadekZapujckyRights : PravaKDatum
    {
        public RadekZapujckyRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override ActionResult HasDataRight(RightEnum rightType, string propertyName = null, object data = null)
        {
            // A base denial is returned unchanged, so the checks below can only narrow rights,
            // never widen them.
            var res = base.HasDataRight(rightType, propertyName, data);
            if (!res.Result) { return res; }
            // When data is null or not a RadekZapujcky, only the base rules apply.
            var radek = data as RadekZapujcky;
            if (radek != null)
            {
                // Only rows already billed are blocked; a role that may correct billed loans lifts
                // the block.
                if (rightType == RightEnum.Editace && radek.JizUctovan && !LzeLibovolneEditovatVyuctovanyRadek(radek))
                {
                    return new ActionResult(false, "Řádek zápůjčky je již vyúčtovaný");
                }
                if (rightType == RightEnum.Vymazání && ZapujckaRights.JeKonecneVyuctovana(radek.Zapujcka) && !MaPravoOpravitKonecneVyuctovaneZapujcky())
                {
                    return new ActionResult(false, "Zápůjčka je již konečně vyúčtovaná");
                }
            }
            return res;
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            var dataRight = base.GetDataRightEnum(propertyName, data);
            var radek = data as RadekZapujcky;
            if (radek != null)
            {
                // A billed row is wholly read-only apart from the properties
                // JePovolenaEditaceVyuctovanehoRadku allows. The early return skips every rule
                // below.
                if (radek.JizUctovan && !LzeLibovolneEditovatVyuctovanyRadek(radek) && !JePovolenaEditaceVyuctovanehoRadku(radek, propertyName))
                {
                    return RightEnum.Pouhé_čtení;
                }
                // A row that belongs to a set headed by another row is read-only; the set's head
                // row points to itself and passes.
                if (radek.RadekSady != null && radek.RadekSady != radek)
                {
                    return RightEnum.Pouhé_čtení;
                }
                // Serie is fixed when the product has no further division, or when the row is in
                // state Nevyúčtováno or Autovýúčtování_bez_spotřeb.
                if (propertyName == nameof(RadekZapujcky.Serie) && radek.Produkt != null && (radek.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || radek.Stav == StavZapujckyStrojeEnum.Nevyúčtováno || radek.Stav == StavZapujckyStrojeEnum.Autovýúčtování_bez_spotřeb))
                {
                    return RightEnum.Pouhé_čtení;
                }
                // Only one branch of this chain runs. These branches set dataRight instead of
                // returning, so the value falls through to the final return.
                if (propertyName == nameof(RadekZapujcky.Stav))
                {
                    dataRight = RightEnum.Pouhé_čtení;
                }
                else if (propertyName == nameof(RadekZapujcky.MJ))
                {
                    // The unit locks once any of days, price or consumption is non-zero. For
                    // example, DnyZapujcky = 3 makes MJ read-only.
                    if (radek.DnyZapujcky != 0 || radek.Cena != 0 || radek.Spotrebovano!=0)
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
                else if (propertyName == nameof(RadekZapujcky.Zapujceno))
                {
                    // For a non-service row with a product, quantities are editable unless its
                    // second unit is time and it is divided by výrobní čísla. In that case the
                    // running-hour fields further down become editable instead.
                    if (radek.JeSluzba || radek.Produkt == null || (radek.Produkt.Jednotka2 != null && radek.Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Čas && radek.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla))
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
                else if (propertyName == nameof(RadekZapujcky.Vraceno))
                {
                    if (radek.JeSluzba || radek.Produkt == null || (radek.Produkt.Jednotka2 != null && radek.Produkt.Jednotka2.Typ == Jednotka.TypJednotkyEnum.Čas && radek.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla))
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
                else if (propertyName == nameof(RadekZapujcky.MotohodinyPocatek) || propertyName == nameof(RadekZapujcky.MotohodinyKonec))
                {
                    // Exactly the reverse of the product condition above, so that counters are
                    // entered only for time-unit, výrobní-čísla products.
                    if (radek.Produkt == null || (radek.Produkt.Jednotka2 == null || radek.Produkt.Jednotka2.Typ != Jednotka.TypJednotkyEnum.Čas) || radek.Produkt.DalsiCleneni != DalsiCleneniProduktu.Výrobní_čísla)
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
                else if (propertyName == nameof(RadekZapujcky.Mnozstvi))
                {
                    // Quantity can be entered directly only for services.
                    if (!radek.JeSluzba)
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
                else if (propertyName == nameof(RadekZapujcky.Castka))
                {
                    // Castka is never editable here.
                    dataRight = RightEnum.Pouhé_čtení;
                }
                if (propertyName == nameof(RadekZapujcky.DnyZapujcky) ||
                    propertyName == nameof(RadekZapujcky.NeprepisovatDny))
                {
                    // Days are editable only when the loan exists and its variant is
                    // Neúčtovat_průběžně. DnyZapujcky also needs NeprepisovatDny set first, so the
                    // flag must be ticked before the days can be typed.
                    if (radek.Zapujcka == null || radek.Zapujcka.PrubezneVyuctovat != VariantaPrubeznehoVyuctovaniEnum.Neúčtovat_průběžně)
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                    else if (propertyName == nameof(RadekZapujcky.DnyZapujcky) && !radek.NeprepisovatDny)
                    {
                        dataRight = RightEnum.Pouhé_čtení;
                    }
                }
            }
            return dataRight;
        }

        /// <summary>
        /// The running-correction right also implies the final-correction right. With no role, the
        /// result is false.
        /// </summary>
        internal static bool MaPravoOpravitKonecneVyuctovaneZapujcky() => MaPravoOpravitPrubezneVyuctovaneZapujcky() || (Role.RolePrihlasenehouzivatele?.PravoOpravitKonecneVyuctovaneZapujcky ?? false);

        internal static bool MaPravoOpravitPrubezneVyuctovaneZapujcky() => Role.RolePrihlasenehouzivatele?.PravoOpravitPrubezneVyuctovaneZapujcky ?? false;

        /// <summary>
        /// The running-correction right frees any billed row. The final-correction right frees only
        /// rows billed finally but never on a running basis.
        /// </summary>
        internal static bool LzeLibovolneEditovatVyuctovanyRadek(RadekZapujcky radek) => MaPravoOpravitPrubezneVyuctovaneZapujcky() || (MaPravoOpravitKonecneVyuctovaneZapujcky() && JeKonecneVyuctovany(radek) && !JePrubezneVyuctovany(radek));

        /// <summary>
        /// Poznamka stays editable on billed rows. The return fields are editable only when
        /// LzeEditovatVratkuVyuctovanehoRadku allows it.
        /// </summary>
        private static bool JePovolenaEditaceVyuctovanehoRadku(RadekZapujcky radek, string propertyName) => propertyName == nameof(RadekZapujcky.Poznamka) || 
                                                                                                    (LzeEditovatVratkuVyuctovanehoRadku(radek) && (
                                                                                                        propertyName == nameof(RadekZapujcky.DatumVratky) ||
                                                                                                        propertyName == nameof(RadekZapujcky.JeVraceno) ||
                                                                                                        propertyName == nameof(RadekZapujcky.Vraceno)
                                                                                                        )); 

        internal static bool LzeEditovatVratkuVyuctovanehoRadku(RadekZapujcky radek)
        {
            // Return edits apply only to per-day billing that has at least one running billing
            // link.
            if (!radek.JeUctovaniZaDny || !JePrubezneVyuctovany(radek))
            {
                return false;
            }
            // A row billed on a running basis but not yet finally keeps its return editable for
            // every user.
            if (!JeKonecneVyuctovany(radek))
            {
                return true;
            }
            if (!MaPravoOpravitKonecneVyuctovaneZapujcky())
            {
                return false;
            }
            // Compares the stored return date, before any unsaved change, with the day billed up
            // to. If billed up to the 10th, an original return on the 12th allows the edit, while
            // one on the 8th does not. No billed day yields false.
            var vyuctovanoPoDen = radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);
            var datumVratkyOriginal = radek.GetOriginalValue<DateTime?>(nameof(radek.DatumVratky));
            return vyuctovanoPoDen != null ? (datumVratkyOriginal == null || datumVratkyOriginal.Value.Date > vyuctovanoPoDen.Value.Date) : false;
        }

        /// <summary>
        /// Any one link of this kind counts as billed.
        /// </summary>
        private static bool JePrubezneVyuctovany(RadekZapujcky radek) => radek.DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_průběžný).Any();

        private static bool JeKonecneVyuctovany(RadekZapujcky radek) => radek.DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný).Any();
    }
}
