/*
 * Applies the shared document rights to production orders through the proxy.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniPrikaz))]
    class VyrobniPrikazRights : PravaKDokladu
    {
        public VyrobniPrikazRights(AXSpace dataSpace) : base(dataSpace) { }
    }
}
