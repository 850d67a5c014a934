/*
 * Adds four actions to the menu of pre-movement records, each wired to a click handler in
 * DejMenuAkci. Every handler shows a wait window, reports exceptions through SupervisorCore and
 * hides the wait form in a finally block. Two handlers build an internal incoming order for the
 * warehouse with Oid 2 from stock held in packing-place locations. One subtracts quantities
 * already reserved by open orders, and the other takes the full stock. The remaining handlers
 * recompute picking and create a transfer for the focused record's user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PredPohybProduktu))]
    public class ChovaniPredPohybu : ChovaniDatVAplikaci<PredPohybProduktu>
    {
		/// <summary>
		/// Branches on the configured warehouse type. The AWBAplikace type calls
		/// DejObjednavkyKVybaveni2 with 2 and true, and any other type runs vychystej on a new
		/// RizenySkladState.
		/// </summary>
		private void Button_Clicked(object sender, EventArgs e)
		{
			try
			{
				SupervisorCore.ShowWaitWindow("vybírám produkty ...");

				if (BLRizenySklad.Typ == BLRizenySklad.TypRizenehoSkladu.AWBAplikace)
				{
					ObjednavkaDosla.DejObjednavkyKVybaveni2(
						2,
						true);

				}

				else
				{
					new BLRizenySklad.RizenySkladState()
					.vychystej();


				}
			}

			catch (Exception ex)
			{
				Torravio.Framework.SupervisorCore.ShowException(ex);
			}
			finally { SupervisorCore.HideWaitForm(); }
		}

		private void Button2_Clicked(object sender, EventArgs e)
		{
			try
			{
				SupervisorCore.ShowWaitWindow("vybírám produkty ...");

				// The queries, the new document and its lines all share this one session, so the
				// single Save below persists them together. Reservations come from orders that are
				// neither Vybaveno nor Zrušeno, limited to lines for warehouse 2 on stock items
				// with no DodanoRadek. They are summed per product after ToArray, so the grouping
				// happens in memory.
				using (var prostor = new DatovyProstor<ObjednavkaDosla>())
				{
					//1.Vyrovnání produktů z regálů


					// Produkty které se k nabalení ve vnitroobjednávce zarezervovaly

					var produktyRezervace = prostor

						.Session
						.Query<ObjednavkaDosla>()
						.Where(x => x.Stav.SystemovyStav != SystemoveStavyObjednavkyEnum.Vybaveno &&
							x.Stav.SystemovyStav != SystemoveStavyObjednavkyEnum.Zrušeno)
						.SelectMany(x => x.PozadavkyNaProdukt)
						.Where(x => x.Sklad.Oid == 2 && x.Produkt.JeSkladovaPolozka && x.DodanoRadek == null)
						.Select(x => new { produkt = x.Produkt.Oid, PotvrzeneMnozstvi = x.PotvrzeneMnozstvi })
						.ToArray()
						.GroupBy(x => x.produkt)
						.Select(x => new { Key = x.Key, PotvrzeneMnozstvi = x.Sum(y => y.PotvrzeneMnozstvi) })
						.ToDictionary(x => x.Key, x => x.PotvrzeneMnozstvi);

					// Produkty a množství obsluhovaná regályh

					var produktyRegaly = prostor.Session.Query<SkladovaKartaSerieLokace>()
						.Where(x => x.Lokace.MistoKBaleni && x.Produkt.SkladoveZustatky.Where(y => y.Sklad.Oid == 2).Sum(y => y.ZustatekMnozstvi) > 0)
						.GroupBy(x => x.Produkt.Oid)
						.Where(x => x.Sum(y => y.ZustatekMnozstvi) > 0)
						.Select(x => new
						{
							produkt = x.Key,
							mnozstvi = x.Sum(y => y.ZustatekMnozstvi),
							lokace = x.Max(y => y.Produkt.Vyrobce.VychoziLokace.Poradi)
						})
						.ToList();



					// Vnitro objednávka

					Dictionary<int, double> objednavkaDosla = new Dictionary<int, double>();

					// produktyRegaly holds one entry per product found in packing-place locations
					// whose warehouse-2 balance is positive. Each entry has the summed location
					// quantity and the highest Poradi of the manufacturer's default location,
					// which is used only for ordering.
					foreach (var produkt in produktyRegaly)
					{
						if (produktyRezervace.TryGetValue(produkt.produkt, out var mnozstvi))
						{
							// For example, 10 on the shelves with 4 reserved gives a line for 6.
							// With 10 or 12 reserved, the product is skipped.
							if (produkt.mnozstvi > mnozstvi)
							{
								objednavkaDosla.Add(produkt.produkt, produkt.mnozstvi - mnozstvi);
							}
						}
						else
						{
							// Products with no reservation are requested in their full shelf
							// quantity.
							objednavkaDosla.Add(produkt.produkt, produkt.mnozstvi);
						}
					}

					// When nothing remains to request, no document is created and nothing is
					// saved.
					if (objednavkaDosla.Any())
					{

						var dosla = Doklad.Poridit<ObjednavkaDosla>(prostor, "BPCZ", 0);
						dosla.Poznamka = "vnitro objednávka ke stažení do regálů";


						// Lines are added in ascending lokace order. The lookup always finds a
						// match because every key was copied from produktyRegaly.
						foreach (var produkt in objednavkaDosla.OrderBy(x => produktyRegaly.FirstOrDefault(y => y.produkt == x.Key).lokace))
						{
							var radek = new PozadavekNaProdukt(prostor);
							dosla.PozadavkyNaProdukt.Add(radek);
							// Every line targets warehouse 2, and its revenue price is set to
							// zero.
							radek.Sklad = prostor.Session.GetObjectByKey<Sklad>(2);
							radek.Produkt = prostor.Session.GetObjectByKey<Produkt>(produkt.Key);
							radek.PotvrzeneMnozstvi = produkt.Value;
							radek.CenaVynos = 0;
						}



						// Save reports failure through its return value, so the stored exception
						// is shown here instead of reaching the catch block.
						if (!prostor.Save())
						{
							SupervisorCore.ShowException(prostor.Exception);
						}
					}



				}


			}

			catch (Exception ex)
			{
				Torravio.Framework.SupervisorCore.ShowException(ex);
			}
			finally { SupervisorCore.HideWaitForm(); }
		}

		/// <summary>
		/// Keeps the base items and appends the four buttons in a fixed order.
		/// </summary>
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var polozky = base.DejMenuAkci(proPrvek);

			//Button
			var button = new AXMenuButton(proPrvek.Form)
			{
				Caption = $"Přepočti vychystavání",
				ImageName = "Cart",
				Enabled = true,
				ForControl = proPrvek
			};
			button.Clicked += Button_Clicked;
			polozky.Add(button);


			//Button
			var button1 = new AXMenuButton(proPrvek.Form)
			{
				Caption = $"Převed vyhledané produkty k nabalení",
				ImageName = "DrillDown",
				Enabled = true,
				ForControl = proPrvek,
				ShowMode = AXMenuItem.MenuShowModeEnum.IfSelectedRow
			};
			button1.Clicked += Button1_Clicked;

			polozky.Add(button1);

			//Button2
			var button2 = new AXMenuButton(proPrvek.Form)
			{
				Caption = $"Vytvoř vnitroobjednávku k vratce",
				ImageName = "Cancel",
				Enabled = true,
				ForControl = proPrvek
			};
			button2.Clicked += Button2_Clicked;

			polozky.Add(button2);

			//Button3
			var button3 = new AXMenuButton(proPrvek.Form)
			{
				Caption = $"Vytvoř vnitroobjednávku k vratce kompletní",
				ImageName = "Cancel",
				Enabled = true,
				ForControl = proPrvek
            };
			button3.Clicked += Button3_Clicked;
			polozky.Add(button3);

			return polozky;
		}

		/// <summary>
		/// Works like Button2_Clicked but subtracts no reservations, so each product is requested
		/// in its whole packing-place quantity.
		/// </summary>
		private void Button3_Clicked(object sender, EventArgs e)
		{
			try
			{
				SupervisorCore.ShowWaitWindow("vybírám produkty ...");

				using (var prostor = new DatovyProstor<ObjednavkaDosla>())
				{

					// Produkty a množství obsluhovaná regályh

					var produktyRegaly = prostor.Session.Query<SkladovaKartaSerieLokace>()
						.Where(x => x.Lokace.MistoKBaleni && x.Produkt.SkladoveZustatky.Where(y => y.Sklad.Oid == 2).Sum(y => y.ZustatekMnozstvi) > 0)
						.GroupBy(x => x.Produkt.Oid)
						.Where(x => x.Sum(y => y.ZustatekMnozstvi) > 0)
						.Select(x => new
						{
							produkt = x.Key,
							mnozstvi = x.Sum(y => y.ZustatekMnozstvi),
							lokace = x.Max(y => y.Produkt.Vyrobce.VychoziLokace.Poradi)
						})
						.ToList();



					// Vnitro objednávka

					Dictionary<int, double> objednavkaDosla = new Dictionary<int, double>();

					foreach (var produkt in produktyRegaly)
					{
						objednavkaDosla.Add(produkt.produkt, produkt.mnozstvi);
					}

					if (objednavkaDosla.Any())
					{

						var dosla = Doklad.Poridit<ObjednavkaDosla>(prostor, "BPCZ", 0);
						dosla.Poznamka = "vnitro objednávka ke stažení do regálů kompletní";


						foreach (var produkt in objednavkaDosla.OrderBy(x => produktyRegaly.FirstOrDefault(y => y.produkt == x.Key).lokace))
						{
							var radek = new PozadavekNaProdukt(prostor);
							dosla.PozadavkyNaProdukt.Add(radek);
							radek.Sklad = prostor.Session.GetObjectByKey<Sklad>(2);
							radek.Produkt = prostor.Session.GetObjectByKey<Produkt>(produkt.Key);
							radek.PotvrzeneMnozstvi = produkt.Value;
							radek.CenaVynos = 0;
						}



						if (!prostor.Save())
						{
							SupervisorCore.ShowException(prostor.Exception);
						}
					}



				}				
			}

			catch (Exception ex)
			{
				Torravio.Framework.SupervisorCore.ShowException(ex);
			}
			finally { SupervisorCore.HideWaitForm(); }
		}

		/// <summary>
		/// Does nothing unless the menu's form exposes a focused pre-movement record that has a
		/// user. Because the call is awaited inside the try block, its exceptions are still shown,
		/// and the wait form is hidden only after the transfer finishes.
		/// </summary>
		private async void Button1_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (sender is AXMenuItem item && item.Form is IAXFocusedDataProvider fdp && fdp.FocusedDataObject is PredPohybProduktu pohyb)
				{
					if (pohyb.Uzivatel != null)
					{
						SupervisorCore.ShowWaitWindow("vytvářím převodku ...");
						await PredPohybProduktu.VytvorPrevodkuPodlePredpohybu(pohyb.Uzivatel.Oid);
					}
				}
			}

			catch (Exception ex)
			{
				SupervisorCore.ShowException(ex);
			}
			finally { SupervisorCore.HideWaitForm(); }
		}
    }
}
