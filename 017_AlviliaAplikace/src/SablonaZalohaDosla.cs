/*
 * A document template for a received advance that adds variant/value pairs for KS and Popis, plus
 * fixed values for Schvaleno and Ucet. Every property stores into its own backing field through
 * GetMemberValue and SetMemberValue, keyed by nameof.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Šablona zálohy došlé")]
	public class SablonaZalohaDosla : SablonaDokladu
    {
        private VariantaDoplneniZSablonyEnum _KSVarianta;
        private string _KSHodnota;
        private bool _SchvalenoHodnota;
        private Ucet _UcetHodnota;
        private VariantaDoplneniZSablonyEnum _PopisVarianta;
        private string _PopisHodnota;

        public SablonaZalohaDosla(Session session) : base(session) { }

        #region properties

        /// <summary>
        /// Unlike KS and Popis, SchvalenoHodnota and UcetHodnota have no Varianta partner, and a
        /// freshly created template holds false and null for them.
        /// </summary>
        [AXBindable("Schváleno hodnota")]
        public bool SchvalenoHodnota
        {
            get => GetMemberValue(nameof(SchvalenoHodnota), ref _SchvalenoHodnota);
            set => SetMemberValue(nameof(SchvalenoHodnota), value, ref _SchvalenoHodnota);
        }

        [AXBindable("PopisHodnota")]
        public string PopisHodnota
        {
            get => GetMemberValue(nameof(PopisHodnota), ref _PopisHodnota);
            set => SetMemberValue(nameof(PopisHodnota), value, ref _PopisHodnota);
        }

        [AXBindable("PopisVarianta")]
        public VariantaDoplneniZSablonyEnum PopisVarianta
        {
            get => GetMemberValue(nameof(PopisVarianta), ref _PopisVarianta);
            set => SetMemberValue(nameof(PopisVarianta), value, ref _PopisVarianta);
        }

        [AXBindable("Účet pohledávky")]
        public Ucet UcetHodnota
        {
            get => GetMemberValue(nameof(UcetHodnota), ref _UcetHodnota);
            set => SetMemberValue(nameof(UcetHodnota), value, ref _UcetHodnota);
        }

        /// <summary>
        /// KSHodnota is a string, so leading zeros or an empty value are kept exactly as entered,
        /// and nothing here checks its length or whether it contains only digits.
        /// </summary>
        [AXBindable("KS varianta")]
        public VariantaDoplneniZSablonyEnum KSVarianta
        {
            get => GetMemberValue(nameof(KSVarianta), ref _KSVarianta);
            set => SetMemberValue(nameof(KSVarianta), value, ref _KSVarianta);
        }

        [AXBindable("KS hodnota")]
        public string KSHodnota
        {
            get => GetMemberValue(nameof(KSHodnota), ref _KSHodnota);
            set => SetMemberValue(nameof(KSHodnota), value, ref _KSHodnota);
        }

        #endregion
    }
}
