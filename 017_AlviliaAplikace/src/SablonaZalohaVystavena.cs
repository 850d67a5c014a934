/*
 * A document template for an issued advance. It adds variant/value pairs for the bank account and
 * the description, a fixed Ucet, cash-document settings (series code, DruhPohybuPokladny,
 * automatic issuing), due days, a Serializace for the tax document report and a collection of
 * template lines. Scalar properties keep their values in backing fields passed by reference to
 * GetMemberValue and SetMemberValue. The lines come from GetCollection under an association name
 * that the line class must carry too.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Šablona zálohy vystavené")]
	public class SablonaZalohaVystavena : SablonaDokladu
	{
		private Ucet _UcetHodnota;
		private VariantaDoplneniZSablonyEnum _PopisVarianta;
		private VariantaDoplneniZSablonyEnum _BankovniUcetVarianta;
		private string _PopisHodnota;
		private BankovniUcet _BankovniUcetHodnota;
		/// <summary>
		/// Both flags start as false on a new template, and nothing in this class ties
		/// AutomatickeVystaveniPokladnihoDokladu to KodRadyPokladnyHodnota or DPPokladnyHodnota
		/// being filled in.
		/// </summary>
		private bool _AutomatickeVystaveniPokladnihoDokladu;
		private bool _NeprebiratCisloObjednavkyDoVS;
		private string _KodRadyPokladnyHodnota;
		private DruhPohybuPokladny _DPPokladnyHodnota;
		/// <summary>
		/// SplatnostDnu is an unchecked int: it defaults to zero, and nothing here rejects negative
		/// values.
		/// </summary>
		private int _SplatnostDnu;
		private Serializace _ReportDDPP;

		public SablonaZalohaVystavena(Session session) : base(session) { }

		#region properties

		/// <summary>
		/// BankovniUcetHodnota and BankovniUcetVarianta form a pair like PopisHodnota and
		/// PopisVarianta, and the class does not require the Hodnota when a Varianta is chosen.
		/// </summary>
		[AXBindable("BankovniUcetHodnota")]
		public BankovniUcet BankovniUcetHodnota
		{
			get => GetMemberValue(nameof(BankovniUcetHodnota), ref _BankovniUcetHodnota);
			set => SetMemberValue(nameof(BankovniUcetHodnota), value, ref _BankovniUcetHodnota);
		}

        [AXBindable("BankovniUcetVarianta")]
		public VariantaDoplneniZSablonyEnum BankovniUcetVarianta
		{
			get => GetMemberValue(nameof(BankovniUcetVarianta), ref _BankovniUcetVarianta);
			set => SetMemberValue(nameof(BankovniUcetVarianta), value, ref _BankovniUcetVarianta);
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

		[AXBindable("Účet závazku")]
		public Ucet UcetHodnota
		{
			get => GetMemberValue(nameof(UcetHodnota), ref _UcetHodnota);
			set => SetMemberValue(nameof(UcetHodnota), value, ref _UcetHodnota);
		}

		[AXBindable("Automaticky vystavit pokladní doklad?")]
		public bool AutomatickeVystaveniPokladnihoDokladu
		{
			get => GetMemberValue(nameof(AutomatickeVystaveniPokladnihoDokladu), ref _AutomatickeVystaveniPokladnihoDokladu);
			set => SetMemberValue(nameof(AutomatickeVystaveniPokladnihoDokladu), value, ref _AutomatickeVystaveniPokladnihoDokladu);
		}

		[AXBindable("Nepřebírat číslo objednávky do VS?")]
		public bool NeprebiratCisloObjednavkyDoVS
		{
			get => GetMemberValue(nameof(NeprebiratCisloObjednavkyDoVS), ref _NeprebiratCisloObjednavkyDoVS);
			set => SetMemberValue(nameof(NeprebiratCisloObjednavkyDoVS), value, ref _NeprebiratCisloObjednavkyDoVS);
		}

		[AXBindable("Kód řady pokladních dokladů")]
		public string KodRadyPokladnyHodnota
		{
			get => GetMemberValue(nameof(KodRadyPokladnyHodnota), ref _KodRadyPokladnyHodnota);
			set => SetMemberValue(nameof(KodRadyPokladnyHodnota), value, ref _KodRadyPokladnyHodnota);
		}

		[AXBindable("DP pokladního dokladu")]
		public DruhPohybuPokladny DPPokladnyHodnota
		{
			get => GetMemberValue(nameof(DPPokladnyHodnota), ref _DPPokladnyHodnota);
			set => SetMemberValue(nameof(DPPokladnyHodnota), value, ref _DPPokladnyHodnota);
		}

		[AXBindable("Splatnost dnů")]
		public int SplatnostDnu
		{
			get => GetMemberValue(nameof(SplatnostDnu), ref _SplatnostDnu);
			set => SetMemberValue(nameof(SplatnostDnu), value, ref _SplatnostDnu);
		}

		[AXBindable("Report daň.dokladu")]
		public Serializace ReportDDPP
		{
			get => GetMemberValue(nameof(ReportDDPP), ref _ReportDDPP);
			set => SetMemberValue(nameof(ReportDDPP), value, ref _ReportDDPP);
		}

		/// <summary>
		/// Radky has no setter, so lines are changed by adding to or removing from the returned XPO
		/// collection. The association name must match the one on SablonaRadekZalohyVystavene
		/// exactly, or XPO cannot pair the two ends.
		/// </summary>
		[Association("SablonaZV-RadkySablonyZV"), AXBindable("Řádky"), PevnaVazba]
		public XPCollection<SablonaRadekZalohyVystavene> Radky => GetCollection<SablonaRadekZalohyVystavene>(nameof(Radky));
		#endregion

	}
}
