/*
 * Splits one product movement row of a document into several rows by series, using a grid of
 * cursor rows. The designer part's Init builds the controls and calls NaplnitPodleDokladu, which
 * loads the grid from the document and sets the quantity to split. Cursor_ListChanged keeps the
 * delivered total and series lookups current while the user edits. OK calls ZapsatDoDokladu, which
 * writes every cursor row that has a series back into the document as a movement, with its order
 * request and transfer link where needed.
 */
using Alvilia.Aplikace.Forms;
using System;
using Torravio.Framework.Application;

using Torravio.Framework;
using System.Windows.Forms;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class DialogRozpisPohybuProduktuNaSerieForm : FormKlasik
    {

        /// <summary>
        /// The row being split. Init reads it for captions and for filling the grid, so it must be
        /// set before Init runs. When it is null, neither filling nor writing does anything.
        /// </summary>
        public PohybProduktu proRadekDokladu;


        private void ButtonOK_Clicked(object sender, EventArgs e)
        {
			// Writes first, then disables the button so no further click can write the rows again
			// before the form closes.
			ZapsatDoDokladu();
			this.ButtonOK.Enabled = false;
			this.Close(true, false);
        }

        private void ButtonStorno_Clicked(object sender, EventArgs e)
        {
            // Closes without calling ZapsatDoDokladu, so the edited grid rows never reach the
            // document.
            this.Close(true, false);
        }


		public void NaplnitPodleDokladu()
		{
			if (this.proRadekDokladu != null)
			{
				Produkt produkt = proRadekDokladu.Produkt;
                PozadavekNaProdukt pozadavek = proRadekDokladu.Pozadavek;
                // With an order document, only movements of the same product tied to that same
                // order are listed, and the total uses each request's PotvrzeneMnozstvi. For
                // example, confirmed quantities 5 and 3 give 8. Without one, every movement of the
                // product is listed and its own Mnozstvi is summed.
                Doklad docfrom = pozadavek?.Doklad;
				double objednanoMnozstvi = 0;
				if (docfrom != null)
				{
					foreach (PohybProduktu pohyb in proRadekDokladu.Doklad.PohybyProduktu.Where(x => x.Produkt == produkt && x.Pozadavek?.Doklad == docfrom))
					{
						CursorRozpisProduktuNaSerie nov = new CursorRozpisProduktuNaSerie() { Pohyb = pohyb, Serie = pohyb.Serie };
						// Rows without a series keep MnozstviDodano at 0, which lets
						// Cursor_ListChanged prefill a quantity once a series is chosen.
						if(pohyb.Serie != null)
						{
							nov.MnozstviDodano = pohyb.Mnozstvi;
						}
						this.cursor.Add(nov);

						// Pozadavek cannot be null here, because the filter matched its Doklad
						// against a non-null docfrom.
						objednanoMnozstvi += pohyb.Pozadavek.PotvrzeneMnozstvi;
					}
					this.txtBoxObjednanoMnozstvi.Data = objednanoMnozstvi;
					this.txtBoxObjednanoMnozstvi.Caption = "Objednáno množství";
				}
				else
				{
					foreach (PohybProduktu pohyb in proRadekDokladu.Doklad.PohybyProduktu.Where(x => x.Produkt == produkt))
					{
						CursorRozpisProduktuNaSerie nov = new CursorRozpisProduktuNaSerie() { Pohyb = pohyb, Serie = pohyb.Serie };
						if (pohyb.Serie != null)
						{
							nov.MnozstviDodano = pohyb.Mnozstvi;
						}
						this.cursor.Add(nov);

						objednanoMnozstvi += pohyb.Mnozstvi;
					}
					this.txtBoxObjednanoMnozstvi.Data = objednanoMnozstvi;
					this.txtBoxObjednanoMnozstvi.Caption = "Množství k rozepisu";
				}
			}
		}


		public void ZapsatDoDokladu()
		{
			if (this.proRadekDokladu != null)
			{
                Doklad doklad = proRadekDokladu.Doklad;
				double dodanoJineSarze = 0;
				// Grid rows without a series are skipped, so their movements keep their current
				// values.
				foreach (var novItem in this.cursor.Where(x => x.Serie != null))
				{
					PohybProduktu nov = novItem.Pohyb;
					// A grid row added by the user has no movement yet, so one is created in the
					// document's session.
					if (nov == null)
					{
						nov = new PohybProduktu(doklad.Session);
						if (doklad is Prevodka prevodka)
						{
							prevodka.Vydaje.Add(nov);
							// In a Prevodka the new row joins Vydaje and shares the original's
							// line number.
							nov.CisloRadku = proRadekDokladu.CisloRadku;
						}
						else
						{
							DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(doklad.Session, nameof(this.proRadekDokladu.CisloRadku));
							foreach (PohybProduktu po in doklad.PohybyProduktu.Where(x => x.CisloRadku > proRadekDokladu.CisloRadku).ToList())
							{
								po.CisloRadku++;
							}
							doklad.PohybyProduktu.Add(nov);
							DatovyObjekt.ZastavVychoziRazeni<PohybProduktu>(doklad.Session, nameof(this.proRadekDokladu.CisloRadku));
							nov.CisloRadku = proRadekDokladu.CisloRadku + 1;
							DatovyObjekt.SpustVychoziRazeni<PohybProduktu>(doklad.Session, nameof(this.proRadekDokladu.CisloRadku));
						}
						// A new row copies side, warehouse, product, price, discount, texts, note
						// and VAT group from the original.
						nov.Strana = proRadekDokladu.Strana;
						nov.Sklad = proRadekDokladu.Sklad;
						nov.Produkt = proRadekDokladu.Produkt;
						nov.CenaVynos = proRadekDokladu.CenaVynos;
						nov.Sleva = proRadekDokladu.Sleva;
						nov.Text1 = proRadekDokladu.Text1;
						nov.Text2 = proRadekDokladu.Text2;
						nov.Poznamka = proRadekDokladu.Poznamka;
						nov.SkupinaDPH = proRadekDokladu.SkupinaDPH;
					}
					// A series created in this dialog is assigned as is. An existing one is
					// reloaded by Oid through the document's session, so the movement refers to an
					// object of the same XPO session.
					if(novItem.Serie.IsNew)
					{
						nov.Serie = novItem.Serie;
					}
					else
					{
						nov.Serie = doklad.Session.GetObjectByKey<Serie>(novItem.Serie.Oid);
                    }
					nov.Mnozstvi = novItem.MnozstviDodano;

					PozadavekNaProdukt poz = proRadekDokladu.Pozadavek;
					if (poz != null)
					{
						// Received and issued orders differ only in the request's Strana. The
						// request gets the original request's line number plus one, and all three
						// of its quantities equal the movement's quantity.
						if (poz.Doklad is ObjednavkaDosla objednavka)
						{
							int cisloRadku = poz.CisloRadku;
							if (nov.Pozadavek == null)
							{
								cisloRadku++;
								nov.Pozadavek = new PozadavekNaProdukt(doklad.Session);
								nov.Pozadavek.Doklad = objednavka;
								nov.Pozadavek.Strana = DruhPrijemVydejEnum.Příjem;
								nov.Pozadavek.CisloRadku = cisloRadku;
								nov.Pozadavek.Sklad = nov.Sklad;
								nov.Pozadavek.Produkt = nov.Produkt;
								nov.Pozadavek.CenaVynos = proRadekDokladu.Pozadavek.CenaVynos;
								nov.Pozadavek.Sleva = proRadekDokladu.Pozadavek.Sleva;
								nov.Pozadavek.Sleva2 = proRadekDokladu.Pozadavek.Sleva2;
								nov.Pozadavek.PevnaSleva = proRadekDokladu.Pozadavek.PevnaSleva;
								nov.Pozadavek.CenaVynos = proRadekDokladu.CenaVynos;
								nov.Pozadavek.CenaNaklad = proRadekDokladu.Pozadavek.CenaNaklad;
								nov.Pozadavek.SkupinaDPH = proRadekDokladu.Pozadavek.SkupinaDPH;
								nov.Pozadavek.Produkt = nov.Produkt;
								nov.Pozadavek.Stredisko = proRadekDokladu.Pozadavek.Stredisko;
								nov.Pozadavek.Cinnost = proRadekDokladu.Pozadavek.Cinnost;
								nov.Pozadavek.Zakazka = proRadekDokladu.Pozadavek.Zakazka;
								nov.Pozadavek.Text1 = proRadekDokladu.Pozadavek.Text1;
								nov.Pozadavek.Text2 = proRadekDokladu.Pozadavek.Text2;
								nov.Pozadavek.Poznamka = proRadekDokladu.Pozadavek.Poznamka;
								nov.Pozadavek.DodanoRadek = nov;
							}
							nov.Pozadavek.Mnozstvi = nov.Mnozstvi;
							nov.Pozadavek.PotvrzeneMnozstvi = nov.Mnozstvi;
							nov.Pozadavek.RezervaceMnozstvi = nov.Mnozstvi;
							// Rows other than the original are marked Vybavit.
							if (nov != proRadekDokladu)
							{
								nov.Vybavit = true;
							}
						}
						else if (poz.Doklad is ObjednavkaVystavena objVyst)
						{
							int cisloRadku = poz.CisloRadku;
							if (nov.Pozadavek == null)
							{
								cisloRadku++;
								nov.Pozadavek = new PozadavekNaProdukt(doklad.Session);
								nov.Pozadavek.Doklad = objVyst;
								nov.Pozadavek.Strana = DruhPrijemVydejEnum.Výdej;
								nov.Pozadavek.CisloRadku = cisloRadku;
								nov.Pozadavek.Sklad = nov.Sklad;
								nov.Pozadavek.Produkt = nov.Produkt;
								nov.Pozadavek.CenaVynos = proRadekDokladu.Pozadavek.CenaVynos;
								nov.Pozadavek.Sleva = proRadekDokladu.Pozadavek.Sleva;
								nov.Pozadavek.Sleva2 = proRadekDokladu.Pozadavek.Sleva2;
								nov.Pozadavek.PevnaSleva = proRadekDokladu.Pozadavek.PevnaSleva;
								nov.Pozadavek.CenaVynos = proRadekDokladu.CenaVynos;
								nov.Pozadavek.CenaNaklad = proRadekDokladu.Pozadavek.CenaNaklad;
								nov.Pozadavek.SkupinaDPH = proRadekDokladu.Pozadavek.SkupinaDPH;
								nov.Pozadavek.Produkt = nov.Produkt;
								nov.Pozadavek.Stredisko = proRadekDokladu.Pozadavek.Stredisko;
								nov.Pozadavek.Cinnost = proRadekDokladu.Pozadavek.Cinnost;
								nov.Pozadavek.Zakazka = proRadekDokladu.Pozadavek.Zakazka;
								nov.Pozadavek.Text1 = proRadekDokladu.Pozadavek.Text1;
								nov.Pozadavek.Text2 = proRadekDokladu.Pozadavek.Text2;
								nov.Pozadavek.Poznamka = proRadekDokladu.Pozadavek.Poznamka;
								nov.Pozadavek.DodanoRadek = nov;
							}
							nov.Pozadavek.Mnozstvi = nov.Mnozstvi;
							nov.Pozadavek.PotvrzeneMnozstvi = nov.Mnozstvi;
							nov.Pozadavek.RezervaceMnozstvi = nov.Mnozstvi;
							if (nov != proRadekDokladu)
							{
								nov.Vybavit = true;
							}
						}
					}
					// Sums quantities of written rows other than the original that carry a
					// request. For example, two new rows of 2 and 3 give 5, stored on the original
					// after each row, so the final value is the total.
					if (nov != proRadekDokladu && nov.Pozadavek != null)
					{
						dodanoJineSarze += nov.Mnozstvi;
					}
					if(proRadekDokladu.Doklad is Prevodka)
					{
						// Transfer rows are linked to the same receipt as the original's first
						// link, but only when they have no link yet.
						PohybProduktu dokladOd = proRadekDokladu.VazbyVydejeNaPrijmy.FirstOrDefault()?.Prijem;
						if(dokladOd != null)
						{
							VazbaRadkuPrevodky vaz = nov.VazbyVydejeNaPrijmy.FirstOrDefault();
							if(vaz == null)
							{
								vaz = new VazbaRadkuPrevodky(doklad.Session);
								nov.VazbyVydejeNaPrijmy.Add(vaz);
								vaz.Prijem = dokladOd;
							}
						}
					}
					// Assigned inside the loop, so each written row updates the original with the
					// running total.
					this.proRadekDokladu.MnozstviDodanoJineSarze = dodanoJineSarze;
				}
			}
		}


		public void Nastavit()
		{
			// Rebinds the grid to the cursor only when both already exist.
			if(this.Tabulka != null && this.cursor != null)
			{
				this.Tabulka.Data = this.cursor;
			}
		}


		public override string GetCaption()
		{
			return "Rozpis produktu na šarže";
		}
    }
}
