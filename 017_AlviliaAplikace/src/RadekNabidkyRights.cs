/*
 * Decides access to a RadekNabidky, either to the whole row or to one property, from the
 * SystemovyStav of its Nabidka and from whether the row is Stornovano or already linked to an
 * ObjednanoRadek. Anything that is not a RadekNabidky, and any row without a Nabidka, gets
 * Zakazano.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekNabidky))]
    public class RadekNabidkyRights : PravaKDatum
    {
        public RadekNabidkyRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is RadekNabidky)
            {
                RadekNabidky radek = (RadekNabidky)data;
                if (radek.Nabidka != null)
                {
                    Nabidka nabidka = radek.Nabidka;
                    // With no property name, the answer covers the whole row. It is Zakazano while
                    // SystemovyStav is Neurčeno, the enum default or Doplnění, and ZavazdoCteni
                    // otherwise.
                    if (propertyName == null)
                    {
                        if (nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Neurčeno || nabidka.SystemovyStav == default(SystemoveStavNabidkyEnum) || nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Doplnění)
                            return RightEnum.Zakazano;
                        return RightEnum.ZavazdoCteni;
                    }
                    else
                    {
                        // CekaniNaOdpoved blocks every property, before any other check is made.
                        if (nabidka.SystemovyStav == SystemoveStavNabidkyEnum.CekaniNaOdpoved)
                            return RightEnum.Zakazano;
                        // A row that is Stornovano or linked to an ObjednanoRadek returns here,
                        // ahead of the state check below. Every property except Stornovano itself
                        // is Zapsat, even while the offer is in Neurčeno or Doplnění.
                        if (radek.Stornovano || radek.ObjednanoRadek != null)
                        {
                            if (propertyName == nameof(RadekNabidky.Stornovano))
                                return RightEnum.Zakazano;
                            return RightEnum.Zapsat;
                        }
                        if (nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Neurčeno || nabidka.SystemovyStav == default(SystemoveStavNabidkyEnum) || nabidka.SystemovyStav == SystemoveStavNabidkyEnum.Doplnění)
                            return RightEnum.Zakazano;
                        // In every remaining state, Mnozstvi is Zakazano while the other
                        // properties are Zapsat.
                        if (propertyName == nameof(RadekNabidky.Mnozstvi))
                            return RightEnum.Zakazano;
                        return RightEnum.Zapsat;
                    }
                }
            }
            return RightEnum.Zakazano;
        }
    }
}
