/*
 * Rights for Vydejka; the custom data-right check passes straight to PravaKDokladu and adds no
 * rules of its own.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vydejka))]
    internal class VydejkaRights : PravaKDokladu
    {
        public VydejkaRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override ActionResult HasCustomDataRight(RightEnum rightType,
            object data)
        {
            return base.HasCustomDataRight(rightType, data);
        }
    }
}
