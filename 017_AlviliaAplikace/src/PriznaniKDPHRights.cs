/*
 * Narrows the access right that the base PravaKDatum computes for a PriznaniKDPH: unless
 * TypPriznani is Dodatečné or DodatečnéOpravné, DatumZjisteniDuvodu, KVerzi and Duvody become
 * ReadOnly. Every other property, and any data that is not a PriznaniKDPH, keeps the base result
 * unchanged.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PriznaniKDPH))]
    public class PriznaniKDPHRights : PravaKDatum
    {
        public PriznaniKDPHRights(AXSpace dataSpace) : base(dataSpace) { }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum right = base.GetDataRightEnum(propertyName, data);
            if (data is PriznaniKDPH)
            {
                PriznaniKDPH priznani = (PriznaniKDPH)data;
                if (priznani.TypPriznani != TypPriznaniDPHEnum.Dodatečné && priznani.TypPriznani != TypPriznaniDPHEnum.DodatečnéOpravné)
                {
                    if (propertyName == nameof(PriznaniKDPH.DatumZjisteniDuvodu) || propertyName == nameof(PriznaniKDPH.KVerzi) || propertyName == nameof(PriznaniKDPH.Duvody))
                        right = RightEnum.ReadOnly;
                }

            }
            return right;
        }

    }
}
