/*
 * Imports orders from Shoptet shops into local received orders, sends stock levels back to a shop,
 * and builds multi-pack product sets. An order import fetches an XML interval from the shop's API,
 * parses it, filters orders by status and date, and then imports each order one at a time in its
 * own unit of work. A new order gets its customer firm, addresses, item, shipping, payment,
 * rounding and deposit lines; an existing one only has its payment details refreshed. The shop's
 * last import time is moved to the run's start only when fetch and import finish without throwing.
 * Shared locks and semaphores limit overlapping imports around document numbering, deposits, saves
 * and external lookups.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using static Alvilia.Komunikace.Core.ShoptetAPI;


namespace Alvilia.Aplikace;

public partial class KomunikaceShoptet
{
	/// <summary>
	/// Fixed starting point for a shop that has never been imported. Returning it avoids
	/// subtracting days from DateTime.MinValue, which would throw.
	/// </summary>
	private static readonly DateTime DatumPrvnihoImportuObjednavek = new DateTime(2026, 1, 1);
    /// <summary>
    /// Gives the start of the import window: the last import time moved back by days and hours, so
    /// each run overlaps the previous one. For example, a last import at 14:00 with days 7 and
    /// hours 2 gives 12:00 seven days earlier. Callers pass DateTime.MinValue for a shop with no
    /// recorded import.
    /// </summary>
    internal static DateTime DejDatumOdProImportObjednavek(DateTime datumPoslednihoImportu, int days, int hours = 0)
	{
		if (datumPoslednihoImportu == DateTime.MinValue)
		{
			return DatumPrvnihoImportuObjednavek;
		}
		else
		{
			return datumPoslednihoImportu.AddDays(-days).AddHours(-hours);
		}
	}

	/// <summary>
	/// Only names that contain the tested carrier marker, in any letter case, qualify. The name is
	/// split on whitespace and the first token starting with KM is returned, otherwise null. For
	/// example, a qualifying name ending in the word KM1234 gives KM1234.
	/// </summary>
	internal static string DejExterniIdPplProvozovny(string nazevPrepravy)
	{
		if (string.IsNullOrWhiteSpace(nazevPrepravy) || !nazevPrepravy.Contains("PPL", StringComparison.OrdinalIgnoreCase))
		{
			return null;
		}
		return nazevPrepravy
			.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
			.FirstOrDefault(x => x.StartsWith("KM", StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Decides whether an order is imported. Cancelled and finished states are always skipped.
	/// "Vyřízená" is skipped unless the installation is Pribedor or Garleria, and "Vyřízena" is
	/// skipped unless it is Pribedor. Any other order must be dated on or after datumOd, except
	/// "Nevyřízená" and "Vyřizuje se", which pass whatever their date.
	/// </summary>
	internal static bool MaSeImportovatObjednavka(Order order, DateTime datumOd, bool jePribedor, bool jeGarleria)
	{
		// Status comparisons are exact and case-sensitive, so any status spelled differently
		// passes the exclusion list. An order without a date passes only under the two open
		// states.
		return
			order.Status != "Stornována"
			&& order.Status != "Stornovaná"
			&& (jePribedor || jeGarleria || order.Status != "Vyřízená")
			&& (jePribedor || order.Status != "Vyřízena")
			&& order.Status != "Stornováno"
			&& order.Status != "VO vyřízeno"
			&& order.Status != "Odesláno, dobírka"
			&& order.Status != "VO odesláno"
			&& order.Status != "OO - vyřízeno"
			&& (
				(order.Date != null && order.Date >= datumOd)
				|| order.Status == "Nevyřízená"
				|| order.Status == "Vyřizuje se"
			);
	}

	[GodFunction]
	public static async Task<string> AktualizaceSkladuNaShoptet()
	{
		using Session session
			= SupervisorCore.GetSession();

		// Only the first Shoptet shop flagged for export is handled per call. With none, the
		// method returns null and writes nothing.
		var eshop = session.Query<Eshop>()
			.FirstOrDefault(x => x.Typ == EshopyEnum.Shoptet && x.Exportovat);

		if (eshop != null)
		{
			var protokol = await AktualizaceSkladuNaShoptetInternal(session, eshop);
			
			// The export time is recorded only after the post returns. An exception from the
			// export propagates and leaves the time unchanged.
			eshop.DatumPoslednihoExportu = DateTime.Now;
			eshop.Save();
			
			return protokol;
		}

		return null;
	}

	/// <summary>
	/// Zapíše zásoby produktů eshopu (množství k dispozici na skladu eshopu) do XML importu Shoptetu
	/// a pošle ho na exportní adresu eshopu (APIUrlExport); vrací protokol odeslání.
	/// </summary>
	private static async Task<string> AktualizaceSkladuNaShoptetInternal(Session session, Eshop eshop)
	{
		var shop = new Shop { ShopItems = new List<ShopItem>() };
		foreach (var produkt in Feeds.productFeed3Helper.DejProduktyEshopu(eshop, session).ToArray())
		{
			// Amount sums MnozstviKDispozici over the product's stock balances, limited to the
			// shop's warehouse when one is set and taken over all warehouses otherwise. For
			// example, balances of 3 and 5 in the shop's warehouse and 4 elsewhere give 8, or 12
			// when the shop has no warehouse.
			shop.ShopItems.Add(new ShopItem
			{
				Code = produkt.Kod,
				Stock = new Stock
				{
					Amount = produkt.SkladoveZustatky
						.Where(x => eshop.Sklad == null || x.Sklad?.Oid == eshop.Sklad.Oid)
						.Sum(x => x.MnozstviKDispozici)
				}
			});
		}

		// The returned protocol is the product count followed by whatever the post call returns.
		return $"Zásoby {shop.ShopItems.Count} produktů: " + await PostProductXmlAsync(eshop.APIUrlExport, CreateProductXml(shop));
	}

	[GodFunction]
	public static Task GenerujSadyProZavarovaciSklo()
	{
		try
		{
			using DatovyProstor session = new DatovyProstor();

			// Products are keyed by code. ToDictionary throws on a duplicate code, which the catch
			// below only logs, so nothing is saved in that case.
			var productDictionary = session.Query<Produkt>().ToDictionary(x => x.Kod);

			// Material group 4 is looked up or created once and then attached to every pack
			// product that is found.
			var ms = session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.Kod == "4");

			if (ms == null)
			{
				ms = new MaterialovaSkupina(session) {Kod = "4"};
				ms.Save();
			}

			foreach (var prod in productDictionary.Values)
			{
				// Pack codes have the form base/count. Codes without a slash are skipped, as are
				// counts that are not integers or are 1 or less. For example, ABC/6 becomes a set
				// of 6 × ABC/1, while ABC/1 and ABC/x are left alone.
				string[] s = prod.Kod.Split('/');

				if (s.Length > 1)
				{
					if (int.TryParse(s[1], out var mn))
					{
						if (mn <= 1)
						{
							continue;
						}
					}
					else
					{
						continue;
					}

					var kk = $"{s[0]}/1";

					// Only packs whose single unit base/1 exists get a set. A code like A/6/2
					// still uses s[1] = 6 and looks for A/1.
					if (productDictionary.TryGetValue(kk, out var prodf1))
					{
						if (prod.MS?.Kod != "4")
						{
							prod.MS = ms;
						}

						// The first existing set item is reused and overwritten, so reruns update
						// the set rather than add items.
						var ps = prod.PolozkyVSade.FirstOrDefault();

						if (ps == null)
						{
							ps = new PolozkaSady(session);
						}

						ps.Polozka = prodf1;
						ps.Sada = prod;
						ps.Mnozstvi = mn;
						prod.Nazev2 = $"Počet kusů v balení: {s[1]}";

						ps.Save();
					}
				}
			}

			// Save(true) returns false on failure, and its exception is rethrown so the catch logs
			// it. The returned task always completes successfully.
			if (!session.Save(true))
			{
				throw session.Exception;
			}
		}
		catch (Exception e)
		{
			SupervisorCore.LogException(e);
		}

		return Task.CompletedTask;
	}

	[GodFunction]
	public static async Task ImportObjednavekZeShoptetuCZ()
	{
		// The CZ and SK runs differ only in the shop code; both look back seven days from the last
		// import.
		await ImportObjednavekZeShoptetu("ShoptetCZ", 7, 0);
	}
	
	[GodFunction]
	public static async Task ImportObjednavekZeShoptetuSK()
	{
		await ImportObjednavekZeShoptetu("ShoptetSK", 7, 0);
	}

	public static async Task ImportObjednavekZeShoptetu(string eshopKod, int days = 0, int hours = 0)
	{
		try
		{
			using Session session = SupervisorCore.GetSession();

			var shopLocal = session.Query<Eshop>().FirstOrDefault(x => x.Kod == eshopKod);
			if (shopLocal is not null)
			{
				// The start is captured before fetching, so the next run's window begins at this
				// run's start and covers orders that changed while it ran.
				var zacatek = DateTime.Now;
				string token = shopLocal?.Token;
				string url = shopLocal?.APIUrlImport;
				string format = shopLocal.FormatDat;
				string shopId = shopLocal.IdPartnera;

				// A shop with no recorded import falls back to the fixed first date.
				var datumOd = DejDatumOdProImportObjednavek(shopLocal.DatumPoslednihoImportu ?? DateTime.MinValue, days, hours);
				var datumDo
					= DateTime.Today;

				// Without a token the failure is logged and the run ends without touching the last
				// import time.
				if (string.IsNullOrEmpty(token))
				{
					SupervisorCore.LogEvent("Import objednávek ze Shoptetu se nezdařil",
						"Nenalezen API klíč pro import ze Shoptetu");

					return;
				}

				// The fetch window runs from datumOd to today. ImportObjednavekShoptetAsync
				// recomputes the window start with a fixed seven days to filter the orders.
				var xml = await ShoptetAPI.GetOrdersWithIntervalAsync(url, format, shopId, token, datumOd, datumDo);
				var orders = ShoptetAPI.ParseOrders(xml);
				await ImportObjednavekShoptetAsync(orders, shopLocal);

				// Reached only if fetch, parse and import did not throw. Otherwise the catch logs
				// the error and the next run reuses the old window.
				shopLocal.DatumPoslednihoImportu = zacatek;
				shopLocal.Save();
			}
		}
		catch (Exception e)
		{
			SupervisorCore.LogException(e);
		}
	}

	/// <summary>
	/// Imports orders from a local XML file into the shop with code "FenbeliaDE"; meant for manual
	/// runs.
	/// </summary>
	[GodFunction]
	public static async Task ImportObjednavekZeShoptetuZeSouboru()
	{
		var cesta = @"C:\Users\uzivatel\Downloads\orders.xml";

		try
		{
			var xml = System.IO.File.ReadAllText(cesta);
			var orders = ShoptetAPI.ParseOrders(xml);

			using Session session = SupervisorCore.GetSession();

			// If no shop has this code, eshop is null and ImportObjednavekShoptetAsync throws. The
			// catch here logs that, and no import time is changed.
			await ImportObjednavekShoptetAsync(orders, session.Query<Eshop>().FirstOrDefault(x => x.Kod == "FenbeliaDE"));
		}
		catch (Exception e)
		{
			SupervisorCore.LogException(e);
		}
	}

	/// <summary>
	/// Imports the orders that pass MaSeImportovatObjednavka one by one, awaiting each, and logs
	/// one summary from the shared protocol. Mute and Talk are paired through finally, so Talk runs
	/// even when an order throws out of the loop. The caller updates the last import time only
	/// afterwards, so the filter date matches the fetch window start whenever the caller also used
	/// seven days.
	/// </summary>
	private static async Task ImportObjednavekShoptetAsync(Orders orders, Eshop eshop)
	{
		try
		{
			SupervisorCore.Mute();

			var datumOd = DejDatumOdProImportObjednavek(eshop.DatumPoslednihoImportu ?? DateTime.MinValue, 7, 0);
			var protocol = new ImportOrdersProtocol();
			// The installation flags are read once for the whole batch.
			bool jePribedor = SupervisorKlasikCore.JePribedor;
			bool jeGarleria = SupervisorKlasikCore.JeGarleria;

			foreach (var order in orders.OrderList.Where(x => MaSeImportovatObjednavka(x, datumOd, jePribedor, jeGarleria)))
			{
				await ImportObjednavkaShoptet(order, eshop, false, false, false, protocol);
			}

			SupervisorCore.LogEvent($"Import objednávek z API Shoptet {eshop}", protocol.ToString());
		}
		finally
		{
			SupervisorCore.Talk();
		}
	}

	/// <summary>
	/// Collects order numbers by outcome for one import run. Each addition locks on the instance,
	/// so concurrent imports can share one protocol.
	/// </summary>
	public class ImportOrdersProtocol
	{
		public bool Success { get; set; }

		public List<string> NewOrders { get; set; } = new List<string>();
		public List<string> UpdatedOrders { get; set; } = new List<string>();
		public List<string> ProblemOrders { get; set; } = new List<string>();

		public void AddNewOrder(string orderNumber)
		{
			lock (this)
			{
				NewOrders.Add(orderNumber);
			}
		}

		public void AddUpdatedOrder(string orderNumber)
		{
			lock (this)
			{
				UpdatedOrders.Add(orderNumber);
			}
		}

		public void AddProblemOrder(string orderNumberWithProblem)
		{
			lock (this)
			{
				ProblemOrders.Add(orderNumberWithProblem);
			}
		}

		public override string ToString()
		{
			var sb = new StringBuilder();

			// The Success line is derived from whether the problem list is empty, not from the
			// Success property.
			sb.AppendLine($"Success: {ProblemOrders.Count == 0}");
			sb.AppendLine($"NewOrders: {NewOrders.Count}");
			sb.AppendLine($"UpdatedOrders: {UpdatedOrders.Count}");
			sb.AppendLine($"ProblemOrders: {ProblemOrders.Count}");

			sb.AppendLine("NewOrders:");
			sb.AppendLine(string.Join(", ", NewOrders));

			sb.AppendLine("UpdatedOrders:");
			sb.AppendLine(string.Join(", ", UpdatedOrders));

			sb.AppendLine("ProblemOrders:");
			sb.AppendLine(string.Join(", ", ProblemOrders));

			return sb.ToString();
		}
	}

	private static object Zamek5 = new object();
	/// <summary>
	/// Zamek1, Zamek2 and Zamek3 serialize document creation from a series, deposit creation and
	/// unit-of-work saves across overlapping imports.
	/// </summary>
	private static object Zamek1 = new object();
	private static object Zamek2 = new object();
	private static object Zamek3 = new object();

	/// <summary>
	/// Imports one order in its own unit of work and returns whether it was saved. A new order gets
	/// addresses, items, shipping, payment, rounding and a deposit. An existing order only has its
	/// payment method refreshed in early states.
	/// </summary>
	private static async Task<bool> ImportObjednavkaShoptet(Order order, Eshop eshop, bool jeStornovana = false,
		bool jeVybavena = false, bool importpocstavu = false, ImportOrdersProtocol protocol = null)
	{
		string prot = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
		bool cont = true;

		string ciziId = order.Code;

		using (var uow = new DatovyProstor<ObjednavkaDosla>())
		{
			try
			{
				var eshopLocal = uow.Query<Eshop>().FirstOrDefault(x => x.Oid == eshop.Oid);
				var rady = uow.Query<EshopMenaRada>().ToArray();
				// Matching on HS_Obj means a reimport of the same order code updates the stored
				// order instead of creating a duplicate.
				var objednavka = uow.Query<ObjednavkaDosla>().FirstOrDefault(x => x.HS_Obj == ciziId);
				if (objednavka == null)
				{
					// The document series is chosen by currency and remark. The accounting year is
					// the one whose range contains the order date; a missing order date throws at
					// .Value and ends in the catch.
					var rada = Eshop.DejRaduObjednavky(eshop, rady, order.Currency.Code, order.Remark)?.Rada?.Rada;
					var datumVytvoreni = order.Date;
					var rok = uow.Query<UcetniRok>()
						.FirstOrDefault(x => x.DatumOd <= datumVytvoreni.Value.Date && datumVytvoreni.Value.Date <= x.DatumDo);
					var radaDokl = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), rok, rada, uow);
					// Creation from the series runs under Zamek1 across concurrent imports.
					lock (Zamek1)
					{
						objednavka = Doklad.Poridit<ObjednavkaDosla>(radaDokl);
					}

					// A missing order date falls back to now, and Datum keeps only the day part.
					objednavka.DatumPorizeni = datumVytvoreni ?? DateTime.Now;
					objednavka.Datum = objednavka.DatumPorizeni.Date;
					objednavka.CiziCislo = ciziId;
					objednavka.HS_Obj = ciziId;
					objednavka.CiziID = order.OrderId.ToString();
					objednavka.Popis = order.Status;
					var kodMeny = order.Currency.Code;
					var mena = uow.Query<Mena>().FirstOrDefault(x => x.Kod == kodMeny);
					if (mena != null)
					{
						objednavka.Mena = mena;
					}

					// The order is counted as new here, before the save, so a later failure can
					// list it both as new and as a problem.
					protocol.AddNewOrder(ciziId);
				}

				// IsNew is true only for the document created above, so an order found in the
				// database skips the whole setup block.
				bool jeNova = objednavka.IsNew;

				if (jeNova)
				{
					// The company name is used when present; otherwise the person's name.
					objednavka.PravniSubjektJmeno = string.IsNullOrWhiteSpace(order.Customer.BillingAddress.Company) ? order.Customer.BillingAddress.Name : order.Customer.BillingAddress.Company;
					objednavka.Poznamka = order.Remark;

					objednavka = await NastavAdresyAsync(objednavka, order, eshopLocal, uow);

					// VAT verification data is taken from the firm set by NastavAdresyAsync. When
					// it requires a check after import, cont becomes false and is passed to the
					// approval rule. Shipping, payment and closing are then skipped and the unit
					// of work is not saved, so the method returns false.
					BLOvereniDPHImportu.NactiOvereniDPHZFirmyProImport(objednavka);
					cont = true;
					if (BLOvereniDPHImportu.VyzadujeKontroluDPHPoImportu(objednavka))
					{
						cont = false;
					}
					// Prices count as including VAT only when the order total carries a positive
					// VAT amount.
					objednavka.JsouCenySDPH = order.TotalPrice?.Vat > 0;
					objednavka.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, cont);

					if (eshopLocal.Cenik != null)
					{
						objednavka.Cenik = uow.Query<Cenik>().FirstOrDefault(x => x.Oid == eshopLocal.Cenik.Oid);
					}

					// The first shipping item picks the delivery method. It is matched first on
					// ZpusobDodani.Kod ignoring case, then through the shop's mappings whose code
					// matches and that have a delivery method.
					var doprava = order.OrderItems.Items.FirstOrDefault(x => x.Type == "shipping");
					if (doprava != null)
					{
						var kod = doprava.Code?.ToLower();
						var zp = uow.Query<ZpusobDodani>().Where(x => x.Kod.ToLower() == kod).FirstOrDefault() 
							?? eshopLocal.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == kod?.ToLower() && x.ZpusobDodani != null)?.ZpusobDodani;

						objednavka.ZpusobDodani = zp;
						if (objednavka.ZpusobDodani == null)
						{
							prot += "Nenalezen zpusob dodání pro eshop kód '" + doprava.Code + "'";
							SupervisorCore.LogEvent("eshop - nenalezena doprava", $"Nenalezen zpusob dodání pro eshop kod '{doprava.Code}' a nazev '{doprava.Name}'");
						}

						// A pickup-point ID found in the shipping name is stored on the delivery
						// address.
						var externiIdProvozovny = DejExterniIdPplProvozovny(doprava.Name);
						if (externiIdProvozovny != null)
						{
							objednavka.ProvozovnaAdresa.ExterniIdProvozovny = externiIdProvozovny;
						}
					}

					// Product, service and discount items become request lines priced per unit
					// with VAT. An unknown code still creates a line, with no product and a
					// not-found text.
					foreach (var polozka in order.OrderItems.Items.Where(x => x.Type == "product" || x.Type == "service" || x.Type == "discount"))
					{
						var pozadavek = new PozadavekNaProdukt(uow);
						pozadavek.Doklad = objednavka;
						string produktcode = polozka.Code;
						string nazev = polozka.Name;
						// The .Value calls throw if the amount or unit price is missing; the catch
						// then records the order as a problem.
						double amount = polozka.Amount.Value;
						decimal cenaSdph = (decimal)polozka.UnitPrice.WithVat.Value;

						var produkt = uow.Query<Produkt>().FirstOrDefault(x => x.Kod == produktcode);
						if (produkt != null)
						{
							pozadavek.Produkt = produkt;
							pozadavek.Text1 = nazev;
							// Only for Garleria: a positive weight sent by the shop that differs
							// from the catalogue weight overwrites the catalogue weight.
							if (SupervisorKlasikCore.JeGarleria && polozka.Weight != null && produkt.VahaKg != polozka.Weight && polozka.Weight > 0)
							{
								produkt.VahaKg = polozka.Weight.Value;
								produkt.Save();
							}
						}
						else
						{
							pozadavek.Text1 = "Produkt " + produktcode + " - nenalezen v katalogu";
						}

						// Lines are assigned to the shop's warehouse when one is set.
						var sklad = eshopLocal?.Sklad?.GetDataObject(uow) as Sklad;
						if (sklad != null)
						{
							pozadavek.Sklad = sklad;
						}

						pozadavek.PotvrzeneMnozstvi = amount;
						// Confirmed, ordered and requested quantities all start at the amount from
						// the shop.
						pozadavek.Mnozstvi = pozadavek.Pozadovano = amount;
						pozadavek.CenaVynos = cenaSdph;
						if (polozka.Discount != null)
						{
							pozadavek.Sleva = (float)polozka.Discount.Value;
						}
					}

					if (cont)
					{
						if (doprava != null)
						{
							// With a known delivery method, a shipping line is added only if that
							// method has a product and the price with VAT is positive, so free
							// shipping adds no line.
							if (objednavka.ZpusobDodani != null)
							{
								if (objednavka.ZpusobDodani.Produkt != null)
								{
									if (doprava.UnitPrice is { WithVat: > 0 })
									{
										var pozadavek = new PozadavekNaProdukt(uow);
										pozadavek.Doklad = objednavka;
										pozadavek.Produkt = objednavka.ZpusobDodani.Produkt;
										if (!string.IsNullOrWhiteSpace(doprava.Name))
										{
											pozadavek.Text1 = doprava.Name;
										}

										pozadavek.Mnozstvi = 1;
										pozadavek.CenaVynos = Convert.ToDecimal(doprava.UnitPrice?.WithVat);
									}
								}
							}
							else
							{
								// With no delivery method found, the shipping code is looked up in
								// this shop's product code mappings. The line is added even when
								// no product matches, and a null price converts to zero.
								Produkt raw = null;
								var kod = doprava.Code?.ToLower();
								raw = uow.Query<KodProduktuEshop>()
									.Where(x => x.IDEshop.ToLower() == kod && x.Eshop.Oid == eshopLocal.Oid)
									.Select(x => x.Produkt).FirstOrDefault();

								var pozadavek = new PozadavekNaProdukt(uow);
								pozadavek.Doklad = objednavka;
								pozadavek.Produkt = raw;
								if (!string.IsNullOrWhiteSpace(doprava.Name))
								{
									pozadavek.Text1 = doprava.Name;
								}

								pozadavek.Mnozstvi = 1;
								pozadavek.CenaVynos = Convert.ToDecimal(doprava.UnitPrice?.WithVat);
							}
						}


						// The payment method is resolved from the first billing item, with
						// order.Paid > 0 passed as the paid flag. An unmatched code is noted in
						// the protocol text and in the log.
						var platba = order.OrderItems.Items.FirstOrDefault(x => x.Type == "billing");
						if (platba != null)
						{
							var platbaKod = platba?.Code?.ToString();
							objednavka.UrciZpusobUhradyProEshop(eshopLocal, platbaKod, platba.Name, platba.UnitPrice.WithVat == null ? null : (decimal)platba.UnitPrice.WithVat, order.Paid > 0);
							if (objednavka.ZpusobUhrady == null)
							{
								prot += "Nenalezen zpusob úhrady pro eshop kód '" + platbaKod + "'" + Environment.NewLine;
								SupervisorCore.LogEvent("eshop - nenalezena platba", $"Nenalezen zpusob úhrady pro eshop kod '{platbaKod}' a nazev '{platba.Name}'");
							}
						}

						string result = null;

						// An order imported as already handled is closed at once; the only call in
						// this class passes false.
						if (jeVybavena)
						{
							objednavka.Uzavrit(ref result);
						}
					}

					// total price:

					if (order.TotalPrice?.Rounding != null && order.TotalPrice?.Rounding != 0)
					{
						var pozadavek = new PozadavekNaProdukt(uow);
						pozadavek.Doklad = objednavka;
						pozadavek.Produkt = eshop.Zaokrouhleni != null 
							? uow.Session.GetObjectByKey<Produkt>(eshop.Zaokrouhleni.Oid) 
							: uow.Query<Produkt>().FirstOrDefault(x => x.Kod == "Zaokrouhleni");
						pozadavek.CenaVynos = (decimal)order.TotalPrice?.Rounding;
						pozadavek.Mnozstvi = 1;
					}

					// Runs after all lines are added, under Zamek2 across concurrent imports.
					lock (Zamek2)
					{
						objednavka.PridejZalohuPodlePotreby();
					}
				}

				if (jeNova == false)
				{
					// For an existing order, the payment method is refreshed only while the order
					// waits for payment, is being written or awaits approval. In later states
					// nothing changes, but the order is still listed as updated.
					if (objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu
					    || objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Zápis
					    || objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Schválení)
					{
						var platba = order.OrderItems.Items.FirstOrDefault(x => x.Type == "billing");
						if (platba != null)
						{
							var platbaKod = platba?.Code?.ToString();
							objednavka.UrciZpusobUhradyProEshop(eshopLocal, platbaKod, platba.Name,
								platba.UnitPrice.WithVat == null ? null : (decimal)platba.UnitPrice.WithVat,
								order.Paid > 0);
							if (objednavka.ZpusobUhrady == null)
							{
								prot += "Nenalezen zpusob úhrady pro eshop kód '" + platbaKod + "'" +
								        Environment.NewLine;
								SupervisorCore.LogEvent("eshop - nenalezena platba", $"Nenalezen zpusob úhrady pro eshop kod '{platbaKod}' a nazev '{platba.Name}'");
							}
						}

						// For a cash-or-card payment method, the order's issued deposit with the
						// lowest Oid takes the same method.
						if (objednavka.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)
						{
							var zv = uow.Query<ZalohaVystavena>().Where(x => x.Objednavka.Oid == objednavka.Oid).OrderBy(x => x.Oid)
								.FirstOrDefault();
							if (zv != null)
							{
								zv.ZpusobUhrady = objednavka.ZpusobUhrady;
							}
						}
					}

					protocol.AddUpdatedOrder(ciziId);
				}

				// Saving happens only while cont is true. A failed save is logged and makes the
				// method return false, but the order is not added to the problem list.
				if (cont)
				{
					bool vysledek;

					lock (Zamek3)
					{
						vysledek = uow.Save(true);
					}

					if (vysledek)
					{
						prot += ciziId + "---->" + objednavka?.ThisString + Environment.NewLine;
					}
					else
					{
						prot += " nepodařilo se uložit objednávku " + ciziId + uow.Exception?.ToStringAdv();
						if (uow.Exception != null)
						{
							SupervisorCore.LogException(uow.Exception);
						}

						cont = false;
					}
				}
			}
			catch (Exception e)
			{
				// Any exception is logged and the order is added to the problem list with its
				// code. The unit of work is then disposed without saving.
				SupervisorCore.LogException(e);
				prot += $"Nepodařil se import objednávky {ciziId}" + e.ToStringAdv();
				protocol.AddProblemOrder($"{ciziId} - {e.ToStringAdv()}");
				cont = false;
			}
		}


		// True means the order was saved. False covers a pending VAT check, a failed save and an
		// exception.
		return cont;
	}

	/// <summary>
	/// At most five VAT payer checks and five registry lookups run at once across all concurrent
	/// imports.
	/// </summary>
	private static readonly SemaphoreSlim vatSemaphore = new(5);
	private static readonly SemaphoreSlim aresSemaphore = new(5);

	/// <summary>
	/// Maps a Shoptet payment type to a local payment method by its Kod. Any other type, or a local
	/// method that does not exist, gives null. For example, gopay with zaplaceno false returns the
	/// KARN method. Each call queries all seven local methods before choosing.
	/// </summary>
	private static ZpusobUhrady ResolveZpusobUhrady(DatovyProstor session, string zpusobUhrady, bool zaplaceno)
	{
		var dobirka = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "DOB");
		var prevod = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "PRE");
		var karta = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
		var kartaNezaplacena = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KARN");
		var zaloha = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "ZAL");
		var hotove = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");
		var splatky = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "SPLATKY");

		switch (zpusobUhrady)
		{
			case "custom":
			case "command":
				return prevod;
			case "twisto":
			case "cetelem":
			case "cofidis":
			case "homecredit":
			case "essox":
				return splatky;
			case "paypal":
			case "comgate":
			case "gopay":
			case "payu":
			case "tatrapay":
			case "gpwebpay":
			case "tatracardpay":
			case "moneybookers":
			case "pay":
				return zaplaceno ? karta : kartaNezaplacena;
			case "cardOnCashRegister":
				return karta;
			case "cashOnDelivery":
				return dobirka;
			case "cash":
			case "cashOnCashRegister":
				return hotove;
			default:
				return null;
		}
	}

	/// <summary>
	/// Fills the customer, billing and delivery data of a new order from the Shoptet customer and
	/// returns the same order. With no customer, the order is returned unchanged. With an ICO or
	/// DIC, the order is linked to a matching or newly created firm; with neither, it gets the
	/// shop's subject for orders without ICO.
	/// </summary>
	public static async Task<ObjednavkaDosla> NastavAdresyAsync(ObjednavkaDosla objednavka, Order order,
		Eshop eshop, Session session)
	{
		if (order.Customer != null)
		{
			string dic = order.Customer.BillingAddress.VatId;
			string ico = order.Customer.BillingAddress.CompanyId;
			string name = order.Customer.BillingAddress.Name;
			string company = order.Customer.BillingAddress.Company;
			string street = order.Customer.BillingAddress.Street;
			string city = order.Customer.BillingAddress.City;
			string zip = order.Customer.BillingAddress.Zip;
			string phone = order.Customer.Phone;
			string email = order.Customer.Email;
			string country = order.Customer.BillingAddress.Country?.ToLower();

			// Country names are matched to Zeme.Nazev ignoring case, after the German name is
			// mapped to the Czech one. An unknown name sets the country to null.
			if (!string.IsNullOrEmpty(country) && country == "deutschland")
			{
				country = "německo";
			}

			if (!string.IsNullOrEmpty(country))
			{
				objednavka.SubjektSidlo.Zeme = session.Query<Zeme>()
					.FirstOrDefault(x => x.Nazev != null && x.Nazev.ToLower() == country);
			}

			if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
			{
				// Spaces are removed and letters upper-cased before matching. The DIC then gets
				// the billing country code as a prefix, so 12345678 with code CZ becomes
				// CZ12345678.
				ico = ico?.Replace(" ", "").ToUpper();
				dic = dic?.Replace(" ", "").ToUpper();
				var kodZeme = objednavka.SubjektSidlo?.Zeme?.Kod;
				dic = NormalizeDic(dic, kodZeme);

				// Firms are matched on trimmed ICO first and on trimmed DIC only if that fails.
				var firma = string.IsNullOrWhiteSpace(ico) ? null : session.Query<Firma>().FirstOrDefault(x => x.Ico.Trim() == ico);
				if (firma == null)
				{
					firma = string.IsNullOrWhiteSpace(dic) ? null : session.Query<Firma>().FirstOrDefault(x => x.Dic.Trim() == dic);
				}

				if (firma == null)
				{
					firma = new Firma(objednavka.Session);
					firma.Ico = ico;
					firma.Dic = dic;
					firma.Nazev = string.IsNullOrWhiteSpace(company) ? name : company;
					
					var vazba = firma.VychoziVazba;

					var adresa = new PostovniAdresa(objednavka.Session);
					adresa.Ulice = street;
					adresa.Obec = city;
					adresa.PSC = zip;
					adresa.Zeme = session.Query<Zeme>().FirstOrDefault(x => x.Nazev != null && x.Nazev.ToLower() == country);

					vazba.Sidlo = adresa;
					
					// Only a newly created firm with an ICO is filled from the ARES registry, and
					// not when the billing country code is SK.
					if (!string.IsNullOrWhiteSpace(ico))
					{
						if (kodZeme != "SK")
						{
							try
							{
								await aresSemaphore.WaitAsync();
								await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, kodZeme == "SK");
							}
							finally
							{
								aresSemaphore.Release();
							}
						}
					}

					// The default link is created if none exists yet. Its email is filled only
					// when empty, while the phone is always overwritten.
					vazba = firma.VychoziVazba ?? (firma.VychoziVazba = new VazbaOsoby(firma.Session) { Nadsubjekt = firma, Podsubjekt = firma });
					if (vazba != null)
					{
						vazba.CreateIfNull(nameof(VazbaOsoby.Email));

						if (string.IsNullOrWhiteSpace(vazba.Email.Email))
						{
							vazba.Email.Email = email;
						}
						
						vazba.CreateIfNull(nameof(VazbaOsoby.Telefon1));

						vazba.Telefon1.Cislo = phone;
					}
				}

				
				// Any firm with a DIC, whether found or new, has its VAT payer status checked.
				if (!string.IsNullOrWhiteSpace(dic))
				{
					try
					{
						await vatSemaphore.WaitAsync();
						await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma, false);
					}
					finally
					{
						vatSemaphore.Release();
					}
				}

				if (firma != null)
				{
					objednavka.Subjekt = firma;
				}

				// In this branch the company name becomes the legal name and addressee, and the
				// person's name becomes the branch name.
				objednavka.SubjektSidlo.Adresat1 = company;
				objednavka.PravniSubjektJmeno = company;
				objednavka.ProvozovnaJmeno = name;
			}
			else
			{
				// Without ICO and DIC, the shop's default subject is used, and the person's name
				// takes priority over the company.
				objednavka.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(session) as Subjekt;
				
				objednavka.PravniSubjektJmeno = string.IsNullOrEmpty(name) ? company : name;
				objednavka.SubjektSidlo.Adresat1 = string.IsNullOrEmpty(name) ? company : name;
			}

			// Contact and billing fields are written in both branches, with the ICO and DIC
			// normalized above.
			objednavka.ProvozovnaKontaktniTelefon = phone;
			objednavka.ProvozovnaKontaktniEmail = email;
			objednavka.Ico = ico;
			objednavka.DIC = dic;
			objednavka.SubjektSidlo.Ulice = street;
			objednavka.SubjektSidlo.Obec = city;
			objednavka.SubjektSidlo.PSC = zip;

			// The delivery address counts as different when any of name, company, city, street,
			// ZIP or country differs from billing. Only then is DodaciAdresaShodna cleared and the
			// delivery address filled, using the same country lookup as billing.
			if (order.Customer.ShippingAddress != null
			    && !(order.Customer.ShippingAddress.Name == order.Customer.BillingAddress.Name
			      && order.Customer.ShippingAddress.Company == order.Customer.BillingAddress.Company
			      && order.Customer.ShippingAddress.City == order.Customer.BillingAddress.City
			      && order.Customer.ShippingAddress.Street == order.Customer.BillingAddress.Street
			      && order.Customer.ShippingAddress.Zip == order.Customer.BillingAddress.Zip
			      && order.Customer.ShippingAddress.Country == order.Customer.BillingAddress.Country))
			{
				objednavka.DodaciAdresaShodna = false;

				if (order.Customer.ShippingAddress != null)
				{
					objednavka.ProvozovnaAdresa.Adresat1 = order.Customer.ShippingAddress.Name;
					objednavka.ProvozovnaAdresa.Adresat2 = order.Customer.ShippingAddress.Company;
					objednavka.ProvozovnaAdresa.Ulice = order.Customer.ShippingAddress.Street;
					objednavka.ProvozovnaAdresa.Obec = order.Customer.ShippingAddress.City;
					objednavka.ProvozovnaAdresa.PSC = order.Customer.ShippingAddress.Zip;
					country = order.Customer.ShippingAddress.Country?.ToLower();
					if (!string.IsNullOrEmpty(country) && country == "deutschland")
					{
						country = "německo";
					}

					if (!string.IsNullOrEmpty(country))
					{
						objednavka.ProvozovnaAdresa.Zeme = session.Query<Zeme>()
							.FirstOrDefault(x => x.Nazev != null && x.Nazev.ToLower() == country);
					}
				}
			}
		}

		return objednavka;
	}

	/// <summary>
	/// Prefixes the upper-cased country code when the DIC does not start with a letter. An empty
	/// DIC or country code returns the DIC as given. For example, 2020123456 with sk gives
	/// SK2020123456, and SK2020123456 stays unchanged.
	/// </summary>
	public static string NormalizeDic(string dic, string countryCode)
	{
		if (string.IsNullOrWhiteSpace(dic) || string.IsNullOrWhiteSpace(countryCode))
		{
			return dic;
		}

		if (!char.IsLetter(dic[0]))
		{
			dic = (countryCode.ToUpper() + dic);
		}

		return dic;
	}

	/// <summary>
	/// Groups the first billing item of each order into two sets of maps, payment name to codes and
	/// code to names, and counts orders that have no billing item.
	/// </summary>
	private static void ZjistiTypyPlateb(Orders orders)
	{
		var platbyNazvu = new Dictionary<string, HashSet<string>>();
		var platbyKodu = new Dictionary<string, HashSet<string>>();
		int bezPlatby = 0;

		foreach (var order in orders.OrderList)
		{
			var plat = order.OrderItems.Items.FirstOrDefault(x => x.Type == "billing");
			if (plat != null)
			{
				if (!platbyNazvu.TryGetValue(plat.Name, out var hashov))
				{
					hashov = new HashSet<string>();
					platbyNazvu.Add(plat.Name, hashov);
				}

				hashov.Add(plat.Code);

				if (!platbyKodu.TryGetValue(plat.Code, out hashov))
				{
					hashov = new HashSet<string>();
					platbyKodu.Add(plat.Code, hashov);
				}

				hashov.Add(plat.Name);
			}
			else
			{
				var rok = order.Date.Value.Year;
				bezPlatby++;
			}
		}
	}

	/// <summary>
	/// Groups the first shipping item of each order into shipping name to codes and code to names,
	/// and counts orders that have no shipping item.
	/// </summary>
	private static void ZjistiTypyDodani(Orders orders)
	{
		var dodaniNazvu = new Dictionary<string, HashSet<string>>();
		var dodaniKodu = new Dictionary<string, HashSet<string>>();
		int bezPlatby = 0;

		foreach (var order in orders.OrderList)
		{
			var plat = order.OrderItems.Items.FirstOrDefault(x => x.Type == "shipping");
			if (plat != null)
			{
				if (!dodaniNazvu.TryGetValue(plat.Name, out var hashov))
				{
					hashov = new HashSet<string>();
					dodaniNazvu.Add(plat.Name, hashov);
				}

				hashov.Add(plat.Code);

				if (!dodaniKodu.TryGetValue(plat.Code, out hashov))
				{
					hashov = new HashSet<string>();
					dodaniKodu.Add(plat.Code, hashov);
				}

				hashov.Add(plat.Name);
			}
			else
			{
				var rok = order.Date.Value.Year;
				bezPlatby++;
			}
		}
	}
}
