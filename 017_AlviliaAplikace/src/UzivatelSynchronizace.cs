/*
 * Links a user to an object's AXGUID as a persisted record, with both references read and written
 * through the framework's member accessors.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatel synchronizace")]
    public class UzivatelSynchronizace : DatovyObjekt
    {

        private AXGUID _Objekt;
        private Uzivatel _Uzivatel;

        public UzivatelSynchronizace(DevExpress.Xpo.Session session) : base(session)
        {
        }

        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get
            {
                // The member name is a string literal here rather than nameof, so renaming the
                // property means changing this text in both accessors to keep them in step.
                return GetMemberValue<Uzivatel>("Uzivatel", ref _Uzivatel);
            }
            set
            {
                SetMemberValue<Uzivatel>("Uzivatel", value, ref _Uzivatel);
            }
        }

        [AXBindable("Objekt")]
        public AXGUID Objekt
        {
            get
            {
                return GetMemberValue<AXGUID>("Objekt", ref _Objekt);
            }
            set
            {
                SetMemberValue<AXGUID>("Objekt", value, ref _Objekt);
            }
        }
    }
}
