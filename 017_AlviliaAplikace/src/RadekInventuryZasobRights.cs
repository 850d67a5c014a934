/*
 * Grants Read or FullRights on inventory stock rows according to the parent inventory's
 * SystemovyStav. A row whose inventory is Inventura_sloučena or Inventura_dokončena is read-only
 * on every property. While the inventory is open, a few quantity properties are gated by its
 * state. Everything else gets FullRights, including rows without an inventory and data of another
 * type.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekInventuryZasob))]
    public class RadekInventuryZasobRights : PravaKDatum
    {

        public RadekInventuryZasobRights(AXSpace dataSpace) : base(dataSpace)
        {


        }

        protected override RightEnum GetDataRightEnum(string? propertyName = null, object? data = null)
        {
            if (data is RadekInventuryZasob radek  )
            {

                if (radek.Inventura is InventuraZasob inventura)
                {
                    // This is checked before any property rule, so a closed inventory also locks
                    // MnozstviSkutecne and MnozstviSkutecneKorekce.
                    if (inventura.SystemovyStav == Alvilia.Aplikace.SystemovyStavInventuryZasobEnum.Inventura_sloučena || inventura.SystemovyStav == Alvilia.Aplikace.SystemovyStavInventuryZasobEnum.Inventura_dokončena)
                    {
                        return RightEnum.Read;
                    }
                    
                    // Example: while SystemovyStav is Vyhodnocení_inventury, MnozstviSkutecne
                    // returns Read, but MnozstviSkutecneKorekce in the same state returns
                    // FullRights.
                    if (propertyName == "MnozstviSkutecne" )
                    {
                        if (inventura.SystemovyStav == Alvilia.Aplikace.SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura)
                        {
                            return RightEnum.FullRights;
                        }
                        else
                        {
                            return RightEnum.Read;
                        }
                    }
                   
                    // Both book quantities stay read-only in every open state.
                    if (propertyName == "MnozstviEvidencni" || propertyName == "MnozstviEvidenciKorekce")
                    {
                        return RightEnum.Read;
                    }

                    if (propertyName == "MnozstviSkutecneKorekce")
                    {
                        if (inventura.SystemovyStav == Alvilia.Aplikace.SystemovyStavInventuryZasobEnum.Vyhodnocení_inventury)
                        {
                            return RightEnum.FullRights;
                        }
                        else
                        {
                            return RightEnum.Read;
                        }
                    }
                }

            }

            return RightEnum.FullRights;
        }
    }
}
