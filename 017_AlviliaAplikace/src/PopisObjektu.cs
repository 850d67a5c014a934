/*
 * Persistent free-text description attached to an object's AXGUID through the AXGUID-Popisy
 * association, optionally tied to a DefinicePopisuObjektu. Each property reads and writes through
 * the framework's GetMemberValue and SetMemberValue with its own backing field.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Popis objektu")]
    public class PopisObjektu : DatovyObjekt
    {
        private DefinicePopisuObjektu _DefinicePopisu;
        private string _Popis;
        private AXGUID _Objekt;

        public PopisObjektu(Session session) : base(session) { }

        [DevExpress.Xpo.Association("AXGUID-Popisy")]
        [Torravio.Framework.AXBindable("Objekt")]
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

        /// <summary>
        /// Returns false, so no GUID of its own is generated for this record.
        /// </summary>
        public override bool GenerujeGUID => false;

        /// <summary>
        /// Size -1 is XPO's unlimited length, so long descriptions are stored whole.
        /// </summary>
        [Torravio.Framework.AXBindable("Popis")]
        [DevExpress.Xpo.Size(-1)]
        public string Popis
        {
            get
            {
                return GetMemberValue<string>("Popis", ref _Popis);
            }
            set
            {
                SetMemberValue<string>("Popis", value, ref _Popis);
            }
        }

        [Torravio.Framework.AXBindable("DefinicePopisu")]
        public DefinicePopisuObjektu DefinicePopisu
        {
            get
            {
                return GetMemberValue<DefinicePopisuObjektu>("DefinicePopisu", ref _DefinicePopisu);
            }
            set
            {
                SetMemberValue<DefinicePopisuObjektu>("DefinicePopisu", value, ref _DefinicePopisu);
            }
        }
    }
}
