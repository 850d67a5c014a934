/*
 * Rights proxy bound to SablonaObjednavkaDosla through AXProxy. Whatever property name or data
 * object it is asked about, including null, GetDataRightEnum returns Enable, Visible, Import and
 * Export combined.
 */
using Torravio.Framework;
using Torravio.Model;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaObjednavkaDosla))]
    class SablonaObjednavkaDoslaRights : PravaKDatum
    {
        public SablonaObjednavkaDoslaRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Both parameters default to null, and the returned flags never depend on them.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            var res = RightEnum.Enable | RightEnum.Visible | RightEnum.Import | RightEnum.Export;
            if (data is SablonaObjednavkaDosla eObj)
            {
            }
            else
            {
                res = RightEnum.Enable | RightEnum.Visible | RightEnum.Import | RightEnum.Export;
            }
            return res;
        }
    }
}
