/*
 * Adjusts per-property rights for ZalohaVystavena. When the document's JeUzavrenMesicDPH flag is
 * set, a fixed list of properties gets RightEnum.DeleniPrUp. Every other case uses the right
 * computed by PravaKDokladu, including data of another type, null data and a null property name.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(ZalohaVystavena))]
    class ZalohaVystavenaRights : PravaKDokladu
    {
        public ZalohaVystavenaRights(AXSpace dataSpace)
            : base(dataSpace) { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            ZalohaVystavena zalohaVystavena = data as ZalohaVystavena;
            if(zalohaVystavena != null) {
                // With a null propertyName no property list applies, so the base result is
                // returned unchanged.
                if(propertyName != null) {
                    if(zalohaVystavena.JeUzavrenMesicDPH) {
                        if(propertyName == _PopisaneProperties.ProvozovnaKontaktniJmeno ||
                            propertyName == _PopisaneProperties.ProvozovnaKontaktniTelefon ||
                            propertyName == _PopisaneProperties.ProvozovnaKontaktniEmail ||
                            propertyName == _PopisaneProperties.ProvozovnaKontaktniOsoba ||
                            propertyName == _PopisaneProperties.ProvozovnaKontaktniOsoba ||
                            propertyName == _PopisaneProperties.HS_Obj ||
                            propertyName == _PopisaneProperties.ZpusobUhrady ||
                            propertyName == _PopisaneProperties.ObchodniZastupce ||
                            propertyName == _PopisaneProperties.Objednavka) {
                            return RightEnum.DeleniPrUp;
                        }
                    }
                }
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
