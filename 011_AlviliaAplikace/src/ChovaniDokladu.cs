/*
 * Handles document records in the application: it maps child rows to their owning document,
 * pre-fills new documents from the form they were opened from, hides some member paths, offers the
 * concrete document types that can be created, picks a default print report and narrows the lookup
 * lists for several members. The static ImportDokladu entry point picks an import template for the
 * document's subject and type and calls LoadData. LoadData asks for a file and turns XML, CSV,
 * Excel or ISDOC content into ImportedProduct rows, using the column-resolving and culture-aware
 * parsing helpers further down. ImportDokladu then matches each row to a Produkt and appends
 * receipt movements, order requests or offer lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Core;
using System.Xml.Linq;
using System.IO;
using Alvilia.Aplikace.Forms;
using System.Reflection;
using DevExpress.Spreadsheet;
using Alvilia.Komunikace.Core;
using System.Net.Http;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Behaviour attached to Doklad through the AXProxy attribute; each override either adds
	/// document-specific handling or passes straight to ChovaniDatVAplikaci.
	/// </summary>
	[AXProxy(typeof(Doklad))]
	public class ChovaniDokladu : ChovaniDatVAplikaci
	{
		/// <summary>
		/// For product movements, product requests and work movements the key of the owning
		/// document is returned instead of the row's own key. A missing or zero Doklad.Oid falls
		/// back to the base key.
		/// </summary>
		public override object DejKlicObjektu(IAXDataDescription data)
		{
			if (typeof(PohybProduktu).IsAssignableFrom(data.DataType) ||
				typeof(PozadavekNaProdukt).IsAssignableFrom(data.DataType) ||
				typeof(PohybPrace).IsAssignableFrom(data.DataType))
			{
				// The trailing true argument is passed as the framework expects; a value of 0
				// means no document is linked.
				var value = data.GetValue<int>("Doklad.Oid", 0, true);

				if (value != 0)
				{
					return value;
				}
			}

			return base.DejKlicObjektu(data);
		}

		public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
		{
			return base.DejTypDatDosazitelnych(zPrvku);
		}

		/// <summary>
		/// Pre-fills only new documents, before the base handling runs. The order, subject and
		/// branch objects come from the originating form's session, so GetDataObject re-reads each
		/// one in the document's own session before it is assigned.
		/// </summary>
		public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
		{
			if (data is Doklad doklad && doklad.IsNew)
			{
				// An order focused in a FormDoklad supplies both the order and the subject; Oid >
				// 0 skips orders that are still unsaved.
				var zakazka = (veFormu as FormDoklad)?.FocusedDataObject as Zakazka;
				if (zakazka != null && zakazka.Oid > 0)
				{
					doklad.Zakazka = zakazka.GetDataObject(data.Session) as Zakazka;

					// For a warranty repair the external service becomes the subject; every other
					// order uses its customer. Either one may be null, and then the subject
					// becomes null.
					if (zakazka is ServisniZakazka sz && sz.ZarucniOprava)
					{
						doklad.Subjekt = sz.ExterniServis?.GetDataObject(data.Session) as Subjekt;
					}
					else
					{
						doklad.Subjekt = zakazka.Odberatel?.GetDataObject(data.Session) as Subjekt;
					}
				}
			}

			// A subject focused in a FormKarta is copied as well; this step runs after the order
			// step, so when both apply it sets the subject last.
			if (data is Doklad doklad2 && doklad2.IsNew)
			{
				var subjekt = (veFormu as FormKarta)?.FocusedDataObject as Subjekt;
				if (subjekt != null && subjekt.Oid > 0)
				{
					doklad2.Subjekt = subjekt.GetDataObject(data.Session) as Subjekt;
				}
			}

			base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
		}

		/// <summary>
		/// Extends the base list with order number, series, accounting year and GUID timestamps, so
		/// these member paths are hidden for documents.
		/// </summary>
		public override List<string> DejSkryteCleny()
		{
			var skryte = base.DejSkryteCleny();

			skryte.Add("Zakazka.Cislo");
			skryte.Add("Rada.UcetniRok.Rok");
			skryte.Add("Rada.Rada");
			skryte.Add("GUID.DatumPoslZmeny");
			skryte.Add("GUID.DatumZalozeni");

			return skryte;
		}

		/// <summary>
		/// The list is offered only when the behaviour's DataType is exactly Doklad; a concrete
		/// subtype gets the base list.
		/// </summary>
		public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
		{
			if (DataType == typeof(Doklad))
			{
				return new List<Type>
				{
					typeof(ObjednavkaDosla),
					typeof(ObjednavkaVystavena),
					typeof(Prijemka),
					typeof(DodaciList),
					typeof(Vydejka),
					typeof(Prevodka),
					typeof(FakturaVystavena),
					typeof(ZalohaVystavena),
					typeof(ZalohaDosla),
					typeof(PokladniDoklad),
					typeof(BankovniDoklad),
					typeof(PrikazKUhrade),
					typeof(Nabidka)
				};
			}

			return base.DejTypyDatZalozitelnych(zPrvku);
		}

		/// <summary>
		/// Default report priority for any Doklad type: the template's receipt report for a
		/// DodaciList of type Prodejka; then a report assigned to the subject for this document
		/// type; then one assigned to the subject's legal entity; and last the template's document
		/// report, which may be null.
		/// </summary>
		public override string DejVychoziSestavu(IAXDataDescription proData, string nazev = null)
		{
			if (proData != null)
			{
				if (typeof(Doklad).IsAssignableFrom(proData.DataType))
				{
					// Key of the document's data-type record, used to match
					// ReportSubjektu.TypObjektu in both subject lookups.
					var klictypu = SupervisorKlasikCore.DejKlicDataInfa(proData.DataType);

					// A missing Typ reads as Dodací_list, so only an explicit Prodejka takes this
					// branch.
					if (proData.DataType == typeof(DodaciList) && proData.GetValue<TypDodacihoListuEnum>("Typ", TypDodacihoListuEnum.Dodací_list, true) == TypDodacihoListuEnum.Prodejka)
					{
						var sestavaProdejky = proData.GetValue<string>("Sablona.ReportProdejky.Nazev", null, true);
						if (sestavaProdejky != null)
						{
							return sestavaProdejky;
						}
					}

					var klicsubjektu = proData.GetValue<int>("Subjekt.Oid", 0, true);
					if (klicsubjektu != 0)
					{
						// Each lookup opens its own session from SupervisorCore and disposes it
						// once the report name has been read.
						using (var session = SupervisorCore.GetSession())
						{
							var s = session.Query<ReportSubjektu>().Where(x => x.Subjekt.Oid == klicsubjektu && x.TypObjektu.Oid == klictypu).Select(x => x.Report.Nazev).FirstOrDefault();
							if (s != null)
							{
								return s;
							}
						}
					}

					// The same query is repeated for the legal entity behind the subject, so a
					// branch can inherit its parent's report.
					klicsubjektu = proData.GetValue<int>("Subjekt.PravniSubjekt.Oid", 0, true);
					if (klicsubjektu != 0)
					{
						using (var session = SupervisorCore.GetSession())
						{
							var s = session.Query<ReportSubjektu>().Where(x => x.Subjekt.Oid == klicsubjektu && x.TypObjektu.Oid == klictypu).Select(x => x.Report.Nazev).FirstOrDefault();
							if (s != null)
							{
								return s;
							}
						}
					}

					return proData.GetValue<string>("Sablona.ReportDokladu.Nazev", null, true);
				}
			}

			return base.DejVychoziSestavu(proData, nazev);
		}

		public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
		{
			return base.KamSkocit(data, clen, vPrvku);
		}

		/// <summary>
		/// The base setup runs first; each matching member below then replaces or extends
		/// info.Criteria and the other lookup settings.
		/// </summary>
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			base.NastavHledacek(info, zPrvku, jakoClen, data);

			// Footer and header notes are limited to notes for this document's type and of the
			// matching kind.
			if (jakoClen == "PoznamkaZapati" && data is Doklad dokladPoz)
			{
				info.Criteria = new BinaryOperator("TypDokladu.Oid", dokladPoz.DataInfo.Oid) & new BinaryOperator("DruhPoznamky", DruhPoznamkyVDokladuEnum.Zápatí);
			}

			if (jakoClen == "PoznamkaZahlavi" && data is Doklad dokladPoz2)
			{
				info.Criteria = new BinaryOperator("TypDokladu.Oid", dokladPoz2.DataInfo.Oid) & new BinaryOperator("DruhPoznamky", DruhPoznamkyVDokladuEnum.Záhlaví);
			}

			// Transport types are limited to the chosen delivery method; with no delivery method
			// the base criteria stay.
			if (jakoClen == "TypPrepravy")
			{
				if (data is Doklad doklad && doklad.ZpusobDodani != null)
				{
					info.Criteria = new BinaryOperator("ZpusobDodani.Oid", doklad.ZpusobDodani.Oid);
				}
			}

			// Sales documents list customers, purchase documents list suppliers; in both cases any
			// subject whose data type is not Osoba is also allowed through the OR.
			if (jakoClen == "Subjekt")
			{
				var osobaDataInfo = SupervisorKlasikCore.DejKlicDataInfa(typeof(Osoba));

				if (data is ObjednavkaDosla || data is DodaciList || data is FakturaVystavena || data is Nabidka)
				{
					info.Criteria = new BinaryOperator("JeOdberatel", true);
					info.NazevFiltruHledacku = "Odběratelé";
					info.RychlyPristupKFiltruHledacku = true;

					// Result: JeOdberatel OR DataInfo.Oid != Osoba key.
					info.Criteria |= new BinaryOperator("DataInfo.Oid", osobaDataInfo, BinaryOperatorType.NotEqual);

					// For an incoming order with a line, the &= applies to the whole OR above, so
					// only the line's places stay. If the line has no places, the filter stays
					// unchanged.
					if (data is ObjednavkaDosla objednavkaDosla && objednavkaDosla.Linka != null)
					{
						var filteredSubjektIds = objednavkaDosla.Linka.Mista
							.Select(x => x.Misto.Oid)
							.ToArray();
						if (filteredSubjektIds.Any())
						{
							info.Criteria &= new InOperator("Oid", filteredSubjektIds);
						}
					}
				}

				else if (data is ObjednavkaVystavena || data is Prijemka)
				{
					info.Criteria = new BinaryOperator("JeDodavatel", true);
					info.NazevFiltruHledacku = "Dodavatelé";
					info.RychlyPristupKFiltruHledacku = true;

					info.Criteria |= new BinaryOperator("DataInfo.Oid", osobaDataInfo, BinaryOperatorType.NotEqual);
				}

				// Sorting is set for every document type: data-type order first, then display
				// text.
				info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[]
				{
					Tuple.Create("DataInfo.Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.None),
					Tuple.Create("ThisString", AXLookupInfoBase.LookupInfoSortingTypeEnum.None)
				};
			}

			// Picks the contact/branch links for the document's subject. For a firm: links where
			// it is the parent, except those whose child is a branch. For a branch: links where it
			// is either side. For any other subject: links with the subject on both sides.
			if (jakoClen == "ProvozovnaKontaktniOsoba")
			{
				if (data is Doklad doklad && doklad.Subjekt != null)
				{
					var p = doklad.Subjekt;

					if (p is Firma)
					{
						var pobockaDataInfo = SupervisorKlasikCore.DejKlicDataInfa(typeof(Pobocka));
						info.Criteria = new BinaryOperator("Nadsubjekt.Oid", p.Oid);
						info.Criteria &= new BinaryOperator("Podsubjekt.GUID.DataInfo.Oid", pobockaDataInfo, BinaryOperatorType.NotEqual);
					}
					else if (p is Pobocka)
					{
						info.Criteria = new BinaryOperator("Nadsubjekt.Oid", p.Oid);
						info.Criteria |= new BinaryOperator("Podsubjekt.Oid", p.Oid);
					}
					else
					{
						info.Criteria = new BinaryOperator("Podsubjekt.Oid", p.Oid);
						info.Criteria &= new BinaryOperator("Nadsubjekt.Oid", p.Oid);
					}
				}
			}
		}

		public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
		{
			base.OdskocZDat(data, jakodClen, dat, zPrvku);
		}

		/// <summary>
		/// When a Subjekt is chosen for ProvozovnaKontaktniOsoba, its default link is stored in its
		/// place, read in the document's session. With no default link the base result is used.
		/// </summary>
		public override object UrciVyhledanouHodnotu(object hodnota, string jakoClen, IAXDataDescription Dat)
		{
			if (jakoClen == "ProvozovnaKontaktniOsoba" && Dat is Doklad doklad)
			{
				if (hodnota is Subjekt subjekt)
				{
					var provozovna = subjekt.VychoziVazba;
					if (provozovna != null)
					{
						return provozovna.GetDataObject(doklad.Session) as VazbaOsoby;
					}
				}
			}

			return base.UrciVyhledanouHodnotu(hodnota, jakoClen, Dat);
		}


		/// <summary>
		/// Imports lines into a receipt, incoming order or offer from a file chosen by the user.
		/// Returns true once a usable template was found and rows were processed. Returns false
		/// when no template exists or doklad is null. Exceptions from LoadData, parsing or product
		/// saving propagate after the finally block has run.
		/// </summary>
		public static bool ImportDokladu(Doklad doklad)
		{
			bool impDoklad = false;

			// Only fills the wait-window text; other document types leave it empty.
			string dokladNazev = string.Empty;
			if (doklad is ObjednavkaDosla) dokladNazev = "objednávku";
			if (doklad is Prijemka) dokladNazev = "příjemku";
			if (doklad is Nabidka) dokladNazev = "nabídku";
			if (doklad != null)
			{
				// Change events on the movement collection stay suspended during the whole import,
				// and the finally block resumes them even when an exception is thrown.
				doklad.PohybyProduktu.SuspendChangedEvents();
				try
				{

					SablonaImportuPrijmuDat sablonaImportuPrijmu = null;

					if (doklad.Subjekt != null)
					{
						// A template bound to the document's subject and its exact data type is
						// preferred.
						sablonaImportuPrijmu = doklad.DatovyProstor.Query<SablonaImportuPrijmuDat>().FirstOrDefault(x => x.Subjekt != null && x.Subjekt.Oid == doklad.Subjekt.Oid && x.TypDokladu == SupervisorKlasikCore.DejDataInfo(doklad.GetType(), doklad.DatovyProstor.Session));
					}

					if (sablonaImportuPrijmu == null)
					{
						// Fallback: a template with no subject for the same document type.
						sablonaImportuPrijmu = doklad.DatovyProstor.Query<SablonaImportuPrijmuDat>().FirstOrDefault(x => x.Subjekt == null && x.TypDokladu == SupervisorKlasikCore.DejDataInfo(doklad.GetType(), doklad.DatovyProstor.Session));
					}

					// Both the pairing field and the quantity field must be set; otherwise the
					// template counts as unusable and the "no template" message is shown.
					if (sablonaImportuPrijmu != null && !string.IsNullOrWhiteSpace(sablonaImportuPrijmu.ParovaciPole) && !string.IsNullOrWhiteSpace(sablonaImportuPrijmu.PoleMnozstvi))
					{
						// The file dialog opens before the wait window; a cancelled dialog gives
						// an empty list, so no lines are added.
						var importedProducts = LoadData(sablonaImportuPrijmu);
						SupervisorCore.ShowWaitWindow("načítám " + dokladNazev + " z importního souboru ...");

						// Distinct keys from all rows limit the product query to candidates only.
						var keys = importedProducts.Select(x => x.Key).Distinct().ToList();
						Dictionary<string, Produkt> dictionary;
						List<ImportedProduct> notImportedProducts;
						// Products are indexed by the field named in TypParovani; an unrecognised
						// value falls back to EAN. ToDictionary throws if two matching products
						// share the same value.
						switch (sablonaImportuPrijmu.TypParovani)
						{
							default:
							case TypParovaniProduktuEnum.EAN:
								dictionary = doklad.DatovyProstor.Query<Produkt>().Where(x => keys.Contains(x.EAN)).ToDictionary(x => x.EAN);
								break;
							case TypParovaniProduktuEnum.Kód:
								dictionary = doklad.DatovyProstor.Query<Produkt>().Where(x => keys.Contains(x.Kod)).ToDictionary(x => x.Kod);
								break;
							case TypParovaniProduktuEnum.Dodavatelský_kód:
								dictionary = doklad.DatovyProstor.Query<Produkt>().Where(x => keys.Contains(x.KodDodavatele)).ToDictionary(x => x.KodDodavatele);
								break;
							case TypParovaniProduktuEnum.Kód_výrobce:
								dictionary = doklad.DatovyProstor.Query<Produkt>().Where(x => keys.Contains(x.KodVyrobce)).ToDictionary(x => x.KodVyrobce);
								break;
							case TypParovaniProduktuEnum.Nazev:
								dictionary = doklad.DatovyProstor.Query<Produkt>().Where(x => keys.Contains(x.Nazev)).ToDictionary(x => x.Nazev);
								break;
						}
						notImportedProducts = new List<ImportedProduct>();

						foreach (var product in importedProducts)
						{
							// Rows with a blank key are collected for the message shown after the
							// loop and get no line.
							if (string.IsNullOrWhiteSpace(product.Key))
							{
								notImportedProducts.Add(product);
								continue;
							}

							if (!dictionary.TryGetValue(product.Key, out Produkt produkt))
							{
								// Without ZakladatProdukt an unmatched row still gets a line, but
								// with no product.
								if (sablonaImportuPrijmu.ZakladatProdukt)
								{
									// The new product is saved in its own data space and then
									// fetched by Oid into the document's session, so the line
									// refers to an object from that session.
									using (var prostor = new DatovyProstor<Produkt>())
									{
										var newProdukt = new Produkt(prostor);
										// The key goes into the field used for matching; Kod is
										// then set from ProduktPodle on the following lines.
										if (sablonaImportuPrijmu.TypParovani == TypParovaniProduktuEnum.EAN)
											newProdukt.EAN = product.Key;
										if (sablonaImportuPrijmu.TypParovani == TypParovaniProduktuEnum.Kód)
											newProdukt.Kod = product.Key;
										if (sablonaImportuPrijmu.TypParovani == TypParovaniProduktuEnum.Dodavatelský_kód)
											newProdukt.KodDodavatele = product.Key;

										newProdukt.Kod = product.ProduktPodle;
										newProdukt.Nazev = product.Nazev;
										newProdukt.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
										newProdukt.MS = sablonaImportuPrijmu?.MS.GetDataObject(prostor.Session) as MaterialovaSkupina;
										// The unit is the first Jednotka with code "ks"; null if
										// none exists.
										newProdukt.Jednotka = prostor.Query<Jednotka>().FirstOrDefault(x => x.Kod == "ks");

										// A failed save throws the space's exception, or a generic
										// one naming the product code.
										if (!prostor.Save(true))
										{
											throw prostor.Exception ?? new Exception($"Nepodařilo se uložit produkt {newProdukt.Kod}");
										}
										produkt = doklad.Session.GetObjectByKey<Produkt>(newProdukt.Oid);
									}
								}
							}
							if (doklad is Prijemka)
							{
								// Receipt line: the movement is added to the document's
								// collection, then filled. The price goes to CenaVynos and the EAN
								// to the barcode.
								var pohybProduktu = new PohybProduktu(doklad.DatovyProstor.Session);
								doklad.PohybyProduktu.Add(pohybProduktu);
								pohybProduktu.Produkt = produkt;
								pohybProduktu.Mnozstvi = product.Mnozstvi;
								pohybProduktu.CenaVynos = product.Cena;
								pohybProduktu.Sleva = product.Sleva;
								pohybProduktu.Poznamka = product.Poznamka;
								pohybProduktu.CarovyKod = product.Ean;
								pohybProduktu.Text1 = product.Nazev;
							}
							else if (doklad is ObjednavkaDosla)
							{
								// Order number and cost centre come from the row when they match
								// an existing record; otherwise they fall back to the document's
								// own. Only Excel import fills these two fields.
								Zakazka zakazka = null;
								Stredisko stredisko = null;

								if (!string.IsNullOrWhiteSpace(product.Zakazka))
								{
									// Orders are matched by their number converted to text,
									// compared exactly with the row value.
									var zakazkaFromList = doklad.DatovyProstor.Query<Zakazka>().FirstOrDefault(x => x.Cislo.ToString() == product.Zakazka);
									if (zakazkaFromList != null)
									{
										zakazka = zakazkaFromList;
									}
									else
									{
										zakazka = doklad.Zakazka;
									}
								}
								else
								{
									zakazka = doklad.Zakazka;
								}

								if (!string.IsNullOrWhiteSpace(product.Stredisko))
								{
									var strediskoFromList = doklad.DatovyProstor.Query<Stredisko>().FirstOrDefault(x => x.Kod == product.Stredisko);
									if (strediskoFromList != null)
									{
										stredisko = strediskoFromList;
									}
									else
									{
										stredisko = doklad.Stredisko;
									}
								}
								else
								{
									stredisko = doklad.Stredisko;
								}

								var pozadavekNaProdukt = new PozadavekNaProdukt(doklad.DatovyProstor.Session);
								doklad.PozadavkyNaProdukt.Add(pozadavekNaProdukt);
								pozadavekNaProdukt.Produkt = produkt;
								pozadavekNaProdukt.PotvrzeneMnozstvi = product.Mnozstvi;
								pozadavekNaProdukt.CenaNaklad = product.Cena;
								pozadavekNaProdukt.Sleva = product.Sleva;
								pozadavekNaProdukt.Poznamka = product.Poznamka;
								pozadavekNaProdukt.CarovyKod = product.Ean;
								pozadavekNaProdukt.Text1 = product.Nazev;
								pozadavekNaProdukt.Datum = product.TerminDodani;
								pozadavekNaProdukt.Zakazka = zakazka;
								pozadavekNaProdukt.Stredisko = stredisko;
							}
							else if (doklad is Nabidka nabidka)
							{
								// Offer line: the date is copied only when a delivery date was
								// read. DateTime.MinValue is the default left by formats or
								// columns that do not supply one.
								var radekNabidky = new RadekNabidky(doklad.Session);
								nabidka.Radky.Add(radekNabidky);

								radekNabidky.Produkt = produkt;
								radekNabidky.Mnozstvi = product.Mnozstvi;
								radekNabidky.Cena = product.Cena;
								radekNabidky.Sleva = product.Sleva;
								radekNabidky.Poznamka = product.Poznamka;
								radekNabidky.Text1 = product.Nazev;
								if (product.TerminDodani != DateTime.MinValue)
								{
									radekNabidky.DatumDo = product.TerminDodani;
								}
							}
						}

						// Only blank-key rows are listed here; rows whose key matched no product
						// are not reported.
						if (notImportedProducts.Any())
						{
							string notImportedMessage = "Následující produkty nebyly importovány, protože nemají vyplněný klíč (EAN / Kód / Kód dodavatele):\n\n";
							foreach (var notImported in notImportedProducts)
							{
								notImportedMessage += $"• {notImported.Nazev} (Množství: {notImported.Mnozstvi}, Cena: {notImported.Cena:N2})\n";
							}
							SupervisorCore.ShowDialogMessage(notImportedMessage);
						}


						// Covers every request on the document, not just the imported ones. If all
						// share a single order number, including a shared null, it is copied to
						// the header; with two or more distinct values the header stays unchanged.
						// The same applies to cost centres below.
						var zakazky = doklad.PozadavkyNaProdukt.Select(r => r.Zakazka).Distinct().ToList();
						if (zakazky.Count == 1)
						{
							doklad.Zakazka = zakazky.FirstOrDefault();
						}

						var strediska = doklad.PozadavkyNaProdukt.Select(r => r.Stredisko).Distinct().ToList();
						if (strediska.Count == 1)
						{
							doklad.Stredisko = strediska.FirstOrDefault();
						}

						impDoklad = true;
					}
					else
					{
						SupervisorCore.ShowDialogMessage("Nenalezena vhodná šablona pro import");
						impDoklad = false;
					}
				}
				finally
				{
					SupervisorCore.HideWaitForm();
					doklad.PohybyProduktu.ResumeChangedEvents();
				}
			}
			return impDoklad;
		}

		/// <summary>
		/// Shows a file dialog and reads the chosen file by the template's TypSouboru, an unknown
		/// type being read as XML. Returns an empty list on cancel. A confirmed file that yields no
		/// rows throws AXValidationException.
		/// </summary>
		private static List<ImportedProduct> LoadData(SablonaImportuPrijmuDat sablona)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				var importedProducts = new List<ImportedProduct>();

				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					// Culture for numbers and dates comes from the template's Lokalizace, falling
					// back to the current culture.
					var culture = ResolveImportCulture(sablona?.Lokalizace);

					switch (sablona.TypSouboru)
					{
						default:
						case TypSouboruImportuEnum.Xml:
							XElement xDoc = XElement.Load(openFileDialog.FileName);
							// Every Product element anywhere in the XML is one row; template
							// fields name the child values to read, while EAN is always read from
							// an element named EAN.
							foreach (var item in xDoc.Descendants("Product"))
							{
								var product = new ImportedProduct();
								product.Key = item.GetValue<string>(sablona.ParovaciPole);
								product.Ean = item.GetValue<string>("EAN");
								product.Kod = null;                         // Přednastav nulu 
								product.KodDodavatele = null;               // Přednastav nulu
								if (!string.IsNullOrWhiteSpace(sablona.Nazev))
								{
									product.Nazev = item.GetValue<string>(sablona.Nazev);
								}
								if (!string.IsNullOrWhiteSpace(sablona.PoleMnozstvi))
								{
									product.Mnozstvi = ParseDoubleValue(item.GetValue<string>(sablona.PoleMnozstvi),culture);
								}

								if (!string.IsNullOrWhiteSpace(sablona.PoleCena))
								{
									product.Cena = ParseDecimalValue(item.GetValue<string>(sablona.PoleCena), culture);
								}
								if (!string.IsNullOrWhiteSpace(sablona.PoleSleva))
								{
									product.Sleva = ParseFloatValue(item.GetValue<string>(sablona.PoleSleva), culture);
								}
								if (!string.IsNullOrWhiteSpace(sablona.PolePoznamka))
								{
									product.Poznamka = item.GetValue<string>(sablona.PolePoznamka);
								}
								if (!string.IsNullOrWhiteSpace(sablona.ProduktPodle))
								{
									product.ProduktPodle = item.GetValue<string>(sablona.ProduktPodle);
								}
								if (!string.IsNullOrWhiteSpace(sablona.PoleTerminDodani))
								{
									product.TerminDodani = ParseDateTimeValue(item.GetValue<string>(sablona.PoleTerminDodani), culture);
								}

								importedProducts.Add(product);
							}
							break;
						case TypSouboruImportuEnum.Csv:
							IEnumerable<string> textRows;

							if (string.IsNullOrWhiteSpace(sablona.Kodovani))
							{
								textRows = File.ReadAllLines(openFileDialog.FileName);
							}
							else
							{
								var encoding = Encoding.GetEncoding(sablona.Kodovani);
								textRows = File.ReadAllLines(openFileDialog.FileName, encoding);
							}

							// RowNumber is the 1-based physical line: with PreskocitUdaju = 2 the
							// first data line has index 0 and reports as row 3.
							var rowsCsv = textRows.Skip(sablona.PreskocitUdaju).Select((text, index) => new
							{
								Text = text,
								RowNumber = sablona.PreskocitUdaju + index + 1
							});
							// CSV template fields hold 1-based column numbers; pairing and
							// quantity are required, the rest return -1 when unset and are
							// skipped.
							var keyCsvColumnIndex = ResolveCsvColumnIndex(sablona.ParovaciPole, "párovací pole", true);
							var mnozstviCsvColumnIndex = ResolveCsvColumnIndex(sablona.PoleMnozstvi, "množství", true);
							var nazevCsvColumnIndex = ResolveCsvColumnIndex(sablona.Nazev, "název", false);
							var cenaCsvColumnIndex = ResolveCsvColumnIndex(sablona.PoleCena, "cena", false);
							var slevaCsvColumnIndex = ResolveCsvColumnIndex(sablona.PoleSleva, "sleva", false);
							var poznamkaCsvColumnIndex = ResolveCsvColumnIndex(sablona.PolePoznamka, "poznámka", false);
							var produktPodleCsvColumnIndex = ResolveCsvColumnIndex(sablona.ProduktPodle, "produkt podle", false);
							var terminDodaniCsvColumnIndex = ResolveCsvColumnIndex(sablona.PoleTerminDodani, "termín dodání", false);
							foreach (var row in rowsCsv)
							{
								// Columns come from a plain split on semicolons.
								var columns = row.Text.Split(';');
								var product = new ImportedProduct();
								// GetCsvValue reports the line number and field name when a row
								// has too few columns.
								product.Key = GetCsvValue(columns, keyCsvColumnIndex, row.RowNumber, "párovací pole");
								product.Ean = null;                         // Přednastav nulu 
								product.Kod = null;                         // Přednastav nulu 
								product.KodDodavatele = null;               // Přednastav nulu
								product.Mnozstvi = ParseDoubleValue(GetCsvValue(columns, mnozstviCsvColumnIndex, row.RowNumber, "množství"), culture);
								if (nazevCsvColumnIndex >= 0)
								{
									product.Nazev = GetCsvValue(columns, nazevCsvColumnIndex, row.RowNumber, "název");
								}
								if (cenaCsvColumnIndex >= 0)
								{
									product.Cena = ParseDecimalValue(GetCsvValue(columns, cenaCsvColumnIndex, row.RowNumber, "cena"), culture);
								}
								if (slevaCsvColumnIndex >= 0)
								{
									product.Sleva = ParseFloatValue(GetCsvValue(columns, slevaCsvColumnIndex, row.RowNumber, "sleva"), culture);
								}
								if (poznamkaCsvColumnIndex >= 0)
								{
									product.Poznamka = GetCsvValue(columns, poznamkaCsvColumnIndex, row.RowNumber, "poznámka");
								}
								if (produktPodleCsvColumnIndex >= 0)
								{
									product.ProduktPodle = GetCsvValue(columns, produktPodleCsvColumnIndex, row.RowNumber, "produkt podle");
								}
								if (terminDodaniCsvColumnIndex >= 0)
								{
									product.TerminDodani = ParseDateTimeValue(GetCsvValue(columns, terminDodaniCsvColumnIndex, row.RowNumber, "termín dodání"), culture);
								}

								importedProducts.Add(product);
							}
							break;
						case TypSouboruImportuEnum.Excel:
							// Only the first worksheet is read; the first row must hold the
							// headers.
							Workbook workbook = new Workbook();
							workbook.LoadDocument(openFileDialog.FileName);
							if (workbook.Worksheets.Count == 0)
							{
								throw new AXValidationException("Excelový soubor neobsahuje žádný list.");
							}
							var worksheet = workbook.Worksheets[0];

							// Načtení hláviček (prvni řádek)
							var header = new List<string>();
							{
								// Header names are collected left to right and stop at the first
								// empty cell, so columns after a gap cannot be matched.
								int usedColumnCount = worksheet.GetUsedRange().ColumnCount;
								for (int col = 0; col < usedColumnCount; col++)
								{
									string cellValue = ((CellRange)worksheet.Cells[0, col]).Value.ToString().Trim();
									if (string.IsNullOrEmpty(cellValue))
										break;
									header.Add(cellValue);
								}
							}
							// Excel template fields hold header names; pairing and quantity are
							// required, the rest are optional.
							var keyExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.ParovaciPole, "párovací pole", true);
							var mnozstviExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleMnozstvi, "množství", true);
							var nazevExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.Nazev, "název", false);
							var cenaExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleCena, "cena", false);
							var slevaExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleSleva, "sleva", false);
							var poznamkaExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PolePoznamka, "poznámka", false);
							var produktPodleExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.ProduktPodle, "produkt podle", false);
							var zakazkaExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleZakazka, "zakázka", false);
							var strediskoExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleStredisko, "středisko", false);
							var terminDodaniExcelColumnIndex = ResolveExcelColumnIndex(header, sablona.PoleTerminDodani, "termín dodání", false);

							{
								int usedRowCount = worksheet.GetUsedRange().RowCount;
								// Načtení dat od datového řádku (předpokládá, že první řádek obsahuje hlavičky)
								for (int row = sablona.PreskocitUdaju; row < usedRowCount; row++)
								{
									var product = new ImportedProduct();
									product.Key = GetStringValue(((CellRange)worksheet.Cells[row, keyExcelColumnIndex]).Value);
									product.Ean = null;                         // Přednastav nulu
									product.Kod = null;                         // Přednastav nulu
									product.KodDodavatele = null;               // Přednastav nulu
									if (nazevExcelColumnIndex >= 0)
									{
										product.Nazev = GetStringValue(((CellRange)worksheet.Cells[row, nazevExcelColumnIndex]).Value);
									}
									// Quantity, price and discount are taken as the cells' numeric
									// values, not parsed from text.
									product.Mnozstvi = ((CellRange)worksheet.Cells[row, mnozstviExcelColumnIndex]).Value.NumericValue;
									if (cenaExcelColumnIndex >= 0)
									{
										product.Cena = Convert.ToDecimal(((CellRange)worksheet.Cells[row, cenaExcelColumnIndex]).Value.NumericValue);
									}
									if (slevaExcelColumnIndex >= 0)
									{
										product.Sleva = Convert.ToSingle(((CellRange)worksheet.Cells[row, slevaExcelColumnIndex]).Value.NumericValue);
									}
									if (poznamkaExcelColumnIndex >= 0)
									{
										product.Poznamka = GetStringValue(((CellRange)worksheet.Cells[row, poznamkaExcelColumnIndex]).Value);
									}
									if (produktPodleExcelColumnIndex >= 0)
									{
										product.ProduktPodle = GetStringValue(((CellRange)worksheet.Cells[row, produktPodleExcelColumnIndex]).Value);
									}
									if (zakazkaExcelColumnIndex >= 0)
									{
										product.Zakazka = GetStringValue(((CellRange)worksheet.Cells[row, zakazkaExcelColumnIndex]).Value);
									}
									if (strediskoExcelColumnIndex >= 0)
									{
										product.Stredisko = GetStringValue(((CellRange)worksheet.Cells[row, strediskoExcelColumnIndex]).Value);
									}
									if (terminDodaniExcelColumnIndex >= 0)
									{
										var terminDodaniCell = ((CellRange)worksheet.Cells[row, terminDodaniExcelColumnIndex]).Value;
										// Real date cells are used directly; anything else goes
										// through text parsing in the import culture.
										product.TerminDodani = terminDodaniCell.IsDateTime
											? terminDodaniCell.DateTimeValue
											: ParseDateTimeValue(GetStringValue(terminDodaniCell), culture);
									}

									importedProducts.Add(product);
								}
							}
							break;
						case TypSouboruImportuEnum.Isdoc:
							// An ISDOC invoice is read from the file; each invoice line becomes
							// one row.
							using (var stream = new FileStream(openFileDialog.FileName, FileMode.Open))
							{
								var invoice = Alvilia.Komunikace.Core.ISDOC.LoadInvoice(stream);
								foreach (var item in invoice.InvoiceLines)
								{
									var product = new ImportedProduct();
									// ParovaciPole chooses between the catalogue ID and the
									// seller's item ID as the key; any value other than
									// CatalogueItemIdentification uses the seller's ID.
									if (sablona.ParovaciPole == "CatalogueItemIdentification")
									{
										product.Key = item.Item?.CatalogueItemIdentification?.ID;
									}
									else
									{
										product.Key = item.Item?.SellersItemIdentification?.ID;
									}
									product.Ean = item.Item?.CatalogueItemIdentification?.ID;
									product.Kod = item.Item?.SellersItemIdentification?.ID;
									product.KodDodavatele = item.Item?.SellersItemIdentification?.ID;
									// For ISDOC the template fields only switch values on; their
									// content is not used as a path.
									if (!string.IsNullOrWhiteSpace(sablona.Nazev))
									{
										product.Nazev = item.Item?.Description;
									}
									if (!string.IsNullOrWhiteSpace(sablona.PoleMnozstvi))
									{
										product.Mnozstvi = (double)item.InvoicedQuantity.Value;
									}

									if (!string.IsNullOrWhiteSpace(sablona.PoleCena))
									{
										// A missing unit price becomes 0.
										product.Cena = (decimal)item.UnitPrice.GetValueOrDefault();
									}
									if (!string.IsNullOrWhiteSpace(sablona.ProduktPodle))
									{
										product.ProduktPodle = item.Item?.SellersItemIdentification?.ID;
									}

									importedProducts.Add(product);
								}
							}
							break;
					}

					if (importedProducts.Count == 0)
					{
						throw new AXValidationException("Importní soubor neobsahuje žádné datové řádky.");
					}
				}
				return importedProducts;
			}
		}

		/// <summary>
		/// Turns a 1-based column number into a zero-based index: "3" gives 2. Blank gives -1 if
		/// optional, else throws. Non-numbers, 0 and negatives throw.
		/// </summary>
		private static int ResolveCsvColumnIndex(string configuredColumn, string fieldName, bool required)
		{
			if (string.IsNullOrWhiteSpace(configuredColumn))
			{
				if (required)
				{
					throw new AXValidationException($"Šablona importu nemá nastavený sloupec pro pole „{fieldName}“.");
				}

				return -1;
			}

			if (!int.TryParse(configuredColumn, out var columnNumber) || columnNumber <= 0)
			{
				throw new AXValidationException($"Šablona importu má pro pole „{fieldName}“ neplatné číslo sloupce „{configuredColumn}“.");
			}

			return columnNumber - 1;
		}

		/// <summary>
		/// Reads one cell through AXIndexGuard, passing a label with row number and field name.
		/// </summary>
		private static string GetCsvValue(string[] columns, int columnIndex, int rowNumber, string fieldName)
		{
			return AXIndexGuard.Get(columns, columnIndex, $"Řádek {rowNumber} importního CSV pro pole „{fieldName}“");
		}

		/// <summary>
		/// Finds the first header equal to the trimmed template value, case-sensitive. Blank gives
		/// -1 if optional, else throws. A name not in the header always throws.
		/// </summary>
		private static int ResolveExcelColumnIndex(IReadOnlyList<string> header, string configuredColumn, string fieldName, bool required)
		{
			if (string.IsNullOrWhiteSpace(configuredColumn))
			{
				if (required)
				{
					throw new AXValidationException($"Šablona importu nemá nastavený sloupec pro pole „{fieldName}“.");
				}

				return -1;
			}

			var columnIndex = header.ToList().FindIndex(x => string.Equals(x, configuredColumn.Trim(), StringComparison.Ordinal));
			if (columnIndex < 0)
			{
				throw new AXValidationException($"Excelový soubor neobsahuje sloupec „{configuredColumn.Trim()}“ nastavený pro pole „{fieldName}“.");
			}

			return columnIndex;
		}

		/// <summary>
		/// Text form of a cell: text as is, numbers and booleans through ToString in the current
		/// culture, dates in round-trip "o" format. Empty or other cells give null.
		/// </summary>
		private static string GetStringValue(CellValue value)
		{
			if (value.IsText)
				return value.TextValue;

			if (value.IsNumeric)
				return value.NumericValue.ToString();

			if (value.IsBoolean)
				return value.BooleanValue.ToString();

			if (value.IsDateTime)
				return value.DateTimeValue.ToString("o");

			return null;
		}

		/// <summary>
		/// A blank or unknown culture name gives the current culture instead of an error.
		/// </summary>
		private static CultureInfo ResolveImportCulture(string localization)
		{
			if (string.IsNullOrWhiteSpace(localization))
			{
				return CultureInfo.CurrentCulture;
			}

			try
			{
				return CultureInfo.GetCultureInfo(localization.Trim());
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.CurrentCulture;
			}
		}

		/// <summary>
		/// Tries the import culture, then invariant culture, then invariant after turning commas
		/// into dots. Null is handled as empty, and a value that fails all three throws
		/// FormatException.
		/// </summary>
		private static double ParseDoubleValue(string value, CultureInfo culture)
		{
			if (double.TryParse(value, NumberStyles.Any, culture, out double result))
			{
				return result;
			}

			if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			if (double.TryParse((value ?? string.Empty).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			throw new FormatException($"Nepodařilo se převést hodnotu '{value}' na číslo (double).");
		}

		/// <summary>
		/// Same three-step parsing as ParseDoubleValue, for prices.
		/// </summary>
		private static decimal ParseDecimalValue(string value, CultureInfo culture)
		{
			if (decimal.TryParse(value, NumberStyles.Any, culture, out decimal result))
			{
				return result;
			}

			if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			if (decimal.TryParse((value ?? string.Empty).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			throw new FormatException($"Nepodařilo se převést hodnotu '{value}' na číslo (decimal).");
		}

		/// <summary>
		/// Same three-step parsing, for discounts.
		/// </summary>
		private static float ParseFloatValue(string value, CultureInfo culture)
		{
			if (float.TryParse(value, NumberStyles.Any, culture, out float result))
			{
				return result;
			}

			if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			if (float.TryParse((value ?? string.Empty).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			throw new FormatException($"Nepodařilo se převést hodnotu '{value}' na číslo (float).");
		}

		/// <summary>
		/// Tries the import culture, then invariant culture, which also reads the "o" strings from
		/// GetStringValue. A value that fails both throws.
		/// </summary>
		private static DateTime ParseDateTimeValue(string value, CultureInfo culture)
		{
			if (DateTime.TryParse(value, culture, DateTimeStyles.AllowWhiteSpaces, out DateTime result))
			{
				return result;
			}

			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
			{
				return result;
			}

			throw new FormatException($"Nepodařilo se převést hodnotu '{value}' na datum.");
		}


		/// <summary>
		/// One parsed import row; unread fields keep defaults (null, 0, or DateTime.MinValue for
		/// the date).
		/// </summary>
		private class ImportedProduct
		{
			/// <summary>
			/// Value matched against products using the template's TypParovani.
			/// </summary>
			public string Key { get; set; }
			public string Ean { get; set; }
			public string Kod { get; set; }
			public string KodDodavatele { get; set; }
			public string Nazev { get; set; }
			public double Mnozstvi { get; set; }
			public decimal Cena { get; set; }
			public float Sleva { get; set; }
			public string Poznamka { get; set; }
			/// <summary>
			/// Text used as the product code when a new product is created.
			/// </summary>
			public string ProduktPodle { get; set; }
			public string Stredisko { get; set; }
			public string Zakazka { get; set; }
			public DateTime TerminDodani { get; set; }
		}
	}

}
