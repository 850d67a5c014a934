/*
 * Sets the access rights for fields of a cash document. An unconditional answer is returned for
 * two fields. Every other field takes the base rights AND-ed with AccessAll.
 */
#nullable disable
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PokladniDoklad))]
    class PokladniDokladRights : PravaKDokladu
    {
        public PokladniDokladRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Adds no extra check and returns the base result unchanged.
        /// </summary>
        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            return base.HasCustomDataRight(rightType, data);
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum rights = RightEnum.AccessAll;
            if (data is PokladniDoklad DOD)
            {
                // Example: asking for DruhDokladu on a document with 2 lines gives AccessView,
                // whatever the base class would allow.
                if (propertyName == "DruhDokladu" && DOD.Radky.Count > 0) return RightEnum.AccessView;
                // Once the document's VAT month is closed, the PravniSubjektJmeno field gets
                // AccessAll directly, without asking the base class.
                if (DOD.JeUzavrenMesicDPH && propertyName == "PravniSubjektJmeno") return RightEnum.AccessAll;
            }
            return base.GetDataRightEnum(propertyName, data) & rights;
        }
    }
}
