/*
 * Recomputes issue cost prices on stock movements and rebuilds the running balances on stock cards
 * (product + warehouse) and warehouse-group cards (product + warehouse group) by replaying the
 * movement history in date order. Optional product keys narrow the run, and they are first widened
 * along transfer links so that both sides of a transfer are repriced together. Issues take the
 * group's running average, a series average or their fixed price. That price is then passed on to
 * the receipts linked to a transfer, or to the receipts of a delivery note tied to a transfer
 * receipt. Work is committed per year batch, and an optional spreadsheet protocol traces one
 * product in one warehouse group.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{

	public partial class BLSklady
	{

		#region PrepisSkladoveCeny

		/// <summary>
		/// Null keys recompute every product. The result is a failure when any card ends below zero
		/// or an exception is thrown, and its message then lists the affected product/warehouse
		/// pairs or the error. A protocol file is written only when product code, group code and
		/// file name are all non-blank.
		/// </summary>
		public static ActionResult PrepoctiSkladoveCenyCoreOld(string ProduktKod = "", string SkupinaSkladuKod = "", string jmenoSouboruProtokol = "", IEnumerable<int>? kliceProduktuKPrepoctu = null)
		{
			// One session carries all loaded objects across the year batches, so card and series
			// balances accumulate in memory from batch to batch.
			using (var S = SupervisorCore.GetSession())
			{
				// Cards whose quantity went below zero after a movement; each product/warehouse
				// pair is listed once.
				var zaporneSkladoveKarty = new List<SkladovaKarta>();
				// Counts only non-series, non-fixed-price issues whose recomputed average differs
				// from the stored price.
				var pocetZmenenychCen = 0;
				var vanue = true;
				// Collects the messages returned on failure: negative cards or the exception text.
				var informace = (string?)null;
				// Document-type descriptors are compared by Oid to tell transfers, receipts and
				// delivery notes apart in the queries and branches below.
				var typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
				var typPrijemka = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka));
				var typZL = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));
				// When set, products with further breakdown keep running quantity and amount per
				// series and price their issues from it.
				var sledovatSerie = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;
				try
				{
					// Working copy of the keys that grows as linked transfer products are found.
					List<int>? KliceProduktuKPrepoctu = null;
					if (kliceProduktuKPrepoctu != null)
					{
						KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();
						// rozsír seznam klíčů položek k přepočtu o položky, ke kterým jsou v doplněných přesunech (v navazujících dokladech) vazby a následující multikrokem to pak zopakuj
						// aby se přepočítaly i položkové převody u výsledného produktu
						var jePridano = false;
						// Each pass adds products reached by one more transfer link, so a chain
						// A→B→C needs two passes to reach C from A. A pass that adds nothing ends
						// the loop.
						for (int i = 0; i < 5; i++)
						{ // maximálně pětkrát se opakuj
							// Issue side of transfers: adds the product of the linked receipt when
							// that receipt is a transfer line without fixed cost.
							foreach (var or in S.Query<PohybProduktu>().Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid) && x.Strana == DruhPrijemVydejEnum.Výdej && x.Doklad.DataInfo.Oid == typPrevodka.Oid && x.VazbyVydejeNaPrijmy.Any()))
							{ // najdi vazby
								if (or.VazbaNaPrijmovyDoklad?.Prijem?.Produkt != null && !or.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad && or.VazbaNaPrijmovyDoklad.Prijem.DP.JePrevod && !KliceProduktuKPrepoctu.Contains(or.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid))
								{ // vazba doplněná přesunem k jiné položce - doplň ji do seznamu
									KliceProduktuKPrepoctu.Add(or.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
									jePridano = true;
								}
							}
							// Receipt side of transfers: adds the product of the linked issue when
							// it is a transfer line; fixed cost is not checked here.
							foreach (var or in S.Query<PohybProduktu>().Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid) && x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.DataInfo.Oid == typPrevodka.Oid && x.VazbyPrijmuNaVydeje.Any()))
							{ // najdi vazby
								if (or.VazbaNaVydajovyDoklad?.Vydej?.Produkt != null && or.VazbaNaVydajovyDoklad.Vydej.DP.JePrevod && !KliceProduktuKPrepoctu.Contains(or.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid))
								{ // vazba doplněná přesunem k jiné položce - doplň ji do seznamu
									KliceProduktuKPrepoctu.Add(or.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid);
									jePridano = true;
								}
							}
							if (!jePridano)
							{
								break;
							}
							// The flag is reset only after passes 0–3, so after the fifth pass it
							// still shows whether the list was growing.
							if (i < 4)
							{
								jePridano = false;
							}
						} // multikrok
						// Still growing after five passes is treated as an unexpected chain.
						if (jePridano)
						{ // založeno na hypotéze, že výrazný nárůst tohoto počtu vypovídá o potíži = nějakém neočekávaném výsledku
							informace = "Nelze přepočíst, velký počet položkových převodů";
							// Leaves before any data has been changed, with a false result.
							return false;
						}
					}
					var exportProtokolu = false;
					// Movements dated on or before this date count as closed: their stored amounts
					// are only summed into balances, never repriced.
					var kUzaverceZasob = UzaverkaZasob.KompletneUzavrenoPoDatum;
					Workbook? excelSpravcePolotovaru = null;
					Worksheet? sheetSpravcePolotovaru = null;
					// Rows 0–2 hold the title and headers, so data rows start at index 3, and each
					// protocol entry moves this counter on by one.
					var rowSpravcePolotovaru = 3;
					if (!string.IsNullOrWhiteSpace(ProduktKod) && !string.IsNullOrWhiteSpace(SkupinaSkladuKod) && !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
					{
						exportProtokolu = true;
						excelSpravcePolotovaru = new Workbook();
						sheetSpravcePolotovaru = excelSpravcePolotovaru.Worksheets[0];
						// Header layout: card state before the movement in columns 3–5, the
						// movement in 7–9, closed flag 10, new price 11, balance after the
						// movement 12–14, series 16.
						sheetSpravcePolotovaru[0, 0].SetValue($"Přepočet cen dne {DateTime.Now} - zásoby uzavřeny po datum {kUzaverceZasob}");
						sheetSpravcePolotovaru[1, 0].SetValue($"Položka {ProduktKod} Skupina skladu {SkupinaSkladuKod}{Environment.NewLine}");
						sheetSpravcePolotovaru[2, 0].SetValue("DOKLAD");
						sheetSpravcePolotovaru.Columns[0].WidthInCharacters = 25;
						sheetSpravcePolotovaru[2, 1].SetValue("Datum");
						sheetSpravcePolotovaru.Columns[1].WidthInCharacters = 13;
						sheetSpravcePolotovaru[2, 2].SetValue("DP");
						sheetSpravcePolotovaru.Columns[2].WidthInPixels = 25;
						sheetSpravcePolotovaru[1, 3].SetValue("Karta před pohybem");
						sheetSpravcePolotovaru[2, 3].SetValue("Množství K");
						sheetSpravcePolotovaru.Columns[3].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 4].SetValue("Cena K");
						sheetSpravcePolotovaru.Columns[4].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 5].SetValue("Částka K");
						sheetSpravcePolotovaru.Columns[5].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 6].SetValue("+/-");
						sheetSpravcePolotovaru.Columns[6].WidthInPixels = 30;
						sheetSpravcePolotovaru[1, 7].SetValue("Pohyb z dokladu");
						sheetSpravcePolotovaru[2, 7].SetValue("Množství D");
						sheetSpravcePolotovaru.Columns[7].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 8].SetValue("Cena D");
						sheetSpravcePolotovaru.Columns[8].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 9].SetValue("Částka D");
						sheetSpravcePolotovaru.Columns[9].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 10].SetValue("Uzavřeno");
						sheetSpravcePolotovaru.Columns[10].WidthInPixels = 60;
						sheetSpravcePolotovaru[2, 11].SetValue("NOVÁ CENA");
						sheetSpravcePolotovaru.Columns[11].WidthInPixels = 70;
						sheetSpravcePolotovaru[1, 12].SetValue("Zůstatek po pohybu");
						sheetSpravcePolotovaru[2, 12].SetValue("Množství Z");
						sheetSpravcePolotovaru.Columns[12].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 13].SetValue("Cena Z");
						sheetSpravcePolotovaru.Columns[13].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 14].SetValue("Částka Z");
						sheetSpravcePolotovaru.Columns[14].WidthInPixels = 75;
						sheetSpravcePolotovaru[2, 16].SetValue("Série");
						sheetSpravcePolotovaru.Columns[16].WidthInPixels = 75;
					}
					// Switches off optimistic locking for this session, because the many objects
					// modified here are saved in bulk.
					S.LockingOption = LockingOption.None;
					S.BeginTransaction();
					SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");
					// With product keys given, only cards of those products are loaded; other
					// cards keep their balances.
					var sklKarty = new XPCollection<SkladovaKarta>(S, true);
					if (KliceProduktuKPrepoctu != null)
					{
						sklKarty.Criteria = new DevExpress.Data.Filtering.InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
					}
					var sklKartyDict = new Dictionary<string, SkladovaKarta>();
					// Quantities are reset because they are rebuilt from the whole movement
					// history. The key is product code followed by warehouse code, and a card is
					// added only when Find yields nothing for its key, so the first card loaded
					// wins.
					foreach (var karta in sklKarty.ToList())
					{
						karta.ZustatekMnozstvi = 0;
						var kodKarty = $"{karta.Polozka?.Kod}{karta.Sklad?.Kod}";
						if (sklKartyDict.Find(kodKarty) is null)
						{
							sklKartyDict.Add(kodKarty, karta);
						}
					}
					var kartySkladovychSkupin = new XPCollection<SkladovaKartaSkupiny>(S, true);
					if (KliceProduktuKPrepoctu != null)
					{
						kartySkladovychSkupin.Criteria = new DevExpress.Data.Filtering.InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
					}
					var dictSkladoveKartySkupiny = new Dictionary<string, SkladovaKartaSkupiny>();
					// Group cards are keyed by product code plus group code, and their amounts are
					// likewise rebuilt from zero.
					foreach (var sks in kartySkladovychSkupin)
					{
						sks.ZustatekCastka = 0;
						var kod = $"{sks.Polozka?.Kod}{sks.SkupinaSkladu?.Kod}";
						if (dictSkladoveKartySkupiny.Find(kod) is null)
						{
							dictSkladoveKartySkupiny.Add(kod, sks);
						}
					}
					int jsemNaRadkuPohybu = 0;
					var zPROTOKOL = false;
					// In the incremental accounting variant, posted accounting documents are also
					// treated as closed.
					var insertPrijem = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.PrirustkovyZpusob;
					int maxRokVeKterem = 5;
					// State for delivery notes tied to a transfer receipt: the document being
					// handled, the products already priced in it, and the Oid of its linked
					// receipt.
					int maxOidDoklad = 0;
					var zpracovaneProdukty = new List<int>();
					var oidPRprevod = 0;
					var celkemPohybu = 0;
					// Five batches, oldest first: with current year Y, intRok 4 takes every year
					// up to Y−4, 3 to 1 take Y−3, Y−2 and Y−1, and 0 takes Y and later. The
					// oldest-first order keeps the running balances valid, because they carry over
					// between batches.
					for (int intRok = maxRokVeKterem - 1; intRok >= 0; intRok--)
					{
						var pohyby = S.Query<PohybProduktu>()
						.Select(x => x);
						if (intRok == 0)
						{
							pohyby = pohyby.Where(x => x.Doklad.Datum.Year >= DateTime.Today.Year);
						}
						else if (intRok == maxRokVeKterem - 1)
						{
							pohyby = pohyby.Where(x => x.Doklad.Datum.Year <= DateTime.Today.Year - intRok);
						}
						else
						{
							pohyby = pohyby.Where(x => x.Doklad.Datum.Year == DateTime.Today.Year - intRok);
						}
						if (KliceProduktuKPrepoctu is null)
						{
							// Within a day, posted accounting documents, non-transfer receipts and
							// fixed-cost movements go first (0), transfer movements next (1), and
							// the rest last (2). This way the day's issues average in the day's
							// receipts; product is the final key.
							pohyby = pohyby.Where(x => x.Sklad != null)
							   .OrderBy(x => x.Doklad.Datum.Date)
							   .ThenBy(x => x.Doklad.JeUcetniDoklad && x.Doklad.JeZuctovan || x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.DataInfo.Oid != typPrevodka.Oid || x.PevnaCenaNaklad ? 0 : x.Doklad.DataInfo.Oid == typPrevodka.Oid ? 1 : 2)
							   .ThenBy(x => x.Produkt);
						}
						else
						{
							pohyby = pohyby.Where(x => x.Sklad != null && KliceProduktuKPrepoctu.Contains(x.Produkt.Oid))
							   .OrderBy(x => x.Doklad.Datum.Date)
							   .ThenBy(x => x.Doklad.JeUcetniDoklad && x.Doklad.JeZuctovan || x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.DataInfo.Oid != typPrevodka.Oid || x.PevnaCenaNaklad ? 0 : x.Doklad.DataInfo.Oid == typPrevodka.Oid ? 1 : 2)
							   .ThenBy(x => x.Produkt);
						}
						SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Načtení pohybů rok {DateTime.Today.Year - intRok}");
						var list = pohyby.ToList();
						// The total grows batch by batch, so the progress text shows the movements
						// loaded so far.
						celkemPohybu += list.Count();
						foreach (var pohyb in list)
						{
							jsemNaRadkuPohybu++;
							if (jsemNaRadkuPohybu % 1000 == 0)
							{
								SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Rekonstrukce cen rok {DateTime.Today.Year - intRok} - {jsemNaRadkuPohybu}/{celkemPohybu}");
							}
							// Movements without warehouse, document or product, or for non-stock
							// products, get zero cost and touch no balance.
							if (pohyb.Sklad is null || pohyb.Doklad is null || pohyb.Produkt is null || !pohyb.Produkt.JeSkladovaPolozka)
							{
								pohyb.CastkaNaklad = 0;
								pohyb.CenaNaklad = 0;
							}
							else
							{
								var kodKarty = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Kod}";
								// A missing card is created and registered in both the collection
								// and the dictionary, so later movements find it and it is saved
								// at the end.
								if (!sklKartyDict.TryGetValue(kodKarty, out var karta))
								{
									karta = new SkladovaKarta(S);
									karta.Polozka = pohyb.Produkt;
									karta.Sklad = pohyb.Sklad;
									karta.ZustatekMnozstvi = 0;
									sklKarty.Add(karta);
									sklKartyDict.Add(kodKarty, karta);
								}
								// nastav kartu skladové skupiny
								if ((karta.KartaSkupiny is null) || (karta.KartaSkupiny.Polozka?.Oid != pohyb.Produkt?.Oid) || (karta.KartaSkupiny.SkupinaSkladu?.Oid != pohyb.Sklad?.Skupina?.Oid))
								{
									var kodKartySkupiny = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Skupina?.Kod}";
									if (!dictSkladoveKartySkupiny.TryGetValue(kodKartySkupiny, out var kartaskupiny))
									{
										kartaskupiny = new SkladovaKartaSkupiny(S);
										kartaskupiny.SkupinaSkladu = pohyb.Sklad.Skupina;
										kartaskupiny.Polozka = pohyb.Produkt;
										kartaskupiny.ZustatekCastka = 0;
										kartySkladovychSkupin.Add(kartaskupiny);
										dictSkladoveKartySkupiny.Add(kodKartySkupiny, kartaskupiny);
									}
									karta.KartaSkupiny = kartaskupiny;
								}
								bool uzavrenoPoDatum;
								if (insertPrijem && pohyb.Doklad.JeUcetniDoklad && pohyb.Doklad.JeZuctovan)
								{
									uzavrenoPoDatum = true;
								}
								else if (pohyb.Doklad?.Datum <= kUzaverceZasob || pohyb.Mnozstvi == 0 && pohyb.CenaNaklad == 0 && pohyb.CastkaNaklad != 0)  // prevod z / do uzavrenych zasob nezapocitávat
								{
									uzavrenoPoDatum = true;
								}
								else
								{
									uzavrenoPoDatum = false;
								}
								zPROTOKOL = false;
								// Protocol rows are written only for the chosen product within the
								// chosen warehouse group.
								if (exportProtokolu && pohyb.Produkt.Kod == ProduktKod)
								{
									if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
									{
										zPROTOKOL = true;
									}
								}
								if (uzavrenoPoDatum)
								{ // datum pohybu je starsi jak datum uzavrenych zasob - jen nastavime zustatky
									if (zPROTOKOL)
									{
										// The protocol receives the group's quantity (summed over
										// its cards) and its amount before this movement is
										// applied.
										doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru, pohyb, true, sklKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
										rowSpravcePolotovaru++;
									}
									// Casting Strana to int gives the multiplier that turns
									// quantity and amount into a signed change; quantity is
									// rounded to 3 decimals and amount to 2.
									karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
									karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (int)pohyb.Strana, 2);
									if (pohyb.Produkt?.DalsiCleneni != 0 && pohyb.Serie != null && sledovatSerie)
									{
										pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
										pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
										// The series price is refreshed only while the series
										// balance is positive, e.g. 10 units worth 125 → 12.5000.
										if (pohyb.Serie.PrepocetZustatekMm > 0)
										{
											pohyb.Serie.PrepocetPosledniCenaNakup = AXMath.Round((decimal)(pohyb.Serie.PrepocetZustatekKc / (decimal)pohyb.Serie.PrepocetZustatekMm), 4);
										}
									}
								}
								else
								{ // pohyb po datu uzávěrky zásob - zpracuj
									// Free transfer receipts are neither priced nor counted here;
									// a receipt linked to a transfer issue is priced and counted
									// when that issue is processed below.
									if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid && pohyb.DP.JePrevod)
									{
										// je prevod volny - nezajímá mě, cenu nepřebírám z dokladu netřeba nic přepočítávat
									}
									else if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && pohyb.Doklad.DataInfo.Oid == typPrijemka.Oid && pohyb.DP.JePrevod && ((Prijemka)pohyb.Doklad).DLprevod != null)
									{ // jde o prijem prevodu z nejakého dl
									}
									else
									{
										if (zPROTOKOL)
										{
											doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru, pohyb, false, sklKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
											rowSpravcePolotovaru++;
										}
										// vydej - prevest vydej dle posledniho nakupu a prijem dle vydejky
										if (pohyb.Strana == DruhPrijemVydejEnum.Výdej)
										{
											decimal posledniCena;
											// A fixed price is kept as stored, and the amount is
											// not recomputed.
											if (pohyb.PevnaCenaNaklad)
											{
												posledniCena = pohyb.CenaNaklad;
											}
											else
											{
												if (pohyb.Produkt.DalsiCleneni == 0 || pohyb.Serie == null || !sledovatSerie)
												{  // není složitá cena ze série
													// The amount is kept per group, so quantity is
													// summed over all cards of the product in the same
													// group; e.g. 4 + 6 = 10 units with a group amount
													// of 250 → 25.0000.
													var zustatekMM = sklKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi);
													if (zustatekMM == 0)
													{
														posledniCena = 0;
													}
													else
													{
														posledniCena = AXMath.Round((decimal)(karta.KartaSkupiny.ZustatekCastka / (decimal)zustatekMM), 4);
													}
													// A zero balance or a zero average falls back to the
													// product's cost price, and then to its last
													// purchase price.
													if (posledniCena == 0)
													{
														posledniCena = pohyb.Produkt.CenaNaklad;
													}
													if (posledniCena == 0)
													{
														posledniCena = pohyb.Produkt.PosledniNakupCena;
													}
													if (pohyb.CenaNaklad != posledniCena)
													{
														pocetZmenenychCen++;
													}
												}
												else // položka je sledovaná podle série a série má zadány v sobě kalkulovaný zůstatek
												{
													// Series average; when the series quantity is zero,
													// the series' last computed price is used.
													var zustatekM = pohyb.Serie.PrepocetZustatekMm;
													if (zustatekM != 0)
													{
														posledniCena = AXMath.Round((decimal)(pohyb.Serie.PrepocetZustatekKc / (decimal)zustatekM), 4);
													}
													else
													{
														posledniCena = pohyb.Serie.PrepocetPosledniCenaNakup;
													}
												}
												pohyb.CenaNaklad = posledniCena;
												// Amount is quantity × price rounded to 2 places,
												// e.g. 3 × 25.1234 = 75.3702 → 75.37.
												pohyb.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * posledniCena, 2);
											}
											if (zPROTOKOL)
											{ // cena se vydeje pouze zmenila, je treba ji vypsat
												// Goes back to the protocol row written just before,
												// to add the price now set.
												doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru - 1, pohyb);
											}
											karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
											karta.KartaSkupiny.ZustatekCastka += AXMath.Round((decimal)pohyb.CastkaNaklad * (int)pohyb.Strana, 2);
											if (pohyb.Produkt?.DalsiCleneni != 0 && pohyb.Serie != null && sledovatSerie)
											{
												pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
												pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
											}
											// Quantity is compared after rounding to 3 places, so
											// rounding residue below 0.0005 does not count as
											// negative.
											if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0)
											{ // vymazal by se muj stav :(...dej jine zaporne
												if (zaporneSkladoveKarty.Where(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid).Count() == 0)
												{
													zaporneSkladoveKarty.Add(karta);
												}
											}
											// The issue is saved before its linked receipts are
											// updated.
											pohyb.Save();
											// Each receipt linked to a transfer issue takes the
											// issue's price, so the value moves unchanged to the
											// target warehouse.
											if (pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid && pohyb.DP.JePrevod)
											{
												foreach (var v in pohyb.VazbyVydejeNaPrijmy)
												{ // prevod - najdi vazbu a proved cenotvorbu
													var p = v.Prijem;
													if (p != null)
													{
														// najdi kartu
														var kodKartyPruchodni = $"{p.Produkt?.Kod}{p.Sklad?.Kod}";
														// The receipt's card may be for another product or
														// warehouse, and it is created when missing, as on
														// the main path.
														if (!sklKartyDict.TryGetValue(kodKartyPruchodni, out var kartaPruchodni))
														{
															kartaPruchodni = new SkladovaKarta(S);
															kartaPruchodni.Polozka = p.Produkt;
															kartaPruchodni.Sklad = p.Sklad;
															kartaPruchodni.ZustatekMnozstvi = 0;
															sklKarty.Add(kartaPruchodni);
															sklKartyDict.Add(kodKartyPruchodni, kartaPruchodni);
														}
														// nastav kartu skladové skupiny
														if ((kartaPruchodni.KartaSkupiny == null))
														{
															var kodKartySkupiny = $"{p.Produkt?.Kod}{p.Sklad?.Skupina?.Kod}";
															if (!dictSkladoveKartySkupiny.TryGetValue(kodKartySkupiny, out var kartaskupiny))
															{
																kartaskupiny = new SkladovaKartaSkupiny(S);
																kartaskupiny.SkupinaSkladu = p.Sklad.Skupina;
																kartaskupiny.Polozka = p.Produkt;
																kartaskupiny.ZustatekCastka = 0;
																kartySkladovychSkupin.Add(kartaskupiny);
																dictSkladoveKartySkupiny.Add(kodKartySkupiny, kartaskupiny);
															}
															kartaPruchodni.KartaSkupiny = kartaskupiny;
														}
														var pevnaCena = p.PevnaCenaNaklad;
														if (exportProtokolu && p.Produkt.Kod == ProduktKod)
														{
															if (p.Sklad.Skupina?.Kod == SkupinaSkladuKod)
															{
																doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru, p, pevnaCena, sklKarty.Where(x => x.Polozka == kartaPruchodni.Polozka && x.Sklad?.Skupina == kartaPruchodni.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), kartaPruchodni.KartaSkupiny.ZustatekCastka);
																rowSpravcePolotovaru++;
															}
														}
														if (pevnaCena == false)
														{
															// A zero-quantity receipt carries value only: it
															// takes the issue's whole amount, with both prices
															// set to zero.
															if (p.Mnozstvi == 0)
															{ // jde o presum z místa a do místa
																p.CenaVynos = 0;
																p.CenaNaklad = 0;
																p.CastkaNaklad = pohyb.CastkaNaklad; // záměrně - jde o směnu
																p.CastkaVynos = p.CastkaNaklad;
															}
															else
															{ // standartni převod
																p.CenaVynos = posledniCena;
																p.CenaNaklad = posledniCena;
																p.CastkaNaklad = AXMath.Round((decimal)p.Mnozstvi * (decimal)posledniCena, 2);
																p.CastkaVynos = p.CastkaNaklad;
															}
														}
														if (exportProtokolu && p.Produkt.Kod == ProduktKod)
														{
															if (p.Sklad.Skupina?.Kod == SkupinaSkladuKod)
															{
																doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru - 1, p);
															}
														}
														// Receipt balances are added here without rounding.
														kartaPruchodni.ZustatekMnozstvi += (p.Mnozstvi * (int)p.Strana);
														kartaPruchodni.KartaSkupiny.ZustatekCastka += ((decimal)p.CastkaNaklad * (int)p.Strana);
														if (p.Produkt?.DalsiCleneni != 0 && p.Serie != null && sledovatSerie)
														{
															p.Serie.PrepocetZustatekMm += p.Mnozstvi * (int)p.Strana;
															p.Serie.PrepocetZustatekKc += p.CastkaNaklad * (int)p.Strana;
														}
														p.Save();
													}
												}
											}
											// pokud se jedná o dodací list pocházející z převodky, cena musí být vzata ze zapojeného příjmového listu
											else if (pohyb.Doklad.DataInfo.Oid == typZL.Oid && pohyb.DP.JePrevod && ((DodaciList)pohyb.Doklad).PrijemZPrevodu != null)
											{  // jde o převodkový výdej pohlídaný dl
													 // cena je vzata z pohybu v přiřazené příjemce a na položku produktu je přepočtena pouze jednou
												if(pohyb.Doklad.Oid != maxOidDoklad)
												{ // začínáme nový doklad
													// A new delivery note clears the list of priced
													// products and remembers the Oid of its linked
													// transfer receipt.
													maxOidDoklad = pohyb.Doklad.Oid;
													zpracovaneProdukty.Clear();
													oidPRprevod = ((DodaciList)pohyb.Doklad).PrijemZPrevodu.Oid;
												}
												// Only the first issue line of a product in a
												// document prices the linked receipt lines; later
												// lines of the same product in that document leave
												// them alone.
												if (!zpracovaneProdukty.Exists(x => x == pohyb.Produkt.Oid))
												{ // NOVÝ produkt v dokladu, vše platí na kompletní produkt
													zpracovaneProdukty.Add(pohyb.Produkt.Oid);
													if (oidPRprevod > 0)
													{
														// Every transfer receipt line of this product in the
														// linked receipt takes this issue line's price.
														foreach (var ppd in S.Query<PohybProduktu>().Where(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad != null && x.Doklad.Oid == oidPRprevod && x.Produkt != null && x.Produkt.Oid == pohyb.Produkt.Oid && x.DP.JePrevod))
														{
															// najdi kartu
															var kodKartyPruchodni = $"{ppd.Produkt?.Kod}{ppd.Sklad?.Kod}";
															if (!sklKartyDict.TryGetValue(kodKartyPruchodni, out var kartaPruchodni))
															{
																kartaPruchodni = new SkladovaKarta(S);
																kartaPruchodni.Polozka = ppd.Produkt;
																kartaPruchodni.Sklad = ppd.Sklad;
																kartaPruchodni.ZustatekMnozstvi = 0;
																sklKarty.Add(kartaPruchodni);
																sklKartyDict.Add(kodKartyPruchodni, kartaPruchodni);
															}
															// nastav kartu skladové skupiny
															if ((kartaPruchodni.KartaSkupiny == null))
															{
																var kodKartySkupiny = $"{ppd.Produkt?.Kod}{ppd.Sklad?.Skupina?.Kod}";
																if (!dictSkladoveKartySkupiny.TryGetValue(kodKartySkupiny, out var kartaskupiny))
																{
																	kartaskupiny = new SkladovaKartaSkupiny(S);
																	kartaskupiny.SkupinaSkladu = ppd.Sklad.Skupina;
																	kartaskupiny.Polozka = ppd.Produkt;
																	kartaskupiny.ZustatekCastka = 0;
																	kartySkladovychSkupin.Add(kartaskupiny);
																	dictSkladoveKartySkupiny.Add(kodKartySkupiny, kartaskupiny);
																}
																kartaPruchodni.KartaSkupiny = kartaskupiny;
															}
															var pevnaCena = ppd.PevnaCenaNaklad;
															if (exportProtokolu && ppd.Produkt.Kod == ProduktKod)
															{
																if (ppd.Sklad.Skupina?.Kod == SkupinaSkladuKod)
																{
																	doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru, ppd, pevnaCena, sklKarty.Where(x => x.Polozka == kartaPruchodni.Polozka && x.Sklad?.Skupina == kartaPruchodni.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), kartaPruchodni.KartaSkupiny.ZustatekCastka);
																	rowSpravcePolotovaru++;
																}
															}
															if (pevnaCena == false)
															{
																// Receipt lines with a fixed cost keep their stored
																// price and amount.
																ppd.CenaVynos = posledniCena;
																ppd.CenaNaklad = posledniCena;
																ppd.CastkaNaklad = AXMath.Round((decimal)ppd.Mnozstvi * (decimal)posledniCena, 2);
																ppd.CastkaVynos = ppd.CastkaNaklad;
															}
															if (exportProtokolu && ppd.Produkt.Kod == ProduktKod)
															{
																if (ppd.Sklad.Skupina?.Kod == SkupinaSkladuKod)
																{
																	doplnprotokol(sheetSpravcePolotovaru, rowSpravcePolotovaru - 1, ppd);
																}
															}
															kartaPruchodni.ZustatekMnozstvi += ppd.Mnozstvi * (int)ppd.Strana;
															kartaPruchodni.KartaSkupiny.ZustatekCastka += ppd.CastkaNaklad * (int)ppd.Strana;
															if (ppd.Produkt?.DalsiCleneni != 0 && ppd.Serie != null && sledovatSerie)
															{
																ppd.Serie.PrepocetZustatekMm += ppd.Mnozstvi * (int)ppd.Strana;
																ppd.Serie.PrepocetZustatekKc += ppd.CastkaNaklad * (int)ppd.Strana;
															}
															ppd.Save();
														}
													}
												}
											}
										}
										else
										{ // prijem nemeni cenu - orve spocti zustatek a karta skupiny aby bylo mozne finititovat nove puvodni ceny podle prevodek
											// A receipt keeps its stored price and only adds to
											// the balances, so later issues average it in.
											karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
											karta.KartaSkupiny.ZustatekCastka += AXMath.Round((decimal)pohyb.CastkaNaklad * (int)pohyb.Strana, 2);
											if (pohyb.Produkt?.DalsiCleneni != 0 && pohyb.Serie != null && sledovatSerie)
											{
												pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
												pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
											}
											if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0)
											{ // vymazal by se muj stav :(...dej jine zaporne
												if (zaporneSkladoveKarty.Where(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid).Count() == 0)
												{
													zaporneSkladoveKarty.Add(karta);
												}
											}
										}
									}
								}
							}
						}
						SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Uložení dat rok {DateTime.Today.Year - intRok}");
						// Commits each batch and opens a new transaction for the next one; cards
						// and group cards stay in memory and are saved after all batches.
						S.CommitTransaction();
						S.BeginTransaction();
						// sanitace
						list = null;
						// Drops the loaded movements before the next batch is read.
						System.GC.Collect();
					}
					// Saves every card, including those created during the run, inside the final
					// transaction.
					foreach (var sklkarta in sklKarty)
					{
						sklkarta.Save();
					}
					foreach (var sklkartaSkupiny in kartySkladovychSkupin)
					{
						sklkartaSkupiny.Save();
					}
					SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Závěrečné uložení dat");
					S.CommitTransaction();
					SupervisorCore.HideWaitForm();
					// The protocol file is written only after the final commit has succeeded.
					if (exportProtokolu && excelSpravcePolotovaru is not null)
					{
						excelSpravcePolotovaru.SaveDocument(jmenoSouboruProtokol, DocumentFormat.Xlsx);
					}
					// Negative cards turn the result into a failure, although the recomputed data
					// has already been committed.
					if (zaporneSkladoveKarty.Count > 0)
					{
						foreach (var zSK in zaporneSkladoveKarty.OrderBy(x => x.Polozka.ThisString))
						{
							informace += $"Výdej do mínusu: Produkt {zSK.Polozka.ThisString} Sklad {zSK.Sklad.ThisString}{Environment.NewLine}";
						}
						vanue = false;
					}
				}
				catch (Exception e)
				{
					// Rolls back only the open batch; batches committed earlier stay stored.
					if (S.InTransaction)
					{
						S.RollbackTransaction();
					}
					vanue = false;
					informace += $"Neočekávaná chyba:{Environment.NewLine}{e.Message}{Environment.NewLine}";
				}
				// On success the message reports how many issue prices changed.
				return new ActionResult(vanue, vanue ? $"Přepočet ukončen, skladová cena opravena u {pocetZmenenychCen} výdejů." : informace);
			}
		}
		#endregion PrepisSkladoveCeny

	}

}
