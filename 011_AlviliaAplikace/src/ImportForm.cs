/*
 * A form with three buttons that seeds a fixed set of code-list records through DataSpace. "Full
 * import" asks for a file, stores a Jet connection string for it and seeds with progress shown.
 * "WINKKS" seeds directly. "ukaz" toggles the progress display. The static NaplnCiselniky does the
 * same seeding from a form that is never shown. naplnciselniky creates every record first and
 * persists them all with one DataSpace.Save. It keeps some of the records in fields for later use
 * on the form.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Komunikace;
using Torravio.Framework;
using Torravio.Framework.Application;


namespace Alvilia.Aplikace
{
	/// <summary>
	/// Builds its buttons in Init. Its field state is filled by naplnciselniky, so the stored
	/// categories, order states and work item are null until seeding has run.
	/// </summary>
	public class ImportForm : AXForm
	{
		#region Konstrukce formuláře

		AXButtonDataField importButton;
		/// <summary>
		/// The connection string. Init sets it to an ACE 12.0 provider path, and the Full import
		/// handler replaces it with a Jet 4.0 string for the chosen file.
		/// </summary>
		string conn;

		/// <summary>
		/// The task defaults to null and is handed straight to the base form. NaplnCiselniky relies
		/// on this when it builds a form without a task.
		/// </summary>
		public ImportForm(AXFormTask task = null) : base(task)
		{
		}

		/// <summary>
		/// Runs base.Init before adding the three buttons. Each button's Clicked event is routed to
		/// its own handler.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			importButton = new AXButtonDataField(this, "importButton");
			importButton.Caption = "Full import";
			Add(importButton);
			importButton.Clicked += importButton_Clicked;

			AXButtonDataField winkksbtn = new AXButtonDataField(this, "Winkks");
			winkksbtn.Caption = "WINKKS";
			winkksbtn.Clicked += winkks_Clicked;
			Add(winkksbtn);

			conn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=d:\\wkdata\\Kniha_dat.mdb";

			AXButtonDataField show = new AXButtonDataField(this, "show");
			show.Caption = "ukaz";
			show.Clicked += showform_Clicked;
			Add(show);
		}

		/// <summary>
		/// IsProgressShown decides the branch. A first click shows progress with the caption
		/// "pokus" and no detail text, and the next click hides it again.
		/// </summary>
		void showform_Clicked(object sender, EventArgs e)
		{
			if (!IsProgressShown)
			{
				ShowProgress("pokus", null);
			}
			else
			{
				HideProgress();
			}
		}

		/// <summary>
		/// Seeds the code lists without asking for a file and without any progress display.
		/// </summary>
		void winkks_Clicked(object sender, EventArgs e)
		{
			// Passing true takes the same seeding path as NaplnCiselniky.
			naplnciselniky(true);
		}

		/// <summary>
		/// When the dialog is cancelled nothing changes, and conn keeps its previous value. On OK,
		/// the progress display brackets the seeding call, so it stays visible for the whole time
		/// the records are created and saved.
		/// </summary>
		void importButton_Clicked(object sender, EventArgs e)
		{
			OpenFileDialog odf = new OpenFileDialog();
			if (odf.ShowDialog() == DialogResult.OK)
			{
				conn = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", odf.FileName);
				ShowProgress("načítám ...", "Naplňuji číselníky");
				naplnciselniky(false);
				HideProgress();
			}
		}

		#endregion

		#region Vyprazdnovani dat

		/// <summary>
		/// Calls ClearDatabase on the data space's XPO session. This acts on the whole database
		/// behind that session, not only on the records seeded by this form.
		/// </summary>
		void VymazVse()
		{
			DataSpace.Session.ClearDatabase();
		}

		#endregion

		/// <summary>
		/// Builds a form instance only to reach DataSpace and the instance seeding method. The form
		/// is never shown, so no progress display appears.
		/// </summary>
		public static void NaplnCiselniky()
		{
			ImportForm importForm = new ImportForm(null);

			importForm.naplnciselniky(true);
		}

		/// <summary>
		/// Creates each record in DataSpace and saves them together at the end. Nothing is looked
		/// up first, so every call adds another full set. Records that reference others are created
		/// after their targets: the hour unit before the work item, the contact DataInfos before
		/// the categories, and the 2013 year before the document series.
		/// </summary>
		private void naplnciselniky(bool prepsat)
		{
			// pracpomer is kept in a field. The other activity kinds stay reachable only through
			// DataSpace after this method returns.
			pracpomer = new DruhVydelecneCinnosti(DataSpace) { Kod = "PRP", Nazev = "Pracovní poměr" }; ;
			DruhVydelecneCinnosti jednatel = new DruhVydelecneCinnosti(DataSpace) { Kod = "JED", Nazev = "Jednatel, společník" }; ;
			DruhVydelecneCinnosti dpp = new DruhVydelecneCinnosti(DataSpace) { Kod = "DPP", Nazev = "Dohoda o provedení práce" }; ;
			DruhVydelecneCinnosti dpc = new DruhVydelecneCinnosti(DataSpace) { Kod = "DPČ", Nazev = "Dohoda o pracovní činnosti" }; ;

			Jednotka jdne = new Jednotka(DataSpace) { Kod = "hod", Nazev = "Hodiny" };
			Jednotka jks = new Jednotka(DataSpace) { Kod = "ks", Nazev = "Kusy" };

			// Each DataInfo identifies a contact record type. A category's TypKontaktu ties it to
			// that type, so the landline, mobile and fax categories all share TInfo.
			DataInfo PAInfo = SupervisorKlasikCore.DejDataInfo(typeof(PostovniAdresa), DataSpace);
			DataInfo EAInfo = SupervisorKlasikCore.DejDataInfo(typeof(ElektronickaAdresa), DataSpace);
			DataInfo TInfo = SupervisorKlasikCore.DejDataInfo(typeof(Telefon), DataSpace);
			DataInfo UInfo = SupervisorKlasikCore.DejDataInfo(typeof(BankovniUcet), DataSpace);
			DataInfo WSInfo = SupervisorKlasikCore.DejDataInfo(typeof(WebovaStranka), DataSpace);

			KategorieKontaktu sidlo = new KategorieKontaktu(DataSpace) { TypKontaktu = PAInfo, Nazev = "Sídlo", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniSidlo };
			pevnalinkaKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = TInfo, Nazev = "Pevná linka práce", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniPevnaLinka };
			mobilKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = TInfo, Nazev = "Mobil", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniMobil };
			emailKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = EAInfo, Nazev = "Služební email", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniEmail };
			KategorieKontaktu osobniemail = new KategorieKontaktu(DataSpace) { TypKontaktu = EAInfo, Nazev = "Osobní email", SystemovaKategorie = SystemoveKategorieKontaktuEnum.Nezarazene };
			// Carries the same Nazev as pevnalinkaKategorie. The two records differ only in
			// SystemovaKategorie, which is FaxFirmy here.
			faxKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = TInfo, Nazev = "Pevná linka práce", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FaxFirmy };
			buKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = UInfo, Nazev = "Bankovní účet", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniBU };
			wwwKategorie = new KategorieKontaktu(DataSpace) { TypKontaktu = WSInfo, Nazev = "Webová stránka", SystemovaKategorie = SystemoveKategorieKontaktuEnum.FiremniWebova };

			KategorieSubjektu odberatel = new KategorieSubjektu(DataSpace) { Nazev = "Odběratelé" };
			KategorieSubjektu dodavatel = new KategorieSubjektu(DataSpace) { Nazev = "Dodavatelé" };

			// Rok and Nazev are strings. The year spans 1 January to 31 December 2013, both days
			// included.
			UcetniRok rok2013 = new UcetniRok(DataSpace) { Rok = "2013", Nazev = "2013", DatumOd = new DateTime(2013, 1, 1), DatumDo = new DateTime(2013, 12, 31) };
			// Document series "DL" for the DodaciList type within the 2013 year, numbered from 1
			// to 1000.
			RadaDokladu rada = new RadaDokladu(DataSpace) { UcetniRok = rok2013, TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList), DataSpace), Rada = "DL", CisloOd = 1, CisloDo = 1000, CisloMax = -1 };

			// Two states are active (Nabídka, Realizace) and three are inactive. Only Realizace
			// and Dokončeno are kept in fields, as the active and inactive defaults.
			StavZakazky nabidka = new StavZakazky(DataSpace) { Nazev = "Nabídka", JeAktivni = true };
			StavZakazky odmitnuta = new StavZakazky(DataSpace) { Nazev = "Odmitnuta", JeAktivni = false };
			aktivniStavZakazky = new StavZakazky(DataSpace) { Nazev = "Realizace", JeAktivni = true };
			neaktivniStavZakazky = new StavZakazky(DataSpace) { Nazev = "Dokončeno", JeAktivni = false };
			StavZakazky pozastavena = new StavZakazky(DataSpace) { Nazev = "Pozastavena", JeAktivni = false };

			// All dates are fixed in 2013. Easter Monday is entered as 1 April, its 2013 date, so
			// this set matches only that year.
			StatniSvatek novy_rok = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 1, 1), Nazev = "Nový rok" };
			StatniSvatek velikonocni = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 4, 1), Nazev = "Velikonoční pondělí" };
			StatniSvatek prace = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 5, 1), Nazev = "Svátek práce" };
			StatniSvatek vitezstvi = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 5, 8), Nazev = "Den vitězství" };
			StatniSvatek cyril = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 7, 5), Nazev = "Den slovanských věrozvěstů Cyrila s Metoděje" };
			StatniSvatek hus = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 7, 6), Nazev = "Den upálení mistra Jana Husa" };
			StatniSvatek statnost = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 9, 28), Nazev = "Den české státnosti" };
			StatniSvatek vznik = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 10, 28), Nazev = "Den vzniku samostatného českého státu" };
			StatniSvatek svoboda = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 11, 17), Nazev = "Den boje za svobodu a demokracii" };
			StatniSvatek stedry = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 12, 24), Nazev = "Štědrý den" };
			StatniSvatek svatek1 = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 12, 25), Nazev = "1.svátek vánoční" };
			StatniSvatek svatek2 = new StatniSvatek(DataSpace) { Datum = new DateTime(2013, 12, 26), Nazev = "2.svátek vánoční" };

			// Barva is stored as an ARGB int. For example, FromArgb(255, 51, 51) gets alpha 255
			// and gives 0xFFFF3333, which is -52429 as an int. Poradi runs from 1 to 8, with 7
			// used by both Soukromě and Placené volno. Náhradní volno and Placené volno use the
			// NemocLekar kind of time.
			TypPrichodOdchod smena = new TypPrichodOdchod(DataSpace) { Nazev = "Směna", NazevPrichod = "do práce", NazevOdchod = "KONEC", Poradi = 1, Kod = "SM", DruhDoby = DruhPracovniDobyEnum.Pracovni, Barva = Color.ForestGreen.ToArgb() };
			TypPrichodOdchod obeda = new TypPrichodOdchod(DataSpace) { Nazev = "Oběd", NazevPrichod = "z oběda", NazevOdchod = "na oběd", Poradi = 2, Kod = "OB", DruhDoby = DruhPracovniDobyEnum.Obed, Barva = Color.DodgerBlue.ToArgb() };
			TypPrichodOdchod slpoh = new TypPrichodOdchod(DataSpace) { Nazev = "Služebně", NazevPrichod = "z pochůzky", NazevOdchod = "na pochůzku", Poradi = 3, Kod = "SO", DruhDoby = DruhPracovniDobyEnum.Pracovni, Barva = Color.ForestGreen.ToArgb() };
			TypPrichodOdchod lekar = new TypPrichodOdchod(DataSpace) { Nazev = "Lékař", NazevPrichod = "od lékaře", NazevOdchod = "k lékaři", Poradi = 4, Kod = "L", DruhDoby = DruhPracovniDobyEnum.NemocLekar, Barva = Color.FromArgb(255, 51, 51).ToArgb() };
			TypPrichodOdchod nemoc = new TypPrichodOdchod(DataSpace) { Nazev = "Nemoc", NazevPrichod = "nemoc", NazevOdchod = "nemoc", Poradi = 5, Kod = "N", DruhDoby = DruhPracovniDobyEnum.NemocLekar, Barva = Color.FromArgb(255, 51, 51).ToArgb() };
			TypPrichodOdchod nahvolno = new TypPrichodOdchod(DataSpace) { Nazev = "Náhradní volno", NazevPrichod = "Náhradní volno", NazevOdchod = "Náhradní volno", Poradi = 6, Kod = "NV", DruhDoby = DruhPracovniDobyEnum.NemocLekar, Barva = Color.FromArgb(255, 51, 51).ToArgb() };
			TypPrichodOdchod rsoukromy = new TypPrichodOdchod(DataSpace) { Nazev = "Soukromě", NazevPrichod = "soukromě", NazevOdchod = "soukromě", Poradi = 7, Kod = "SK", DruhDoby = DruhPracovniDobyEnum.Soukromy, Barva = Color.Yellow.ToArgb() };
			TypPrichodOdchod placenevolno = new TypPrichodOdchod(DataSpace) { Nazev = "Placené volno", NazevPrichod = "placené volno", NazevOdchod = "placené volno", Poradi = 7, Kod = "PV", DruhDoby = DruhPracovniDobyEnum.NemocLekar, Barva = Color.FromArgb(255, 51, 51).ToArgb() };
			TypPrichodOdchod sluzebce = new TypPrichodOdchod(DataSpace) { Nazev = "Služební cesta", NazevPrichod = "ze služební cesty", NazevOdchod = "na službní cestu", Poradi = 8, Kod = "SC", DruhDoby = DruhPracovniDobyEnum.Pracovni, Barva = Color.ForestGreen.ToArgb() };


			// The four absence items carry no unit or prices. The PR work item is measured in the
			// hour unit created above, with cost and revenue price both 500.
			PolozkaPrace dovolena = new PolozkaPrace(DataSpace) { Kod = "DOV", Nazev = "Dovolená", Absence = true };
			PolozkaPrace statni = new PolozkaPrace(DataSpace) { Kod = "SVA", Nazev = "Státní svátek", Absence = true };
			PolozkaPrace nemocenska = new PolozkaPrace(DataSpace) { Kod = "NEM", Nazev = "Nemocenská", Absence = true };
			PolozkaPrace nahradnivolno = new PolozkaPrace(DataSpace) { Kod = "NVO", Nazev = "Náhradní volno", Absence = true };
			produktPrace = new PolozkaPrace(DataSpace) { Kod = "PR", Nazev = "Práce", Jednotka = jdne, CenaNaklad = 500, CenaVynos = 500 };

			// A single Save persists everything created above. If it returns false, the exception
			// held by DataSpace is shown at Error severity and nothing is retried.
			if (!DataSpace.Save(true))
			{
				SupervisorCore.ShowException(DataSpace.Exception, LogSeverityEnum.Error);
			}
		}

		/// <summary>
		/// Records created during seeding that stay reachable on the form afterwards.
		/// </summary>
		DruhVydelecneCinnosti pracpomer;
		KategorieKontaktu pevnalinkaKategorie;
		KategorieKontaktu mobilKategorie;
		KategorieKontaktu wwwKategorie;
		KategorieKontaktu faxKategorie;
		KategorieKontaktu emailKategorie;
		KategorieKontaktu buKategorie;
		PolozkaPrace produktPrace;

		/// <summary>
		/// Lookup tables keyed by int or by string, created empty with the form.
		/// </summary>
		Dictionary<int, Zakazka> zakazkyg = new();
		Dictionary<int, Zakazka> zakazky = new();
		Dictionary<string, Zakazka> zakazkyozn = new();
		Dictionary<string, TypZakazky> typy = new();
		Dictionary<int, Firma> firmy = new();
		Dictionary<int, Osoba> osoby = new();
		Dictionary<int, Zamestnanec> uzivatele = new();
		Dictionary<int, Stredisko> strediska = new();
		StavZakazky aktivniStavZakazky;
		StavZakazky neaktivniStavZakazky;

		#region Pomocne : Konvertory dat

		/// <summary>
		/// Clamps a date into the range from 1800-01-01 to 9999-12-31 00:00. For example,
		/// 1753-05-01 becomes 1800-01-01, and 9999-12-31 15:00 becomes 9999-12-31 00:00 because it
		/// is later than the upper bound.
		/// </summary>
		private DateTime ConvertToSQLDatetime(DateTime date)
		{
			DateTime min = new DateTime(1800, 1, 1, 00, 00, 00);
			if (date < min) return min;
			DateTime max = new DateTime(9999, 12, 31, 00, 00, 00);
			if (date > max) return max;

			return date;
		}

		#endregion
	}
}
