/*
 * Adds an "Aktualizace servantu" action to the Servant communication log and runs it against the
 * Servant API. DejMenuAkci puts the export URL of the first Servant e-shop record into the
 * button's Tag. The click handler uses that Tag as its base address and logs in with the current
 * user's name and password. With the returned JWT it calls the endpoint that updates import
 * results.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(LogKomunikaceServant))]
	public class ChovaniLogSevantu : ChovaniDatVAplikaci<LogKomunikaceServant>
	{
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var seznamItemu = base.DejMenuAkci(proPrvek);

            // The button is offered only on a book form that is not opened as a lookup picker.
            if (proPrvek.Form is FormKniha && !((FormKniha)proPrvek.Form).FormJakoHledacek)
            {
                using (var Session = SupervisorCore.GetSession())
                {
                    // The session lives only for this query. The URL reaches the click handler
                    // through Tag, so no session is held while the menu is open.
                    var servantUrl = Session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (servantUrl != null)
                    {
                        AXMenuButton mbVystavitServant
						= new AXMenuButton(proPrvek.Form, "vystavfakturu");
						mbVystavitServant.Caption = "Aktualizace servantu";
						mbVystavitServant.Enabled = true;
						mbVystavitServant.BeginGroup = true;
						mbVystavitServant.ImageName = "outlook%20inspired/sales";
						mbVystavitServant.Clicked += OdeslatDoServantu_Clicked;
						mbVystavitServant.Tag = servantUrl;
						seznamItemu.Add(mbVystavitServant);
                    }
                }
            }

            return seznamItemu;
		}

        /// <summary>
        /// Being async void, the handler catches and shows every exception itself, because one
        /// escaping it could not be observed by the menu code.
        /// </summary>
        private async void OdeslatDoServantu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem item && item.Form is IAXFocusedDataProvider fdp)
                {
                    // A missing focused row, or a key that is not a boxed int, gives 0 and the
                    // handler returns; the finally block still calls HideWaitForm.
                    int oid = fdp.FocusedDataObject?.Key as int? ?? 0;

                    if (oid <= 0)
                        return;

                    using (HttpClient client = new HttpClient())
                    {
                        client.BaseAddress = new Uri(item.Tag.ToString());

                        SupervisorCore.ShowWaitWindow("Probíha komunikace se servery Servant ...");

                        HttpContent content = new StringContent(JsonSerializer.Serialize(new userDto()
                        {
                            UserName = Uzivatel.PrihlasenehyUzivatel.Name,
                            Password = Uzivatel.PrihlasenehyUzivatel.Password
                        }));
                        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        // EnsureSuccessStatusCode throws on any non-2xx status, and that exception
                        // lands in the catch below.
                        HttpResponseMessage response = await client.PostAsync("api/login", content);
                        response.EnsureSuccessStatusCode();
                        // Case-insensitive matching lets a reply field such as "jwtToken" fill
                        // JwtToken.
                        var result = JsonSerializer.Deserialize<userDetailDto>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                        {
                            PropertyNameCaseInsensitive = true
                        });

                        // Without a token the update call is skipped and no message is shown.
                        if (result?.JwtToken != null)
                        {
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", result?.JwtToken);
                            var responseMessage = await client.GetAsync($"api/servant/UpdateImportResults");
                            responseMessage.EnsureSuccessStatusCode();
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
	}
}
