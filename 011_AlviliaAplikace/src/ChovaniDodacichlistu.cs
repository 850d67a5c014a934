/*
 * Links delivery notes (DodaciList) to the user interface, and moves their shipment data between
 * the database and carrier systems. DejMenuAkci builds the action menu of the note book. Each
 * Clicked handler reads the selected or focused rows from its menu item's form and then opens an
 * invoice, return or receipt form, calls a remote service, or hands notes to the Balikobot client
 * to order labels and print them. The static Export methods each open their own session and
 * transaction. They select notes that have at least one package and no shipment number, write a
 * file, flag every written note as exported, and commit after writing; on an exception they roll
 * back and return 0. The static Import methods read a carrier's result file, match rows to notes
 * by text reference or by number, store the shipment number and append one line per shipment to
 * the Protokol text.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using BalikoBot;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Pdf;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Synchronizace;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída chovaní sloužící jako propojení objektu s jeho chováním v konktézu uživatelského rozhraní
    /// </summary>
    [AXProxy(typeof(DodaciList))]
    public class ChovaniDodacichlistu : ChovaniDokladu
    {
        /// <summary>
        /// Static cache mapping pickup point Oid to Nazev. PridatOdeslani fills it from the data
        /// space of the first form that builds the Balikobot menu, and every later menu build in
        /// the process reuses it. An empty result is cached as an empty dictionary and is not
        /// loaded again, so pickup points added later appear only after the static field is reset.
        /// </summary>
        private static Dictionary<int, string> mista;

        /// <summary>
        /// Po načtení dat dokumentu
        /// </summary>
        /// <param name="data">Objekt dat</param>
        /// <param name="zDat">Objekt dokumentu</param>
        /// <param name="doFormu">Formulář nadřazeného dokumentu</param>
        /// <param name="veFormu">Formulář dokumentu</param>
        /// <param name="vInterakci">Formulář dokumentu</param>
        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            // Adds no behaviour of its own; every loading step stays in the inherited
            // ChovaniDokladu implementation.
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
        }

        /// <summary>
        /// Jumping from either the shipment link member or the shipment number member of a delivery
        /// note opens the OdkazNaPrepravu value through SupervisorCore.OpenUrl instead of the
        /// default navigation. Both members lead to that same link, so clicking the number follows
        /// the link too.
        /// </summary>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (jakodClen == "OdkazNaPrepravu" || jakodClen == "CisloPrepravy")
            {
                // The member name alone is not enough: a description of another data type with the
                // same member names skips this branch and reaches the inherited handler.
                if (dat?.DataType == typeof(DodaciList))
                {
                    SupervisorCore.OpenUrl(dat.GetValue<string>("OdkazNaPrepravu"));
                    return;
                }
            }

            // Every other member, and any description that is not a delivery note, uses the
            // inherited navigation unchanged.
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }


        /// <summary>
        /// Akce vracející na kterou záložku skočit
        /// </summary>
        /// <param name="data">Data podkladu pro výpočet navigace</param>
        /// <param name="clen">Aktuální prvek</param>
        /// <param name="vPrvku">Prvek Interactive</param>
        public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
        {
            // When the logged-in assembly is named KASA (compared upper-cased, so kasa also
            // matches) and a member is given, navigation always goes to the PohybyProduktu tab. A
            // null member, a missing assembly or any other name falls back to the base decision.
            if (Sestaveni.PrihlaseneSestaveni?.Nazev?.ToUpper() == "KASA" && clen != null)
            {
                return (NavigationDecision)"PohybyProduktu";
            }

            return base.KamSkocit(data, clen, vPrvku);
        }

        /// <summary>
        /// Metoda vracející prvky pro menu plochy na základě datového prvku a prvku obrazovky
        /// </summary>
        /// <param name="proPrvek">Prvek obrazovky</param>
        /// <returns>Seznam menu</returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            // Starts from the inherited menu and appends to that same list, so the base items
            // always come first and the returned list is the one built here.
            List<AXMenuItem> menuitems = base.DejMenuAkci(proPrvek);

            // In Projekt2010 mode no delivery note actions are added at all, including the
            // integration and barcode buttons further down.
            if (SupervisorKlasikCore.Projekt2010)
            {
                return menuitems;
            }

            // Book actions appear only when the form's task is KnihaDodListu and the form is not
            // open as a lookup picker. The cast to FormData is a precondition: the form of such a
            // task must derive from it.
            if (proPrvek.Form.Task is KnihaDodListu kdl && !((FormData)proPrvek.Form).FormJakoHledacek)
            {
                // Each button is given a name, a caption, an image and a Clicked handler from this
                // class; the handlers later recover the form through the sender menu item, not
                // through this method's arguments.
                AXMenuButton button = new AXMenuButton(proPrvek.Form, "vystavfakturu");
                button.Caption = "Vystavit fakturu";
                button.Enabled = true;
                button.ImageName = "New";
                button.Clicked += new EventHandler(vystavfakturu_Clicked);
                menuitems.Add(button);

                // Mass invoicing of the selected notes; HronadnaFakturace_Clicked passes the
                // selected keys to a separate mass invoicing task.
                AXMenuButton HronadnaFakturace = new AXMenuButton(proPrvek.Form, "hronadnaFakturace");
                HronadnaFakturace.Caption = "Hromadná fakturace";
                HronadnaFakturace.Enabled = true;
                HronadnaFakturace.ImageName = "Copy";
                HronadnaFakturace.Clicked += new EventHandler(HronadnaFakturace_Clicked);
                menuitems.Add(HronadnaFakturace);

                // Creates a return for the first selected note; VytvorVratku_Clicked refuses notes
                // that are themselves returns.
                AXMenuButton Vratka = new AXMenuButton(proPrvek.Form, "vytvorVratku");
                Vratka.Caption = "Vratka K DL";
                Vratka.Enabled = true;
                Vratka.ImageName = "Undo";
                Vratka.Clicked += new EventHandler(VytvorVratku_Clicked);
                menuitems.Add(Vratka);


                // Sends the selected notes to the carrier through OznamePrepravu, one by one in
                // Oid order.
                AXMenuButton oznaceni = new AXMenuButton(proPrvek.Form, "oznameni");
                oznaceni.Caption = "Oznamení o přepravě";
                oznaceni.Enabled = true;
                oznaceni.ImageName = "Announcement";
                oznaceni.Clicked += new EventHandler(Oznameni_Clicked);
                menuitems.Add(oznaceni);

                // The Balikobot entries are added only when at least one VydejniMisto exists,
                // because ordering is done per pickup point and the submenus are built from that
                // list.
                if (proPrvek.Form.DataSpace.Session.Query<VydejniMisto>().Any())
                {
                    AXMenuButton balikobot = new AXMenuButton(proPrvek.Form, "balikobot");
                    balikobot.Caption = "Balíkobot - štítky";
                    balikobot.Enabled = true;
                    balikobot.ImageName = "MultiplePages";
                    balikobot.Clicked += new EventHandler(Balikobot_Clicked);
                    menuitems.Add(balikobot);

                    // A submenu instead of a button: PridatOdeslani fills it with one child menu
                    // per carrier, and each child menu holds one button per pickup point.
                    AXMenu odeslatprepravci = new AXMenu(proPrvek.Form, "odeslatprepravci");
                    odeslatprepravci.Caption = "Balikobot - odeslat data přepravci";
                    odeslatprepravci.Enabled = true;
                    odeslatprepravci.ShowMode = AXMenuItem.MenuShowModeEnum.Grid;
                    odeslatprepravci.ImageName = "Send";
                    menuitems.Add(odeslatprepravci);

                    // The handler wired to this entry calls only
                    // DodaciList.AktualizaceStavuZasilekAsync, which refreshes parcel statuses; it
                    // does not read the selection.
                    AXMenuButton zkontrstavy = new AXMenuButton(proPrvek.Form, "zkontrolovatstavy");
                    zkontrstavy.Caption = "Balikobot - zkontrolovat stavy balíků";
                    zkontrstavy.Enabled = true;
                    zkontrstavy.ShowMode = AXMenuItem.MenuShowModeEnum.Grid;
                    zkontrstavy.ImageName = "Refresh";
                    zkontrstavy.Clicked += new EventHandler(Odeslatprepravci_Clicked);
                    menuitems.Add(zkontrstavy);


                    // Every carrier gets the same list of pickup point buttons, in the order of
                    // these calls. For example, with two pickup points the submenu holds twelve
                    // carrier menus with two buttons each.
                    PridatOdeslani(Carriers.CP, "Česká pošta", odeslatprepravci);
                    PridatOdeslani(Carriers.GLS, "GLS", odeslatprepravci);
                    PridatOdeslani(Carriers.GEIS, "GEIS", odeslatprepravci);
                    PridatOdeslani(Carriers.PPL, "PPL", odeslatprepravci);
                    PridatOdeslani(Carriers.DPD, "DPD", odeslatprepravci);
                    PridatOdeslani(Carriers.ZASILKOVNA, "Zásilkovna", odeslatprepravci);
                    PridatOdeslani(Carriers.SCHENKER, "Schenker", odeslatprepravci);
                    PridatOdeslani(Carriers.KURIER_123, "123 kuriér", odeslatprepravci);
                    PridatOdeslani(Carriers.FOFR, "FOFR", odeslatprepravci);
                    PridatOdeslani(Carriers.SDS, "SDS", odeslatprepravci);
                    PridatOdeslani(Carriers.QDL, "QDL", odeslatprepravci);
                    PridatOdeslani(Carriers.SPS, "SPS", odeslatprepravci);


                    // Overwrites ShowMode on every item collected so far, base items included, so
                    // the Grid mode set on the two Balikobot entries above is replaced as well.
                    // This runs only in the branch where pickup points exist.
                    foreach (AXMenuItem i in menuitems)
                    {
                        i.ShowMode = AXMenuItem.MenuShowModeEnum.Global | AXMenuItem.MenuShowModeEnum.OnMobile;
                    }
                }
            }


            // The integration entries depend only on the form offering a focused row, not on the
            // book check above, so they are built for any such form that is not in Projekt2010
            // mode.
            if (proPrvek.Form is IAXFocusedDataProvider)
            {
                // A new session is opened just to read configuration and is disposed at the end of
                // the block. The URLs are copied into the buttons' Tag, so the handlers do not
                // need this session.
                using (Session s = SupervisorCore.GetSession())
                {
                    // Takes the APIUrlExport of the first Eshop of type Servant. When no such
                    // Eshop exists, or the first one has a null URL, no button is added.
                    string servantapiurl = s.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (servantapiurl != null)
                    {
                        AXMenuButton odskocit = new AXMenuButton(proPrvek.Form, "vystavfakturu");
                        odskocit.Caption = "Servant";
                        odskocit.Enabled = true;
                        odskocit.BeginGroup = true;
                        odskocit.ImageName = "outlook%20inspired/sales";
                        // OdeslatDoServantu_Clicked reads this Tag back with ToString and uses it
                        // as the HTTP base address.
                        odskocit.Tag = servantapiurl;
                        odskocit.Clicked += new EventHandler(OdeslatDoServantu_Clicked);
                        menuitems.Add(odskocit);
                    }
                    // The variable is reused for the fulfillment export URL. A non-null value adds
                    // three buttons: export, receipt and processing of stored API events.
                    servantapiurl = s.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Fullfillment).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (servantapiurl != null)
                    {
                        AXMenuButton odskocit = new AXMenuButton(proPrvek.Form, "vystavfakturu");
                        odskocit.Caption = "Fulfillment";
                        odskocit.Enabled = true;
                        odskocit.BeginGroup = true;
                        odskocit.ImageName = "outlook%20inspired/sales";
                        odskocit.Tag = servantapiurl;
                        odskocit.Clicked += new EventHandler(OdeslatDoFulfillmentu_Clicked);
                        menuitems.Add(odskocit);

                        AXMenuButton prijmout = new AXMenuButton(proPrvek.Form, "prijmout");
                        prijmout.Caption = "Příjmout";
                        prijmout.Enabled = true;
                        prijmout.ImageName = "MoveDown";
                        prijmout.Clicked += new EventHandler(primout_Clicked);
                        menuitems.Add(prijmout);

                        AXMenuButton getapinotifikace = new AXMenuButton(proPrvek.Form, "zpracovatAPIudalosti");
                        getapinotifikace.Caption = "FF zpracovat API";
                        getapinotifikace.Enabled = true;
                        getapinotifikace.ImageName = "Refresh";
                        getapinotifikace.Clicked += new EventHandler(getApiRequest_Clicked);
                        menuitems.Add(getapinotifikace);
                    }
                    // The download button depends only on a stored IntegrationConnection with
                    // ServiceCode dotypos, not on the form's data.
                    if (s.Query<IntegrationConnection>().Any(x => x.ServiceCode == "dotypos"))
                    {
                        AXMenuButton stahnoutDotypos = new AXMenuButton(proPrvek.Form, "stahniDotykacku");
                        stahnoutDotypos.Caption = "Stáhnout prodejky z Dotykačky";
                        stahnoutDotypos.Enabled = true;
                        stahnoutDotypos.ImageName = "Refresh";
                        stahnoutDotypos.Clicked += new EventHandler(StahniDotykacku_Clicked);
                        menuitems.Add(stahnoutDotypos);
                    }
                }

                // Here the element itself, not its form, must provide the focused row. The row is
                // stored in Tag, but Odpipat_Clicked reads the focused row from the form again
                // when clicked.
                if (proPrvek is IAXFocusedDataProvider focusedDataProvider)
                {
                    AXMenuButton odskocit = new AXMenuButton(proPrvek.Form, "odpipat");
                    odskocit.Caption = "Zkontrolovat doklad";
                    odskocit.Enabled = true;
                    odskocit.ImageName = "Barcode";
                    odskocit.Tag = focusedDataProvider.FocusedDataObject;
                    odskocit.Clicked += new EventHandler(Odpipat_Clicked);
                    menuitems.Add(odskocit);
                }

            }

            // Returns the base items followed by every action added above; with none of the
            // conditions met it is the base list unchanged.
            return menuitems;
        }

        /// <summary>
        /// Runs the named platform action OdpipaniDokladu on the row focused in the form when
        /// clicked. A sender that is not a menu item, a form without a focused data provider, or no
        /// focused row does nothing.
        /// </summary>
        private async void Odpipat_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                if (((AXMenuItem)sender).Form is IAXFocusedDataProvider focusedDataProvider)
                {
                    if (focusedDataProvider.FocusedDataObject != null)
                    {
                        await SupervisorCore.PlatformSuperVisor.RunAction("OdpipaniDokladu", focusedDataProvider.FocusedDataObject);
                    }
                }
            }
        }

        /// <summary>
        /// The wait window covers the whole download. Any exception is shown in a dialog, and the
        /// finally block hides the window whether the download succeeded or failed.
        /// </summary>
        private async void StahniDotykacku_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow();
                await DotykackaSynchronizace.StahniProdejniDokladyZDotykackyAsync();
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

        /// <summary>
        /// Exports only the focused note, identified by its integer key; a missing row, a non-int
        /// key or a key of 0 or less does nothing. The finally block hides the wait window even
        /// when none was shown.
        /// </summary>
        private async void OdeslatDoFulfillmentu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    if (((AXMenuItem)sender).Form is IAXFocusedDataProvider focusedDataProvider)
                    {
                        if (focusedDataProvider.FocusedDataObject?.Key is int oid && oid > 0)
                        {
                            SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Fulfillment ...");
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

        /// <summary>
        /// Opens a new receipt (Prijemka) loaded from every selected note, not only the focused
        /// one; the focused row only decides whether anything happens at all.
        /// </summary>
        private void primout_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    if (((AXMenuItem)sender).Form is IAXFocusedDataProvider focusedDataProvider)
                    {
                        if (focusedDataProvider.FocusedDataObject?.Key is int oid && oid > 0)
                        {
                            SupervisorCore.ShowWaitWindow("načítám data k příjmu ...");
                            // Only book forms (FormKniha) go on, and DejFormDetailu must return a
                            // FormDokladPrijemka; in every other case nothing opens and finally
                            // hides the wait window.
                            FormData form = (FormData)((AXMenuItem)sender).Form;
                            if (form is FormKniha fd && ChovaniAplikace.DejFormDetailu(fd, typeof(Prijemka)) is FormDokladPrijemka prijemka)
                            {
                                // The key list is a deferred Select over the selection as it is
                                // when Poridit runs; keys are cast to int, and it is assigned
                                // before Poridit creates the new receipt.
                                prijemka.KliceDLKNacteni = fd.SelectedDataObjects.Select(x => (int)x.Key);

                                prijemka.Poridit();
                                prijemka.Show();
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

        /// <summary>
        /// Runs the fulfillment event processing under a wait window. Because the call is not
        /// awaited, finally hides the window as soon as the call returns, not when the processing
        /// ends.
        /// </summary>
        private async void getApiRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Fulfillment ...");
                KomunikaceFulfillment.GetEventStoreFulfillment(); //await se vynechal úmyslně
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

        /// <summary>
        /// Logs in to the remote service with the current user's name and password, then asks it to
        /// import the focused note by Oid and shows the response text in a dialog. The base URL
        /// comes from the menu item's Tag set in DejMenuAkci.
        /// </summary>
        private async void OdeslatDoServantu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    if (((AXMenuItem)sender).Form is IAXFocusedDataProvider focusedDataProvider)
                    {
                        if (focusedDataProvider.FocusedDataObject?.Key is int oid && oid > 0)
                        {
                            string? servantapiurl = ((AXMenuItem)sender).Tag.ToString();
                            using (HttpClient client = new HttpClient())
                            {
                                // Relative paths below are resolved against BaseAddress by the
                                // standard Uri rules: the stored URL needs a trailing slash,
                                // otherwise its last path segment is replaced by api/login instead
                                // of being extended.
                                client.BaseAddress = new Uri(servantapiurl);

                                SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Servant ...");
                                userDto login = new userDto
                                {
                                    UserName = Uzivatel.PrihlasenehyUzivatel.Name,
                                    Password = Uzivatel.PrihlasenehyUzivatel.Password
                                };

                                // The login body is userDto serialized with default options, so
                                // the JSON property names keep their C# casing (UserName,
                                // Password).
                                var jsonContent = new StringContent(JsonSerializer.Serialize(login));
                                jsonContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                                var response = await client.PostAsync("api/login", jsonContent);
                                // A login that does not succeed throws HttpRequestException here;
                                // the outer catch shows it and finally hides the wait window.
                                response.EnsureSuccessStatusCode();

                                // Case-insensitive matching accepts jwtToken as well as JwtToken
                                // in the response. Without a token nothing further is sent and no
                                // message appears.
                                var userDetail = JsonSerializer.Deserialize<userDetailDto>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                                if (userDetail?.JwtToken != null)
                                {
                                    // The Bearer header applies to every later request on this
                                    // client. The note key goes as the oid query parameter, e.g.
                                    // Oid 42 requests api/servant/ImportIssue?oid=42.
                                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userDetail?.JwtToken);
                                    var responseServant = await client.GetAsync($"api/servant/ImportIssue?oid={oid}");
                                    responseServant.EnsureSuccessStatusCode();
                                    SupervisorCore.ShowDialogMessage(await responseServant.Content.ReadAsStringAsync());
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

        /// <summary>
        /// Collects the selected keys before the mass invoicing task runs, so the selection at the
        /// moment of the click is used even if it changes while the task starts. If the task does
        /// not return a FormHromadnaFakturaceDL, nothing opens.
        /// </summary>
        public async void HronadnaFakturace_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                FormData form = (FormData)((AXMenuItem)sender).Form;
                // Editable data forms are rejected in any edit state, while the invoice and return
                // handlers reject them only outside display mode.
                if (form is FormEditovatelneData)
                    return;

                List<object> klice = form.SelectedDataObjects.Select(x => x.Key).ToList();

                if (await ((AXFormTask)new UlohaHromadnaFakturaceDL()).RunEx() is FormHromadnaFakturaceDL hf)
                {
                    // OidDL is assigned before the form is shown, and NastavitPodleKnihy(false) is
                    // called after Show.
                    hf.OidDL = klice;
                    hf.Show();
                    hf.NastavitPodleKnihy(false);
                }
            }
        }

        /// <summary>
        /// Adds one carrier submenu to menu, with one button per cached pickup point. When no
        /// pickup points are known, the carrier is left out. Button names join the carrier and the
        /// pickup point key, e.g. Carriers.PPL with key 5 gives balikobotPPL5.
        /// </summary>
        private void PridatOdeslani(Carriers carrier, string nazev, AXMenu menu)
        {
            if (mista == null)
            {
                // ToArray runs the query before ToDictionary, so the dictionary is built in memory
                // from the first form's data space and then shared through the static field.
                mista = menu.Form.DataSpace.Query<VydejniMisto>().Select(x => new { x.Oid, x.Nazev }).ToArray().ToDictionary(x => x.Oid, x => x.Nazev);
            }

            // An empty dictionary adds nothing for this carrier; the null-conditional only guards
            // the case where the field is still null.
            if (mista?.Any() ?? false)
            {
                AXMenu menuPrepravce = new AXMenu(menu.Form, "odeslatprepravci" + carrier.ToString());
                menuPrepravce.Caption = nazev;
                menuPrepravce.Enabled = true;
                menu.Items.Add(menuPrepravce);

                foreach (KeyValuePair<int, string> misto in mista)
                {
                    AXMenuButton odeslatMisto = new AXMenuButton(menu.Form, "balikobot" + carrier.ToString() + misto.Key.ToString());
                    odeslatMisto.Caption = misto.Value;
                    odeslatMisto.Enabled = true;
                    odeslatMisto.ImageName = "MultiplePages";
                    // The Tag packs the carrier together with the pickup point key and name.
                    // Odeslatmisto_Clicked pattern-matches exactly Tuple<Carriers, (int, string)>,
                    // so any change to this shape has to be made in both places.
                    odeslatMisto.Tag = new Tuple<Carriers, (int, string)>(carrier, (misto.Key, misto.Value));
                    odeslatMisto.Clicked += new EventHandler(Odeslatmisto_Clicked);
                    menuPrepravce.Items.Add(odeslatMisto);
                }
            }
        }

        /// <summary>
        /// After a yes/no confirmation, builds the Balikobot client for the chosen pickup point and
        /// carrier, creates an order, marks the notes of that pickup point as sent to the carrier,
        /// and opens the order's handover protocol URL if it has one.
        /// </summary>
        private async void Odeslatmisto_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem item && item.Tag is Tuple<Carriers, (int, string)> tag)
                {
                    if (SupervisorCore.ShowDialogMessage($"Přejete si opravdu odeslat data z místa {tag.Item2.Item2} přepravci {tag.Item1}?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        SupervisorCore.ShowWaitWindow("probíhá odesílání dat ...");
                        using (Session s = SupervisorCore.GetSession())
                        {
                            // The pickup point is loaded by key in a new session, which stays open
                            // while the factory and the order are in use.
                            VydejniMisto vm = s.GetObjectByKey<VydejniMisto>(tag.Item2.Item1);
                            using (BalikobotFactory factory = new BalikobotFactory(vm))
                            {
                                // The order is awaited before any note is marked, so an exception
                                // from the order leaves the notes unmarked and is shown by the
                                // catch below.
                                BalikoBotOrder order = await factory.GetClient(tag.Item1).Order2();
                                // Only a pickup point with a positive Oid leads to marking its
                                // notes as sent.
                                if (vm.Oid > 0)
                                {
                                    await DodaciList.OznacDLJakoOdeslanyDopravci(tag.Item1, vm.Oid);
                                }

                                // A null order or a blank HandoverUrl opens nothing.
                                string predavaciProtokol = order?.HandoverUrl;
                                if (!string.IsNullOrWhiteSpace(predavaciProtokol))
                                {
                                    SupervisorCore.OpenUrl(predavaciProtokol);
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


        /// <summary>
        /// Starts a new delivery note as a return of the first selected note. The return is started
        /// only when that note is not itself a return, that is, when it has no PuvodniDL.
        /// </summary>
        public void VytvorVratku_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;

                FormData form = (FormData)((AXMenuItem)sender).Form;
                // An editable form must be in display mode; while data is being edited or created
                // the click is ignored.
                if (form is FormEditovatelneData && ((FormEditovatelneData)((AXMenuItem)sender).Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    return;
                // A return is created for the first selected note only; an empty selection does nothing.
                int klic = form.SelectedDataObjects.Select(x => (int)x.Key).FirstOrDefault();
                // FirstOrDefault gives 0 for an empty selection, and key 0 stops the handler.
                if (klic == 0) return;

                // The note is read by key through the form's data space; if no note has that key,
                // nothing opens.
                DodaciList dodlist = form.DataSpace.Query<DodaciList>().Where(x => x.Oid == klic).FirstOrDefault();
                if (dodlist != null)
                {
                    int oidPuvodniDL = 0;

                    if (dodlist.PuvodniDL != null)
                        oidPuvodniDL = dodlist.PuvodniDL.Oid;


                    // When the note already points to an original note, nothing opens and no
                    // message is shown.
                    if (oidPuvodniDL == 0)
                    {
                        // KlicPuvodniDLProVratku is assigned before Poridit, so the original's key
                        // is set when the new document is created; the form is shown afterwards.
                        FormDokladDodListu fd = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(DodaciList)) as FormDokladDodListu;
                        fd.KlicPuvodniDLProVratku = klic;
                        fd.Poridit();
                        fd.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Opens an issued invoice for the selected notes. A new invoice is created when none of
        /// them has one yet, and the existing invoice is opened for editing when all of them point
        /// to the same one. Mixed cases stop with a message and no form opens.
        /// </summary>
        public void vystavfakturu_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem item = (AXMenuItem)sender;

                FormData form = (FormData)((AXMenuItem)sender).Form;
                if (form is FormEditovatelneData && ((FormEditovatelneData)((AXMenuItem)sender).Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    return;
                // klice is a deferred sequence over the selection; it is enumerated inside the
                // query when ToList runs.
                IEnumerable<int> klice = form.SelectedDataObjects.Select(x => (int)x.Key);
                List<DodaciList> dodaciseznam = form.DataSpace.Query<DodaciList>().Where(x => klice.Contains(x.Oid)).ToList();
                // oidFaktury holds the state of the loop: 0 before any note, -1 when only
                // uninvoiced notes have been seen, or a positive Oid of the one shared invoice.
                // For example, two notes on invoice 17 give 17, and two uninvoiced notes give -1.
                int oidFaktury = 0;
                string zprava = null;
                foreach (DodaciList dodl in dodaciseznam)
                {
                    // The message depends on order. Invoice 17 followed by an uninvoiced note
                    // reaches the last else and reports the mixed state. An uninvoiced note
                    // followed by invoice 17 fails the first test (-1 is neither 0 nor 17) and
                    // reports several invoices.
                    if (dodl.Faktura != null)
                    {
                        if (oidFaktury == 0 || oidFaktury == dodl.Faktura.Oid)
                        {
                            oidFaktury = dodl.Faktura.Oid;
                        }
                        else
                        {
                            zprava = $"Dodací listy již vyfakturovány více doklady";
                        }
                    }
                    else if (oidFaktury <= 0)
                    {
                        oidFaktury = -1;
                    }
                    else
                    {
                        zprava = $"Některé DL již vyfakturovany, jiné nikoli";
                    }
                }
                // Any message stops the handler, and the message from the last conflicting note is
                // the one shown.
                if (!string.IsNullOrWhiteSpace(zprava))
                {
                    SupervisorCore.ShowDialogMessage(zprava);
                    return;
                }

                // Zero also takes the new-invoice path; it is what remains when no note was found
                // for the selected keys.
                if (oidFaktury <= 0)
                {

                    if (ChovaniAplikace.DejFormDetailu(form, typeof(FakturaVystavena)) is FormDokladFakturaVystavena fv)
                    {
                        IEnumerable<int> klicedl = form.SelectedDataObjects.Select(x => (int)x.Key);
                        // Reads each selected note's template Oid. The loop keeps one value only
                        // if all positive ones agree, e.g. 4, 4, 0 gives 4, while 4, 6 resets to 0
                        // and stops.
                        var ru = form.DataSpace.Query<DodaciList>().Where(x => klicedl.Contains(x.Oid)).Select(x => x.Sablona.Oid);
                        int rada = 0;
                        foreach (var r in ru.Where(x => x > 0))
                        {
                            if (rada == 0)
                            {
                                rada = r;
                            }
                            else
                            {
                                if (rada != r)
                                {
                                    rada = 0;
                                    break;
                                }
                            }
                        }
                        // sdd stays null when the templates differ or none is set, and then
                        // Poridit runs without a chosen series.
                        SablonaDodaciList sdd = null;
                        RadaDokladu radafaktura = null;
                        if (rada > 0)
                        {
                            sdd = fv.DataSpace.Session.GetObjectByKey<SablonaDodaciList>(rada);
                        }
                        if (sdd != null)
                        {
                            // A series comes either directly from RadaFakturHodnota or, when that
                            // is null, from the series code KodRadyFakturHodnota looked up below.
                            if ((sdd.RadaFakturHodnota != null) || !string.IsNullOrWhiteSpace(sdd.KodRadyFakturHodnota))
                            {
                                radafaktura = sdd.RadaFakturHodnota;
                                if (radafaktura == null)
                                {
                                    // The latest Datum among the selected notes decides the
                                    // accounting year; e.g. notes from two years use the later
                                    // year's series. Without any date, no series is looked up.
                                    DateTime? maxdatumdodani = form.DataSpace.Query<DodaciList>().Where(x => klicedl.Contains(x.Oid)).Max(x => x.Datum);
                                    if (maxdatumdodani.HasValue)
                                    {
                                        DataInfo datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), sdd.Session);
                                        // Picks the accounting year whose DatumOd to DatumDo range
                                        // contains that date, comparing dates only. When no year
                                        // matches, rokOid is null and the series lookup below
                                        // finds nothing.
                                        int? rokOid = sdd.Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= maxdatumdodani.Value.Date && x.DatumDo.Date >= maxdatumdodani.Value.Date).FirstOrDefault()?.Oid;
                                        // The series must belong to the DataInfo of
                                        // FakturaVystavena, that accounting year and the
                                        // template's code; the first match wins, and with none
                                        // radafaktura stays null.
                                        radafaktura = sdd.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoDL && x.UcetniRok.Oid == rokOid && x.Rada == sdd.KodRadyFakturHodnota).FirstOrDefault();
                                    }
                                }
                            }
                        }
                        // The note keys are assigned before Poridit; the edit branch below
                        // likewise assigns them before Opravit.
                        fv.KliceDodacichListuKNacteni = klicedl;
                        if (radafaktura != null)
                        {
                            // With a resolved series the new invoice is created in it; otherwise
                            // the parameterless Poridit decides the series.
                            fv.Poridit(radafaktura);
                        }
                        else
                        {
                            fv.Poridit();
                        }
                        fv.Show();
                    }
                }
                else
                {
                    if (ChovaniAplikace.DejFormDetailu(form, typeof(FakturaVystavena)) is FormDokladFakturaVystavena fv)
                    {
                        fv.KliceDodacichListuKNacteni = form.SelectedDataObjects.Select(x => (int)x.Key);
                        // Opens the shared invoice for editing by its Oid, with the selected notes
                        // attached as keys.
                        fv.Opravit(oidFaktury);
                        fv.Show();
                    }
                }
            }
        }


        /// <summary>
        /// For the Subjekt lookup on a document, restricts and sorts the subjects offered. Every
        /// other member uses the inherited lookup setup.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Subjekt")
            {
                // A data description that is not a Doklad leaves info unchanged for Subjekt, and
                // the base setup is not called either.
                if (data is Doklad doklad)
                {
                    int oidDataInfoSubjekt = SupervisorKlasikCore.DejKlicDataInfa(typeof(Osoba));
                    // Because | combines criteria with OR, the final filter is JeOdberatel = true
                    // OR DataInfo.Oid different from the Osoba DataInfo key. Any subject that is
                    // not of the Osoba type passes even when it is not a customer.
                    info.Criteria = new BinaryOperator("JeOdberatel", true);
                    info.NazevFiltruHledacku = "Odběratelé";
                    // RychlyPristupKFiltruHledacku is set to true together with the filter name
                    // Odběratelé.
                    info.RychlyPristupKFiltruHledacku = true;
                    info.Criteria = info.Criteria | new BinaryOperator("DataInfo.Oid", oidDataInfoSubjekt, BinaryOperatorType.NotEqual);
                    // Sorts by DataInfo.Poradi first and then by the display text, both ascending.
                    info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[]
                    {
                        new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("DataInfo.Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending),
                        new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("ThisString",AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending),
                    };
                }


            }
            else
            {
                base.NastavHledacek(info, zPrvku, jakoClen, data);
            }
        }



        /// <summary>
        /// Builds one XML feed from all matching notes and returns how many were written. On any
        /// error it returns 0, stores the message in Protokol and rolls back the exported flags.
        /// </summary>
        public static int ExportDLdoPPL(string jmenoSouborXML, ref string Protokol, CriteriaOperator omezeni = null)
        {
            XElement dokumenty = new XElement("ZASILKY");
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    // Notes qualify when they match omezeni, use the delivery method code PPL,
                    // have at least one package and have a null or empty shipment number. A null
                    // omezeni leaves only the other conditions, because CriteriaOperator & skips
                    // null operands.
                    foreach (DodaciList dl in new XPCollection<DodaciList>(s,
                        omezeni
                        & new BinaryOperator("ZpusobDodani.Kod", "PPL")
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", ""))))
                    {
                        // The shipment type is the transport type's carrier code. Without one,
                        // notes with a blank Ico get 13 and notes with an Ico get 1.
                        string typZasilky = dl.TypPrepravy?.KodBalikuUPrepravce;
                        // The branch address phone wins; the contact phone is used only when the
                        // address or its phone is null.
                        string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                        if (string.IsNullOrWhiteSpace(typZasilky))
                        {
                            typZasilky = string.IsNullOrWhiteSpace(dl.Ico) ? "13" : "1";
                        }
                        // NAZEV_FIRMY falls back to the legal subject name when Adresat1 is blank,
                        // and ZEME defaults to CZ when no country is set.
                        XElement adresaPrijemce = new XElement("ADRESA_PRIJEMCE",  //V této adrese by nemělo docházet k dodání na poštu, jelikož nemáme v DL poštu uvedenou ve městě či ulici, proto není třeba to ošetřovat
                            new XElement("NAZEV_FIRMY", string.IsNullOrWhiteSpace(dl.ProvozovnaAdresa.Adresat1) ? dl.PravniSubjektJmeno : dl.ProvozovnaAdresa.Adresat1),
                            new XElement("ULICE", dl.ProvozovnaAdresa.Ulice),
                            new XElement("CISLO_DOMU", dl.ProvozovnaAdresa.CisloPopisne),
                            new XElement("OBEC", dl.ProvozovnaAdresa.Obec),
                            new XElement("PSC", dl.ProvozovnaAdresa.PSC),
                            new XElement("ZEME", dl.ProvozovnaAdresa.Zeme?.Kod ?? "CZ"));
                        // VS comes from the invoice's balance item; without an invoice the element
                        // is empty. REFERENCE carries ThisString, the value the import methods
                        // match on.
                        XElement zasilka = new XElement("ZASILKA",
                            adresaPrijemce,
                            new XElement("TYP_ZASILKY", typZasilky),
                            new XElement("POCET_KUSU", dl.PocetBaliku.ToString()),
                            new XElement("VS", dl?.Faktura?.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol),
                            new XElement("KONTAKTNI_OSOBA", dl.PravniSubjektJmeno),
                            new XElement("TELEFON", telefonVPDL),
                            new XElement("EMAIL", dl.ProvozovnaKontaktniEmail),
                            new XElement("REFERENCE", dl.ThisString));
                        FakturaVystavena fv = dl.Faktura;
                        // The COD amount is written only for cash on delivery with an invoice, as
                        // the amount after deposits with two decimals. Otherwise the element is
                        // empty. The currency is EUR only for EUR invoices; anything else,
                        // including no invoice, gives CZK.
                        if (dl.ZpusobUhrady?.JeDobirka == true && fv != null)
                        {
                            zasilka.Add(new XElement("DOBIRKA_CASTKA", fv.CastkaPoOdpoctuZalohy.ToString("#0.00")),
                                                  new XElement("DOBIRKA_MENA", fv.Mena?.Kod == "EUR" ? "EUR" : "CZK"));
                        }
                        else
                        {
                            zasilka.Add(new XElement("DOBIRKA_CASTKA"),
                                        new XElement("DOBIRKA_MENA", (fv?.Mena?.Kod == "EUR" ? "EUR" : "CZK")));
                        }
                        dokumenty.Add(zasilka);
                        // The flag is saved inside the transaction, so it persists only when the
                        // file is saved and the commit succeeds.
                        dl.VyexportovanoPreprSpol = true;
                        dl.Save();
                        pocet++;
                    }
                    // Without a file name, PPLFeed.xml goes into the configured export folder, or
                    // into c:\zrus when the programmer flag is set.
                    if (string.IsNullOrWhiteSpace(jmenoSouborXML))
                    {
                        jmenoSouborXML = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty) + "\\PPLFeed.xml";
                    }
                    // When the programmer flag is set, even an explicit file name is replaced by
                    // the fixed path.
                    if (SupervisorCore.IsRunByProgrammer)
                    {
                        jmenoSouborXML = "c:\\zrus\\PPLFeed.xml";
                    }

                    // The file is saved before the commit, so a file error rolls back every flag;
                    // a commit error after this line leaves the written file in place.
                    dokumenty.Save(jmenoSouborXML);
                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            // Returns 0 both when no note matched and when the export failed; only Protokol tells
            // the two apart.
            return pocet;
        }



        /// <summary>
        /// Maps a two-letter country code, matched case-insensitively through ToUpper, to its
        /// international dialling prefix with a leading plus. Blank or unlisted codes give null,
        /// e.g. sk gives +421 and US gives null.
        /// </summary>
        public static string GetCountryCode(string country)
        {
            if (string.IsNullOrWhiteSpace(country))
            {
                return null;
            }
            switch (country.ToUpper())
            {
                case "CZ":
                    return "+420";
                case "SK":
                    return "+421";
                case "PL":
                    return "+48";
                case "HU":
                    return "+36";
                case "AT":
                    return "+43";
                case "DE":
                    return "+49";
                case "RO":
                    return "+40";
                case "SI":
                    return "+386";
                case "HR":
                    return "+385";
                case "IT":
                    return "+39";
                case "FR":
                    return "+33";
                case "BE":
                    return "+32";
                case "NL":
                    return "+31";
                case "LU":
                    return "+352";
                case "ES":
                    return "+34";
                case "PT":
                    return "+351";
                case "IE":
                    return "+353";
                case "GB":
                    return "+44";
                case "DK":
                    return "+45";
                case "SE":
                    return "+46";
                case "FI":
                    return "+358";
                case "EE":
                    return "+372";
                case "LV":
                    return "+371";
                case "LT":
                    return "+370";
                case "MT":
                    return "+356";
                case "CY":
                    return "+357";
                case "GR":
                    return "+30";
                case "BG":
                    return "+359";
                default:
                    return null;
            }

        }

        /// <summary>
        /// Returns a number that already has the international form unchanged. Otherwise it strips
        /// separators and puts the country's dialling prefix before the last nine remaining
        /// characters. A blank input gives null.
        /// </summary>
        public static string StandardizePhoneNumber(string phoneNumber, string country = "CZ")
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return null;
            }
            // Pokud číslo již má správný formát, vrať ho jako je
            if (System.Text.RegularExpressions.Regex.IsMatch(phoneNumber, @"^\+[1-9]\d{1,14}$"))
            {
                return phoneNumber;
            }

            // Odstranění mezer, lomítek, pomlček a plusů
            phoneNumber = phoneNumber.Replace(" ", "").Replace("/", "").Replace("-", "").Replace("+", "");

            // Keeping the last nine characters drops any prefix: +420 601 234 567 becomes
            // 420601234567 and then +420601234567 for CZ. A shorter number is kept whole. An
            // unlisted country gives a null prefix, so only the cut number is returned.
            return GetCountryCode(country) + phoneNumber.Substring(Math.Max(phoneNumber.Length - 9, 0));
        }

        /// <summary>
        /// Two decimals with a dot as separator, whatever the user's culture; e.g. 1234.5 gives
        /// 1234.50.
        /// </summary>
        private static string FormatWedoDecimal(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string FormatWedoDecimal(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Quotes a value only when it contains the separator, a quote or a line break, doubling
        /// any inner quotes. For example A;B becomes "A;B" and A"B becomes "A""B". Null and empty
        /// both become an empty string.
        /// </summary>
        private static string EscapeWedoCsvValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (value.Contains(";") || value.Contains("\"") || value.Contains("\r") || value.Contains("\n"))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }

        /// <summary>
        /// Writes a semicolon CSV with a header row and one row per note. Unlike the PPL export,
        /// the query does not filter by carrier; instead the user is asked to confirm when any note
        /// has a delivery code that does not start with DPD.
        /// </summary>
        public static int ExportDLdoDPD(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                         & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));
                    // Notes without a delivery method count as matching. Answering No returns -1
                    // before any file is written or any note is changed.
                    if (!dokLits.All(x => x.ZpusobDodani == null || x.ZpusobDodani.Kod.StartsWith("DPD")))
                    {
                        if (SupervisorCore.ShowDialogMessage("Opravdu chete vyexportovat zásilky přepravci DPD?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            return -1;
                        }
                    }

                    // Without a file name, BalikyDPD.csv goes into the export folder, which is
                    // created if needed; for an explicit name, its directory is created.
                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        string adresarExportu = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty);
                        Directory.CreateDirectory(adresarExportu);

                        jmenoSouborCSV = $"{adresarExportu}\\BalikyDPD.csv";
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(jmenoSouborCSV));
                    }

                    // The file is overwritten and encoded in the Windows-1252 code page, so
                    // characters outside that code page are written as replacement characters.
                    using (var writer = new StreamWriter(jmenoSouborCSV, false, System.Text.Encoding.GetEncoding(1252)))
                    {
                        string separator = ";";
                        string[] header = new[]{
"recipient_name",
"recipient_street",
"recipient_house_no",
"recipient_zip",
"recipient_city",
"recipient_country",
"recipient_phone",
"recipient_email",
"recipient_reference",
"recipient_information",
"product",
"parcel_count",
"parcel_volume",
"parcel_weight",
"parcel_COD_amount",
"parcel_COD_variable_symbol",
"parcel_COD_cardpay",
"parcel_COD_currency",
"services",
"id_bank_account",
"sender_name",
"sender_contact_person",
"sender_street",
"sender_zip",
"sender_city",
"sender_country",
"sender_phone",
"sender_email"};
                        string res = string.Join(separator, header);
                        writer.WriteLine(res);
                        foreach (DodaciList dl in dokLits)
                        {
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;

                            // Both arrays have PocetBaliku slots but are filled from the Balikobot
                            // rows. More rows than PocetBaliku throws and ends the export through
                            // the catch, and fewer rows leave null slots that join as empty
                            // strings.
                            string[] objemyKG = new string[dl.PocetBaliku];
                            string[] hmotnostiKG = new string[dl.PocetBaliku];
                            for (int i = 0; i < dl.Balikobot.Count; i++)
                            {
                                // Volume is width, height and length as three-digit whole numbers
                                // with leading zeros: 30 × 20 × 45.7 gives 030020045. Weight is
                                // cut to whole kilograms, e.g. 2.9 gives 2.
                                objemyKG[i] = ((int)dl.Balikobot[i].Sirka).ToString("D3") + ((int)dl.Balikobot[i].Vyska).ToString("D3") + ((int)dl.Balikobot[i].Delka).ToString("D3");
                                hmotnostiKG[i] = ((int)dl.Balikobot[i].Vaha).ToString();
                            }
                            // The sender contact is the first sub-subject of the licence owner
                            // that is a person whose function code equals the dispatcher function
                            // code. Without one, the contact name, phone and e-mail columns are
                            // empty.
                            Osoba kontaktOsoba = (SupervisorKlasikCore.FirmaMajiteleLicence).Podsubjekty.FirstOrDefault(x => x.Podsubjekt is Osoba o && o.Funkce?.Kod == SupervisorKlasikCore.DejKodKontaktniFunkceExpedient())?.Podsubjekt as Osoba;


                            // The values follow the header's order one to one. The COD amount
                            // prefers CastkaDobirky when it is positive, otherwise the invoice
                            // amount after deposits. All COD columns are empty for payments that
                            // are not cash on delivery.
                            string[] zaznam = new[]{
                            dl.PravniSubjektJmeno,//recipient name
                            dl.ProvozovnaAdresa.Ulice,//recipient_street
                            dl.ProvozovnaAdresa.CisloPopisne??"",//recipient_house_no
                            dl.ProvozovnaAdresa.PSC,//recipient_zip
                            dl.ProvozovnaAdresa.Obec,//recipient_city
                            dl.ProvozovnaAdresa.Zeme.Kod,//recipient_country
                            StandardizePhoneNumber(telefonVPDL, dl.ProvozovnaAdresa.Zeme.Kod),//recipient_phone
                            dl.ProvozovnaKontaktniEmail,//recipient_email
                            dl.Faktura?.ThisString,//recipient_reference -- z dokumentu
                            dl.PoznamkaPrepravci,//recipient_information
                            "Home", //product
                            dl.Balikobot.Count.ToString(),//parcel_count
                            string.Join(",",objemyKG),//parcel_volume
                            string.Join(",",hmotnostiKG),//parcel_weight
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0 ? dl.CastkaDobirky.Value.ToString("#0.00") : dl.Faktura.CastkaPoOdpoctuZalohy.ToString("#0.00")) : "",//parcel_COD_amount
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Faktura.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol  : "",//parcel_COD_variable_symbol
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? "N" : "" , //parcel_COD_cardpay
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Mena.ToString() : "" , //parcel_COD_currency
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? "COD" : "" , //services
                            "1000",//id bankaccount
                            SupervisorKlasikCore.FirmaMajiteleLicence.Nazev,//sender_name
                            kontaktOsoba?.CeleJmeno,//sender_contact_person
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice,//sender_street
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC,//sender_zip
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec,//sender_city
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme.Kod,//sender_country
                            kontaktOsoba?.VychoziTelefon?.Cislo,//sender_phone
                            kontaktOsoba?.VychoziEmail?.Email//sender_email
                        };

                            // Values are joined with semicolons without the quoting that
                            // EscapeWedoCsvValue applies in the WEDO export.
                            string bal = string.Join(";", zaznam);
                            writer.WriteLine(bal);
                            // Each written note is flagged and saved inside the transaction and
                            // counted in the return value.
                            dl.VyexportovanoPreprSpol = true;
                            dl.Save();
                            pocet++;
                        }
                    }

                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }

        /// <summary>
        /// Uses the same column layout as ExportDLdoDPD, limited to delivery codes containing QDL
        /// and without the confirmation question. The sender columns hold fixed values, and the COD
        /// amount is chosen by its own rule below.
        /// </summary>
        public static int ExportDLdoQDL(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni
                        & new FunctionOperator(FunctionOperatorType.Contains, CriteriaOperator.Parse("ZpusobDodani.Kod"), "QDL")
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));
                    // Vytvorime export soubor 
                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        string adresarExportu = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty);
                        Directory.CreateDirectory(adresarExportu);

                        jmenoSouborCSV = $"{adresarExportu}\\BalikyQDL.csv";
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(jmenoSouborCSV));
                    }

                    using (var writer = new StreamWriter(jmenoSouborCSV, false, System.Text.Encoding.GetEncoding(1252)))
                    {
                        string separator = ";";
                        string[] header = new[]{
"recipient_name",
"recipient_street",
"recipient_house_no",
"recipient_zip",
"recipient_city",
"recipient_country",
"recipient_phone",
"recipient_email",
"recipient_reference",
"recipient_information",
"product",
"parcel_count",
"parcel_volume",
"parcel_weight",
"parcel_COD_amount",
"parcel_COD_variable_symbol",
"parcel_COD_cardpay",
"parcel_COD_currency",
"services",
"id_bank_account",
"sender_name",
"sender_contact_person",
"sender_street",
"sender_zip",
"sender_city",
"sender_country",
"sender_phone",
"sender_email"};
                        string res = string.Join(separator, header);
                        writer.WriteLine(res);
                        foreach (DodaciList dl in dokLits)
                        {
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                            string[] objemyKG = new string[dl.PocetBaliku];
                            string[] hmotnostiKG = new string[dl.PocetBaliku];
                            for (int i = 0; i < dl.Balikobot.Count; i++)
                            {
                                objemyKG[i] = ((int)dl.Balikobot[i].Sirka).ToString("D3") + ((int)dl.Balikobot[i].Vyska).ToString("D3") + ((int)dl.Balikobot[i].Delka).ToString("D3");
                                hmotnostiKG[i] = ((int)dl.Balikobot[i].Vaha).ToString();
                            }

                            string castkaDobirky = "";
                            // COD applies when the payment is cash on delivery or a positive COD
                            // amount is set. The amount prefers that amount, then the unpaid rest
                            // of the invoice's balance item, then the note's own COD amount
                            // rounded for cash in its currency. E.g. no COD amount and an invoice
                            // with 250 unpaid gives 250.
                            if (dl is not null && ((dl.ZpusobUhrady?.JeDobirka ?? false) || (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0)))
                            {
                                // Stores the COD variable symbol on the note; it is saved together
                                // with the exported flag further down.
                                dl.VSDobirky = dl.DejVSDobirky();
                                PolozkaSaldokonta polozkaSalda = dl.Faktura?.PolozkaSalda;
                                decimal castka;
                                if (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0)
                                {
                                    castka = dl.CastkaDobirky.Value;
                                }
                                else if (polozkaSalda != null)
                                {
                                    castka = polozkaSalda.CastkaZbyvaUhradit;
                                }
                                else
                                {
                                    castka = BLFaktury.ZaokrouhliCastkuHotove(dl.DejCastkuDobirky(), dl.Mena?.Kod);
                                }
                                // decimal.ToString uses the current culture, unlike the fixed
                                // two-decimal formats of the other exports.
                                castkaDobirky = castka.ToString();
                            }

                            // The phone always gets the SK prefix, whatever the recipient's
                            // country. For cash on delivery the currency column is always eur, and
                            // the variable symbol falls back to DejVSDobirky when the invoice
                            // chain has none.
                            string[] zaznam = new[]{
                            dl.PravniSubjektJmeno,//recipient name
                            dl.ProvozovnaAdresa.Ulice,//recipient_street
                            dl.ProvozovnaAdresa.CisloPopisne??"",//recipient_house_no
                            dl.ProvozovnaAdresa.PSC,//recipient_zip
                            dl.ProvozovnaAdresa.Obec,//recipient_city
                            dl.ProvozovnaAdresa.Zeme.Kod,//recipient_country
                            StandardizePhoneNumber(telefonVPDL, "SK"),//recipient_phone
                            dl.ProvozovnaKontaktniEmail,//recipient_email
                            dl.Faktura?.ThisString,//recipient_reference -- z dokumentu
                            dl.PoznamkaPrepravci,//recipient_information
                            "Home", //product
                            dl.Balikobot.Count.ToString(),//parcel_count
                            string.Join(",",objemyKG),//parcel_volume
                            string.Join(",",hmotnostiKG),//parcel_weight
                            castkaDobirky,//parcel_COD_amount
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Faktura?.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol ?? dl?.DejVSDobirky() : "",//parcel_COD_variable_symbol
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? "N" : "" , //parcel_COD_cardpay
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? "eur" : "" , //parcel_COD_currency
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? "COD" : "" , //services
                            "1000",//id bankaccount
                            "Vzorová firma, s.r.o.",//sender_name
                            "Marie Svobodová",//sender_contact_person
                            "Lipová 12",//sender_street
                            "01001",//sender_zip
                            "Vzorové Mesto",//sender_city
                            "SK",//sender_country
                            "+421900000000",//sender_phone
                            "logistika@firma.example"//sender_email
                        };

                            string bal = string.Join(";", zaznam);
                            writer.WriteLine(bal);
                            dl.VyexportovanoPreprSpol = true;
                            dl.Save();
                            pocet++;
                        }
                    }
                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }

        /// <summary>
        /// Writes a 71-column semicolon file without a header, one row per note, for delivery codes
        /// containing WEDO, WE|DO or One. Cells that are not set stay null and are written empty.
        /// </summary>
        public static int ExportDLdoWEDO(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni
                        & (new FunctionOperator(FunctionOperatorType.Contains, CriteriaOperator.Parse("ZpusobDodani.Kod"), "WEDO")
                        | new FunctionOperator(FunctionOperatorType.Contains, CriteriaOperator.Parse("ZpusobDodani.Kod"), "WE|DO")
                        | new FunctionOperator(FunctionOperatorType.Contains, CriteriaOperator.Parse("ZpusobDodani.Kod"), "One"))
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));

                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        string adresarExportu = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty);
                        Directory.CreateDirectory(adresarExportu);
                        jmenoSouborCSV = $"{adresarExportu}\\WEDO.csv";
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(jmenoSouborCSV));
                    }

                    using (StreamWriter writer = new StreamWriter(jmenoSouborCSV, false, System.Text.Encoding.UTF8))
                    {
                        foreach (DodaciList dl in dokLits)
                        {
                            // The address phone is tried first, and a blank one falls back to the
                            // contact phone. An SMS notice is requested when the carrier SMS flag
                            // is set or the address has its own phone.
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon;
                            string recipientPhone = StandardizePhoneNumber(!string.IsNullOrWhiteSpace(telefonVPDL) ? telefonVPDL : dl.ProvozovnaKontaktniTelefon, dl.ProvozovnaAdresa.Zeme?.Kod);
                            bool notifyRecipientBySms = (dl.SMSAvizoPrepravce == true) || !string.IsNullOrWhiteSpace(telefonVPDL);
                            // The total weight is the sum of the package rows; with no positive
                            // total the package count is used as kilograms, e.g. 3 packages
                            // without weights give 3.00.
                            double hmotnostKG = dl.Balikobot.Sum(x => x.Vaha);

                            if (hmotnostKG <= 0)
                            {
                                hmotnostKG = dl.PocetBaliku;
                            }

                            // Column 17 receives the invoice total, or the note total without an
                            // invoice, while column 18 receives the COD amount only when it is
                            // positive.
                            decimal codAmount = dl.Faktura?.Castka ?? dl.Castka;
                            decimal castkaDobirky = 0;

                            // The COD amount is chosen with the same priorities as in
                            // ExportDLdoQDL: the explicit amount, then the unpaid rest of the
                            // invoice, then the rounded note amount.
                            if (dl is not null && ((dl.ZpusobUhrady?.JeDobirka ?? false) || (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0)))
                            {
                                dl.VSDobirky = dl.DejVSDobirky(); // nastaveni VS dobirky na uložené vs
                                PolozkaSaldokonta polozkaSalda = dl.Faktura?.PolozkaSalda;
                                if (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0)
                                {
                                    castkaDobirky = dl.CastkaDobirky.Value;
                                }
                                else if (polozkaSalda != null)
                                {
                                    castkaDobirky = polozkaSalda.CastkaZbyvaUhradit;
                                }
                                else
                                {
                                    castkaDobirky = BLFaktury.ZaokrouhliCastkuHotove(dl.DejCastkuDobirky(), dl.Mena?.Kod);
                                }
                            }
                            string recipientType = dl.TypPrepravy?.KodBalikuUPrepravce;
                            // Only HD, VM, BOX and AD pass as recipient type; any other or missing
                            // code becomes HD.
                            if (recipientType != "HD" && recipientType != "VM" && recipientType != "BOX" && recipientType != "AD")
                            {
                                recipientType = "HD";
                            }

                            string[] record = new string[71];
                            record[0] = string.Empty; //recipientid
                            record[1] = dl.PravniSubjektJmeno; //recipientname
                            record[2] = dl.ProvozovnaAdresa.Ulice; //recipientstreet
                            record[3] = dl.ProvozovnaAdresa.Obec; //recipientcity
                            record[4] = dl.ProvozovnaAdresa.PSC; //recipientzip
                            record[5] = dl.ProvozovnaAdresa.Zeme?.Kod; //recipientcountry
                            record[8] = dl.ProvozovnaKontaktniEmail; //recipientemail
                            record[10] = recipientPhone; //recipientphone
                            // Column 12 receives the carrier note shortened by Trim(75), while
                            // column 30 receives the full text.
                            record[12] = dl.PoznamkaPrepravci != null ? dl.PoznamkaPrepravci.Trim(75) : null; //note max 75 znaků
                            record[13] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Faktura.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol : ""; //wedovariabilinisymbol
                            record[14] = dl.PocetBaliku.ToString(); //parcelcount
                            record[15] = FormatWedoDecimal(hmotnostKG); //parcelweight
                            record[17] = FormatWedoDecimal(codAmount); //cod
                            record[18] = castkaDobirky > 0 ? FormatWedoDecimal(castkaDobirky) : "";
                            record[19] = "N";
                            record[20] = "N";
                            record[22] = "N";
                            // Y or N from the SMS rule above; column 26 repeats the standardised
                            // phone in either case.
                            record[25] = notifyRecipientBySms ? "Y" : "N"; //parceltypesms
                            record[26] = recipientPhone; //recipientphonesms
                            record[27] = "N";
                            record[28] = "N";
                            record[29] = "N";
                            record[30] = dl.PoznamkaPrepravci; //note
                            record[32] = dl.ThisString; //foreignreference
                            record[33] = "N";
                            record[34] = recipientType; //recipienttype
                            record[35] = "N";
                            record[36] = "N";
                            // The e-mail notice columns depend only on EmailAvizoPrepravce; when
                            // it is off, the address column is empty.
                            record[51] = dl.EmailAvizoPrepravce ? "Y" : "N"; //email
                            record[52] = dl.EmailAvizoPrepravce ? dl.ProvozovnaKontaktniEmail : ""; //EmailRecipient
                            record[53] = "N";
                            record[61] = "N";
                            // The box phone is filled only for BOX recipients.
                            record[64] = recipientType == "BOX" ? recipientPhone : ""; //boxrecipientphone
                            record[65] = "N";
                            record[68] = "N";
                            record[70] = recipientPhone; //recipientalt

                            // Every cell passes through EscapeWedoCsvValue, so null cells become
                            // empty and values with semicolons, quotes or line breaks are quoted.
                            writer.WriteLine(string.Join(";", record.Select(EscapeWedoCsvValue)));
                            dl.VyexportovanoPreprSpol = true;
                            dl.Save();
                            pocet++;
                        }
                    }

                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Besides setting Protokol, this export and the FOFR export also log the
                    // exception.
                    SupervisorCore.LogException(ex);
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }


        /// <summary>
        /// Builds an XML order with one PREPRAVA_FOFR element per note whose delivery method has
        /// carrier type FOFR, saves it once after the loop and returns the number of notes.
        /// </summary>
        public static int ExportDLdoFOFR(string jmenoSouborXML, ref string Protokol, CriteriaOperator omezeni = null)
        {
            XElement dokumenty = new XElement("OBJEDNAVKA");
            // The declaration names ISO-8859-1, and XDocument.Save writes the file in the encoding
            // of its declaration.
            XDocument XmlDoc = new XDocument(new XDeclaration("1.0", "ISO-8859-1", ""), dokumenty);
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    foreach (DodaciList dl in new XPCollection<DodaciList>(s,
                        omezeni
                        & new BinaryOperator("ZpusobDodani.TypPrepravce", TypPrepravceEnum.FOFR)
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", ""))))
                    {
                        // The sender is the subject of the cost centre on the first product
                        // movement that has one, or the licence owner when no movement has a cost
                        // centre.
                        Stredisko str = dl.PohybyProduktu.Where(x => x.Stredisko != null)
                            .FirstOrDefault()?.Stredisko;
                        Subjekt odesilatel = str?.Subjekt ?? SupervisorKlasikCore.FirmaMajiteleLicence;
                        string typPrep = dl.TypPrepravy?.KodBalikuUPrepravce;
                        if (string.IsNullOrWhiteSpace(typPrep))
                        {
                            typPrep = string.IsNullOrWhiteSpace(dl.Ico) ? "13" : "1";
                        }

                        // Only stock items count as goods. Any of them with weight 0 aborts the
                        // whole export with an exception, whose message ends up in Protokol.
                        IEnumerable<PohybProduktu> bal = dl.PohybyProduktu.Where(x => (x.Produkt?.JeSkladovaPolozka ?? false));
                        if (bal.Any(x => x.Produkt.VahaKg == 0))
                            throw new Exception("v dávce existuje produkt bez váhy.");

                        // pocetBaliku here counts goods, the summed quantity, not packages. The
                        // weight is quantity times unit weight, raised to at least 10.5; e.g. 4
                        // items of 2 kg give 8, written as 10.5.
                        var pocetBaliku = bal.Sum(x => x.Mnozstvi);
                        var celkovahaKG = bal.Sum(x => x.Mnozstvi * x.Produkt.VahaKg);
                        celkovahaKG = Math.Max(celkovahaKG, 10.5);

                        // ad1p2 joins Adresat1 then Adresat2 for the company field, and ad2p1
                        // joins them the other way for the contact used when no contact name
                        // exists. E.g. A and B give "A B" and "B A", and a blank second part adds
                        // no space.
                        string ad1p2 = dl.ProvozovnaAdresa.Adresat1
                                + (string.IsNullOrWhiteSpace(dl.ProvozovnaAdresa.Adresat2) ? null : " " + dl.ProvozovnaAdresa.Adresat2);
                        string ad2p1 = dl.ProvozovnaAdresa.Adresat2
                                + (string.IsNullOrWhiteSpace(dl.ProvozovnaAdresa.Adresat1) ? null : " " + dl.ProvozovnaAdresa.Adresat1);
                        string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                        // The goods text takes the form "2 balíky/4 pneumatik"; the singular forms
                        // are used only at exactly 1.
                        XElement zbozi = new XElement("ZBOZI",
                            new XElement("ZBOZI_NAZEV", $"{dl.PocetBaliku} {(dl.PocetBaliku == 1 ? "balík" : "balíky")}/{pocetBaliku} {(pocetBaliku == 1 ? "pneu" : "pneumatik")}"),
                            new XElement("ZBOZI_OBAL", "BALÍK"),
                            new XElement("ZBOZI_KUSY", dl.PocetBaliku),
                            new XElement("ZBOZI_HMOTNOST", celkovahaKG));
                        // Trim(n) limits each field. The country is written as a name: SK gives
                        // Slovak republic, and anything else, null included, gives Česká
                        // republika.
                        XElement zasilka = new XElement("PREPRAVA_FOFR",
                                new XElement("RELACE"),
                                new XElement("PARTNER"),
                                new XElement("CISLO_ZASILKY"),
                                new XElement("ODESILATEL_FIRMA", odesilatel.Firma.Nazev?.Trim(50)),
                                new XElement("ODESILATEL_ULICE", odesilatel.Sidlo.Ulice?.Trim(30)),
                                new XElement("ODESILATEL_PSC", odesilatel.Sidlo.PSC?.Trim(8)),
                                new XElement("ODESILATEL_MESTO", odesilatel.Sidlo.Obec?.Trim(30)),
                                new XElement("ODESILATEL_STAT", odesilatel.Sidlo?.Zeme?.Kod == "SK" ? "Slovak republic" : "Česká republika"),
                                new XElement("ODESILATEL_KONTAKT"),
                                new XElement("ODESILATEL_TELEFON", odesilatel.VychoziTelefon?.Cislo?.Trim(20)),
                                new XElement("PRIJEMCE_FIRMA", ad1p2?.Trim(50)),
                                new XElement("PRIJEMCE_ULICE", dl.ProvozovnaAdresa.Ulice?.Trim(30)),
                                new XElement("PRIJEMCE_PSC", dl.ProvozovnaAdresa.PSC?.Trim(8)),
                                new XElement("PRIJEMCE_MESTO", dl.ProvozovnaAdresa.Obec?.Trim(30)),
                                new XElement("PRIJEMCE_STAT", dl.ProvozovnaAdresa?.Zeme?.Kod == "SK" ? "Slovak republic" : "Česká republika"),
                                new XElement("PRIJEMCE_KONTAKT", (string.IsNullOrWhiteSpace(dl.ProvozovnaKontaktniJmeno) ? ad2p1 : dl.ProvozovnaKontaktniJmeno)?.Trim(30)),
                                new XElement("PRIJEMCE_TELEFON", telefonVPDL?.Trim(30)),
                                new XElement("PRIJEMCE_EMAIL", dl.ProvozovnaKontaktniEmail?.Trim(60)),
                                new XElement("ZPUSOB_UHRADY", "FAKTUROU"),
                                new XElement("PLATCE", "OBJEDNATEL"),
                                new XElement("CODE", dl.ThisString),
                                zbozi);

                        FakturaVystavena fv = dl.Faktura;
                        // Notes without an invoice get no COD elements at all, while invoiced
                        // notes without cash on delivery get empty ones.
                        if (fv != null)
                        {
                            if (dl.ZpusobUhrady?.JeDobirka == true)
                            {
                                // An account number with a hyphen is split into prefix and number,
                                // e.g. 19-123457 gives 19 and 123457. Without a hyphen the prefix
                                // is empty and the whole number is used.
                                zasilka.Add(
                                        new XElement("DOBIRKA", fv.CastkaPoOdpoctuZalohy.ToString("#0.00")),
                                        new XElement("DOBIRKA_MENA", (fv.Mena?.Kod == "EUR" ? "EUR" : "CZK")),
                                        new XElement("DOBIRKA_UCET_PREDCISLI", fv.BankovniUcet.Cislo?.Contains('-') == true ? fv.BankovniUcet.Cislo.Split('-').First() : null),
                                        new XElement("DOBIRKA_UCET_CISLO", fv.BankovniUcet.Cislo?.Contains('-') == true ? fv.BankovniUcet.Cislo.Split('-').Last() : fv.BankovniUcet.Cislo),
                                        new XElement("DOBIRKA_UCET_BANKA", fv.BankovniUcet.KodBanky),
                                        new XElement("VARSY", fv.PohybSaldokonta.PolozkaSalda.VariabilniSymbol)
                                );
                            }
                            else
                            {
                                zasilka.Add(
                                    new XElement("DOBIRKA"),
                                    new XElement("DOBIRKA_MENA"),
                                    new XElement("DOBIRKA_UCET_CISLO"),
                                    new XElement("DOBIRKA_UCET_BANKA"),
                                    new XElement("VARSY")
                                );
                            }
                        }
                        dokumenty.Add(zasilka);
                        dl.VyexportovanoPreprSpol = true;
                        dl.Save();
                        pocet++;
                    }
                    if (string.IsNullOrWhiteSpace(jmenoSouborXML))
                    {
                        jmenoSouborXML = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty) + "\\FOFRFeed.xml";
                    }
                    if (SupervisorCore.IsRunByProgrammer)
                    {
                        jmenoSouborXML = "c:\\zrus\\FOFRFeed.xml";
                    }
                    // The whole document is saved once after the loop and before the commit, so a
                    // file error rolls back every flag.
                    XmlDoc.Save(jmenoSouborXML);
                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }


        /// <summary>
        /// Like ExportDLdoDPD, asks for confirmation when a delivery code does not start with GLS
        /// and writes a Windows-1252 CSV, but with its own header names and column order.
        /// </summary>
        public static int ExportDLdoGLS(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));
                    if (!dokLits.All(x => x.ZpusobDodani == null || x.ZpusobDodani.Kod.StartsWith("GLS")))
                    {
                        if (SupervisorCore.ShowDialogMessage("Opravdu chete vyexportovat zásilky přepravci GLS?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            return -1;
                        }
                    }

                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        string adresarExportu = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty);
                        Directory.CreateDirectory(adresarExportu);

                        jmenoSouborCSV = $"{adresarExportu}\\BalikyGLS.csv";
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(jmenoSouborCSV));
                    }

                    using (var writer = new StreamWriter(jmenoSouborCSV, false, System.Text.Encoding.GetEncoding(1252)))
                    {
                        string separator = ";";
                        string[] header = new[]{"Dobírka","Jméno příjemce","Ulice příjemce",
                        "Město příjemce","PSČ příjemce","Stát příjemce","Telefon příjemce",
                        "Jméno odesílatele","Ulice odesílatele","Město odesílatele","PSČ odesílatele","Stát odesílatele",
                        "Kontakt na odesílatele", "Var symbol" ,"Referenční číslo", "Počet balíků", "E-mail příjemce","Služba","Obsah","Poznámka" };
                        string res = string.Join(separator, header);
                        writer.WriteLine(res);
                        foreach (DodaciList dl in dokLits)
                        {
                            // These arrays are filled from the package rows but are not written to
                            // any column below.
                            string[] objemyKG = new string[dl.PocetBaliku];
                            string[] hmotnostiKG = new string[dl.PocetBaliku];
                            for (int i = 0; i < dl.Balikobot.Count; i++)
                            {
                                objemyKG[i] = ((int)dl.Balikobot[i].Sirka).ToString("D3") + ((int)dl.Balikobot[i].Vyska).ToString("D3") + ((int)dl.Balikobot[i].Delka).ToString("D3");
                                hmotnostiKG[i] = ((int)dl.Balikobot[i].Vaha).ToString();
                            }
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                            Osoba kontaktOsoba = (SupervisorKlasikCore.FirmaMajiteleLicence).Podsubjekty.FirstOrDefault(x => x.Podsubjekt is Osoba o && o.Funkce?.Kod == SupervisorKlasikCore.DejKodKontaktniFunkceExpedient())?.Podsubjekt as Osoba;

                            // The phone is standardised with the default CZ prefix. For cash on
                            // delivery, the amount and variable symbol come from the invoice
                            // unless a positive CastkaDobirky is set.
                            string[] zaznam = new[]{
                           (dl.ZpusobUhrady?.JeDobirka ?? false) ? (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0 ? dl.CastkaDobirky.Value.ToString("#0.00") : dl.Faktura.CastkaPoOdpoctuZalohy.ToString("#0.00")) : "",//Dobírka
                            dl.PravniSubjektJmeno,//recipient name
                            dl.ProvozovnaAdresa.Ulice,//recipient_street
                            dl.ProvozovnaAdresa.Obec,//recipient_city
                            dl.ProvozovnaAdresa.PSC,//recipient_zip
                            dl.ProvozovnaAdresa.Zeme.Kod,//recipient_country
                            StandardizePhoneNumber(telefonVPDL),//recipient_phone
                            SupervisorKlasikCore.FirmaMajiteleLicence.Nazev,//sender_name
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice,//sender_street
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec,//sender_city
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC,//sender_zip
                            SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme.Kod,//sender_country
                            kontaktOsoba?.VychoziTelefon?.Cislo,//sender_phone
                            (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Faktura.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol : "",//Var symbol
                            dl.Faktura?.ThisString,//reference
                            dl.Balikobot.Count.ToString(),//parcel_count
                            dl.ProvozovnaKontaktniEmail,//recipient email
                            "", //Služba
                            "", //Obsah
                            dl.PoznamkaPrepravci,//note
                        };

                            string bal = string.Join(";", zaznam);
                            writer.WriteLine(bal);
                            dl.VyexportovanoPreprSpol = true;
                            dl.Save();
                            pocet++;
                        }
                    }
                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }


        /// <summary>
        /// Writes one headerless 52-column row per package rather than per note, while pocet counts
        /// notes. For example, notes with 3 and 1 packages give 4 rows and a return value of 2.
        /// </summary>
        public static int ExportDLdoPosta(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni
                        & new FunctionOperator(FunctionOperatorType.Contains, CriteriaOperator.Parse("ZpusobDodani.Kod"), "POŠTA")
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));

                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        // Unlike the other CSV exports, the target directory is not created here,
                        // so it must already exist.
                        jmenoSouborCSV = $"{(SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty)}\\BalikyPostaFeed.csv";
                    }
                    // Encoded in the Windows-1250 code page.
                    using (var writer = new StreamWriter(jmenoSouborCSV, false, Encoding.GetEncoding(1250)))
                    {
                        foreach (DodaciList dl in dokLits)
                        {
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                            for (int i = 0; i < dl.PocetBaliku; i++)
                            {
                                // A delivery method whose name contains "na poštu", in any case,
                                // puts the fixed text Na poštu in the street column and sets the
                                // product to NP; otherwise the product is DR.
                                bool poNaPostu = dl.ZpusobDodani?.Nazev?.ToLower().Contains("na poštu") ?? false;
                                string[] cells = new string[52];
                                cells[8] = dl.PravniSubjektJmeno;
                                cells[49] = dl.Ico;
                                cells[48] = dl.DIC;
                                cells[14] = dl.ProvozovnaAdresa.Obec;
                                cells[11] = poNaPostu ? "Na poštu" : dl.ProvozovnaAdresa.Ulice;
                                cells[16] = dl.ProvozovnaAdresa.PSC;
                                if (dl.ProvozovnaAdresa.Zeme != null)
                                {
                                    cells[17] = dl.ProvozovnaAdresa.Zeme.Kod;
                                }

                                // telefon a email provozovny
                                cells[51] = telefonVPDL;
                                cells[50] = dl.ProvozovnaKontaktniEmail;

                                cells[46] = poNaPostu ? "NP" : "DR";// produkt - NP = Balík na poštu
                                // The amount column holds the invoice total, or the note total
                                // when there is no invoice, with two decimals.
                                cells[19] = dl.Faktura == null ? dl.Castka.ToString("#0.00") : dl.Faktura.Castka.ToString("#0.00");

                                // Each row takes the weight of the package row at the same index
                                // when it is positive, otherwise the note's VahaBaliku. Zero or
                                // less leaves the cell empty. Up to three decimals are written
                                // with a dot, e.g. 2.5 gives 2.5.
                                double hmotnost = i < dl.Balikobot.Count && dl.Balikobot[i].Vaha > 0 ? dl.Balikobot[i].Vaha : dl.VahaBaliku;
                                if (hmotnost > 0)
                                {
                                    cells[20] = hmotnost.ToString("0.###", CultureInfo.InvariantCulture);
                                }

                                if (dl?.Faktura?.PohybSaldokonta != null)
                                {
                                    cells[22] = dl.Faktura.PohybSaldokonta.PolozkaSalda.VariabilniSymbol;
                                }

                                // The service string grows with the conditions below. One package
                                // gives 7+34+98+90+82; several packages add +70 and the count;
                                // cash on delivery adds +41. E.g. 2 packages with COD give
                                // 7+34+98+90+82+70+41.
                                cells[21] = "7+34+98+90+82";
                                if (dl.PocetBaliku > 1)
                                {
                                    cells[25] = dl.PocetBaliku.ToString();
                                    cells[21] += "+70";
                                }

                                // Cash on delivery is detected here by the payment code DOB, not
                                // by JeDobirka as in the other exports, so ZpusobUhrady must be
                                // set on every exported note.
                                if (dl.ZpusobUhrady.Kod == "DOB")
                                {
                                    cells[18] = dl.Faktura == null ? dl.CastkaPoOdpoctuZalohy.ToString("#0.00") : dl.Faktura.CastkaPoOdpoctuZalohy.ToString("#0.00");
                                    cells[21] += "+41";
                                }

                                cells[36] = dl.ThisString;

                                string bal = string.Join(";", cells);
                                writer.WriteLine(bal);
                                // The flag is set and the note saved once per package row, inside
                                // the same transaction.
                                dl.VyexportovanoPreprSpol = true;
                                dl.Save();
                            }
                            pocet++;
                        }
                    }
                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }


        /// <summary>
        /// Writes a header of 61 named columns followed by five empty names, then one 61-column row
        /// per package row. Notes without package rows write no line but are still flagged and
        /// counted.
        /// </summary>
        public static int ExportDLdoToptrans(string jmenoSouborCSV, ref string Protokol, CriteriaOperator omezeni = null)
        {
            int pocet = 0;
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    s.BeginTransaction();
                    XPCollection<DodaciList> dokLits = new XPCollection<DodaciList>(s, omezeni
                        & new BinaryOperator("PocetBaliku", 0, BinaryOperatorType.Greater)
                        & (new NullOperator("CisloPrepravy") | new BinaryOperator("CisloPrepravy", "")));
                    // This confirmation compares the delivery code prefix without regard to case.
                    if (!dokLits.All(x => x.ZpusobDodani == null || x.ZpusobDodani.Kod.StartsWith("Toptrans", StringComparison.OrdinalIgnoreCase)))
                    {
                        if (SupervisorCore.ShowDialogMessage("Opravdu chete vyexportovat zásilky přepravci Toptrans?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            return -1;
                        }
                    }

                    if (string.IsNullOrWhiteSpace(jmenoSouborCSV))
                    {
                        string adresarExportu = (SupervisorCore.IsRunByProgrammer ? "c:\\zrus" : SupervisorKlasikCore.Nastaveni.Exporty);
                        Directory.CreateDirectory(adresarExportu);

                        jmenoSouborCSV = $"{adresarExportu}\\BalikyToptrans.csv";
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(jmenoSouborCSV));
                    }

                    using (var writer = new StreamWriter(jmenoSouborCSV, false, System.Text.Encoding.GetEncoding(1252)))
                    {
                        string separator = ";";
                        string[] header = new string[] {
"label",
"var_symbol",
"loading_select",
"payer_select",
"discharge_name",
"discharge_address_city",
"discharge_address_street",
"discharge_address_house_num",
"discharge_address_zip",
"discharge_registration_code",
"discharge_vat_code",
"discharge_first_name",
"discharge_last_name",
"discharge_phone",
"discharge_email",
"loading_...",
"payer_...",
"term_id",
"loading_comfort_id",
"discharge_comfort_id",
"twoway_shipment",
"yard",
"delivery_notes_back",
"euro_pallets_back",
"euro_pallets_back_count",
"loading_aviso",
"discharge_aviso",
"aviso_sms",
"consider",
"oversize",
"label_fragile",
"label_dont_tilt",
"label_this_side_up",
"hydraulic_front_loading",
"hydraulic_front_discharge",
"cash_on_delivery_type",
"cash_on_delivery_price",
"cash_on_delivery_price_cur_id",
"cash_on_delivery_account",
"cash_on_delivery_account1",
"cash_on_delivery_account2",
"cash_on_delivery_bank",
"cash_on_delivery_iban",
"cash_on_delivery_swift",
"kg",
"m3",
"order_value",
"order_value_currency_id",
"note_loading",
"note_discharge",
"pack_quantity",
"pack_pack_id",
"pack_description",
"pack_dimensions_d",
"pack_dimensions_s",
"pack_dimensions_v",
"adr_un",
"adr_transport_category",
"adr_environment_danger",
"adr_count",
"adr_kg",
"",
"",
"",
"",
""
                        };
                        string res = string.Join(separator, header);
                        writer.WriteLine(res);
                        foreach (DodaciList dl in dokLits)
                        {
                            string telefonVPDL = dl.ProvozovnaAdresa?.Telefon ?? dl.ProvozovnaKontaktniTelefon;
                            for (int i = 0; i < dl.Balikobot.Count; i++)
                            {
                                string[] zaznam = new string[61];

                                string input = dl.ProvozovnaAdresa.Ulice;

                                // Najdi se čísla v ulici
                                System.Text.RegularExpressions.Regex cislaUliceRegex = new System.Text.RegularExpressions.Regex(@"\b\d+\b(?=\s|$|/)");

                                // Najdi název ulice
                                System.Text.RegularExpressions.Regex nazevUliceRegex = new System.Text.RegularExpressions.Regex(@"^(.*?)(?=\s+\d)");
                                // The house number is the first whole digit run followed by a
                                // space, the end of the string or a slash. The street name is
                                // everything before the first space followed by a digit. E.g.
                                // "Lipová 12/3" gives Lipová and 12, and a street without digits
                                // leaves both empty.
                                System.Text.RegularExpressions.Match cislaMatch = cislaUliceRegex.Match(input);
                                System.Text.RegularExpressions.Match nazevMatch = nazevUliceRegex.Match(input);

                                string cislaUlice = cislaMatch.Success ? cislaMatch.Value : "";
                                string nazevUlice = nazevMatch.Success ? nazevMatch.Value.Trim() : "";
                                // The contact name is split on spaces: the first word becomes the
                                // first name, the second the surname, and further words are
                                // dropped; e.g. "A B C" gives A and B.
                                string[] jmeno = dl.ProvozovnaKontaktniJmeno.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                // Přiřazení křestního a příjmení
                                string krestniJmeno = jmeno.Length > 0 ? jmeno[0] : "";
                                string prijmeni = jmeno.Length > 1 ? jmeno[1] : "";

                                // The label column takes Text1 of the note's first product
                                // movement.
                                zaznam[0] = dl.PohybyProduktu?.FirstOrDefault()?.Text1;//label
                                zaznam[1] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? dl.Faktura?.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol : "";//var_symbol
                                zaznam[2] = "1";//loading_select
                                zaznam[3] = "1";//payer_select
                                zaznam[4] = dl.PravniSubjektJmeno;//discharge_name
                                zaznam[5] = dl.ProvozovnaAdresa.Obec;//discharge_address_city
                                zaznam[6] = nazevUlice;//discharge_address_street
                                zaznam[7] = cislaUlice;//discharge_address_house_num
                                zaznam[8] = dl.ProvozovnaAdresa.PSC;//discharge_address_zip
                                zaznam[9] = dl.Subjekt?.Firma?.Ico;//discharge_registration_code
                                zaznam[10] = dl.Subjekt?.Firma?.Dic;//discharge_vat_code
                                zaznam[11] = krestniJmeno;//discharge_first_name
                                zaznam[12] = prijmeni;//discharge_last_name
                                zaznam[13] = StandardizePhoneNumber(telefonVPDL,dl.ProvozovnaAdresa.Zeme.Kod);//discharge_phone
                                zaznam[14] = dl.ProvozovnaKontaktniEmail;//discharge_email
                                zaznam[15] = "";//loading_...
                                zaznam[16] = "";//payer_...
                                zaznam[17] = "1";//term_id
                                zaznam[18] = "1";//loading_comfort_id
                                zaznam[19] = "1";//discharge_comfort_id
                                zaznam[20] = "0";//twoway_shipment
                                zaznam[21] = "0";//yard
                                zaznam[22] = "0";//delivery_notes_back
                                zaznam[23] = "0";//euro_pallets_back
                                zaznam[24] = "";//euro_pallets_back_count
                                zaznam[25] = "0";//loading_aviso
                                zaznam[26] = "0";//discharge_aviso
                                zaznam[27] = "1";//aviso_sms
                                zaznam[28] = "0";//consider
                                zaznam[29] = "0";//oversize
                                zaznam[30] = "0";//label_fragile
                                zaznam[31] = "0";//label_dont_tilt
                                zaznam[32] = "0";//label_this_side_up
                                zaznam[33] = "0";//hydraulic_front_loading
                                zaznam[34] = "0";//hydraulic_front_discharge
                                zaznam[35] = "1";//cash_on_delivery_type
                                // As in the other exports, a positive CastkaDobirky wins over the
                                // invoice amount after deposits, and the column is empty for
                                // payments that are not cash on delivery.
                                zaznam[36] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? (dl.CastkaDobirky.HasValue && dl.CastkaDobirky.Value > 0 ? dl.CastkaDobirky.Value.ToString("#0.00") : dl.Faktura?.CastkaPoOdpoctuZalohy.ToString("#0.00")) : "";//cash_on_delivery_price
                                // The currency id is 1 for ISO code CZK and 2 for EUR; other
                                // currencies and payments that are not cash on delivery leave it
                                // empty.
                                zaznam[37] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? ((dl.Mena?.ISOKod == "CZK") ? "1" : (dl.Mena?.ISOKod == "EUR") ? "2" : "") : "";//cash_on_delivery_price_cur_id
                                zaznam[38] = dl.Faktura?.BankovniUcet.CisloBUKomplet;//cash_on_delivery_account
                                zaznam[39] = "";//cash_on_delivery_account1
                                zaznam[40] = "";//cash_on_delivery_account2
                                zaznam[41] = "";//cash_on_delivery_bank
                                // IBAN and SWIFT are filled only for cash on delivery in EUR.
                                zaznam[42] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? ((dl.Mena?.ISOKod == "EUR") ? dl.Faktura?.BankovniUcet.IBAN : "") : "";//cash_on_delivery_iban
                                zaznam[43] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? ((dl.Mena?.ISOKod == "EUR") ? dl.Faktura?.BankovniUcet.BIC : "") : "";//cash_on_delivery_swift
                                // Weight and dimensions come from the package row of this output
                                // row. Weight is cut to whole kilograms, and a zero dimension
                                // stays empty while others get three digits, e.g. 45 gives 045.
                                zaznam[44] = ((int)dl.Balikobot[i].Vaha).ToString();//kg
                                zaznam[45] = "0";//m3
                                zaznam[46] = "";//order_value
                                zaznam[47] = (dl.ZpusobUhrady?.JeDobirka ?? false) ? ((dl.Mena?.ISOKod == "CZK") ? "1" : (dl.Mena?.ISOKod == "EUR") ? "2" : "") : "";//order_value_currency_id
                                zaznam[48] = "";//note_loading
                                zaznam[49] = dl.PoznamkaPrepravci;//note_discharge
                                // pack_quantity repeats the note's PocetBaliku on every row of
                                // that note.
                                zaznam[50] = dl.PocetBaliku.ToString();//pack_quantity
                                zaznam[51] = "";//pack_pack_id
                                zaznam[52] = "";//pack_description
                                zaznam[53] = dl.Balikobot[i].Delka == 0 ? "" : ((int)dl.Balikobot[i].Delka).ToString("D3");//pack_dimensions_d
                                zaznam[54] = dl.Balikobot[i].Sirka == 0 ? "" : ((int)dl.Balikobot[i].Sirka).ToString("D3");//pack_dimensions_s
                                zaznam[55] = dl.Balikobot[i].Vyska == 0 ? "" : ((int)dl.Balikobot[i].Vyska).ToString("D3");//pack_dimensions_v
                                                                                                                           //ostatni musí být prázdné
                                zaznam[56] = "";//adr_un
                                zaznam[57] = "";//adr_transport_category
                                zaznam[58] = "";//adr_environment_danger
                                zaznam[59] = "";//adr_count
                                zaznam[60] = "";//adr_kg  

                                string bal = string.Join(";", zaznam);
                                writer.WriteLine(bal);
                            }
                            dl.VyexportovanoPreprSpol = true;
                            dl.Save();
                            pocet++;
                        }
                    }

                    s.CommitTransaction();
                }
                catch (Exception ex)
                {
                    pocet = 0;
                    Protokol = ex.Message;
                    s.RollbackTransaction();
                }
            }
            return pocet;
        }

        [GodFunction]
        public static Task OznacDLJakoOdeslanyDopravciTest()
        {
            // Calls the marking with carrier SCHENKER and a fixed pickup point key of 1.
            return DodaciList.OznacDLJakoOdeslanyDopravci(BalikoBot.Carriers.SCHENKER, 1);
        }

        /// <summary>
        /// Sends the Omluva e-mail template for the invoices of notes that have a parcel in transit
        /// and no activity on either the note or its invoice. It handles at most 1000 per run,
        /// saves each message and commits once at the end.
        /// </summary>
        [GodFunction]
        public static void OdesliOmluvuBrirovan()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                // The invoices are reached through the notes, so an invoice shared by two matching
                // notes appears twice; the query runs again when enumerated below.
                IQueryable<FakturaVystavena> faktury = dp.Query<DodaciList>().Where(x => x.Balikobot.Any(y => y.StatusBalikobot == BalikoBotTrackStatuses.Transit) && !x.GUID.Aktivity.Any() && !x.Faktura.GUID.Aktivity.Any()).Select(x => x.Faktura);
                var casddd = faktury.Count();
                foreach (FakturaVystavena fv in faktury.Take(1000))
                {
                    EmailovaZprava emailovaZprava = new EmailovaZprava(dp);
                    emailovaZprava.Datum = DateTime.Now;


                    // The subject contains the invoice's HS_Obj order number; the message object
                    // is passed in and then saved.
                    DatovyObjekt.OdesliEmail<FakturaVystavena>(fv, "Omluva", null,
                    x => $"Faktura k objednávce č. {x.HS_Obj}",
                    emailovaZprava, fv);
                    emailovaZprava.Save();
                }
                dp.CommitChanges();
            }
        }


        private async void Odeslatprepravci_Clicked(object sender, EventArgs e)
        {

            // Ignores the sender and the selection; the refresh covers whatever notes
            // AktualizaceStavuZasilekAsync selects.
            await DodaciList.AktualizaceStavuZasilekAsync();
        }


        /// <summary>
        /// The delivery notes selected in the book of the menu item (the focused one when none is selected), loaded in
        /// <paramref name="session"/>.
        /// </summary>
        private static Task<DodaciList[]> SelectedDodaciList(object sender, Session session)
        {
            // Returns null, not an empty array, when the sender is not a menu item on a FormData
            // form; Balikobot_Clicked checks for null.
            if (sender is not AXMenuItem item || item.Form is not FormData form)
                return Task.FromResult<DodaciList[]>(null);
            var klice = form.SelectedDataObjects.Select(x => x.Key).ToList();
            // Without a selection, the focused row is used. Keys for which the session holds no
            // note are dropped from the result.
            if (klice.Count == 0 && form.FocusedDataObject != null)
                klice.Add(form.FocusedDataObject.Key);
            return Task.FromResult(klice.Select(k => session.GetObjectByKey<DodaciList>(k)).Where(x => x != null).ToArray());
        }

        /// <summary>
        /// For each selected note, or the focused one, fills in a missing package count and weight,
        /// saves the note, and hands it to the carrier through PredejDopravci, which may print
        /// labels. Any exception is shown, and the wait window is hidden at the end.
        /// </summary>
        private async void Balikobot_Clicked(object sender, EventArgs e)
        {

            try
            {
                if (sender is AXMenuItem sItem)
                {
                    // Only book forms (FormKniha) go on; for any other form the click does
                    // nothing.
                    if (!(sItem.Form is FormKniha form))
                    {
                        return;
                    }

                    // The form's own session is used, so the notes changed and saved here are the
                    // objects the book works with.
                    Session session = form.DataSpace.Session;

                    DodaciList[] dodaciseznam = await SelectedDodaciList(sender, session);

                    if (dodaciseznam is not null && dodaciseznam.Length > 0)
                    {
                        SupervisorCore.ShowWaitWindow("probíhá načítání ...");

                        // Task.WhenAll starts the handover for every note without waiting for the
                        // previous one. An exception from any note surfaces here after all have
                        // finished and goes to ShowException.
                        await Task.WhenAll(dodaciseznam.Select(async dl =>
                                {
                                    if (dl.PocetBaliku <= 0)
                                    {
                                        dl.PocetBaliku = dl.Balikobot.Count;
                                        IEnumerable<PohybProduktu> bal = dl.PohybyProduktu.Where(x => (x.Produkt?.JeSkladovaPolozka ?? false));
                                        // The weight per package is the total stock item weight
                                        // divided by the package count. For example, 3 × 4 kg of
                                        // goods over 3 packages gives 4 kg each. PocetBaliku is
                                        // first taken from the existing package rows; without
                                        // any, the whole weight counts as one package.
                                        var celkovahaKG = bal.Sum(x => x.Mnozstvi * x.Produkt.VahaKg) / Math.Max(dl.PocetBaliku, 1);
                                        // The weight per package is at least 0.1 kg, e.g. notes
                                        // without weighed stock items get 0.1.
                                        celkovahaKG = Math.Max(celkovahaKG, 0.1);

                                        // The weight is written when it differs from the stored
                                        // one, and also when it equals the 0.1 floor.
                                        if (celkovahaKG != dl.VahaBaliku || celkovahaKG == 0.1)
                                        {
                                            dl.VahaBaliku = celkovahaKG;
                                        }

                                        dl.Save();
                                    }
                                    // Called for every note, including notes that already had a
                                    // package count and skipped the block above.
                                    await PredejDopravci(dl);
                                }));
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

        /// <summary>
        /// Sends the given notes to the carrier one after another in Oid order, awaiting each; the
        /// text returned by OdeslatDoPrepravciAsync is not used. Keys with no note are skipped by
        /// the query.
        /// </summary>
        [ApiAttribute]
        public async void OznamePrepravu(int[] klice)
        {
            using DatovyProstor dp = new DatovyProstor();
            foreach (DodaciList dl in dp.Query<DodaciList>().Where(x => klice.Contains(x.Oid)).OrderBy(x => x.Oid))
            {
                await DodaciList.OdeslatDoPrepravciAsync(dl);
            }
        }

        private void Oznameni_Clicked(object sender, EventArgs e)
        {
            // Only book forms are accepted; any other sender or form does nothing. OznamePrepravu
            // is async void, so this handler returns as soon as the first send is awaited.
            FormData form = (((sender as AXMenuItem)?.Form) as FormKniha);
            if (form != null)
            {
                OznamePrepravu(form.SelectedDataObjects.Select(x => (int)x.Key).ToArray());
            }
        }

        /// <summary>
        /// Prints each stored label PDF of document oid as its own print job on the template's
        /// label printer. Errors are shown in a dialog, and the wait window is hidden afterwards in
        /// every case.
        /// </summary>
        public static async Task TiskStitku(int oid)
        {
            using var session = SupervisorCore.GetTSSession();
            try
            {
                PdfPrinterSettings ps = new PdfPrinterSettings();
                PrinterSettings printerSettings = ps.Settings;
                // The printer name comes from the document template's label printer and is read
                // before the labels are loaded.
                var tiskarna = await session.Query<Doklad>().Where(x => x.Oid == oid).Select(x => x.Sablona.TiskarnaStitku).FirstOrDefaultAsync();
                printerSettings.PrinterName = tiskarna;
                // Only packages with a LabelURL are printed; each one is downloaded and printed
                // separately, in the order returned.
                var odkazy = await session.Query<BalikobotPackage>().Where(x => x.Doklad.Oid == oid && x.LabelURL != null).Select(x => x.LabelURL).ToArrayAsync();
                foreach (string labelUrl in odkazy)
                {
                    using (var mergedProcessor = new PdfDocumentProcessor())
                    using (HttpClient client = new HttpClient())
                    using (MemoryStream pdfStream = new MemoryStream(await client.GetByteArrayAsync(labelUrl)))
                    {

                        mergedProcessor.LoadDocument(pdfStream);
                        mergedProcessor.Print(ps);

                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Sends the note to the carrier. A non-null result is an error text that is shown, and
        /// nothing else happens. On success, the package rows are reloaded, and all labels are
        /// merged into one PDF and printed once.
        /// </summary>
        public static async Task PredejDopravci(DodaciList dodak)
        {
            if (dodak != null)
            {
                string result = await DodaciList.OdeslatDoPrepravciAsync(dodak);

                if (result != null)
                {
                    SupervisorCore.ShowDialogMessage(result);
                    return;
                }

                // Reload discards the loaded package rows so values stored since, such as
                // LabelURL, are read again; change events are suspended while this happens.
                dodak.Balikobot.SuspendChangedEvents();
                dodak.Balikobot.Reload();
                dodak.Balikobot.ResumeChangedEvents();

                PdfPrinterSettings ps = new PdfPrinterSettings();
                // The printer is the template's label printer; without a template the name is set
                // to null.
                ps.Settings.PrinterName = dodak.Sablona?.TiskarnaStitku;
                if (dodak.Balikobot.Any(x => x.LabelURL != null))
                {
                    SupervisorCore.ShowWaitWindow("Probíhá tisk štítků");
                    try
                    {

                        // All labels are appended to one document and printed as one job. If one
                        // download fails, no label is printed, a short message is shown and the
                        // exception is logged.
                        using (var mergedProcessor = new PdfDocumentProcessor())
                        {
                            foreach (var lb in dodak.Balikobot.Where(x => x.LabelURL != null))
                            {

                                using (HttpClient client = new HttpClient())
                                using (MemoryStream pdfStream = new MemoryStream(await client.GetByteArrayAsync(lb.LabelURL)))
                                {

                                    mergedProcessor.AppendDocument(pdfStream);
                                }

                            }

                            mergedProcessor.Print(ps);
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowDialogMessage("Nepodařil se tisk štítků ...");
                        SupervisorCore.LogException(ex);
                    }
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// For the current accounting year, finds notes paid with an EET payment kind, a nonzero
        /// amount and no TrzbaEET, then validates and saves each in its own data space. The first
        /// failed save is logged and thrown again, so later notes are not processed.
        /// </summary>
        [GodFunction]
        public static void ZnovuVygenerovaniEETuProdejek()
        {
            int rok= UcetniRok.AktualniRok.Oid;

            using (Session session = SupervisorCore.GetSession())
            {
                // Keys are collected as ints first; a note with two matching payments is listed,
                // and saved, twice.
                List<int> pokladedl = session.Query<PlatbaProdejky>().Where(x => x.Doklad.Rada.UcetniRok.Oid == rok && x.Druh.JeEET && x.Doklad.TrzbaEET == null && x.Castka != 0).Select(x => x.Doklad.Oid).ToList();
                int azc = pokladedl.Count();
                foreach (int dlklic in pokladedl)
                {

                    // Each note gets a fresh DatovyProstor, so every save commits on its own and
                    // earlier saves stay when a later one fails.
                    using (DatovyProstor<DodaciList> dlChange = new DatovyProstor<DodaciList>())
                    {
                        dlChange.Session.GetObjectByKey<DodaciList>(dlklic).Validate();
                        if (!dlChange.Save(true))
                        {
                            SupervisorCore.LogException(dlChange.Exception);
                            throw dlChange.Exception;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a Windows-1250 semicolon file and skips its first line. For rows with an empty
        /// column 9, it stores column 1 as the shipment number on the note whose ThisString equals
        /// column 23, then saves and logs each row in Protokol.
        /// </summary>
        public static void ImportZasilekzPPL(string jmenoSouborCSV, ref string Protokol)
        {
            DatovyProstor dp = new DatovyProstor();
            try
            {
                if (Protokol == null)
                {
                    Protokol = "";
                }

                // Protokol is appended to and never reset, so several imports can share one log
                // text.
                Protokol = Protokol + $"Import zásilek z PPL{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}{Environment.NewLine}";
                try
                {
                    using (StreamReader sr = new StreamReader(jmenoSouborCSV, System.Text.Encoding.GetEncoding(1250)))
                    {
                        string radaR;
                        bool prvniradek = true;
                        string zak_reference = "";
                        string cislo_zasilky = "";
                        string prevzetsmlouvene = "";
                        Dictionary<string, string> nalezeneRadkyVeZdojovyxhsouboru = new Dictionary<string, string>();
                        while ((radaR = sr.ReadLine()) != null)
                        {
                            if (prvniradek)
                            {
                                //přeskočím
                                prvniradek = false;
                                continue;
                            }
                            string[] bunkyR = radaR.Split(new string[] { ";" }, StringSplitOptions.None);
                            // Each row needs at least 24 cells; a shorter row throws and ends the
                            // whole import in the catch below.
                            zak_reference = bunkyR[23];
                            cislo_zasilky = bunkyR[1];
                            string konecnyStavZasilky = bunkyR[0];
                            prevzetsmlouvene = bunkyR[9];
                            if (string.IsNullOrWhiteSpace(zak_reference))
                            {
                                Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nezadáno referenční číslo dokladu" + Environment.NewLine;
                                continue;
                            }
                            // Rows with any value in column 9 are skipped silently, without a
                            // protocol line.
                            if (string.IsNullOrEmpty(prevzetsmlouvene))
                            {
                                DodaciList dl = dp.Query<DodaciList>().Where(x => x.ThisString == zak_reference).FirstOrDefault();
                                if (dl == null)
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nenalezen doklad {zak_reference}" + Environment.NewLine;

                                    continue;
                                }

                                // The shipment notice is sent only when the number changes, so
                                // importing the same file again sends nothing new.
                                if (dl.CisloPrepravy != cislo_zasilky)
                                {
                                    dl.CisloPrepravy = cislo_zasilky;
                                    dl.OdesliOznameniOPreprave(true);
                                }

                                // Save runs for every matched row, even when nothing changed, so
                                // each such row gets an OK line.
                                if (dp.Save(true))
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - OK, doplněna k DL {zak_reference}" + Environment.NewLine;
                                }
                                else
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nepodařilo se doplnit k DL {zak_reference}{Environment.NewLine} {dp.Exception?.Message}" + Environment.NewLine;
                                }
                            }
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    // Any read error ends the import; rows saved before it stay saved, and the
                    // message is appended to Protokol.
                    Protokol = Protokol + $"Neočekávaná chyba při načtení: {ex.Message}" + Environment.NewLine;
                    return;
                }
            }
            finally
            {
                dp?.Dispose();
            }
        }

        /// <summary>
        /// Reads every line, keeps rows whose column 3 is 00, collects the first shipment per
        /// reference, and then stores the numbers on the notes whose ThisString equals the
        /// reference, sending a notice when a number changes.
        /// </summary>
        public static void ImportZasilekzPosta(string jmenoSouborCSV, ref string Protokol)
        {
            DatovyProstor dp = new DatovyProstor();
            try
            {
                if (Protokol == null)
                {
                    Protokol = "";
                }

                Protokol = Protokol + $"Import zásilek z České pošty{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}{Environment.NewLine}";
                try
                {
                    using (StreamReader sr = new StreamReader(jmenoSouborCSV, System.Text.Encoding.GetEncoding(1250)))
                    {
                        string radaR;
                        string zak_reference = "";
                        string cislo_zasilky = "";
                        Dictionary<string, string> zak_cislo_zasilky = new Dictionary<string, string>();
                        while ((radaR = sr.ReadLine()) != null)
                        {
                            string[] bunkyR = radaR.Split(new string[] { ";" }, StringSplitOptions.None);
                            // A kept row needs at least 37 cells; a shorter row throws and ends
                            // the import through the catch below.
                            if (bunkyR[3].Trim() != "00")
                            {
                                continue;
                            }
                            zak_reference = bunkyR[36];
                            cislo_zasilky = bunkyR[0];
                            string konecnyStavZasilky = bunkyR[0];
                            if (string.IsNullOrWhiteSpace(zak_reference))
                            {
                                Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nezadáno referenční číslo dokladu" + Environment.NewLine;
                                continue;
                            }
                            // A pair is kept only when neither its reference nor its shipment
                            // number has been seen; e.g. rows (A,1), (A,2), (B,1) keep only (A,1).
                            if (!zak_cislo_zasilky.Any(x => x.Key == zak_reference || x.Value == cislo_zasilky))
                            {
                                //přidám jen pokud je první výskyt
                                zak_cislo_zasilky.Add(zak_reference, cislo_zasilky);
                            }
                        }

                        // Shipments are applied in the order the dictionary yields them, and each
                        // one is saved separately so one failure does not undo the others.
                        foreach (KeyValuePair<string, string> cislaZasilek in zak_cislo_zasilky)
                        {
                            zak_reference = cislaZasilek.Key;
                            cislo_zasilky = cislaZasilek.Value;
                            if (!string.IsNullOrWhiteSpace(zak_reference))
                            {
                                DodaciList dl = dp.Query<DodaciList>().Where(x => x.ThisString == zak_reference).FirstOrDefault();
                                if (dl == null)
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nenalezen doklad {zak_reference}" + Environment.NewLine;

                                    continue;
                                }
                                if (dl.CisloPrepravy != cislo_zasilky)
                                {
                                    dl.CisloPrepravy = cislo_zasilky;
                                    dl.OdesliOznameniOPreprave(true);
                                }
                                if (dp.Save(true))
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - OK, doplněna k DL {zak_reference}" + Environment.NewLine;
                                }
                                else
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nepodařilo se doplnit k DL {zak_reference}{Environment.NewLine} {dp.Exception?.Message}" + Environment.NewLine;
                                }
                            }
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    Protokol = Protokol + $"Neočekávaná chyba při načtení: {ex.Message}" + Environment.NewLine;
                    return;
                }
            }
            finally
            {
                dp?.Dispose();
            }
        }

        /// <summary>
        /// Takes the reference from column 1 and the shipment number from column 12, both with
        /// quotes removed, and skips rows with 12 or fewer cells. Unlike the other imports, no
        /// shipment notice is sent when the number changes.
        /// </summary>
        public static void ImportZasilekzFOFR(string jmenoSouborCSV, ref string Protokol)
        {
            DatovyProstor dp = new DatovyProstor();
            try
            {
                if (Protokol == null)
                {
                    Protokol = "";
                }

                Protokol = Protokol + $"Import zásilek z FOFR {Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}{Environment.NewLine}";
                try
                {
                    using (StreamReader sr = new StreamReader(jmenoSouborCSV, System.Text.Encoding.GetEncoding(1250)))
                    {
                        string radaR;
                        string zak_reference = "";
                        string cislo_zasilky = "";
                        Dictionary<string, string> zak_cislo_zasilky = new Dictionary<string, string>();
                        bool hlavicka = false;
                        while ((radaR = sr.ReadLine()) != null)
                        {
                            if (hlavicka)
                            {
                                hlavicka = false;
                                continue;
                            }
                            string[] bunkyR = radaR.Split(new string[] { ";" }, StringSplitOptions.None);
                            if (bunkyR.Length <= 12)
                            {
                                continue;
                            }
                            zak_reference = bunkyR[1].Replace("\"", "");
                            cislo_zasilky = bunkyR[12].Replace("\"", "");
                            if (string.IsNullOrWhiteSpace(zak_reference))
                            {
                                Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nezadáno referenční číslo dokladu" + Environment.NewLine;
                                continue;
                            }
                            // The same first-occurrence rule as in the postal import: a repeated
                            // reference or a repeated shipment number is ignored.
                            if (!zak_cislo_zasilky.Any(x => x.Key == zak_reference || x.Value == cislo_zasilky))
                            {
                                //přidám jen pokud je první výskyt
                                zak_cislo_zasilky.Add(zak_reference, cislo_zasilky);
                            }
                        }
                        foreach (KeyValuePair<string, string> cislaZasilek in zak_cislo_zasilky)
                        {
                            zak_reference = cislaZasilek.Key;
                            cislo_zasilky = cislaZasilek.Value;
                            if (zak_reference != null)
                            {
                                DodaciList dl = dp.Query<DodaciList>().Where(x => x.ThisString == zak_reference).FirstOrDefault();

                                if (dl == null)
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nenalezen doklad {zak_reference}" + Environment.NewLine;
                                    continue;
                                }
                                if (dl.CisloPrepravy != cislo_zasilky)
                                {
                                    dl.CisloPrepravy = cislo_zasilky;
                                }
                                if (dp.Save(true))
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - OK, doplněna k DL {zak_reference}" + Environment.NewLine;
                                }
                                else
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nepodařilo se doplnit k DL {zak_reference}{Environment.NewLine} {dp.Exception?.Message}" + Environment.NewLine;
                                }
                            }
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    Protokol = Protokol + $"Neočekávaná chyba při načtení: {ex.Message}" + Environment.NewLine;
                    return;
                }
            }
            finally
            {
                dp?.Dispose();
            }
        }

        /// <summary>
        /// Keeps only rows whose column 11 contains a quote, takes the reference from it and the
        /// shipment number from column 9, and matches notes by their numeric Cislo rather than by
        /// ThisString.
        /// </summary>
        public static void ImportZasilekzGLS(string jmenoSouborCSV, ref string Protokol)
        {
            DatovyProstor dp = new DatovyProstor();
            try
            {
                if (Protokol == null)
                {
                    Protokol = "";
                }

                Protokol = Protokol + $"Import zásilek z GLS{Environment.NewLine}Zdrojový soubor: {jmenoSouborCSV}{Environment.NewLine}{Environment.NewLine}";
                try
                {
                    using (StreamReader sr = new StreamReader(jmenoSouborCSV, System.Text.Encoding.GetEncoding(1250)))
                    {
                        string radaR;
                        string zak_reference = "";
                        string cislo_zasilky = "";//cislo prepravy
                        Dictionary<string, string> zak_cislo_zasilky = new Dictionary<string, string>();
                        while ((radaR = sr.ReadLine()) != null)
                        {
                            string[] bunkyR = radaR.Split(new string[] { ";" }, StringSplitOptions.None);
                            if (bunkyR.Length <= 11 || !bunkyR[11].Contains("\""))
                            {
                                continue;
                            }
                            zak_reference = bunkyR[11].Replace("\"", "");
                            cislo_zasilky = bunkyR[9].Replace("\"", "");
                            if (string.IsNullOrWhiteSpace(zak_reference))
                            {
                                Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nezadáno referenční číslo dokladu" + Environment.NewLine;
                                continue;
                            }
                            if (!zak_cislo_zasilky.Any(x => x.Key == zak_reference || x.Value == cislo_zasilky))
                            {
                                //přidám jen pokud je první výskyt
                                zak_cislo_zasilky.Add(zak_reference, cislo_zasilky);

                            }
                        }
                        foreach (KeyValuePair<string, string> cislaZasilek in zak_cislo_zasilky)
                        {
                            zak_reference = cislaZasilek.Key;
                            cislo_zasilky = cislaZasilek.Value;
                            // References that are not all digits are skipped without a protocol
                            // line; e.g. "1234" matches Cislo 1234 while "DL1234" is ignored. A
                            // digit string beyond the int range throws and ends the import.
                            if (zak_reference.All(x => char.IsNumber(x)))
                            {
                                int cislo = Convert.ToInt32(zak_reference);
                                // Cislo alone decides the match; the first note with that number
                                // is taken, whatever its series or year.
                                DodaciList dl = dp.Query<DodaciList>().Where(x => x.Cislo == cislo).FirstOrDefault();

                                if (dl == null)
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nenalezen doklad {zak_reference}" + Environment.NewLine;

                                    continue;
                                }
                                if (dl.CisloPrepravy != cislo_zasilky)
                                {
                                    dl.CisloPrepravy = cislo_zasilky;
                                    dl.OdesliOznameniOPreprave(true);
                                }
                                if (dp.Save(true))
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - OK, doplněna k DL {zak_reference}" + Environment.NewLine;
                                }
                                else
                                {
                                    Protokol = Protokol + $"Zásilka číslo {cislo_zasilky} - CHYBA, nepodařilo se doplnit k DL {zak_reference}{Environment.NewLine} {dp.Exception?.Message}" + Environment.NewLine;
                                }
                            }

                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Protokol = Protokol + $"Neočekávaná chyba při načtení: {ex.Message}" + Environment.NewLine;
                    return;
                }
            }
            finally
            {
                dp?.Dispose();
            }


        }



        /// <summary>
        /// Returns the first warehouse whose Subjekt equals the given subject; the query runs in a
        /// session opened here, and that session is disposed when the method returns.
        /// </summary>
        public static Sklad GetSkladSubjekt(Subjekt subjekt)
        {
            using (Session s = SupervisorCore.GetSession())
            {
                return s.Query<Sklad>().Where(x => x.Subjekt == subjekt).FirstOrDefault();
            }
        }
    }
}
