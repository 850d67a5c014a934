/*
 * Defines StavSerie, a persisted XPO object with a code and a name. DejKratkyPopis returns only
 * Nazev, while DejDlouhyPopis joins Kod and Nazev with a space, so "K1" and "Nový" give "K1 Nový".
 */
using DevExpress.Xpo;

using Torravio.Framework;




namespace Alvilia.Aplikace
{
	[DataInfo("Stav serie")]
	[Ciselnik]
	public class StavSerie : DatovyObjekt
	{
		public StavSerie(Session session) : base(session) { }

		string _Kod;
		[AXBindable("Kod")]
		public string Kod
		{
			get { return GetMemberValue(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		string _Nazev;
		[AXBindable("Nazev"), MainDisplay]
		public string Nazev
		{
			get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		public override string DejKratkyPopis()
		{
			return Nazev;
		}

		public override string DejDlouhyPopis()
		{
			return $"{Kod} {Nazev}";
		}
	}
}
