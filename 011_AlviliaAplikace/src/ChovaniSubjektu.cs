/*
 * Supplies the behaviour for Subjekt data: action menus for the forms that show it, their click
 * handlers, and framework hooks called when a card loads, a value is clicked, a key is resolved or
 * a lookup is built. A one-off import reads a semicolon-separated file, creates or updates Firma
 * records in the "Obec" category with address and contacts, adds a linked Osoba at position
 * "starosta", and saves in batches. DejMenuAkci picks the items that fit the given form and wires
 * each to a handler. Every handler reads the focused or selected objects from the form of the
 * clicked item. The asynchronous handlers catch exceptions and show them themselves.
 */
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text.Json;
using System.Net.Http.Headers;
using DevExpress.Xpo;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The attribute binds this behaviour class to the Subjekt type, so its overrides apply to
    /// forms of Subjekt and its derived types.
    /// </summary>
    [AXProxy(typeof(Subjekt))]
    public class ChovaniSubjektu : ChovaniDatVAplikaci
    {
        [GodFunction]
        public static void ImportStarostuFendevan()
        {
            // One data space holds every object created or changed by the import, and the same
            // space is saved in batches and once more at the end.
            using (DatovyProstor prostor = new DatovyProstor<Firma>())
            {
                // The indexes are built once over the data already stored and are keyed the same
                // way the lookups below normalise their input: surnames lowercased and trimmed,
                // district names lowercased with spaces removed.
                Index<string, Firma> firmy = new Index<string, Firma>(prostor, x => x.Ico);
                Index<string, Osoba> osoby = new Index<string, Osoba>(prostor, x => x.Prijmeni?.ToLower().Trim());
                Index<string, Okres> okresy = new Index<string, Okres>(prostor, x => x.Nazev?.ToLower().Replace(" ", ""));

                // The first line is skipped as a header, and each remaining line is one record.
                string[] zaznamy = File.ReadAllLines("c:\\zrus\\obcefendevan1.csv").Skip(1).ToArray();

                Firma firma = null;
                Osoba starosta = null;

                // Each imported firm gets this category, and the link is added only when it is
                // missing.
                KategorieSubjektu kategorie = prostor.Query<KategorieSubjektu>().FirstOrDefault(x => x.Nazev == "Obec");

                int zpracovanych = 0;
                // Holds the ICO exactly as read from the file, before any padding, so a repeated
                // value is imported only once. "12345" and "00012345" still count as two different
                // entries.
                SortedSet<string> ico = new SortedSet<string>();

                foreach (var zaznam in zaznamy)
                {
                    // Fields are taken by fixed column position; a line with fewer than 14 fields
                    // fails at the polozky[13] read.
                    string[] polozky = zaznam.Split(';');

                    string ICO = polozky[13];
                    if (ico.Contains(ICO))
                    {
                        continue;
                    }
                    ico.Add(ICO);

                    zpracovanych++;

                    string okres = polozky[1];
                    string datovka = polozky[12];
                    string telefon1 = polozky[8];
                    string telefon2 = polozky[9];
                    string email = polozky[11];
                    string obec = polozky[7];
                    string psc = polozky[6];
                    string ulice = polozky[4];
                    string cpco = polozky[5];
                    // The name column is split on spaces and commas with empty parts dropped. "A,
                    // B C" gives three parts: surname A, first name B, title C. "A B" gives
                    // surname A and first name B. A single part "A" is used as both surname and
                    // first name. An empty column leaves the surname null, so no person is
                    // created.
                    string[] jmena = polozky[3].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    string prijmeni = jmena.FirstOrDefault();
                    string jmeno = jmena.LastOrDefault();
                    string titul = null;
                    if (jmena.Length == 3)
                    {
                        jmeno = jmena[1];
                        titul = jmena[2];
                    }
                    string nazev = polozky[0];

                    // Looks up a firm by the ICO as written in the file, before any padding below.
                    firma = firmy.Find(ICO)?.FirstOrDefault();
                    // A short ICO is left-padded with zeros to eight digits, for example "12345"
                    // becomes "00012345", and the firm is looked up again under the padded value.
                    if (ICO.Length < 8)
                    {
                        //uprostřed ico chybí nula
                        //není to některé ico jiného subjektu
                        //mohl existovat bez starosty v tomto importu
                        Firma firma2 = firma;
                        ICO = ICO.PadLeft(8, '0');
                        firma = firmy.Find(ICO)?.FirstOrDefault();
                        if (firma != null)
                        {
                            // Both the unpadded and the padded ICO matched, and they are different
                            // firms. The unpadded one is deleted together with the persons linked
                            // under it, and the padded one is kept.
                            if (firma2 != null && firma != firma2)
                            {
                                foreach (VazbaOsoby ov in firma2.Podsubjekty.Where(x => x.Podsubjekt is Osoba).ToList())
                                {
                                    ov.Podsubjekt.Delete();
                                }
                                firma2.Delete();
                            }
                        }
                        else if (firma2 != null)
                        {
                            // Only the unpadded ICO matched, so that firm is reused and its ICO is
                            // rewritten to the padded form.
                            firma = firma2;
                            firma.Ico = ICO;
                        }
                    }

                    if (firma == null)
                    {
                        firma = new Firma(prostor) { Ico = ICO };
                    }
                    // The category check compares by Oid, so running the import again does not add
                    // a second link to "Obec".
                    if (!firma.Kategorie.Any(x => x.Kategorie?.Oid == kategorie.Oid))
                    {
                        firma.Kategorie.Add(new VazbaSubjektKategorie(prostor) { Kategorie = kategorie });
                    }

                    {
                        // The name, data box, address and position are overwritten on every run,
                        // while phones and e-mail below are filled only when empty.
                        firma.Nazev = "Obec " + nazev;
                        firma.DatovaSchranka = datovka;
                        // The address is created through the default link when the firm has none.
                        // The next check tests it again before writing into it.
                        if (firma.Sidlo == null) { firma.VychoziVazba.CreateIfNull(nameof(Subjekt.Sidlo)); }
                        if (firma.Sidlo != null) //nový nebo existující z RZP
                        {
                            // When the street is blank, the town name is used in its place. Street
                            // "" in town "X" with number "12" gives "X 12", and a lone number is
                            // trimmed of the leading space.
                            firma.Sidlo.Ulice = ((string.IsNullOrWhiteSpace(ulice) ? obec : ulice) + " " + cpco).Trim();
                            firma.Sidlo.PSC = psc;
                            firma.Sidlo.Obec = obec;
                            // The district is set only when missing, and its name is normalised
                            // the same way as the okresy index key.
                            if (firma.Sidlo.Okres == null && okres != null)
                            {
                                firma.Sidlo.Okres = okresy.Find(okres.ToLower().Replace(" ", ""))?.FirstOrDefault();
                            }
                        }

                        // Each contact is created on the default link when needed, and the value
                        // from the file is written only when the stored number or address is
                        // blank, so existing contacts are never replaced.
                        if (!string.IsNullOrWhiteSpace(telefon1))
                        {
                            firma.VychoziVazba.CreateIfNull(nameof(VazbaOsoby.Telefon1));
                            if (string.IsNullOrWhiteSpace(firma.VychoziVazba.Telefon1?.Cislo))
                            {
                                firma.VychoziVazba.Telefon1.Cislo = telefon1;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(telefon2))
                        {
                            firma.VychoziVazba.CreateIfNull(nameof(VazbaOsoby.Telefon2));
                            if (string.IsNullOrWhiteSpace(firma.VychoziVazba.Telefon2?.Cislo))
                            {
                                firma.VychoziVazba.Telefon2.Cislo = telefon2;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(email))
                        {
                            firma.VychoziVazba.CreateIfNull(nameof(VazbaOsoby.Email));
                            if (string.IsNullOrWhiteSpace(firma.VychoziVazba.Email?.Email))
                            {
                                firma.VychoziVazba.Email.Email = email;
                            }
                        }
                    }

                    starosta = null;
                    if (!string.IsNullOrWhiteSpace(prijmeni))
                    {
                        // A firm created in this run has no stored persons yet, so the search runs
                        // only for existing firms. It matches on the normalised surname, the same
                        // firm Oid and the position "starosta" on the person's default link.
                        if (!((AXPersistentBase)firma).IsNew)
                        {
                            starosta = osoby.Find(prijmeni?.ToLower().Trim())?.FirstOrDefault(x => x.Firma?.Oid == firma.Oid && x.VychoziVazba?.Pozice == "starosta");
                        }

                        if (starosta == null)
                        {
                            // A new person is attached to the firm through Firma. First name and
                            // title are then refreshed for both new and found persons.
                            starosta = new Osoba(prostor);
                            starosta.Prijmeni = prijmeni?.Trim();
                            starosta.Firma = firma;
                        }
                        starosta.Jmeno = jmeno;
                        starosta.Titul = titul;
                        if (starosta.VychoziVazba != null)
                        {
                            starosta.VychoziVazba.Pozice = "starosta";
                        }
                    }

                    // Once more than 1000 objects are waiting, they are saved, which keeps each
                    // save bounded; a failed batch stops the import by rethrowing the data space
                    // exception.
                    if (prostor.NumberOfObjectsToCommit > 1000)
                    {
                        if (!prostor.Save())
                        {
                            throw prostor.Exception;
                        }
                    }
                }

                // The final save writes whatever is left after the last batch, and a failure is
                // logged before it is rethrown.
                if (!prostor.Save())
                {
                    SupervisorCore.LogException(prostor.Exception);
                    throw prostor.Exception;
                }
            }
        }

        /// <summary>
        /// Copies discounts and net prices from a subject chosen in a dialog into the subject
        /// focused on the card. It runs only when the sender is a menu item on a FormKarta whose
        /// focused object is a Subjekt.
        /// </summary>
        private void TlacitkoNactiSlevy_Clicked(object sender, EventArgs e)
        {
            AXMenuItem m = sender as AXMenuItem;
            if (m != null)
            {
                FormKarta fk = m.Form as FormKarta;
                if (fk != null)
                {
                    Subjekt subjekt = fk.FocusedDataObject as Subjekt;
                    if (subjekt != null)
                    {
                        // Change events on both collections are suspended while items are added
                        // and changed, and resumed after the dialog closes whatever its result.
                        subjekt.Nettoceny.SuspendChangedEvents();
                        subjekt.Slevy.SuspendChangedEvents();
                        using (DialogNacteniCenASlev d = new DialogNacteniCenASlev() { IsNested = true })
                        {
                            if (d.ShowDialog() == SupervisorCore.AXDialogResultEnum.OK)
                            {
                                if (d.SubjektOid is int oid)
                                {
                                    // The chosen subject is loaded into the card's own session, so
                                    // new items and copied values belong to the same unit of work
                                    // as the edited subject.
                                    Subjekt subjektNovy = fk.DataSpace.Session.GetObjectByKey<Subjekt>(oid);
                                    if (subjektNovy != null)
                                    {
                                        bool prepsat = false;
                                        // The user is asked only when the target already has a
                                        // non-Fake discount or any net price. If they answer no,
                                        // existing entries keep their values.
                                        if (subjekt.Slevy.Any(x => !x.Fake) || subjekt.Nettoceny.Any())
                                        {
                                            prepsat = SupervisorCore.ShowDialogMessage("Na subjektu existují již zadané slevy nebo ceny. Přepsat?", null, SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes;
                                        }
                                        foreach (SlevaProSubjekt sNovy in subjektNovy.Slevy.Where(x => !x.Fake && x.SkupinaSlevy != null))
                                        {
                                            bool prepsatAktualni = prepsat;
                                            // A discount is matched by its discount group Oid. A
                                            // group missing on the target gets a new entry that is
                                            // always filled, whatever was answered to the
                                            // overwrite question. Source entries that are Fake or
                                            // have no group are skipped.
                                            SlevaProSubjekt aktualniSleva = subjekt.Slevy.FirstOrDefault(x => x.SkupinaSlevy?.Oid == sNovy.SkupinaSlevy.Oid);
                                            if (aktualniSleva == null)
                                            {
                                                prepsatAktualni = true;
                                                aktualniSleva = new SlevaProSubjekt(subjekt.Session) { Subjekt = subjekt, SkupinaSlevy = sNovy.SkupinaSlevy };
                                            }
                                            if (prepsatAktualni)
                                            {
                                                aktualniSleva.Sleva = sNovy.Sleva;
                                                aktualniSleva.Sleva1 = sNovy.Sleva1;
                                            }
                                        }
                                        foreach (NettocenaProSubjekt sNovy in subjektNovy.Nettoceny.Where(x => x.Produkt != null))
                                        {
                                            bool prepsatAktualni = prepsat;
                                            // Net prices are matched by product Oid in the same
                                            // way. A missing product gets a new entry with the
                                            // source price, and source rows without a product are
                                            // skipped.
                                            NettocenaProSubjekt aktualniSleva = subjekt.Nettoceny.FirstOrDefault(x => x.Produkt?.Oid == sNovy.Produkt.Oid);
                                            if (aktualniSleva == null)
                                            {
                                                prepsatAktualni = true;
                                                aktualniSleva = new NettocenaProSubjekt(subjekt.Session) { Subjekt = subjekt, Produkt = sNovy.Produkt };
                                            }
                                            if (prepsatAktualni)
                                            {
                                                aktualniSleva.Cena = sNovy.Cena;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        subjekt.Nettoceny.ResumeChangedEvents();
                        subjekt.Slevy.ResumeChangedEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the action menu for a control by adding subject-specific items to the base list,
        /// each under its own condition. The GDPR submenu is always appended and gets its items
        /// depending on the form task.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);
            FormData f = proPrvek.Form as FormData;
            // E-shop synchronisation is offered only on data forms whose data type is exactly
            // Firma.
            if (f != null && f.DataType == typeof(Firma))
            {
                var eshopItem = new AXMenuItem(proPrvek.Form, null) { Caption = "Synchronizace s eshopem" };
                eshopItem.Clicked +=Eshop_Clicked;
                eshopItem.Enabled = true;
                eshopItem.BeginGroup = true;
                eshopItem.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
                eshopItem.ImageName = "Publish";
                eshopItem.ShowMode = AXMenuItem.MenuShowModeEnum.Ribbon;
                menu.Add(eshopItem);
            }
            if (proPrvek.Form is FormEditovatelneData)
            {
                var nacisliceny = new AXMenuItem(proPrvek.Form, null) { Caption = "Načíst slevy a ceny" };
                nacisliceny.ImageName = "Download";
                nacisliceny.ImageVisibility = AXControl.AXImageVisibilityEnum.JenzKlasickeho;
                nacisliceny.Enabled = true;
                nacisliceny.Clicked += TlacitkoNactiSlevy_Clicked;
                menu.Add(nacisliceny);
            }

            AXMenu menuGdpr = new AXMenu(proPrvek.Form, null) { Caption = "GDPR", BeginGroup = true, ImageName = "EU", Enabled = true };
            // The listing, export and Saldo items depend on the control, not its form, being able
            // to provide a focused object.
            if (proPrvek is IAXFocusedDataProvider)
            {
                AXMenuItem vypisGdpr = new AXMenuItem(proPrvek.Form, null) { Caption = "Výpis osobních údajů" };
                vypisGdpr.Clicked += Gdpr_vypis_Clicked;
                vypisGdpr.Enabled = true;
                vypisGdpr.ImageVisibility = AXControl.AXImageVisibilityEnum.JenKomplexnim;
                vypisGdpr.ShowMode = AXMenuItem.MenuShowModeEnum.Ribbon;

                AXMenuItem exportGdpr = new AXMenuItem(proPrvek.Form, null) { Caption = "Export osobních údajů" };
                exportGdpr.Enabled = true;
                exportGdpr.Clicked += Gdpr_export_Clicked;
                exportGdpr.ImageVisibility = AXControl.AXImageVisibilityEnum.JenKomplexnim;
                exportGdpr.ShowMode = AXMenuItem.MenuShowModeEnum.Ribbon;

                menuGdpr.Items.Add(vypisGdpr);
                menuGdpr.Items.Add(exportGdpr);

                var saldo = new AXMenuItem(proPrvek.Form, null) { Caption = "Saldo" };
                saldo.ImageName = "Pivot";
                saldo.ImageVisibility = AXControl.AXImageVisibilityEnum.JenzKlasickeho;
                saldo.Enabled = true;
                saldo.Clicked += ZobrazitSaldoSubjektu_Clicked;
                menu.Add(saldo);
            }
            {
                // Anonymisation is offered only on detail tasks of persons and firms, while
                // filling processing purposes is also offered on their collection tasks.
                if (proPrvek.Form.Task is OsobaDetailFormTask || proPrvek.Form.Task is FirmaDetailFormTask)
                {
                    AXMenuItem smazat = new AXMenuItem(proPrvek.Form, null) { Caption = "Anonymizovat osobní údaje" };
                    smazat.Clicked += Gdpr_vymaz_Clicked;
                    smazat.Enabled = true;
                    smazat.ImageVisibility = AXControl.AXImageVisibilityEnum.JenKomplexnim;
                    smazat.ShowMode = AXMenuItem.MenuShowModeEnum.Ribbon;
                    menuGdpr.Items.Add(smazat);
                }
                if (proPrvek.Form.Task is OsobaCollectionFormTask || proPrvek.Form.Task is FirmaCollectionFormTask || proPrvek.Form.Task is OsobaDetailFormTask || proPrvek.Form.Task is FirmaDetailFormTask)
                {
                    AXMenuItem doplnitucelyzpracovani = new AXMenuItem(proPrvek.Form, null) { Caption = "Doplnit účely zpracování dle dokladů" };
                    doplnitucelyzpracovani.Clicked += DoplnitUcelZpracovaniZDokladu_Clicked;
                    doplnitucelyzpracovani.Enabled = true;
                    doplnitucelyzpracovani.BeginGroup = true;
                    doplnitucelyzpracovani.ShowMode = AXMenuItem.MenuShowModeEnum.Ribbon;
                    menuGdpr.Items.Add(doplnitucelyzpracovani);
                }
            }
            menu.Add(menuGdpr);
            PridejSlouceniDoMenu(menu, proPrvek);

            // Each call opens a session to look for a Servant-type e-shop with an export URL. The
            // button appears only when such a URL exists, and the URL is handed to the handler
            // through Tag.
            if (proPrvek.Form is IAXFocusedDataProvider)
            {
                using (Session ses = SupervisorCore.GetSession())
                {
                    string urlServanta = ses.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (urlServanta != null)
                    {
                        AXMenuButton exportFakProServanta = new AXMenuButton(proPrvek.Form, "vystavfakturu");
                        exportFakProServanta.Caption = "Servant";
                        exportFakProServanta.Enabled = true;
                        exportFakProServanta.BeginGroup = true;
                        exportFakProServanta.ImageName = "outlook%20inspired/sales";
                        exportFakProServanta.Tag = urlServanta;
                        exportFakProServanta.Clicked += OdeslatDoServantu_Clicked;
                        menu.Add(exportFakProServanta);
                    }
                }
            }
            return menu;
        }

        /// <summary>
        /// Logs in to the server whose URL arrived in the menu item's Tag, then asks it to import
        /// partners and shows the server's reply text. It needs a focused object with a positive
        /// integer key before it does anything.
        /// </summary>
        private async void OdeslatDoServantu_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem m)
                {
                    if (m.Form is IAXFocusedDataProvider prov)
                    {
                        if (prov.FocusedDataObject?.Key is int oid && oid > 0)
                        {
                            string servantUrl = m.Tag.ToString();

                            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(servantUrl) })
                            {
                                SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Servant ...");

                                // The login body carries the signed-in user's name and password as
                                // JSON. The reply is read without regard to property-name case,
                                // and the call continues only when it contains a JWT.
                                var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(new userDto() { UserName = Uzivatel.PrihlasenehyUzivatel.Name, Password = Uzivatel.PrihlasenehyUzivatel.Password }));
                                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                                var response = await client.PostAsync("api/login", content);
                                // Any non-success status throws here, so the catch below shows the
                                // error instead of a reply.
                                response.EnsureSuccessStatusCode();
                                var odpoved = System.Text.Json.JsonSerializer.Deserialize<userDetailDto>(await response.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                                if (odpoved?.JwtToken != null)
                                {
                                    // The token is sent as a Bearer header on the following call
                                    // made with the same client.
                                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", odpoved?.JwtToken);

                                    var result = await client.GetAsync("api/servant/ImportPartners" );
                                    result.EnsureSuccessStatusCode();
                                    SupervisorCore.ShowDialogMessage(await result.Content.ReadAsStringAsync());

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
                // The wait window is hidden in finally, so it closes on success, on failure and
                // when the handler returns early.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Only Fastcentrik-type e-shops receive an export of the subject's prices; for any other
        /// type, or a null e-shop, nothing happens.
        /// </summary>
        private async Task ExportCenSubjektuNaEshop(Eshop eshop, int prosubjekt)
        {
            if (eshop?.Typ == EshopyEnum.Fastcentrik)
            {
                await KomunikaceSFastcentrikemV2.ExportDoFastCentrinkuProSubjektAsync(prosubjekt, eshop);
            }
        }

        /// <summary>
        /// For each subject key, every e-shop marked Exportovat is exported in turn, each call
        /// awaited before the next. The e-shop query runs again for each subject, and an empty
        /// array does nothing.
        /// </summary>
        public virtual async Task SynchronizaceSEshopem(int[] prosubjekty)
        {
            using (Session ses = SupervisorCore.GetSession())
            { 
                foreach (int prosubjekt in prosubjekty)
                {
                    foreach (Eshop eshop in ses.Query<Eshop>().Where(x => x.Exportovat))
                    {
                        await ExportCenSubjektuNaEshop(eshop, prosubjekt);
                    }
                }
            }
        }
        /// <summary>
        /// Collects the keys of the selected objects whose data type derives from Subjekt and
        /// starts the synchronisation only when at least one was found. IsSubclassOf leaves out
        /// rows whose type is Subjekt itself.
        /// </summary>
        private async void Eshop_Clicked(object sender, EventArgs e)
        {
            List<int> zaznamy = new List<int>();
            if (((sender as AXMenuItem)?.Form as FormData) is IAXDataSelectionProvider f)
            {
                foreach (IAXDataDescription d in f.SelectedDataObjects)
                {
                    if (d != null)
                    {
                        if (d.DataType.IsSubclassOf(typeof(Subjekt)))
                        {
                            zaznamy.Add((int)d.Key);
                        }
                    }
                }
            }
            if (zaznamy.Any())
            {
                try
                {
                    await this.SynchronizaceSEshopem(zaznamy.ToArray());
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
        }

        private async void ZobrazitSaldoSubjektu_Clicked(object sender, EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form as FormData) is FormData f)
            {
                // The focused row is resolved into the form's data space. The report is started
                // with the subject's default e-mail as the recipient parameter, and the resulting
                // form is then narrowed to this subject's Oid and shown.
                Subjekt subjekt = f.FocusedDataObject?.GetDataObject(f.DataSpace) as Subjekt;
                if (subjekt != null)
                {
                    FormSestavaSaldoOperativni s = (await (new SestavaSaldoOperativni()).RunEx(new NamedParameter() { Name = "prijemciEmailu", Value = subjekt.VychoziEmail?.Email })) as FormSestavaSaldoOperativni;
                    s?.NastavSubjekt(subjekt?.Oid);
                    s?.Show();
                }
            }
        }

        /// <summary>
        /// Opens the export dialog for the focused subject together with the keys of all selected
        /// rows.
        /// </summary>
        private void Gdpr_export_Clicked(object sender, EventArgs e)
        {
            DialogExportOsobnichUdaju popup = new DialogExportOsobnichUdaju() { IsNested = true };
            popup.ShowOKButton = false;
            // Run is called before the focused object is resolved, because the object is loaded
            // into the popup's DataSpace.
            popup.Run();

            Subjekt ps = ((((sender as AXMenuItem)?.Form as FormData)?.FocusedDataObject).GetDataObject(popup.DataSpace) as Subjekt);
            popup.listOid = (((sender as AXMenuItem)?.Form as FormData)?.SelectedDataObjects.Select(x => (int)x.Key).ToList());
            popup.subjekt = ps;
            popup.Show();

        }
        private void Gdpr_vypis_Clicked(object sender, EventArgs e)
        {
            // Shows a print preview of the focused object using the named report template.
            ChovaniAplikace.UkazNahledTisku(((sender as AXMenuItem)?.Form as FormData)?.FocusedDataObject,  "gdpr01");
        }

        /// <summary>
        /// Returns the replacement used to blank a personal value: a non-blank string becomes
        /// "xxxxx", an int becomes 0 and a DateTime becomes DateTime.MinValue. A blank string or
        /// any other value of type T is returned unchanged. A null or a value not of type T gives
        /// default(T).
        /// </summary>
        private T CimPrepsatUdajeGDPR<T>(object udaj)
        {
            string gdpr = "xxxxx";
            int intGpdr = 0;
            DateTime dateGpdr = DateTime.MinValue;
            if (udaj is T)
            {
                if (udaj is string && !string.IsNullOrWhiteSpace((string)udaj))
                {
                    udaj = gdpr;
                }
                else if (udaj is int)
                {
                    udaj = intGpdr;
                }
                else if (udaj is DateTime)
                {
                    udaj = dateGpdr;
                }
                return (T)udaj;
            }
            return default(T);
        }

        /// <summary>
        /// Anonymisation is allowed only for a stored subject in an editable data space; in any
        /// other case the user gets a message and nothing changes.
        /// </summary>
        private void Gdpr_vymaz_Clicked(object sender, EventArgs e)
        {
            IAXDataDescription ss = ((sender as AXMenuItem)?.Form as FormData)?.FocusedDataObject;
            if (ss is Subjekt)
            {
                Subjekt objekt = (Subjekt)ss;

                if (objekt.DatovyProstor.Editable && !((AXPersistentBase)objekt).IsNew)
                {
                    DialogAnonymizaceUdaju popup = new DialogAnonymizaceUdaju() { ShowOKButton = false };
                    {
                        // The dialog is run first, then given the selected keys and the focused
                        // subject, and finally shown modally.
                        popup.Run();
                        popup.listOid = (((sender as AXMenuItem)?.Form as FormData)?.SelectedDataObjects.Select(x => (int)x.Key).ToList());

                        popup.Subjekt = objekt;
                        popup.ShowDialog();
                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Lze pouze v režimu opravy");
                }
            }
        }
        /// <summary>
        /// Prepares the dialog that fills in processing purposes from documents, choosing which
        /// subjects it covers based on the form task.
        /// </summary>
        private void DoplnitUcelZpracovaniZDokladu_Clicked(object sender, EventArgs e)
        {
            FormData f = (FormData)((sender as AXMenuItem)?.Form);

            DialogDoplneniUceluZpracovaniUdaju popup = new DialogDoplneniUceluZpracovaniUdaju() { IsNested = true, ShowOKButton = false };
            {
                popup.Run();
                // On firm or person collection forms it covers every stored record with the GDPR
                // flag, whatever is selected. On other forms only the selected rows are taken.
                if (f?.Task is FirmaCollectionFormTask)
                {
                    popup.listOid = popup.DataSpace.Query<Firma>().Where(x => (x.GDPR)).Select(y => y.Oid).ToList();
                }
                else if (f?.Task is OsobaCollectionFormTask)
                {
                   popup.listOid = popup.DataSpace.Query<Osoba>().Where(x => (x.GDPR)).Select(y => y.Oid).ToList();
                }
                else
                {
                    ICollection<IAXDataDescription> dd = ((sender as AXMenuItem)?.Form as FormData)?.SelectedDataObjects;
                    popup.listOid = dd.Select(x => (int)x.Key).ToList();
                }
                // The dialog receives the number of subjects it will process, taken from the list
                // just built.
                popup.PocetVybarnychSubjektu = popup != null ? popup.listOid.Count : 0;
                popup.Show();
            }
        }


        /// <summary>
        /// Categorisation of subjects uses KategorieSubjektu as the categories and
        /// VazbaSubjektKategorie as the link between a subject and a category.
        /// </summary>
        public override AXCategorizationInfo DejKategorizaci(IAXInteractive forControl, string nazev)
        {
            return new AXKategorizaceInfoAdv<KategorieSubjektu, VazbaSubjektKategorie, Subjekt>(forControl);
        }

        /// <summary>
        /// Handles a click on a value by the member path it was shown under. The first matching
        /// branch handles it and returns, so the base handler runs only for paths that match none
        /// of them.
        /// </summary>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // Matching uses substrings and runs in this order, so a path containing both "Email"
            // and "Sidlo" is treated as e-mail.
            if (jakodClen.Contains("Email"))
            {
                if (data is string)
                {
                    SupervisorCore.SendEmail((string)data);
                }
                return; //další zpracování není potřeba
            }

            if (jakodClen.Contains("Web"))
            {
                if (data is string)
                {
                    SupervisorCore.OpenUrl((string)data);
                }
                return; //další zpracování není potřeba
            }

            if (jakodClen.Contains("XMLFeed"))
            {
                if (data is string)
                {
                    SupervisorCore.OpenUrl((string)data);
                }
                return; //další zpracování není potřeba
            }

            // Address values open a web map only when clicked in a grid column with row data. A
            // path with "Obec" maps just the town, and any other address path maps the full
            // address text.
            if (dat != null && jakodClen.Contains("Sidlo") && zPrvku is AXColumnBase)
            {
                if (data is string)
                {
                    if (jakodClen.Contains("Obec"))
                    {
                        SupervisorCore.OpenOnWebMap(dat.GetValue<string>("Sidlo.Obec"));
                    }
                    else
                    {
                        SupervisorCore.OpenOnWebMap(dat.GetValue<string>("Sidlo.ThisString"));
                    }
                }
                return;
            }

            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }

        /// <summary>
        /// A generic Subjekt list offers Firma, Pobocka and Osoba as the types a user can create;
        /// derived-type forms use the base list.
        /// </summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            if (this.DataType == typeof(Subjekt))
            {
                return new List<Type> { typeof(Firma), typeof(Pobocka), typeof(Osoba) };
            }
            return base.DejTypyDatZalozitelnych(zPrvku);

        }

        /// <summary>
        /// For a VazbaOsoby link, returns the key of the end whose type matches this behaviour's
        /// data type. The parent end is checked first. For example, with Osoba as the data type and
        /// a link from a firm to a person, the person's Oid is returned. When neither end matches,
        /// the base result is used.
        /// </summary>
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            if (data is AXGUID)
            {
                data = ((AXGUID)data).DejDatovyObjekt();
            }

            if (data.DataType == typeof(VazbaOsoby))
            {
                using (Session ses = SupervisorCore.GetSession())
                {
                    // Links missing either end are filtered out in the query, so a null result
                    // means there is nothing to resolve here.
                    var l = ses.Query<VazbaOsoby>().Where(x => x.Oid == (int)data.Key && x.Nadsubjekt != null && x.Podsubjekt != null).Select(x => new
                    {
                        nadTyp = x.Nadsubjekt.GUID.DataInfo.Oid,
                        nadKlic = x.Nadsubjekt.Oid,
                        podTyp = x.Podsubjekt.GUID.DataInfo.Oid,
                        podKlic = x.Podsubjekt.Oid
                    }).FirstOrDefault();

                    if (l != null)
                    {
                        int klicTypu = SupervisorKlasikCore.DejKlicDataInfa(this.DataType);
                        if (l.nadTyp == klicTypu)
                        {
                            return l.nadKlic;
                        }
                        if (l.podTyp == klicTypu)
                        {
                            return l.podKlic;
                        }
                    }
                }
            }
            return base.DejKlicObjektu(data);
        }
        /// <summary>
        /// After a card loads a new subject in create mode, this presets its Firma and Pobocka from
        /// the context it was opened from.
        /// </summary>
        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            FormKarta fk = doFormu as FormKarta;
            // V kartě subjektu je zobrazován seznam vazeb (bez ohledu na sponzora) - pokud je akce z této kategorie a újme se tedy týká subjektu (ne vazby), nastavím do subjektu vazby v nové vazbě pobočku/firmu

            if (fk != null && fk.StavEditace == TypPraceSDatyEnum.Zalozeni && fk.FocusedDataObject is Subjekt)
            {
                Subjekt subjekt = (Subjekt)fk.FocusedDataObject;

                if (zDat != null)
                {
                    IAXDataDescription z2 = zDat;

                    // When the creating control's focused row is a VazbaOsoby link, that link
                    // takes priority over zDat as the source.
                    if (vInterakci.Creator is IAXFocusedDataProvider)
                    {
                        IAXDataDescription _z2 = ((IAXFocusedDataProvider)vInterakci.Creator).FocusedDataObject;
                        if (_z2?.DataType == typeof(VazbaOsoby))
                        {
                            z2 = _z2;
                        }
                    }
                    if (z2 != null)
                    {
                        if (z2 is AXGUID)
                        {
                            z2 = ((AXGUID)z2).DejDatovyObjekt();
                        }

                        if (z2.DataType == typeof(VazbaOsoby))
                        {
                            var l = subjekt.Session.Query<VazbaOsoby>().Where(x => x.Oid == (int)z2.Key).Select(x => new
                            {
                                oid = x.Podsubjekt == null ? 0 : x.Podsubjekt.Oid,
                                type = x.Podsubjekt == null ? null : x.Podsubjekt.DataInfo.XPObjectType.TypeName,
                                firma = x.FirmaOid,
                                pobocka = x.PobockaOid
                            }).FirstOrDefault();

                            if (l != null && l.oid > 0)
                            {
                                // The type of the link's lower end decides which field it fills.
                                // The link's own firm and branch keys then fill whichever field is
                                // still empty, a zero key meaning none.
                                if (l.type == typeof(Pobocka).FullName)
                                {
                                    subjekt.Pobocka = subjekt.Session.GetObjectByKey<Pobocka>(l.oid);
                                }
                                else if (l.type == typeof(Firma).FullName)
                                {
                                    subjekt.Firma = subjekt.Session.GetObjectByKey<Firma>(l.oid);
                                }
                                if (subjekt.Pobocka == null && l.pobocka != 0)
                                {
                                    subjekt.Pobocka = subjekt.Session.GetObjectByKey<Pobocka>(l.pobocka);
                                }
                                if (subjekt.Firma == null && l.firma != 0)
                                {
                                    subjekt.Firma = subjekt.Session.GetObjectByKey<Firma>(l.firma);
                                }
                            }
                        }

                        // When the source is a subject itself, a Pobocka fills the branch and a
                        // Firma fills the firm.
                        if (z2 is Subjekt)
                        {
                            Subjekt _subjekt = (Subjekt)z2;
                            if (_subjekt is Pobocka)
                            {
                                subjekt.Pobocka = (Pobocka)_subjekt;
                            }
                            if (_subjekt is Firma)
                            {
                                subjekt.Firma = (Firma)_subjekt;
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Subjects take part in linking when the source is a VazbaOsoby link or any type
        /// assignable to Subjekt, Subjekt included.
        /// </summary>
        public override bool DefinujeVazbu(Type zDatTypu, AXInteraction vInterakci)
        {
            return zDatTypu == typeof(VazbaOsoby) || typeof(Subjekt).IsAssignableFrom(zDatTypu);
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // The lookup for our own bank account is limited to accounts of the licence-owner firm
            // before the base settings are applied.
            if (jakoClen == nameof(Subjekt.BankovniUcetNas))
            {
                info.Criteria = new DevExpress.Data.Filtering.BinaryOperator($"Subjekt.{nameof(DatovyObjekt.Oid)}", SupervisorKlasikCore.FirmaMajiteleLicence?.Oid, DevExpress.Data.Filtering.BinaryOperatorType.Equal);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }        
    }
}
