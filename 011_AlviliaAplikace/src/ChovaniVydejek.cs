/*
 * Adds actions to the issue-slip forms and narrows their warehouse lookups. Building the menu
 * opens a session and looks for an Eshop of type Servant and one of type Fulfillment. A button is
 * added for each one that has an export URL, and the URL is stored in the button's Tag, where the
 * Servant handler reads it back. The "Přijmout" button passes the selected slips' keys to a new
 * receipt detail form. The source-warehouse lookup is tied to the logged-in role's centre, and the
 * target warehouse must match the source's rental flag. Every click handler catches and shows its
 * exceptions and hides the wait form in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vydejka))]
    public class ChovaniVydejek : ChovaniDokladu
    {
        /// <summary>
        /// Extends the base menu. Each call runs up to two Eshop queries in a short-lived session.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menuList = base.DejMenuAkci(proPrvek);

            // v knize dat výdejek je button přijmout
            if (proPrvek.Form is FormKniha formKniha && !formKniha.FormJakoHledacek)
            {
                var polozkaprijmout = new AXMenuButton(proPrvek.Form, "prijmout")
                {
                    Caption = "Přijmout",
                    Enabled = true,
                    ImageName = "MoveDown",
                };
                polozkaprijmout.Clicked += prijmout_Clicked;
                menuList.Add(polozkaprijmout);
            }

            // Export buttons need a form with a focused data object, because both handlers read
            // FocusedDataObject.Key.
            if (proPrvek.Form is IAXFocusedDataProvider formdp)
            {
                using (var session = SupervisorCore.GetSession())
                {
                    // Takes the first matching Eshop's export URL. The result is null when no
                    // Servant eshop exists or its URL is null, and then no button is added.
                    var apiurlservant = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (apiurlservant != null)
                    {
                        var menuSoft = new AXMenuButton(proPrvek.Form, "vystavfakturu")
                        {
                            Caption = "Servant",
                            Enabled = true,
                            BeginGroup = true,
                            ImageName = "outlook%20inspired/sales",
                            Tag = apiurlservant,
                        };
                        menuSoft.Clicked += OdeslatDoServantu_Clicked;
                        menuList.Add(menuSoft);
                    }

                    // Same check for the Fulfillment eshop. Both buttons start a new group, so
                    // each gets its own separator.
                    var apiurlfulfillment = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Fullfillment).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (apiurlfulfillment != null)
                    {
                        var menuFulfillment = new AXMenuButton(proPrvek.Form, "vystavfakturu")
                        {
                            Caption = "Fulfillment",
                            Enabled = true,
                            BeginGroup = true,
                            ImageName = "outlook%20inspired/sales",
                            Tag = apiurlfulfillment,
                        };
                        menuFulfillment.Clicked += OdeslatDoFulfillmentu_Clicked;
                        menuList.Add(menuFulfillment);
                    }
                }
            }

            return menuList;
        }

        /// <summary>
        /// As an async void event handler it has no caller to observe failures, so every exception
        /// from the HTTP calls is caught and shown here.
        /// </summary>
        private async void OdeslatDoServantu_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (sender is AXMenuItem itm)
                {
                    if (itm.Form is IAXFocusedDataProvider formdesser)
                    {
                        var focusedObject = formdesser.FocusedDataObject?.Key;
                        // Only a positive int key proceeds. Any other key type, or a key of 0 or
                        // less, ends the handler silently.
                        if (focusedObject is int oid && oid > 0)
                        {
                            var vystupniUrlServant = itm.Tag.ToString();
                            using (HttpClient client = new HttpClient { BaseAddress = new Uri(vystupniUrlServant) })
                            {
                                SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Servant ...");
                                // Logs in with the current user's name and password, sent as a
                                // JSON body.
                                userDto user = new userDto();
                                user.UserName = Uzivatel.PrihlasenehyUzivatel.Name;
                                user.Password = Uzivatel.PrihlasenehyUzivatel.Password;

                                // StringContent with an encoding defaults to text/plain. The next
                                // line replaces that with application/json, which also drops the
                                // charset parameter.
                                HttpContent content = new StringContent(JsonSerializer.Serialize(user), Encoding.UTF8);
                                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                                HttpResponseMessage result = await client.PostAsync("api/login", content);
                                result.EnsureSuccessStatusCode();
                                var vysledek = await result.Content.ReadAsStringAsync();

                                // Case-insensitive matching lets a property written as jwtToken in
                                // the response fill JwtToken.
                                var options = new JsonSerializerOptions
                                {
                                    PropertyNameCaseInsensitive = true,
                                };

                                userDetailDto userLogin = JsonSerializer.Deserialize<userDetailDto>(vysledek, options);
                                // Without a token the handler ends without any message to the
                                // user.
                                if (userLogin?.JwtToken != null)
                                {
                                    // The bearer token is set on this client only, which is
                                    // disposed when the using block ends.
                                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userLogin?.JwtToken);

                                    // The slip's Oid goes in the query string, and the server's
                                    // reply body is shown to the user unchanged.
                                    var response = await client.GetAsync($"api/servant/ImportIssue?oid={oid}");
                                    response.EnsureSuccessStatusCode();
                                    SupervisorCore.ShowDialogMessage(await response.Content.ReadAsStringAsync());
                                }
                            }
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

                if (sender is AXMenuItem itm)
                {
                    if (itm.Form is IAXFocusedDataProvider formdesser)
                    {
                        var focusedObject = formdesser.FocusedDataObject?.Key;
                        if (focusedObject is int oid && oid > 0)
                        {
                            SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Fulfillment ...");
                            // The whole export is delegated to KomunikaceFulfillment with just the
                            // Oid. Unlike the Servant handler, this one does not read the URL in
                            // the button's Tag.
                            await KomunikaceFulfillment.ExportDodaciListAsync(oid);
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

        private void prijmout_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem itm)
                {
                    var form = (FormData)itm.Form;

                    if (form is FormKniha fk)
                    {
                        SupervisorCore.ShowWaitWindow("načítám data k příjmu ...");
                        var kliceVydavek = form.SelectedDataObjects.Select(x => (int)x.Key);
                        // Asks for the detail form of Prijemka. If it is not a FormDokladPrijemka,
                        // nothing is opened.
                        var f = ChovaniAplikace.DejFormDetailu(form, typeof(Prijemka)) as FormDokladPrijemka;
                        if (f != null)
                        {
                            // Each key is cast to int, and the Select is lazy, so it is evaluated
                            // against SelectedDataObjects whenever the receipt form enumerates it.
                            f.KliceDLKNacteni = form.SelectedDataObjects.Select(x => (int)x.Key);
                            f.Poridit();
                            f.Show();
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

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            switch (jakoClen)
            {
                case nameof(Vydejka.ZeSkladu):
                    // The source-warehouse filter applies only when the logged-in role has a
                    // Stredisko; otherwise the base criteria stay as they are.
                    if ((data is Vydejka vy) && Role.RolePrihlasenehouzivatele.Stredisko != null)
                    {
                        // The property path Stredisko.Oid compares each warehouse's centre with
                        // the role's centre.
                        info.Criteria = new BinaryOperator(nameof(Sklad.Stredisko) + "." + nameof(Sklad.Stredisko.Oid), Role.RolePrihlasenehouzivatele.Stredisko.Oid);
                    };
                    break;
                case nameof(Vydejka.NaSklad):
                    var dokl = data as Vydejka;
                    if (dokl != null)
                    {
                        if (dokl.ZeSkladu != null)
                        {
                            // Rental warehouses pair only with rental ones, and non-rental with
                            // non-rental. Until a source warehouse is chosen, the target lookup is
                            // not filtered.
                            info.Criteria = new BinaryOperator(nameof(Sklad.JeSkladPujcovny), dokl.ZeSkladu.JeSkladPujcovny);
                        }
                    }
                    break;
            }
        }
    }
}
