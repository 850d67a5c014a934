/*
 * Validates fixed asset records as they are edited and saved. New assets start as small, and the
 * stored change document is reset whenever an asset becomes editable. Property validation trims
 * and checks the inventory number, takes the depreciation group and account from the
 * classification, and switches depreciation methods when the small flag flips. It also stamps
 * location changes and deletes an unsaved machine that gets detached. On Apply it checks the
 * required fields, and for a saved asset whose target person or place differs it creates one
 * location-change document from the configured series. GenerujInventarniCislo derives the next
 * sequential number.
 */
using System;
using System.Collections.ObjectModel;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Linq;
		
namespace Alvilia.Aplikace
{		
	/// <summary>
	/// Validace majetku.
	/// </summary>
	[AXProxy(typeof(Majetek))]
	public class MajetekValiadce : Validace<Majetek>
	{
		public MajetekValiadce(AXSpace dataSpace) : base(dataSpace)
		{

		}


		/// <summary>
		/// Holds the location-change document made on the last Apply, so one save creates at most
		/// one; reset when an asset becomes editable.
		/// </summary>
		private ZmenaMajetku dokladZmeny;
		public override void OnChanged(Majetek data, IAXObjectChangedEventArgs e)
		{			
			base.OnChanged(data, e);

			// The reset lets each editing session produce its own change document.
			if (e.BecomeEditable)
			{
				if (data.IsNew)
					data.JeDrobny = true;
				dokladZmeny = null;
			}

			if (e.Reason == IAXObjectChangedReasonEnum.Validate && !data.IsDeleted)
			{
				if (e.PropertyName == "Cislo")
				{
					// The number is trimmed before the lookup; a duplicate only raises a message
					// box and does not set e.Error.
					data.Cislo = data.Cislo?.Trim();
					if (new XPQuery<Majetek>(data.Session).Any(x => x.Cislo == data.Cislo))
					{
						SupervisorCore.ShowDialogMessage(
							String.Format("Majetek s inv.číslem {0} již v systému existuje!",
								data.Cislo), "Upozornění", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Error);
					}
				}
				if (e.PropertyName == "Klasifikace" && data.Klasifikace != null)
				{
					if (data.Klasifikace.OdpisovaSkupina != null)
					{
						data.OdpisovaSkupina = data.Klasifikace.OdpisovaSkupina;
					}
					if (data.Klasifikace.Ucet != null)
					{
						data.Ucet = data.Klasifikace.Ucet;
					}

					// Only the Neodepisovat method is switched, and only when the classification
					// brings a group; other chosen methods stay.
					if (data.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat
						&& data.Klasifikace.OdpisovaSkupina != null)
					{
						data.ZpusobDanovychOdpisu = ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny;
					}

				}
				// Both values must be booleans and must differ, so an initial null or an unchanged
				// value leaves the methods alone.
				if (e.PropertyName == "JeDrobny" && e.NewValue is Boolean && e.OldValue is Boolean && !Equals(e.NewValue, e.OldValue))
				{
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

				// The date defaults to today only when unset, and the previous note is cleared
				// before validation and saving are forced.
				if (e.PropertyName == "NaOsobu" || e.PropertyName == "NaMisto")
				{
					DateTime? datumZmeny = data.DatumZmenyUmisteni;
					if (datumZmeny == null)
					{
						data.DatumZmenyUmisteni = DateTime.Today;
					}

					data.PoznamkaZmenyUmisteni = null;
					data.ForceObjectValidation();
					data.ForceObjectSaving();
				}
				if (e.PropertyName == "Stroj" && data.Stroj == null)
				{
					// Only a never-saved machine is deleted when detached; saved machines remain.
					Stroj starý = e.OldValue as Stroj;
					if (starý != null && starý.IsNew)
					{
						starý.Delete();
					}
				}
			}
			if (e.Reason == IAXObjectChangedReasonEnum.Apply)
			{
				// The account is required only for long-term assets, and a missing number is
				// reported first.
				e.Error = null;
				if (String.IsNullOrEmpty(data.Cislo))
				{
					e.Error = "Nezadáno inventární číslo";
				}
				else if (data.JeDlouhodoby && data.Ucet == null)
					{
						e.Error = "Nezadán majetkový účet";
					}

				// This runs only for saved assets, at most once per editing session, and only with
				// a configured series code.
				if (!data.IsNew && dokladZmeny == null && !String.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku))
				{
					// It triggers when a target person or place is set and differs from the
					// current NaOsobe or NaMiste.
					if ((data.NaOsobu != null && data.NaOsobe != data.NaOsobu) ||
						(data.NaMisto != null && data.NaMiste != data.NaMisto))
					{
						// The series is looked up for the accounting year containing today's date.
						RadaDokladu rada = RadaDokladu.DejRadu(typeof(ZmenaMajetku),
							UcetniRok.DejRokProDatum(DateTime.Today, data.Session), 
							SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku,
							data.Session);


						// A missing series, or one for another document type, stops here before
						// anything is created.
						if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ZmenaMajetku))
						{
							e.Error = String.Format("Nelze zmenit umístění{1}Nenalezena řada pro změnový doklad s kódem {0}{1}",
								SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku, Environment.NewLine);
							return;
						}
						Doklad zmenovyDoklad = Doklad.Poridit(rada);
						if (!(zmenovyDoklad is ZmenaMajetku))
						{
							// += appends to an earlier error, such as a missing account.
							e.Error += String.Format("Změnový doklad nejde vytvořit (neočekávána chyba){0}", Environment.NewLine);
							return;
						}

						// With no change date set, the current time is used.
						DateTime datumZmeny = data.DatumZmenyUmisteni ?? DateTime.Now;

						ZmenaMajetku zmena = zmenovyDoklad as ZmenaMajetku;

						if (data.JeDrobny)
						{
							zmena.JeDrobny = true;
						}
						else
						{
							zmena.JeDrobny = false;
						}

						zmena.Popis = data.PoznamkaZmenyUmisteni;
						RadekZmenaMajetku rad = new RadekZmenaMajetku(data.Session);
						zmena.Radky.Add(rad);
						rad.Majetek = data;
						// The change kind is the one whose Kod is "49", or null if there is none.
						rad.DruhZmeny = new XPQuery<DruhZmenyMajetku>(data.Session).FirstOrDefault(x => x.Kod == "49");
						rad.Osoba = data.NaOsobu;
						rad.Umisteni = data.NaMisto;
						rad.DatumZmeny = datumZmeny;

						dokladZmeny = zmena;
						// Returning skips the note update on the last movement's document below.
						return;
					}
				}
				if (data.PosledniZmenaOsobyPohyb?.Doklad != null)
				{
					data.PosledniZmenaOsobyPohyb.Doklad.Popis = data.PoznamkaZmenyUmisteni;
				}
			}
			
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				return new Collection<string> { 
					"Cislo", 
					"Klasifikace",
					"JeDrobny",
					"NaOsobu",
					"Stroj"
				};
			}
		}

		/// <summary>
		/// Generuje inventární číslo.
		/// </summary>
		public virtual String GenerujInventarniCislo(Majetek majetek)
		{
			String snovecislo = "";
			try
			{

				string prefix;
	
				string prefixne;
				int cisloDelka;

				// Small assets use prefix "D"; other assets have no prefix and exclude numbers
				// starting with "D". A length setting of 0 becomes 5.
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

				if (cisloDelka == 0)
				{
					cisloDelka = 5;
				}

				int prefixDelka = prefix.Length;
				int prefixdeklane = prefixne.Length;

				int vysledek = 0;

				// Only numbers of the exact prefix-plus-digits length are compared, and zero
				// padding makes string order match numeric order.
				String ci = new XPQuery<Majetek>(majetek.Session)
					.Where(x => x.Cislo != null && x.Cislo.Length == (prefixDelka + cisloDelka) && (prefixDelka == 0 || x.Cislo.Substring(0, prefixDelka) == prefix) && (prefixdeklane == 0 || x.Cislo.Substring(0, prefixdeklane) != prefixne))
					.OrderByDescending(x => x.Cislo).FirstOrDefault()?.Cislo;
				if (!String.IsNullOrWhiteSpace(ci))
				{
					// Example: for a small asset with length 5, highest "D00042" gives 42, then
					// "43", "00043" and "D00043"; with none found, the result is "D00001".
					vysledek = Convert.ToInt32(ci.Substring(prefixDelka, cisloDelka));
				}

				snovecislo = (vysledek + 1).ToString();
				if (snovecislo.Length < cisloDelka)
					snovecislo = snovecislo.PadLeft(cisloDelka, '0');

				snovecislo = prefix + snovecislo;
			}
			catch (Exception)
			{
				// Any failure, such as a non-numeric digit part, yields an empty string.
				snovecislo = "";
			}
			return snovecislo;
		}
	}
}
