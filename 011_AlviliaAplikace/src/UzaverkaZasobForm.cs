/*
 * Screen for closing a stock period, driven by the record that ParametrySklad.DejUzaverku returns.
 * It shows the current processing year and month and whether entry and editing of documents is
 * locked. It also shows how many receipts (Prijemka) dated in that month are posted and how many
 * are not. Each button handler opens its own session, loads the record afresh, changes and saves
 * it. It then refreshes the controls through NastavKontrolyUzavreni and NastavKontrolyZuctovani,
 * which read their values from the record they are given.
 */
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
	public class UzaverkaZasobForm : FormKlasik
	{
		private Torravio.Framework.Application.AXTextDataField textBoxRok;

		private Torravio.Framework.Application.AXTextDataField textBoxMesic;

		private Torravio.Framework.Application.AXTextDataField textBoxAktualniObdobi;

		private Torravio.Framework.Application.AXTextDataField textBoxJeZuctovanoPrijemek;

		private Torravio.Framework.Application.AXTextDataField textBoxChybiZuctovatPrijemek;

		private Torravio.Framework.Application.AXButtonDataField buttonOductujPrijemky;

		private Torravio.Framework.Application.AXButtonDataField buttonZuctujPrijemky;

		private Torravio.Framework.Application.AXCaptionDataField captionAktualniObdobi;

		private Torravio.Framework.Application.AXButtonDataField buttonPredchoziMesic;

		private Torravio.Framework.Application.AXButtonDataField buttonUzavriOtevriPorizeni;

		private Torravio.Framework.Application.AXButtonDataField buttonPrepocetKaretton;

		private Torravio.Framework.Application.AXButtonDataField buttonPrepocetCen;

		private Torravio.Framework.Application.AXCaptionDataField captionUzavrenoOtevrenoPorizeni;

		private Torravio.Framework.Application.AXButtonDataField buttonDalsiMesic;

		public UzaverkaZasobForm(Torravio.Framework.AXFormTask task = null) : base(task)
		{
		}

		protected override void Init()
		{
			base.Init();
			buttonPredchoziMesic = new Torravio.Framework.Application.AXButtonDataField(this, "buttonPredchoziMesic")
			{
				Caption = "Návrat"
			};
			Add(buttonPredchoziMesic);
			buttonPredchoziMesic.Clicked += buttonPredchoziMesic_Clicked;
			// Its caption is left empty here; NastavKontrolyUzavreni sets it to Povolit or Zakázat
			// according to the lock state.
			buttonUzavriOtevriPorizeni = new Torravio.Framework.Application.AXButtonDataField(this, "buttonUzavriOtevriPorizeni");
			Add(buttonUzavriOtevriPorizeni);
			buttonUzavriOtevriPorizeni.Clicked += buttonUzavriOtevriPorizeni_Clicked;
			captionUzavrenoOtevrenoPorizeni = new Torravio.Framework.Application.AXCaptionDataField(this, "captionUzavrenoOtevrenoPorizeni");
			Add(captionUzavrenoOtevrenoPorizeni);
			buttonDalsiMesic = new Torravio.Framework.Application.AXButtonDataField(this, "buttonDalsiMesic")
			{
				Caption = "Uzavřít"
			};
			Add(buttonDalsiMesic);
			buttonDalsiMesic.Clicked += buttonDalsiMesic_Clicked;
			buttonPrepocetKaretton = new Torravio.Framework.Application.AXButtonDataField(this, "opravaButton")
			{
				Caption = "Prepocti zůstatky"
			};
			Add(buttonPrepocetKaretton);
			buttonPrepocetKaretton.Clicked += opravaButton_Clicked;
			buttonPrepocetCen = new Torravio.Framework.Application.AXButtonDataField(this, "prepocetCenButton")
			{
				Caption = "Prepočti ceny"
			};
			Add(buttonPrepocetCen);
			buttonPrepocetCen.Clicked += prepocetCenButton_Clicked;
			textBoxRok = new Torravio.Framework.Application.AXTextDataField(this, "textBoxRok")
			{
				Caption = "Rok"
			};
			Add(textBoxRok);
			textBoxMesic = new Torravio.Framework.Application.AXTextDataField(this, "textBoxMesic")
			{
				Caption = "Měsíc"
			};
			Add(textBoxMesic);
			captionAktualniObdobi = new Torravio.Framework.Application.AXCaptionDataField(this, "captionAktualniObdobi")
			{
				Caption = "Aktuální období zpracování"
			};
			Add(captionAktualniObdobi);
			textBoxAktualniObdobi = new Torravio.Framework.Application.AXTextDataField(this, "textBoxAktualniObdobi")
			{
				Caption = "Aktuální období zpracování"
			};
			Add(textBoxAktualniObdobi);
			textBoxJeZuctovanoPrijemek = new Torravio.Framework.Application.AXTextDataField(this, "textBoxJeZuctovanoPrijemek")
			{
				Caption = "Je zúčtováno příjemek"
			};
			Add(textBoxJeZuctovanoPrijemek);
			textBoxChybiZuctovatPrijemek = new Torravio.Framework.Application.AXTextDataField(this, "textBoxChybiZuctovatPrijemek")
			{
				Caption = "Chybí zúčtovat příjemek"
			};
			Add(textBoxChybiZuctovatPrijemek);
			buttonOductujPrijemky = new Torravio.Framework.Application.AXButtonDataField(this, "buttonOductujPrijemky")
			{
				Caption = "Stornovat"
			};
			Add(buttonOductujPrijemky);
			buttonOductujPrijemky.Clicked += buttonOductujPrijemky_Clicked;
			buttonZuctujPrijemky = new Torravio.Framework.Application.AXButtonDataField(this, "buttonZuctujPrijemky")
			{
				Caption = "Zúčtovat"
			};
			Add(buttonZuctujPrijemky);
			buttonZuctujPrijemky.Clicked += buttonZuctujPrijemky_Clicked;
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			ParametrySklad parametrySklad = ParametrySklad.DejUzaverku(session);
			if (parametrySklad != null)
			{
				NastavKontrolyUzavreni(parametrySklad);
				NastavKontrolyZuctovani(parametrySklad);
			}
		}

		private void buttonZuctujPrijemky_Clicked(object sender, EventArgs e)
		{
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			ParametrySklad aktualniUzaverka = ParametrySklad.DejUzaverku(session);
			// The period is read from the Rok and Mesic fields, cast to int. Adding a month and
			// subtracting a day gives the month's last day, e.g. month 2 of a leap year runs from
			// the 1st to the 29th.
			DateTime mesic = new DateTime((int)textBoxRok.Data, (int)textBoxMesic.Data, 1);
			int pocetUspesne = 0;
			int pocetNeuspesneProRok = 0;
			string protokol = "";
			BLSkladyCore.ZuctujDoklady<Prijemka>(mesic, mesic.AddMonths(1).AddDays(-1.0), ref pocetUspesne, ref pocetNeuspesneProRok, ref protokol, false);
			// The counts are refreshed for the period stored in the closing record, not for the
			// values in the fields.
			NastavKontrolyZuctovani(aktualniUzaverka);
		}

		private void buttonOductujPrijemky_Clicked(object sender, EventArgs e)
		{
		}

		private void buttonUzavriOtevriPorizeni_Clicked(object sender, EventArgs e)
		{
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			ParametrySklad parametrySklad = ParametrySklad.DejUzaverku(session);
			// Flips the lock. As in the other handlers, each change to the lock or the period is
			// followed by NastavDatumUzavreniEditace and then Save, before the controls are
			// refreshed from the same object.
			parametrySklad.JeUzamcenaEditace = !parametrySklad.JeUzamcenaEditace;
			parametrySklad.NastavDatumUzavreniEditace();
			parametrySklad.Save();
			NastavKontrolyUzavreni(parametrySklad);
			NastavKontrolyZuctovani(parametrySklad);
		}

		private void buttonPredchoziMesic_Clicked(object sender, EventArgs e)
		{
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			ParametrySklad parametrySklad = ParametrySklad.DejUzaverku(session);
			parametrySklad.PredchoziMesic();
			parametrySklad.NastavDatumUzavreniEditace();
			parametrySklad.Save();
			NastavKontrolyUzavreni(parametrySklad);
			NastavKontrolyZuctovani(parametrySklad);
		}

		private void prepocetCenButton_Clicked(object sender, EventArgs e)
		{
			string protokol = "";
			// The protokol text that OpravSkladoveKarty fills is not displayed.
			BLSklady.OpravSkladoveKarty(true, ref protokol, null, true);
		}

		private void opravaButton_Clicked(object sender, EventArgs e)
		{
			PrubehBehuUlohy task = new PrubehBehuUlohy();
		}

		private void buttonDalsiMesic_Clicked(object sender, EventArgs e)
		{
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			ParametrySklad parametrySklad = ParametrySklad.DejUzaverku(session);
			parametrySklad.DalsiMesic();
			parametrySklad.NastavDatumUzavreniEditace();
			parametrySklad.Save();
			// Only the closing controls are refreshed here, so the receipt counts keep the figures
			// counted before DalsiMesic ran until another action reloads them.
			NastavKontrolyUzavreni(parametrySklad);
		}

		/// <summary>
		/// Both period displays get the same text with unpadded numbers, e.g. month 3 shows as /3,
		/// not /03.
		/// </summary>
		private void NastavKontrolyUzavreni(ParametrySklad uzaverka)
		{
			if (uzaverka.JeUzamcenaEditace)
			{
				buttonUzavriOtevriPorizeni.Caption = "Povolit";
				captionUzavrenoOtevrenoPorizeni.Caption = "Pořízení a oprava dokladu je ukončena";
			}
			else
			{
				buttonUzavriOtevriPorizeni.Caption = "Zakázat";
				captionUzavrenoOtevrenoPorizeni.Caption = "Pořízení a oprava dokladu je povolena";
			}
			textBoxRok.Data = uzaverka.AktualniKalendarniRok;
			textBoxMesic.Data = uzaverka.AktualniKalendarniMesic;
			captionAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";
			textBoxAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";
		}

		private void NastavKontrolyZuctovani(ParametrySklad uzaverka)
		{
			using Session session = Torravio.Framework.SupervisorCore.GetSession();
			// Both counts use this method's own session and filter on the year and month of Datum
			// taken from the record passed in. Together they cover every receipt dated in that
			// month.
			int value = new XPQuery<Prijemka>(session).Where((Prijemka x) => x.Datum.Year == uzaverka.AktualniKalendarniRok && x.Datum.Month == uzaverka.AktualniKalendarniMesic).Count((Prijemka x) => x.JeZuctovan);
			int value2 = new XPQuery<Prijemka>(session).Where((Prijemka x) => x.Datum.Year == uzaverka.AktualniKalendarniRok && x.Datum.Month == uzaverka.AktualniKalendarniMesic).Count((Prijemka x) => !x.JeZuctovan);
			textBoxJeZuctovanoPrijemek.Data = value;
			textBoxChybiZuctovatPrijemek.Data = value2;
		}
	}
}
