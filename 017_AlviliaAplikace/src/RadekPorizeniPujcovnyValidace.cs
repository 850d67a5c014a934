/*
 * Keeps a purchase and transfer row for rental stock consistent whenever the framework reports a
 * change on it, and validates the row against its own type. When a row becomes editable, its
 * product and dates are copied to the header as defaults for later rows, and a receipt reached
 * through the transfer document is linked to it. On a data change the rule fills dependent fields:
 * the rental product from the goods product, series resets, default dates and prices taken from
 * other rows. It then has the header recalculate and re-derives Druh through dejDruh. On a
 * validity request it runs the checks chosen by Druh and leaves the first failing message in
 * e.Error.
 */
using System.Collections.ObjectModel;
using System.Linq;

using DevExpress.Xpo;

using Torravio.Framework;
namespace Alvilia.Aplikace
{
	[AXProxy(typeof(RadekPorizeniPujcovny))]
	public class RadekPorizeniPujcovnyValidace : AXDataRule<RadekPorizeniPujcovny>
	{
		public RadekPorizeniPujcovnyValidace(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		/// <summary>
		/// Central store codes are read from settings on every access. Validation compares them
		/// with the target store's Kod to forbid transfers into the central goods or rental store.
		/// </summary>
		string kodCentralniSkladZbozi { get { return SupervisorKlasikCore.Nastaveni.KodCentralniSkladZbozi; } }
		string kodCentralniSkladPujcovny { get { return SupervisorKlasikCore.Nastaveni.KodCentralniSkladPujcovna; } }
		/// <summary>
		/// One entry point handles three separate cases: a row becoming editable, data changes
		/// (DataChanged) and validity checks (IsValidRequest). The base handler runs first.
		/// </summary>
		public override void OnChanged(RadekPorizeniPujcovny data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// This runs only for rows that already exist and have a header. It stores the row's
			// product and dates as the header's "last" values, which new rows later take as
			// defaults.
			if (e.BecomeEditable)
			{
				// dej datumy do Hlavicky pokud jsou naplneny
				if (data.Hlavicka != null && !data.IsNew)
				{
					if (data.ProduktZbozi != null)
						data.Hlavicka.PosledniProduktZbozi = data.ProduktZbozi;

					if (data.DatumPrevoduProdejna != null)
						data.Hlavicka.PosledniDatumPrevod = data.DatumPrevoduProdejna;

					// When both transfer dates are set, PosledniDatumPrevod ends up with the
					// rental date, because that assignment comes second.
					if (data.DatumPrevodPujcovna != null)
						data.Hlavicka.PosledniDatumPrevod = data.DatumPrevodPujcovna;

					if (data.DatumPrijmuPujcovna != null)
						data.Hlavicka.PosledniDatumPrijemPujcovna = data.DatumPrijmuPujcovna;

					DokladPorizeniPujcovny dokladPrevodu = null;

					// A store transfer is preferred over a rental transfer. The transfer document
					// is matched on its kind, its target store and an exact date equal to the
					// row's date.
					if (data.NaSkladProdejny != null && data.DatumPrevoduProdejna != null)
					{
						dokladPrevodu = data.Hlavicka.SkladoveDoklady.FirstOrDefault(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Převod_na_prodejnu && x.Sklad == data.NaSkladProdejny && x.Doklad.Datum == data.DatumPrevoduProdejna.Value);
					}
					else if (data.NaSkladPujcovny != null && data.DatumPrevodPujcovna != null)
					{
						dokladPrevodu = data.Hlavicka.SkladoveDoklady.FirstOrDefault(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Převod_na_půjčovnu && x.Sklad == data.NaSkladPujcovny && x.Doklad.Datum == data.DatumPrevodPujcovna.Value);
					}

					if (dokladPrevodu != null && dokladPrevodu.Doklad != null)
					{
						// This takes the first link whose issue belongs to the transfer document
						// and that has a receipt. Prijemka is set only if that receipt's document
						// is a Prijemka; otherwise the current value stays.
						var vazbaRadkuPrevodky = data.Session.Query<VazbaRadkuPrevodky>().FirstOrDefault(x => x.Vydej.Doklad.Oid == dokladPrevodu.Doklad.Oid && x.Prijem != null);

						// pokud chodí na půjčovnu, zkus přímou vazbu na příjemku půjčovny
						if (vazbaRadkuPrevodky?.Prijem?.Doklad is Prijemka)
							data.Prijemka = (Prijemka)vazbaRadkuPrevodky.Prijem.Doklad;
					}
				}
			}

			// Forcne provedu kontrolu Hlavicky
			if (e.Reason == IAXObjectChangedReasonEnum.ValidationRequest)
			{
				data.ValidationGroupIndex = -101;
			}

			switch (e.Reason)
			{
				case IAXObjectChangedReasonEnum.DataChanged:

					// Data changes are handled only for rows that are attached to a header and not
					// deleted. Every change forces the header to validate again, so checks across
					// the rows rerun.
					if ((data.Hlavicka != null) && (!data.IsDeleted))
					{
						data.Hlavicka.ForceObjectValidation();

						// preprepocitani ceny skladu na paragonu
						if (e.PropertyName == "Hlavicka" && data.Hlavicka == null)
						{
							if (e.OldValue is PorizeniPujcovna)
							{
								((PorizeniPujcovna)e.OldValue).PrepoctiDoklad();
							}
						}

						// nastav polozky dokladu na vychozi hodnoty pokud se doklad naplnuje pro nove porizeni
						if (e.PropertyName == "Hlavicka" && data.Hlavicka != null && data.IsNew)
						{
							// A new row placed under a header gets the header's last goods
							// product, a quantity of 1 and the next row number. For example, when
							// Radky holds 3 rows, CisloRadku becomes 4.
							if (data.ProduktZbozi == null)
							{
								data.ProduktZbozi = data.Hlavicka.PosledniProduktZbozi;
								data.Mnozstvi = 1.0;
								data.CisloRadku = data.Hlavicka.Radky.Count + 1;
							}
							// The first row of a document is marked as a goods purchase.
							if (data.CisloRadku == 1)
							{
								data.JePrijemZbozi = true;
							}
						}

						// For a rental receipt, the rental product is the first Produkt whose
						// RodicPujcovny is the goods product. If none is found, the rental product
						// is cleared only when the goods product itself changed, so toggling the
						// flag keeps a hand-picked one. With no goods product, the header's last
						// rental product is used.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.ProduktZbozi) || e.PropertyName == nameof(RadekPorizeniPujcovny.JePrijemPujcovny))
						{
							if (data.JePrijemPujcovny)
							{
								if (data.ProduktZbozi != null)
								{
									var _produktPujcovna = data.Session.Query<Produkt>().Where(x => x.RodicPujcovny.Oid == data.ProduktZbozi.Oid).FirstOrDefault();

									if (_produktPujcovna != null)
									{
										data.ProduktPujcovna = _produktPujcovna;
									}
									else
									{
										if (e.PropertyName == nameof(RadekPorizeniPujcovny.ProduktZbozi))
										{
											data.ProduktPujcovna = null;
										}
									}
								}
								else if (data.Hlavicka.PosledniProduktPujcovna != null)
								{
									data.ProduktPujcovna = data.Hlavicka.PosledniProduktPujcovna;
								}
							}
						}

						// Kontrola zadane serie
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.ProduktPujcovna))
						{
							// The series is cleared when there is no rental product, when the
							// product has no series split (Žádné), or when the series belongs to a
							// different product.
							if(data.ProduktPujcovna == null || data.ProduktPujcovna.DalsiCleneni == DalsiCleneniProduktu.Žádné || (data.SeriePujcovna?.Produkt != null && data.SeriePujcovna.Produkt.Oid != data.ProduktPujcovna.Oid))
							{
								data.SeriePujcovna = null;
							}
						}

						// Choosing a series sets the rental product to the series' own product, so
						// the two cannot disagree.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.SeriePujcovna) && data.SeriePujcovna != null)
						{
							data.ProduktPujcovna = data.SeriePujcovna.Produkt;
						}

						// Ticking goods purchase on a row that is not a rental receipt and has no
						// target store clears the product and the price.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.JePrijemZbozi) && data.JePrijemZbozi && !data.JePrijemPujcovny && data.NaSkladProdejny == null)
						{
							data.ProduktZbozi = null;
							data.Cena = 0;
						}

						// Unticking the rental receipt flag drops the rental product, but only
						// while a goods product is set.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.JePrijemPujcovny) && data.ProduktZbozi != null)
						{
							if(!data.JePrijemPujcovny)
								data.ProduktPujcovna = null;
						}


						// The price is copied from the first other row in the header with the same
						// goods product. The header's last goods product is updated even when the
						// new value is null.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.ProduktZbozi))
						{
							if (data.ProduktZbozi != null)
							{
								// dej cenu pokud se tahle polozka  v doklade nacházela
								var _stejnyProdukt = data.Hlavicka.Radky.FirstOrDefault(x => x != data && x.ProduktZbozi != null && x.ProduktZbozi.Oid == data.ProduktZbozi.Oid);

								if (_stejnyProdukt != null)
								{
									data.Cena = _stejnyProdukt.Cena;
								}
							}
							data.Hlavicka.PosledniProduktZbozi = data.ProduktZbozi;
						}


						// ---- dat nastav datumy pokud se vyplnili a podle toho to oznac

						if (e.PropertyName == nameof(RadekPorizeniPujcovny.NaSkladProdejny))
						{
							// Picking a target store defaults its date to the header's last
							// transfer date, or to the header date when there is none. Clearing
							// the store clears the date. The two blocks below apply the same rule
							// to the rental store and the rental receipt.
							if (data.NaSkladProdejny != null)
							{
								data.DatumPrevoduProdejna = data.Hlavicka.PosledniDatumPrevod ?? data.Hlavicka.Datum;
							}
							else
							{
								data.DatumPrevoduProdejna = null;
							}
						}

						if (e.PropertyName == nameof(RadekPorizeniPujcovny.NaSkladPujcovny))
						{
							if (data.NaSkladPujcovny != null)
							{
								data.DatumPrevodPujcovna = data.Hlavicka.PosledniDatumPrevod ?? data.Hlavicka.Datum;
							}
							else
							{
								data.DatumPrevodPujcovna = null;
							}
						}

						if (e.PropertyName == nameof(RadekPorizeniPujcovny.JePrijemPujcovny))
						{
							if (data.JePrijemPujcovny)
							{
								data.DatumPrijmuPujcovna = data.Hlavicka.PosledniDatumPrijemPujcovna ?? data.Hlavicka.Datum;
							}
							else
							{
								data.DatumPrijmuPujcovna = null;
							}
						}


						// Dates edited by hand are written back to the header, so the next row
						// defaults to them.
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.DatumPrevoduProdejna))
						{
							data.Hlavicka.PosledniDatumPrevod = data.DatumPrevoduProdejna;
						}

