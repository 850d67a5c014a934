/*
 * Persistent record of one member's change within a ZmenaObjektu, linked through the
 * ZmenaObjektu-Zmeny association. It stores the member name and the new and old values as text.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Popis změny objektu")]
    public class PopisZmenyObjektu : DatovyObjekt
    {
        private string _Hodnota;
        private string _StaraHodnota;
        private string _Clen;
        private ZmenaObjektu _ZmenaObjektu;

        public PopisZmenyObjektu(Session session) : base(session) { }

        /// <summary>
        /// Returns Nic, so this record declares no reasons to send notifications about its own
        /// changes.
        /// </summary>
        protected override IAXObjectChangedReasonEnum GetNotifyReasons()
        {
            return IAXObjectChangedReasonEnum.Nic;
        }

        [DevExpress.Xpo.Association("ZmenaObjektu-Zmeny")]
        [Torravio.Framework.AXBindable("Změna objektu")]
        public ZmenaObjektu ZmenaObjektu
        {
            get
            {
                return GetMemberValue<ZmenaObjektu>("ZmenaObjektu", ref _ZmenaObjektu);
            }
            set
            {
                SetMemberValue<ZmenaObjektu>("ZmenaObjektu", value, ref _ZmenaObjektu);
            }
        }

        [Torravio.Framework.AXBindable("Člen")]
        public string Clen
        {
            get
            {
                return GetMemberValue<string>("Clen", ref _Clen);
            }
            set
            {
                SetMemberValue<string>("Clen", value, ref _Clen);
            }
        }

        /// <summary>
        /// Both value columns use Size -1, XPO's unlimited length, so long values are kept whole.
        /// </summary>
        [Torravio.Framework.AXBindable("Hodnota")]
        [DevExpress.Xpo.Size(-1)]
        public string Hodnota
        {
            get
            {
                return GetMemberValue<string>("Hodnota", ref _Hodnota);
            }
            set
            {
                SetMemberValue<string>("Hodnota", value, ref _Hodnota);
            }
        }

        [Torravio.Framework.AXBindable("Stará hodnota")]
        [DevExpress.Xpo.Size(-1)]
        public string StaraHodnota
        {
            get
            {
                return GetMemberValue<string>("StaraHodnota", ref _StaraHodnota);
            }
            set
            {
                SetMemberValue<string>("StaraHodnota", value, ref _StaraHodnota);
            }
        }

        /// <summary>
        /// No GUID of its own is generated for these records.
        /// </summary>
        public override bool GenerujeGUID => false;
    }
}
