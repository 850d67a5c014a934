/*
 * Persists one link between a Role and a Uzivatel as an object of its own; each reference is held
 * in a backing field through GetMemberValue and SetMemberValue.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba role uživatel")]
    public class VazbaRoleUzivatel : DatovyObjekt
    {
        public VazbaRoleUzivatel(Session session) : base(session) { }

        Role _Role;
        [AXBindable("Role")]
        public Role Role
        {
            get { return GetMemberValue<Role>(ref _Role); }
            set { SetMemberValue(value, ref _Role); }
        }

        Uzivatel _Uzivatel;
        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>(ref _Uzivatel); }
            set { SetMemberValue(value, ref _Uzivatel); }
        }
    }
}
