using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
	public class FormImportFakturGardeRix : Alvilia.Aplikace.Forms.FormKlasik
    {
        private Dictionary<string, hlavickaImport> dicHlavicky = new Dictionary<string, hlavickaImport>();
        class hlavickaImport
        {
	        public string cislo { get; set; }
	        public string ico { get; set; }
	        public string dic { get; set; }
	        public string odberatel { get; set; }
			public string popis { get; set; }
	        public DateTime datumVystaveni { get; set; }
	        public DateTime datumDodani { get; set; }
			public DateTime DUZP { get; set; }
			public DateTime DatumSplatnosti { get; set; }
	        public decimal zaklad { get; set; }
	        public decimal dph { get; set; }
	        public decimal brutto { get; set; }
	        public string mena { get; set; }
        }
        public FormImportFakturGardeRix(AXFormTask task = null) : base(task){}
		#region Componenty
		private AXTextDataField TxtBoxJmenoSouboru;
		private AXTextDataField txtPocetFakturVsouboru;
		private AXTextDataField txtBoxObdobi;
		private AXButtonDataField ButtonImport;
		private AXMemoDataField MemoDataFieldProtokol;
		
		private string jmenoSouboruHlavicky;
		private AXButtonDataField ButtonNastaveni;
		private AXCheckBoxControl checkboxPrepsatDoklad;
		#endregion
		protected override void Init()
		{
			base.Init ();
			
			#region Components
			//
			// TxtBoxJmenoSouboru
			//
			this.TxtBoxJmenoSouboru = new AXTextDataField(this, null);
			this.TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
			this.TxtBoxJmenoSouboru.Caption = "Soubor s fakturami";
			this.TxtBoxJmenoSouboru.IsHyperlink = true;
			this.TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
			this.Add(this.TxtBoxJmenoSouboru);
			
			//
			// ButtonImport
			//
			this.ButtonImport = new AXButtonDataField(this, null);
			this.ButtonImport.Name = "ButtonImport";
			this.ButtonImport.Caption = "Importovat";
			this.Add(this.ButtonImport);
			this.ButtonImport.Clicked += ButtonImport_Clicked;
			
			//
			// MemoDataFieldProtokol
			//
			this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
			this.MemoDataFieldProtokol.Caption = "Protokol";
			this.Add(this.MemoDataFieldProtokol);

			//
			// txtPocetFakturVsouboru
			//
			this.txtPocetFakturVsouboru = new AXTextDataField(this, null);
			this.txtPocetFakturVsouboru.Name = "txtPocetFakturVsouboru";
			this.txtPocetFakturVsouboru.Caption = "Počet faktur v souboru";
			this.Add(this.txtPocetFakturVsouboru);
			
			//
			// txtBoxObdobi
			//
			this.txtBoxObdobi = new AXTextDataField(this, null);
			this.txtBoxObdobi.Name = "txtBoxObdobi";
			this.txtBoxObdobi.Caption = "Za období";
			this.Add(this.txtBoxObdobi);
			#endregion
			
checkboxPrepsatDoklad = new AXCheckBoxControl(this, "checkboxPrepsatDoklad");
checkboxPrepsatDoklad.Caption = "Přepsat doklady";
checkboxPrepsatDoklad.Checked = false;
checkboxPrepsatDoklad.AlwaysEditable = true;
this.Add(checkboxPrepsatDoklad);

			#region Components
			//
			// ButtonNastaveni
			//
			this.ButtonNastaveni = new AXButtonDataField(this, null);
			this.ButtonNastaveni.Name = "ButtonNastaveni";
			this.ButtonNastaveni.Caption = "Nastavení";
			this.Add(this.ButtonNastaveni);
			this.ButtonNastaveni.Clicked += ButtonNastaveni_Clicked;

			#endregion

		}


        #region metody

        #region ButtonNastaveni_Clicked

        private ImportSettingsDto nastaveniDto;
        private void ButtonNastaveni_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(jmenoSouboruHlavicky))
            {
                SupervisorCore.ShowDialogMessage("Nejprve vyberte soubor.");
                return;
            }

            string kod = ZiskejKodKonfiguraceZNazvuSouboru(jmenoSouboruHlavicky);

            try
            {
                nastaveniDto = LoadOrCreateImportConfig(kod, openEditor: true);
            }
            catch (Exception ex) when (ex is InvalidOperationException or System.Xml.XmlException)
            {
                SupervisorCore.LogException(ex);
                SupervisorCore.ShowDialogMessage(
                    $"Nastavení importu {kod} nelze načíst. Zkontrolujte uložené XML konfigurace.",
                    "Chyba nastavení", AXDialogButtons.Ok, AXDialogIcons.Error);
                return;
            }

            if (nastaveniDto is null)
            {
                SupervisorCore.ShowDialogMessage("Konfigurace nebyla uložena.", "Zrušeno", AXDialogButtons.Ok, AXDialogIcons.Information);
                return;
            }
        }
        #endregion


        private ImportSettingsDto LoadOrCreateImportConfig(string kod, bool openEditor = false)
        {
            using var uow = SupervisorCore.GetSession();
            var cfg = uow.Query<Alvilia.Aplikace.ImportSettingsXML>()
                         .FirstOrDefault(x => x.Kod == kod);

            if (cfg is null)
            {
                var res = SupervisorCore.ShowDialogMessage("Nastavení importu nenalezeno. Chcete jej nyní vytvořit?", "",
                    AXDialogButtons.Yes | AXDialogButtons.No, AXDialogIcons.Question);
                if (res == AXDialogResultEnum.No)
                    return null;

                cfg = new Alvilia.Aplikace.ImportSettingsXML(uow)
                {
                    Kod = kod,
                    Description = "Nastavení " + kod
                };
                openEditor = true;
            }

            if (openEditor)
            {
                var configType = typeof(FakturaImportConfigGardeRix);
                var form = new Alvilia.Aplikace.Doklady.Ulohy.FormXmlConfigEditor(
                    NormalizeConfigXml(cfg.ConfigXml), configType)
                {
                    Text = cfg.Description
                };

                if (form.ShowDialog() == DialogResult.OK)
                {
                    cfg.ConfigXml = form.ResultXml;
                    cfg.Save();
                }
                else if (uow.IsNewObject(cfg))
                {
                    return null;
                }
            }

            return new ImportSettingsDto
            {
                Kod = cfg.Kod,
                Description = cfg.Description,
                ConfigXml = cfg.ConfigXml
            };
        }

        private static string NormalizeConfigXml(string configXml)
        {
            if (string.IsNullOrWhiteSpace(configXml))
                return configXml;

            var document = System.Xml.Linq.XDocument.Parse(configXml, System.Xml.Linq.LoadOptions.PreserveWhitespace);
            var root = document.Root;
            if (root is null || root.Name.LocalName == nameof(FakturaImportConfigGardeRix))
                return configXml;

            if (root.Name.LocalName == nameof(FakturaImportConfig))
            {
                root.Name = System.Xml.Linq.XName.Get(nameof(FakturaImportConfigGardeRix), root.Name.NamespaceName);
                return document.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
            }

            return configXml;
        }

        private static FakturaImportConfigGardeRix DeserializeConfig(string configXml)
        {
            var xs = new System.Xml.Serialization.XmlSerializer(typeof(FakturaImportConfigGardeRix));
            using var sr = new System.IO.StringReader(NormalizeConfigXml(configXml));

            return (FakturaImportConfigGardeRix)xs.Deserialize(sr);
        }

        private string ZiskejKodKonfiguraceZNazvuSouboru(string cesta)
        {
            var filename = System.IO.Path.GetFileNameWithoutExtension(cesta); // bez adresáře i koncovky
            if (string.IsNullOrWhiteSpace(filename) || filename.Length < 3)
                throw new Exception("Název souboru je příliš krátký pro určení konfigurace.");

            var koncovka = filename.Substring(filename.Length - 3).ToUpper();
            return "IMPORT_FAKTUR_GARDERIX_" + koncovka;
        }

        #region TxtBoxJmenoSouboru_LinkOpened

        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
		{
			using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
			{
				openFileDialog.InitialDirectory = String.Format("{0}\\Faktury" ,SupervisorKlasikCore.Nastaveni.Importy);
				openFileDialog.Title = "Soubor s fakturami";
				openFileDialog.Filter = "XLS soubory (*.xlsx)|*.xlsx|Všechny soubory (*.*)|*.*";
				openFileDialog.DefaultExt = "CSV";
			
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					this.TxtBoxJmenoSouboru.Data = openFileDialog.FileName;
				}
			}
			
			string chyba = "";
			int pocet = 0;
			int pocetDokladu = 0;
			if (TxtBoxJmenoSouboru.Data is string)
			{
				jmenoSouboruHlavicky = (string)TxtBoxJmenoSouboru.Data;
			}


            try
            {
                var kodK = ZiskejKodKonfiguraceZNazvuSouboru(jmenoSouboruHlavicky); // z názvu souboru
                nastaveniDto = LoadOrCreateImportConfig(kodK);                      // načti z DB; případně vytvoř
                if (nastaveniDto is null)
                {
                    SupervisorCore.ShowDialogMessage(
                        $"Konfigurace {kodK} nebyla vytvořena. Import nebude pokračovat.",
                        "Chybí nastavení", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return;                                                         // zabrání pozdějšímu NRE na nastaveniDto
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message);
                return;
            }
            if (jmenoSouboruHlavicky == null)
			{
				chyba = "Nazadán importní soubor";
			}
			else
			{
				jmenoSouboruHlavicky = jmenoSouboruHlavicky.ToUpper();
				dicHlavicky.Clear();

				Workbook workbook = new Workbook();
				workbook.LoadDocument(jmenoSouboruHlavicky);
				Worksheet worksheetHlavicka = workbook.Worksheets[0];
				if (worksheetHlavicka != null)
				{
					pocet = worksheetHlavicka.GetUsedRange().RowCount;
					CellValue bunkahodnotaSlevaVPromille = worksheetHlavicka.Cells[0, 13].Value;
					bool jeTotozny = false;
					if (bunkahodnotaSlevaVPromille.IsText)
						if (bunkahodnotaSlevaVPromille.TextValue.ToUpper() == "BRUTTO W WALUCIE")
						{
							jeTotozny = true;
						}
					
					if (jeTotozny)
					{
						string cislo = "";
						string odberatel = "";
						hlavickaImport faktura = null;
						var minDatumDokladu = DateTime.MaxValue;
						var maxDatumDokladu = DateTime.MinValue;
						string ObdobiDokladu = "";
						SupervisorCore.ShowWaitWindow("Načítají se faktury z XLS");
						for (int radek = 1; radek < pocet; radek++)
						{
							cislo = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 3].Value);
							if (!String.IsNullOrWhiteSpace(cislo))
							{
								odberatel = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 4].Value);
								var datumv = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheetHlavicka.Cells[radek, 0].Value);
								if (!String.IsNullOrWhiteSpace(odberatel) && !String.IsNullOrWhiteSpace(cislo) && datumv.HasValue)
								{
									var datum = datumv.Value;
									if (datum < minDatumDokladu)
									{
										minDatumDokladu = datum;
									}
									if (datum > maxDatumDokladu)
									{
										maxDatumDokladu = datum;
									}
									ObdobiDokladu = String.Format("{0:d} - {1:d}",minDatumDokladu, maxDatumDokladu);
									faktura = dicHlavicky.Find(cislo);
									if (faktura == null)
									{
										faktura = new hlavickaImport();
										faktura.cislo = cislo;
										dicHlavicky.Add(cislo, faktura);
										faktura.odberatel = odberatel;
										faktura.ico = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 6].Value);
										faktura.dic = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 7].Value);
										faktura.datumVystaveni = datum;
										faktura.datumDodani = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheetHlavicka.Cells[radek, 1].Value) ?? faktura.datumVystaveni;
										faktura.DUZP = datum;
										faktura.zaklad = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetHlavicka.Cells[radek, 11].Value);
										faktura.dph = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetHlavicka.Cells[radek, 12].Value);
										faktura.brutto = BLImportProduktu.dejHodnotuDecimalZBunky(worksheetHlavicka.Cells[radek, 13].Value);
										faktura.mena = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 14].Value);
										faktura.popis = BLImportProduktu.dejHodnotuStringZBunky(worksheetHlavicka.Cells[radek, 18].Value);
										faktura.DatumSplatnosti = BLImportProduktu.dejHodnotuDatetimeZBunky(worksheetHlavicka.Cells[radek, 16].Value) ?? faktura.datumVystaveni;
										pocetDokladu++;
									}
								}
							}
						}
						this.txtBoxObdobi.Data = ObdobiDokladu;
						SupervisorCore.HideWaitForm();
					}
					else
					{
						chyba = "Nenalezen sloupec CENA BRUTTO";
					}
				}
				
				this.txtPocetFakturVsouboru.Data = pocetDokladu;
			}
        	
			
			if (!String.IsNullOrWhiteSpace(chyba))
            {
                SupervisorCore.ShowDialogMessage(chyba);
            }
		}

		#endregion

		#region ButtonImport_Clicked

		private async void ButtonImport_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (nastaveniDto is null)
				{
					SupervisorCore.ShowDialogMessage("Není načteno nastavení importu.");
					return;
				}
				if (dicHlavicky.Count == 0)
				{
					SupervisorCore.ShowDialogMessage("Ze zvoleného souboru nebyl načten žádný doklad. Zkontrolujte počet faktur v souboru a vyberte soubor znovu.", "Není co importovat", AXDialogButtons.Ok, AXDialogIcons.Warning);
					return;
				}
				FakturaImportConfigGardeRix config = DeserializeConfig(nastaveniDto.ConfigXml);

				
				string protokol = "";
				bool ok = true;
				bool chybaprivytvoreniFV = false;
				bool ukoncitimport = false;
				string chyby = "";
				int pocet = dicHlavicky.Count;
				int citac = 1;
				bool prepsat = checkboxPrepsatDoklad.Checked;
				int pocetOK = 0;
				int pocetVynechano = 0;
				int pocetChyba = 0;
				int pocetZmenenych = 0;
				
				if (pocet > 0)
				{
					protokol = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
					using (var ds = new DatovyProstor("FakturaVystavena"))
					{
						DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), ds.Session);
						
						FakturaVystavena FV = null;
						chybaprivytvoreniFV = false;
						DateTime datumRady = dicHlavicky.Values.FirstOrDefault()?.DUZP ?? DateTime.Today;
						RadaDokladu radFV = ds.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu != null && x.TypDokladu == datainfoFV &&
						x.Rada == config.DokladovaRada &&
						x.UcetniRok.DatumOd <= datumRady && x.UcetniRok.DatumDo >= datumRady);
						if (radFV == null)
						{
							chyby += String.Format("Nenalezena řada {0} pro datum {1}",config.DokladovaRada, dicHlavicky.Values.FirstOrDefault()?.DUZP ?? DateTime.Today);
							ok = false;
						}
						else
						{
							Produkt defaultProduct = ds.Query<Produkt>().Where(x => x.Kod == "00001").FirstOrDefault();
							List<UcetniRok> roky = ds.Query<UcetniRok>().ToList();
							var zeme = ds.Query<Zeme>().ToDictionary(x => x.Kod, x => x);
							var meny = ds.Query<Mena>().ToList();
							var zpusobyUhrady = ds.Query<ZpusobUhrady>().ToDictionary(x => x.Kod, x => x);
							var dates = dicHlavicky.Values.Select(x => x.datumDodani).ToArray();
							using (DavkovaCacheCiselnikuDokladu.Prednacti(ds, Array.Empty<string>(), meny.Select(x => x.Oid), dates.Min(), dates.Max()))
							{
								foreach (var hlavicka in dicHlavicky.Values)
							{
								SupervisorCore.ShowWaitWindow($"Probíhá import faktur {citac}/{pocet}");
								citac = citac + 1;
								chybaprivytvoreniFV = false;

								bool existuje = false;
								bool zmenit = false;
								try
								{
							
									var kod = hlavicka.cislo;
									var duzp = hlavicka.DUZP;
									radFV = ds.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu != null && x.TypDokladu == datainfoFV &&
										x.Rada == config.DokladovaRada &&
										x.UcetniRok.DatumOd <= duzp && x.UcetniRok.DatumDo >= duzp);
									if (radFV == null)
									{
										chyby = String.Format("Nenalezena řada {0} pro datum {1}", config.DokladovaRada, duzp);
										chybaprivytvoreniFV = true;
									}
									var existujeFV = radFV != null && ds.Query<FakturaVystavena>()
										.Any(x => x.Rada.Oid == radFV.Oid &&
										x.EvidencniCisloDD == kod);
								
									if (existujeFV)
									{
										existuje = true;
										if (existuje && prepsat)
										{
											zmenit = true;
										}
										else if (existuje && prepsat == false)
										{
											pocetVynechano++;
											chybaprivytvoreniFV = true;
											chyby = $"Doklad přeskočen, případně zkontroluj!";
										}
									}

									if (chybaprivytvoreniFV == false)
									{
										Mena mena;
										float kurz;

										mena = NajdiMenu(meny, hlavicka.mena);
										if (mena is null)
											throw new InvalidOperationException($"Měna '{hlavicka.mena}' z dokladu {hlavicka.cislo} nebyla nalezena v číselníku měn.");

										kurz = BLKurzy.DejKurz(mena, hlavicka.datumDodani);
										if (kurz <= 0f)
											throw new InvalidOperationException($"Pro měnu {mena.Kod} a datum {hlavicka.datumDodani:d} nebyl nalezen kurz v kurzovním lístku.");

										if (zmenit == false)
										{
											FV = Doklad.Poridit< FakturaVystavena>(radFV);
											if (FV == null)
											{
												chyby = String.Format("Interni chyba při vytvoření faktury", kod, Environment.NewLine);
												ok = false;
												chybaprivytvoreniFV = true;
												pocetChyba++;
											}
										}
										else if (zmenit == true)
										{
											FV = ds.Query<FakturaVystavena>().FirstOrDefault(x=> x.Rada.Oid == radFV.Oid && x.EvidencniCisloDD == hlavicka.cislo);
											if (FV != null)
											{
												if (FV.ZablokujKOprave() == false)
												{
													chyby = String.Format("Nejde zablokovat {1}",FV.Cislo, Environment.NewLine);
													chybaprivytvoreniFV = true;
												}
												else if (FV.JeUcetniDoklad && FV.JeZuctovan)
											    {
											        chyby = String.Format("Doklad je již zúčtován {1}",FV.Cislo, Environment.NewLine);
											        chybaprivytvoreniFV = true;
											    }
											    else if (FV.JeUzavrenUcetniMesic)
											    {
											        chyby = String.Format("Účetní období uzavřeno {1}",FV.Cislo, Environment.NewLine);
											        chybaprivytvoreniFV = true;
											    }
											    else if (FV.JeUzavrenMesicDPH)
											    {
											        chyby = String.Format("Období DPH uzavřeno {1}",FV.Cislo, Environment.NewLine);
											        chybaprivytvoreniFV = true;
											    }
											}
											if (FV == null)
											{
												chyby = String.Format("Nenalezena FV {0} pro editaci {1}",hlavicka.cislo, Environment.NewLine);
												chybaprivytvoreniFV = true;
											}
										}

										if (chybaprivytvoreniFV == false)
										{
											var ciselne = DejPouzeCisla(hlavicka.cislo);
											string dic = UpravDic(hlavicka.dic);
											string kodZeme = ZiskejKodZemeZDIC(dic);
											if (dic.Length <= 2)
											{
												dic = "";
											}
											
											FV.Datum = hlavicka.datumDodani;
											FV.DatumPorizeni = hlavicka.datumVystaveni;
											FV.DUZP = hlavicka.DUZP;
											FV.Mena = mena;
											FV.KurzMeny = kurz;

											if (kodZeme != null && zeme.TryGetValue(kodZeme, out var zeme_object))
											{
												if (FV.SubjektSidlo is null)
													FV.SubjektSidlo = new PostovniAdresa(FV.Session);

												if (FV.SubjektSidlo != null)
													FV.SubjektSidlo.Zeme = zeme_object;
											}

											FV.Ico = hlavicka.ico;
											FV.DIC = dic;
											FV.PravniSubjektJmeno = hlavicka.odberatel;
											if (!String.IsNullOrWhiteSpace(FV.Ico))
											{
												var firma1 = ds.Query<Firma>().FirstOrDefault(x => x.Ico == FV.Ico);
												if (firma1 != null && !string.IsNullOrWhiteSpace(dic))
												{
													await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma1);
												}
												if (firma1 == null)
												{
													firma1 = new Firma(FV.Session)
													{
														Ico = FV.Ico,
														Dic = dic,
														Nazev = hlavicka.odberatel
													};

													if (!String.IsNullOrWhiteSpace(FV.Ico))
													{
														await BLAdresarCore.ZkusNacistZAresuPodleIca(firma1, false);
													}
													if (!String.IsNullOrWhiteSpace(dic))
													{
														await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma1);
													}
												}
												if (firma1 != null)
												{
													FV.Subjekt = firma1;
												}
											}

											FV.EvidencniCisloDD = hlavicka.cislo;
											string kodUhradaPRE = "PRE";
											FV.DesetinnychMistZaokrohleni = 2;
											FV.ZpusobUhrady = zpusobyUhrady.TryGetValue(kodUhradaPRE, out var zpUhrady) ? zpUhrady : null;
											var polSaldo = FV.PohybSaldokonta.PolozkaSalda;
											if (polSaldo != null)
											{
												polSaldo.DatumSplatnosti = hlavicka.DatumSplatnosti;
											}

											if (config.JsouCenySDPH.HasValue)
												FV.JsouCenySDPH = config.JsouCenySDPH.Value;

											FV.Poznamka = hlavicka.popis;
											
											if (config.MistoPlneni.HasValue)
												FV.MistoPlneni = config.MistoPlneni.Value;
											
											if (FV.IsNew == false)
											{
												ds.Session.Delete(FV.Radky);
											}
											if (hlavicka.brutto != 0)
											{
												RadekFakturyVystavene radek1 = new RadekFakturyVystavene(ds);
												FV.Radky.Add(radek1);
												radek1.Produkt = defaultProduct;
												radek1.Castka = hlavicka.brutto;
												radek1.Mnozstvi = 1;
												radek1.Cena = hlavicka.brutto;
												radek1.Ucet = ds.Query<Ucet>().FirstOrDefault(x => x.Kod == config.UcetVynosu) ;
											}
											FV.PrepoctiDoklad();
										}
									}
								}
								catch (Exception ex)
								{
									protokol += String.Format("neočekávaná chyba{1}{0}", ex.ToStringAdv(), Environment.NewLine);
									ok = false;
									chybaprivytvoreniFV = true;
									ukoncitimport = true;
									chyby += ex.Message;
									SupervisorCore.LogException(ex);
							
								}
								if (chybaprivytvoreniFV == false)
								{
									if (ds.Ulozit())
									{
										if (zmenit)
										{
											FV.Save();
											FV.OdblokujCislo(false);
											pocetZmenenych++;
											protokol += String.Format("Faktura {0} v ERP již existuje a byla změněna - OK{1}",hlavicka.cislo, Environment.NewLine);
										}
										if (zmenit==false)
										{
											pocetOK++;
											protokol += String.Format("FV {0} - OK{1}", hlavicka.cislo, Environment.NewLine);
										}
									}
									else
									{
										chyby += String.Format("chyba při uložení dokladu - {0}", ds.Exception?.Message);
										chybaprivytvoreniFV = true;
									}
								}
								if (chybaprivytvoreniFV)
								{
									ok = false;
									ds.Prerusit(false);
									protokol += String.Format("FV {0} - chyba:{1}{2}", hlavicka.cislo, chyby, Environment.NewLine);
									if (ukoncitimport)
										break;
								}
							}
							}
						}
					}
					var protocol = $"{protokol}{Environment.NewLine}Konec importu v {DateTime.Now}{Environment.NewLine}Počet faktur k importu {pocet}{Environment.NewLine}Načteno {pocetOK}{Environment.NewLine}Změněno {pocetZmenenych}{Environment.NewLine}Vynecháno {pocetVynechano}{Environment.NewLine}Chyba {pocet - pocetOK - pocetVynechano - pocetZmenenych}";
					this.MemoDataFieldProtokol.Data = protocol;
					if (ok == false)
					{
						SupervisorCore.ShowDialogMessage("Dokončeno - vyskytly se chyby");
					}
					else
					{
						SupervisorCore.ShowDialogMessage("Dokončeno - OK");
					}
				}
			}
			catch(Exception ex)
			{
				SupervisorCore.ShowException(ex, LogSeverityEnum.Normal);
			}
			finally
			{
				SupervisorCore.HideWaitForm();
			}
		}

		#endregion

		public override string GetCaption()
		{
			return "Import faktur Český Tisk";
		}
		
		public static string DejPouzeCisla(string vstup)
        {
            if (string.IsNullOrWhiteSpace(vstup))
                return string.Empty;

            return new string(vstup.Where(char.IsDigit).ToArray());
        }
        public static string UpravDic(string dic)
        {
            if (string.IsNullOrWhiteSpace(dic))
                return string.Empty;

            // odstraní mezery a vrátí vyčištěný DIČ
            return new string(dic.Trim().Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        public static string ZiskejKodZemeZDIC(string dic)
        {
            if (string.IsNullOrWhiteSpace(dic) || dic.Length < 2)
                return null;

            dic = dic.Trim().ToUpper();
            return new string(dic.Take(2).ToArray());
        }

        private static Mena NajdiMenu(IEnumerable<Mena> meny, string kodMeny)
        {
            if (meny == null || string.IsNullOrWhiteSpace(kodMeny))
                return null;

            string hledanyKod = kodMeny.Trim();

            return meny.FirstOrDefault(x =>
                       string.Equals(x.Kod?.Trim(), hledanyKod, StringComparison.OrdinalIgnoreCase)) ??
                   meny.FirstOrDefault(x =>
                       string.Equals(x.ISOKod?.Trim(), hledanyKod, StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
