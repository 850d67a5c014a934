/*
 * Decides read or read-write access to a bank document line and its properties, checking its rules
 * in order so the first match wins.
 */
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekBankovnihoDokladu))]
    public class RadekBankovnihoDokladuRights : PravaKDatum
    {
        public RadekBankovnihoDokladuRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // Any object other than a bank line is left fully editable.
            if (data is RadekBankovnihoDokladu)
            {
                var radek = (RadekBankovnihoDokladu) data;

                if (radek.Doklad != null)
                {
                    // Everything becomes read-only once the document has posting entries or has no
                    // currency.
                    if (radek.Doklad.UcetniZapisy.Count() > 0 || radek.Doklad.Mena == null)
                    {
                        return RightEnum.Read;
                    }
                }

                // A line that has been split allows changes only to its amount, date, side and
                // split flag.
                if (radek.MaRozpis && propertyName != null)
                {
                    if (propertyName == "Castka" || propertyName == "Datum" || propertyName == "Strana" || propertyName == "MaRozpis")
                    {
                        return RightEnum.ReadWrite;
                    }
                    else
                    {
                        return RightEnum.Read;
                    }
                }

                // A split part cannot be made into a parent.
                if (propertyName == "MaRozpis" && radek.JeRozpis)
                {
                    return RightEnum.Read;
                }

                // The ledger item link is editable only on lines marked as a ledger payment.
                if (propertyName == nameof(RadekBankovnihoDokladu.PolozkaSalda))
                {
                    if (radek.JeUhradaSalda)
                    {
                        return RightEnum.ReadWrite;
                    }
                    else
                    {
                        return RightEnum.Read;
                    }
                }

                return RightEnum.ReadWrite;
            }
            else
            {
                return RightEnum.ReadWrite;
            }
        }
    }
}
