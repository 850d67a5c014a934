/*
 * Describes one kind of training as a catalogue record: an identifying code and name, the
 * certificate text it yields, a validity length in months and a warning lead time in days. All of
 * these are stored through GetMemberValue and SetMemberValue, and none is derived.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Školení")]
	[Ciselnik]
	public class Skoleni : DatovyObjekt
	{
		private string _Kod;
		private string _Nazev;
		private string _Osvedceni;
		/// <summary>
		/// Decimal rather than int, so a validity such as 1.5 months can be stored; nothing here
		/// turns it into an expiry date.
		/// </summary>
		private decimal _PlatnostMesicu;
		private int _UpozorneniDny;

		public Skoleni(Session session) : base(session)
		{

		}

		[DisplayName("Kód pro ČSSZ")]
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		[DisplayName("Název školení")]
		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		[AXBindable("Osvědčení")]
		public string Osvedceni
		{
			get { return GetMemberValue<string>(nameof(Osvedceni), ref _Osvedceni); }
			set { SetMemberValue(nameof(Osvedceni), value, ref _Osvedceni); }
		}

		[AXBindable("Platnost měsíců")]
		public decimal PlatnostMesicu
		{
			get { return GetMemberValue<decimal>(nameof(PlatnostMesicu), ref _PlatnostMesicu); }
			set { SetMemberValue(nameof(PlatnostMesicu), value, ref _PlatnostMesicu); }
		}

		[AXBindable("Upozornění dny")]
		public int UpozorneniDny
		{
			get { return GetMemberValue<int>(nameof(UpozorneniDny), ref _UpozorneniDny); }
			set { SetMemberValue(nameof(UpozorneniDny), value, ref _UpozorneniDny); }
		}

		/// <summary>
		/// A null Kod or Nazev drops out of the concatenation, but the single space stays in place.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Empty + Kod + " " + Nazev;
		}
	}
}
