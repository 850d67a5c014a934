/*
 * Validation logic for series records that reacts to property changes and to the pre-save check.
 * When a new series gets a product, the current EAN settings are looked up: the product-specific
 * row first, then the general row with no product. From them an internal barcode is generated and
 * copied into the series number, and the automatic parameters are filled from the product. Other
 * changes mirror values onto the linked machine, take the supplier from the received invoice and
 * warn about duplicate numbers. The check step requires a product and, unless settings allow
 * duplicates, a number that is unique per product for new series; it then updates the stored
 * barcodes.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
	[AXProxy(new Type[] { typeof(Serie) })]
	public class ValidaceSerie : Validace<Serie>
	{
        public ValidaceSerie(AXSpace dataSpace)
			: base(dataSpace)
		{
		}


		/// <summary>
		/// Probíhá generování interního čárového kodu na právě přidané sérii
		/// </summary>
		public virtual string GenerujInterniCarovyKod(Serie serie, string prefix, int delka)
		{
			// Virtual, so a derived validator can replace the generator; here the series argument
			// is not used and only prefix and length reach CarovyKodObjektu.GenerujEAN.
			return CarovyKodObjektu.GenerujEAN(prefix, delka);
		}

        /// <summary>
        /// Prefix interního čárového kódu pro sérii
        /// </summary>
        public static string GetPrefix(Serie serie)
		{
			// Takes the current PosledniEAN row for the series' product. The query has no
			// ordering, so if several rows are marked current, whichever comes back first is used.
			var lastePan = serie.Session.Query<PosledniEAN>().FirstOrDefault(x => x.Produkt == serie.Produkt && x.Aktualni == true);

			if (lastePan == null)
			{
				lastePan = serie.Session.Query<PosledniEAN>().FirstOrDefault(x => x.Produkt == null && x.Aktualni == true);
			}
			//zdvojení podmínky pokud není EAN vygenerováno pro produkt, hledá se univerzální
			if (lastePan == null)
				return null;
			// Null when neither a product-specific nor a general current row exists; OnChanged
			// treats a null or empty prefix as no barcode generation.
			return lastePan.Prefix;
		}

		// Same two-step lookup as GetPrefix but returns the internal EAN length, or 0 when no row
		// exists. Calling both runs the queries separately, up to four in total.
		public static int GetDelkaIntEAN(Serie serie)
		{
			var lastePan = serie.Session.Query<PosledniEAN>().FirstOrDefault(x => x.Produkt == serie.Produkt && x.Aktualni == true);
			//zdvojení podmínky pokud není EAN vygenerováno pro produkt, hledá se univerzální
			if (lastePan == null)
			{
				lastePan = serie.Session.Query<PosledniEAN>().FirstOrDefault(x => x.Produkt == null && x.Aktualni == true);
			}
			if (lastePan == null)
				return 0;
			return lastePan.DelkaInternalEAN;
		}

		public override void OnChanged(Serie data, IAXObjectChangedEventArgs e)
		{
			// The base handler runs first. The reason then decides the path: PropertyChange
			// handles edits by property name, and Check validates before saving.
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChange)
			{
				string cisloserie;
				string cislo;
				// Only for a record not yet saved. Existing records with a changed product go
				// through the next block, which asks before renumbering.
				if (e.PropertyName == "Produkt" && data.IsNew)
				{
					//Pokud je nově založen záznam série a vybéru výrobek z kterého se má generovat seznam parametrů
					if (data.Produkt != null)
					{
						string prefix = GetPrefix(data);
						int delka = GetDelkaIntEAN(data);
						if (!string.IsNullOrEmpty(prefix))
						{
							data.InterniCarovyKod = this.GenerujInterniCarovyKod(data, prefix, delka);

							// A code longer than one character replaces the series number; a null
							// code makes the ?. comparison false, so the old number stays.
							if (data.InterniCarovyKod?.Length > 1)
							{
								//3.2.2025 - Zákazník nám potvrdil, že stačí mít pouze interní carový kód, renumerovali jsme protože byla jen vygenerovaná série.                            
								data.Cislo = data.InterniCarovyKod;
							}
						}
						// Parameters are filled whenever a product is set, even if no prefix was
						// found and no barcode was made.
						DoplnParametrySerie(data);
					}
				}

				if (e.PropertyName == "Produkt" && data.IsDeleted == false)
				{
					if (data.Produkt != null && !data.IsNew)
					{
						cisloserie = data.Cislo;
						//Zrenumerování série na základě nového produktu
						if (cisloserie != null && !string.IsNullOrWhiteSpace(cisloserie))
						{
							string prefix = GetPrefix(data);
							int delka = GetDelkaIntEAN(data);
							if (!string.IsNullOrEmpty(prefix))
							{
								//Kontrola jestli na začátku cisla je prefix aktuálniho eanu
								string cisloprefix = cisloserie.Length >= prefix.Length ? cisloserie.Substring(0, prefix.Length) : cisloserie;
								if (!string.IsNullOrEmpty(cisloprefix) && cisloprefix != prefix)
								{
									// Regenerates only after the user answers OK; Cancel keeps the
									// existing number and barcode.
									if (SupervisorCore.ShowDialogMessage($"Vygenerovat nové sériové číslo dle aktuálního prefixu {prefix} pro produkt {data.Produkt} ?", "Otázka", SupervisorCore.AXDialogButtons.OK_Cancel, SupervisorCore.AXDialogIcons.Warning) == SupervisorCore.AXDialogResultEnum.OK)
									{
										data.InterniCarovyKod = this.GenerujInterniCarovyKod(data, prefix, delka);

										if (data.InterniCarovyKod?.Length > 1)
										{
											//3.2.2025 - Zákazník nám potvrdil, že stačí mít pouze interní carový kód, renumerovali jsme protože byla jen vygenerovaná série.                            
											data.Cislo = data.InterniCarovyKod;
										}
									}
								}
							}
							// Uses the number captured before any regeneration and only shows a
							// message; the product change itself is not blocked.
							if (data.Session.Query<Serie>().Any(x => x.Cislo == cisloserie && x.Produkt.Oid == data.Produkt.Oid))
							{
								SupervisorCore.ShowDialogMessage($"Pro produkt {data.Produkt.Nazev} již série {cisloserie} existuje.");
							}
						}
					}
				}
				if (e.PropertyName == "Cislo" && data.IsDeleted == false)
				{
					if (data.Produkt != null)
					{
						cislo = data.Cislo;
						if (cislo != null && !string.IsNullOrWhiteSpace(cislo))
						{
							// Warning only; a duplicate number is rejected later in the Check
							// branch, and only for new records when duplicates are not allowed.
							if (data.Session.Query<Serie>().Any(x => x.Cislo == cislo && x.Produkt.Oid == data.Produkt.Oid))
							{
								SupervisorCore.ShowDialogMessage($"Pro produkt {data.Produkt.Nazev} již série {cislo} existuje.");
							}
						}
					}
				}
				if (e.PropertyName == "Vyrazeno" && data.IsDeleted == false)
				{
					if(data.Stroj != null)
					{
						// Keeps the machine's retired flag in step with the series; the
						// VyrobniCislo block below does the same for the serial number.
						data.Stroj.JeVyrazen = data.Vyrazeno;
					}				
				}
				if (e.PropertyName == "VyrobniCislo" && data.IsDeleted == false)
				{
					if (data.Stroj != null)
					{
						data.Stroj.VyrobniCislo = data.VyrobniCislo;
					}
				}
				if (e.PropertyName == "FakturaDosla" && data.IsDeleted == false)
				{
					// The supplier is overwritten only when the invoice has a subject. The
					// variable symbol is always copied, so clearing the invoice sets
					// DodavatelskeCisloFD to null.
					var dodavatel = data.FakturaDosla?.Subjekt;
					if(dodavatel != null)
					{
						data.Dodavatel = dodavatel;
                    }
					data.DodavatelskeCisloFD = data.FakturaDosla?.VariabilniSymbol;
				}
				if (e.PropertyName == "Stroj" && data.IsDeleted == false)
				{
					// When the machine is replaced, the old one is deleted only if it was never
					// saved, so a machine created just for this series is not left behind; saved
					// machines stay.
					if (e.OldValue is Stroj oldStroj && data.Stroj != oldStroj)
					{
						if(oldStroj.IsNew)
                        {
							oldStroj.Delete();
						}
					}
					if (data.Stroj != null)
					{
						data.Stroj.Serie = data;
						data.Stroj.Produkt = data.Produkt;
                        // An empty machine code falls back to the machine's serial number, and if
                        // that is empty too, to the series number.
                        if (string.IsNullOrWhiteSpace(data.Stroj.Kod))
                        {
                            data.Stroj.Kod = !string.IsNullOrWhiteSpace(data.Stroj.VyrobniCislo) ? data.Stroj.VyrobniCislo : data.Cislo;
                        }
                    }
				}
			}
			else if (e.Reason == IAXObjectChangedReasonEnum.Check)
			{
				if (data.IsDeleted == false)
				{
					// A missing product ends the check at once, so the duplicate test and the
					// barcode update are skipped.
					if (data.Produkt == null)
					{
						e.Error = "Nezadán produkt";
						return;
					}
					if (!SupervisorKlasikCore.Nastaveni.PovolitDuplicitniSerioveCislo)
					{
						if (string.IsNullOrWhiteSpace(data.Cislo))
						{
							e.Error = "Nezadáno sériové číslo";
						}
						else if (data.IsNew)
						{
							// Uniqueness per product is tested only for new records; an existing
							// series is not rechecked here.
							if (data.Session.Query<Serie>().Any(x => x.Cislo == data.Cislo && x.Produkt.Oid == data.Produkt.Oid))
							{
								e.Error = $"Pro produkt {data.Produkt.Nazev}{Environment.NewLine}již existuje série s číslem {data.Cislo}";
							}
						}
					}
				}
				// Barcodes are refreshed only when no error was set, storing both the internal
				// code and the series number as barcode entries.
				if(e.Error == null)
                {
					CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.InterniCarovyKod, data.InterniCarovyKod);
					CarovyKodObjektu.ZaktualizujCarovyKod(data, CarovyKodObjektu.DruhCarovehoKoduEnum.Kod, data.Cislo);
				}
              
			}
			
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				// Builds a new list on each call; the names match the properties handled in the
				// PropertyChange branch of OnChanged.
				Collection<string> cp = new Collection<string>() { "Cislo", "Vyrazeno", "VyrobniCislo", "FakturaDosla", "Produkt", "Stroj" };
				return cp;
			}
		}

		protected virtual string GenerujCisloSerie(Serie serie)
		{
			string rs = null;

			try
			{
				if (serie != null)
				{
					// The ?. makes a missing product compare false, so the method returns null
					// unless the product has an Oid above zero.
					if (serie.Produkt?.Oid > 0)
					{
						// Only numeric numbers of at most seven characters count, so generated
						// numbers of 3000000 and up are included; max 41 gives 3000000, and with
						// none found it is also 3000000.
						int i = Convert.ToInt32(serie.Session.ExecuteScalar(@"select max(convert(real,cislo)) as cislo from serie where len(cislo)<=7 and isnumeric(cislo)=1 and produkt=@p0", new DevExpress.Xpo.DB.QueryParameterCollection(new DevExpress.Data.Filtering.OperandValue(serie.Produkt.Oid))) ?? 0);
						// Takes one past the highest number found but never less than 3000000,
						// e.g. highest 3000041 gives 3000042.
						i = Math.Max(3000000, i + 1);
						rs = i.ToString();
					}
				}
			}
			catch
			{
				// Any failure, such as the query throwing, gives an empty string, while a missing
				// series or product gives null.
				rs = "";
			}
			return rs;
		}
		// Requires serie.Produkt to be set. Walks every product parameter that has an automatic
		// series order, sorted by that order, and makes sure the series holds one value per
		// parameter, creating any that are missing.
		public static void DoplnParametrySerie(Serie serie)
		{
			var core = serie.Session;
			foreach (var parametr in (from x in core.Query<ParametrProduktu>() where x.AutomatickyParametruSeriePoradi != null orderby x.AutomatickyParametruSeriePoradi select x))
			{
				core.GetObjectByKey<HodnotaParametruProduktu>(parametr.Oid);
				var hodnotaSerie = serie.HodnotyParametru.FirstOrDefault(x => x.Parametr?.Oid == parametr.Oid);
				if (hodnotaSerie == null)
				{
					hodnotaSerie = new HodnotaParametruProduktu(core) { Parametr = parametr };
					serie.HodnotyParametru.Add(hodnotaSerie);
				}
				// Copies the product's text for the same parameter when the product has one;
				// otherwise a new value stays empty and an existing value keeps its text.
				var hodnotaProduktu = serie.Produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Oid == hodnotaSerie.Parametr.Oid);
				if (hodnotaProduktu != null)
				{
					hodnotaSerie.HodnotaText = hodnotaProduktu.HodnotaText;
				}
			}
		}
	}
}
