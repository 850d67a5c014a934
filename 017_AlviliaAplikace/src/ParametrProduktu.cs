/*
 * Persistent definition of a product parameter: code, name, unit, value type, Vzhled, several
 * ordering numbers, two separators, and two XPO associations, one to its
 * PripustnaHodnotaParametruProduktu items and one to ParametrKategorie links. Most properties keep
 * a private backing field passed by ref to GetMemberValue/SetMemberValue under a string name. The
 * rest pass only a nameof key and have no field. DejKratkyPopis shows the parameter by its name
 * alone.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Parametr produktu")]
    
	public class ParametrProduktu : DatovyObjekt
	{
        public ParametrProduktu(Session session) : base(session)
        {
        }

			/// <summary>
			/// Plain int, so an unset order reads as 0 and cannot be told apart from an explicit 0,
			/// unlike the nullable orders further down.
			/// </summary>
			private int _PoradiProGenerovaniProduktu;
			[AXBindable("Pořadí pro generování produktu")]
			public int PoradiProGenerovaniProduktu
			{
				get { return GetMemberValue<int>("PoradiProGenerovaniProduktu", ref _PoradiProGenerovaniProduktu); }
				set { SetMemberValue("PoradiProGenerovaniProduktu", value, ref _PoradiProGenerovaniProduktu); }
			}

		private string _Kod;
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue<string>("Kod", ref _Kod); }
			set { SetMemberValue("Kod", value, ref _Kod); }
		}

		/// <summary>
		/// There is no backing field here: only the nameof key is passed, so the key follows any
		/// rename of the property, whereas the string literals in the field-backed properties must
		/// be edited by hand to match.
		/// </summary>
		[AXBindable("Pořadi v par. filtru")]
		public int ParametrickyFiltrPoradi
		{
			get { return GetMemberValue<int>(nameof(ParametrickyFiltrPoradi)); }
			set { SetMemberValue(value, nameof(ParametrickyFiltrPoradi)); }
		}

		private bool _ParametrickyFiltr;
		[AXBindable("ParametrickyFiltr")]
		public bool ParametrickyFiltr
		{
			get { return GetMemberValue<bool>("ParametrickyFiltr", ref _ParametrickyFiltr); }
			set { SetMemberValue("ParametrickyFiltr", value, ref _ParametrickyFiltr); }
		}

			private bool _ExportovatDoEshopu;
			[AXBindable("Exportovat do eshopu")]
			public bool ExportovatDoEshopu
			{
				get { return GetMemberValue<bool>("ExportovatDoEshopu", ref _ExportovatDoEshopu); }
				set { SetMemberValue("ExportovatDoEshopu", value, ref _ExportovatDoEshopu); }
			}

				private string _Nazev;
				[AXBindable("Název")]
				public string Nazev
				{
					get { return GetMemberValue<string>("Nazev", ref _Nazev); }
					set { SetMemberValue("Nazev", value, ref _Nazev); }
				}

				private bool _PouzePripustneHodnoty;
				[AXBindable("Pouze přednastavené hodnoty?")]
				public bool PouzePripustneHodnoty
				{
					get { return GetMemberValue<bool>("PouzePripustneHodnoty", ref _PouzePripustneHodnoty); }
					set { SetMemberValue("PouzePripustneHodnoty", value, ref _PouzePripustneHodnoty); }
				}

		[AXBindable("Vzhled")]
		public VzhledParametruProduktuEnum Vzhled
		{
			get { return GetMemberValue<VzhledParametruProduktuEnum>(nameof(Vzhled)); }
			set { SetMemberValue(value, nameof(Vzhled)); }
		}

			private TypParametruProduktuEnum _TypHodnot;
			[AXBindable("Typ hodnot")]
			public TypParametruProduktuEnum TypHodnot
			{
				get { return GetMemberValue<TypParametruProduktuEnum>("TypHodnot", ref _TypHodnot); }
				set { SetMemberValue("TypHodnot", value, ref _TypHodnot); }
			}

				private bool _UrcujeVAriantuProduktu;
				[AXBindable("Určuje variantu produktu")]
				public bool UrcujeVariantuProduktu
				{
					get { return GetMemberValue<bool>("UrcujeVariantuProduktu", ref _UrcujeVAriantuProduktu); }
					set { SetMemberValue("UrcujeVariantuProduktu", value, ref _UrcujeVAriantuProduktu); }
				}

		/// <summary>
		/// XPO pairs association ends by name, so the PripustnaHodnotaParametruProduktu side must
		/// declare the same association string. The property has no setter, so members are added or
		/// removed through the returned collection.
		/// </summary>
		[AXBindable("Přípustné hodnoty"), PevnaVazba(), Association("ParametrProduktu-PripustneHodnoty")]
		public XPCollection<PripustnaHodnotaParametruProduktu> PripustneHodnoty { get { return GetCollection<PripustnaHodnotaParametruProduktu>("PripustneHodnoty"); } }

			private Jednotka _Jednotka;
			[AXBindable("Jednotka")]
			public Jednotka Jednotka
			{
				get { return GetMemberValue<Jednotka>("Jednotka", ref _Jednotka); }
				set { SetMemberValue("Jednotka", value, ref _Jednotka); }
			}

		/// <summary>
		/// The same pairing rule applies: ParametrKategorie must carry the matching association
		/// name for this collection to fill.
		/// </summary>
		[AXBindable("Kategorie"), Association("Parametr-Kategorie")]
		public XPCollection<ParametrKategorie> Kategorie { get { return GetCollection<ParametrKategorie>("Kategorie"); } }

		/// <summary>
		/// Nullable, so a parameter can have no place in this ordering at all; the property below
		/// follows the same pattern.
		/// </summary>
		[AXBindable("Automaticky parametr série pořadí")]
		public int? AutomatickyParametruSeriePoradi
		{
			get { return GetMemberValue<int?>(nameof(AutomatickyParametruSeriePoradi)); }
			set { SetMemberValue(value, nameof(AutomatickyParametruSeriePoradi)); }
		}

		[AXBindable("Automaticky parametr produktu pořadí")]
		public int? AutomatickyParametruProduktuPoradi
		{
			get { return GetMemberValue<int?>(nameof(AutomatickyParametruProduktuPoradi)); }
			set { SetMemberValue(value, nameof(AutomatickyParametruProduktuPoradi)); }
		}

		/// <summary>
		/// Kept apart from OddelovacProKodProduktu so the two separators can differ; either one
		/// stays null when it was never set.
		/// </summary>
		private string _OddelovacVNazvuProduktu;
		[AXBindable("Oddělovač názvu produktu před param.")]
		public string OddelovacVNazvuProduktu
		{
			get { return GetMemberValue<string>("OddelovacVNazvuProduktu", ref _OddelovacVNazvuProduktu); }
			set { SetMemberValue("OddelovacVNazvuProduktu", value, ref _OddelovacVNazvuProduktu); }
		}

		private string _OddelovacProKodProduktu;
		[AXBindable("Oddělovač pro kód produktu před param.")]
		public string OddelovacProKodProduktu
		{
			get { return GetMemberValue<string>("OddelovacProKodProduktu", ref _OddelovacProKodProduktu); }
			set { SetMemberValue("OddelovacProKodProduktu", value, ref _OddelovacProKodProduktu); }
		}

        /// <summary>
        /// Returns Nazev as is, with no fallback to Kod, so the short description is empty or null
        /// whenever Nazev is.
        /// </summary>
        public override string DejKratkyPopis()
        {
	
			return Nazev;
		}

	}

}
