/*
 * Supplies the Zakazka-specific behaviour that the application framework calls into: drill-down
 * clicks on email and address values, the serialization name, categorization, the parent of new
 * records, keys of related rows, lookup filters, named filters on book forms, and the action menu.
 * DejMenuAkci builds the menu buttons and stores the focused key and the target series in each
 * button's Tag and Data, and the click handlers read those values back, work on the data and
 * reload the form. Two pieces of static state are shared by every instance: the per-type cache of
 * number series, which is emptied when the user's current year changes, and a lazily built
 * dictionary of order states. Invoicing collects the focused order plus its direct children. It
 * then queries uninvoiced delivery notes and work items for those orders and passes their oid
 * queries to the issued-invoice form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using Alvilia.Aplikace.Zakazky.Ulohy;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declared as the proxy for Zakazka. The overrides below also receive descriptions of related
    /// types such as Aktivita and RadekZapujcky, which DejKlicObjektu handles.
    /// </summary>
    [AXProxy(typeof(Zakazka))]
    public class ChovaniZakazky : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Backing store for StavyDict, filled on first access from every StavZakazky row. Nothing
        /// here clears it, so states added or recoloured after that first read are not reflected
        /// while the process runs.
        /// </summary>
        private static Dictionary<int, Tuple<string, System.Drawing.Image>> _KategorieDict;

        /// <summary>
        /// Cache used by dejrady: per document type, the (oid, series code, series name) triples.
        /// It is static and public, so all instances share it. It is emptied whenever
        /// criteriadictRok differs from the user's current year.
        /// </summary>
        public static Dictionary<Type, (int, string, string)[]> criteriadict = new Dictionary<Type, (int, string, string)[]>();

        /// <summary>
        /// Member paths are matched by substring, so any path containing "KontaktniEmail" takes the
        /// email branch. If such a value is not a string, nothing happens and the base handler is
        /// not called either. The map branch needs a data description and a column element; every
        /// other click falls through to the base.
        /// </summary>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (jakodClen.Contains("KontaktniEmail"))
            {
                // Only a string value opens the mail client; null or any other type is ignored.
                if (data is string s)
                    SupervisorCore.SendEmail(s, null, null);
            }
            else if (dat != null && jakodClen.Contains("ProvozovnaAdresa") && zPrvku is Torravio.Framework.Application.AXColumnBase)
            {
                // The clicked value must be a string, but the address that is opened is read again
                // from dat rather than taken from data.
                if (data is string @string)
                {
                    // A click on the municipality column opens only the municipality on the map.
                    // Any other ProvozovnaAdresa member opens the full ThisString of the address.
                    if (jakodClen.Contains("ProvozovnaAdresa.Obec"))
                        SupervisorCore.OpenOnWebMap(dat.GetValue<string>("ProvozovnaAdresa.Obec", null, true), SupervisorCore.MapProviderEnum.Seznam);
                    else
                        SupervisorCore.OpenOnWebMap(dat.GetValue<string>("ProvozovnaAdresa.ThisString", null, true), SupervisorCore.MapProviderEnum.Seznam);
                }
            }
            else base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }
        /// <summary>
        /// Gives parent orders their own serialized name. A Zakazka that at least one other Zakazka
        /// points to through Parent gets "Rodic"; everything else, including non-Zakazka data, gets
        /// the base name.
        /// </summary>
        public override string DejNazevSerializace(IAXDataDescription proData)
        {
            if (proData is Zakazka)
            {
                // A separate session is opened for every call, so each call costs one database
                // query.
                using (var ses = SupervisorCore.GetSession())
                {
                    // The key is cast to int, so a description whose key is not an int throws
                    // here.
                    if (ses.Query<Zakazka>().Where(x => x.Parent.Oid == (int)proData.Key).Any())
                    {
                        return "Rodic";
                    }
                }
            }
            return base.DejNazevSerializace(proData);
        }

        /// <summary>
        /// The nazev argument is ignored. Categorization is always by order type, restricted to
        /// types whose Typ.MaPodzakazky is true.
        /// </summary>
        public override AXCategorizationInfo DejKategorizaci(IAXInteractive forControl, string nazev)
        {
            return new AXKategorizaceInfoPodelTypu<Zakazka, Zakazka>(forControl, new BinaryOperator("Typ.MaPodzakazky", true));
        }

        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            // The base loading runs first, so the new object is fully initialized before its
            // parent is assigned.
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            // Applies only to a new Zakazka opened from the context of another Zakazka. Existing
            // records keep their parent untouched.
            if (data is Zakazka zakazka && (data as Zakazka).IsNew && zDat is Zakazka nadrazena)
            {
                // The parent is fetched into the new record's own session, so both objects belong
                // to one XPO session as references require.
                zakazka.Parent = nadrazena.GetDataObject(zakazka.Session) as Zakazka;

            }
        }

        /// <summary>
        /// Rows of an Aktivita resolve to the oid of their Zakazka, and rows of a RadekZapujcky to
        /// the oid of their Zapujcka. For example, an Aktivita whose Zakazka.Oid is 42 returns 42.
        /// Everything else uses the base key.
        /// </summary>
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            if (data != null && typeof(Aktivita).IsAssignableFrom(data.DataType))
            {
                return data.GetValue<int>("Zakazka.Oid", default, true);
            }
            else if (data != null && typeof(RadekZapujcky).IsAssignableFrom(data.DataType))
            {
                return data.GetValue<int>("Zapujcka.Oid", default, true);
            }
            else return base.DejKlicObjektu(data);

        }

        /// <summary>
        /// Order matters here. Sorting is configured before the base call, and the criteria are
        /// assigned after it, so they override whatever the base sets. The branches are independent
        /// ifs, not an else chain.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Odberatel")
            {
                // The customer lookup is sorted by DataInfo.Poradi and then by display text.
                info.Razeni = [new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("DataInfo.Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending), new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("ThisString", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending)];
            }

            if (jakoClen == "Stav")
            {
                info.KdeRadit = "Poradi";
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // The contact-person lookup is limited to subjects whose default link has the order's
            // Odberatel as Nadsubjekt. Without a Subjekt customer, the base criteria stay.
            if (jakoClen == "ZastupceOdberatele" && data is Zakazka zakazka && zakazka.Odberatel is Subjekt odberatel)
            {
                info.Criteria = new BinaryOperator($"{nameof(Subjekt.VychoziVazba)}.{nameof(VazbaOsoby.Nadsubjekt)}.{nameof(DatovyObjekt.Oid)}", odberatel.Oid);
            }

            // The address lookup displays CelaAdresa and lists only addresses whose link's
            // Podsubjekt is the order's customer.
            if (jakoClen == "ProvozovnaAdresa2")
            {
                info.NazevZobrazovanehoSloupce = nameof(PostovniAdresa.CelaAdresa);
                int[] vybraneAdresy = null;
                var zakazkaAdresy = data as Zakazka;
                if (zakazkaAdresy != null && zakazkaAdresy.Odberatel != null)
                {
                    // The query is materialized to an oid array, because InOperator needs concrete
                    // values.
                    vybraneAdresy = zakazkaAdresy.Session.Query<PostovniAdresa>().Where(x => x.Vazba.Podsubjekt.Oid == zakazkaAdresy.Odberatel.Oid).Select(x => x.Oid).ToArray();
                }

                if (vybraneAdresy != null && vybraneAdresy.Any())
                {
                    // With no customer or no matching addresses, the "1=0" criterion matches no
                    // rows, so the lookup is empty instead of showing every address.
                    info.Criteria = new InOperator("Oid", vybraneAdresy);
                }
                else info.Criteria = CriteriaOperator.Parse("1=0");
            }

            if (jakoClen == nameof(Zakazka.Zadavatel))
            {
                // The principal lookup offers only subjects whose Firma is set.
                info.Criteria = new NullOperator(nameof(Subjekt.Firma)).Not();
            }
        }
        /// <summary>
        /// Returns the selected rows that are Zakazka objects, fetched into the form's DataSpace.
        /// Selected rows of other types are skipped, and an empty selection yields an empty list.
        /// </summary>
        public IEnumerable<Zakazka> DejZakazkyZPrvku(Torravio.Framework.Application.AXColumnsView tabulka)
        {
            var zakazky = new List<Zakazka>();
            foreach (var oid in tabulka.SelectedDataObjects)
            {
                if (typeof(Zakazka).IsAssignableFrom(oid.DataType))
                {
                    if (oid.GetDataObject(tabulka.Form.DataSpace) is Zakazka zakazka)
                        zakazky.Add(zakazka);
                }
            }
            return zakazky;
        }
        /// <summary>
        /// Vraci všechny stavy zakázky jak slovník, oid stavu -> tuple stavu a image 16x16
        /// </summary>
        private static Dictionary<int, Tuple<string, System.Drawing.Image>> StavyDict
        {
            get
            {
                // Built only once. Each state maps its oid to its name and a small image coloured
                // from Barva.
                if (_KategorieDict == null)
                {
                    _KategorieDict = new Dictionary<int, Tuple<string, System.Drawing.Image>>();
                    using (var ses = SupervisorCore.GetSession())
                    {
                        foreach (var stav in ses.Query<StavZakazky>())
                        {
                            _KategorieDict.Add(stav.Oid, new Tuple<string, System.Drawing.Image>(stav.Nazev, Supervisor.SmallImages.GetColorImage(stav.Barva.ToColor(), 255)));
                        }
                    }
                }

                return _KategorieDict;
            }
        }

        /// <summary>
        /// Exposes the base named filters without the user and type groups added by the override
        /// below.
        /// </summary>
        protected IList<AXNamedFilter> DejBaseFiltry(Torravio.Framework.Application.AXNamedFilters doFiltru)
        {
            return base.DejPojmenovaneFiltry(doFiltru);
        }

        /// <summary>
        /// On FormKniha forms, adds two quick-access filter groups, one per user and one per order
        /// type. Other forms receive the base list unchanged.
        /// </summary>
        public override IList<AXNamedFilter> DejPojmenovaneFiltry(Torravio.Framework.Application.AXNamedFilters doFiltru)
        {

            var filtry = base.DejPojmenovaneFiltry(doFiltru);

            if (doFiltru.Form is Forms.FormKniha)
            {
                using (var ses = SupervisorCore.GetSession())
                {
                    var parent = (doFiltru.Form as Forms.FormKniha);

                    // With the Or operation, checking several users shows orders that match any of
                    // them.
                    var filtrVlastnik = new Torravio.Framework.Application.AXNamedFilter(doFiltru, "podleuzivatele")
                    {
                        Caption = "Uživatelé",
                        FilterOperation = Torravio.Framework.Application.AXFilterOperationEnum.Or,
                        ImageName = "Employee|16",
                        IsQuickAccess = true,
                        CanBeSerialized = true,
                    };
                    int poradi = 0;
                    var uzivatele = ses.Query<Uzivatel>().OrderBy(x => x.ThisString);
                    foreach (var uziv in uzivatele.Select(x => new { oid = x.Oid, jmeno = x.ThisString }))
                    {
                        ++poradi;
                        var filtr = new BinaryOperator("Uzivatele.Uzivatel.Oid", uziv.oid);
                        // Each user item gets the key "uzivatel" plus the oid, for example
                        // "uzivatel7" for oid 7. It filters on Uzivatele.Uzivatel.Oid and keeps
                        // the oid in Tag. It starts checked only on NastenkaZakazekForm, and only
                        // for the logged-in user.
                        filtrVlastnik.Add("uzivatel" + uziv.oid.ToString(), filtr, doFiltru?.Form is NastenkaZakazekForm && uziv.oid == Uzivatel.OidPrihlasenehoUzivatele, uziv.jmeno).Tag = uziv.oid;
                    }

                    filtry.Add(filtrVlastnik);
                    var filtrTypu = new Torravio.Framework.Application.AXNamedFilter(doFiltru, "podlekat")
                    {
                        Caption = "Typy",
                        FilterOperation = Torravio.Framework.Application.AXFilterOperationEnum.Or,
                        ImageName = "Colors|16",
                        IsQuickAccess = true,
                        CanBeSerialized = true,
                    };
                    // Type item keys come from the position in the query results, not from the
                    // type oid. The third type returned gets "typ3", and the query has no OrderBy.
                    poradi = 0;
                    var typy = ses.Query<TypZakazky>();
                    foreach (var typ in typy.Select(x => new { oid = x.Oid, jmeno = x.Nazev }))
                    {
                        ++poradi;
                        var filtr = new BinaryOperator("Typ.Oid", typ.oid);
                        filtrTypu.Add("typ" + poradi, filtr, false, typ.jmeno);
                    }

                    filtry.Add(filtrTypu);
                }
            }
            return filtry;
        }
        private static object criteriadictRok;

        private (int oid, string rada, string nazev)[] dejrady(Type type)
        {
            // Series are cached per document type in a static dictionary shared by all instances.
            // The cache is emptied when the user's current year changes.
            var rokOid = SupervisorKlasikCore.ProstrediUzivatele.AktualniRok?.Oid;
            // Equals also handles a missing year: two nulls compare equal, so the cache survives
            // while no year is set.
            if (!Equals(criteriadictRok, rokOid))
            {
                criteriadict.Clear();
                criteriadictRok = rokOid;
            }
            if (criteriadict.TryGetValue(type, out var ret))
            {
                return ret;
            }
            using (var ses = SupervisorCore.GetSession())
            {
                // Criteria for series valid for this document type in the current year, in Oprava
                // mode.
                var crit = RadaDokladu.JenRady(type, SupervisorKlasikCore.ProstrediUzivatele.AktualniRok, TypPraceSDatyEnum.Oprava);
                var query = ses.Query<RadaDokladu>().Where(crit);
                // The projection is materialized first and then sorted in memory by Poradi. Series
                // with Poradi 2 and 1 therefore come out in the order 1, 2.
                var nova = query.Select(x => new
                {
                    oid = x.Oid,
                    nazev = x.Rada,
                    popis = x.Nazev,
                    poradi = x.Poradi
                }).ToArray().OrderBy(x => x.poradi).Select(x => x);
                var vysl = nova.Select(x => (x.oid, x.nazev, x.popis)).ToArray();
                // Stored even when empty, so a type without series is not queried again until the
                // year changes.
                criteriadict.Add(type, vysl);
                return vysl;
            }

        }
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var vysl = base.DejMenuAkci(proPrvek);
            // In Projekt2010 mode, only the base menu items are offered.
            if (SupervisorKlasikCore.Projekt2010)
            {
                return vysl;
            }

            var formKniha = proPrvek.Form as Forms.FormKniha;
            // Because && binds tighter than ||, the Zakazka type check applies only to the
            // document-form branch. Book forms need only a non-Zapujcka type and must not be in
            // lookup mode.
            if ((formKniha != null && formKniha.DataType != typeof(Zapujcka) && !formKniha.FormJakoHledacek) || (proPrvek.Form as Forms.FormDoklad) is Forms.FormDoklad formDoklad && formDoklad.DataType != typeof(Zapujcka)
                && typeof(Zakazka).IsAssignableFrom(formDoklad.DataType)
            )
            {
                var vystavFakturu = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, "vystavfakturu")
                {
                    Caption = "Fakturovat",
                    Enabled = true,
                    BeginGroup = true,
                    ImageName = "spreadsheet/subtotal"
                };
                vystavFakturu.Clicked += Vystavfakturu_Clicked;
                vysl.Add(vystavFakturu);
            }
            // The GSMTask and move-to-series items appear only for a focused object whose key is
            // an int greater than zero.
            if (proPrvek is { Form: Forms.FormData formData } && (formData?.FocusedDataObject?.Key is int key && key > 0))
            {
                var m = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, "gsmTaskSync")
                {
                    Caption = "GSMTask",
                    Enabled = true,
                    ImageName = "Map",
                    Tag = key
                };
                // The handler reads the record key back from Tag.
                m.Clicked += GsmTaskSync_Clicked;
                vysl.Add(m);

                var type = formData.FocusedDataObject.DataType;
                SupervisorKlasikCore.DejKlicDataInfa(type);
                var nazvy = dejrady(type);
                // Přesunout do jiné řady
                if (nazvy.Length > 1)
                {
                    var menu = new Torravio.Framework.Application.AXMenu(proPrvek.Form, "presunmenu")
                    {
                        Caption = "Přesuň do jiné řády",
                        Enabled = true,
                        ShowMode = Torravio.Framework.Application.AXMenuItem.MenuShowModeEnum.All,
                        ImageName = "Map"
                    };
                    foreach (var n in nazvy)
                    {
                        // Data carries the target series oid, and Tag carries the (key, type) pair
                        // that Sbi_Clicked unpacks.
                        var b = new Torravio.Framework.Application.AXMenuButton(formData, null)
                        {
                            Caption = n.rada + " " + n.nazev,
                            ImageName = "outlook%20inspired/paste",
                            Data = n.oid,
                            Enabled = true,
                            Tag = new ValueTuple<int, Type>(key, type)
                        };
                        b.Clicked += Sbi_Clicked;
                        menu.Items.Add(b);
                    }
                    vysl.Add(menu);
                }
            }

            return vysl;
        }

        /// <summary>
        /// Moves the focused record to another number series. It loads the record in a new
        /// DatovyProstor for its type and reserves a number from the target series. It then sets
        /// the series and number, validates, saves and reloads the form.
        /// </summary>
        private void Sbi_Clicked(object sender, EventArgs e)
        {
            var li = sender as Torravio.Framework.Application.AXMenuItem;
            if (li != null)
            {
                var tul = li.Tag as ITuple;
                // Checks the shape of the tag before use: exactly two items, an int key and a
                // Type.
                if (tul != null && tul.Length == 2 && tul[0] is int intklacc && tul[1] is Type type)
                {
                    var data = li.Data;
                    if (data is int cil)
                    {
                        try
                        {
                            dynamic klic = li.Tag;
                            using (var ds = new DatovyProstor(type, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists))
                            {
                                // Loaded as Zakazka and then held as dynamic, so the property
                                // assignments below are bound at run time.
                                dynamic zakazka = ds.Session.GetObjectByKey<Zakazka>(klic.Item1);
                                if (zakazka != null)
                                {
                                    SupervisorCore.ShowWaitWindow("Přesouvám data do jíné číselné řady ...");
                                    var rada = ds.Session.GetObjectByKey<RadaDokladu>(cil);
                                    // A new number is reserved from the target series, and Cislo
                                    // is copied from that reserved number.
                                    zakazka.BlokovaneCislo = RadaDokladu.DejNoveCislo(rada);
                                    zakazka.Rada = rada;
                                    zakazka.Cislo = zakazka.BlokovaneCislo.Cislo;
                                    zakazka.ForceObjectValidation();
                                    // A failed save shows the data space exception; the form is
                                    // still reloaded afterwards.
                                    if (!ds.Save(true))
                                        SupervisorCore.ShowException(ds.Exception);

                                    if (((li as dynamic).Form as Forms.FormData) is Forms.FormData ff)
                                    {
                                        ff.ReloadData();
                                    }
                                }
                            }

                            // The return sits inside try, so finally still hides the wait window,
                            // both on success and after an exception.
                            return;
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
        }

        /// <summary>
        /// Creates an ObchodniZakazka under the focused one in the detail form, using the same
        /// series. It copies the name, the planned end date, the customer, the cost centre and the
        /// responsible person. The detail form is shown even if the new record cannot be read back.
        /// </summary>
        private void PridatPodzakazkuZakazky_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem ami)
            {
                var form = (Forms.FormData)ami.Form;
                var zakazkaFormu = form as Forms.FormKniha;
                if (zakazkaFormu != null)
                {
                    if (zakazkaFormu.FocusedDataObject?.GetDataObject(form.DataSpace) is ObchodniZakazka zakazka)
                    {
                        if (ChovaniAplikace.DejFormDetailu(ami, typeof(ObchodniZakazka)) is Forms.FormKarta formKarta)
                        {
                            formKarta.Poridit(zakazka.Rada);
                            if (formKarta.FocusedDataObject is ObchodniZakazka novaZakazka)
                            {
                                novaZakazka.Nazev = zakazka.Nazev;
                                if (zakazka.Parent != null)
                                {
                                    novaZakazka.Parent = zakazka.Parent;
                                }
                                novaZakazka.Parent = zakazka;
                                novaZakazka.DatumUkonceniPlan = zakazka.DatumUkonceniPlan;
                                if (zakazka.Odberatel != null)
                                {
                                    // Referenced objects are fetched again by oid into the new
                                    // record's session, because the source belongs to the list
                                    // form's data space.
                                    novaZakazka.Odberatel = novaZakazka.Session.GetObjectByKey<Subjekt>(zakazka.Odberatel.Oid);
                                }

                                if (zakazka.Stredisko != null)
                                {
                                    novaZakazka.Stredisko = novaZakazka.Session.GetObjectByKey<Stredisko>(zakazka.Stredisko.Oid);
                                }
                                if (zakazka.ZodpovednaOsoba != null)
                                {
                                    novaZakazka.ZodpovednaOsoba = novaZakazka.Session.GetObjectByKey<Subjekt>(zakazka.ZodpovednaOsoba.Oid);
                                }
                            }
                            formKarta.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An async void handler. The try/catch reports failures of the awaited sync through
        /// ShowException instead of letting them escape the event, and finally hides the wait
        /// window only after the await completes.
        /// </summary>
        private async void GsmTaskSync_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is Torravio.Framework.Application.AXMenuItem ami)
                {
                    var key = ami.Tag;
                    if (key is int oid)
                    {
                        SupervisorCore.ShowWaitWindow("synchronizuji s GSM tasks");
                        await Zakazka.GsmTaskSync(oid);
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

        private async void ZobrazitVysledovkuZakazky_Clicked(object sender, EventArgs e)
        {
            var form = ((sender as Torravio.Framework.Application.AXMenuItem)?.Form as Forms.FormData);
            var data = form?.FocusedDataObject;
            if (data?.GetDataObject(form.DataSpace) is Zakazka zakazka)
            {
                // The report form is shown only when RunEx yields a FormSestavaVysledovkaZakazek;
                // otherwise nothing appears.
                var vysl = await new SestavaVysledovkaZakazek().RunEx() as FormSestavaVysledovkaZakazek;
                vysl?.NastavZakazku(zakazka.Oid);
                vysl?.Show();
            }
        }

        private void VystavitOD_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem ami)
            {
                var form = (Forms.FormData)ami.Form;
                // A received order can be issued only from a record that is being viewed. An
                // editable form in any state other than Zobrazeni ends the action.
                if (form is Forms.FormEditovatelneData && ((Forms.FormEditovatelneData)ami.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    return;
                }

                var dokladFakrury = ChovaniAplikace.DejFormDetailuAUkaz(form, typeof(ObjednavkaDosla)) as Alvilia.Aplikace.FormDokladObjednavkyDosle;
                if (dokladFakrury != null)
                {
                    // The new document receives the focused order key as the "klicZakazkyKNacteni"
                    // parameter before Poridit starts a new record.
                    dokladFakrury.Parameters.Add(new NamedParameter { Name = "klicZakazkyKNacteni", Value = form.FocusedDataObject.Key });
                    dokladFakrury.Poridit(null);
                }
            }
        }
        /// <summary>
        /// Works like VystavitOD_Clicked, but for a delivery note and without the editing-state
        /// check.
        /// </summary>
        private void VystavDL_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem ami)
            {
                var form = (Forms.FormData)ami.Form;

                var dokladFakrury = ChovaniAplikace.DejFormDetailuAUkaz(form, typeof(DodaciList)) as FormDokladDodListu;
                if (dokladFakrury != null)
                {
                    dokladFakrury.Parameters.Add(new NamedParameter { Name = "klicZakazkyKNacteni", Value = form.FocusedDataObject.Key });
                    dokladFakrury.Poridit(null);
                }
            }
        }
        private void VystavNabidku_Clicked(object sender, EventArgs e)
        {
            if ((sender as Torravio.Framework.Application.AXMenuItem)?.Form is Forms.FormData ff)
            {
                NabidniZakazku(ff);
            }
        }
        /// <summary>
        /// Delegates to the virtual VyfakturujZakazku, so derived behaviours can change invoicing.
        /// </summary>
        private async void Vystavfakturu_Clicked(object sender, EventArgs e)
        {
            if ((sender as Torravio.Framework.Application.AXMenuItem)?.Form is Forms.FormData ff)
            {
                await VyfakturujZakazku(ff);
            }
        }

        protected virtual void NabidniZakazku(Forms.FormData form)
        {
            SupervisorCore.ShowDialogMessage("Bude brzy implmentováno");
        }

        /// <summary>
        /// Opens an issued invoice preloaded with uninvoiced delivery notes and work items of the
        /// focused order and its direct children. In cut-off mode, it asks for a date and only
        /// opens the invoice when something is found. In the other mode, it takes everything with
        /// no date limit and opens the invoice even when nothing is found.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task VyfakturujZakazku(Forms.FormData form)
        {
            if (form != null)
            {
                // Works only for a focused object with an int key; otherwise nothing happens.
                if (form.FocusedDataObject?.Key is int klicZakazky)
                {
                    if (SupervisorKlasikCore.Nastaveni.FakturaceZakazkyKeDni)
                    {
                        var dataxoid = new DateEdit
                        {
                            Properties =
                            {
                                EditFormat =
                                {
                                    FormatType = DevExpress.Utils.FormatType.DateTime,
                                    FormatString = "d"
                                }
                            }
                        };

                        // The default date is the last day of the previous month. On 15 March, the
                        // 1st of March minus one day gives the last day of February.
                        var retv = XtraInputBox.Show<DateTime>(new XtraInputBoxArgs(null, null, null, null, null, null, 0, DevExpress.Utils.DefaultBoolean.Default, default)
                        {
                            Editor = dataxoid,
                            Caption = "Datum fakturace",
                            Prompt = "Zadejte datum fakturace ke dni",
                            DefaultResponse = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1),
                        });
                        // A result of DateTime.MinValue ends the action without any query.
                        if (retv != null && retv > DateTime.MinValue)
                        {

                            var klice = DejKliceZakazekKFakturaci(form?.FocusedDataObject, form.DataSpace.Session);
                            // Delivery notes qualify when they are dated on or before the chosen
                            // day, belong to no invoice group, and have a product movement for one
                            // of the collected orders.
                            var daciListy = form.DataSpace.Query<DodaciList>().Where(x => x.Datum.Date <= retv
                                   && x.SkupinaFaktury == null && x.PohybyProduktu.Any(y => klice.Contains(y.Zakazka.Oid))).Select(x => x.Oid);
                            // Work items qualify when they are dated on or before the day, belong
                            // to one of the orders, and have no invoice line yet. Neither query is
                            // materialized: Any() runs them once, and the invoice form enumerates
                            // them again.
                            var pozice = form.DataSpace.Query<PohybPrace>().Where(x => x.Datum.Date <= retv && klice.Contains(x.Zakazka.Oid) && x.RadekFaktury == null).Select(x => x.Oid);
                            if (daciListy.Any() || pozice.Any())
                            {
                                if (ChovaniAplikace.DejFormDetailuAUkaz(form, typeof(Alvilia.Aplikace.FakturaVystavena)) is Alvilia.Aplikace.FormDokladFakturaVystavena formDokladFaktury)
                                {
                                    formDokladFaktury.KliceDodacichListuKNacteni = daciListy;
                                    formDokladFaktury.KlicePraciKNacteni = pozice;
                                }
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("Nebyly nalezeny žádné položky k fakturaci");
                            }
                        }

                    }
                    else
                    {

                        // The same selection as above, without the date limit.
                        var klice = DejKliceZakazekKFakturaci(form?.FocusedDataObject, form.DataSpace.Session);
                        var daciListy = form.DataSpace.Query<DodaciList>().Where(x => x.SkupinaFaktury == null
                            && x.PohybyProduktu.Any(y => klice.Contains(y.Zakazka.Oid))).Select(x => x.Oid);
                        var pozice = form.DataSpace.Query<PohybPrace>().Where(x => klice.Contains(x.Zakazka.Oid) && x.RadekFaktury == null).Select(x => x.Oid);
                        if (ChovaniAplikace.DejFormDetailuAUkaz(form, typeof(Alvilia.Aplikace.FakturaVystavena)) is Alvilia.Aplikace.FormDokladFakturaVystavena formDokladFaktury)
                        {
                            formDokladFaktury.KliceDodacichListuKNacteni = daciListy;
                            formDokladFaktury.KlicePraciKNacteni = pozice;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The key is cast to int. The result is the order itself plus its direct children.
        /// </summary>
        protected virtual IEnumerable<int> DejKliceZakazekKFakturaci(IAXDataDescription zakazka, Session session)
        {
            var klice = DejPodzakazky(new int[] { (int)zakazka.Key }, session);
            return klice;
        }
        /// <summary>
        /// Adds one level of children. For the input {10}, with children 11 and 12 and a grandchild
        /// 13 under 11, the result is {10, 11, 12}. Union removes duplicates. A null session or
        /// empty input is returned unchanged.
        /// </summary>
        private IEnumerable<int> DejPodzakazky(IEnumerable<int> zakazky, Session session)
        {
            if (session != null)
            {
                if (zakazky?.Any() == true)
                {

                    zakazky = zakazky.Union(session.Query<Zakazka>().Where(x => zakazky.Contains(x.Parent.Oid)).Select(x => x.Oid).ToArray());
                }
            }
            return zakazky;
        }

        /// <summary>
        /// Sets the state whose oid is in the tag on every order in the tag and saves the form's
        /// data space. Orders from DejZakazkyZPrvku live in that data space, so this single save
        /// persists them.
        /// </summary>
        private void pridejkategoriiclick(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem ami)
            {
                if ((ami.Tag as Tuple<IEnumerable<Zakazka>, int>) is { Item1: not null } tag)
                {

                    foreach (var zakazka in tag.Item1)
                    {
                        // The state is fetched in each order's own session so the reference
                        // matches it.
                        zakazka.Stav = zakazka.Session.GetObjectByKey<StavZakazky>(tag.Item2);
                    }
                    if (!ami.Form.DataSpace.Save(true))
                    {
                        SupervisorCore.LogException(ami.Form.DataSpace.Exception);
                        // After logging, the exception is rethrown, so ReloadData is skipped when
                        // the save fails.
                        throw ami.Form.DataSpace.Exception;
                    }
                    ami.Form.ReloadData();
                }
            }
        }
    }
}