						if (e.PropertyName == nameof(RadekPorizeniPujcovny.DatumPrevodPujcovna))
						{
							data.Hlavicka.PosledniDatumPrevod = data.DatumPrevodPujcovna;
						}

						if (e.PropertyName == nameof(RadekPorizeniPujcovny.DatumPrijmuPujcovna))
						{
							data.Hlavicka.PosledniDatumPrijemPujcovna = data.DatumPrijmuPujcovna;
						}

						// pokud se zmenil nejaky radek, ktery ovlivnuje cenu skladu pujcovny nebo hlavni skladu, tak to prepocitej
						if (e.PropertyName == nameof(RadekPorizeniPujcovny.Mnozstvi) ||
							e.PropertyName == nameof(RadekPorizeniPujcovny.Cena) ||
							e.PropertyName == nameof(RadekPorizeniPujcovny.JePrijemZbozi))
						{
							if (data.Hlavicka != null)
							{
								data.Hlavicka.PrepoctiDoklad();
							}
						}

						// Druh is derived again after every handled data change, so it always
						// follows the current flags and products.
						data.Druh = dejDruh(data);
					}
					break;
				// The checks form else-if chains, so only the first failing check sets e.Error. An
				// e.Error left null means the row is valid.
				case IAXObjectChangedReasonEnum.IsValidRequest:

