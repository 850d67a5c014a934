/*
 * Loads and formats the data for a product detail screen: stock movements, prices, warehouse
 * balances and series for the current item, each read through the item's own XPO session. Each
 * Load method runs only while its property is still null and the item has an integer Oid, so calls
 * after a successful load do nothing, while an exception before assignment leaves the property
 * null for a later retry. Rows are projected into anonymous objects with ready-made display
 * strings and exposed as untyped IEnumerable, followed by a property change notification.
 */
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.CollectionView;
using Xamarin.Forms;
using Torravio.Mobile.Views;
using DevExpress.Xpo.DB;

namespace Torravio.Mobile.ViewModels
{
    public class ProduktViewModel : ItemDetailViewModel<Produkt>
    {
        public ProduktViewModel()
        {
        }

        public IEnumerable Pohyby { get; private set; }

        public async Task LoadPohyby()
        {
            // If Item is null the pattern fails, so nothing loads until an item is set.
            if (Pohyby == null && Item?.Oid is int oid)
            {
                IsBusy = true;
                try
                {
                // Only the selected columns are fetched, ordered newest document date first.
                var data = await Item.Session.Query<PohybProduktu>()
                                         .Where(x => x.Produkt.Oid == oid)
                                         .OrderByDescending(x => x.Doklad.Datum)
                                         .Select(x => new
                                         {
                                             x.Oid,
                                             x.Doklad.Datum,
                                             Zakazka = x.Zakazka.Kod,
                                             Doklad = x.Doklad.ThisString,
                                             Jednotka = x.Jednotka.Kod,
                                             x.Mnozstvi,
                                             x.Strana,
                                             Sklad = x.Sklad.ThisString,
                                             Lokace = x.Lokace.Kod
                                         })
                                         .ToArrayAsync();
                // Display strings are built in memory after the fetch. With Mnozstvi 5 and
                // Jednotka "ks", Ks becomes "5 ks". Sklad becomes "Main(A1)" when a location code
                // is present, and just "Main" when it is blank, because the null part interpolates
                // as empty.
                Pohyby = data.Select(x => new
                {
                    x.Oid,
                    DokladDatum = $"{x.Datum:d} {x.Doklad}",
                    x.Zakazka,
                    x.Datum,
                    x.Doklad,
                    Ks = $"{x.Mnozstvi} {x.Jednotka}",
                    x.Strana,
                    StranaColor = ToColor((int)x.Strana * x.Mnozstvi),
                    Sklad = $"{x.Sklad}{(string.IsNullOrWhiteSpace(x.Lokace) ? null : $"({x.Lokace})")}",
                }).ToArray();
                // The setter is a plain auto-property, so the view learns of the new list only
                // through this call.
                OnPropertyChanged(nameof(Pohyby));
                }
                finally
                {
                    // Runs even when a query throws, so the busy flag cannot stay set.
                    IsBusy = false;
                }
            }
        }

        public IEnumerable Ceny { get; private set; }

        public async Task LoadCeny()
        {
            // Unlike the other loads, this one does not touch IsBusy.
            if (Ceny == null && Item?.Oid is int oid)
            {
                // Cenik keeps the whole price-list-period object rather than a display string.
                var data = await Item.Session.Query<CenaProduktu>()
                                  .Where(x => x.Produkt.Oid == oid)
                                  .Select(x => new
                                  {
                                      Cenik = x.CenikNaObdobi,
                                      Mena = x.CenikNaObdobi.Cenik.Mena.Kod,
                                      CenaSDPH = x.CenaSDph,
                                      CenabezDPH = x.CenaBezDph
                                  })
                                  .ToArrayAsync();
                Ceny = data;
                OnPropertyChanged(nameof(Ceny));
            }
        }

        /// <summary>
        /// Maps only the sign: zero gives Color.Default, positive gives green, negative gives red.
        /// </summary>
        public static Color ToColor(double mnozstvi) => mnozstvi == 0 ? Color.Default : (mnozstvi > 0 ? Color.Green : Color.Red);

