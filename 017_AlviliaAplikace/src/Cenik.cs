/*
 * Holds a price list (code, name, whether prices include VAT, currency, default flag and its
 * validity periods) and static helpers that work out a product's price and discount from it. A
 * price is looked up as a CenaProduktu row whose CenikNaObdobi belongs to the given price list and
 * covers the given date. The quantity variant looks the row up by quantity tier instead.
 * NastavCenuASlevu and NastavCenuASlevuMnozstvi take that base price and then pass it through
 * NastavZakaznickouCenuASlevu. That call can replace the price with a customer net price or set a
 * discount from the customer's discount group. DejCenuProduktuProSubjekt runs the same chain and
 * applies the resulting percentage discount to the price.
 */
namespace Alvilia.Aplikace
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Torravio.Framework;
	using Alvilia.Aplikace;
	using DevExpress.Xpo;
	
	// <summary>
	/// Datová třída Ceník
	/// </summary>
	[DataInfo("Ceník")]
	[Ciselnik]
	public class Cenik : DatovyObjekt
	{
		public Cenik(Session session) : base(session) { }

		private bool _Vychozi;
		private Mena _Mena;
		private Boolean _CenySDani;
		private string _Nazev;
        private string _Kod;

		/// <summary>
		/// The code is limited to 5 characters, must be unique thanks to the unique index, and is
		/// the main display value.
		/// </summary>
		[AXBindable("Ceník", true, 1)]
		[Size(5)]
		[Index(1)]
		[IndexedAttribute(Unique = true)]
		[MainDisplay]
		public string Kod { get { return GetMemberValue(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}

		[AXBindable("Název", true, 2)]
		[Index(2)]
		public string Nazev { get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		[AXBindable("Ceny včetně DPH?", true, 3)]
		[Index(3)]
		public Boolean CenySDani { get { return GetMemberValue(nameof(CenySDani), ref _CenySDani); }
			set { SetMemberValue(nameof(CenySDani), value, ref _CenySDani); }
		}

		[AXBindable("Mena", true, 4)]
		[Index(4)]
		public Mena Mena { get { return GetMemberValue(nameof(Mena), ref _Mena); }
			set { SetMemberValue(nameof(Mena), value, ref _Mena); }
		}

		[AXBindable("Výchozí", true, 5)]
		[Index(5)]
		public bool Vychozi { get { return GetMemberValue(nameof(Vychozi), ref _Vychozi); }
			set { SetMemberValue(nameof(Vychozi), value, ref _Vychozi); }
		}

		/// <summary>
		/// The other end of the Cenik-CenikNaObdobi association; each entry is one validity period
		/// of this price list.
		/// </summary>
		[AXBindable("Období platnosti"), Association("Cenik-CenikNaObdobi")]
		public XPCollection<CenikNaObdobi> CenikyNaObdobi { get { return GetCollection<CenikNaObdobi>(nameof(CenikyNaObdobi)); } }

		public override string DejKratkyPopis()
		{
			return $"{Kod} - {Nazev}";
		}

		public override string DejDlouhyPopis()
		{
			string dph = "bez DPH";
			if (CenySDani)
			{
				dph = "s DPH";
			}
			return $"{Kod} {Nazev} ({Mena} {dph})";
		}

		/// <summary>
		/// Same lookup without forcing the price row to be reloaded from the store.
		/// </summary>
		public static decimal DejCenuPolozky(DevExpress.Xpo.Session session, Produkt produkt, Cenik cenik, DateTime datum, bool? datCenuSDPH = null)
		{
			return DejCenuPolozky(session, produkt, cenik, datum, datCenuSDPH, false);
		}

		/// <summary>
		/// Returns 0 when the product or price list is null or no price row matches. A default
		/// DateTime (MinValue) means the current moment.
		/// </summary>
		public static decimal DejCenuPolozky(DevExpress.Xpo.Session session, Produkt produkt, Cenik cenik, DateTime datum, bool? datCenuSDPH, bool znovuNacistCenu)
		{
			decimal Cena = 0;
			if (datum == DateTime.MinValue)
			{
				datum = DateTime.Now;
			}
			if (produkt != null && cenik != null)
			{
				// PlatnyOd is compared with the full date and time, but PlatnyDo with the date
				// alone. PlatnyDo is stored at midnight, so a period ending on a given day still
				// matches at 10:30 that day.
				DateTime den = datum.Date;
				// FirstOrDefault has no ordering here, so if several rows match (for example
				// quantity tiers), which one is taken is not set by this query.
				CenaProduktu cp = session.Query<CenaProduktu>().Where(x => x.Produkt.Oid == produkt.Oid && x.CenikNaObdobi.Cenik.Oid == cenik.Oid && x.CenikNaObdobi.PlatnyOd <= datum && x.CenikNaObdobi.PlatnyDo >= den).FirstOrDefault();

				// Reloading replaces any values cached in the session with the stored ones before
				// they are read.
				if (znovuNacistCenu)
				{
					cp?.Reload();
				}
				if (cp != null)
				{
					// false returns the price without VAT, true the price with VAT, and null the
					// row's Cena as is.
					if (datCenuSDPH == false )
					{
						Cena = cp.CenaBezDph;
					}
					else if (datCenuSDPH == true)
					{
						Cena = cp.CenaSDph;
					}
					else
					{
						Cena = cp.Cena;
					}
				}
			}
			return Cena;
		}

		/// <summary>
		/// With mnozstvi 0 (the default), nothing is queried: the method returns 0, tier 0 and an
		/// empty tier list. Otherwise vsechnyHladiny gets the distinct MnozstviOd values of all
		/// matching rows in ascending order. The price comes from the row with the highest
		/// MnozstviOd not above mnozstvi. Example: tiers 1, 10 and 50 with mnozstvi 25 pick tier
		/// 10, so mnozHladina is 10.
		/// </summary>
		public static decimal DejCenuPolozkyMnozstvi(DevExpress.Xpo.Session session, Produkt produkt, Cenik cenik, DateTime datum,  out int mnozHladina, out List<int> vsechnyHladiny, int? mnozstvi = 0, bool? datCenuSDPH = null )
		{
			decimal Cena = 0;
			mnozHladina = 0;
			vsechnyHladiny = new List<int>();
			if (datum == DateTime.MinValue)
			{
				datum = DateTime.Now;
			}
			if (produkt != null && cenik != null)
			{
				if (mnozstvi != 0)
				{
					var cenyproduktu = session.Query<CenaProduktu>().Where(x => x.Produkt.Oid == produkt.Oid && x.CenikNaObdobi.Cenik.Oid == cenik.Oid && x.CenikNaObdobi.PlatnyOd <= datum && x.CenikNaObdobi.PlatnyDo >= datum.Date).ToList();
					vsechnyHladiny = cenyproduktu.Select(x => x.MnozstviOd).Distinct().OrderBy(x => x).ToList();
					CenaProduktu cp = session.Query<CenaProduktu>().Where(x => x.Produkt.Oid == produkt.Oid && x.CenikNaObdobi.Cenik.Oid == cenik.Oid && x.CenikNaObdobi.PlatnyOd <= datum && x.CenikNaObdobi.PlatnyDo >= datum.Date && x.MnozstviOd <= mnozstvi).OrderByDescending(x=>x.MnozstviOd).FirstOrDefault();
					if (cp != null)
					{
						if (datCenuSDPH == false)
						{
							Cena = cp.CenaBezDph;
						}
						else if (datCenuSDPH == true)
						{
							Cena = cp.CenaSDph;
						}
						else
						{
							Cena = cp.Cena;
						}
						mnozHladina = cp.MnozstviOd;
					}
				}
			}
			return Cena;
		}
		/// <summary>
		/// Starts with no discount and uses the list's own price mode (datCenuSDPH null);
		/// pevnasleva is not used here. Example: price 200 with sleva 15 gives 200 × 85 / 100 =
		/// 170.00.
		/// </summary>
		public static decimal DejCenuProduktuProSubjekt(Session session, Produkt produkt, Subjekt subjekt, Cenik cenik, DateTime datum)
		{
			float sleva = 0;
			decimal cena;
			bool pevnasleva;
			Cenik.NastavCenuASlevu(session, produkt, cenik, datum, subjekt, out cena, ref sleva, out pevnasleva);
			if (sleva == 0)
			{
				return cena;
			}
			// The arithmetic goes through double and is then rounded to 2 decimals with
			// Math.Round's default midpoint-to-even rule.
			decimal slevaCena = Math.Round(Convert.ToDecimal(Convert.ToDouble(cena) * (100f - sleva) / 100), 2);
			return slevaCena;
		}

		public static void NastavCenuASlevu(Session session, Produkt produkt, Cenik cenik, DateTime datum, Subjekt subjekt, out decimal cena, ref float sleva, out bool pevnasleva, bool? datCenuSDPH = null)
		{
			NastavCenuASlevu(session, produkt, cenik, datum, subjekt, out cena, ref sleva, out pevnasleva, datCenuSDPH, false);
		}

		/// <summary>
		/// Without a price list the base price is 0, but a customer net price can still set it in
		/// the next step.
		/// </summary>
		public static void NastavCenuASlevu(Session session, Produkt produkt, Cenik cenik, DateTime datum, Subjekt subjekt, out decimal cena, ref float sleva, out bool pevnasleva, bool? datCenuSDPH, bool znovuNacistCenu )
		{
			cena = 0;
			if (cenik != null )
			{
					cena = Cenik.DejCenuPolozky(session, produkt, cenik, datum, datCenuSDPH, znovuNacistCenu);
			}
			NastavZakaznickouCenuASlevu(session, produkt, subjekt, ref cena, ref sleva, out pevnasleva);
		}

		/// <summary>
		/// Runs in a fixed order. First, a product flagged NeuplatnovatSlevu has its discount
		/// cleared and fixed. Next, a customer net price for the product replaces the price, clears
		/// the discount and ends the method. Last, a discount for the product's discount group sets
		/// the percentage. If no rule matches, the caller's sleva is left unchanged; pevnasleva
		/// reports whether this method fixed the discount.
		/// </summary>
		public static void NastavZakaznickouCenuASlevu(Session session, Produkt produkt, Subjekt subjekt, ref decimal cena, ref float sleva, out bool pevnasleva)
		{
			pevnasleva = false;
			if ( produkt != null)
			{
				if (produkt.NeuplatnovatSlevu)
				{
					sleva = 0;
					pevnasleva = true;
				}
				if (subjekt != null)
				{
					// Selecting the nullable Cena makes FirstOrDefault return null when the
					// customer has no net price for the product.
					decimal? slubseCena = session.Query<NettocenaProSubjekt>().Where(x => x.Subjekt.Oid == subjekt.Oid && x.Produkt != null).Where(x => x.Produkt.Oid == produkt.Oid).Select(x => x.Cena).FirstOrDefault();
					if (slubseCena != null)
					{
						cena = (decimal)slubseCena;
						sleva = 0;
						pevnasleva = true;
						return;
					}
					// A group discount applies only when the product allows discounts and has a
					// discount group.
					if ( produkt.NeuplatnovatSlevu == false && produkt.SkupinaSlevy != null)
					{
						decimal? sleva2 = session.Query<SlevaProSubjekt>().Where(x => x.Subjekt.Oid == subjekt.Oid && x.SkupinaSlevy != null).Where(x => x.SkupinaSlevy.Oid == produkt.SkupinaSlevy.Oid).Select(x => x.Sleva).FirstOrDefault();
						if (sleva2 != null)
						{
							sleva = (float)(decimal)sleva2;
							pevnasleva = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Quantity version of NastavCenuASlevu. Without a price list the tier stays 0 and the tier
		/// list stays empty; the customer rules then apply as usual.
		/// </summary>
		public static void NastavCenuASlevuMnozstvi(DevExpress.Xpo.Session session, Produkt produkt, Cenik cenik, DateTime datum, Subjekt subjekt, out decimal cena, ref float sleva, out bool pevnasleva, out int pouzMnozHladina, out List<int> mnozSlevy, bool? datCenuSDPH = null, int? mnozstvi = 0)
		{
			pouzMnozHladina = 0;
			mnozSlevy = new List<int>();
			cena = 0;
			pevnasleva = false;
			if (cenik != null)
			{
				cena = Cenik.DejCenuPolozkyMnozstvi(session, produkt, cenik, datum, out pouzMnozHladina, out mnozSlevy, mnozstvi, datCenuSDPH);
			}
			else
			{
				cena = 0;
			}
			Cenik.NastavZakaznickouCenuASlevu(session, produkt, subjekt, ref cena, ref sleva, out pevnasleva);
		}

	}
}
