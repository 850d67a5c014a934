/*
 * Decides access rights for FakturaDosla properties. When JeUzavrenMesicDPH is true, Radky,
 * ZpusobUhrady and BankovniUcet get fixed rights without the base class being asked. Any other
 * case combines the base right with a document-level right.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(FakturaDosla))]
    internal class FakturaDoslaRights : PravaKDokladu
    {
        public FakturaDoslaRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // pokud je uzavřen měsíc DPH, uprav práva pro vybraná pole
            var fakturaDosla = data as FakturaDosla;

            if(fakturaDosla != null && propertyName != null && fakturaDosla.JeUzavrenMesicDPH == true)
            {
                // These early returns skip base.GetDataRightEnum entirely.
                if (propertyName == nameof(fakturaDosla.Radky))
                {
                    return RightEnum.RightEnable;
                }

                if (propertyName == nameof(fakturaDosla.ZpusobUhrady) ||
                    propertyName == nameof(fakturaDosla.BankovniUcet))
                    return RightEnum.All;
            }
            

            RightEnum pravo = base.GetDataRightEnum(propertyName, data);

            RightEnum pravoDokladu = RightEnum.All;


            if (data is FakturaDosla)
            {
                FakturaDosla doklad = (FakturaDosla)data;
                // RadkyDPH is read-only unless the invoice is Schvaleno or RozpisDPH is set.
                if (propertyName == nameof(doklad.RadkyDPH))
                {
                    if (doklad.Schvaleno || doklad.RozpisDPH)
                        pravoDokladu = RightEnum.All;
                    else
                        pravoDokladu = RightEnum.RightRead;
                }
            }
            else
                pravoDokladu = RightEnum.All;

            // The bitwise AND keeps only rights present in both values, so a read-only
            // pravoDokladu caps whatever the base granted.
            return pravoDokladu & pravo;
        }
    }
}