        public async Task LoadZustatky()
        {
            if (Zustatky == null && Item?.Oid is int oid)
            {
                IsBusy = true;
                try
                {
                // Fetches one row per stock card of this product.
                var data = await Item.Session.Query<SkladovaKarta>()
                                              .Where(x => x.Polozka.Oid == oid)
                                              .Select(x => new
                                              {
                                                  Sklad = x.Sklad.ThisString,
                                                  Zustatek = x.ZustatekMnozstvi,
                                                  KDispozici = x.MnozstviKDispozici,
                                                  Objednano = x.ObjednaneMnozstvi,
                                                  Rezervovano = x.RezervaceMnozstvi,
                                                  Naceste = x.NaCeste,
                                                  MJ = x.Polozka.Jednotka.Kod
                                              })
                                              .ToArrayAsync();
                // Fetches locations with a nonzero balance. They are matched to the cards below by
                // the warehouse display string.
                var lokace = await Item.Session.Query<SkladovaKartaSerieLokace>()
                    .Where(x => x.Produkt.Oid == oid && x.ZustatekMnozstvi != 0)
                    .Select(x => new
                    {
                        Lokce = x.Lokace.Kod,
                        Sklad = x.Sklad.ThisString,
                        Zustatek = x.ZustatekMnozstvi,
                    }).ToArrayAsync();

                // For each card, joins its warehouse's locations with newlines using the card's
                // unit. Locations A1 with 4 and B2 with 2 and unit "ks" give "A1 - 4 ks" and "B2 -
                // 2 ks" on separate lines. A warehouse with no location yields an empty string.
                Zustatky = data.Select(x => new
                {
                    x.Sklad,
                    x.Zustatek,
                    x.KDispozici,
                    K_dispozici = $"{x.KDispozici} {x.MJ}",
                    x.Objednano,
                    x.Rezervovano,
                    x.Naceste,
                    Lokace = string.Join(Environment.NewLine, lokace.Where(y => y.Sklad == x.Sklad).Select(y => $"{y.Lokce} - {y.Zustatek} {x.MJ}")),
                }).ToArray();
                OnPropertyChanged(nameof(Zustatky));
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// The setter is public, so assigning any non-null value from outside makes LoadZustatky
        /// skip its query.
        /// </summary>
        public IEnumerable Zustatky { get; set; }

        public async Task LoadSerie()
        {
            if (Serie == null && Item?.Oid is int oid)
            {
                IsBusy = true;
                try
                {
                var data = await Item.Session.Query<Serie>()
                                              .Where(x => x.Produkt.Oid == oid)
                                              .Select(x => new
                                              {
                                                  x.Oid,
                                                  x.Cislo,
                                                  IntEAN = x.InterniCarovyKod,
                                                  Sklad = x.NazevSkladu,
                                                  KDispozici = x.SkladovyZustatekMnozstvi,
                                                  Jednotka = x.Produkt.Jednotka.Kod,
                                              })
                                              .ToArrayAsync();
                // Here the warehouse is taken by Nazev and the unit from the series' product, and
                // rows are later matched to a series only by its Cislo.
                var lokace = await Item.Session.Query<SkladovaKartaSerieLokace>()
                    .Where(x => x.Produkt.Oid == oid && x.ZustatekMnozstvi != 0)
                    .Select(x => new
                    {
                        Serie = x.Serie.Cislo,
                        Lokace = x.Lokace.Kod,
                        Sklad = x.Sklad.Nazev,
                        Zustatek = x.ZustatekMnozstvi,
                        Jednotka = x.Serie.Produkt.Jednotka.Kod
                    }).ToArrayAsync();

                // Lokace is the warehouse name, followed, only when locations match the series
                // number, by a bracketed list such as "Main (4 ks | A1, 2 ks | B2)". Series
                // sharing the same Cislo receive the same location entries.
                Serie = data.Select((x) => new
                {
                    x.Oid,
                    x.Cislo,
                    x.IntEAN,
                    C_L_Dispozici = $"{x.KDispozici} {x.Jednotka}",
                    Lokace = $"{x.Sklad}{(lokace.Any(y => y.Serie == x.Cislo) ? $" ({string.Join(", ", lokace.Where(y => y.Serie == x.Cislo).Select(y => $"{y.Zustatek} {y.Jednotka} | {y.Lokace}"))})" : null)}"
                }).ToArray();
                OnPropertyChanged(nameof(Serie));
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        public IEnumerable Serie { get; private set; }
    }
}
