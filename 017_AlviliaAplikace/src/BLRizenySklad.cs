/*
 * Plans which received orders can be picked from stock now. It reads open order lines, order
 * headers, unpaid advance invoices and stock balances per product, warehouse and location, then
 * walks the orders in rank and books stock to them one at a time. Load fills the balances and
 * DejBlokaceSkladu ties orders to a warehouse that already holds goods for them. SestavObjednavky
 * ranks and builds the orders, and Rozvrhni calls zeKterehoSkladuVybavitObjednavku for each one,
 * which picks a warehouse and lowers what later orders see as free. All state lives in instance
 * fields, so these steps must run in this order on one instance.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace;
public static partial class BLRizenySklad
{
	public static TypRizenehoSkladu Typ { get; set; } = TypRizenehoSkladu.Paleta;
	public enum TypRizenehoSkladu
	{
		Zadny = 0,
		Hromada = 1,
		Paleta = 2
	}

	/// <summary>
	/// Objednavka reads dostupneSklady through this interface when it lists its candidate
	/// warehouses.
	/// </summary>
	public interface IRizenySklad
	{
		IEnumerable<int> dostupneSklady { get; }
	}

	public partial class RizenySkladState : IRizenySklad
	{
		/// <summary>
		/// Stock card per (product oid, warehouse oid). Its jizByloPouzito grows as planning books
		/// stock, so Load rebuilds the cards before each run.
		/// </summary>
		Dictionary<(int, int), SkladovaKartaStav> zustatky = new Dictionary<(int, int), SkladovaKartaStav>();
		/// <summary>
		/// Location balances per (product oid, warehouse oid), sorted by location Poradi. It also
		/// holds temporary-location rows of products outside the loaded list.
		/// </summary>
		Dictionary<(int, int), SkladovaKartaLokace[]> zustatkyNaLokacich = new Dictionary<(int, int), SkladovaKartaLokace[]>();
		/// <summary>
		/// Orders of the last run, keyed by order oid. Rozvrhni walks them, and vychystej2 reads
		/// the planned quantities back from them.
		/// </summary>
		Dictionary<int, Objednavka> objednavky = new Dictionary<int, Objednavka>();
		/// <summary>
		/// Extra per-product usage that the all-warehouse disp subtracts. A product with no entry
		/// counts as 0.
		/// </summary>
		Dictionary<int, double> jizPouzito = new Dictionary<int, double>();
		Dictionary<(int, int), IEnumerable<pozadavekNaPohyb>> pozadavkyNaPohyb = new Dictionary<(int, int), IEnumerable<pozadavekNaPohyb>>();

		/// <summary>
		/// Reads balances in blocks of 2000 product oids so each query's Contains list stays
		/// bounded. dostupneSklady must already be set, because both queries filter by it. Both
		/// dictionaries are replaced only when at least one oid is given; an empty list leaves the
		/// previous balances in place.
		/// </summary>
		public void Load(Session s, IEnumerable<int> produkty)
		{
			int velikostBloku = 2000;
			var oids = produkty.Take(velikostBloku);
			produkty = produkty.Skip(velikostBloku);
			if (oids.Any())
			{
				zustatky = new Dictionary<(int, int), SkladovaKartaStav>();
				zustatkyNaLokacich = new Dictionary<(int, int), SkladovaKartaLokace[]>();
			}
			while (oids.Any())
			{
				foreach (var karta in s.Query<SkladovaKarta>().Where(x => oids.Contains(x.Polozka.Oid) && dostupneSklady.Contains(x.Sklad.Oid)).Select(x => new SkladovaKartaStav
				{
					produktOid = x.Polozka.Oid,
					skladOid = x.Sklad.Oid,
					zustatek = x.ZustatekMnozstvi,
				}).ToArray())
				{
					zustatky[(karta.produktOid, karta.skladOid)] = karta;
				}

				// Rows on temporary locations are fetched in every block whatever their product,
				// so goods parked there are known even for products outside the list.
				var lokaceBloku = s.Query<SkladovaKartaSerieLokace>().Where(x => (oids.Contains(x.Produkt.Oid) || x.Lokace.JeDocasne) && dostupneSklady.Contains(x.Sklad.Oid))
					.Select(x => new
					{
						produktOid = x.Produkt.Oid,
						skladoid = x.Sklad.Oid,
						karta = new SkladovaKartaLokace
						{
							skladOid = x.Sklad.Oid,
							produktOid = x.Produkt.Oid,
							poradi = x.Lokace.Poradi,
							jedocasnalokace = x.Lokace.JeDocasne,
							jelokaceknabaleni = x.Lokace.MistoKBaleni,
							oid = x.Lokace.Oid,
							objednavka = x.Lokace.Objednavka,
							zustatek = x.ZustatekMnozstvi,
						},
					}).ToLookup(x => (x.produktOid, x.skladoid), x => x.karta).ToDictionary(x => x.Key, x => x.OrderBy(y => y.poradi).ToArray());
				foreach (var item in lokaceBloku)
				{
					// Rows for this block's products always win. A row of another product is
					// stored only when its key has nothing yet, so it cannot replace rows loaded
					// by that product's own block.
					if (oids.Contains(item.Key.Item1) || !zustatkyNaLokacich.ContainsKey(item.Key))
					{
						zustatkyNaLokacich[item.Key] = item.Value;
					}
				}
				// Reattaches location arrays to every card loaded so far, not only this block's,
				// because keys of other products may have just been added. Cards with no rows keep
				// their empty default.
				foreach (var item in zustatkyNaLokacich)
				{
					if (zustatky.TryGetValue((item.Key.Item1, item.Key.Item2), out var zustatekProduktu))
					{
						zustatekProduktu.zustatkyNaLokacich = item.Value;
					}
				}
				oids = produkty.Take(velikostBloku);
				produkty = produkty.Skip(velikostBloku);
			}
		}
		/// <summary>
		/// Free quantity of a product over all allowed warehouses for order objOid. It sums skladem
		/// per warehouse, with 0 where there is no card, then subtracts jizPouzito for the product.
		/// </summary>
		public double disp(int produktOid, int objOid)
		{
			return dostupneSklady.Sum(x =>
			{
				if (zustatky.TryGetValue((produktOid, x), out var karta))
				{
					return karta.skladem(objOid);
				}
				return 0;
			}) - jizByloPouzito(produktOid);
		}
		/// <summary>
		/// Free quantity in one warehouse for order obj. It is 0 when the product has no card
		/// there.
		/// </summary>
		public double disp(int produktOid, int skladoid, int obj)
		{
			if (zustatky.TryGetValue((produktOid, skladoid), out var karta))
			{
				return karta.skladem(obj);
			}
			return 0;
		}
		double jizByloPouzito(int produktOid)
		{
			if (jizPouzito.TryGetValue(produktOid, out var hodnota))
			{
				return hodnota;
			}
			return 0;
		}
		public IEnumerable<int> dostupneSklady { get; set; }
		/// <summary>
		/// Returns the first candidate warehouse that can cover the order and books the stock
		/// there, or null when none can. In each warehouse, a line wants dodat if set; otherwise it
		/// wants the confirmed quantity of an approved order or the ordered quantity. That amount
		/// is capped by what is free there.
		/// </summary>
		public int? zeKterehoSkladuVybavitObjednavku(Objednavka obj, bool lzeDodatCastecne)
		{
			Dictionary<int, double> alokace;
			if (obj.pozadavky.Any())
			{
				foreach (var u in obj.skladyZeKterychLzeVybavitObjednavku)
				{
					alokace = new Dictionary<int, double>();
					bool vybavit = true;
					foreach (var p in obj.pozadavky)
					{
						var dodatz = p.dodat ?? (p.schvaleno ? p.potvrzeno : p.objednano);
						// Availability is read before this line's reservation is added, so the
						// line's own reservation still counts as free for it.
						var disponibilní = disp(p.produktOid, u, obj.oid);
						if (zustatky.ContainsKey((p.produktOid, u)))
						{
							// This addition is made for every warehouse tried, whether or not that
							// warehouse is chosen.
							zustatky[(p.produktOid, u)].jizByloPouzito += p.rezervovano;
						}
						alokace.Add(p.oid, Math.Min(dodatz, disponibilní));
						// A line with dodat set must be covered in full. Example: dodat null, 5
						// confirmed on an approved order, 3 free: the allocation is 3, and the
						// warehouse is rejected unless lzeDodatCastecne.
						if (!(lzeDodatCastecne && p.dodat == null) && !(dodatz <= disponibilní))
						{
							vybavit = false;
						}
					}
					if (vybavit && alokace.Any())
					{
						foreach (var item in alokace)
						{
							var z = item.Value;
							var lal = obj.pozadavky.FirstOrDefault(x => x.oid == item.Key);
							if (obj.nezaplacena)
							{
								// An unpaid order gets at most what is already reserved for it.
								z = Math.Min(z, lal.rezervovano);
							}
							// z > 0 needs a positive free quantity, which exists only with a card,
							// so the indexer below always finds its key.
							if (z > 0)
							{
								lal.kVychystani += z;
								// rezervovano was already added above, so only the rest is added
								// now. Example: reserved 2 and planned 5 gives 2 + 3 = 5 in total.
								zustatky[(lal.produktOid, u)].jizByloPouzito += (z - lal.rezervovano);
							}
						}
						// If every allocation came out at 0 or less, the next warehouse is tried.
						if (obj.pozadavky.Any(x => x.kVychystani > 0))
						{
							return u;
						}
					}
				}
			}
			return null;
		}

		public Exception PosledniChyba { get; private set; }

		/// <summary>
		/// Runs one full plan and returns the oids of orders that can be picked. A null
		/// dostupnesklady means every warehouse. Any exception is logged, kept in PosledniChyba and
		/// yields an empty result.
		/// </summary>
		public IEnumerable<int> VychystejZkouska(int[] dostupnesklady = null, bool lzeVybavovatZjinychSkladu = false, bool pouzeObjednavky = false, int[] pouzeLokacePrijem = null, bool zahrnoutNezaplacene = true)
		{
			PosledniChyba = null;
			using (var session = SupervisorCore.GetSession())
			{
				try
				{
					dostupneSklady = dostupnesklady ?? session.Query<Sklad>().Select(x => x.Oid).ToArray();
					var pozadavky = NactiPozadavky(session);
					if (pozadavky.Length == 0)
					{
						return new int[] { };
					}
					var objednavkyOids = pozadavky.Select(x => x.ObjednavkaOid).Distinct().ToArray();
					var hlavicky = NactiHlavicky(session, objednavkyOids);
					var nezaplacene = NactiNezaplacene(session, objednavkyOids);
					// Load must run before DejBlokaceSkladu and Rozvrhni, because both read the
					// balances it fills.
					Load(session, pozadavky.Where(x => x.DruhProduktu == DruhProduktuEnum.SkladováPoložka).Select(x => x.ProduktOid).Distinct().ToArray());
					var blokaceSkladu = DejBlokaceSkladu(session);
					objednavky = SestavObjednavky(objednavkyOids, pozadavky, hlavicky, nezaplacene, blokaceSkladu, lzeVybavovatZjinychSkladu);
					var vychystane = Rozvrhni(hlavicky);
					return DejVysledek(vychystane, pouzeLokacePrijem, zahrnoutNezaplacene);
				}
				catch (Exception e)
				{
					PosledniChyba = e;
					Torravio.Framework.SupervisorCore.LogException(e);
				}
				return new int[] { };
			}
		}
		class PozadavekRadek
		{
			public int Oid { get; set; }
			public int ObjednavkaOid { get; set; }
			public int SkladOid { get; set; }
			public int ProduktOid { get; set; }
			public double Mnozstvi { get; set; }
			public double PotvrzeneMnozstvi { get; set; }
			public double? VyskladnitMnozstvi { get; set; }
			public double RezervaceMnozstvi { get; set; }
			public bool Schvaleno { get; set; }
			public DruhProduktuEnum DruhProduktu { get; set; }
		}
		/// <summary>
		/// Open lines of received orders: the product is a stock item, a warehouse is set, there is
		/// no delivery line yet, and the line is not closed.
		/// </summary>
		static PozadavekRadek[] NactiPozadavky(Session session)
		{
			return session.Query<ObjednavkaDosla>().SelectMany(x => x.PozadavkyNaProdukt).Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka && x.Sklad != null && x.DodanoRadek == null && !x.Uzavreno).Select(x => new PozadavekRadek
			{
				Oid = x.Oid,
				ObjednavkaOid = x.Doklad.Oid,
				SkladOid = x.Sklad.Oid,
				ProduktOid = x.Produkt.Oid,
				Mnozstvi = x.Mnozstvi,
				PotvrzeneMnozstvi = x.PotvrzeneMnozstvi,
				VyskladnitMnozstvi = x.VyskladnitMnozstvi,
				RezervaceMnozstvi = x.RezervaceMnozstvi,
				Schvaleno = x.Doklad.Schvaleno,
				DruhProduktu = x.Produkt.MS.SystemovyDruhProduktu
			}).ToArray();
		}
		class HlavickaObjednavky
		{
			public int Oid { get; set; }
			public string ThisString { get; set; }
			public bool JePreprava { get; set; }
			public DateTime? Termin { get; set; }
			public DateTime? KdyExpedovat { get; set; }
			public DateTime Porizeno { get; set; }
			public bool Priorita { get; set; }
			public bool Dulezita { get; set; }
			public bool Rozdelit { get; set; }
		}
		static Dictionary<int, HlavickaObjednavky> NactiHlavicky(Session session, int[] objednavkyOids)
		{
			// Headers of the orders that have open lines; "Kdy expedovat" is DatumDo2 and the deadline is DatumDo.
			return session.Query<ObjednavkaDosla>().Where(x => objednavkyOids.Contains(x.Oid)).ToList().Select(x => new HlavickaObjednavky
			{
				Oid = x.Oid,
				ThisString = x.ThisString,
				JePreprava = x.ZpusobDodani != null && x.ZpusobDodani.Typ == TypDodaniEnum.Přepravce,
				Termin = x.DatumDo,
				KdyExpedovat = x.DatumDo2,
				Porizeno = x.DatumPorizeni,
				Priorita = x.Prioritni,
				Dulezita = x.Dulezity,
				Rozdelit = x.Rozdelit,
			}).ToDictionary(x => x.Oid);
		}
		static HashSet<int> NactiNezaplacene(Session session, int[] objednavkyOids)
		{
			// An order is unpaid while one of its advance invoices is not paid in full (card or cash counts as paid, as in UhrazeneZalohy).
			return new HashSet<int>(session.Query<ZalohaVystavena>().Where(x => x.Objednavka != null && objednavkyOids.Contains(x.Objednavka.Oid)
				&& (x.ZpusobUhrady == null || !x.ZpusobUhrady.JeUhradaHotoveKartou) && x.CastkaUhrazeno < x.Castka).Select(x => x.Objednavka.Oid).ToArray());
		}
		/// <summary>
		/// Plans the whole queue of open order lines as VychystejZkouska does and writes into kdisp, under the
		/// negated hash of each given line, the quantity planned for picking it. False when planning failed
		/// (the exception is in PosledniChyba).
		/// </summary>
		public async Task<bool> vychystej2(Dictionary<int, double> kdisp, PozadavekNaProdukt[] pozadavky)
		{
			// Keys are computed on the calling thread before the background work starts.
			var radky = pozadavky.Select(x => new { klic = -x.GetHashCode(), oid = x.Oid }).ToArray();
			return await Task.Run(() =>
			{
				PosledniChyba = null;
				using (var session = SupervisorCore.GetSession())
				{
					try
					{
						// Unlike VychystejZkouska, this always uses every warehouse and never lets
						// an order move to another warehouse.
						dostupneSklady = session.Query<Sklad>().Select(x => x.Oid).ToArray();
						var vsechny = NactiPozadavky(session);
						var objednavkyOids = vsechny.Select(x => x.ObjednavkaOid).Distinct().ToArray();
						var hlavicky = NactiHlavicky(session, objednavkyOids);
						Load(session, vsechny.Where(x => x.DruhProduktu == DruhProduktuEnum.SkladováPoložka).Select(x => x.ProduktOid).Distinct().ToArray());
						objednavky = SestavObjednavky(objednavkyOids, vsechny, hlavicky, NactiNezaplacene(session, objednavkyOids), DejBlokaceSkladu(session), false);
						Rozvrhni(hlavicky);
						var naplanovano = objednavky.Values.SelectMany(x => x.pozadavky).ToDictionary(x => x.oid, x => x.kVychystani);
						// Only keys already in kdisp are updated, and a line that was not planned
						// gets 0. No keys are added.
						foreach (var r in radky)
						{
							if (kdisp.ContainsKey(r.klic))
								kdisp[r.klic] = naplanovano.TryGetValue(r.oid, out var v) ? v : 0;
						}
						return true;
					}
					catch (Exception e)
					{
						PosledniChyba = e;
						Torravio.Framework.SupervisorCore.LogException(e);
						return false;
					}
				}
			});
		}
		/// <summary>
		/// Maps an order oid to a warehouse already holding goods for it. It first looks at
		/// location stock set aside for the order with a positive balance. It then looks at pending
		/// movements that are not archived and have a user and a target location. The first
		/// warehouse found wins; a null warehouse leaves the order unbound.
		/// </summary>
		Dictionary<int, int?> DejBlokaceSkladu(Session session)
		{
			var blokovaneSklady = new Dictionary<int, int?>();
			foreach (var lokace in zustatkyNaLokacich.SelectMany(x => x.Value))
			{
				if (lokace.objednavka > 0 && lokace.zustatek > 0 && !blokovaneSklady.ContainsKey(lokace.objednavka))
				{
					blokovaneSklady.Add(lokace.objednavka, lokace.skladOid);
				}
			}
			var pohyby = session.Query<PredPohybProduktu>().Where(x => !x.Archiv && x.Uzivatel != null && x.NaLokaci != null).Select(x => new
			{
				objednavka = x.Objednavka == null ? (int?)null : x.Objednavka.Oid,
				sklad = x.NaLokaci == null ? (int?)null : x.NaLokaci.Sklad == null ? (int?)null : x.NaLokaci.Sklad.Oid,
			}).ToArray();
			foreach (var po in pohyby)
			{
				if (po.objednavka > 0)
				{
					if (!blokovaneSklady.ContainsKey(po.objednavka.Value))
					{
						blokovaneSklady.Add(po.objednavka.Value, po.sklad);
					}
				}
			}
			return blokovaneSklady;
		}
		Dictionary<int, Objednavka> SestavObjednavky(int[] objednavkyOids, PozadavekRadek[] pozadavky, Dictionary<int, HlavickaObjednavky> hlavicky, HashSet<int> nezaplacene, Dictionary<int, int?> blokace, bool lzeVybavovatZjinychSkladu)
		{
			var pozadavkyNaObj = pozadavky.ToLookup(x => x.ObjednavkaOid);
			Dictionary<int, Objednavka> objednavky = new Dictionary<int, Objednavka>();
			int i = 0;
			// Priority orders first, then by ship date with no date last, then creation date, then
			// deadline, then oid, so the ranking is fully determined. poradi stores this rank.
			foreach (var oid in objednavkyOids.OrderBy(x => !hlavicky[x].Priorita ? 1 : 0).ThenBy(x => hlavicky[x].KdyExpedovat ?? DateTime.MaxValue).ThenBy(x => hlavicky[x].Porizeno).ThenBy(x => hlavicky[x].Termin).ThenBy(x => x))
			{
				var h = hlavicky[oid];
				// Moving to another warehouse is allowed only when the caller permits it and the
				// order ships by carrier.
				objednavky.Add(oid, new Objednavka() { oid = oid, dulezita = h.Dulezita, wms = this, thisstring = h.ThisString, poradi = i++, nezaplacena = nezaplacene.Contains(oid), lzeVybavitZJinychSkladu = lzeVybavovatZjinychSkladu && h.JePreprava, skladBlokace = blokace.TryGetValue(oid, out var blok) ? blok : null, pozadavky = pozadavkyNaObj[oid].Select(x => new Pozadavek()
				{
					oid = x.Oid,
					potvrzeno = x.PotvrzeneMnozstvi,
					objednano = x.Mnozstvi,
					schvaleno = x.Schvaleno,
					dodat = x.VyskladnitMnozstvi,
					objednavka = x.ObjednavkaOid,
					produktOid = x.ProduktOid,
					rezervovano = x.RezervaceMnozstvi,
					rozdelit = h.Rozdelit,
					skladoid = x.SkladOid,
				}).ToArray() });
			}
			return objednavky;
		}
		List<(Objednavka, int)> Rozvrhni(Dictionary<int, HlavickaObjednavky> hlavicky)
		{
			var vychystane = new List<(Objednavka, int)>();
			// Bound orders go first, then by poradi. Each booking lowers free stock, so earlier
			// orders win scarce goods.
			foreach (var obj in objednavky.Values.OrderBy(x => !x.skladBlokace.HasValue ? 1 : 0).ThenBy(x => x.poradi))
			{
				var sklad = zeKterehoSkladuVybavitObjednavku(obj, hlavicky[obj.oid].Rozdelit);
				// Both null and warehouse 0 fail this test.
				if (sklad > 0)
				{
					vychystane.Add((obj, sklad.Value));
				}
			}
			return vychystane;
		}
		/// <summary>
		/// When receipt locations are given, keeps only orders with a planned line for a product
		/// that has a positive balance there; that branch ignores zahrnoutNezaplacene. Otherwise
		/// the flag keeps or drops unpaid orders.
		/// </summary>
		IEnumerable<int> DejVysledek(List<(Objednavka, int)> vychystane, int[] pouzeLokacePrijem, bool zahrnoutNezaplacene)
		{
			if (pouzeLokacePrijem != null && pouzeLokacePrijem.Any())
			{
				var lokaceprijmu = zustatkyNaLokacich.Values.SelectMany(x => x).Where(x => pouzeLokacePrijem.Contains(x.oid) && x.zustatek > 0).Select(x => x.produktOid).Distinct().ToArray();
				return vychystane.Where(x => x.Item1.pozadavky.Any(y => y.kVychystani > 0 && lokaceprijmu.Contains(y.produktOid))).Select(x => x.Item1.oid);
			}
			if (zahrnoutNezaplacene)
			{
				return vychystane.Select(x => x.Item1.oid);
			}
			return vychystane.Where(x => !x.Item1.nezaplacena).Select(x => x.Item1.oid);
		}

		public class Objednavka
		{
			public IRizenySklad wms { get; set; }
			/// <summary>
			/// A bound warehouse is the only candidate. Otherwise the own warehouse is the first
			/// line's; when moving is not allowed and it is set, it is the only candidate. Else all
			/// allowed warehouses are candidates, own first. With no planner the list is a single
			/// 0.
			/// </summary>
			public IEnumerable<int> skladyZeKterychLzeVybavitObjednavku
			{
				get
				{
					if (skladBlokace.HasValue)
					{
						return new int[] { skladBlokace.Value };
					}
					int vlastsnisklad = pozadavky.FirstOrDefault()?.skladoid ?? 0;
					if (!lzeVybavitZJinychSkladu && vlastsnisklad > 0)
					{
						return new int[] { vlastsnisklad };
					}
					IEnumerable<int> sklady = wms?.dostupneSklady.OrderBy(x => x != vlastsnisklad ? 1 : 0);
					return sklady ?? new int[1];
				}
			}
			public bool nezaplacena { get; set; }
			public int poradi { get; set; }
			public string thisstring { get; set; }
			public bool lzeVybavitZJinychSkladu { get; set; }
			public int oid { get; set; }
			public int? skladBlokace { get; set; }
			public bool dulezita { get; set; }
			public bool jeNaPrijmu { get; set; }
			public IEnumerable<Pozadavek> pozadavky { get; set; } = new Pozadavek[0];
		}

		public class Pozadavek
		{
			public int oid { get; set; }
			public int objednavka { get; set; }
			public double potvrzeno { get; set; }
			public double objednano { get; set; }
			public bool schvaleno { get; set; }
			public double? dodat { get; set; }
			public double rezervovano { get; set; }
			public double nabaleno { get; set; }
			public bool rozdelit { get; set; }
			/// <summary>
			/// Quantity planned for picking; zeKterehoSkladuVybavitObjednavku adds to it.
			/// </summary>
			public double kVychystani { get; set; }
			public int skladoid { get; set; }
			public int produktOid { get; set; }
			public bool lzeVybavitZeSkladu(int skladOid)
			{
				return skladoid == skladOid;
			}
		}

		public class SkladovaKartaLokace
		{
			public int produktOid { get; set; }
			public int skladOid { get; set; }
			public double zustatek { get; set; }
			public double jizByloPouzito { get; set; }
			public int oid { get; set; }
			public bool jelokaceknabaleni { get; set; }
			public bool jedocasnalokace { get; set; }
			/// <summary>
			/// Oid of the order this location's stock is set aside for; a value above 0 marks a
			/// reservation.
			/// </summary>
			public int objednavka { get; set; }
			public int poradi { get; set; }
		}

		public class pozadavekNaPohyb
		{
			public int produktOid { get; set; }
			public int skladOid { get; set; }
			public double mnozstvi { get; set; }
			public int zlokace { get; set; }
			public int? nalokaci { get; set; }
			public bool jenalokaciknabaleni { get; set; }
			public int objednavka { get; set; }
		}

		public class SkladovaKartaStav
		{
			public double zustatek { get; set; }
			/// <summary>
			/// Stock booked during the current plan, including the reservations of lines tried in
			/// this warehouse.
			/// </summary>
			public double jizByloPouzito { get; set; }
			public int skladOid { get; set; }
			public int produktOid { get; set; }
			/// <summary>
			/// Balance minus booked stock minus location stock set aside for other orders. Example:
			/// balance 10, booked 3, 2 held for order 5 and 4 for order 7; for order 5 this gives
			/// 10 - 3 - 4 = 3.
			/// </summary>
			public double skladem(int obj)
			{
				return zustatek - jizByloPouzito - zustatkyNaLokacich.Where(x => x.objednavka > 0 && x.objednavka != obj).DefaultIfEmpty().Sum(x => x?.zustatek ?? 0);
			}
			/// <summary>
			/// Starts empty so skladem works for cards that have no location rows.
			/// </summary>
			public IEnumerable<SkladovaKartaLokace> zustatkyNaLokacich { get; set; } = new SkladovaKartaLokace[0];
		}
	}
}
