/*
 * Holds two plain row classes for rental availability and the persistent link between products.
 * One row class records each change together with a balance and its context, and the other
 * summarises by rental group and date. A VazbaMeziProdukty joins side A and side B, each a product
 * and a category, with a Typ, an order and delivery settings. The non-persistent Produkt and
 * Kategorie show the opposite side from the viewpoint chosen by JeZPohleduA, so one stored link
 * can be listed under either product.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class CursorDostupnostPujcovnyZmeny
    {
        public string ZmenaDruh { get; set; }
        public DateTime Datum { get; set; }
        public double ZmenaMnozstvi { get; set; }
        public double Zustatek { get; set; }
        public string Zapujcka { get; set; }
        public string Poznamka { get; set; }
        public string Sklad { get; set; }
        public string SkupinaPujcoven { get; set; }
        public string Serie { get; set; }
        public string Stredisko { get; set; }
        public int ZapujckaOid { get; set; }
    }

    public class CursorDostupnostPujcovnySumar
    {
        public string SkupinaPujcoven { get; set; }
        public DateTime Datum { get; set; }
        public double ZmenaMnozstvi { get; set; }
        public double Zustatek { get; set; }
    }

    [DataInfo("Vazba mezi produkty")]
	public class VazbaMeziProdukty : DatovyObjekt
	{
		
        /// <summary>
        /// Not stored, so each new or loaded instance starts from side A's viewpoint; set it to
        /// false before reading or writing Produkt and Kategorie from side B.
        /// </summary>
        [NonPersistent]
        public bool JeZPohleduA { get; set; } = true;

        public VazbaMeziProdukty(Session session) : base(session) { }


        private TypVazbyMeziProdukty _Typ;
		[AXBindable("Typ")]
		public TypVazbyMeziProdukty Typ
		{
			get { return GetMemberValue(nameof(Typ), ref _Typ); }
			set { SetMemberValue(nameof(Typ), value, ref _Typ); }
		}


		private KategorieProduktu _KategorieA;
		[AXBindable("KategorieA")]
		public KategorieProduktu KategorieA
		{
			get { return GetMemberValue(nameof(KategorieA), ref _KategorieA); }
			set { SetMemberValue(nameof(KategorieA), value, ref _KategorieA); }
		}

        [AXBindable("Produkt")]
        [NonPersistent]
        public Produkt Produkt
        {
            get
            {
                // Seen from A, the other product is ProduktB, and seen from B it is ProduktA. The
                // setter writes that same opposite side, so the viewer's own side never changes.
                return JeZPohleduA ? ProduktB : ProduktA;
            }
            set
            {
                if (JeZPohleduA)
                {
                    ProduktB = value;
                }
                else
                    ProduktA = value;
            }
        }

        [AXBindable("Kategorie")]
        [NonPersistent]
        public KategorieProduktu Kategorie
        {
            get
            {
                // Categories follow the same rule as products: KategorieB from A's viewpoint and
                // KategorieA from B's.
                return JeZPohleduA ? KategorieB : KategorieA;
            }
            set
            {
                if (JeZPohleduA)
                {
                    KategorieB = value;
                }
                else
                    KategorieA = value;
            }
        }

        /// <summary>
        /// This field backs ProduktB, while ProduktA stores its value in _ProduktA, declared below.
        /// </summary>
        private Produkt _ProduktB;
        [AXBindable("ProduktA")]
		[Association("Produkt-ProduktA")]
		public Produkt ProduktA
		{
			get { return GetMemberValue(nameof(ProduktA), ref _ProduktA); }
			set { SetMemberValue(nameof(ProduktA), value, ref _ProduktA); }
		}


        private Produkt _ProduktA;
        [AXBindable("ProduktB")]
		[Association("Produkt-ProduktB")]
		public Produkt ProduktB
		{
			get { return GetMemberValue(nameof(ProduktB), ref _ProduktB); }
			set { SetMemberValue(nameof(ProduktB), value, ref _ProduktB); }
		}


		private KategorieProduktu _KategorieB;
		[AXBindable("KategorieB")]
		[Association("Kategorie - KategorieB")]
		public KategorieProduktu KategorieB
		{
			get { return GetMemberValue(nameof(KategorieB), ref _KategorieB); }
			set { SetMemberValue(nameof(KategorieB), value, ref _KategorieB); }
		}

        private bool _AutomatickyDodat;
        [AXBindable("Automaticky dodat", ShortDisplayName = "Aut. dodat")]
        public bool AutomatickyDodat
        {
            get { return GetMemberValue(nameof(AutomatickyDodat), ref _AutomatickyDodat); }
            set { SetMemberValue(nameof(AutomatickyDodat), value, ref _AutomatickyDodat); }
        }
        private int _Pořadí;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue(nameof(Poradi), ref _Pořadí); }
            set { SetMemberValue(nameof(Poradi), value, ref _Pořadí); }
        }

        private int _PridatKusuPriDodani;
        [AXBindable("Přidat kusů pří dodani", ShortDisplayName = "Přidat ks")]
        public int PridatKusuPriDodani
        {
            get { return GetMemberValue(nameof(PridatKusuPriDodani), ref _PridatKusuPriDodani); }
            set { SetMemberValue(nameof(PridatKusuPriDodani), value, ref _PridatKusuPriDodani); }
        }



        private double _NasobekProdukt;
        [AXBindable("Nasobek produktu", ShortDisplayName = "Nasobek")]
        public double NasobekProdukt
        {
            get { return GetMemberValue(nameof(NasobekProdukt), ref _NasobekProdukt); }
            set { SetMemberValue(nameof(NasobekProdukt), value, ref _NasobekProdukt); }
        }

        /// <summary>
        /// Builds a criterion that is true when the target has a VazbyZProduktu entry whose
        /// ProduktA is the given Oid, or has a Kategorie entry whose own Kategorie carries such a
        /// link. For oid 42 the text reads VazbyZProduktu[ProduktA = 42].exists() or
        /// Kategorie[Kategorie.VazbyZProduktu[ProduktA = 42].exists()].exists().
        /// </summary>
        public static CriteriaOperator DejCriteriaProProdukt(int oid)
        {
            return CriteriaOperator.Parse(
                $"VazbyZProduktu[{nameof(ProduktA)} = {oid}].exists() or {nameof(Kategorie)}[Kategorie.VazbyZProduktu[{nameof(ProduktA)} = {oid}].exists()].exists()"
                );
        }

    }
}
