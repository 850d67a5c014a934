/*
 * A code list entry holding a code and a name. Both are stored through GetMemberValue and
 * SetMemberValue, using the overloads that take only the backing field and no member name.
 */
using Torravio.Framework;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Jednotka kombinované nomenklatury pro Intrastat (kód, na který odkazuje <see cref="KombinovanaNomenklatura.KodMJ"/>).
	/// </summary>
	[DataInfo("Jednotka KN")]
	[Ciselnik]
	public class JednotkaKN : DatovyObjekt
	{
		public JednotkaKN(Session session) : base(session) { }

		private string _Kod;

		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue(ref _Kod); }
			set { SetMemberValue(ref _Kod, value); }
		}

		private string _Nazev;

		[AXBindable("Název"), Size(240)]
		public string Nazev
		{
			get { return GetMemberValue(ref _Nazev); }
			set { SetMemberValue(ref _Nazev, value); }
		}

		public override string DejKratkyPopis()
		{
			// For example, Kod "kg" and Nazev "kilogram" give "kg kilogram". A null part leaves an
			// empty slot next to the space.
			return string.Format("{0} {1}", Kod, Nazev);
		}

		public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
		{
			// Returns the same two values whether or not detailni is set.
			return new List<object> { Kod, Nazev };
		}
	}
}
