/*
 * Sets per-property rights for SkladovaKarta rows and leaves all other data to the base.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>Práva pro záznamy skladových karet</summary>
    [AXProxy(typeof(SkladovaKarta))]
    public class PravaSkladoveKarty : PravaKDatum
    {
        public PravaSkladoveKarty(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            SkladovaKarta oRadek = data as SkladovaKarta;

            if (oRadek != null)
            {
                // && binds tighter than ||, so Sklad is editable only on a new card, while
                // MinimalniMnozstvi and MaximalniMnozstvi always are. Every other property,
                // including a null name, gets Nothing.
                if (propertyName == "Sklad" && oRadek.IsNew || (propertyName == "MinimalniMnozstvi" || propertyName == "MaximalniMnozstvi"))
                {
                    return RightEnum.AllDataRights;
                }
                else
                {
                    return RightEnum.Nothing;
                }
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
