/*
 * Supplies the receipt (Prijemka) behaviour: lookup filtering, default locations for product
 * movements and the action menu of receipt forms. DejMenuAkci picks which buttons appear from the
 * form type, a configured rental receipt code, and configured Servant or Fulfillment e-shop URLs.
 * Each button's Clicked handler then works on the focused or selected receipt. The handlers create
 * or open the linked received invoice or rental acquisition document, send the receipt to Servant
 * (JWT login, then a call) or to Fulfillment through KomunikaceFulfillment, start the document
 * check action, or open label printing. userDto and userDetailDto carry the Servant login request
 * and reply.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Prijemka))]
	public class ChovaniPrijemek : ChovaniDokladu
	{
		/// <summary>
		/// Clears the document-level location, then copies the producer's default location onto
		/// each movement whose product has one and whose warehouse keeps locations; other movements
		/// keep their current location.
		/// </summary>
		public virtual void DoplnVychoziLokaci(Prijemka prijemka)
		{
			prijemka.Lokace = null;

			foreach (PohybProduktu pohyb in prijemka.PohybyProduktu.Where(x => x.Produkt?.Vyrobce?.VychoziLokace != null && (x.Sklad?.MaLokace == true)))
			{
				pohyb.Lokace = pohyb.Produkt.Vyrobce.VychoziLokace;
			}
		}

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

			// When picking the received invoice for a receipt, the lookup is narrowed to records
			// whose Subjekt has the same legal entity as the receipt; with no legal entity the
			// base filter stays.
			if (jakoClen == nameof(Prijemka.FakturaDosla) && data is Prijemka p)
			{
				if (p.Subjekt?.PravniSubjekt is not null)
				{
					info.Criteria = new BinaryOperator($"{nameof(Prijemka.Subjekt)}.{nameof(Subjekt.PravniSubjekt)}.{nameof(DatovyObjekt.Oid)}", p.Subjekt.PravniSubjekt.Oid);
				}
			}
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var seznamItemu = base.DejMenuAkci(proPrvek);

			// Label printing is offered on any book form, lookup pickers included.
			if (proPrvek.Form is FormKniha)
			{
				AXMenuButton mbTiskStitku
					= new AXMenuButton(proPrvek.Form, "tiskStitku");
				mbTiskStitku.Caption = "Tisk štítků";
				mbTiskStitku.ImageName = "Print";
				mbTiskStitku.Enabled = true;
				mbTiskStitku.Clicked += TiskStitku_Clicked;
				seznamItemu.Add(mbTiskStitku);
			}

			// The rental acquisition button depends only on the KodDPrijemPujcovna setting being
			// filled, not on the form type.
			if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.KodDPrijemPujcovna))
			{
				AXMenuButton mbVystavitPP
					= new AXMenuButton(proPrvek.Form, "vystavitPP");
				mbVystavitPP.BeginGroup = true;
				mbVystavitPP.Caption = "Pořízení půjčovna";
				mbVystavitPP.Enabled = true;
				mbVystavitPP.ImageName = "Forward";
				mbVystavitPP.Clicked += VystavitPP_Clicked;
				seznamItemu.Add(mbVystavitPP);
			}

			// Invoice creation needs a book form that is not a lookup picker.
			if (proPrvek.Form is FormKniha fk && !fk.FormJakoHledacek)
			{
				AXMenuButton mbVystavitFaktruru
					= new AXMenuButton(proPrvek.Form, "vystavfakturu");
				mbVystavitFaktruru.Caption = "Faktura";
				mbVystavitFaktruru.Enabled = true;
				mbVystavitFaktruru.ImageName = "New";
				mbVystavitFaktruru.Clicked += PoriditFD_Clicked;
				seznamItemu.Add(mbVystavitFaktruru);
			}

			if (proPrvek.Form is IAXFocusedDataProvider)
			{
				using (var Session = SupervisorCore.GetSession())
				{
					// Each integration button appears only when an e-shop of that type has an
					// export URL. The URL is passed in Tag, and this session is disposed before
					// any click.
					var servantUrl = Session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
					if (servantUrl != null)
					{
						AXMenuButton mbVystavitFaktruru
						= new AXMenuButton(proPrvek.Form, "vystavfakturu");
						mbVystavitFaktruru.Caption = "Servant";
						mbVystavitFaktruru.Enabled = true;
						mbVystavitFaktruru.BeginGroup = true;
						mbVystavitFaktruru.ImageName = "outlook%20inspired/sales";
						mbVystavitFaktruru.Clicked += OdeslatDoServantu_Clicked;
						mbVystavitFaktruru.Tag = servantUrl;
						seznamItemu.Add(mbVystavitFaktruru);
					}
					servantUrl = Session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Fullfillment).Select(x => x.APIUrlExport).FirstOrDefault();
					if (servantUrl != null)
					{
						AXMenuButton mbVystavitFaktruru
						= new AXMenuButton(proPrvek.Form, "vystavfakturu");
						mbVystavitFaktruru.Caption = "Fulfillment";
						mbVystavitFaktruru.Enabled = true;
						mbVystavitFaktruru.BeginGroup = true;
						mbVystavitFaktruru.ImageName = "outlook%20inspired/sales";
						mbVystavitFaktruru.Clicked += OdeslatDoFulfillmentu_Clicked;
						mbVystavitFaktruru.Tag = servantUrl;
						seznamItemu.Add(mbVystavitFaktruru);
					}
				}

				// The check button needs the element itself, not only its form, to provide focused
				// data.
				if (proPrvek is IAXFocusedDataProvider fdp)
				{
					AXMenuButton mbOdpipat
						= new AXMenuButton(proPrvek.Form, "odpipat");
					mbOdpipat.Caption = "Zkontrolovat doklad";
					mbOdpipat.Enabled = true;
					mbOdpipat.ImageName = "Barcode";
					mbOdpipat.Clicked += Odpipat_Clicked;
					mbOdpipat.Tag = fdp.FocusedDataObject;
					seznamItemu.Add(mbOdpipat);
				}
			}
				
            return seznamItemu;
        }

		private async void Odpipat_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem item && item.Form is IAXFocusedDataProvider fdp && fdp.FocusedDataObject != null)
			{
				// Runs the registered OdpipaniDokladu action on the focused receipt and awaits the
				// task it returns.
				await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("OdpipaniDokladu", fdp.FocusedDataObject);
			}
		}

		/// <summary>
		/// Follows the same login-then-call sequence as the log's Servant update, but sends this
		/// receipt's Oid and shows the server's reply text in a dialog.
		/// </summary>
		private async void OdeslatDoServantu_Clicked(object sender, EventArgs e)
		{
			try
			{
                if (sender is AXMenuItem item && item.Form is IAXFocusedDataProvider fdp)
                {
                    // A missing or non-int key gives 0 and ends the handler before any HTTP call.
                    int oid = fdp.FocusedDataObject?.Key as int? ?? 0;

                    if (oid <= 0)
                        return;

                    using(HttpClient client = new HttpClient())
                    {
                        client.BaseAddress = new Uri(item.Tag.ToString());

                        SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Servant ...");

						HttpContent content = new StringContent(JsonSerializer.Serialize(new userDto()
						{
							UserName = Uzivatel.PrihlasenehyUzivatel.Name,
							Password = Uzivatel.PrihlasenehyUzivatel.Password
						}));
						content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync("api/login", content);
						response.EnsureSuccessStatusCode();
						var result = JsonSerializer.Deserialize<userDetailDto>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions()
						{
							PropertyNameCaseInsensitive = true
						});

						if (result?.JwtToken != null)
						{
							client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", result?.JwtToken);
							var responseMessage = await client.GetAsync($"api/servant/importReceipt?oid={oid}");
							responseMessage.EnsureSuccessStatusCode();
							// The response body is shown exactly as received, without parsing.
							SupervisorCore.ShowDialogMessage(await responseMessage.Content.ReadAsStringAsync(), "", SupervisorCore.AXDialogButtons.OK);
						}
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
			finally
			{
				SupervisorCore.HideWaitForm();
			}
        }

        private async void OdeslatDoFulfillmentu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem item && item.Form is IAXFocusedDataProvider fdp)
                {
                    // Here the wait window appears only after a positive int key is found; the
                    // finally block hides it either way.
                    if (fdp.FocusedDataObject?.Key is int oid && oid > 0)
                    {
                        SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Fulfillment ...");

						await KomunikaceFulfillment.ExportPrijemAsync(oid);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // For a receipt that has a ServantTransactionState, jumping from the CiziID field
            // opens an external page for the receipt, with ThisString as the order parameter.
            // Every other jump goes to the base handling.
            if (dat.DataType == typeof(Prijemka) && jakodClen == "CiziID" && dat.GetValue<string>("ServantTransactionState") != null)
            {
                SupervisorCore.OpenUrl("https://www.webskladservant.cz/?page=main&cat=items_receipt&order=" + dat.GetValue<string>("ThisString"));
            }
            else
            {
                base.OdskocZDat(data, jakodClen, dat, zPrvku);
            }
        }

        private void PoriditFD_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem aXMenuItem)
			{
				FormData fd = (FormData)aXMenuItem.Form;

				if (fd is FormKniha fk)
				{
					// The focused row is loaded into the form's own session, so the Prijemka read
					// here belongs to that DataSpace.
					Prijemka prij = fk.FocusedDataObject?.GetDataObject(fd.DataSpace.Session) as Prijemka;

					if (prij is not null)
					{
						if (prij.FakturaDosla is null) //založení nového dokladu
						{
							FormDokladFakturaDosla fdfd;
							// If the template has a filled invoice series code, the new invoice
							// uses that series in the current accounting year. Otherwise the
							// invoice is created without an explicit series.
							if (prij.Sablona is SablonaPrijemka sablonaPrijemka && !string.IsNullOrWhiteSpace(sablonaPrijemka.KodRadyFakturHodnota))
							{
								RadaDokladu rada = RadaDokladu.DejRadu(typeof(FakturaDosla), UcetniRok.AktualniRok, sablonaPrijemka.KodRadyFakturHodnota, fd.DataSpace.Session);
								fdfd = ChovaniAplikace.ZalozData(fd, typeof(FakturaDosla), rada) as FormDokladFakturaDosla;
							}
							else
							{
								fdfd = ChovaniAplikace.ZalozData(fd, typeof(FakturaDosla)) as FormDokladFakturaDosla;
							}
							

							if (fdfd is not null)
							{
								// The receipt key is always handed over, but it is loaded only if
								// the form really opened for creation.
								fdfd.KlicePrijemekKNacteni = [prij.Oid];

								if (fdfd.StavEditace == TypPraceSDatyEnum.Zalozeni)
								{
									fdfd.NactiPrijemky();
								}
							}

						}
						else if (SupervisorCore.ShowDialogMessage("Faktura k příjemce již existuje. Opravit?", "FD existuije", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
						{
							// An existing invoice is opened for editing and, in Oprava state,
							// reloads this receipt.
							var fdfd = ChovaniAplikace.OpravData(typeof(FakturaDosla), prij.FakturaDosla.Oid) as FormDokladFakturaDosla;

							if (fdfd is not null)
							{
								fdfd.KlicePrijemekKNacteni = [prij.Oid];

								if (fdfd.StavEditace == TypPraceSDatyEnum.Oprava)
								{
									fdfd.NactiPrijemky();
								}
							}
						}
					}
				}
			}
		}

		private void VystavitPP_Clicked(object sender, EventArgs e)
		{
			if (sender is AXMenuItem aXMenuItem)
			{
				FormData fd = (FormData)aXMenuItem.Form;

				// Works only from a form that is not editable or is in plain view state; forms
				// being edited ignore the click.
				if (fd is FormEditovatelneData && (((FormEditovatelneData)aXMenuItem.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni))
				{
					return;
				}

				// Only the first selected receipt is used; an empty selection does nothing.
				var prijemkaOid = fd.SelectedDataObjects.Select(x => (int)x.Key).FirstOrDefault();
				if (prijemkaOid == 0) return;
				int pujcovnaOid = 0;

				// Looks for a rental acquisition linked to this receipt through a goods-receipt
				// document row. pujcovnaOid stays 0 when none exists or when the linked object is
				// not a PorizeniPujcovna.
				var pujcovna = fd.DataSpace.Query<DokladPorizeniPujcovny>().Where(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Příjem_zboží
					&& x.Doklad.Oid == prijemkaOid).FirstOrDefault()?.PorizeniPujcovny;

				if (pujcovna is PorizeniPujcovna pp)
				{
					pujcovnaOid = pp.Oid;
				}

				if (pujcovnaOid == 0)
				{
					// When there is no linked document yet, a new detail form gets the receipt
					// Oid, Poridit starts creation and the form is shown.
					FormDokladPorizeniPujcovna ff = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(PorizeniPujcovna)) as FormDokladPorizeniPujcovna;
					ff.OidPrijemkyKNacteni = prijemkaOid;

					ff.Poridit();
					ff.Show();
				}
				else if(SupervisorCore.ShowDialogMessage("Doklad pořízení půjčovny již existuje. Otevřít", "Doklad již existuje", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
				{
					// The existing document is opened for editing only after the user confirms.
					FormDokladPorizeniPujcovna ff = ChovaniAplikace.DejFormDetailu(fd, typeof(PorizeniPujcovna)) as FormDokladPorizeniPujcovna;

					if(ff != null)
					{
						ff.Opravit(pujcovnaOid);
						ff.Show();
					}				
				}
			}
		}

		private void TiskStitku_Clicked(object sender, EventArgs e)
		{
			// The form is run first and only then given the selected receipts; a sender that is
			// not a button on a FormData passes null.
			FormTiskStitkuPrijemky fts = new FormTiskStitkuPrijemky();
			fts.Run();
			FormData data = ((sender as AXMenuButton)?.Form as FormData);
			fts.NastavData(data?.SelectedDataObjects);

			fts.Show();
		}
	}

	/// <summary>
	/// Serialised with default System.Text.Json settings, so the JSON keys are UserName and
	/// Password as written.
	/// </summary>
	public class userDto
	{
		public string UserName { get; set; }
		public string Password { get; set; }
	}
	/// <summary>
	/// Login reply from Servant; the handlers read only JwtToken, and missing fields stay at their
	/// defaults.
	/// </summary>
	public class userDetailDto
	{
		public int Oid { get; set; }

		public Guid? Guid { get; set; }

		public string Email { get; set; }

		public string Telefon { get; set; }

		public string Adresa { get; set; }

		public string UzivatelskeJmeno { get; set; }

		public string Role { get; set; }
		public int ZamestnanecOid { get; set; }

		public string CeleJmeno { get; set; }
		public string JwtToken { get; set; }
	}
}
