/*
 * Keeps a received-invoice line consistent with its invoice, the invoice's template, the chosen
 * product and a linked receipt. OnChanged branches on the change reason. When an existing line
 * becomes editable, it writes the line's values back into the template. On a property change, it
 * fills in defaults, recomputes the amount and VAT, and links or unlinks receipt movements. That
 * linking follows the DetailniParovani setting: true means per-movement pairing, false means
 * whole-receipt pairing. After validation, it checks that the cost centre and activity may be
 * combined.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Rule bound to RadekFakturyDosle through AXProxy; all behaviour lives in OnChanged and the
	/// property list at the end.
	/// </summary>
	[AXProxy(typeof(RadekFakturyDosle))]
	public class RadekFakturyDosleValidace : AXDataRule<RadekFakturyDosle>
	{
		/// <summary>
		/// The data space is kept by the base; DataSpace.Session is used below for price lookups
		/// and pairing queries.
		/// </summary>
		public RadekFakturyDosleValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(RadekFakturyDosle data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// Only saved lines attached to an invoice feed the template, so the next new line can
			// be pre-filled from the last used values (see the new-line branch). A zero quantity
			// or a null reference is never copied, so an empty field does not wipe a remembered
			// value.
			if (e.BecomeEditable && data.Faktura != null && !data.IsNew)
			{
				var sablona = data.Faktura.Sablona as SablonaFakturaDosla;
				if (sablona != null)
				{
					if (data.Mnozstvi != 0 && sablona.MnozstviVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{ sablona.MnozstviHodnota = data.Mnozstvi; }

					if (data.Stredisko != null && sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{ sablona.StrediskoHodnota = data.Stredisko; }

					if (data.Cinnost != null && sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{ sablona.CinnostHodnota = data.Cinnost; }

					if (data.Ucet != null && sablona.NakladovyUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{ sablona.NakladovyUcetHodnota = data.Ucet; }

					if (data.Zakazka != null && sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{ sablona.ZakazkaHodnota = data.Zakazka; }
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
			{
				if (data.Faktura != null)
				{
					// Runs for every property change, whichever property it was, so the parent
					// invoice is always revalidated.
					data.Faktura.ForceObjectValidation();
				}
				//väzba na fakturu
				if (e.PropertyName == "Faktura" && data.IsNew && !data.IsDeleted && data.Faktura != null)
				{
					// Next line number is one above the highest CisloRadku on the invoice, e.g.
					// existing 1, 2, 5 gives 6; the Count check avoids Max on an empty sequence,
					// so the first line gets 1.
					var max = default(int);
					if (data.Faktura.Radky.Count > 0)
					{ max = data.Faktura.Radky.Max(x => x.CisloRadku); }

					data.CisloRadku = max + 1;
					// A new line starts with the amount still left to allocate on the invoice and
					// the invoice description; the invoice totals are then refreshed.
					data.Castka = data.Faktura.CastkaZbyvaRozepsat;
					data.Text = data.Faktura.Popis;

					data.Faktura?.TriggerPropertyChanged("CastkaRadky");
					data.Faktura?.TriggerPropertyChanged("CastkaZbyvaRozepsat");

					//Pokud je zdroj řádku ze šablony a některé hodnoty za nazadány, předvyplnit je
					var sablona = data.Faktura.Sablona as SablonaFakturaDosla;
					if (sablona != null)
					{
						// Template values are taken for both Zadaná_hodnota and Opakovat variants;
						// only centre, activity and account are pre-filled here.
						if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
						{ data.Stredisko = sablona.StrediskoHodnota; }

						if (sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
						{ data.Cinnost = sablona.CinnostHodnota; }

						if (sablona.NakladovyUcetVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.NakladovyUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
						{ data.Ucet = sablona.NakladovyUcetHodnota; }
					}

					// Runs after the template block, so any non-null value on the invoice header
					// overrides the template value.
					if (data.Faktura.Stredisko != null) { data.Stredisko = data.Faktura.Stredisko; }
					if (data.Faktura.Cinnost != null) { data.Cinnost = data.Faktura.Cinnost; }
					if (data.Faktura.Stroj != null) { data.Stroj = data.Faktura.Stroj; }
					if (data.Faktura.Zakazka != null) { data.Zakazka = data.Faktura.Zakazka; }
				}

				//výpočet ZD z jednotkové
				if (e.PropertyName == "Castka" || e.PropertyName == "SkupinaDPH")
				{
					// VAT is recomputed from the lines only when the invoice is captured line by
					// line; otherwise only the line total is refreshed.
					if (data.Faktura != null && data.Faktura.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_řádků)
					{ data.Faktura.PrepoctiDPHPodleRadku(); }

					data.Faktura?.TriggerPropertyChanged("CastkaRadky");
				}

				//Při načtení nebo změně produktu
				if (e.PropertyName == "Produkt" && data.Produkt != null)
				{
					//Doplnit text, univerzální jm a jednotku
					data.Text = data.Produkt.Nazev;
					// Product defaults overwrite text and unit unconditionally, but centre,
					// activity and cost account only where the product has them.
					data.Jednotka = data.Produkt.Jednotka;

					//Pokud je na produktu vyplněno SC, CC a ÚNP, doplnit je do řádku
					if (data.Produkt.Stredisko != null)
					{ data.Stredisko = data.Produkt.Stredisko; }
					if (data.Produkt.Cinnost != null)
					{ data.Cinnost = data.Produkt.Cinnost; }
					if (data.Produkt.UcetNaklad != null)
					{ data.Ucet = data.Produkt.UcetNaklad; }

					//Cenu
					if (data.Faktura != null)
					{
						// With a price list, the price comes from it as of the invoice date;
						// without one, the last purchase price for this product and the invoice's
						// Subjekt is used.
						if (data.Faktura.Cenik != null)
						{ data.Cena = Cenik.DejCenuPolozky(DataSpace.Session, data.Produkt, data.Faktura.Cenik, data.Faktura.Datum, datCenuSDPH: null); }
						else if (data.Faktura.Cenik == null)
						{
							//Nacti poslední nákupní doklad k produktu a přenes cenu do řádku
							data.Cena = RadekFakturyDosle.vratPoslCenu(DataSpace.Session, data.Produkt, data.Faktura.Subjekt, data.Faktura);
						}
						else { data.Cena = 0; }

						//doplnit skupinu DPHnakupní
						var cSkDph = new XPCollection<SkupinaDPH>(data.Session);
						// Purchase VAT group is chosen from the product, the place of supply and
						// the DUZP date, among all SkupinaDPH loaded in the session.
						data.SkupinaDPH = SkupinaDPH.DejSkupinuNakupPodleProduktu(data.Produkt, data.Faktura.MistoPlneni, data.Faktura.DUZP, cSkDph);

						//Upřednostnění nettoceny nad skupinou slevy
						if (data.Faktura.PravniSubjekt != null)
						{
							// A partner net price for this product wins: it replaces the price and
							// sets the discount to 0. Otherwise the first discount matching the
							// product's discount group is applied. If neither exists, Sleva stays
							// unchanged.
							var netto = data.Faktura.PravniSubjekt.Nettoceny.Where(x => x.Produkt.Oid == data.Produkt.Oid).FirstOrDefault();
							if (netto != null)
							{
								data.Cena = netto.Cena;
								data.Sleva = 0;
							}
							else if (data.Produkt.SkupinaSlevy != null)
							{
								var sleva = data.Faktura.PravniSubjekt.Slevy.Where(x => x.SkupinaSlevy.Oid == data.Produkt.SkupinaSlevy.Oid).FirstOrDefault();

								if (sleva != null) { data.Sleva = (float)sleva.Sleva; }
							}
						}
					}
				}

				if ((e.PropertyName == "Mnozstvi" || e.PropertyName == "Cena" || e.PropertyName == "Sleva" || e.PropertyName == "Sleva2") && !data.IsDeleted)
				{
					// With zero quantity or zero price the amount is left as it is, so a manually
					// typed Castka survives.
					if ((data.Mnozstvi != 0) && (data.Cena != 0))
					{
						// Both discounts apply one after the other, computed in double and rounded
						// to 2 places: 3 × 100 with Sleva 10 and Sleva2 5 gives 300 × 0.90 × 0.95
						// = 256.50.
						data.Castka = AXMath.Round((decimal)(data.Mnozstvi * Convert.ToDouble(data.Cena) * (100 - data.Sleva) / 100d * (100 - data.Sleva2) / 100d), 2);
					}
				}
				//Vazba na příjemku
				if (e.PropertyName == "Prijemka" && data.Prijemka != null && !data.Faktura.JeZuctovan)
				{
					// vynos sums CastkaVynos over all movements of the receipt. pohyb is the first
					// stock-item movement; its DP and MS pick the pairing rule in VazbaDPMS.
					var vynos = new XPQuery<PohybProduktu>(data.Session).Where(x => x.Doklad.Oid == data.Prijemka.Oid).Sum(x => x.CastkaVynos);
					var pohyb = new XPQuery<PohybProduktu>(data.Session).Where(x => x.Doklad.Oid == data.Prijemka.Oid && x.Produkt != null && x.Produkt.MS != null && x.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka).FirstOrDefault();

					if (pohyb != null && pohyb.DP != null && pohyb.Produkt.MS != null)
					{
						var vp = new XPQuery<VazbaDPMS>(data.Session).Where(x => x.DP.Oid == pohyb.DP.Oid && x.MS.Oid == pohyb.Produkt.MS.Oid).FirstOrDefault();
						// The pairing rule decides the key: HS_Obj or the receipt number. A rule
						// with another variant leaves the key unchanged, and a counter-account on
						// the rule replaces the cost account.
						if (vp != null && vp.DoplneniPolozkySalda == PolozkaSaldaZuctovaniZasobEnum.HS_Obj)
						{
							data.ParovaciKlic = data.Prijemka.HS_Obj;
						}
						else if (vp != null && vp.DoplneniPolozkySalda == PolozkaSaldaZuctovaniZasobEnum.Číslo_dokladu)
						{
							data.ParovaciKlic = data.Prijemka.Cislo.ToString();
						}
						if (vp != null && vp.Protiucet != null)
						{
							data.Ucet = vp.Protiucet;
						}
					}
					else
					{
						// Without a stock movement carrying DP and MS, the receipt number is the
						// pairing key.
						data.ParovaciKlic = data.Prijemka.Cislo.ToString();
					}

					// In whole-receipt mode, a non-zero receipt total becomes the line amount. The
					// receipt and its product movements not yet on any invoice are then attached
					// to this invoice. The `== false` test on a nullable means a missing Nastaveni
					// skips this.
					if (vynos != 0)
					{
						if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == false)
						{
							data.Castka = vynos;
							data.Prijemka.FakturaDosla = data.Faktura;
							var hledanyRadek = data.Prijemka.PohybyProduktu.Where(x => x.FakturaDosla == null && x.Produkt != null).ToList();
							if (hledanyRadek.Any())
							{
								foreach (var poz in hledanyRadek)
								{
									poz.FakturaDosla = data.Faktura;
								}
							}
						}
					}
				}

				if (e.PropertyName == "Produkt" && data.Produkt != null && data.Prijemka == null)
				{
					// In per-movement mode, a line without a receipt is paired by the invoice
					// number while it has a product; the next block clears the key when the
					// product is removed.
					if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
					{
						data.ParovaciKlic = data.Faktura.Cislo.ToString();
					}
				}

				if (e.PropertyName == "Produkt" && data.Produkt == null && data.Prijemka == null)
				{
					if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
					{
						data.ParovaciKlic = null;
					}
				}

				//při změně zakázky v řádku překlopím aktivitu na zakázce na faktuře
				if (e.PropertyName == "Zakazka")
				{
					var zakazka = data.Zakazka;
					if (zakazka != null && data.Faktura != null)
					{
						// The order that was replaced is stamped with the current time. The new
						// order's active months are then checked against the invoice date. A
						// mismatch only shows an OK message and does not block the change; e.g. an
						// invoice dated February on an order active from March warns.
						var deactivate = e.OldValue as Zakazka;
						if (deactivate != null) { deactivate.PoznamenatPosledniZmenu(DateTime.Now, true); }

						if (zakazka.AktivniOdMesice != null && zakazka.AktivniOdMesice.DatumOd > DateTime.MinValue)
						{
							if (data.Faktura.Datum.Date < zakazka.AktivniOdMesice.DatumOd.Date)
							{ ProtokolDotazuDokladu.Zobrazit(DataSpace, $"Zakázka {zakazka.Cislo} je aktivní až od {zakazka.AktivniOdMesice?.DatumOd.ToString("MMMM yyyy")}", "", SupervisorCore.AXDialogButtons.OK, null, data.Faktura); }
						}

						if (zakazka.AktivniPoMesic != null && zakazka.AktivniPoMesic.DatumDo.Date > DateTime.MinValue)
						{
							if (zakazka.AktivniPoMesic.DatumDo.Date < data.Faktura.Datum.Date)
							{ ProtokolDotazuDokladu.Zobrazit(DataSpace, $"Zakázka {zakazka.Cislo} je aktivní jen do {zakazka.AktivniPoMesic?.DatumDo.ToString("MMMM yyyy")}", "", SupervisorCore.AXDialogButtons.OK, null, data.Faktura); }
						}
					}
				}

				//pokud ruším párování s fakturou odblokuj příjemku eventuálně ji smaž pokud je to v nastavení daný
				if (e.PropertyName == "Faktura")
				{
					// Detaching the line from its invoice while a receipt is linked releases, in
					// per-movement mode, the movements tied to the old invoice with the same
					// product and quantity. A receipt that is still new is deleted.
					if (data?.Prijemka != null && data.Faktura == null)
					{
						object puvodniObjekt = e.OldValue;
						var puvodniFaktura = puvodniObjekt as FakturaDosla;

						if (puvodniFaktura != null)
						{
							if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
							{
								var ps = data.Prijemka;
								var pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == puvodniFaktura && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
								if (pohyby.Any())
								{
									foreach (var polozka in pohyby)
									{
										polozka.FakturaDosla = null;
									}
								}
								//pokud jde o nově vytvořenou příjemku bez vazeb snaž se ji smazat
								if (ps.IsNew)
								{
									ps.Delete();
								}
							}
						}
					}
				}

				//při změně nebo odpojení příjemky vynuluj pole v produktu eventuelně pokud žádný takový produkt není v příjemce a jde o netransakční systém smaž existující řádek na příjemce.
				if (e.PropertyName == "Prijemka")
				{
					if (data?.Prijemka == null)
					{
						// The receipt was removed. Movements are matched by invoice, product and
						// quantity, and also by the exact movement in PrijatoRadek when that is
						// set. A failure on any movement sets e.Error instead of throwing.
						var puvodniObjekt = e.OldValue as Prijemka;
						if (puvodniObjekt != null)
						{
							var ps = puvodniObjekt; var pohyby = new List<PohybProduktu>();
							// This full list is replaced in either mode below; if Nastaveni is
							// null, neither mode runs and nothing is released.
							pohyby = ps.PohybyProduktu.ToList();
							if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
							{
								if (data.PrijatoRadek != null)
								{
									pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == data.Faktura && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi && data.PrijatoRadek == x.This).ToList();
								}
								else
								{
									pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == data.Faktura && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
								}

								if (pohyby.Any())
								{
									foreach (var polozka in pohyby)
									{
										try
										{
											polozka.FakturaDosla = null;
											polozka.ParovaciKlic = null;
											polozka.VyfakturovanoRadek = null;
										}
										catch (Exception ex)
										{ e.Error = "Neni zablokována příjemka"; }
									}
								}
								if (ps.FakturaDosla != null)
								{ ps.FakturaDosla = null; }
								// Per-movement mode falls back to the invoice number as the key;
								// whole-receipt mode below clears it.
								if (data.Faktura != null)
								{ data.ParovaciKlic = data.Faktura?.Cislo.ToString(); }
								data.PrijatoRadek = null;
								//pokud jde o nově vytvořenou příjemku bez vazeb snaž se ji smazat
								if (ps.IsNew)
								{
									ps.Delete();
								}
							}

							if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == false)
							{
								if (data.PrijatoRadek != null)
								{
									pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == data.Faktura && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi && data.PrijatoRadek == x.This).ToList();
								}
								else
								{
									pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == data.Faktura && x.Produkt == data.Produkt && x.Mnozstvi == data.Mnozstvi).ToList();
								}

								// Whole-receipt mode widens to every movement of the receipt tied
								// to this invoice when the exact match finds none.
								if (!pohyby.Any())
								{
									pohyby = ps.PohybyProduktu.Where(x => x.FakturaDosla == data.Faktura).ToList();
								}

								if (pohyby.Any())
								{
									foreach (var polozka in pohyby)
									{
										try
										{
											polozka.FakturaDosla = null;
											polozka.ParovaciKlic = null;
											polozka.VyfakturovanoRadek = null;
										}
										catch (Exception ex)
										{ e.Error = "Neni zablokována příjemka"; }
									}
								}
								if (ps.FakturaDosla != null)
								{ ps.FakturaDosla = null; }
								data.ParovaciKlic = null;
								data.PrijatoRadek = null;
							}
						}
					}
				}

				//propojení v příjatm řádku s tímto lajnem
				if (e.PropertyName == "PrijatoRadek")
				{
					//při nastavování vazby odvaž případný detailní protějšek
					if (data.PrijatoRadek == null)
					{
						// Clearing the paired movement unlinks it from this line and the invoice,
						// and revalidates its document. It also drops the receipt link and resets
						// the key by mode.
						if (e.OldValue is PohybProduktu)
						{
							PohybProduktu pohyb = (PohybProduktu)e.OldValue;
							pohyb.VyfakturovanoRadek = null;
							pohyb.FakturaDosla = null;
							if (pohyb.Doklad != null)
							{
								pohyb.Doklad.ForceObjectValidation();
							}
						}
						//při nastavění pole na null odpoj dalšího párovacího kolegu 
						if (data.Prijemka != null)
						{ data.Prijemka = null; }
						if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == false)
						{
							data.ParovaciKlic = null;
						}
						else { data.ParovaciKlic = data.Faktura?.Cislo.ToString(); }
					}
					else
					{
						//tvrdě nastav detailního kolegu
						if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
						{
							//nastaví se pouze pokud jde o řádek s pow avázaný na příjemku, ten co není, je to asi chyba
							try
							{
								// A movement is linked back to this line only if it belongs to a
								// document; an exception while setting it becomes e.Error.
								if (data.PrijatoRadek.Doklad != null)
								{
									data.PrijatoRadek.VyfakturovanoRadek = data;
									data.PrijatoRadek.FakturaDosla = data.Faktura;
									if (data.PrijatoRadek.Doklad != null)
									{
										data.PrijatoRadek.Doklad.ForceObjectValidation();
									}
								}
							}
							catch (Exception ex)
							{ e.Error = "Neni zablokována příjemka"; }
						}
					}
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.AfterValidation)
			{
				//Pokud je na středisu a činnosti povinná vazba, načíst jí a ověřit

				if (data.Stredisko != null && data.Cinnost != null && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
				{
					// With mandatory activity on, a centre and activity pair missing from
					// VazbaStrediskoCinnost fails validation, and the message shows both codes.
					if (!DataSpace.Session.Query<VazbaStrediskoCinnost>().Any(x => x.Stredisko.Oid == data.Stredisko.Oid && x.Cinnost.Oid == data.Cinnost.Oid))
					{
						e.Error = string.Format("Nepřípustná vazba středisko={0} činnost={1}", data.Stredisko.Kod, data.Cinnost.Kod);
					}
				}
			}
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				// A new collection is built on each read. Besides every name OnChanged tests, it
				// lists Ucet, Stredisko and Cinnost, which OnChanged handles only through the
				// shared invoice revalidation.
				return new Collection<string>
				{
				  "Produkt",
				  "Mnozstvi",
				  "Sleva",
				  "Sleva2",
				  "Zakazka",
				  "Cena",
				  "Castka",
				  "SkupinaDPH",
				  "Faktura",
				  "Prijemka",
				  "Ucet",
				  "Stredisko",
				  "Cinnost",
				  "PrijatoRadek"
				};
			}
		}
	}
}
