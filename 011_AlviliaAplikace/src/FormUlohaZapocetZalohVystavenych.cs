/*
 * Pairs issued advances with their refunds and books the offset of each pair in one new general
 * accounting document. The user sets a cutoff date and a currency. ButtonVybrat_Clicked loads the
 * pairs into VybraneZV and binds them to Tabulka, and the user ticks Zapocist on the rows to book.
 * ButtonVystavit_Clicked then posts the ticked rows in a separate DatovyProstor and saves it.
 * Selection must run first, because it fills VybraneZV, sets oidVybraneMeny and enables posting;
 * jizVybrano and jizSpusteno let each step succeed only once per form.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
	public class FormUlohaZapocetZalohVystavenych : FormKlasik
	{
		private AXCheckBoxControl checkboxOdeslatEmail;
		private AXCheckBoxControl checkboxTiskFV;
		private AXSpinControl spinPocetVytiskuFV;
		private AXButtonDataField ButtonVybrat;
		private AXButtonDataField ButtonVystavit;
		private AXDateTimeDataField dateEditPoDen;
		private AXMemoDataField MemoDataFieldProtokol;
		private AXViewerControl Tabulka;
		private AXButtonDataField ButtonOznacitVse;
		private AXButtonDataField ButtonOznacitNic;
		private AXLabelControl labelPodleKnihy;
		private AXLookUpControl radaDokladyUctoLookUp;
		private AXDateTimeDataField dateEditKeDni;
		private AXLookUpControl menaLookup;
		private AXTextDataField txtBoxKurz;

		/// <summary>
		/// Rows built by ButtonVybrat_Clicked, one per advance/refund pair. The same instance is
		/// bound to Tabulka, so the mark buttons and the posting loops read the user's Zapocist
		/// ticks from it.
		/// </summary>
		public UpdatabelCollection<CursorZVKZapoctu> VybraneZV;

		public bool dleVyberuzKnihy = false;

		public bool jenZapujckyStrediskaUzivatele = true;

		/// <summary>
		/// Currency Oid fixed at selection time and reused by posting for the currency of the
		/// offset lines. After a non-empty selection the currency lookup is disabled, so this value
		/// stays consistent with the selected rows.
		/// </summary>
		public int oidVybraneMeny;

		/// <summary>
		/// Set once a posting attempt gets past its using block, whether the save succeeded or not.
		/// After that, further clicks on the posting button do nothing.
		/// </summary>
		private bool jizSpusteno = false;

		/// <summary>
		/// Passed in by the caller; here it is only counted for the label in NastavitPodleKnihy.
		/// </summary>
		[Parameter]
		public IEnumerable<object> OidZV { get ; internal set ; }

		/// <summary>
		/// Set only when a selection returned at least one pair, so an empty result lets the user
		/// change the date or currency and select again.
		/// </summary>
		private bool jizVybrano = false;

		public FormUlohaZapocetZalohVystavenych(AXFormTask task = null) : base(task)
		{
		}

		protected override void Init()
		{
			base.Init();

			RadaDokladu rada;
						
			DateTime dnes = System.DateTime.Today;
			// The default cutoff is the first day of the current month minus one day, which is the
			// last day of the previous month. For example, a run on 15 March defaults to the last
			// day of February.
			DateTime melKeDni = new DateTime(dnes.Year, dnes.Month, 1).AddDays(-1);

			dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen");
			dateEditPoDen.Caption = "Zálohy do data";
			this.dateEditPoDen.DataChanged += DateEditPoDen_DataChanged;
			this.Add(dateEditPoDen);
			// Both dates start on the same default; later edits of this date are copied to Ke dni
			// by DateEditPoDen_DataChanged.
			dateEditPoDen.Data = melKeDni;
			

			dateEditKeDni = new AXDateTimeDataField(this, "dateEditKeDni");
			dateEditKeDni.Caption = "Ke dni";
			this.dateEditKeDni.DataChanged += DateEditKeDni_DataChanged;
			this.Add(dateEditKeDni);
			dateEditKeDni.Data = melKeDni;
		
			ButtonVybrat = new AXButtonDataField(this, null);
			ButtonVybrat.Name = "ButtonVybrat";
			ButtonVybrat.Caption = "Vybrat zálohy k zápočtu";
			ButtonVybrat.Clicked += ButtonVybrat_Clicked;
			this.Add(ButtonVybrat);

			checkboxTiskFV = new AXCheckBoxControl(this, "checkboxTiskFV");
			checkboxTiskFV.Caption = "Vytisknout doklad";
			this.checkboxTiskFV.DataChanged += CheckboxTiskFV_DataChanged;
			this.checkboxTiskFV.AlwaysEditable = true;
			this.checkboxTiskFV.Checked = false;
			this.Add(checkboxTiskFV);

			spinPocetVytiskuFV = new AXSpinControl(this, "spinPocetVytiskuFV");
			spinPocetVytiskuFV.Caption = "Počet výtisků";
			spinPocetVytiskuFV.Mask = "n0"; // format cisla, kazde tri cifry budou oddeleny carkou
			spinPocetVytiskuFV.AlwaysEditable = true;
			spinPocetVytiskuFV.Data = 0;
			spinPocetVytiskuFV.Enabled = false;
			this.Add(spinPocetVytiskuFV);

			ButtonVystavit = new AXButtonDataField(this, null);
			ButtonVystavit.Name = "ButtonZapsat";
			ButtonVystavit.Caption = "Zúčtovat zápočty";
			ButtonVystavit.Clicked += ButtonVystavit_Clicked;
			// Posting stays disabled until a selection returns at least one row.
			this.ButtonVystavit.Enabled = false;
			this.Add(ButtonVystavit);

			MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
			MemoDataFieldProtokol.Caption = "Protokol";
			this.Add(this.MemoDataFieldProtokol);

			VybraneZV = new UpdatabelCollection<CursorZVKZapoctu>();

			Tabulka = new AXViewerControl(this, "tabulka");
			Tabulka.Caption = "Vybrané zálohy";
			// The table is enabled only after a non-empty selection.
			Tabulka.Enabled = false;
			this.Add(Tabulka);
			
			ButtonOznacitVse = new AXButtonDataField(this, null);
			ButtonOznacitVse.Name = nameof(ButtonOznacitVse);
			ButtonOznacitVse.Caption = "Označit všechny ZV";
			this.Add(ButtonOznacitVse);
			this.ButtonOznacitVse.Clicked += ButtonOznacitVse_Clicked;


			#region NaVe
			
			base.Init();

			ButtonOznacitNic = new AXButtonDataField(this, null);
			ButtonOznacitNic.Name = nameof(ButtonOznacitNic);
			ButtonOznacitNic.Caption = "Zrušit označení ZV";
			this.Add(ButtonOznacitNic);
			this.ButtonOznacitNic.Clicked += ButtonOznacitNic_Clicked;

			labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy");
			this.Add(labelPodleKnihy);

			checkboxOdeslatEmail = new AXCheckBoxControl(this, "checkboxOdeslatEmail");
			checkboxOdeslatEmail.Caption = "Odeslat DDPP emailem";
			this.checkboxOdeslatEmail.AlwaysEditable = true;
			this.checkboxOdeslatEmail.Checked = false;
			this.Add(checkboxOdeslatEmail);
			
			radaDokladyUctoLookUp = new AXLookUpControl(this, "radaDokladyUctoLookUp");
			radaDokladyUctoLookUp.DataMemberInfo = typeof(RadaDokladu);
			radaDokladyUctoLookUp.Caption = "Obecným účetním dokladem řady";
			
			int idDatainfoUD = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));
			// The default series is the first one whose fiscal year contains the default date and
			// whose document type is the data-info key of ObecnyUcetniDoklad. It is null if none
			// matches, and the Criteria keeps the lookup to the same document type.
			rada = this.DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd<=melKeDni && x.UcetniRok.DatumDo>=melKeDni && x.TypDokladu.Oid== idDatainfoUD);
			radaDokladyUctoLookUp.Data = rada;
			radaDokladyUctoLookUp.Criteria = new BinaryOperator("TypDokladu.Oid", idDatainfoUD);
			this.Add( radaDokladyUctoLookUp);

			menaLookup = new AXLookUpControl(this, "menaLookup");
			menaLookup.Caption = "Měna";
			menaLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Mena));
			menaLookup.DataMemberInfo = new AXMemberInfo(typeof(Mena));
			// Defaults to the national currency, so the rate is 1 unless another currency is
			// picked.
			menaLookup.Data = DataSpace.Session.Query<Mena>().FirstOrDefault<Mena>( x=> x.Oid== Mena.OidNarodniMeny);
			menaLookup.AlwaysEditable = true;
			menaLookup.DataChanged += new EventHandler(MenaLookup_DataChanged);
			this.Add(menaLookup);

			txtBoxKurz = new AXTextDataField(this, "txtBoxKurz");
			txtBoxKurz.Caption = "Kurz";
			this.Add(txtBoxKurz);
			this.txtBoxKurz.AlwaysEditable = true;
			// Starts disabled; nastavkurz enables it only for a foreign currency.
			this.txtBoxKurz.Enabled = false;

			#endregion
		}

		private void DateEditKeDni_DataChanged(object sender, EventArgs e)
		{
			nastavkurz();
		}

		private void MenaLookup_DataChanged(object sender, EventArgs e)
		{
			nastavkurz();
		}

		/// <summary>
		/// Recomputes the rate from the chosen currency and the Ke dni date. The national currency
		/// gives a fixed 1 with the field locked. Any other currency gets BLKurzy.DejKurz for that
		/// date and stays editable, so the user can override it. A missing currency or a non-date
		/// leaves the field unchanged.
		/// </summary>
		private void nastavkurz()
		{
			// Handlers are attached in Init before txtBoxKurz is created, so a call made that
			// early returns here.
			if (txtBoxKurz == null)
				return;

			Mena m = menaLookup?.Data as Mena;
			if (m == null)
				return;

			if (!(dateEditKeDni?.Data is DateTime))
				return;
			DateTime d = (DateTime) dateEditKeDni.Data;

			if (m.Oid == Mena.OidNarodniMeny)
			{
				txtBoxKurz.Data = 1f;
				txtBoxKurz.Enabled = false;
			}
			else
			{
				txtBoxKurz.Data = BLKurzy.DejKurz(m, d);
				txtBoxKurz.Enabled = true;
			}
		}

		private void DateEditPoDen_DataChanged(object sender, System.EventArgs e)
		{
			// Ke dni is created after this field, so an early call returns here; a non-date value
			// leaves Ke dni unchanged.
			if (dateEditKeDni == null)
				return;

			if (dateEditPoDen?.Data is DateTime)
			{
				dateEditKeDni.Data = (DateTime) dateEditPoDen.Data;
			}
		}

		private void CheckboxTiskFV_DataChanged(object sender, System.EventArgs e)
		{
			if (spinPocetVytiskuFV == null)
				return;

			// Checking the box only raises a count of 0 to 1 and enables the spinner. A nonzero
			// count is kept, and unchecking changes nothing.
			if (checkboxTiskFV.Checked)
			{
				if (spinPocetVytiskuFV.Data is int)
				{
					int pocet = (int)spinPocetVytiskuFV.Data;
					if (pocet == 0)
					{
						this.spinPocetVytiskuFV.Enabled = true;
						this.spinPocetVytiskuFV.Data = 1;
					}
				}
			}
			
		}

		private void CheckboxPodleKnihy_DataChanged(object sender, System.EventArgs e)
		{
		}

		private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
		{
			// Tabulka.Data holds the collection only after a selection; before that the button
			// does nothing.
			if (Tabulka?.Data is not UpdatabelCollection<CursorZVKZapoctu> c)
				return;
			foreach (var item in c)
				item.Zapocist = false;
			// Update is called once after all rows are changed, not once per row.
			c.Update();
		}

		private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
		{
			if (Tabulka?.Data is not UpdatabelCollection<CursorZVKZapoctu> c)
				return;
			// Rows flagged Nelze are skipped, so selecting all never ticks them, while clearing
			// unticks every row.
			foreach (var item in c.Where(x => !x.Nelze))
				item.Zapocist = true;
			c.Update();
		}

		private void ButtonVybrat_Clicked(object sender, EventArgs e)
		{
			try
			{
				// A non-empty selection also disables this button, so the guard only catches a
				// repeated click.
				if (jizVybrano)
					return;
				SupervisorCore.ShowWaitWindow("Vybírají se zálohy", null);

				// With no date in the field, the cutoff falls back to today.
				DateTime poDen = System.DateTime.Today;
				if (this.dateEditPoDen.Data is DateTime)
				{
					DateTime poDenProm = (DateTime)this.dateEditPoDen.Data;
					poDen = poDenProm;
				}

				// Kept in a field because posting needs the same currency later; with no currency
				// chosen, the national one is used.
				oidVybraneMeny = Mena.OidNarodniMeny;
				Mena m = menaLookup.Data as Mena;
				if (m!=null)
					oidVybraneMeny = m.Oid;

				// Candidates are issued advances that have a nonzero amount and a nonzero
				// remaining amount, a subject name and the chosen currency. They must be dated on
				// or before the cutoff and paid on or before it, with a payment year of 2000 or
				// later. Candidates are grouped by subject name and order. A group qualifies only
				// with exactly two members whose remaining amounts cancel, e.g. 5000 and -5000, so
				// each qualifying group has one positive and one negative member.
				var kvery = this.DatovyProstor.Query<ZalohaVystavena>()
					.Where(p => p.Castka!=0 && p.CastkaZbyvaDodat!=0 && p.PravniSubjektJmeno!=null && p.Mena.Oid == oidVybraneMeny && p.Datum <= poDen.Date && p.PolozkaSalda.DatumUhrady <= poDen && p.PolozkaSalda.DatumUhrady.Value.Year >= 2000)
					.Select(p => new
						     {
                                zalOid=p.Oid,
                                jmeno=p.PravniSubjektJmeno,
                                objednavka=p.HS_Obj,
                                zv=p.ThisString,
								saldoOid= p.PolozkaSalda.Oid,
                                zvyvaDodat=p.CastkaZbyvaDodat,
                                datumUhrady= p.PolozkaSalda.DatumUhrady,
                                danovyDoklad=p.JeDanovyDoklad
                            })

					.GroupBy(p => new { p.jmeno, p.objednavka })
					.Where(skup => (skup.Sum(x => x.zvyvaDodat) == 0 && skup.Count() == 2));


				// Results of any earlier selection are dropped before rebuilding.
				VybraneZV.Clear();
				foreach (var gr in kvery.ToList())
				{
					CursorZVKZapoctu newCur = new CursorZVKZapoctu();
					newCur.Jmeno = gr.Key.jmeno;
					newCur.SmlObj = gr.Key.objednavka;

			        foreach (var p in gr)
                    {

						// The positive remaining amount is the advance and is stored as side 1;
						// the negative one is the refund, side 2.
						if (p.zvyvaDodat > 0)
						{
							newCur.ZV1Oid = p.zalOid;
							newCur.ZV1=p.zv;
                            newCur.SaldoOid1 = p.saldoOid;
                            newCur.ZalohaCastka =p.zvyvaDodat;
							newCur.ZaplacenoDne = p.datumUhrady.Value;
							newCur.ZV1DanovyDoklad = p.danovyDoklad;
						}
						else
						{
							newCur.ZV2Oid = p.zalOid;
							newCur.ZV2 = p.zv;
							newCur.SaldoOid2 = p.saldoOid;
							newCur.VracenoCastka = p.zvyvaDodat;
							newCur.VracenoDne = p.datumUhrady.Value;
							newCur.ZV2DanovyDoklad= p.danovyDoklad;
						}
					}
					VybraneZV.Add(newCur);
				}

				// Bound even when empty, so the table always shows the latest selection.
				Tabulka.Data = VybraneZV;

				// The selection is locked: it cannot be repeated, posting and the table become
				// available, and the currency is frozen to match oidVybraneMeny.
				if (VybraneZV.Count > 0)
				{
					jizVybrano = true;
					ButtonVybrat.Enabled = false;
					ButtonVystavit.Enabled = true;
					Tabulka.Enabled = true;

				    radaDokladyUctoLookUp.Enabled = true;
				    dateEditKeDni.Enabled = true;
				    menaLookup.Enabled = false;
				}
				
			}
			catch (System.Exception ex)
			{
				Torravio.Framework.SupervisorCore.ShowException( ex);
			}
			finally
			{
				Torravio.Framework.SupervisorCore.HideWaitForm();
			}
		}

		/// <summary>
		/// Posts the ticked pairs into one new general accounting document. Entry 1 holds an MD
		/// header line on account 395999 and, for each pair, two Dal lines against the saldo items
		/// of the advance and the refund. Entry 2 covers pairs where both sides are tax documents
		/// and their 324343 saldo items cancel. It holds a Dal header on 395999 and two MD lines on
		/// 324343 per such pair.
		/// </summary>
		private void ButtonVystavit_Clicked(object sender, System.EventArgs e)
		{
			try
			{
				if (jizSpusteno)
					return;

				String bilancePoUlozeni = "";

				// With no ticked rows, the method stops with a message before anything is created.
				int pocetZaznamu = VybraneZV.Where(x => x.Zapocist).Count();
				if (pocetZaznamu == 0)
				{
					Torravio.Framework.SupervisorCore.ShowDialogMessage("Žádné zálohy k zápočtu vratek", "");
					return;
				}

				if (Torravio.Framework.SupervisorCore.ShowDialogMessage(String.Format("Započíst vratky u {0} záloh?", pocetZaznamu), "Potvrzení", Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo) != Torravio.Framework.SupervisorCore.AXDialogResultEnum.Yes)
					return;


				int pocZalZapoctu = 0;
				int pocZalDPH = 0;

				// The work is done in a separate data space that is saved once at the end; the
				// objects used in it are loaded through dp.
				using (DatovyProstor dp = new DatovyProstor<ObecnyUcetniDoklad>(null, true))
				{
					DateTime datumProclackeni = System.DateTime.Today;
					if (dateEditKeDni.Data is DateTime)

					{
						DateTime poDenProm = (DateTime)dateEditKeDni.Data;
						datumProclackeni = poDenProm;
					}

					RadaDokladu radaDokladu = null;
					RadaDokladu radaVPole = radaDokladyUctoLookUp.Data as RadaDokladu;
					// The series is reloaded by Oid in dp's session rather than taken from the
					// lookup's data space.
					if (radaVPole != null)
						radaDokladu = dp.Session.GetObjectByKey<RadaDokladu>(radaVPole.Oid);

					if (radaDokladu == null)
					{
						Torravio.Framework.SupervisorCore.ShowDialogMessage("Nezadána řada obecných účetních dokladů", "");
						return;
					}

					// The posting date must fall within the series' fiscal year, and further down
					// within one of its months.
					if (datumProclackeni < radaDokladu.UcetniRok.DatumOd || datumProclackeni > radaDokladu.UcetniRok.DatumDo)
					{
						Torravio.Framework.SupervisorCore.ShowDialogMessage(String.Format("Datum {0} neodpovídá roku řady {1}", datumProclackeni, radaDokladu.UcetniRok.ThisString), "");
						return;
					}

					// Account 324343 is needed for the tax part and is looked up before any
					// document is created, so a missing account stops the run early.
					var ucetZalDPH = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == "324343");
					if (ucetZalDPH == null)
					{
						Torravio.Framework.SupervisorCore.ShowDialogMessage("Chybí účet: 324343", "");
						return;
					}

					ObecnyUcetniDoklad poridMe = null;
					UcetniMesic mesic = radaDokladu.UcetniRok.UcetniMesice.FirstOrDefault(x => x.DatumOd.Date <= datumProclackeni && x.DatumDo.Date >= datumProclackeni);
					if (mesic == null)
					{
						Torravio.Framework.SupervisorCore.ShowDialogMessage("Nesoulad obdodí řady a zadaného data ke dni" + Environment.NewLine + 
								"Pro řadu " + radaDokladu.ThisString + " je přípustné datum " + radaDokladu.UcetniRok.DatumOd + " - " + radaDokladu.UcetniRok.DatumDo, "");
						return;
					}


					// Entry numbers start at 1; row numbers are recomputed from the lines already
					// in the document.
					int cisloZapisuObecArr = 1, cisloRadkuObecArr = 1;

					poridMe = (ObecnyUcetniDoklad)Doklad.Poridit(radaDokladu);

					if (poridMe == null)
					{
						bilancePoUlozeni += String.Format("Chyba při vytvoření účetního dokladu");
					}
					else
					{
						poridMe.Datum = datumProclackeni;
						poridMe.Popis = "Zápočet přijatých a vrácených záloh";
						UcetniZapis nov1 = null, nov2 = null;
						Ucet ucetPouz = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == "395999");
						Mena menaAr = dp.Query<Mena>().FirstOrDefault(x => x.Oid == oidVybraneMeny);

						// teď polpžku----------------------
						nov2 = new UcetniZapis((Session)dp);
						nov2.Zapis = cisloZapisuObecArr;
						// The header of entry 1 takes row 0, so the first pair gets rows 1 and 2.
						nov2.Radek = 0;
						poridMe.UcetniZapisy.Add(nov2);
						nov2.Datum = datumProclackeni;
						nov2.UcetniMesic = mesic;
						nov2.Strana = StranaObratuUctuEnum.MD;
						nov2.Ucet = ucetPouz;
						nov2.Mena = menaAr;

						float kurz = 1f;
						// The rate text is parsed with the current culture; unparsable, zero or
						// negative input falls back to 1.
						if (float.TryParse(Convert.ToString(txtBoxKurz.Data), out float zadanyKurz) && zadanyKurz > 0)
							kurz = zadanyKurz;
						nov2.KurzMeny = kurz;

						foreach (var cur in VybraneZV.Where(x => x.Zapocist))
						{
							// na účtu pohl předpis zálohy ( na tom účtu záloha explicitně není takže máme pojistátek

							nov1 = new UcetniZapis(dp.Session);
							nov1.Zapis = cisloZapisuObecArr;
							// Each new row number is the highest row in the document plus one.
							// After the header at 0, the pairs take rows 1–2, then 3–4, and so on.
							cisloRadkuObecArr = poridMe.UcetniZapisy.Max(x => x.Radek) + 1;
							nov1.Radek = cisloRadkuObecArr;
							nov1.Datum = datumProclackeni;
							nov1.UcetniMesic = mesic;
							nov1.Strana = StranaObratuUctuEnum.Dal;
							
							poridMe.UcetniZapisy.Add(nov1);
							nov1.PolozkaSalda = dp.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Oid == cur.SaldoOid1);
							// The account comes from the saldo item; the amount is the positive
							// remaining amount of the advance.
							nov1.Ucet = nov1.PolozkaSalda.Ucet;
							nov1.Castka = cur.ZalohaCastka;
							nov1.CastkaSalda = cur.ZalohaCastka;

							// spárová p.s.

							cisloRadkuObecArr = poridMe.UcetniZapisy.Max(x => x.Radek) + 1;
							nov1 = new UcetniZapis(dp.Session);
							nov1.Zapis = cisloZapisuObecArr;
							nov1.Radek = cisloRadkuObecArr;
							nov1.Datum = datumProclackeni;
							nov1.UcetniMesic = mesic;
							nov1.Strana = StranaObratuUctuEnum.Dal;
							
							poridMe.UcetniZapisy.Add(nov1);
							nov1.PolozkaSalda = dp.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Oid == cur.SaldoOid2);
							nov1.Ucet = nov1.PolozkaSalda.Ucet;
							// The refund amount is negative, so the two Dal lines of a pair sum to
							// zero.
							nov1.Castka = cur.VracenoCastka;
							nov1.CastkaSalda = cur.VracenoCastka;

							cisloRadkuObecArr++;
							pocZalZapoctu++;

							// Progress text shows booked pairs against all ticked pairs.
							SupervisorCore.ShowWaitWindow(String.Format("Vytváří se zápočet záloh {0}/{1}", pocZalZapoctu, pocetZaznamu), null);
						}

						UcetniZapis nov3 = null;
						nov3 = new UcetniZapis(dp.Session);
						// Tax lines go into entry 2, numbered from 1 after its header at row 0.
						cisloZapisuObecArr++;
						cisloRadkuObecArr = 1;
						nov3.Zapis = cisloZapisuObecArr;
						nov3.Radek = 0;
						nov3.Datum = datumProclackeni;
						nov3.UcetniMesic = mesic;
						nov3.Strana = StranaObratuUctuEnum.Dal;
						nov3.Ucet = ucetPouz;
						nov3.Mena = menaAr;
						nov3.KurzMeny = 1f;

						// Stays true until the first qualifying tax pair. The header nov3 is added
						// only then, so entry 2 is absent when no pair qualifies.
						bool bylCelnyZapis = true;

						foreach (var cur in VybraneZV.Where(x => x.Zapocist && x.ZV1DanovyDoklad && x.ZV2DanovyDoklad))
						{
							decimal zalohaCastka= 0;
							decimal vraceno = 0;
                            PolozkaSaldokonta r1p = null;
                            PolozkaSaldokonta r2p = null;

                            // Sums the advance document's lines on 324343, counting Dal as plus
                            // and MD as minus, and keeps the saldo item of the last such line.
                            foreach (UcetniZapis zaz in dp.Query<UcetniZapis>().Where(x => x.Doklad.Oid == cur.ZV1Oid && x.Ucet.Oid == ucetZalDPH.Oid))
							{
								if (zaz.Strana == StranaObratuUctuEnum.Dal)
									zalohaCastka = zalohaCastka + zaz.Castka;
								else
									zalohaCastka = zalohaCastka - zaz.Castka;
								r1p = zaz.PolozkaSalda;

							}
							foreach (UcetniZapis zaz in dp.Query<UcetniZapis>().Where(x => x.Doklad.Oid == cur.ZV2Oid && x.Ucet.Oid == ucetZalDPH.Oid))
							{
								if (zaz.Strana == StranaObratuUctuEnum.Dal)
									vraceno = vraceno + zaz.Castka;
								else
									vraceno = vraceno - zaz.Castka;
								
								r2p = zaz.PolozkaSalda;
							}
							bool jdeON = false;

							// When both saldo items are found, the amounts used are their
							// ZuctovanoMDminusDal balances. The pair qualifies when the advance
							// balance is nonzero and the two cancel, e.g. -210 and 210.
							if (r1p != null && r2p != null)
							{
								zalohaCastka = r1p.ZuctovanoMDminusDal;
								vraceno = r2p.ZuctovanoMDminusDal;
								if (zalohaCastka != 0 && zalohaCastka + vraceno == 0)
									jdeON = true;
							}

							if (jdeON)
							{
								if (bylCelnyZapis)
								{

									poridMe.UcetniZapisy.Add(nov3);
									bylCelnyZapis = false;
								}

								// vytvořit v cílovém jednu položku MD a v ní zařadit

								UcetniZapis zaznam = new UcetniZapis(dp.Session);
								zaznam.Zapis = cisloZapisuObecArr;
								zaznam.Radek = cisloRadkuObecArr;
								zaznam.Datum = datumProclackeni;
								zaznam.UcetniMesic = mesic;
								zaznam.Strana = StranaObratuUctuEnum.MD;
								zaznam.Mena = menaAr;
								zaznam.KurzMeny = 1f;

								poridMe.UcetniZapisy.Add(zaznam);

								// vložit z mojí strany

								zaznam.PolozkaSalda = r1p;
								zaznam.Ucet = ucetZalDPH;
								// Each MD line carries the balance of its own saldo item, so the
								// two lines of a pair total zero.
								zaznam.Castka = zalohaCastka;
								cisloRadkuObecArr++;

								// vložit z jeho strany

								UcetniZapis zaznam2 = new UcetniZapis(dp.Session);
								zaznam2.Zapis = cisloZapisuObecArr;
								zaznam2.Radek = cisloRadkuObecArr;
								zaznam2.Datum = datumProclackeni;
								zaznam2.UcetniMesic = mesic;
								zaznam2.Strana = StranaObratuUctuEnum.MD;
								zaznam2.Mena = menaAr;
								zaznam2.KurzMeny = 1f;

								poridMe.UcetniZapisy.Add(zaznam2);
								zaznam2.PolozkaSalda = r2p;
								zaznam2.Ucet = ucetZalDPH;
								zaznam2.Castka = vraceno;
								cisloRadkuObecArr++;
								pocZalDPH++;
							}
							else
							{
								// A pair that does not qualify gets no tax lines and is only
								// listed in the protocol.
								bilancePoUlozeni += String.Format("Nešlo započíst daňové doklady {0} a {1}{2} ", cur.ZV1, cur.ZV2, Environment.NewLine);
							}

							SupervisorCore.ShowWaitWindow(String.Format("Vytváří se zápočet DPH {0}/{1}", pocZalDPH, pocetZaznamu), null);
						}
					}

					SupervisorCore.ShowWaitWindow(String.Format("Ukládá se účetní doklad {0}", poridMe.Cislo), null);
					// The save result decides the protocol text: success reports both counts,
					// failure reports the exception message from dp.
					if (dp.Save(true))
						bilancePoUlozeni += string.Format("OK{0}Započeno {1} záloh a {2} daňových dokladů", Environment.NewLine, pocZalZapoctu, pocZalDPH);
					else
						bilancePoUlozeni += string.Format("Chyba při uložení dat{0}{1}", Environment.NewLine, dp.Exception.Message);
				}

				// Reached after any save attempt, so posting cannot run again. The early returns
				// above leave it false, so the user can correct the inputs and retry.
				jizSpusteno = true;
				Tabulka.Grid?.RefreshData();

				Torravio.Framework.SupervisorCore.ShowDialogMessageAdv(bilancePoUlozeni, "Zápočet vrácených záloh", "Zápočet vrácených záloh");
			}
			catch (System.Exception ex)
			{
				Torravio.Framework.SupervisorCore.ShowException( ex);
			}
			finally
			{
				Torravio.Framework.SupervisorCore.HideWaitForm();
			}
		}

		public void NastavitPodleKnihy()
		{
			// Shows how many OidZV values were passed. When none were passed, the count is null
			// and formats as an empty string, leaving the parentheses empty.
			this.labelPodleKnihy.Caption= string.Format("Označené z knihy zál. faktur ({0})", OidZV?.Count());
		}

		public override string GetCaption()
		{
			return "Zápočet vrácených záloh";
		}
	}
}
