using System.Linq;

namespace Alvilia.Aplikace
{
    [Torravio.Framework.AXProxyAttribute(new System.Type[] {
        typeof(Slozka)})]
    public class PravaKSlozkam : PravaKDatum
    {
        public PravaKSlozkam(Torravio.Framework.AXSpace dataSpace) :
                base(dataSpace)
        {
        }

        // Public folders and unsaved new ones get full rights. A private folder gets full rights
        // only when its Role Oid equals the signed-in user's role Oid or the user is among its users;
        // otherwise there is no access.
        protected override Torravio.Framework.RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Slozka s)
            {

                if (!s.Soukromy || s.IsNew)
                {
                    return Torravio.Framework.RightEnum.RWD;
                }
                if (s.Role != null && s.Role.Oid == Role.OidRolePrihlasenehoUzivatele)
                {
                    return Torravio.Framework.RightEnum.RWD;
                }
                if (s.Uzivatele.Any(x => x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele))
                {
                    return Torravio.Framework.RightEnum.RWD;
                }
                return Torravio.Framework.RightEnum.No;
            }
            return base.GetDataRightEnum(propertyName, data);
        }

        public override DevExpress.Data.Filtering.CriteriaOperator GetTypeCriteria()
        {
            // Query filter: public folders, folders of the signed-in user's role, or folders
            // listing the signed-in user.
            return !new DevExpress.Data.Filtering.BinaryOperator(nameof(Slozka.Soukromy), true)
                | new DevExpress.Data.Filtering.BinaryOperator(nameof(Slozka.Role) + "." + nameof(Role.Oid), Role.OidRolePrihlasenehoUzivatele)
                | new DevExpress.Data.Filtering.ContainsOperator(nameof(Slozka.Uzivatele),
                    new DevExpress.Data.Filtering.BinaryOperator(nameof(UzivatelSlozky.Uzivatel) + "." + nameof(Uzivatel.Oid), Uzivatel.OidPrihlasenehoUzivatele));
        }
    }
}
