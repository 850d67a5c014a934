/*
 * Persistent XPO record holding a product's code, name and availability as used for one Subjekt,
 * linked to its Produkt through the Produkt-Kody association. Skladem is kept in step by the
 * setters of Dostupnost and Mnozstvi. Each setter rewrites Skladem after a change made by a user
 * or by code, but not while the object is being loaded, so the stored value survives reading from
 * the database.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Kód produktu pro subjekt")]
	public class KodProduktuProSubjekt : DatovyObjekt
	{
        
		public KodProduktuProSubjekt(Session session) : base(session) { }

		public override bool GenerujeGUID
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// The owning Produkt is reported as the parent, which is null while Produkt is unassigned.
		/// </summary>
		public override DatovyObjekt DejNadrizenyObjekt()
		{
			return Produkt;
		}

        

		private Produkt _Produkt;
		[AXBindable("Produkt")]
		[Association("Produkt-Kody")]
		public Produkt Produkt
		{
			get { return GetMemberValue(nameof(Produkt), ref _Produkt); }
			set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
		}


		private Subjekt _Subjekt;
		[AXBindable("Subjekt")]
		public Subjekt Subjekt
		{
			get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); }
			set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
		}


		private string _Kod;
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}


		private string _Nazev;
		[AXBindable("Název")]
		[Size(512)]
		public string Nazev
		{
			get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}


		private DostupnostProduktu _Dostupnost;
		[AXBindable("Dostupnost")]
		public DostupnostProduktu Dostupnost
		{
			get { return GetMemberValue(nameof(Dostupnost), ref _Dostupnost); }
			set { SetMemberValue(nameof(Dostupnost), value, ref _Dostupnost);
                // Copies the availability's own Skladem flag, and a null Dostupnost clears it to
                // false. Whichever of this setter and the Mnozstvi setter runs last decides
                // Skladem.
                if (IsLoaded && !IsLoading) {
                    Skladem = Dostupnost?.Skladem ?? false;
                }
            }
		}


		private DateTime? _DostupnostDatumOd;
		[AXBindable("Dostupné od")]
		public DateTime? DostupnostDatumOd
		{
			get { return GetMemberValue(nameof(DostupnostDatumOd), ref _DostupnostDatumOd); }
			set { SetMemberValue(nameof(DostupnostDatumOd), value, ref _DostupnostDatumOd); }
		}


		private bool _Skladem;
		[AXBindable("Skladem")]
		public bool Skladem
		{
			get { return GetMemberValue(nameof(Skladem), ref _Skladem); }
			set { SetMemberValue(nameof(Skladem), value, ref _Skladem); }
		}




        private double _Mnozstvi;
        [AXBindable("Mnozstvi")]
        public double Mnozstvi
        {
            get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); }
            set
            {
                SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
                // Any positive quantity means in stock: 0.5 gives true, while 0 or -3 give false.
                // The guard leaves Skladem untouched during loading.
                if (IsLoaded && !IsLoading)
                {
                    Skladem = Mnozstvi > 0;
                }
            }
        }

    }
}
