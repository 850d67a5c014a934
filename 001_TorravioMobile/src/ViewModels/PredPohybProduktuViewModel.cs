/*
 * Drives a packing list in which units of products are claimed: rows with no user are waiting
 * stock, and rows with a user hold what has been taken to pack. LoadData reconciles Radky with the
 * server by Oid and version. NahrejDalsiData then fills each row's stock and location text from a
 * per-product cache that is loaded on a background thread. Scans and picked products flow through
 * TakeData and NactiBarcode into PridejProduktDoPohybu, which calls Select to move one unit from a
 * waiting row to the user's row and save it; DeSelect moves units back. IsBusy serialises these
 * steps, and a LoadData asked for while busy is recorded in loadRequest and replayed by
 * setNOTbusy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Xamarin.Forms;


namespace Torravio.Mobile.ViewModels
{
    public class PredPohybProduktuViewModel : DetailDataBaseViewModel
    {
        /// <summary>
        /// Filter flags read by the LoadData query; each one that is set adds a condition, and each
        /// one that is clear leaves that condition out.
        /// </summary>
        public bool kompletace;
        public bool rychlenabaleni;
        public bool dulezite;
        public bool prijem;
        /// <summary>
        /// Set when LoadData is called while IsBusy is true, so that setNOTbusy can run the skipped
        /// reload later.
        /// </summary>
        private bool loadRequest;
        public int visiblerow;
        /// <summary>
        /// Guards NahrejDalsiData against starting a second stock load while one is still running,
        /// unless the call forces it.
        /// </summary>
        private bool nacitam;
        private UlozneMisto lokace;

        public DateTime Datum { get; set; } = DateTime.Now;

        private Dictionary<string, object> nactenecarovekody = new Dictionary<string, object>();

        public SortableObservableSet Radky { get; set; } = new SortableObservableSet();

        /// <summary>
        /// Stock per product Oid as (location name, quantity) pairs. NahrejDalsiData only fetches
        /// Oids that are not yet keys here, so each product's stock is loaded once for the life of
        /// this view model.
        /// </summary>
        private Dictionary<int, List<Tuple<string, double>>> Cache = new Dictionary<int, List<Tuple<string, double>>>();

        public PredPohybProduktuViewModel() : base(typeof(PredPohybProduktu))
        {
            // Search requests that TorravioService publishes under "hledejpodleck" are routed to
            // HledejPodleCK; Cancel removes this subscription.
            MessagingCenter.Subscribe<TorravioService, string>(this, "hledejpodleck", (x, y) => HledejPodleCK(y));
            this.Title = "Zboží k balení";
        }

        private UlozneMistoPickerItem lokeceItem;

        public UlozneMistoPickerItem LokeceItem
        {
            get { return lokeceItem; }
            set
            {
                if (lokeceItem == value) return;
                lokeceItem = value;
                OnPropertyChanged(nameof(LokeceItem));
            }
        }

        public List<UlozneMistoPickerItem> LokeceItems { get; set; }

        /// <summary>
        /// Besides the base cancel, drops the current item and all rows, and stops listening for
        /// search messages.
        /// </summary>
        public override void Cancel(bool nested)
        {
            base.Cancel(nested);
            Item = null;
            Radky.Clear();
            MessagingCenter.Unsubscribe<TorravioService, string>(this, "hledejpodleck");
        }

        /// <summary>
        /// Names NaLokaci as the member for UlozneMisto data; every other type falls back to the
        /// base choice.
        /// </summary>
        protected override string GetDefaultMemberInfo(Type dataType)
        {
            if (dataType == typeof(UlozneMisto))
                return "NaLokaci";
            return base.GetDefaultMemberInfo(dataType);
        }

        /// <summary>
        /// Runs the product search only while this view model is the service's current model.
        /// Otherwise it returns an already completed task, so callers can always await the result.
        /// </summary>
        public Task HledejPodleCK(string ck)
        {
            SupervisorMobile.HideLoading();
            if (this.Torravio?.CurrentModel == this)
            {
                this.MemberBeingSearched = "Produkt";
                return this.Torravio?.Search<Produkt>(ck, null);
            }

            return Task.Delay(0);
        }

        /// <summary>
        /// Resolves the scanned code to an object. A string result means the code did not pick one
        /// product, so it beeps and opens a product search with that string. A Produkt result is
        /// added through PridejProduktDoPohybu. A null result only beeps as an error. Any exception
        /// is shown as an alert with an error beep.
        /// </summary>
        public async Task NactiBarcode(Barcode barcode)
        {
            try
            {
                int beeps = 0;
                PredPohybProduktu ppp = null;

                SupervisorMobile.ShowLoading("hledám produkt ...");
                var o = await CarovyKodObjektu.DejObjektPodleCarovehoKoduAsync(this.Torravio.GetDataSpace(nameof(PredPohybProduktuViewModel))?.Session, barcode.Code);
                var ck = o as string;
                if (ck != null)
                {
                    SupervisorMobile.ShowLoading("nalezeno více produktů ...");

                    DependencyService.Get<IBeeping>()?.Beep(1, true);
                    await HledejPodleCK(ck);
                    return;
                }
                else
                {
                    if (o != null)
                    {
                        var p = o as Produkt;
                        if (p != null)
                        {
                            // A false result means the view model was busy, no location was
                            // chosen, or the add failed, so the scan is reported with an error
                            // beep.
                            if (!await PridejProduktDoPohybu(p, null))
                            {
                                DependencyService.Get<IBeeping>()?.Beep(1, true);
                                SupervisorMobile.HideLoading();
                                return;
                            }
                        }
                    }
                    else
                    {
                        DependencyService.Get<IBeeping>()?.Beep(1, true);
                    }
                }

                SupervisorMobile.HideLoading();

                if (ppp != null) { DependencyService.Get<IBeeping>()?.Beep(beeps); }

            }
            catch (Exception ex)
            {
                SupervisorMobile.HideLoading();
                await SupervisorMobile.AlertAsync(ex.Message);
                DependencyService.Get<IBeeping>()?.Beep(1, true);
            }
        }

        /// <summary>
        /// While a save is running, incoming data goes straight to the base. A barcode is handled
        /// here without calling the base; a product Oid adds that product; a location Oid selects
        /// the matching picker item and is then also passed to the base.
        /// </summary>
        public override Task TakeData(Type dataType, object data, string actionName = null)
        {
            if (IsSaving == false)
            {
                if (data is Barcode)
                {
                    var barcode = (Barcode)data;
                    return NactiBarcode(barcode);
                }
                   

                if (dataType == typeof(Produkt) && data is int)
                {
                    var oid = (int)data;
                    return PridejProduktDoPohybu(null, null, oid);
                }

                if(dataType == typeof(UlozneMisto) && data is int)
                {
                    var oid = (int)data;

                    LokeceItem = LokeceItems.FirstOrDefault(x => x.Oid == oid);
                }
            }
            return base.TakeData(dataType, data, actionName);
        }

        /// <summary>
        /// Beeps as asked, then broadcasts the row under "skocnaradek" so that a subscriber can
        /// move to it.
        /// </summary>
        private void SkocNaradek(PredPohybProduktuWrapper r, int beeps)
        {
            if (beeps > 0) DependencyService.Get<IBeeping>()?.Beep(beeps);
            MessagingCenter.Send<DetailDataBaseViewModel, PredPohybProduktuWrapper>(this, "skocnaradek", r);
        }

        /// <summary>
        /// Finds the wrapper that holds the given data object; if no row holds it, nothing happens
        /// and no beep sounds.
        /// </summary>
        private void SkocNaradek(PredPohybProduktu pp, int beeps)
        {
            var nar = Radky.FirstOrDefault(x => x.Data == pp);
            if (nar != null)
            {
                SkocNaradek(nar, beeps);
            }
        }

        /// <summary>
        /// The product comes from ppp, from p, or is loaded by oid, in that order. A waiting row
        /// for the product gets one unit claimed through Select; if there is none, the view jumps
        /// to an already claimed row with two beeps. It returns false when busy, when no location
        /// is chosen or on an exception, and true otherwise, even if no product or row matched.
        /// </summary>
        public async Task<bool> PridejProduktDoPohybu(Produkt p = null, PredPohybProduktuWrapper ppp = null, int? oid = null)
        {
            if (IsBusy)
            {
                return false;
            }

            try
            {
                // Select copies the chosen location into new claimed rows, so claiming is refused
                // until a location is picked.
                if (LokeceItem == null)
                {
                    DependencyService.Get<IBeeping>()?.Beep(1, true);
                    await SupervisorMobile.AlertAsync("Není zvolena lokace na kterou bude uloženo zboží k nabalení.");
                    return false;
                }

                if (Torravio != null)
                {
                    IsBusy = true;
                    if (ppp != null)
                        p = ppp.Data.Produkt;
                    if (p == null && oid != null)
                    {
                        p = await this.Torravio.GetDataSpace(nameof(PredPohybProduktuViewModel))?.Session.GetObjectByKeyAPIAsync<Produkt>(oid.Value);
                    }

                    if (p != null)
                    {
                        // Only searches when no row was passed in; a passed row is used directly
                        // as the source.
                        if (ppp == null)
                            ppp = Radky.FirstOrDefault(x => x.Data.Uzivatel == null && x.Data.Produkt.Oid == p.Oid);
                        if (ppp != null)
                        {
                            await this.Select(ppp);
                        }
                        if (ppp == null)
                        {
                            ppp = Radky.FirstOrDefault(x => x.Data.Uzivatel != null && x.Data.Produkt.Oid == p.Oid);
                            if (ppp != null)
                                SkocNaradek(ppp, 2);
                        }
                    }

                }

                // Clears IsBusy and also replays a LoadData that was requested during this call.
                await setNOTbusy();

                return true;
            }
            catch (Exception)
            {
                await setNOTbusy();
            }

            return false;
        }

        /// <summary>
        /// Ends a busy period. If LoadData was called meanwhile, a reload runs one second later on
        /// the main thread instead of straight away.
        /// </summary>
        private async Task setNOTbusy()
        {
            IsBusy = false;
            if (loadRequest)
            {
                // dockner na druhem telefonu to cisti rychleji nez se stihne dokonit update, zkusis pockat a pak refreh
                _ = Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    await Device.InvokeOnMainThreadAsync(async () => await LoadData(false, false));
                });
            }
        }

        /// <summary>
        /// Reconciles Radky with the server. Rows whose Oid and version still match stay; the
        /// others are removed; server rows left unmatched are loaded and added. For example, local
        /// A(v1) and B(v2) against server A(v1), B(v3) and C(v1) keep A, drop B, and add B(v3) and
        /// C. The call returns at once if busy and only marks loadRequest.
        /// </summary>
        public async Task LoadData(bool vychystane = false, bool fastload = false)
        {
            var service = DependencyService.Get<TorravioService>();
            if (service != null)
            {
                try
                {
                    if (IsBusy == true)
                    {
                        loadRequest = true;
                        return;
                    }

                    IsBusy = true;
                    loadRequest = false;
                    var ds = service.GetDataSpace<PredPohybProduktu>("PredPohybProduktuViewModel");
                    ds.Session.LockingOption = LockingOption.Optimistic;

                    // The first load builds the picker from packing locations (MistoKBaleni) and
                    // sets a Fake item in a separate session.
                    if (LokeceItems == null)
                    {
                        LokeceItems = ds.Session.Query<UlozneMisto>().Where(x => x.MistoKBaleni).Select(x => new UlozneMistoPickerItem() { Oid = x.Oid, Text = x.ThisString }).ToList();
                        OnPropertyChanged(nameof(LokeceItems));
                        Item = new PredPohybProduktu(SupervisorCore.GetSession()) { Fake = true };
                    }

                    ds.Editable = true;
                    PredPohybProduktu[] data = null;
                    var last = Radky.Count;
                    var verze = data?.Select(x => new { Oid = x.Oid, DataGen = x.Version() }).ToList();
                    // Because && binds tighter than ||, every flag condition and the non-null
                    // product test apply only to the left side; rows owned by the signed-in user
                    // pass regardless of them.
                    if (verze == null)
                        verze = await ds.Session
                            .Query<PredPohybProduktu>()
                            .Where(x =>
                                (prijem ? x.Produkt.ZustatkySeriiLokaci.Any(y => y.ZustatekMnozstvi > 0 && y.Lokace != null && y.Lokace.JePrijem) : true) &&
                                (kompletace ? x.Kompletace : true) &&
                                (vychystane ? x.Uzivatel != null : true) &&
                                (rychlenabaleni ? x.MnozstviKRychlemuZabaleni > 0 : true) &&
                                (dulezite ? x.DuleziteObjednavky > 0 : true) &&
                                x.Produkt != null && x.Uzivatel == null || x.Uzivatel.Oid == Uzivatel.PrihlasenehyUzivatel.Oid
                            ).Select(x => new { Oid = x.Oid, DataGen = x.Version() }).ToListAsync();
                    var s = verze;
                    var toremove = new List<PredPohybProduktuWrapper>();
                    foreach (var r in Radky)
                    {
                        // Matching needs both Oid and DataGen, so a row changed on the server is
                        // treated as removed and then added again with fresh data.
                        var nalezen = s.FirstOrDefault(x => x.Oid == r.Data.Oid && x.DataGen == r.Data.DataGen);
                        if (nalezen != null)
                        {
                            // Removing matched entries leaves s holding only rows that are new or
                            // changed.
                            s.Remove(nalezen);
                        }
                        else
                        {
                            toremove.Add(r);
                        }
                    }

                    foreach (var r in toremove)
                    {
                        Radky.Remove(r);
                    }

                    if (s.Any())
                    {
                        int[] oids = s.Select(x => x.Oid).Distinct().ToArray();
                        if (data == null)
                            data = await ds.Session.Query<PredPohybProduktu>().Where(x => oids.Contains(x.Oid)).ToArrayAsync();
                        foreach (var item in data)
                        {
                            var w = new PredPohybProduktuWrapper(item);
                            Radky.Add(w);
                            pridejsklademnappp(w);
                        }

                        // Sorting uses the first row as the reference point; on an empty list
                        // FirstOrDefault passes null.
                        Radky.Sort(Radky.FirstOrDefault());

                        // Stock is fetched only if no new load was requested during the awaits,
                        // since that pending reload will fetch it anyway.
                        if (loadRequest == false)
                            NahrejDalsiData(true, true);
                    }
                    else
                    {
                        Radky.Sort(Radky.FirstOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex, default(LogSeverityEnum), null);
                }
                await setNOTbusy();
            }
        }

        /// <summary>
        /// Copies cached stock onto one row if its product is already in Cache. For example,
        /// entries ("A1", 3) and ("B2", 5) give Skladem 8 and Lokace "A1 - 3, B2 - 5". Without a
        /// cache entry the row is left unchanged.
        /// </summary>
        private void pridejsklademnappp(PredPohybProduktuWrapper pppw)
        {
            var pijp = pppw?.Data;
            var key = pijp.Produkt;
            if (key?.Oid > 0)
            {
                if (Cache.TryGetValue(key.Oid, out var l))
                {
                    pppw.Skladem = l.Sum(x => x.Item2);
                    pppw.Lokace = String.Join(", ", l.Select(x => x.Item1 + " - " + x.Item2.ToString()));
                }
            }
        }



        public UlozneMisto NaLokaci { get; set; }

        /// <summary>
        /// Caches the first receipt location found, then returns it as an object of the given
        /// session through GetDataObject; a null session gives null.
        /// </summary>
        private UlozneMisto Lokaceprijem(Session s)
        {
            if (s == null) return null;
            if (lokaceprijem == null)
            {
                lokaceprijem = s.Query<UlozneMisto>().Where(x => x.JePrijem).FirstOrDefault();
            }

            return lokaceprijem.GetDataObject(s) as UlozneMisto;
        }

        private UlozneMisto lokaceprijem = null;

        /// <summary>
        /// Claims units of viewpoint's product for the signed-in user: one unit, or all of
        /// viewpoint's quantity when all is true. The user's row for that product is reused or
        /// created in the same session, with the role's warehouse, the user, and the chosen
        /// location. A source row that drops to zero or below is removed and deleted. If saving
        /// fails, the rows are cleared, the data space is cancelled and the list is reloaded.
        /// </summary>
        public async Task<PredPohybProduktuWrapper> Select(PredPohybProduktuWrapper viewpoint, bool all = false)
        {
            // For example, a waiting row of 3 with all false moves 1 and leaves 2; with all true
            // it moves 3 and the source row is deleted.
            double mnozstvi = all ? viewpoint.Mnozstvi : 1;
            PredPohybProduktuWrapper ppp = Radky.FirstOrDefault(x => x.Data.Uzivatel != null && x.Data.Produkt.Oid == viewpoint.Data.Produkt.Oid);

            try
            {
                if (ppp == null)
                {
                    var inner = viewpoint.Data;
                    ppp = new PredPohybProduktuWrapper(new PredPohybProduktu(viewpoint.Data.Session)
                    {
                        Produkt = inner.Produkt,
                        Sklad = inner.Sklad,
                        NaSklad = inner.Session.GetObjectByKey<Sklad>(Role.RolePrihlasenehouzivatele.Sklad.Oid),
                        Uzivatel = inner.Session.GetObjectByKey<Uzivatel>(Uzivatel.PrihlasenehyUzivatel.Oid),
                        Lokace = inner.Lokace,
                        NaLokaci = LokeceItem?.DejMisto(viewpoint.Data.Session),
                        DuleziteObjednavky = inner.DuleziteObjednavky,
                        Kompletace = inner.Kompletace,
                        MnozstviKRychlemuZabaleni = inner.Mnozstvi,
                        ObrazekURL = inner.ObrazekURL,
                        Poradi = inner.Poradi,
                    });
                    Radky.Add(ppp);

                    pridejsklademnappp(ppp);
                }

                ppp.Mnozstvi += mnozstvi;
                viewpoint.Data.Mnozstvi -= mnozstvi;
                if (viewpoint.Data.Mnozstvi <= 0)
                {
                    Radky.Remove(viewpoint);
                    viewpoint.Data.Delete();
                }

                // A failed save is turned into an exception so that the catch below can roll back
                // and reload.
                if (!await ppp.Data.DatovyProstor.SaveAsync(true))
                {
                    throw ppp.Data.DatovyProstor.Exception ?? new Exception("optimistic locking vychystavani");
                }

                Radky.ViewPoint = ppp;
                Radky.Sort(ppp);
                SkocNaradek(ppp, 1);
                SignalRClient.OznamZmenaVuchystavani();
            }
            catch (Exception)
            {
                DependencyService.Get<IBeeping>()?.Beep(1, true);
                await SupervisorMobile.AlertAsync("něco se stalo, s produktem pracoval někdo jiný, nebo byl změněn seznam položek k vychystání ...");
                Radky.Clear();
                viewpoint.Data.Space.Cancel(false);
                // When called while IsBusy is set, as from PridejProduktDoPohybu, this reload only
                // sets loadRequest, and setNOTbusy runs it one second later.
                await LoadData();
            }

            return ppp;
        }

        /// <summary>
        /// Reverses Select: moves one unit, or all of them, from a claimed row back into the
        /// waiting row for the same product, creating that row without user, target warehouse or
        /// location. A failed save is only shown, and any exception is swallowed; IsBusy is cleared
        /// in every case.
        /// </summary>
        public async Task DeSelect(PredPohybProduktuWrapper viewpoint, bool all = false)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                double mnozstvi = all ? viewpoint.Mnozstvi : 1;

                var inner = viewpoint.Data;

                PredPohybProduktuWrapper ppp = null;

                ppp = Radky.FirstOrDefault(x => x.Data.Uzivatel == null && x.Data.Produkt.Oid == viewpoint.Data.Produkt.Oid);
                if (ppp == null)
                {
                    ppp = new PredPohybProduktuWrapper(new PredPohybProduktu(viewpoint.Data.Session)
                    {
                        Produkt = inner.Produkt,
                        Sklad = inner.Sklad,
                        Lokace = inner.Lokace,
                        Poradi = inner.Poradi,
                        ObrazekURL = inner.ObrazekURL,
                        DuleziteObjednavky = inner.DuleziteObjednavky,
                        Kompletace = inner.Kompletace,
                        MnozstviKRychlemuZabaleni = inner.Mnozstvi
                    });
                    Radky.Add(ppp);
                    pridejsklademnappp(ppp);

                }

                ppp.Mnozstvi += mnozstvi;
                viewpoint.Data.Mnozstvi -= mnozstvi;

                if (viewpoint.Data.Mnozstvi <= 0)
                {
                    Radky.Remove(viewpoint);
                    viewpoint.Data.Delete();
                }
                if (!await ppp.Data.DatovyProstor.SaveAsync(true))
                {
                    if (ppp.Data.DatovyProstor.Exception != null) SupervisorCore.ShowException(ppp.Data.DatovyProstor.Exception, default(LogSeverityEnum), null);
                }

                Radky.ViewPoint = ppp;
                Radky.Sort(ppp);
                SignalRClient.OznamZmenaVuchystavani();
            }
            catch (Exception)
            {
            }
            await setNOTbusy();
        }

        /// <summary>
        /// Loads stock for products of the current rows that are not yet in Cache. The query runs
        /// on a background thread in its own session, limited to the role's warehouse, positive
        /// balances and locations other than packing places. Each result is appended to Cache, and
        /// the rows are then updated on the main thread.
        /// </summary>
        public void NahrejDalsiData(bool force = false, bool images = true)
        {

            try
            {
                if (force || !nacitam)
                {
                    if (this.Radky?.Any() == true)
                    {
                        nacitam = true;

                        // The Oids are taken before the background task starts, so the task does
                        // not read Radky off the main thread.
                        var oids = this.Radky.Where(x => x.Data?.Produkt != null && !Cache.ContainsKey(x.Data.Produkt.Oid)).Select(x => x.Data.Produkt.Oid).ToArray();

                        _ = Task.Run(() =>
                            {
                                try
                                {
                                    if (oids.Length > 0)
                                    {
                                        var s = SupervisorCore.GetSession();
                                        try
                                        {
                                            var sklad = Role.RolePrihlasenehouzivatele.Sklad.Oid;
                                            var lokace = Role.RolePrihlasenehouzivatele.Sklad.MaLokace;
                                            var minus7 = DateTime.Today.AddDays(-7);

                                            var data = s.Query<SkladovaKartaSerieLokace>().Where(x => oids.Contains(x.Produkt.Oid) && x.Sklad.Oid == sklad && x.ZustatekMnozstvi > 0 && x.Lokace.MistoKBaleni == false).Select(x => new
                                            { oid = x.Produkt.Oid, skladem = x.ZustatekMnozstvi, lokace = x.Lokace.Nazev }).ToArray();



                                            foreach (var item in data)
                                            {
                                                var lp = new Tuple<string, double>(item.lokace, item.skladem);
                                                if (Cache.TryGetValue(item.oid, out var l))
                                                    l.Add(lp);
                                                else
                                                    Cache.Add(item.oid, new List<Tuple<string, double>>() { lp });
                                            }

                                            // Row properties are bound to the UI, so they are
                                            // updated on the main thread, and only there is
                                            // nacitam cleared after a successful load.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                foreach (var ppp in this.Radky)
                                                {
                                                    if (ppp.Data?.Produkt?.Oid > 0)
                                                        if (Cache.TryGetValue(ppp.Data.Produkt.Oid, out var l))
                                                        {
                                                            ppp.Skladem = l.Sum(x => x.Item2);
                                                            ppp.Lokace = String.Join(", ", l.Select(x => x.Item1 + " - " + x.Item2.ToString()));
                                                        }
                                                }

                                                nacitam = false;
                                                return;
                                            });
                                        }
                                        finally
                                        {
                                            s?.Dispose();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SupervisorCore.LogException(ex);
                                    // Clears the guard after a failure so that a later call can
                                    // try again.
                                    nacitam = false;
                                }
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Repeats the main-thread step of NahrejDalsiData: applies cached stock to every row whose
        /// product has an entry, then clears nacitam.
        /// </summary>
        void axv()
        {
            foreach (var ppp in this.Radky)
            {
                if (ppp.Data?.Produkt?.Oid > 0)
                    if (Cache.TryGetValue(ppp.Data.Produkt.Oid, out var l))
                    {
                        ppp.Skladem = l.Sum(x => x.Item2);
                        ppp.Lokace = String.Join(", ", l.Select(x => x.Item1 + " - " + x.Item2.ToString()));
                    }
            }

            nacitam = false;
        }
    }
}
