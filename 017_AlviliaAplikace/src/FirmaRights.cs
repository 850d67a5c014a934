/*
 * Restricts edit rights on companies. The Ico member of a Firma becomes read-only unless the
 * signed-in user's role is administrator. Every other member, and any non-Firma data, falls
 * through to the base rights.
 */
using Torravio.Framework;
using static Alvilia.Aplikace.Firma;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Firma))]
    public class FirmaRights : PravaKDatum
    {
        public FirmaRights(AXSpace dataSpace)
            : base(dataSpace)
        { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Firma
                && (propertyName == nameof(Firma.Ico))
            )
            {
                // The != true test treats a missing role (null) the same as a non-administrator,
                // so Ico stays read-only.
                if (Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
                {
                    return RightEnum.READ_ONLY;
                }
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
