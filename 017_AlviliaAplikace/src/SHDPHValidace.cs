/*
 * Validation rule for SouhrnneHlaseniDPH records that reacts to three change events raised by the
 * framework. When a new record is created, it fills in defaults and continues the period after the
 * latest existing report, or starts from the latest PriznaniKDPH. It then copies header data from
 * that predecessor, or from the program's company if there is none. While a new record is edited,
 * changes to Obdobi or TypObdobi recompute the month range and the next version, and switching to
 * the follow-up form checks that the referenced version exists. Before saving, it requires a year
 * and period and rejects a second record with the same year, period type, period and version.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(SouhrnneHlaseniDPH))]
	public class SHDPHValidace : AXDataRule<SouhrnneHlaseniDPH>
	{
		public SHDPHValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(SouhrnneHlaseniDPH data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// Vztvoříme hlavičku formuláře a data společnosti nastavíme z hlavičky vytvářeného
			// přiznání nebo z hlavičky posledního přiznání
			if (e.Reason == IAXObjectChangedReasonEnum.AfterCreate && data.IsNew)
			{
				// A fresh header object in the record's session is attached first, so the later
				// copy or company fill writes into it.
				data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);

				data.FormaHlaseni = FormaSHPHEnum.Řádné;
				data.TypObdobi = TypObdobíDHEnum.Měsíční;
				data.DatumSestaveni = DateTime.Today;

				HlavickoveUdajeProFU fu = data.HlavickoveUdaje;
				HlavickoveUdajeProFU template = null;

				var souhrnneHlaseni = from x in data.Session.Query<SouhrnneHlaseniDPH>()
									  orderby x.Rok descending, x.MesicOd descending, x.Verze descending
									  select x;

				// Ordering by year, starting month and version, all descending, makes the first
				// row the most recent report; null means none exists yet.
				SouhrnneHlaseniDPH posledni = souhrnneHlaseni.FirstOrDefault();

				if (posledni != null)
				{
					// Vytvoříme nové souhrnné hlášení DPČ - používáme posledně podané hlášení jako
					// vzor a inkrementujeme rok a období
					data.TypObdobi = posledni.TypObdobi;
					// Example: a predecessor ending in month 12 of year R continues with period 1
					// of year R+1; quarter 3, ending in month 9, continues with quarter 4 of the
					// same year.
					if (posledni.MesicDo == 12)
					{
						data.Rok = posledni.Rok + 1;
						data.Obdobi = 1;
					}
					else
					{
						data.Rok = posledni.Rok;
						data.Obdobi = posledni.Obdobi + 1;
					}

					template = posledni.HlavickoveUdaje;
				}
				else
				{
					// Vytváříme první souhrnné hlášení DPH
					PriznaniKDPH priznani = (from x in data.Session.Query<PriznaniKDPH>()
											 orderby x.Rok descending, x.MesicOd descending, x.Verze descending
											 select x).FirstOrDefault();

					if (priznani != null)
						template = priznani.HlavickoveUdaje;
				}

				if (template != null)
				{
					fu.KopirujZ(template);
				}
				else
				{
					// Nalezneme firmu a obecné údaje nastavíme podle ní
					Firma tvorceProgramu = SupervisorKlasikCore.DejFirmuProgramu(data.Session);

					fu.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
					fu.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
					fu.ObchodniJmenoPlatce = tvorceProgramu.Nazev;
					fu.DIC = tvorceProgramu.Dic;
					fu.Email = tvorceProgramu.VychoziEmail?.Email;
					fu.Telefon = tvorceProgramu.VychoziTelefon?.Cislo;
					fu.Ulice = tvorceProgramu.Sidlo?.Ulice;
					fu.PSC = tvorceProgramu.Sidlo?.PSC;
					fu.Obec = tvorceProgramu.Sidlo?.Obec;
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.AfterPropertyChanged && !data.IsDeleted)
			{
				// Po nastavení období nastavíme měsíce podle nastaveného období
				if (data.IsNew)
				{
					if (e.PropertyName == "Obdobi" || e.PropertyName == "TypObdobi")
					{
						if (data.TypObdobi == TypObdobíDHEnum.Měsíční)
						{
							data.MesicOd = data.Obdobi;
							data.MesicDo = data.Obdobi;
						}
						else
						{
							// Quarterly periods map to three months: period 2 gives MesicDo 6 and
							// MesicOd 4.
							data.MesicDo = data.Obdobi * 3;
							data.MesicOd = data.MesicDo - 2;
						}

						// Nastavíme verzi hlášení na maximální najitou verzi + 1
						var maxVerze = (from x in data.Session.Query<SouhrnneHlaseniDPH>()
										where x.Rok == data.Rok
										   && x.Obdobi == data.Obdobi
										select x.Verze).Max();

						if (data.FormaHlaseni == FormaSHPHEnum.Následné && maxVerze == 0)
							SupervisorCore.ShowDialogMessage("Není období k následnému hlášení");

						// The version is one above the highest found for the same year and period,
						// whatever the period type.
						data.Verze = maxVerze + 1;
					}
				}

				if (e.PropertyName == "FormaHlaseni")
				{
					if (data.FormaHlaseni == FormaSHPHEnum.Následné)
					{
						var maxVerze = (from x in data.Session.Query<SouhrnneHlaseniDPH>()
										where x.Rok == data.Rok
										   && x.Obdobi == data.Obdobi
										   && x.TypObdobi == data.TypObdobi
										   && x.Verze == data.NasledneKVerzi
										select x).Any();

						if (!maxVerze)
							SupervisorCore.ShowDialogMessage("Není období k následnému hlášení");
					}
				}
			}

			// Před uložením dat zvalidujeme, zda všechna data jsou vyplněna a nevzniká duplikace vytvářením nového hlášení v období, pro něž
			// hlášení již existuje
			if (e.Reason == IAXObjectChangedReasonEnum.BeforeEdit)
			{
				// A zero period or year sets the error and returns at once, skipping the duplicate
				// query.
				if (data.Obdobi == 0 || data.Rok == 0)
				{
					e.Error = "Nezadáno období souhrnného hlášení DPH";
					return;
				}

				// The condition x != data excludes the record being saved, so editing an existing
				// report does not count as its own duplicate.
				var souhrnneHlaseni = from x in data.Session.Query<SouhrnneHlaseniDPH>()
									  where x.Rok == data.Rok
										 && x.TypObdobi == data.TypObdobi
										 && x.Obdobi == data.Obdobi
										 && x.Verze == data.Verze
										 && x != data
									  select x;

				if (souhrnneHlaseni.Any())
					e.Error = $"Duplicitní hlášení - Rok {data.Rok} Typ {data.TypObdobi} Období {data.Obdobi} Verze {data.Verze}";
			}
		}

		/// <summary>
		/// Names exactly the properties that the AfterPropertyChanged branch reacts to.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get { return new Collection<string>() { "Obdobi", "TypObdobi", "FormaHlaseni" }; }
		}
	}
}
