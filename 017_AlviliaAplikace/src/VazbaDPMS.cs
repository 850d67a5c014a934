/*
 * Persists one record that pairs a DP value with an MS value and attaches posting settings to that
 * pair. The settings are a counter-account, a second set of supplementary-posting targets
 * (account, centre, activity, order, machine), choices for how the counter-account, amount and
 * saldo item are filled, a minus flag, a saldo-item prefix, a sales account and a do-not-post
 * flag. Every property reads and writes its private backing field by reference through the base
 * class's GetMemberValue and SetMemberValue, so all stored state goes through the DatovyObjekt
 * base. DejKratkyPopis builds a short label from the two pair members.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba DPMS")]
    public class VazbaDPMS : DatovyObjekt
    {
        /// <summary>
        /// The session is handed straight to the base class, which ties the new object to that XPO
        /// session, so callers must supply one.
        /// </summary>
        public VazbaDPMS(Session session) : base(session)
        {
        }
        /// <summary>
        /// DP and MS are the two members that make up the pair; they are also the only values used
        /// by DejKratkyPopis.
        /// </summary>
        private DruhPohybuMaterialu _DP;
        [AXBindable("DP")]
        public DruhPohybuMaterialu DP {
            get { return GetMemberValue(ref _DP); }
            set { SetMemberValue(value, ref _DP); }
        }
		private MaterialovaSkupina _MS;
        [AXBindable("MS")]
        public MaterialovaSkupina MS {
            get { return GetMemberValue(ref _MS); }
            set { SetMemberValue(value, ref _MS); }
        }
        private Ucet _Protiucet;
        /// <summary>
        /// Protiúčet
        /// </summary>
        [AXBindable("Protiúčet")]
        public Ucet Protiucet
        {
            get { return GetMemberValue(ref _Protiucet); }
            set { SetMemberValue(value, ref _Protiucet); }
        }
		/// <summary>
		/// Ucet2, Stredisko2, Cinnost2, Zakazka2 and Stroj2 share the "doplňkové zúčtování" label
		/// and form one group of second posting targets.
		/// </summary>
		private Ucet _Ucet2;
        [AXBindable("Účet 2 - doplňkové zúčtování")]
        public Ucet Ucet2
        {
            get { return GetMemberValue(ref _Ucet2); }
            set { SetMemberValue(value, ref _Ucet2); }
        }
		private Stredisko _Stredisko2;
        [AXBindable("Středisko 2 - doplňkové zúčtování")]
        public Stredisko Stredisko2
        {
            get { return GetMemberValue(ref _Stredisko2); }
            set { SetMemberValue(value, ref _Stredisko2); }
        }
		private Cinnost _Cinnost2;
        [AXBindable("Činnost 2 - doplňkové zúčtování")]
        public Cinnost Cinnost2
        {
            get { return GetMemberValue(ref _Cinnost2); }
            set { SetMemberValue(value, ref _Cinnost2); }
        }
		private Zakazka _Zakazka2;
        [AXBindable("Zakázka 2 - doplňkové zúčtování")]
        public Zakazka Zakazka2
        {
            get { return GetMemberValue(ref _Zakazka2); }
            set { SetMemberValue(value, ref _Zakazka2); }
        }
        private Stroj _Stroj2;
        [AXBindable("Stroj 2 - doplňkové zúčtování")]
        public Stroj Stroj2
        {
            get { return GetMemberValue(ref _Stroj2); }
            set { SetMemberValue(value, ref _Stroj2); }
        }
        private ModifikaceProtiuctuZasobyEnum _ModifikaceProtiuctu;
        [AXBindable("Modifikace protiúčtu")]
        public ModifikaceProtiuctuZasobyEnum ModifikaceProtiuctu
        {
            get { return GetMemberValue(ref _ModifikaceProtiuctu); }
            set { SetMemberValue(value, ref _ModifikaceProtiuctu); }
        }
        private CastkaZuctovaniZasobEnum _DoplneniCastky;
        [AXBindable("Doplnení částky")]
        public CastkaZuctovaniZasobEnum DoplneniCastky
        {
            get { return GetMemberValue(ref _DoplneniCastky); }
            set { SetMemberValue(value, ref _DoplneniCastky); }
        }
        /// <summary>
        /// A plain bool, so it defaults to false until it is set.
        /// </summary>
        private bool _Minus;
        [AXBindable("Mínus částka?")]
        public bool Minus
        {
            get { return GetMemberValue(ref _Minus); }
            set { SetMemberValue(value, ref _Minus); }
        }
        private PolozkaSaldaZuctovaniZasobEnum _DoplneniPolozkySalda;
        [AXBindable("Položka salda")]
        public PolozkaSaldaZuctovaniZasobEnum DoplneniPolozkySalda
        {
            get { return GetMemberValue(ref _DoplneniPolozkySalda); }
            set { SetMemberValue(value, ref _DoplneniPolozkySalda); }
        }
        /// <summary>
        /// Free text with no length or format check in this class.
        /// </summary>
        private string _PrefixPolozkySalda;
        [AXBindable("PrefixPolozkySalda")]
        public string PrefixPolozkySalda
        {
            get { return GetMemberValue(ref _PrefixPolozkySalda); }
            set { SetMemberValue(value, ref _PrefixPolozkySalda); }
        }

		private Ucet _UcetProdej;
        [AXBindable("Tžbový účet")]
		public Ucet UcetProdej {
            get { return GetMemberValue(ref _UcetProdej); }
            set { SetMemberValue(value, ref _UcetProdej); }
		}
		/// <summary>
		/// A bool that defaults to false, the same as Minus.
		/// </summary>
		private bool _Neuctovat;
        [AXBindable("Neúčtovat?")]
		public bool Neuctovat {
            get { return GetMemberValue(ref _Neuctovat); }
            set { SetMemberValue(value, ref _Neuctovat); }
		}
		/// <summary>
		/// A null DP or MS gives an empty code instead of an exception; for example, DP with Kod
		/// "A1" and MS null gives "DPA1-MS".
		/// </summary>
		public override string DejKratkyPopis() {
			return string.Format("DP{0}-MS{1}",DP==null ? "" : DP.Kod, MS == null ? "" : MS.Kod);
		}
	}
}
