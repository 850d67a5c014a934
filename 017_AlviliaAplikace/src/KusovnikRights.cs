/*
 * Field-level rights for Kusovnik records: Kod is hidden from anyone whose logged-in role is not
 * an administrator, and every other decision is left to the base rights.
 */
using Torravio.Framework;
using DevExpress.Data;
using System.ComponentModel.DataAnnotations;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Kusovnik))]
    public class KusovnikRights : PravaKDatum
    {
        public KusovnikRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        override protected RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Kusovnik k)
            {
                // A missing role or a null JeAdministrator also fails the != true test, so Kod is
                // hidden in those cases too.
                if (propertyName == nameof(Kusovnik.Kod) && Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
                    return RightEnum.Invisible;
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
