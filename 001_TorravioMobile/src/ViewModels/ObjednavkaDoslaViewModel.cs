/*
 * View model for an ObjednavkaDosla item that runs in one of two modes picked at construction.
 * With Nabalit set, it opens straight into editing, turns off validations and blocks new rows. It
 * also shows only stock rows that are available and not Vybaveno, and counts quantities into
 * NabaleneMnozstvi. Without Nabalit it defers to the base class. Whenever the rows change,
 * NahrejDalsiData queries per-product extras on a separate session in the background, keeps them
 * in Cache by product Oid, and copies them onto the row wrappers on the main thread. The nacitam
 * flag stops a new load from starting while one runs.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Mobile.Views;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class ObjednavkaDoslaViewModel : PozadavekNaSkladovyDokladViewModel<ObjednavkaDosla>
    {        
        /// <summary>
        /// True while NahrejDalsiData has a load in progress. Without force, further calls return
        /// at once. It is cleared on the background thread or the main thread, depending on how the
        /// work ends.
        /// </summary>
        private bool nacitam;
        public DateTime Datum { get; set; } = DateTime.Now;
        public bool Nabalit { get; set; } = true;
        /// <summary>
        /// Lives as long as the view model, so each product's extras are queried at most once.
        /// Later loads only fetch Oids that are not yet present.
        /// </summary>
        private Dictionary<int, DalsiDataObjednavkyDosle> Cache = new Dictionary<int, DalsiDataObjednavkyDosle>();

        /// <summary>
        /// The constructor argument replaces the property default of true, so a view model built
        /// with no argument has Nabalit false.
        /// </summary>
        public ObjednavkaDoslaViewModel(bool nabalit = false) : base(nabalit)
        {
            Nabalit = nabalit;
        }

        public bool JeReadOnlyNabalit
        {
            // In Nabalit mode the fields stay read-only even while the item is being edited.
            get { return JeReadOnly || Nabalit; }
        }

        public string Sklad
        {
            get
            {
                {
                    return Role.RolePrihlasenehouzivatele.Sklad.Kod;
                }
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Validations are switched off before the base notification runs, so handlers of
            // JeEditovan already see them disabled.
            if (propertyName == nameof(JeEditovan) && JeEditovan && Nabalit)
            {
                Item.DatovyProstor.PerformValidations = false;
            }

            base.OnPropertyChanged(propertyName);
        }

        public override bool EditAfterOpen
        {
            get { return Nabalit; }
        }

        protected override bool PridejMnozstviKPozadavku(PozadavekNaProdukt pp, int mnozstvi = 1)
        {
            if (Nabalit)
            {
                // Only a row already at or above its confirmed quantity is refused. With
                // PotvrzeneMnozstvi 5 and NabaleneMnozstvi 5 this returns false and nothing
                // changes; with 4 it adds mnozstvi and returns true.
                if (pp.NabaleneMnozstvi >= pp.PotvrzeneMnozstvi)
                {
                    return false;
                }

                pp.NabaleneMnozstvi += mnozstvi;
            }
            else
            {
                return base.PridejMnozstviKPozadavku(pp, mnozstvi);
            }

            return true;
        }

        protected override Produkt DejPozadavekPodleCK(string ck)
        {
            return base.DejPozadavekPodleCK(ck);
        }

        public bool Dokonceno { get; set; }

        public bool NeDokonceno
        {
            get
            {
                return Nabalit && !Dokonceno;
            }
        }

        public string CK2Find { get; set; }

        protected override Func<PozadavekNaProdukt, bool> OmezeniRadku
        {
            get
            {
                if (Nabalit)
                {
                    // A row with no Produkt fails the == true test and is hidden. A row needing 5
                    // with KDispoziciFirma2 of 4 is also hidden.
                    return x => x.Produkt?.JeSkladovaPolozka == true && x.KDispoziciFirma2 >= x.PotvrzeneMnozstvi && !x.Vybaveno;
                }

                return base.OmezeniRadku;
            }
        }

        protected override SortingCollection RadkyBackStoreSorting
        {
            get
            {
                // Rows load in CisloRadku order in both modes. For warehouses with locations,
                // NahrejDalsiData later re-sorts them by Poradi.
                var sc =  new SortingCollection();
                sc.Add(new SortProperty(nameof(PozadavekNaProdukt.CisloRadku), DevExpress.Xpo.DB.SortingDirection.Ascending));
                return sc;                
            }
        }

        /// <summary>
        /// The method is async void, so nothing awaits it. NahrejDalsiData catches and logs its own
        /// exceptions, and force is false, so a load already running is not restarted.
        /// </summary>
        protected override async void AfterRadkyChanged()
        {
            await NahrejDalsiData(false);
        }

        public override bool MuzePridavatNoveRadky
        {
            get
            {
                return !Nabalit;
            }            
        }

        public async Task NahrejDalsiData(bool force = false, bool images = true)
        {
            try
            {
                // All three conditions must hold, or the method does nothing and leaves nacitam as
                // it was.
                if (force || !nacitam)
                    if (Item is ObjednavkaDosla od)
                        if (Radky?.Any() == true)
                        {
                            nacitam = true;
                            // Oids are collected here on the calling thread, before the background
                            // task starts, and only for products missing from Cache.
                            var oids = Radky.Where(x => x.Data?.Produkt != null && !Cache.ContainsKey(x.Data.Produkt.Oid)).Select(x => x.Data.Produkt.Oid).ToArray();

                            // In Nabalit mode an empty VydejniMisto is filled from the signed-in
                            // role's warehouse. The object is loaded through the item's own
                            // session so it can be assigned to the item.
                            if (Nabalit && od.VydejniMisto == null)
                            {
                                var vydejniMisto = Role.RolePrihlasenehouzivatele.Sklad?.VydejniMisto?.Oid;
                                if (vydejniMisto.HasValue)
                                {
                                    od.VydejniMisto = await od.Session.GetObjectByKeyAsync<VydejniMisto>(vydejniMisto.Value);
                                }
                            }

                            // This reads every PozadavkyNaProdukt of the item, not just the
                            // filtered Radky. An item with no rows counts as Dokonceno.
                            Dokonceno = od.PozadavkyNaProdukt.All(x => !x.Produkt.JeSkladovaPolozka || x.Vybaveno);

                            // The task is not awaited, so callers that await this method resume
                            // before the extras arrive.
                            Task.Run(() =>
                            {
                                try
                                {
                                    if (oids.Length > 0)
                                    {
                                        using (var s = SupervisorCore.GetSession(null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists))
                                        {
                                            var malokace = Role.RolePrihlasenehouzivatele.Sklad.MaLokace;
                                            var sklad = Role.RolePrihlasenehouzivatele.Sklad.Oid;
                                            var datum = DateTime.Today.AddDays(-7);

                                            // With MaLokace, skladem and vydejka come back as 0
                                            // and locations are added below. Otherwise skladem is
                                            // the largest balance for this warehouse, and vydejka
                                            // is the sum of Strana 1 transfer movements in this
                                            // warehouse over the last seven days. Image metadata
                                            // is built only when images is true.
                                            var pr = s.Query<Produkt>().Where(x => oids.Contains(x.Oid)).Select(x => new { oid = x.Oid, skladem = malokace ? 0 : x.SkladoveZustatky.Where(y => y.Sklad.Oid == sklad).Max(y => y.ZustatekMnozstvi), lokace = malokace ? "" : null, obrazek = images ? new ImageMetadata(x.GUID.Obrazek.Nahled, x.GUID.GUID, x.GUID.Obrazek.CelyNazev, x.GUID.Obrazek.AktualniVerze.Url) : null, vydejka = malokace ? 0 : x.Pohyby.Where(y => (int)y.Strana == 1 && y.DP.JePrevod && y.Datum > datum && y.Sklad.Oid == sklad).Sum(y => y.Mnozstvi) }).ToArray();
                                            foreach (var row in pr)
                                            {
                                                Cache.Add(row.oid, new DalsiDataObjednavkyDosle(row.skladem, row.vydejka, row.obrazek));
                                            }

                                            if (malokace)
                                            {
                                                // Only locations flagged MistoKBaleni with a
                                                // positive balance are read. Each one is added under
                                                // its code as (Poradi, quantity, location Oid) to
                                                // the product's cached entry.
                                                var ll = s.Query<SkladovaKartaSerieLokace>().Where(x => oids.Contains(x.Produkt.Oid) && x.Lokace.MistoKBaleni && x.ZustatekMnozstvi > 0).Select(x => new { oid = x.Produkt.Oid, mn = x.ZustatekMnozstvi, p = x.Lokace.Poradi, k = x.Lokace.Kod, lokace = x.Lokace.Oid}).ToArray();
                                                foreach (var row in ll)
                                                {
                                                    if (Cache.TryGetValue(row.oid, out DalsiDataObjednavkyDosle value))
                                                    {
                                                        value.AddLokaci(row.k, new Tuple<int, double, int>(row.p, row.mn, row.lokace));
                                                    }
                                                }
                                            }
                                        }

                                        // Row wrappers are bound to the UI, so they are updated on
                                        // the main thread.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            foreach (PozadavekNaProduktWrapper row in Radky)
                                            {
                                                if (row.Data?.Produkt?.Oid > 0)
                                                {
                                                    if (Cache.TryGetValue(row.Data.Produkt.Oid, out DalsiDataObjednavkyDosle value))
                                                    {
                                                        if (Role.RolePrihlasenehouzivatele.Sklad.MaLokace)
                                                        {
                                                            row.Poradi = value.poradi;
                                                            // The location shown depends on the row's confirmed
                                                            // quantity, which dejlokaci uses to choose among the
                                                            // cached locations.
                                                            row.Lokace = value.dejlokaci(row.Data.PotvrzeneMnozstvi);
                                                        }
                                                        row.Image = value.image?.Picture;
                                                            // A negative balance is shown as 0, for example -3
                                                            // becomes 0.
                                                            row.Skladem = Math.Max(0, value.skladem);                                        
                                                        row.Vydejka = value.vydejka;
                                                        row.DalsiData = value;
                                                    }
                                                }
                                            }

                                            if (Role.RolePrihlasenehouzivatele.Sklad.MaLokace)
                                            {
                                                // A new collection replaces Radky, ordered by Poradi
                                                // from highest to lowest, so bindings receive a
                                                // fresh list rather than a moved one.
                                                Radky = new ObservableCollection<AXDataWrapper<PozadavekNaProdukt>>(Radky.OrderByDescending(x => ((PozadavekNaProduktWrapper)x).Poradi).ToArray());
                                            }

                                            // The flag is cleared only after the rows are updated,
                                            // so a load requested meanwhile does not interleave
                                            // with this one.
                                            nacitam = false;
                                        });
                                    }
                                    else
                                    {
                                        // When every product is already cached, the rows are not
                                        // refreshed from Cache here; only the flag is cleared.
                                        nacitam = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SupervisorCore.LogException(ex);
                                    nacitam = false;
                                }
                            });
                        }
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
                nacitam = false;
            }            
        }

        protected override string DejTitle()
        {
            if (Item is ObjednavkaDosla od)
            {
                // When HS_Obj holds text, it forms the title; otherwise the base title is used.
                if (!String.IsNullOrWhiteSpace(od.HS_Obj))
                {
                    return $"Obj. eshop {od.HS_Obj}";
                }
            }
            return base.DejTitle();
        }
    }
}
