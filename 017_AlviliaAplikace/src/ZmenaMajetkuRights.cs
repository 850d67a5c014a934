/*
 * Refuses to create ZmenaMajetku documents in a series whose code starts with ZO; every other
 * series goes to the base rights check.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZmenaMajetku))]
    class ZmenaMajetkuRights : PravaKDokladu
    {
        public ZmenaMajetkuRights(AXSpace dataSpace) : base(dataSpace) { }

        public override ActionResult PravoPoriditDoRady(RadaDokladu rada)
        {
            // A null series code, or one shorter than two characters, skips this test.
            if (rada.Rada != null && rada.Rada.Length >= 2 && rada.Rada.Substring(0, 2) == "ZO")
            {
                return new ActionResult(false, "Nelze pořizovat do uzavěrkové řady dokladů.")
;
            }
            return base.PravoPoriditDoRady(rada);
        }

    }
}
