/*
 * Holds one tax-relief entry for a calendar year: the year, a code, a name and an amount,
 * persisted through GetMemberValue and SetMemberValue with no logic beyond the label.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Slevy na dani")]
	[Ciselnik]
	public class SlevaNaDani : DatovyObjekt
	{

		/// <summary>
		/// Nothing in this class makes Kod, or Kod combined with Rok, unique.
		/// </summary>
		private int _Rok;
		private string _Kod;
		private string _Nazev;
		private decimal _Castka;

		public SlevaNaDani(Session session) : base(session)
		{

		}

		[DisplayName("Kalendářní rok")]
		[AXBindable("Rok")]
		public int Rok
		{
			get { return GetMemberValue<int>(nameof(Rok), ref _Rok); }
			set { SetMemberValue(nameof(Rok), value, ref _Rok); }
		}

		[DisplayName("Kód")]
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		[DisplayName("Název")]
		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		[AXBindable("Částka")]
		public decimal Castka
		{
			get { return GetMemberValue<decimal>(nameof(Castka), ref _Castka); }
			set { SetMemberValue(nameof(Castka), value, ref _Castka); }
		}

		public override string DejKratkyPopis()
		{
			// Formats as code, slash, year, space, name; interpolation renders a null Kod or Nazev
			// as empty text.
			return $"{Kod}/{Rok} {Nazev}";
		}
	}
}
