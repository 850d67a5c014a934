/*
 * Validates Majetek objects and reacts to their edits. Value changes trim the number, copy
 * defaults and force revalidation. Object validation sets e.Error and, when a change-document
 * series is configured, builds ZmenaMajetku documents for location moves and acquisition dates.
 * The two documents built during validation are kept in fields, so repeated validation of the same
 * edit updates one document instead of creating new ones; AfterObjectsSaved clears both.
 * GenerujInventarniCislo separately produces the next inventory number from a counter the caller
 * keeps between calls.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.XtraRichEdit.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.Linq;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Majetek))]
	public class MajetekValidace : Validace<Majetek>
	{
		/// <summary>
		/// Location-change document, reused across validations until the next save. Its row for
		/// this asset is found by Majetek.
		/// </summary>
		ZmenaMajetku dokladZmeny;
		/// <summary>
		/// Acquisition document, kept the same way; only the save clears it.
		/// </summary>
		ZmenaMajetku dokladPorizeni;

		public MajetekValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void AfterObjectsSaved(IEnumerable<IAXObject> objects, IEnumerable<IAXObject> allObjectsInTransaction)
		{
			base.AfterObjectsSaved(objects, allObjectsInTransaction);
			// Clearing after the save makes the next location or acquisition change start a fresh
			// document.
			this.dokladZmeny = null;
			this.dokladPorizeni = null;
		}

        public override void OnChanged(Majetek data, Torravio.Framework.IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// A newly created asset defaults to small. Only the location-document cache is dropped
			// here.
			if (e.BecomeEditable && data.IsNew)
			{
				//dtb.Majetek je drobný, default pro nové
				data.JeDrobny = true;
				this.dokladZmeny = null;
			}

			if (e.Reason == IAXObjectChangedReasonEnum.DataValue && data.IsDeleted == false)
            {
				if (e.PropertyName == nameof(Majetek.Cislo))
				{
					// The number is trimmed before the duplicate check, so ' 123 ' and '123' count
					// as the same number.
					data.Cislo = data.Cislo?.Trim();
					// Kontrola majetku s rovnakym cislem
					if (data.Cislo != null && data.Session.Query<Majetek>().Any(x => x.Cislo == data.Cislo))
					{
						// The duplicate check only warns through a dialog. It neither sets an
						// error nor undoes the value.
						SupervisorCore.ShowDialogMessage(string.Format("Majetek s inv.číslem {0} již v systému existuje!", data.Cislo), "Upozornění", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Error);
					}
				}

				// The classification's group and account are copied only when present. The tax
				// method moves off Neodepisovat only when the classification carries a group.
				if (e.PropertyName == nameof(Majetek.Klasifikace) && data.Klasifikace != null)
				{
					//odpisova skupina
					if (data.Klasifikace.OdpisovaSkupina != null)
					{
						data.OdpisovaSkupina = data.Klasifikace.OdpisovaSkupina;
					}
					//ucet
					if (data.Klasifikace.Ucet != null)
					{
						data.Ucet = data.Klasifikace.Ucet;
					}
					//zpusob danoveho odpusu
					if (data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat && data.Klasifikace.OdpisovaSkupina != null)
					{
						data.ZpusobDanovychOdpisu = ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny;
					}
				}
				// Runs only for a real change between two bool values. Switching to small turns
				// off both depreciation methods; switching back selects group-based straight tax
				// depreciation and accounting-as-tax.
				if (e.PropertyName == nameof(Majetek.JeDrobny) && e.NewValue is bool && e.OldValue is bool && e.NewValue != e.OldValue)
				{ //incializace 
					if (data.JeDrobny)
					{
						data.ZpusobDanovychOdpisu = ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat;
						data.ZpusobUcetnichOdpisu = ZpusobUcetnihoOdpisuMajetkuEnum.Neodepisovat;
					}
					else
					{
						data.ZpusobDanovychOdpisu = ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny;
						data.ZpusobUcetnichOdpisu = ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové;
					}
				}
				// A new person or place gets a default date of now if none was entered, and the
				// previous note is cleared. The forced validation that follows is what builds the
				// location document.
				if (e.PropertyName == nameof(Majetek.NaOsobu) || e.PropertyName == nameof(Majetek.NaMisto))
				{
					if (data.DatumZmenyUmisteni == null)
					{
						data.DatumZmenyUmisteni = DateTime.Now;
					}
					data.PoznamkaZmenyUmisteni = null;
					data.ForceObjectValidation();
					data.ForceObjectSaving();
				}
				// A change of the acquisition date forces validation for the same reason, so that
				// the acquisition document gets built.
				if (e.PropertyName == nameof(Majetek.PoriditKDatu))
				{
					data.ForceObjectValidation();
					data.ForceObjectSaving();
				}
				//poznámka k strojovému komponentu - pro jistotu potud (jinak zbytečně vznikají stroje)
				if (e.PropertyName == nameof(Majetek.Stroj) && data.Stroj == null)
				{
					// Only an unsaved machine is deleted when it is detached; a saved one is left
					// in place.
					if (e.OldValue is Stroj stronovy && stronovy.IsNew)
					{
						stronovy.Delete();
                    }				   
				}
			}
			// Most checks assign e.Error rather than append to it, so a later failing check
			// replaces an earlier message. The three accounting-method checks return at once and
			// so skip the final combination check.
			if (e.Reason == IAXObjectChangedReasonEnum.ObjectValidation)
			{
				if (data.Stroj != null)
				{
					data.Stroj.VynutitZmenuPopisu();
				}

				if (string.IsNullOrEmpty(data.Cislo))
				{
					// The account check sits in an else-if, so it runs only when Cislo is filled.
					e.Error = "Nezadáno inventární číslo"; //hlavně kvůu generatoru - jinak se to uloží hned
				}
				else if (data.JeDlouhodoby == true && data.Ucet == null)
				{
					e.Error = "Nezadán majetkový účet";
				}
				//***[RelUmisteni]
				if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku)
					&& ((data.NaOsobu != null && data.NaOsobe != data.NaOsobu) || (data.NaMisto != null && data.NaMiste != data.NaMisto)))
				{
					// A move is pending when the setting is filled and NaOsobu or NaMisto is set
					// and differs from NaOsobe or NaMiste. The series is looked up for the
					// accounting year of today, not of the move date, and it must produce
					// ZmenaMajetku documents.
					RadaDokladu rada = RadaDokladu.DejRadu(typeof(ZmenaMajetku), UcetniRok.DejRokProDatum(DateTime.Today, data.DatovyProstor), SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku, data.DatovyProstor);
					if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ZmenaMajetku))
					{
						e.Error = $"Nelze zmenit umístění{Environment.NewLine}Nenalezena řada pro změnový doklad s kódem {SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku}{Environment.NewLine}";
					}
					else
					{
						// If a document is cached, it and its row for this asset are reused;
						// otherwise Doklad.Poridit makes a new document from the series.
						RadekZmenaMajetku radek = this.dokladZmeny?.Radky.FirstOrDefault(x => x.Majetek == data);
						Doklad doklad = this.dokladZmeny ?? Doklad.Poridit(rada);

						if (!(doklad is ZmenaMajetku zzm0))
						{
							e.Error +=$"Změnový doklad nejde vytvořit (neočekávána chyba){Environment.NewLine}";
						}
						else
						{
							DateTime datumZmeny = data.DatumZmenyUmisteni ?? DateTime.Now;

							ZmenaMajetku zzm = (ZmenaMajetku)doklad;
							// Základní typy pohybů
							if (data.JeDrobny)
							{
								zzm.JeDrobny = true;
							}
							else
							{
								zzm.JeDrobny = false;
							}
							zzm.Popis = data.PoznamkaZmenyUmisteni;
							// The row is added once, with change kind code 49. Later validations
							// only refresh the person, place and date on it.
							if (radek == null)
							{
								radek = new RadekZmenaMajetku(data.DatovyProstor);
								zzm.Radky.Add(radek);

								radek.Majetek = data;
								radek.DruhZmeny = data.Session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "49"); //přemístěn z ... na...
							}

                            radek.Osoba = data.NaOsobu;
                            radek.Umisteni = data.NaMisto;
							radek.DatumZmeny = datumZmeny;
							

							// Caching the document here is what keeps one document per edit across
							// repeated validations.
							this.dokladZmeny = zzm;
						}
					}
				}
				else
				{
					// Upravime poznamku k pohybu na aktualni poznamku
					if (data.PosledniZmenaOsobyPohyb?.Doklad != null)
					{
						// Without a pending move, only the note on the document behind the last
						// movement is updated.
						data.PosledniZmenaOsobyPohyb.Doklad.Popis = data.PoznamkaZmenyUmisteni;
					}
				}

				if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku))
				{

					// An acquisition row is needed when PoriditKDatu is set and differs from
					// DatumZarazeni.
					if (data.PoriditKDatu != null && data.DatumZarazeni != data.PoriditKDatu)
					{
						RadaDokladu rada = RadaDokladu.DejRadu(typeof(ZmenaMajetku), UcetniRok.DejRokProDatum(DateTime.Today, data.DatovyProstor), SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku, data.DatovyProstor);
						if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ZmenaMajetku))
						{
							e.Error = $"Nelze zmenit umístění{Environment.NewLine}Nenalezena řada pro změnový doklad s kódem {SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku}{Environment.NewLine}";
						}
						else
						{
							// The row is looked up first in the cached document, then, for a saved
							// asset, as an existing database row with change kind 01. The document
							// then comes from that row, from the cache or from a new one, so an
							// earlier acquisition row is edited rather than duplicated.
							RadekZmenaMajetku radek = this.dokladPorizeni?.Radky.FirstOrDefault(x => x.Majetek == data);
							if(radek == null && data.IsNew == false)
							{
								radek = rada.Session.Query<RadekZmenaMajetku>().Where(x => x.Majetek.Oid == data.Oid && x.DruhZmeny.Kod == "01").FirstOrDefault();
							}
							Doklad doklad = radek?.Doklad ?? this.dokladPorizeni ?? Doklad.Poridit(rada);

							if (!(doklad is ZmenaMajetku zzm0))
							{
								e.Error += $"Změnový doklad nejde vytvořit (neočekávána chyba){Environment.NewLine}";
							}
							else
							{
								ZmenaMajetku zzm = (ZmenaMajetku)doklad;
								// Základní typy pohybů
								if (data.JeDrobny)
								{
									zzm.JeDrobny = true;
								}
								else
								{
									zzm.JeDrobny = false;
								}
								if (radek == null)
								{
									radek = new RadekZmenaMajetku(data.DatovyProstor);
									zzm.Radky.Add(radek);

									radek.Majetek = data;
									radek.DruhZmeny = data.Session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "01"); //pořízení
								}

                                // Only the date part is stored; the time of day is dropped.
                                radek.DatumZmeny = data.PoriditKDatu.Value.Date;
								this.dokladPorizeni = zzm;
							}
						}
					}
				}

				//propojení způsobů odpisování
				if (data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zrychleně_dle_skupiny
					|| data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny
					)
				{
					// A missing group is an error only for long-term assets, and only when the tax
					// method itself changed in this edit.
					if ((data.OdpisovaSkupina == null && data.DruhMajetku == DruhMajetkuEnum.Dlouhodobý) && data.Values.GetValueInfo(nameof(Majetek.ZpusobDanovychOdpisu)).IsChanged)
					{
						e.Error = "Nezadána odpisová skupina";
					}
				}

				//kontrola správné volby způsobu a délky pro účetní odpisy
				if (data.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Zadaný_počet_měsíců)
				{
					// A month count of zero or less is rejected.
					if (data.OpravkyPocetMesicu <= 0)
					{
						e.Error = "Chybný počet měsíců účetního odpisování";
						return;
					}
				}

				if (data.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_měsíční_sazby)
				{
					// The monthly rate must lie in the range (0, 100]. For example, 0.5 passes,
					// while 0 and 120 fail.
					if (data.OpravkyMesicneProcent <= 0 || data.OpravkyMesicneProcent > 100)
					{
						e.Error = "Chybné procento měsíčního účetního odpisu";
						return;
					}
				}

				if (data.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_roční_sazby)
				{
					// The yearly method needs a positive first-year rate and a further-year rate
					// in (0, 100]. The first-year rate has no upper bound here.
					if (data.OpravkyRocneProcent1rok <= 0 || data.OpravkyRocneProcent <= 0 || data.OpravkyRocneProcent > 100)
					{
						e.Error = "Chybné procento roční účetního odpisu";
						return;
					}
				}

				if (data.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové)
				{
					// Accounting-as-tax cannot pair with a tax method that takes accounting values
					// or does not depreciate.
					if (data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Účetní_odpisy_uznané_daňově || data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat)

					{
						e.Error = "Nepřípustná kombinace způsobu účetních a daňových odpisů";
					}
				}
			}
		}

		/// <summary>
		/// Builds a new collection of six property names on every read.
		/// </summary>
		public override Collection<string> PropertiesToValidate { get { return new Collection<string>() { nameof(Majetek.Cislo), nameof(Majetek.Klasifikace), nameof(Majetek.JeDrobny), nameof(Majetek.NaOsobu), nameof(Majetek.PoriditKDatu), nameof(Majetek.Stroj) }; } }


		/// <summary>
		/// aktualniCislo is a running counter owned by the caller. At 0 the method looks up the
		/// highest existing number; any other value is simply incremented without a query.
		/// </summary>
		public virtual string GenerujInventarniCislo(Majetek majetek, ref int aktualniCislo)
		{
			string cislo = "";
			try
			{
				int cisloDelka;
				string prefix;
				string prefixne;
				int prefixDelka;
				int prefixneDelka;

				if (majetek.JeDrobny)
				{
					prefix = "D";
					prefixne = "";
					cisloDelka = SupervisorKlasikCore.Nastaveni.CisloDrobnehoMajetkuDelka;
				}
				else
				{
					prefix = "";
					prefixne = "D";
					cisloDelka = SupervisorKlasikCore.Nastaveni.CisloDlouhMajetkuDelka;
				}

				// A length setting of zero falls back to five digits.
				if (cisloDelka == 0)
				{
					cisloDelka = 5;
				}

				// Small-asset numbers must start with D, and long-term numbers must not. Only
				// numbers exactly the prefix length plus the digit count long are considered.
				// Because all candidates have the same length, descending string order yields the
				// highest number.
				if (aktualniCislo == 0)
				{
					prefixDelka = prefix.Length;
					prefixneDelka = prefixne.Length;

					string posledniCislo = majetek.Session.Query<Majetek>().Where(x => x.Cislo != null && x.Cislo.Length == (prefixDelka + cisloDelka) && (prefixDelka == 0 || x.Cislo.Substring(0, prefixDelka) == prefix) && (prefixneDelka == 0 || x.Cislo.Substring(0, prefixneDelka) != prefixne)).OrderByDescending(x => x.Cislo).FirstOrDefault()?.Cislo;
					if (!string.IsNullOrWhiteSpace(posledniCislo))
					{
						aktualniCislo = Convert.ToInt32((posledniCislo.Substring(prefixDelka, cisloDelka)));
					}
				}

				aktualniCislo = aktualniCislo + 1;
				// Example: a small asset, length 5, highest stored D00042. The counter becomes 42,
				// then 43, and the result is D00043. With no match, a long-term asset goes from 0
				// to 1, giving 00001. PadLeft never truncates, so 100000 stays six digits.
				cislo = prefix + aktualniCislo.ToString().PadLeft(cisloDelka, '0');
			}
			catch (Exception ex)
			{
				// Any failure, such as non-digit characters after the prefix making
				// Convert.ToInt32 throw, is logged and yields an empty string. The counter keeps
				// whatever value it had at that point.
				SupervisorCore.LogException(ex);
				cislo = "";
			}
			return cislo;
		}
	}
}
