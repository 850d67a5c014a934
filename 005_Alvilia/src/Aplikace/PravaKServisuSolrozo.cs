/*
 * Rights proxy for ServisniZakazka whose answer depends only on the property name: five cost and
 * hour properties are ReadOnly, and everything else is NoApplicable. The data argument is ignored.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ServisniZakazka))]
    public class PravaKServisuSolrozo : ServisniZakazkaRights
    {
        public PravaKServisuSolrozo(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (propertyName == "CenaKalkulacePrace"
                || propertyName == "CenaKalkulaceSluzby"
                || propertyName == "HodinPlan"
                || propertyName == "HodinSkutecnost"
                || propertyName == "CenaSkutecnostNaklad")
            {
                return RightEnum.ReadOnly;
            }
            // This is also the result when propertyName is null, as it is when the argument is
            // left at its default.
            return RightEnum.NoApplicable;
        }
    }
}
