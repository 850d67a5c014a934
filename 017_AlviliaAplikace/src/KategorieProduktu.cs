/*
 * Stores one node of a product-category tree: each category points to its parent, and the parent
 * lists it in Children through the same XPO association. Persisted values are read and written
 * through GetMemberValue/SetMemberValue on the backing fields. Collections of products, product
 * links and parameters are fetched by association name. The full names, the ancestor list, the
 * root, the inherited parameters and the ancestry test all recurse up the Parent chain, so they
 * assume the chain ends at a root without looping.
 */
using Torravio.Framework;

using DevExpress.Xpo;

using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Kategorie zboží - taková klasická hierarchická datová struktura pro stromy.
	/// </summary>
	[DataInfo("Kategorie produktu")]
	public class KategorieProduktu : DatovyObjekt
	{
		/// <summary>
		/// Identifikační kód kategorie.
		/// </summary>
		string _Kod;
		/// <summary>
		/// Backing field of SkrytNaEshopu despite its name; the property stores and returns it
		/// unchanged.
		/// </summary>
		bool _ViditelnaNaEshopu;
		KombinovanaNomenklatura _KN;
		double _Vaha;
		int _Poradi;
		string _Popis;
		string _AlternativniPopis;
		KategorieProduktu _Parent;
		string _Nazev;

		public KategorieProduktu(DevExpress.Xpo.Session session)
			: base(session)
		{
		}

		[AXBindable("Kod")]
		public string Kod
		{
			get { return GetMemberValue(ref _Kod); }
			set { SetMemberValue(value, ref _Kod); }
		}

		[AXBindable("Skrýt na eshopu")]
		public bool SkrytNaEshopu
		{
			get { return GetMemberValue(ref _ViditelnaNaEshopu); }
			set { SetMemberValue(value, ref _ViditelnaNaEshopu); }
		}

		[AXBindable("Název")]
		public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

		/// <summary>
		/// Celý název včetně všech nadkategorií
		/// </summary>
		[NonPersistent]
		public string CelyNazev
		{ get {
				// A null Nazev counts as empty, and each level prepends its ancestors' names: root
				// "A", child "B", grandchild "C" gives "A - B - C".
				string sn = ""; if (this.Nazev != null) sn = this.Nazev;
				if (this.Parent == null) return sn;
				return string.Format("{0} - {1}", this.Parent.CelyNazev, sn);
			}
		}
		[NonPersistent]
		public List<KategorieProduktu> Parents => GetParents();

		/// <summary>
		/// Called without a list, it starts a fresh list from the parent, so the result never
		/// contains this category. Each level first recurses upward and then appends itself, so the
		/// root comes first: for R → P → C, C.GetParents() returns [R, P], and a root returns an
		/// empty list.
		/// </summary>
		public List<KategorieProduktu> GetParents(List<KategorieProduktu> kategorie = null)
		{
			if (kategorie == null)
				return this.Parent != null ? this.Parent.GetParents(new List<KategorieProduktu>()) : new List<KategorieProduktu>();
			if (this.Parent != null) this.Parent.GetParents(kategorie);
			kategorie.Add(this);
			return kategorie;
		}

		/// <summary>
		/// Returns only this category's own Kod, not a combined code.
		/// </summary>
		[NonPersistent]
		public string CelyKod
		{
			get
			{ return Kod; }
		}
		/// <summary>
		/// Celý název včetně všech nadkategorií
		/// </summary>
		[NonPersistent]
		public string CelyNazevBezRootu
		{
			// The root yields null, so its name is left out; for R → P → C, P gives "P" and C
			// gives "P - C". The separator is added whenever the parent text is non-null, even if
			// it is empty, so a nameless P makes C read " - C".
			get
			{
				if (this.Parent == null) return null;
				var parent = this.Parent.CelyNazevBezRootu;
				return $"{parent}{ (parent != null && this.Nazev != null ? " - " : null)}{Nazev}";
			}
		}

		/// <summary>
		/// Shares its association name with Children, so assigning Parent puts this category into
		/// the parent's Children collection.
		/// </summary>
		[AXBindable("Nadkategorie"), Association("KategorieProduktu-Children"), AXTree(AXTreeAttribute.TreeMappingEnum.Key)]
		public KategorieProduktu Parent
		{
			get { return GetMemberValue(ref _Parent); }
			set { SetMemberValue(value, ref _Parent); }
		}

		[Association("Kategorie - KategorieB"), AXBindable("Vazby z produktů")]
		public XPCollection<VazbaMeziProdukty> VazbyZProduktu
		{ get { return GetCollection<VazbaMeziProdukty>($"{nameof(VazbyZProduktu)}"); } }

		[AXBindable("Pořadí")]
		public int Poradi
		{
			get => GetMemberValue(ref _Poradi);
			set => SetMemberValue(value, ref _Poradi);
		}

		/// <summary>
		/// Walks up to the category without a parent; a root returns itself.
		/// </summary>
		[NonPersistent]
		public KategorieProduktu TopParent => (Parent != null) ? Parent.TopParent : this;

		[Association("Kategorie-Produkt"), AXBindable("Produkty"), PevnaVazba]
		public XPCollection<VazbaProduktKategorie> Produkty
		{
			get { return GetCollection<VazbaProduktKategorie>($"{nameof(Produkty)}"); }
		}

		[Association("KategorieProduktu-Children"), PevnaVazba, AXTree(AXTreeAttribute.TreeMappingEnum.Children), AXBindable("Podkategorie")]
		public XPCollection<KategorieProduktu> Children
		{
			get { return GetCollection<KategorieProduktu>(nameof(Children)); }
		}

		[AXBindable("Popis"), Size(-1)]
		public string Popis
		{ get => GetMemberValue(ref _Popis); set => SetMemberValue(value, ref _Popis); }
		[Association("Kategorie-Parametry"), AXBindable("Parametry"),PevnaVazba]
		public XPCollection<ParametrKategorie> Parametry
		{ get => GetCollection<ParametrKategorie>(nameof(Parametry));	}
		
		/// <summary>
		/// Collects this category's own parameters first, skipping null Parametr and duplicates by
		/// Oid, then appends the ancestors' parameters, nearest parent first. If a parameter
		/// appears at several levels, the nearest occurrence is kept.
		/// </summary>
		public IEnumerable<ParametrProduktu> DejParametry()
		{
			var prods = new List<ParametrProduktu>();
			foreach (var p in Parametry)
				if (p.Parametr != null && !prods.Any(x => x.Oid == p.Parametr.Oid))
					prods.Add(p.Parametr);
			if (Parent != null)
				foreach (var p in Parent.DejParametry())
					if (!prods.Any(x => x.Oid == p.Oid))
						prods.Add(p);
			return prods;
		}

		[AXBindable("Kombinovaná nomenklatura",shortDisplayName:"KN")]
		public KombinovanaNomenklatura KombinovanaNomenklatura
		{
			get => GetMemberValue(ref _KN);
			set => SetMemberValue(value, ref _KN);
		}
		/// <summary>
		/// Váha v kg pro dopravu
		/// </summary>
		[AXBindable("Váha kg")]
		public double VahaKg
		{
			get => GetMemberValue(ref _Vaha);
			set => SetMemberValue(value, ref _Vaha);
		}

		[AXBindable("Ikona")]
		public string IconCode
		{ get => GetMemberValue<string>(); set => SetMemberValue(value); }

		[AXBindable("Alternativní popis"), Size(-1)]
		public string AlternativniPopis
		{ get => GetMemberValue(ref _AlternativniPopis); set => SetMemberValue(value, ref _AlternativniPopis); }


		public override string DejKratkyPopis()
		{
			return Nazev;
		}

		public override string DejDlouhyPopis()
		{
			return CelyNazev;
		}
		/// <summary>
		/// Takže pokud "this" je potomek kategorie "ka"
		/// </summary>
		public bool MaNadkategorii(KategorieProduktu ka)
		{
			// A null argument is never an ancestor. A category counts as its own ancestor because
			// of the Oid match here. The walk stops at the root, where Parent?. yields null, which
			// is not true.
			if (ka == null)
				return false;
			if (ka.Oid == Oid)
				return true;
			return Parent?.MaNadkategorii(ka) == true;
		}
	}
}