					#region Kontrola

					// A purchase for the store needs a goods product and must not carry a rental
					// product or a series. Its target store must be neither a rental store nor the
					// central goods store.
					if (data.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_prodejnu)
					{
						if (data.ProduktZbozi == null)
							e.Error = "Nezadán produkt zboží";

						else if (data.ProduktPujcovna != null)
							e.Error = "Nepřípustné zadání produktu půjčovny";

						else if (data.SeriePujcovna != null)
							e.Error = "Nepřípustné zadání série";

							// sklad pujcovny
						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.JeSkladPujcovny)
							e.Error = "Sklad půjčovny u převodu na prodejnu";

						// na centralni sklad
						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.Kod == kodCentralniSkladZbozi)
							e.Error = "Nelze převádět na centrálni sklad";
					}
					else if (data.Druh == DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu)
					{
						// A purchase for rental needs a goods product whose MS does not hold
						// rental products. It also needs a rental product whose MS does hold them,
						// with a series exactly when that product is split into series.
						if (data.ProduktZbozi == null)
							e.Error = "Nezadán produkt zboží";

						else if (data.ProduktZbozi.MS != null && data.ProduktZbozi.MS.JsouProduktyPujcovny)
							e.Error = string.Format("Nepřípusná MS pro produkt zboží {0}", data.ProduktZbozi.ThisString);

						else if (data.ProduktPujcovna == null)
							e.Error = "Nezadán produkt půjčovny";

						else if(data.ProduktPujcovna.MS != null && !data.ProduktPujcovna.MS.JsouProduktyPujcovny)
							e.Error = string.Format("Nepřípusná MS pro produkt půjčovny {0}", data.ProduktPujcovna.ThisString);

						else if (data.ProduktPujcovna.DalsiCleneni != DalsiCleneniProduktu.Žádné && data.SeriePujcovna == null)
							e.Error = "Nezadána serie";

						else if (data.ProduktPujcovna.DalsiCleneni == DalsiCleneniProduktu.Žádné && data.SeriePujcovna != null)
							e.Error = string.Format("Nepřípustné zadání serie u produktu {0}", data.ProduktPujcovna.ThisString);

						// sklad pujcovny
						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.JeSkladPujcovny)
							e.Error = "Sklad půjčovny u převodu na prodejnu";

							// na centralni sklad
						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.Kod == kodCentralniSkladZbozi)
							e.Error = "Nelze převádět na centrálni sklad";

					}
					else if (data.Druh == DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu || data.Druh == DruhPorizeniPujcovnyEnum.Příjem_na_půjčovnu)
					{
						// u prijmu
						if (data.ProduktZbozi != null && data.ProduktZbozi.MS != null && data.ProduktZbozi.MS.JsouProduktyPujcovny)
							e.Error = string.Format("Nepřípusná MS pro produkt zboží {0}", data.ProduktZbozi.ThisString);

						else if (data.ProduktPujcovna == null)
							e.Error = "Nezadán produkt půjčovny";

						else if (data.ProduktPujcovna.MS != null && !data.ProduktPujcovna.MS.JsouProduktyPujcovny)
							e.Error = string.Format("Nepřípusná MS pro produkt půjčovny {0}", data.ProduktPujcovna.ThisString);

						else if (data.ProduktPujcovna.DalsiCleneni != DalsiCleneniProduktu.Žádné && data.SeriePujcovna == null)
							e.Error = "Nezadána serie";

						else if (data.ProduktPujcovna.DalsiCleneni == DalsiCleneniProduktu.Žádné && data.SeriePujcovna != null)
							e.Error = string.Format("Nepřípustné zadání serie u produktu {0}", data.ProduktPujcovna.ThisString);

						else if (data.NaSkladPujcovny != null && !data.NaSkladPujcovny.JeSkladPujcovny)
							e.Error = "Není sklad půjčovny u převodu na půjčovnu";

							// na centralni sklad
						else if (data.NaSkladPujcovny != null && data.NaSkladPujcovny.Kod == kodCentralniSkladPujcovny)
							e.Error = "Nelze převádět na centrálni sklad";
					}
					else if (data.Druh == DruhPorizeniPujcovnyEnum.Převod_na_prodejnu)
					{
						// u prijmu
						if (data.ProduktZbozi == null)
						{
							e.Error = "Nezadán produkt zboží";
						}

						if (data.ProduktZbozi != null && data.ProduktZbozi.MS != null && data.ProduktZbozi.MS.JsouProduktyPujcovny)
							e.Error = string.Format("Nepřípusná MS pro produkt zboží {0}", data.ProduktZbozi.ThisString);

						else if (data.NaSkladProdejny == null)
							e.Error = string.Format("Nezadán sklad prodejny u {0}", data.ProduktZbozi.ThisString);

						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.JeSkladPujcovny)
							e.Error = "Sklad půjčovny u převodu na prodejnu";

							// na centralni sklad
						else if (data.NaSkladProdejny != null && data.NaSkladProdejny.Kod == kodCentralniSkladZbozi)
							e.Error = "Nelze převádět na centrálni sklad";
					}
					else
						e.Error = "Neurčen typ řádku";

					//kontra na rozsireni
					if (e.Error == null && data.ProduktPujcovna != null)
					{
						// This series check runs after the branch for every Druh, but only when
						// that branch left no error. The message names the product by its string
						// form.
						if(data.ProduktPujcovna.DalsiCleneni == DalsiCleneniProduktu.Žádné && data.SeriePujcovna != null)
						{
							e.Error = string.Format("Produkt {0} není členěn na série",data.ProduktPujcovna);
						}
						else if (data.ProduktPujcovna.DalsiCleneni != DalsiCleneniProduktu.Žádné && data.SeriePujcovna == null)
						{
							e.Error = string.Format("Nezadána série u produktu {0}", data.ProduktPujcovna);
						}
					}
					#endregion
					break;
			}
		}

		/// <summary>
		/// These are the row properties this rule declares for validation. A new collection is
		/// built on every read.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				return new Collection<string>()
				{
					nameof(RadekPorizeniPujcovny.Hlavicka),
					nameof(RadekPorizeniPujcovny.Druh),
					nameof(RadekPorizeniPujcovny.JePrijemPujcovny),
					nameof(RadekPorizeniPujcovny.JePrijemZbozi),
					nameof(RadekPorizeniPujcovny.NaSkladProdejny),
					nameof(RadekPorizeniPujcovny.NaSkladPujcovny),
					nameof(RadekPorizeniPujcovny.ProduktZbozi),
					nameof(RadekPorizeniPujcovny.ProduktPujcovna),
					nameof(RadekPorizeniPujcovny.Mnozstvi),
					nameof(RadekPorizeniPujcovny.Cena),
					nameof(RadekPorizeniPujcovny.DatumPrevodPujcovna),
					nameof(RadekPorizeniPujcovny.DatumPrevoduProdejna),
					nameof(RadekPorizeniPujcovny.DatumPrijmuPujcovna),
					nameof(RadekPorizeniPujcovny.Cena),
					nameof(RadekPorizeniPujcovny.SeriePujcovna)
				};
			}
		}

		/// <summary>
		/// The row type comes from the flags and products. For example, with JePrijemZbozi false,
		/// no goods product, JePrijemPujcovny false, and both ProduktPujcovna and NaSkladPujcovny
		/// set, the result is Převod_na_půjčovnu. With none of these set it stays Neurčeno, which
		/// validation reports as "Neurčen typ řádku".
		/// </summary>
		public DruhPorizeniPujcovnyEnum dejDruh(RadekPorizeniPujcovny radek)
		{
			var _result = DruhPorizeniPujcovnyEnum.Neurčeno;

			if (radek.JePrijemZbozi)
			{
				if (radek.JePrijemPujcovny)
				{
					_result = DruhPorizeniPujcovnyEnum.Nákup_na_půjčovnu;
				}
				else
				{
					_result = DruhPorizeniPujcovnyEnum.Nákup_na_prodejnu;
				}
			}
			else
			{
				// Without a goods purchase, a row that has a goods product is a transfer, and
				// JePrijemPujcovny decides whether it goes to rental or to the store.
				if (radek.ProduktZbozi != null)
				{
					if (radek.JePrijemPujcovny)
					{
						_result = DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu;
					}
					else
					{
						_result = DruhPorizeniPujcovnyEnum.Převod_na_prodejnu;
					}
				}
				else if (radek.JePrijemPujcovny)
				{
					_result = DruhPorizeniPujcovnyEnum.Příjem_na_půjčovnu;
				}
				else if (radek.ProduktPujcovna != null && radek.NaSkladPujcovny != null)
				{
					_result = DruhPorizeniPujcovnyEnum.Převod_na_půjčovnu;
				}
			}

			return _result;
		}

	}
}
