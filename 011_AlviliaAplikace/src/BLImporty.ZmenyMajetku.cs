/*
 * Loads asset records from a spreadsheet and imports them into a data space, building for each
 * asset an opening change document. Its rows carry acquisition, an optional tax correction and
 * appreciation, and accumulated tax and accounting depreciation up to the cut-off date. Two public
 * entry points each show a wait window while reading and another while importing. One works on a
 * data space supplied by the caller; the other opens its own, makes it editable and logs the row
 * count. Change kinds are looked up by code into a cache that the document builder reads, and
 * messages accumulate in the ref protokol string.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
	public partial class BLImporty
	{
		/// <summary>
		/// Builds one opening-balance change document for a single asset. Returns false and appends
		/// to protokol when no document series or document can be created, or a needed change kind
		/// is missing; nothing is added in that case.
		/// </summary>
		private static bool ZalozZmenyPorizeniMajetku(DatovyProstor dp, Majetek novyMajetek, ImportovanyMajetek majetek, DateTime StavKeDni, string kodradyMajetku, DruhyZmenMajetkuCache druhyZmen, ref string protokol)
		{
			RadaDokladu rada = RadaDokladu.DejRadu(typeof(ZmenaMajetku), UcetniRok.DejRokProDatum(StavKeDni, dp), kodradyMajetku, dp);
			// Rejects a missing series or one whose document type is not the asset change type;
			// only this failure also logs an event.
			if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ZmenaMajetku))
			{
				protokol += string.Format("Nenalezena řada dokladů Změna majetku pro kód řady {0}{1}", kodradyMajetku, Environment.NewLine);
				SupervisorCore.LogEvent("Zařazení do majetku - chyba", protokol);
				return false;
			}

			// Uses the same condition as the correction branch below, so kind 02 is required only
			// when that row will be written.
			if (majetek.PorizovaciCenaDanova > 0 && majetek.PorizovaciCenaDanova != majetek.PorizovaciCenaUcetni && druhyZmen.PorizeniKorekceDan == null)
			{
				protokol += "Chybí druh změny majetku 02 pro " + novyMajetek.EvidencniCislo + "\n";
				return false;
			}
			if (majetek.DatumZhodnoceni != null && druhyZmen.Zhodnoceni == null)
			{
				protokol += "Chybí druh změny majetku 31 pro " + novyMajetek.EvidencniCislo + "\n";
				return false;
			}

			// All checks run before the document is created, so an early return leaves no partly
			// filled document.
			ZmenaMajetku zmena = Doklad.Poridit(rada) as ZmenaMajetku;
			if (zmena == null)
			{
				protokol += "Nelze vytvořit změnový dokladu majetku pro " + novyMajetek.EvidencniCislo + "\n";
				return false;
			}

			zmena.DruhDokladu = DruhZmenovehoDokladuMajetkuEnum.Zařazení;

			zmena.Datum = StavKeDni;

			zmena.JeDrobny = novyMajetek.JeDrobny;

			var radek = new RadekZmenaMajetku(dp)
			{
				Majetek = novyMajetek,
				DruhZmeny = druhyZmen.Porizeni,
				DatumZmeny = majetek.DatumZarazeni,
				Mnozstvi = 1,
				Castka = majetek.PorizovaciCenaUcetni,
				Stredisko = majetek.Stredisko,
				Umisteni = majetek.Umisteni,
			};
			zmena.Radky.Add(radek);


			radek.DatumZmeny = majetek.DatumZarazeni;
			// Tax price 120000 and accounting price 100000 give a correction row of 20000. A
			// quantity of 0 leaves the item count unchanged.
			if (majetek.PorizovaciCenaDanova > 0 && majetek.PorizovaciCenaDanova != majetek.PorizovaciCenaUcetni)
			{
				radek = new RadekZmenaMajetku(dp)
				{
					Majetek = novyMajetek,
					DruhZmeny = druhyZmen.PorizeniKorekceDan,
					DatumZmeny = majetek.DatumZarazeni,
					Mnozstvi = 0,
					Castka = majetek.PorizovaciCenaDanova - majetek.PorizovaciCenaUcetni
				};
				zmena.Radky.Add(radek);

				radek.DatumZmeny = majetek.DatumZarazeni;
			}
			// A null appreciation date skips this row entirely, so kind 31 may be absent for such
			// assets.
			if (majetek.DatumZhodnoceni != null)
			{
				var datumZhodnoceni = (DateTime)majetek.DatumZhodnoceni;
				radek = new RadekZmenaMajetku(dp)
				{
					Majetek = novyMajetek,
					DruhZmeny = druhyZmen.Zhodnoceni,
					DatumZmeny = datumZhodnoceni,
					Mnozstvi = 0,
					Castka = majetek.CenaZhodnoceni
				};
				zmena.Radky.Add(radek);

				radek.DatumZmeny = datumZhodnoceni;
			}
			// Accumulated tax depreciation is tax price minus tax residual, for example 120000 -
			// 80000 = 40000. The years written off are counted inclusively from placement to the
			// cut-off.
			radek = new RadekZmenaMajetku(dp)
			{
				Majetek = novyMajetek,
				DruhZmeny = druhyZmen.PocDanOdpisy,
				DatumZmeny = StavKeDni,
				Mnozstvi = 1,
				Castka = majetek.PorizovaciCenaDanova - majetek.ZustatkovaCenaDanova,
				LetOdpisovani = RozdilVKalendarnichLetech(majetek.DatumZarazeni, StavKeDni)
			};
			zmena.Radky.Add(radek);

			radek.DatumZmeny = StavKeDni;

			// Accounting depreciation is computed the same way from accounting prices; unlike the
			// tax row, it has no years value.
			radek = new RadekZmenaMajetku(dp)
			{
				Majetek = novyMajetek,
				DruhZmeny = druhyZmen.PocUctOdpisy,
				DatumZmeny = StavKeDni,
				Mnozstvi = 1,
				Castka = majetek.PorizovaciCenaUcetni - majetek.ZustatkovaCenaUcetni
			};
			zmena.Radky.Add(radek);

			radek.DatumZmeny = StavKeDni;
			return true;
		}

		/// <summary>
		/// Counts calendar years inclusively: the same year gives 1, and start year Y with end year
		/// Y+2 gives 3. It throws if the end precedes the start.
		/// </summary>
		public static int RozdilVKalendarnichLetech(DateTime od, DateTime do_)
		{
			if (do_ < od)
			{
				throw new ArgumentException("Datum 'do' nesmí být menší než datum 'od'.");
			}

			return do_.Year - od.Year + 1;
		}
		/// <summary>
		/// Codes 01, 81 and 91 are mandatory and throw if absent. Codes 02 and 31 may stay null and
		/// are checked per asset only when needed.
		/// </summary>
		private static DruhyZmenMajetkuCache NactiDruhyZmenMajetku(Session session)
		{
			var druhyZmen = new DruhyZmenMajetkuCache
			{
				Porizeni = session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "01"),
				PorizeniKorekceDan = session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "02"),
				Zhodnoceni = session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "31"),
				PocDanOdpisy = session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "81"),
				PocUctOdpisy = session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "91"),
			};

			if (druhyZmen.Porizeni == null ||
			    druhyZmen.PocDanOdpisy == null ||
			    druhyZmen.PocUctOdpisy == null)
			{
				throw new InvalidOperationException("Chybí číselník DruhZmenyMajetku.");
			}

			return druhyZmen;
		}

		/// <summary>
		/// Works on the caller's data space as given, without setting Editable or logging the row
		/// count.
		/// </summary>
		public static void ImportMajetkuXLS_ref(DatovyProstor datovyProstor, string JmenoXLSSouboru, string kodradyMajetku, DateTime datumNavedeni, ref string protokol)
		{
			SupervisorCore.ShowWaitWindow("Načítám vstupní data");
			var data = NactiDataZeSouboruMajetek(datovyProstor, JmenoXLSSouboru, ref protokol);
			SupervisorCore.HideWaitForm();

			SupervisorCore.ShowWaitWindow("Importuji majetek");
			ImportujMajetek(datovyProstor, data, kodradyMajetku, datumNavedeni, ref protokol);
			SupervisorCore.HideWaitForm();
		}

		public static void ImportPocStavuMajetkuXLS(string JmenoXLSSouboru, string kodradyMajetku,
			DateTime datumNavedeni, ref string protokol)
		{
			// The data space is disposed when the using block ends, after the import.
			using (var datovyProstor = new DatovyProstor())
			{
				SupervisorCore.ShowWaitWindow("Načítám vstupní data");
				var data = NactiDataZeSouboruMajetek(datovyProstor, JmenoXLSSouboru, ref protokol);
				protokol += $"Načteno {data.Count} řádků.{System.Environment.NewLine}{System.Environment.NewLine}";
				SupervisorCore.HideWaitForm();

				SupervisorCore.ShowWaitWindow("Importuji majetek");
				// Editing is switched on only after the data has been read, just before the import
				// writes records.
				datovyProstor.Editable = true;
				protokol += System.Environment.NewLine + "Import načtených dat" + System.Environment.NewLine;
				ImportujMajetek(datovyProstor, data, kodradyMajetku, datumNavedeni, ref protokol);
				SupervisorCore.HideWaitForm();
			}
		}
	}
}
