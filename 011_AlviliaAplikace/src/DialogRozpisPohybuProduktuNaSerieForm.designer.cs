using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{

    public partial class DialogRozpisPohybuProduktuNaSerieForm: FormKlasik
    {


		private AXLabelControl labelPolozkaKod; 

		private AXTextDataField txtBoxPolozkaKod; 

		private AXTextDataField txtBoxPolozkaNazev; 

		private AXTextDataField txtBoxObjednavka; 

		private AXButtonDataField ButtonOK; 

		private AXButtonDataField ButtonStorno; 

		private AXTextDataField txtBoxObjednanoMnozstvi; 

		private AXTextDataField txtBoxDodanoMnozstvi; 

		private AXViewerControl Tabulka; 


        public UpdatabelEditableCollection<CursorRozpisProduktuNaSerie> cursor;


        public DialogRozpisPohybuProduktuNaSerieForm(Torravio.Framework.AXFormTask task = null)
			:	base(task)
		{

		}

		protected override void Init()
		{
			base.Init();

			this.ReadOnly = false;

			// Define the components.
			this.labelPolozkaKod = new AXLabelControl(this, "labelPolozkaKod");
			this.labelPolozkaKod.Caption = this.proRadekDokladu?.Produkt?.Kod;
			this.labelPolozkaKod.Data = proRadekDokladu?.Produkt?.Kod;
			this.Add(this.labelPolozkaKod);

			this.txtBoxPolozkaKod = new AXTextDataField(this, "txtBoxPolozkaKod");
			this.txtBoxPolozkaKod.Caption = "Položka kód";
			this.txtBoxPolozkaKod.Data = proRadekDokladu?.Produkt?.Kod;
			this.Add(this.txtBoxPolozkaKod);

			this.txtBoxPolozkaNazev = new AXTextDataField(this, "txtBoxPolozkaNazev");
			this.txtBoxPolozkaNazev.Caption = "Položka název";
			this.txtBoxPolozkaNazev.Data = proRadekDokladu?.Produkt?.Nazev;
			this.Add(this.txtBoxPolozkaNazev);

			this.txtBoxObjednavka = new AXTextDataField(this, "txtBoxObjednavka");
			this.txtBoxObjednavka.Caption = "Objednávka";
			this.txtBoxObjednavka.Data = proRadekDokladu?.Pozadavek?.Doklad?.ThisString;
			this.Add(this.txtBoxObjednavka);

			this.txtBoxObjednanoMnozstvi = new AXTextDataField(this, "txtBoxObjednanoMnozstvi");
			this.txtBoxObjednanoMnozstvi.Caption = "Objednáno množství";
			this.txtBoxObjednanoMnozstvi.DataMemberInfo = typeof(double);
			this.txtBoxObjednanoMnozstvi.Data = 0;
			this.Add(this.txtBoxObjednanoMnozstvi);

			this.txtBoxDodanoMnozstvi = new AXTextDataField(this, "txtBoxDodanoMnozstvi");
			this.txtBoxDodanoMnozstvi.Caption = "Dodáno množství";
			this.txtBoxDodanoMnozstvi.DataMemberInfo = typeof(double);
			this.txtBoxDodanoMnozstvi.Data = 0;
			this.Add(this.txtBoxDodanoMnozstvi);

			this.ButtonOK = new AXButtonDataField(this);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.Caption = "OK";
			this.ButtonOK.Clicked+=new EventHandler(ButtonOK_Clicked);
			this.cursor = new UpdatabelEditableCollection<CursorRozpisProduktuNaSerie>();
			this.cursor.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.Cursor_ListChanged);
			this.Add(this.ButtonOK);

			this.ButtonStorno = new AXButtonDataField(this);
			this.ButtonStorno.Name = "ButtonStorno";
			this.ButtonStorno.Caption = "Storno";
			this.ButtonStorno.Clicked+=new EventHandler(ButtonStorno_Clicked);
			this.ButtonStorno.Enabled = true;
			this.Add(this.ButtonStorno);

			this.Tabulka = new AXViewerControl(this, "tabulka");
			this.Tabulka.Enabled= true;
			this.Tabulka.ViewerControlType = AXViewerControlType.Grid;
			this.Add(this.Tabulka);

			NaplnitPodleDokladu();
			this.Tabulka.Data = this.cursor;
		}


		private void Cursor_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			UpdatabelEditableCollection<CursorRozpisProduktuNaSerie> collection = sender as UpdatabelEditableCollection<CursorRozpisProduktuNaSerie>;
			if (collection != null && this.txtBoxDodanoMnozstvi != null)
			{
				if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged && e.NewIndex >= 0)
				{
					CursorRozpisProduktuNaSerie radek = cursor[e.NewIndex];
					if (radek.Serie != null && this.proRadekDokladu.Sklad != null && radek.MnozstviDodano == 0)
					{
						double objednanoMnozstvi = 0;
						if (this.txtBoxObjednanoMnozstvi.Data is double)
							objednanoMnozstvi = (double)this.txtBoxObjednanoMnozstvi.Data;
						double dodanoMnozstvi = 0;
						if (this.txtBoxDodanoMnozstvi.Data is double)
							dodanoMnozstvi = (double)this.txtBoxDodanoMnozstvi.Data;
						double skladoveZustatky = 0;
						if (this.proRadekDokladu.Sklad != null)
						{
							skladoveZustatky = radek.Serie.SkladoveZustatky.Where(x => x.Sklad.Oid == this.proRadekDokladu.Sklad.Oid).Sum(x => x.ZustatekMnozstvi);
						}

						radek.MnozstviDodano = Math.Max(Math.Min(skladoveZustatky, objednanoMnozstvi - dodanoMnozstvi), 0);
					}

					if (!string.IsNullOrWhiteSpace(radek.SerioveCislo) && this.proRadekDokladu != null && radek.Serie == null)
					{
						Serie serie = null;
						serie = this.proRadekDokladu.Doklad.PohybyProduktu.Where(x => x.Produkt.Oid == proRadekDokladu.Produkt.Oid && x.SerioveCislo == radek.SerioveCislo).FirstOrDefault()?.Serie;
						if (serie == null)
							serie = this.proRadekDokladu.Session.Query<Serie>().Where(x => x.Produkt.Oid == proRadekDokladu.Produkt.Oid && x.Cislo == radek.SerioveCislo).FirstOrDefault();

						if(serie == null)
						{
							foreach(var cr in this.cursor)
							{
								if(cr.Serie != null && cr.Serie.Produkt != null && cr.Serie.Produkt.Oid == this.proRadekDokladu.Produkt.Oid && cr.Serie.Cislo == radek.SerioveCislo)
								{
									serie = cr.Serie;
									break;
								}
							}
						}

						if (serie == null)
						{
							foreach(var cs in proRadekDokladu.DatovyProstor.GetObjectsToSave<Serie>())
							{
								if(cs.Produkt != null && cs.Produkt.Oid == this.proRadekDokladu.Produkt.Oid && cs.Cislo == radek.SerioveCislo)
								{
									serie = cs;
									break;
								}
							}
						}

						if (serie != null)
						{
							radek.Serie = serie;
						}
						else
						{
							var res = SupervisorCore.ShowDialogMessage(string.Format("Založit novou sérii číslo {0} k produktu {1}", radek.SerioveCislo, this.proRadekDokladu.Produkt.Kod), "Založeni série", SupervisorCore.AXDialogButtons.YesNo);
							if (res == SupervisorCore.AXDialogResultEnum.Yes)
							{
								serie = new Serie(proRadekDokladu.Session);
								serie.Produkt = this.proRadekDokladu.Produkt;
								serie.Cislo = radek.SerioveCislo;
								radek.Serie = serie;

								if(e.NewIndex >= 1)
								{
									DateTime? trvanlivost = null;
									double prevodniMnozstvi = 0;
									for(int i = e.NewIndex - 1; i >= 0; i--)
									{
										if(!trvanlivost.HasValue)
										{
											DateTime tmpTrv;
											if(cursor[i].Serie?.Trvanlivost != null)
											{
												tmpTrv = cursor[i].Serie.Trvanlivost.GetValueOrDefault();
												trvanlivost = tmpTrv;
											}
										}
										if(prevodniMnozstvi == 0 && cursor[i].MnozstviDodano > 0)
										{
											prevodniMnozstvi = cursor[i].MnozstviDodano;
										}
									}
									serie.Trvanlivost = trvanlivost;
									if(radek.MnozstviDodano == 0 && prevodniMnozstvi > 0)
									{
										radek.MnozstviDodano = prevodniMnozstvi;
									}
								}
							}
							else
							{
								radek.SerioveCislo = "";
							}
						}
					}
				}
				var dodanoCelkem = collection.Sum(x => x.MnozstviDodano);
				this.txtBoxDodanoMnozstvi.Data = dodanoCelkem;
			}
		}


		protected override void OnAfterLoaded(object sender, EventArgs e)
		{
			base.OnAfterLoaded(sender, e);

			(Tabulka.Grid as AXColumnsView)?.Columns.Add(new AXLookupColumn(this, "hledacekserie") { Caption = "Série", LookupClassinfo = this.DataSpace.Session.GetClassInfo<Serie>(), FieldName = nameof(CursorRozpisProduktuNaSerie.Serie) });
			this.labelPolozkaKod.Caption = this.proRadekDokladu?.Produkt?.Kod;
			if(this.proRadekDokladu?.Pozadavek?.Doklad != null)
			{
				txtBoxObjednanoMnozstvi.Caption = "Objednáno množství";
			}
			else
			{
				txtBoxObjednanoMnozstvi.Caption = "Množství k rozepisu";
			}
		}
	}
}
