/*
 * Builds stock-document view models whose rows are wrapped for display. For movement documents it
 * fills each row's stock on hand and product image after the rows change. Only products not yet in
 * a per-instance cache are queried, so each product is fetched at most once per view model. The
 * rows are then updated on the UI thread. A flag blocks overlapping loads unless forced and is
 * cleared on every exit path of a started load. The request variant only supplies its row wrapper
 * factory.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Torravio.Mobile.ViewModels
{
    public class SkladovyDokladViewModel<T> : SkladovyDokladViewModelBase<T, PohybProduktuWrapper> where T : DatovyObjekt
    {
        public SkladovyDokladViewModel(bool nabalit = false) : base((x) => new PohybProduktuWrapper(x) { Nabalit = nabalit }, nabalit)
        {
        }

        /// <summary>
        /// NahrejDalsiData catches its own exceptions, so this async void handler cannot raise one.
        /// </summary>
        protected async override void AfterRadkyChanged()
        {
            await NahrejDalsiData(false, true);
        }

        private bool nacitam;

        private Dictionary<int, Tuple<double, Views.ImageMetadata>> Cache = new Dictionary<int, Tuple<double, Views.ImageMetadata>>();

        public async Task NahrejDalsiData(bool force = false, bool images = true)
        {
            try
            {
                // Runs only for a Doklad with at least one row; if this check fails, the flag is
                // left unchanged.
                if ((force || !nacitam) && (Item is Doklad) && (Radky?.Any() ?? false))
                {
                    nacitam = true;
                    // A product appearing on several rows yields repeated Oids, but the query
                    // filters products by Contains and so still returns each product once.
                    var oids = Radky.Where(x => x.Data?.Produkt != null && !Cache.ContainsKey(x.Data.Produkt.Oid)).Select(x => x.Data.Produkt.Oid).ToArray();
                    if (oids.Length > 0)
                    {
                        await Task.Delay(250);
                        // Stock is read for the warehouse of the logged-in user's role.
                        var sklad = Role.RolePrihlasenehouzivatele.Sklad.Oid;

                        var polozky = await DevExpress.Xpo.XPQueryExtensions.Query<Produkt>(SupervisorCore.GetSession(default, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, default, false, default, true, "NahrejDalsiData"))
                  .Where(x => oids.Contains(x.Oid))
                  .Select(x => new
                  {
                      oid = x.Oid,
                      skladem = x.SkladoveZustatky.Where(y => y.Sklad.Oid == sklad).Max(y => y.ZustatekMnozstvi),
                      obrazek = images ? new Views.ImageMetadata(x.GUID.Obrazek.Nahled, (Guid?)x.GUID.GUID, x.GUID.Obrazek.CelyNazev, x.GUID.Obrazek.AktualniVerze.Url) : null
                  }).ToArrayAsync(new CancellationToken());
                        foreach (var pole in polozky)
                        {
                            // Keys are new here, because cached Oids were excluded from the query.
                            Cache.Add(pole.oid, new Tuple<double, Views.ImageMetadata>(pole.skladem, pole.obrazek));
                        }

                        // The flag is cleared only once rows are updated, so no new load starts
                        // until this runs.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            foreach (PohybProduktuWrapper radek in Radky)
                            {
                                // Rows without a product, or whose product Oid is 0, keep their
                                // current values.
                                if ((radek.Data?.Produkt?.Oid ?? 0) > 0)
                                {
                                    if (Cache.TryGetValue(radek.Data.Produkt.Oid, out var data))
                                    {
                                        // With images off, Item2 is null and the row's image is
                                        // cleared.
                                        radek.Image = data.Item2?.Picture;
                                        radek.Skladem = data.Item1;
                                    }
                                }
                            }
                            nacitam = false;
                        });
                    }
                    else
                    {
                        nacitam = false;
                    }
                }
            }
            catch
            {
                // Any failure is swallowed and the flag reset; products that failed never reached
                // the cache, so the next row change queries them again.
                nacitam = false;
            }
        }
    }

    public class PozadavekNaSkladovyDokladViewModel<T> : PozadavekNaSkladovyDokladViewModelBase<T, PozadavekNaProduktWrapper> where T : DatovyObjekt
    {
        /// <summary>
        /// Unlike the movement variant, the base constructor gets only the wrapper factory; nabalit
        /// reaches just each wrapper.
        /// </summary>
        public PozadavekNaSkladovyDokladViewModel(bool nabalit) : base((x) => new PozadavekNaProduktWrapper(x) { Nabalit = nabalit })
        {
        }


    }
}
