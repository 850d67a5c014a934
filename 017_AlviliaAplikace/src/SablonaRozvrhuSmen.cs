/*
 * Stores a reusable shift-roster template as a catalogue record: a code and name that identify it,
 * a free-text description, a day count, a start date and twenty-eight day slots, each holding a
 * DruhSmeny reference. Every property reads and writes through GetMemberValue and SetMemberValue.
 * Each call is keyed by the property's own name via nameof and paired with its backing field, so
 * no property holds logic of its own. The only behaviour beyond storage is DejKratkyPopis, which
 * joins the code and name into a short label.
 */
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Šablona rozvrhu směn")]
	[Ciselnik]
	public class SablonaRozvrhuSmen : DatovyObjekt
	{
		/// <summary>
		/// Backing fields are meant to be reached only through the accessors below; reading or
		/// assigning them directly skips GetMemberValue and SetMemberValue.
		/// </summary>
		private string _Kod;
		private string _Nazev;
		private string _Popis;
		/// <summary>
		/// PocetDnu is a plain int. Nothing in this class limits it to 1–28 or ties it to which Den
		/// slots are filled, so a count above 28, or a filled slot past the count, is not rejected
		/// here.
		/// </summary>
		private int _PocetDnu;
		/// <summary>
		/// Non-nullable, so an unset start date reads as default(DateTime), which is
		/// DateTime.MinValue, rather than null.
		/// </summary>
		private DateTime _DatumZacatku;
		/// <summary>
		/// Twenty-eight separate fields rather than a collection: each slot is its own persisted
		/// member, which fixes the template's maximum length. Changing it means adding or removing
		/// a field and its property together.
		/// </summary>
		private DruhSmeny _Den1;
		private DruhSmeny _Den2;
		private DruhSmeny _Den3;
		private DruhSmeny _Den4;
		private DruhSmeny _Den5;
		private DruhSmeny _Den6;
		private DruhSmeny _Den7;
		private DruhSmeny _Den8;
		private DruhSmeny _Den9;
		private DruhSmeny _Den10;
		private DruhSmeny _Den11;
		private DruhSmeny _Den12;
		private DruhSmeny _Den13;
		private DruhSmeny _Den14;
		private DruhSmeny _Den15;
		private DruhSmeny _Den16;
		private DruhSmeny _Den17;
		private DruhSmeny _Den18;
		private DruhSmeny _Den19;
		private DruhSmeny _Den20;
		private DruhSmeny _Den21;
		private DruhSmeny _Den22;
		private DruhSmeny _Den23;
		private DruhSmeny _Den24;
		private DruhSmeny _Den25;
		private DruhSmeny _Den26;
		private DruhSmeny _Den27;
		private DruhSmeny _Den28;

		/// <summary>
		/// XPO creates and loads persistent objects through this Session constructor, so it stays
		/// even though its body is empty.
		/// </summary>
		public SablonaRozvrhuSmen(Session session) : base(session)
		{

		}

		/// <summary>
		/// Kod and Nazev each carry a longer DisplayName and a short AXBindable caption; Popis and
		/// the properties after it carry only the AXBindable one.
		/// </summary>
		[DisplayName("Kód rozvrhu")]
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		[DisplayName("Název rozvrhu")]
		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		/// <summary>
		/// Size(-1) maps Popis to an unlimited-length column instead of XPO's default bounded
		/// string size.
		/// </summary>
		[AXBindable("Popis")]
		[Size(-1)]
		public string Popis
		{
			get { return GetMemberValue<string>(nameof(Popis), ref _Popis); }
			set { SetMemberValue(nameof(Popis), value, ref _Popis); }
		}

		[AXBindable("Počet dnů")]
		public int PocetDnu
		{
			get { return GetMemberValue<int>(nameof(PocetDnu), ref _PocetDnu); }
			set { SetMemberValue(nameof(PocetDnu), value, ref _PocetDnu); }
		}

		[AXBindable("Datum začátku")]
		public DateTime DatumZacatku
		{
			get { return GetMemberValue<DateTime>(nameof(DatumZacatku), ref _DatumZacatku); }
			set { SetMemberValue(nameof(DatumZacatku), value, ref _DatumZacatku); }
		}

		/// <summary>
		/// Den1 through Den28 share one pattern. The AXBindable caption is the ordinal day number,
		/// and the value is a DruhSmeny reference that may be null, because nothing here requires a
		/// slot to be filled. Day 5 of the template is therefore the slot captioned "5." and named
		/// Den5.
		/// </summary>
		[AXBindable("1.")]
		public DruhSmeny Den1
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den1), ref _Den1); }
			set { SetMemberValue(nameof(Den1), value, ref _Den1); }
		}

		[AXBindable("2.")]
		public DruhSmeny Den2
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den2), ref _Den2); }
			set { SetMemberValue(nameof(Den2), value, ref _Den2); }
		}

		[AXBindable("3.")]
		public DruhSmeny Den3
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den3), ref _Den3); }
			set { SetMemberValue(nameof(Den3), value, ref _Den3); }
		}

		[AXBindable("4.")]
		public DruhSmeny Den4
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den4), ref _Den4); }
			set { SetMemberValue(nameof(Den4), value, ref _Den4); }
		}

		[AXBindable("5.")]
		public DruhSmeny Den5
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den5), ref _Den5); }
			set { SetMemberValue(nameof(Den5), value, ref _Den5); }
		}

		[AXBindable("6.")]
		public DruhSmeny Den6
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den6), ref _Den6); }
			set { SetMemberValue(nameof(Den6), value, ref _Den6); }
		}

		[AXBindable("7.")]
		public DruhSmeny Den7
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den7), ref _Den7); }
			set { SetMemberValue(nameof(Den7), value, ref _Den7); }
		}

		[AXBindable("8.")]
		public DruhSmeny Den8
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den8), ref _Den8); }
			set { SetMemberValue(nameof(Den8), value, ref _Den8); }
		}

		[AXBindable("9.")]
		public DruhSmeny Den9
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den9), ref _Den9); }
			set { SetMemberValue(nameof(Den9), value, ref _Den9); }
		}

		[AXBindable("10.")]
		public DruhSmeny Den10
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den10), ref _Den10); }
			set { SetMemberValue(nameof(Den10), value, ref _Den10); }
		}

		[AXBindable("11.")]
		public DruhSmeny Den11
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den11), ref _Den11); }
			set { SetMemberValue(nameof(Den11), value, ref _Den11); }
		}

		[AXBindable("12.")]
		public DruhSmeny Den12
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den12), ref _Den12); }
			set { SetMemberValue(nameof(Den12), value, ref _Den12); }
		}

		[AXBindable("13.")]
		public DruhSmeny Den13
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den13), ref _Den13); }
			set { SetMemberValue(nameof(Den13), value, ref _Den13); }
		}

		[AXBindable("14.")]
		public DruhSmeny Den14
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den14), ref _Den14); }
			set { SetMemberValue(nameof(Den14), value, ref _Den14); }
		}

		[AXBindable("15.")]
		public DruhSmeny Den15
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den15), ref _Den15); }
			set { SetMemberValue(nameof(Den15), value, ref _Den15); }
		}

		[AXBindable("16.")]
		public DruhSmeny Den16
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den16), ref _Den16); }
			set { SetMemberValue(nameof(Den16), value, ref _Den16); }
		}

		[AXBindable("17.")]
		public DruhSmeny Den17
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den17), ref _Den17); }
			set { SetMemberValue(nameof(Den17), value, ref _Den17); }
		}

		[AXBindable("18.")]
		public DruhSmeny Den18
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den18), ref _Den18); }
			set { SetMemberValue(nameof(Den18), value, ref _Den18); }
		}

		[AXBindable("19.")]
		public DruhSmeny Den19
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den19), ref _Den19); }
			set { SetMemberValue(nameof(Den19), value, ref _Den19); }
		}

		[AXBindable("20.")]
		public DruhSmeny Den20
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den20), ref _Den20); }
			set { SetMemberValue(nameof(Den20), value, ref _Den20); }
		}

		[AXBindable("21.")]
		public DruhSmeny Den21
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den21), ref _Den21); }
			set { SetMemberValue(nameof(Den21), value, ref _Den21); }
		}

		[AXBindable("22.")]
		public DruhSmeny Den22
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den22), ref _Den22); }
			set { SetMemberValue(nameof(Den22), value, ref _Den22); }
		}

		[AXBindable("23.")]
		public DruhSmeny Den23
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den23), ref _Den23); }
			set { SetMemberValue(nameof(Den23), value, ref _Den23); }
		}

		[AXBindable("24.")]
		public DruhSmeny Den24
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den24), ref _Den24); }
			set { SetMemberValue(nameof(Den24), value, ref _Den24); }
		}

		[AXBindable("25.")]
		public DruhSmeny Den25
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den25), ref _Den25); }
			set { SetMemberValue(nameof(Den25), value, ref _Den25); }
		}

		[AXBindable("26.")]
		public DruhSmeny Den26
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den26), ref _Den26); }
			set { SetMemberValue(nameof(Den26), value, ref _Den26); }
		}

		[AXBindable("27.")]
		public DruhSmeny Den27
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den27), ref _Den27); }
			set { SetMemberValue(nameof(Den27), value, ref _Den27); }
		}

		/// <summary>
		/// Den28 is the last slot; a template whose PocetDnu exceeds 28 has no property to hold the
		/// extra days.
		/// </summary>
		[AXBindable("28.")]
		public DruhSmeny Den28
		{
			get { return GetMemberValue<DruhSmeny>(nameof(Den28), ref _Den28); }
			set { SetMemberValue(nameof(Den28), value, ref _Den28); }
		}

		/// <summary>
		/// Builds the label by string concatenation, where a null Kod or Nazev contributes nothing.
		/// For example, Kod "R2" with Nazev "Ranní" gives "R2 Ranní", while a null Kod gives "
		/// Ranní" with a leading space.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Empty + Kod + " " + Nazev;
		}
	}
}
