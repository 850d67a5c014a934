/*
 * Builds a taxable-income certificate for one employee and one year from payroll items
 * (MzdovaSlozka). Init creates the input controls, binds most of them to an AXDataObjectDataSource
 * wrapping the Pracovnik held in MujZamestnanec, and registers an employee filter condition. The
 * employee-number field and the employee lookup keep each other in step, and changing the number
 * unbinds the previous results. DejData reads the year's payroll rows and the per-year employee
 * card, aggregates them into a new Pracovnik, adds tax-relief rows padded to fixed counts, and
 * rebinds the controls and tables to it. DejNazevReportuvarianty picks a report layout suffix from
 * the chosen year.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.Xpo.Metadata.Helpers;
using Alvilia.Aplikace;
using DevExpress.XtraGrid.Columns;


namespace Alvilia.Aplikace
{
	/// <summary>
	/// The form's rows are payroll items. DejData turns them into a one-element list holding a
	/// Pracovnik, which is what the report prints.
	/// </summary>
	public class PotvrzeniOPrijmuForm : FormSestavaTyp2<MzdovaSlozka>
	{
		AXDateTimeDataField VyplnenoDne;
		AXSpinControl ControlRok;
		AXTextDataField ZamestnanecCislo;
		AXLookUpControl ZamestnanecHledacek;
		AXTextDataField UhrnPrijmu;
		AXTextDataField PrijmyVyplaceneDoKonceLedna;
		AXTextDataField ZuctovanoVMesicich;
		AXTextDataField DoplatkyZMinula;
		AXButtonDataField DetailButton;
		AXLabelControl LabelPrispevekZamestnavatele;
		AXTextDataField ZakladDane;
		AXTextDataField SkutecneSrazenaZalohaRadek2;
		AXTextDataField SkutecneSrazenaZalohaRadek4;
		AXTextDataField ZalohaNaDanCelkem;
		AXTextDataField UhrnBonusu;
		AXTextDataField PrispevekNaZivPoj;
		AXLabelControl Jmeno;
		AXLabelControl Prijmeni;
		AXRadioEdit radioRocniZuctovani;
		AXTextDataField Preplatek;
		AXTextDataField NaDani;
		AXTextDataField NaBonusu;
		AXTextDataField Doplatek;
		AXDateTimeDataField PreplatekVracenDne;
		AXDateTimeDataField DoplatekVracenDne;
		AXTextDataField Paragraf15odst5;
		AXTextDataField Paragraf15odst6;
		AXTextDataField Vyhotovil;
		AXTextDataField Telefon;
		AXViewerControl TabulkaDeti;
		AXViewerControl TabulkaInvalidita;
		AXViewerControl TabulkaPriprava;
		AXDataObjectDataSource datasource;
		/// <summary>
		/// The form's current record, shared by the datasource, the radio handler, the detail
		/// dialog and DejData. DejData replaces the whole object rather than editing it, so
		/// anything holding the old instance no longer sees new values.
		/// </summary>
		Pracovnik MujZamestnanec = new Pracovnik();


		/// <summary>
		/// These employer values for the report header are read once, when the form is constructed,
		/// from the licence owner's firm and its registered address. A change to the firm made
		/// later is not picked up by an open form.
		/// </summary>
		public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
		public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;

		public string Company_DIC { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Dic;

		public string Company_Street { get; set; } =
			PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);

		public string Company_Street_Number { get; set; } =
			PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);

		public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;

		public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;


		public PotvrzeniOPrijmuForm(AXFormTask task = null) : base(task)
		{ }

		protected override void Init()
		{
			base.Init();

			// Controls that take this datasource bind to MujZamestnanec. DejData points it at the
			// new object after each successful load.
			datasource = new AXDataObjectDataSource(this, "ds");
			datasource.Data = MujZamestnanec;

			ReadOnly = false;
			UcetniRok.DejAktualniRok(DatovyProstor.Session);
			// The year defaults to the current calendar year. The label text below is chosen from
			// this starting value. DejNazevReportuvarianty later switches it whenever the year
			// control changes.
			int rok = DateTime.Now.Year;
			this.ControlRok = new AXSpinControl(this, "controlrok")
				{ Caption = "Rok", Data = rok, Enabled = true };
			this.ControlRok.DataChanged += ControlRok_DataChanged;
			this.Add(ControlRok);


			this.LabelPrispevekZamestnavatele = new AXLabelControl(this, "LabelPrispevekZamestnavatele")
			{ Caption = "10. Příspěvky zaměstnavatele na daňově podporované produkty na stáří dle § 6 písm.a až e" };
			// A year of 2023 or earlier uses the single life-insurance wording for row 10. Later
			// years use the wording for the five product types a to e.
			if (rok <= 2023)
			{
				LabelPrispevekZamestnavatele.Label =
					"10. Příspěvek zaměstnavatele na soukromé životní pojištění                              ";
			}
			else
			{
				LabelPrispevekZamestnavatele.Label =
					"10. Příspěvky zaměstnavatele na daňově podporované produkty na stáří dle § 6 písm.a až e";
			}

			this.Add(LabelPrispevekZamestnavatele);

			// The button opens the a–e contribution breakdown. DejNazevReportuvarianty disables it
			// for years up to 2023 and enables it for later years.
			DetailButton = new AXButtonDataField(this, "DetailButton") { Caption = "Detail" };
			DetailButton.Clicked += DetailButton_Clicked;
			DetailButton.AlwaysEditable = true;
			this.Add(DetailButton);

			this.radioRocniZuctovani = new AXRadioEdit(this, "radioRocniZuctovani") {Caption = "Roční vyúčtování"};
			this.radioRocniZuctovani.Items.Add("bylo");
			this.radioRocniZuctovani.Items.Add("nebylo");
			this.radioRocniZuctovani.Enabled = true;
			this.radioRocniZuctovani.AlwaysEditable = true;
			this.radioRocniZuctovani.SelectedIndexChanged += radioChanged;
			this.radioRocniZuctovani.DataSource = datasource;
			// Index 1 is "nebylo", which maps to false in radioChanged. This matches the
			// settlement fields created further down with Enabled = false.
			this.radioRocniZuctovani.SelectedIndex = 1;
			this.Add(radioRocniZuctovani);

			VyplnenoDne = new AXDateTimeDataField(this, "VyplnenoDne"){Caption = "Vyplněno dne"};
			VyplnenoDne.Enabled = true;
			VyplnenoDne.AlwaysEditable = true;
			VyplnenoDne.DataSource = datasource;
			// The date starts at today. DejData copies it from the previous record, so the value
			// survives a reload.
			VyplnenoDne.Data = DateTime.Today;
			this.Add(VyplnenoDne);

			ZamestnanecCislo = new AXTextDataField(this, "ZamestnanecCislo") { Caption =  "Číslo zaměstnance" };
			ZamestnanecCislo.AlwaysEditable = true;
			// Every number change clears the bound results, see ZamestnanecCislo_DataChanged.
			ZamestnanecCislo.DataChanged += ZamestnanecCislo_DataChanged;
			this.Add(ZamestnanecCislo);

			ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek")
			{
				Caption = "Zaměstnanec", DataMemberInfo = typeof(Zamestnanec), Mask = "ThisString"
			};
			ZamestnanecHledacek.AlwaysEditable = true;
			ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
			this.Add(ZamestnanecHledacek);

			// Read-only and disabled. The value comes from the Pracovnik property of the same
			// name, which is computed from the January income and the back payments.
			UhrnPrijmu = new AXTextDataField(this, "UhrnPrijmu") { Caption =  "Úhrn zúčtovaných příjmů" };
			UhrnPrijmu.DataSource = datasource;
			UhrnPrijmu.SetDataType(typeof(decimal));
			UhrnPrijmu.FieldName = "UhrnPrijmu";
			UhrnPrijmu.AlwaysEditable = false;
			UhrnPrijmu.Enabled = false;
			Add(UhrnPrijmu);

			PrijmyVyplaceneDoKonceLedna = new AXTextDataField(this, "PrijmyVyplaceneDoKonceLedna");
			PrijmyVyplaceneDoKonceLedna.DataSource = datasource;
			PrijmyVyplaceneDoKonceLedna.FieldName = "PrijmyVyplaceneDoKonceLedna";
			PrijmyVyplaceneDoKonceLedna.Caption = "Příjmy vyplacené do 31.ledna";
			PrijmyVyplaceneDoKonceLedna.AlwaysEditable = true;
			PrijmyVyplaceneDoKonceLedna.SetDataType(typeof(decimal));
			PrijmyVyplaceneDoKonceLedna.DataChanged += ZmenaDat;
			Add(PrijmyVyplaceneDoKonceLedna);

			ZuctovanoVMesicich = new AXTextDataField(this, "ZuctovanoVMesicich"){Caption = "Zúčtováno v měsících"};
			ZuctovanoVMesicich.DataSource = datasource;
			ZuctovanoVMesicich.AlwaysEditable = true;
			ZuctovanoVMesicich.SetDataType(typeof(string));
			Add(ZuctovanoVMesicich);

			DoplatkyZMinula = new AXTextDataField(this, "DoplatkyZMinula");
			DoplatkyZMinula.DataSource = datasource;
			DoplatkyZMinula.Caption = "Doplatky příjmů z minulých období";
			DoplatkyZMinula.AlwaysEditable = true;
			DoplatkyZMinula.SetDataType(typeof(decimal));
			DoplatkyZMinula.DataChanged += ZmenaDat;
			Add(DoplatkyZMinula);

			ZakladDane = new AXTextDataField(this, "ZakladDane");
			ZakladDane.DataSource = datasource;
			ZakladDane.Caption = "Základ daně";
			ZakladDane.AlwaysEditable = false;
			ZakladDane.SetDataType(typeof(decimal));
			ZakladDane.Enabled = false;
			Add(ZakladDane);

			SkutecneSrazenaZalohaRadek2 = new AXTextDataField(this, "SkutecneSrazenaZalohaRadek2");
			SkutecneSrazenaZalohaRadek2.DataSource = datasource;
			SkutecneSrazenaZalohaRadek2.Caption = "Skutečně sražená záloha z příjmů ř.2";
			SkutecneSrazenaZalohaRadek2.AlwaysEditable = true;
			SkutecneSrazenaZalohaRadek2.SetDataType(typeof(decimal));
			SkutecneSrazenaZalohaRadek2.DataChanged += ZmenaDat;
			Add(SkutecneSrazenaZalohaRadek2);

			SkutecneSrazenaZalohaRadek4 = new AXTextDataField(this, "SkutecneSrazenaZalohaRadek4");
			SkutecneSrazenaZalohaRadek4.DataSource = datasource;
			SkutecneSrazenaZalohaRadek4.Caption = "Skutečně sražená záloha z příjmů ř.4";
			SkutecneSrazenaZalohaRadek4.AlwaysEditable = true;
			SkutecneSrazenaZalohaRadek4.SetDataType(typeof(decimal));
			SkutecneSrazenaZalohaRadek4.DataChanged += ZmenaDat;
			Add(SkutecneSrazenaZalohaRadek4);

			ZalohaNaDanCelkem = new AXTextDataField(this, "ZalohaNaDanCelkem");
			ZalohaNaDanCelkem.DataSource = datasource;
			ZalohaNaDanCelkem.Caption = "Záloha na daň z příjmu celkem";
			ZalohaNaDanCelkem.SetDataType(typeof(decimal));
			ZalohaNaDanCelkem.AlwaysEditable = false;
			ZalohaNaDanCelkem.Enabled = false;
			Add(ZalohaNaDanCelkem);

			UhrnBonusu = new AXTextDataField(this, "UhrnBonusu");
			UhrnBonusu.Caption = "Úhrn vyplacených daňových bonusů";
			UhrnBonusu.DataSource = datasource;
			UhrnBonusu.AlwaysEditable = false;
			UhrnBonusu.SetDataType(typeof(decimal));
			Add(UhrnBonusu);

			PrispevekNaZivPoj = new AXTextDataField(this, "PrispevekNaZivPoj");
			PrispevekNaZivPoj.DataSource = datasource;
			PrispevekNaZivPoj.Caption = "Příspěvek zaměstnavatele na životní pojištění";
			PrispevekNaZivPoj.AlwaysEditable = true;
			PrispevekNaZivPoj.SetDataType(typeof(decimal));
			Add(PrispevekNaZivPoj);

			Preplatek = new AXTextDataField(this, "Preplatek");
			Preplatek.DataSource = datasource;
			Preplatek.Caption = "Přeplatek";
			Preplatek.AlwaysEditable = true;
			Preplatek.SetDataType(typeof(decimal));
			// The annual-settlement fields from here on start disabled. radioChanged enables them
			// only while "bylo" is selected.
			Preplatek.Enabled = false;
			Add(Preplatek);

			NaDani = new AXTextDataField(this, "NaDani");
			NaDani.DataSource = datasource;
			NaDani.Caption = "Na dani";
			NaDani.AlwaysEditable = true;
			NaDani.SetDataType(typeof(decimal));
			NaDani.Enabled = false;
			Add(NaDani);

			NaBonusu = new AXTextDataField(this, "NaBonusu");
			NaBonusu.DataSource = datasource;
			NaBonusu.Caption = "Na bonusu";
			NaBonusu.AlwaysEditable = true;
			NaBonusu.SetDataType(typeof(decimal));
			NaBonusu.Enabled = false;
			Add(NaBonusu);

			Doplatek = new AXTextDataField(this, "Doplatek");
			Doplatek.DataSource = datasource;
			Doplatek.Caption = "Doplatek";
			Doplatek.AlwaysEditable = true;
			Doplatek.SetDataType(typeof(decimal));
			Doplatek.Enabled = false;
			Add(Doplatek);

			DoplatekVracenDne = new AXDateTimeDataField(this, "DoplatekVracenDne");
			DoplatekVracenDne.Caption = "Doplatek vrácen dne";
			DoplatekVracenDne.DataSource = datasource;
			DoplatekVracenDne.AlwaysEditable = true;
			DoplatekVracenDne.Enabled = false;
			Add(DoplatekVracenDne);

			PreplatekVracenDne = new AXDateTimeDataField(this, "PreplatekVracenDne");
			PreplatekVracenDne.Caption = "Přeplatek vrácen dne";
			PreplatekVracenDne.DataSource = datasource;
			PreplatekVracenDne.AlwaysEditable = true;
			PreplatekVracenDne.Enabled = false;
			Add(PreplatekVracenDne);

			Paragraf15odst5 = new AXTextDataField(this, "Paragraf15odst5");
			Paragraf15odst5.DataSource = datasource;
			Paragraf15odst5.Caption = "V rámci ročního zúčtování byla zohledněna částka podle par 15 odst 5";
			Paragraf15odst5.SetDataType(typeof(decimal));
			Paragraf15odst5.AlwaysEditable = true;
			Paragraf15odst5.Enabled = false;
			Add(Paragraf15odst5);

			Paragraf15odst6 = new AXTextDataField(this, "Paragraf15odst6");
			Paragraf15odst6.DataSource = datasource;
			Paragraf15odst6.Caption = "V rámci ročního zúčtování byla zohledněna částka podle par 15 odst 6";
			Paragraf15odst6.SetDataType(typeof(decimal));
			Paragraf15odst6.AlwaysEditable = true;
			Paragraf15odst6.Enabled = false;
			Add(Paragraf15odst6);

			Vyhotovil = new AXTextDataField(this, "Vyhotovil"){Caption = "Vyhotovil"};
			Vyhotovil.AlwaysEditable = true;
			Vyhotovil.DataSource = datasource;
			Add(Vyhotovil);

			Telefon = new AXTextDataField(this, "Telefon") { Caption = "Telefon" };
			Telefon.AlwaysEditable = true;
			Telefon.DataSource = datasource;
			Add(Telefon);

			Jmeno = new AXLabelControl(this, "Jmeno") {Caption = "Jméno"};
			Jmeno.AlwaysEditable = true;
			Add(Jmeno);

			Prijmeni = new AXLabelControl(this, "Prijmeni") {Caption = "Příjmení"};
			Prijmeni.AlwaysEditable = true;
			Add(Prijmeni);

			// The three tables get their row lists only in DejData, as MujZamestnanec.Deti,
			// Invalidity and Pripravy. Until then they have no data.
			TabulkaDeti = new AXViewerControl(this, "TabulkaDeti");
			TabulkaDeti.Caption = "Děti uplatněné jako vyživované";
			TabulkaDeti.Enabled = true;
			this.Add(TabulkaDeti);

			TabulkaInvalidita = new AXViewerControl(this, "TabulkaInvalidita");
			TabulkaInvalidita.Caption = "Invalidita uplatněná";
			TabulkaInvalidita.Enabled = true;
			this.Add(TabulkaInvalidita);

			TabulkaPriprava = new AXViewerControl(this, "TabulkaPriprava");
			TabulkaPriprava.Caption = "Příprava na budoucí povolání";
			TabulkaPriprava.Enabled = true;
			this.Add(TabulkaPriprava);

			// Registers a Where-type condition on the employee, addressed through
			// SkupinaDokladu.Zamestnanec of the payroll item.
			Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec",
				VariantaPodminkySestavyEnum.Where);
		}

		/// <summary>
		/// Shows the five contributions a–e side by side: the values recorded on the employee's
		/// year card and the values summed from payroll. The values come from the last DejData
		/// result. Before any load, every value is zero because a new Pracovnik initialises them to
		/// zero. The using block disposes the dialog after ShowDialog returns.
		/// </summary>
		private void DetailButton_Clicked(object sender, EventArgs e)
		{
			using (DialogDruhSrazek form = new DialogDruhSrazek())
			{
				form.IsNested = true;
				form.ShowOKButton = true;
			
				form.TridaDat.a_hodnota = MujZamestnanec.a_prispevek_z_karty;
				form.TridaDat.b_hodnota = MujZamestnanec.b_prispevek_z_karty;
				form.TridaDat.c_hodnota = MujZamestnanec.c_prispevek_z_karty;
				form.TridaDat.d_hodnota = MujZamestnanec.d_prispevek_z_karty;
				form.TridaDat.e_hodnota = MujZamestnanec.e_prispevek_z_karty;

				form.TridaDat.a_hodnota_z_mezd = MujZamestnanec.a_penzijni_pripojisteni;
				form.TridaDat.b_hodnota_z_mezd = MujZamestnanec.b_doplnkove_penzijni_sporeni;
				form.TridaDat.c_hodnota_z_mezd = MujZamestnanec.c_penzijni_pojisteni;
				form.TridaDat.d_hodnota_z_mezd = MujZamestnanec.d_zivotni_pojisteni;
				form.TridaDat.e_hodnota_z_mezd = MujZamestnanec.e_dlouhodoby_investicni_produkt;

				form.ShowDialog();
			}
		}

		/// <summary>
		/// A year change goes through the base class's variant-change handling. The year then
		/// reaches DejNazevReportuvarianty.
		/// </summary>
		private void ControlRok_DataChanged(object sender, EventArgs e)
		{
			PriZmeneVarianty();
		}

		private void ZmenaDat(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Appends a layout suffix chosen by year: v31 up to 2023, v32 for 2024, v33 after that.
		/// For example, variant "X" with year 2024 becomes "X_v32". As side effects, it also
		/// updates the row-10 label and enables or disables the detail button.
		/// </summary>
		public override string DejNazevReportuvarianty(string varianta)
		{
			string var_potomci = string.Empty;
			if (this.ControlRok.Data is int)
			{
				int rok = (int)this.ControlRok.Data;
				if (rok <= 2023)
				{
					var_potomci = "v31";
					LabelPrispevekZamestnavatele.Label =
						"10. Příspěvek zaměstnavatele na soukromé životní pojištění                                                          ";
					LabelPrispevekZamestnavatele.Update();
					DetailButton.Enabled = false;
				}
				else if (rok == 2024)
				{
					var_potomci = "v32";
					LabelPrispevekZamestnavatele.Label =
						"10. Příspěvky zaměstnavatele na daňově podporované produkty na stáří dle § 6 písm. a až e";
					LabelPrispevekZamestnavatele.Update();
					DetailButton.Enabled = true;
				}
				else
				{
					var_potomci = "v33";
					LabelPrispevekZamestnavatele.Label =
						"10. Příspěvky zaměstnavatele na daňově podporované produkty na stáří dle § 6 písm. a až e";
					LabelPrispevekZamestnavatele.Update();
					DetailButton.Enabled = true;
				}
			}

			// If the year control does not hold an int, var_potomci stays empty and the name ends
			// in a bare "_".
			varianta += "_" + var_potomci;

			return base.DejNazevReportuvarianty(varianta);
		}

		/// <summary>
		/// Index 0 ("bylo") sets RocniZuctovaniByloNebylo to true. Any other index sets it to
		/// false. The flag then enables or disables every settlement field together.
		/// </summary>
		private void radioChanged(object sender, EventArgs e)
		{
			if (radioRocniZuctovani.SelectedIndex == 0)
			{
				MujZamestnanec.RocniZuctovaniByloNebylo = true;
			}
			else
			{
				MujZamestnanec.RocniZuctovaniByloNebylo = false;
			}

			// The null checks are needed because Init sets SelectedIndex before it creates these
			// fields. A handler call at that point would otherwise dereference null.
			if (Preplatek != null)
			{
				Preplatek.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}

			if (Doplatek != null)
			{
				Doplatek.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}
			if (PreplatekVracenDne != null)
			{
				PreplatekVracenDne.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}
			if (DoplatekVracenDne != null)
			{
				DoplatekVracenDne.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}

			if (NaDani != null)
			{
				NaDani.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}
			if (NaBonusu != null)
			{
				NaBonusu.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}

			if (Paragraf15odst5 != null)
			{
				Paragraf15odst5.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}

			if (Paragraf15odst6 != null)
			{
				Paragraf15odst6.Enabled = MujZamestnanec.RocniZuctovaniByloNebylo;
			}
		}

		/// <summary>
		/// The two variants share the same data path in DejData. They differ only in the report
		/// layout the base class picks by name.
		/// </summary>
		public override List<string> DejVarianty()
		{
			return new List<string>
			{
				"Potvrzení o zdanitelných příjmech - standardní tiskopis",
				"Potvrzení o zdanitelných příjmech - více dětí"
			};
		}

		/// <summary>
		/// When the text parses as an int, the lookup is set to the first Zamestnanec with that
		/// OsobniCislo, or to null if none matches. Text that does not parse leaves the lookup
		/// unchanged.
		/// </summary>
		private void ZamestnanecCislo_DataChanged(object sender, EventArgs e)
		{
			int cislo;
			if (int.TryParse(ZamestnanecCislo.Data?.ToString(), out cislo))
			{
				ZamestnanecHledacek.Data =
					base.DataSpace.Session.Query<Zamestnanec>().FirstOrDefault(x => x.OsobniCislo == cislo);
			}

			// The displayed results are unbound on every number change so that figures for one
			// employee cannot stay visible under another number. MujZamestnanec itself is not
			// replaced until the next DejData.
			datasource.Data = null;
			TabulkaDeti.Data = null;
			TabulkaInvalidita.Data = null;
			TabulkaPriprava.Data = null;
		}

		/// <summary>
		/// Writes the selected employee's OsobniCislo back into the number field, or null when the
		/// lookup is cleared. Together with ZamestnanecCislo_DataChanged, each handler writes the
		/// other control's Data.
		/// </summary>
		private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
		{
			Zamestnanec zam = ZamestnanecHledacek.Data as Zamestnanec;

			if (zam != null)
			{
				ZamestnanecCislo.Data = zam.OsobniCislo;
			}
			else
			{
				ZamestnanecCislo.Data = null;
			}
		}

		/// <summary>
		/// Returns null when the employee number is missing or when no payroll rows match. In
		/// either case the previous record stays in MujZamestnanec. On success it returns a list
		/// with exactly one Pracovnik, which is also the newly bound MujZamestnanec.
		/// </summary>
		public override IList DejData()
		{
			int rok;
			int cisloZamestnance;

			IList vysledek = null;

			switch (ZvolenaVarianta)
			{
				case "Potvrzení o zdanitelných příjmech - standardní tiskopis":
				case "Potvrzení o zdanitelných příjmech - více dětí":
					bool zamestnanec =
						int.TryParse(ZamestnanecCislo.Data?.ToString(), out cisloZamestnance);

					// If parsing fails, rok stays 0. The query then matches no documents and the
					// method returns null.
					int.TryParse(ControlRok.Data.ToString(), out rok);

				    // The message is shown and the switch is left, so the method returns null
				    // without querying.
				    if (!zamestnanec)
				    {
				        SupervisorCore.ShowDialogMessage("Není zadán zaměstnanec.");
				        break;
				    }

					// Starts from the base query and keeps only the chosen year's items for this
					// one employee number.
					IQueryable<MzdovaSlozka> letosniVyplatniListekQuery = DejQuery()
					.Where(p => p.SkupinaDokladu.Doklad.Rok == rok &&
								p.SkupinaDokladu.Zamestnanec.OsobniCislo == cisloZamestnance);

                    XPQuery<ZamestnanecRok> zamestnanecRoks = DatovyProstor.Session.Query<ZamestnanecRok>();

					// This is a left join, through into/DefaultIfEmpty, to the employee's card for
					// the same year. Payroll rows still come through when no card exists, and the
					// five card values then read as zero.
					var letosniVyplatniListkyCross = from doklad in letosniVyplatniListekQuery
													 join zam in zamestnanecRoks on new { Zam = doklad.SkupinaDokladu.Zamestnanec, Rok = rok } equals new { Zam = zam.Zamestnanec, Rok = zam.Rok } into ps
												     from zamrok in ps.DefaultIfEmpty()
													 select new
													 {
														 ZamestnanecCislo = doklad.SkupinaDokladu.Zamestnanec.OsobniCislo,
														 Jmeno = doklad.SkupinaDokladu.Zamestnanec.Osoba.Jmeno,
														 Prijmeni = doklad.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni,
														 Ulice = doklad.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Ulice,
														 CisloPopisne = doklad.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloPopisne,
														 CisloOrientacni = doklad.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.CisloOrientacni,
														 Obec = doklad.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.Obec,
														 PSC = doklad.SkupinaDokladu.Zamestnanec.Osoba.SoukromaVazba.Sidlo.PSC,
														 RadekFormulare = doklad.DruhMzdy.RadekVyplatnihoListku,
														 DruhMzdy = doklad.DruhMzdy.Kod,
														 Castka = doklad.Castka,
														 Mesic = doklad.SkupinaDokladu.Doklad.Mesic,
														 RC = doklad.SkupinaDokladu.Zamestnanec.Osoba.RodneCislo,
														 Rok = doklad.SkupinaDokladu.Doklad.Rok,
														 TypSrazky = doklad.DruhMzdy.TypSrazky,
														 DruhSrazky = doklad.Srazka.DruhPrispevkuZamestnavatele,
														 a_prispevek_z_karty = zamrok != null ? zamrok.Prispevek_Vyplaceny_Mimo_Mzdy_a : decimal.Zero,
														 b_prispevek_z_karty = zamrok != null ? zamrok.Prispevek_Vyplaceny_Mimo_Mzdy_b : decimal.Zero,
														 c_prispevek_z_karty = zamrok != null ? zamrok.Prispevek_Vyplaceny_Mimo_Mzdy_c : decimal.Zero,
														 d_prispevek_z_karty = zamrok != null ? zamrok.Prispevek_Vyplaceny_Mimo_Mzdy_d : decimal.Zero,
														 e_prispevek_z_karty = zamrok != null ? zamrok.Prispevek_Vyplaceny_Mimo_Mzdy_e : decimal.Zero
													 };

					// The rows are materialised with ToList before grouping, so the conditional
					// sums and the address helper run in memory. The query is already filtered to
					// one employee number, so at most one group results. Max is used for values
					// that repeat on every row.
					List<Pracovnik> seznamZaznamu = letosniVyplatniListkyCross
							  .ToList()
							  .GroupBy(x => x.ZamestnanecCislo)
							  .Select(y => new Pracovnik
							  {CisloZamestnance = y.Max(x => x.ZamestnanecCislo),
							   Jmeno = y.Max(x => x.Jmeno),
							   Prijmeni = y.Max(x => x.Prijmeni),
							   PrijmyVyplaceneDoKonceLedna = y.Sum(x => x.DruhMzdy == "601" || x.DruhMzdy == "621" ? x.Castka : decimal.Zero),
							   Pojisteni = y.Sum(x => x.DruhMzdy == "604" || x.DruhMzdy == "624" || x.DruhMzdy == "605" || x.DruhMzdy == "625" ? x.Castka : decimal.Zero),
							   Zalohy_z_radku_2 = y.Sum(x => x.DruhMzdy == "501" || x.DruhMzdy == "502" || x.DruhMzdy == "503" || x.DruhMzdy == "509" ? x.Castka : decimal.Zero),
							   PrispevekNaZivPoj = y.Sum(x => rok > 2023
									   ? (x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele && x.DruhSrazky != default(DruhPrispevkuEnum) ? x.Castka : decimal.Zero)
									   : (x.DruhMzdy == "545" ? x.Castka : decimal.Zero))
								   + (rok >= 2024 ? y.Max(x => x.a_prispevek_z_karty) + y.Max(x => x.b_prispevek_z_karty) + y.Max(x => x.c_prispevek_z_karty) + y.Max(x => x.d_prispevek_z_karty) + y.Max(x => x.e_prispevek_z_karty) : decimal.Zero),
							   a_penzijni_pripojisteni = y.Sum(x => x.DruhSrazky == DruhPrispevkuEnum.a_penzijní_připojištění && x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele ? x.Castka : decimal.Zero),
							   b_doplnkove_penzijni_sporeni = y.Sum(x => x.DruhSrazky == DruhPrispevkuEnum.b_doplňkové_penzijní_spoření && x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele ? x.Castka : decimal.Zero),
							   c_penzijni_pojisteni = y.Sum(x => x.DruhSrazky == DruhPrispevkuEnum.c_penzijní_pojištění && x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele ? x.Castka : decimal.Zero),
							   d_zivotni_pojisteni = y.Sum(x => x.DruhSrazky == DruhPrispevkuEnum.d_životní_pojištění && x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele ? x.Castka : decimal.Zero),
							   e_dlouhodoby_investicni_produkt = y.Sum(x => x.DruhSrazky == DruhPrispevkuEnum.e_dlouholetý_investiční_produkt && x.TypSrazky == TypSrazkyZeMzdyEnum.PrispevekZamestnavatele ? x.Castka : decimal.Zero),
							   a_prispevek_z_karty = y.Max(x => x.a_prispevek_z_karty),
							   b_prispevek_z_karty = y.Max(x => x.b_prispevek_z_karty),
							   c_prispevek_z_karty = y.Max(x => x.c_prispevek_z_karty),
							   d_prispevek_z_karty = y.Max(x => x.d_prispevek_z_karty),
							   e_prispevek_z_karty = y.Max(x => x.e_prispevek_z_karty),
							   UhrnDanovychBonusu = decimal.MinusOne * y.Sum(x => x.DruhMzdy == "504" ? x.Castka : decimal.Zero),
							   MesicOd = y.Min(x => x.Mesic),
							   MesicDo = y.Max(x => x.Mesic),
							   Ulice = PostovniAdresa.UrciUliciACislo(y.Max(x => x.Ulice), y.Max(x => x.CisloPopisne), y.Max(x => x.CisloOrientacni)),
							   Obec = y.Max(x => x.Obec),
							   PSC = y.Max(x => x.PSC),
							   RC = y.Max(x => x.RC),
							   Rok = y.Max(x => x.Rok)
							   })
							  .ToList();
					
					if (seznamZaznamu.Count != 0)
						{
							// MujZamestnanec is replaced by a new Pracovnik. The settlement choice
							// and the preparer details are carried over. The datasource is
							// rebound below.
							Pracovnik predchozi = MujZamestnanec;
							MujZamestnanec = seznamZaznamu.FirstOrDefault();
							MujZamestnanec.RocniZuctovaniByloNebylo = radioRocniZuctovani.SelectedIndex == 0;
							MujZamestnanec.Vyhotovil = predchozi.Vyhotovil;
							MujZamestnanec.Telefon = predchozi.Telefon;
							MujZamestnanec.VyplnenoDne = predchozi.VyplnenoDne;
							MujZamestnanec.OdDo = 
								MujZamestnanec.MesicOd.ToString()
								+ " - "
								+ MujZamestnanec.MesicDo.ToString();

							// Takes the flag from the first ZamestnanecRok for this employee and
							// year. When no record exists, FirstOrDefault yields false.
							var listPodepsaniProhlaseni = DatovyProstor.Session.Query<ZamestnanecRok>()
								.Where(x => x.Zamestnanec.OsobniCislo == MujZamestnanec.CisloZamestnance && x.Rok == rok)
								.Select(p => p.PodepsalProhlaseniKDani).ToList();
							if (listPodepsaniProhlaseni != null)
							{
								MujZamestnanec.PodepsalProhlaseniKDani =
									listPodepsaniProhlaseni.FirstOrDefault();
							}


							// The employee's tax reliefs for the year are split into children,
							// invalidity and preparation rows by the characters in DruhSlevy.Kod.
							// A single code can land in more than one list.
							List<ZamestnanecSlevaNaDani> slevyNaDani = DatovyProstor.Session.Query<ZamestnanecSlevaNaDani>()
								.Where(x => x.Zamestnanec.OsobniCislo == MujZamestnanec.CisloZamestnance && x.Rok == rok)
								.Select(p => p).ToList();
							int PocetDeti = 0;
							int PocetInvalidit = 0;
							int PocetPriprava = 0;
							foreach (ZamestnanecSlevaNaDani slada in slevyNaDani)
							{
								// Any code containing "3" except "3x" adds a child row. Codes
								// other than 3a, 3b and 3c still add a row, but with no month
								// range.
								if (slada.DruhSlevy.Kod.Contains("3") && slada.DruhSlevy.Kod != "3x")
								{
									Potomek potomek = new Potomek();
									potomek.Jmeno = slada.Jmeno;
									potomek.Prijmeni = slada.Prijmeni;
									potomek.RC = slada.RodneCislo;
									potomek.Castka = slada.Castka;
									potomek.ZTPOdDo = string.Empty;
									if (slada.DruhSlevy.Kod == "3a")
									{
										// PocetDeti tracks the highest child order seen so far. 3a
										// raises it to at least 1 and 3b raises it to at least 2.
										PocetDeti = PocetDeti > 0 ? PocetDeti : 1;
										potomek.Poradi = 1;
										potomek.PrvniDite =
											slada.MesicOd.ToString() + " - " + slada.MesicDO.ToString();
									}
									else if (slada.DruhSlevy.Kod == "3b")
									{
										PocetDeti = PocetDeti > 1 ? PocetDeti : 2;
										potomek.Poradi = 2;
										potomek.DruheDite =
											slada.MesicOd.ToString() + " - " + slada.MesicDO.ToString();
									}
									else if (slada.DruhSlevy.Kod == "3c")
									{
										// 3c takes order 3 while fewer than two children are
										// counted, and otherwise the next number. For example, the
										// sequence 3a, 3b, 3c, 3c gives orders 1, 2, 3, 4.
										PocetDeti = PocetDeti < 2 ? 3 : PocetDeti + 1;
										potomek.Poradi = PocetDeti;
										potomek.TretiADalsi =
											slada.MesicOd.ToString() + " - " + slada.MesicDO.ToString();
									}

									MujZamestnanec.Deti.Add(potomek);
								}
								 
								// Code "4" gives the basic level and "4a" the extended level. Any
								// other code containing "4" is labelled as the ZTP/P holder
								// relief.
								if (slada.DruhSlevy.Kod.Contains("4"))
								{
									Invalidita invalida = new Invalidita();
									invalida.Od = slada.MesicOd;
									invalida.Do = slada.MesicDO;
									if (slada.DruhSlevy.Kod == "4")
									{
										invalida.Stupen = "základní sleva na invaliditu";
									}
									else if (slada.DruhSlevy.Kod == "4a")
									{
										invalida.Stupen = "rozšířená sleva na invaliditu";
									}
									else
									{
										invalida.Stupen = "sleva na držitele průkazu ZTP/P";
									}

									invalida.OdDo = invalida.Od.ToString() + " - " +
													   invalida.Do.ToString();
									PocetInvalidit++;
									invalida.Poradi = PocetInvalidit;
									MujZamestnanec.Invalidity.Add(invalida);
								}

								// Every code containing "5" adds a preparation row. The note is
								// copied only for the exact code "5".
								if (slada.DruhSlevy.Kod.Contains("5"))
								{
									PripravaNaPovolani priprava = new PripravaNaPovolani();
									priprava.Od = slada.MesicOd;
									priprava.Do = slada.MesicDO;
									priprava.OdDo = slada.MesicOd.ToString() + " - " +
														slada.MesicDO.ToString();
									if (slada.DruhSlevy.Kod == "5")
									{
										priprava.Poznamka = slada.Poznamka;
									}

									PocetPriprava++;
									priprava.Poradi = PocetPriprava;
									MujZamestnanec.Pripravy.Add(priprava);
								}
								
							}
							// Pads the children table to six rows with blank entries. For example,
							// two real children get four blanks numbered 3 to 6. When there are
							// already six or more rows, the loop does not run and nothing is
							// removed.
							int tmpDeti = MujZamestnanec.Deti.Count();
							for (int i = 0; i < 6 - tmpDeti; i++)
							{
								Potomek potomek = new Potomek();
								potomek.Jmeno = string.Empty;
								potomek.Prijmeni = string.Empty;
								potomek.RC = string.Empty;
								potomek.Castka = decimal.Zero;
								potomek.Poradi = tmpDeti + i + 1;
								potomek.PrvniDite = string.Empty;
								potomek.DruheDite = string.Empty;
								potomek.TretiADalsi = string.Empty;
								potomek.ZTPOd = 0;
								potomek.ZTPDo = 0;
								potomek.ZTPOdDo = string.Empty;
								MujZamestnanec.Deti.Add(potomek);
							}

							// Pads invalidity to two rows and preparation to three. The blanks
							// continue the order numbers from the existing counters.
							int tmpInvalida = MujZamestnanec.Invalidity.Count();
							for (int i = 0; i < 2 - tmpInvalida; i++)
							{
								Invalidita invalida = new Invalidita();
								invalida.Od = 0;
								invalida.Do = 0;
								invalida.OdDo = string.Empty;
								invalida.Stupen = string.Empty;
								PocetInvalidit++;
								invalida.Poradi = PocetInvalidit;
								MujZamestnanec.Invalidity.Add(invalida);
							}

							int tmpPriprava = MujZamestnanec.Pripravy.Count();
							for (int i = 0; i < 3 - tmpPriprava; i++)
							{
								PripravaNaPovolani priprava = new PripravaNaPovolani();
								priprava.Od = 0;
								priprava.Do = 0;
								priprava.OdDo = string.Empty;
								priprava.Poznamka = string.Empty;
								PocetPriprava++;
								priprava.Poradi = PocetPriprava;
								MujZamestnanec.Pripravy.Add(priprava);
							}

							// Child order numbers are reassigned to list position 1..n. This
							// overrides the orders set from the 3a/3b/3c codes above.
							for (int i = 0; i < MujZamestnanec.Deti.Count(); i++)
							{
								MujZamestnanec.Deti[i].Poradi = i + 1;
							}

							// The report data, the datasource and the three tables are all pointed
							// at the same new object, so the form and the printout show the same
							// values.
							vysledek = new List<Pracovnik>() {MujZamestnanec};
							datasource.Data = MujZamestnanec;
							TabulkaDeti.Data = MujZamestnanec.Deti;
							TabulkaInvalidita.Data = MujZamestnanec.Invalidity;
							TabulkaPriprava.Data = MujZamestnanec.Pripravy;

							TabulkaInvalidita.Update();
						}

					break;
			}

			return vysledek;
		}

		private void ButtonExport_Clicked(Object sender, EventArgs e)
		{
		}




		/// <summary>
		/// Supplies the report header: a description of the active criteria plus the employer
		/// values captured at construction.
		/// </summary>
		public override object DejObjektPopisu()
		{
			return new
			{
				Filtr = this.DejPopisCriteria(),
				Firma = Company_Name,
				Firma_Ico = Company_ID,
				Firma_Dic = Company_DIC,
				Firma_Ulice = Company_Street,
				Firma_Cislo = Company_Street_Number,
				Firma_Obec = Company_City,
				Firma_PSC = Company_Postal_Code,
			};
		}

		/// <summary>
		/// This is the bindable record behind the form. Setters that go through SetValue raise
		/// change notification for their own property. Several setters also notify the computed
		/// properties that depend on them, so bound controls refresh.
		/// </summary>
		public class Pracovnik : AXBindableObjectBase
		{
			public string RC { get; set; }
			public int Rok { get; set; }
			public int CisloZamestnance { get; set; }
			public string Jmeno { get; set; }
			public string Prijmeni { get; set; }
			public string Ulice { get; set; }
			public string Obec { get; set; }
			public string PSC { get; set; }
			private decimal _Prijem;

			public decimal Prijem
			{
				get { return _Prijem; }
				set
				{
					SetValue(value, ref _Prijem);
					TriggerPropertyChanged("UhrnPrijmu");
				}
			}

			private decimal _Pojisteni;

			public decimal Pojisteni
			{
				get { return _Pojisteni; }
				set { SetValue(value, ref _Pojisteni); }
			}

			public int MesicOd { get; set; }
			public int MesicDo { get; set; }

			private string _OdDo;

			public string OdDo
			{
				get { return _OdDo; }
				set { SetValue(value, ref _OdDo); }
			}

			/// <summary>
			/// The three lists are created empty in the constructor and filled by DejData. Each one
			/// serves as row data for one of the viewer tables.
			/// </summary>
			public List<Potomek> Deti { get; set; }

			public List<Invalidita> Invalidity { get; set; }

			public List<PripravaNaPovolani> Pripravy { get; set; }

			/// <summary>
			/// VyplnenoDne starts at today, and DejData carries it over from the previous record.
			/// </summary>
			public Pracovnik()
			{
				Deti = new List<Potomek>();
				Invalidity = new List<Invalidita>();
				Pripravy = new List<PripravaNaPovolani>();
				VyplnenoDne = DateTime.Today;
			}

			public bool PodepsalProhlaseniKDani { get; set; }

			public bool RocniZuctovaniByloNebylo { get; set; }

			private decimal doplatkyZMinula = decimal.Zero;

			/// <summary>
			/// An equal value returns early, so only a real change raises notification for
			/// Zaklad_dane.
			/// </summary>
			public decimal DoplatkyZMinula
			{
				get { return doplatkyZMinula; }
				set
				{
					if (doplatkyZMinula == value)
						return;
					doplatkyZMinula = value;
					this.TriggerPropertyChanged("Zaklad_dane");
				}
			}

			/// <summary>
			/// Computed, not stored: January income plus back payments. For example, 300000 plus
			/// 20000 gives 320000.
			/// </summary>
			public decimal UhrnPrijmu
			{
				get { return PrijmyVyplaceneDoKonceLedna + DoplatkyZMinula; }
			}

			private decimal _PrijmyVyplaceneDoKonceLedna;

			/// <summary>
			/// Notifies both Zaklad_dane and UhrnPrijmu, because both are computed from this value.
			/// </summary>
			public decimal PrijmyVyplaceneDoKonceLedna
			{
				get { return _PrijmyVyplaceneDoKonceLedna; }
				set
				{
					SetValue(value, ref _PrijmyVyplaceneDoKonceLedna);
					TriggerPropertyChanged("Zaklad_dane");
					TriggerPropertyChanged("UhrnPrijmu");
				}
			}

			private decimal _Zalohy_z_radku_4;

			public decimal Zalohy_z_radku_4
			{
				get { return _Zalohy_z_radku_4; }
				set
				{
					SetValue(value, ref _Zalohy_z_radku_4);
					TriggerPropertyChanged("Zaloha_celkem");
				}
			}

			private decimal _Zalohy_z_radku_2;

			public decimal Zalohy_z_radku_2
			{
				get { return _Zalohy_z_radku_2; }
				set
				{
					SetValue(value, ref _Zalohy_z_radku_2);
					TriggerPropertyChanged("Zaloha_celkem");
				}
			}

			/// <summary>
			/// Currently the same sum as UhrnPrijmu.
			/// </summary>
			public decimal Zaklad_dane
			{
				get { return DoplatkyZMinula + PrijmyVyplaceneDoKonceLedna; }
			}

			/// <summary>
			/// The sum of the advances from rows 2 and 4. Both setters notify this name.
			/// </summary>
			public decimal Zaloha_celkem
			{
				get { return Zalohy_z_radku_4 + Zalohy_z_radku_2; }
			}

			private decimal _UhrnDanovychBonusu;

			public decimal UhrnDanovychBonusu
			{
				get { return _UhrnDanovychBonusu; }
				set { SetValue(value, ref _UhrnDanovychBonusu); }
			}

			private decimal _Preplatek;

			public decimal Preplatek
			{
				get { return _Preplatek; }
				set { SetValue(value, ref _Preplatek); }
			}

			private decimal _NaDani;

			public decimal NaDani
			{
				get { return _NaDani; }
				set { SetValue(value, ref _NaDani); }
			}

			private decimal _Doplatek;

			public decimal Doplatek
			{
				get { return _Doplatek; }
				set { SetValue(value, ref _Doplatek); }
			}

			private decimal _NaBonusu;

			public decimal NaBonusu
			{
				get { return _NaBonusu; }
				set { SetValue(value, ref _NaBonusu); }
			}

			private decimal _CastkaPar15_5;

			public decimal CastkaPar15_5
			{
				get { return _CastkaPar15_5; }
				set { SetValue(value, ref _CastkaPar15_5); }
			}

			private decimal _CastkaPar15_6;

			public decimal CastkaPar15_6
			{
				get { return _CastkaPar15_6; }
				set { SetValue(value, ref _CastkaPar15_6); }
			}

			private string _Vyhotovil;

			public string Vyhotovil
			{
				get { return _Vyhotovil; }
				set { SetValue(value, ref _Vyhotovil); }
			}

			private string _Telefon;

			public string Telefon
			{
				get { return _Telefon; }
				set { SetValue(value, ref _Telefon); }
			}

			private DateTime _VyplnenoDne;

			public DateTime VyplnenoDne
			{
				get { return _VyplnenoDne; }
				set { SetValue(value, ref _VyplnenoDne); }
			}
			
			private DateTime _PreplatekVracen;

			public DateTime PreplatekVracen
			{
				get { return _PreplatekVracen; }
				set { SetValue(value, ref _PreplatekVracen); }
			}

			private DateTime _DoplatekVracen;

			public DateTime DoplatekVracen
			{
				get { return _DoplatekVracen; }
				set { SetValue(value, ref _DoplatekVracen); }
			}

			private decimal _PrispevekNaZivPoj;

			public decimal PrispevekNaZivPoj
			{
				get { return _PrispevekNaZivPoj; }

				set { SetValue(value, ref _PrispevekNaZivPoj); }
			}

			/// <summary>
			/// The a–e employer contributions summed from payroll, matched by DruhSrazky with
			/// TypSrazky PrispevekZamestnavatele.
			/// </summary>
			public decimal a_penzijni_pripojisteni { get; set; } = decimal.Zero;
			public decimal b_doplnkove_penzijni_sporeni { get; set; } = decimal.Zero;
			public decimal c_penzijni_pojisteni { get; set; } = decimal.Zero;
			public decimal d_zivotni_pojisteni { get; set; } = decimal.Zero;
			public decimal e_dlouhodoby_investicni_produkt { get; set; } = decimal.Zero;

			/// <summary>
			/// The a–e contributions recorded on the employee's year card, outside payroll. The
			/// value is zero when no card exists.
			/// </summary>
			public decimal a_prispevek_z_karty { get; set; } = decimal.Zero;
			public decimal b_prispevek_z_karty { get; set; } = decimal.Zero;
			public decimal c_prispevek_z_karty { get; set; } = decimal.Zero;
			public decimal d_prispevek_z_karty { get; set; } = decimal.Zero;
			public decimal e_prispevek_z_karty { get; set; } = decimal.Zero;
		}

		public class TridaVyberuSrazek
		{
			public int ZamCislo { get; set; }
			public string KodDruhuMzdy { get; set; }
			public DruhPrispevkuEnum DruhPrispevku { get; set; }

			public TridaVyberuSrazek()
			{
				
			}
		}

		/// <summary>
		/// One row of the children table. Exactly one of PrvniDite, DruheDite or TretiADalsi
		/// carries the month range, chosen by relief code. Padding rows leave all three empty.
		/// </summary>
		public class Potomek
		{
			public string Jmeno { get; set; }
			public string Prijmeni { get; set; }
			public string RC { get; set; }
			public int ZTPOd { get; set; }
			public int ZTPDo { get; set; }
			public string ZTPOdDo { get; set; }
			public int Poradi { get; set; }
			public string PrvniDite { get; set; }
			public string DruheDite { get; set; }
			public string TretiADalsi { get; set; }
			public decimal Castka { get; set; }

			public Potomek()
			{

			}
		}

		/// <summary>
		/// One row of the invalidity table. Od and Do are months, and OdDo is their "from - to"
		/// text.
		/// </summary>
		public class Invalidita
		{
			public int Od { get; set; }
			public int Do { get; set; }
			public string Stupen { get; set; }
			public string OdDo { get; set; }
			public int Poradi { get; set; }

			public Invalidita()
			{

			}
		}

		/// <summary>
		/// One row of the preparation table, built the same way as Invalidita, with a note in place
		/// of a level.
		/// </summary>
		public class PripravaNaPovolani
		{
			public int Od { get; set; }

			public int Do { get; set; }

			public string Poznamka { get; set; }
			public string OdDo { get; set; }
			public int Poradi { get; set; }

			public PripravaNaPovolani()
			{

			}
		}
	}
}
