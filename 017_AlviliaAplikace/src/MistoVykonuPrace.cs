/*
 * Code-list record for a place where work is performed, holding a code, a name and a postal
 * address, with each value read and written through the base class's GetMemberValue and
 * SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Místo výkonu práce")]
	[Ciselnik]	
	public class MistoVykonuPrace : DatovyObjekt
	{
		private string _Kod;
		private string _Nazev;
		private PostovniAdresa _Adresa;

		public MistoVykonuPrace(Session session) : base(session)
		{
		}

		[AXBindable("Kód")]		
		public string Kod
		{
			get { return GetMemberValue(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		[AXBindable("Adresa")]
		public PostovniAdresa Adresa
		{
			get { return GetMemberValue(nameof(Adresa), ref _Adresa); }
			set { SetMemberValue(nameof(Adresa), value, ref _Adresa); }
		}

		/// <summary>
		/// Joins Kod and Nazev with a space; a null member formats as empty text, so Kod "A1"
		/// without a name gives "A1 ".
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Format("{0} {1}", Kod, Nazev);
		}
	}
}
