/*
 * A persistent line of a loan template (SablonaZapujcka) that holds a Produkt with a quantity and
 * a price. Each property reads and writes its own backing field through the base class's
 * GetMemberValue and SetMemberValue, keyed by its nameof name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek zápůjčky")]
    public class SablonaRadekZapujcky : DatovyObjekt
    {
        private SablonaZapujcka _Sablona;
        private Produkt _Produkt;
        private double _Mnozstvi;
        private decimal _Cena;

		public SablonaRadekZapujcky(Session session) : base(session) { }

		#region properties

		/// <summary>
		/// The association name must stay identical to the one on SablonaZapujcka.Radky, because
		/// XPO pairs the two ends of the one-to-many relation by that string.
		/// </summary>
		[Association("SablonaZapujcky-RadkySablonyZapujcky"), AXBindable("Šablona")]
		public SablonaZapujcka Sablona
		{
			get => GetMemberValue(nameof(Sablona), ref _Sablona);
			set => SetMemberValue(nameof(Sablona), value, ref _Sablona);
		}

		[AXBindable("Produkt")]
		public Produkt Produkt
		{
			get => GetMemberValue(nameof(Produkt), ref _Produkt);
			set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
		}

		[AXBindable("Množství")]
		public double Mnozstvi
		{
			get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
			set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
		}

		[AXBindable("Cena")]
		public decimal Cena
		{
			get => GetMemberValue(nameof(Cena), ref _Cena);
			set => SetMemberValue(nameof(Cena), value, ref _Cena);
		}
        #endregion
    }
}
