/*
 * View model for one Serie item that loads two display lists on demand: its product movements and
 * its nonzero stock balances per location. Each loader runs only while its list is still null and
 * the item has an int Oid. It queries the item's own XPO session, formats the rows in memory, then
 * raises PropertyChanged so bindings refresh. Rows are anonymous types behind an untyped
 * IEnumerable, so bindings must match their property names exactly.
 */
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class SerieViewModel : ItemDetailViewModel<Serie>
    {
        public SerieViewModel()
        {

        }

        public System.Collections.IEnumerable Pohyby { get; private set; }

        public async Task LoadPohyby()
        {

            // A loaded list is non-null, so later calls skip the query. A null Item or a non-int
            // Oid also skips it.
            if (this.Pohyby == null && this.Item?.Oid is int oid)
            {
                this.IsBusy = true;
                try
                {

                var data = await this.Item.Session.Query<PohybProduktu>()
                    .Where(x => x.Serie.Oid == oid)
                    .Select(x => new
                    {
                        x.Oid,
                        x.Doklad.Datum,
                        Zakazka = x.Zakazka.Kod,
                        Serie = x.Serie.Cislo,
                        Doklad = x.Doklad.ThisString,
                        Jednotka = x.Jednotka.Kod,
                        x.Mnozstvi,
                        x.Strana,
                        Sklad = x.Sklad.ThisString,
                        Lokace = x.Lokace.Kod
                    })
                    .ToArrayAsync();

                // Runs in memory on the fetched array. For example, Strana cast to -1 with
                // Mnozstvi 5 gives -5, which is colored red.
                this.Pohyby = data.Select(x => new
                {
                    x.Oid,
                    Doklad = $"{x.Datum:d} {x.Doklad}",
                    Kod = x.Zakazka,
                    Cislo = x.Serie,
                    x.Datum,
                    ThisString = x.Doklad,
                    Mnozstvi = $"{x.Mnozstvi} {x.Jednotka}",
                    x.Strana,
                    Color = ToColor((int)x.Strana * x.Mnozstvi),
                    Sklad = x.Sklad + (string.IsNullOrWhiteSpace(x.Lokace) ? null : $"({x.Lokace})")
                })
                    .ToArray();

                this.OnPropertyChanged(nameof(this.Pohyby));
                }
                finally
                {
                    // Resets IsBusy even when the query throws. Pohyby then stays null, so a later
                    // call tries again.
                    this.IsBusy = false;
                }
            }
        }

        public static Color ToColor(double mnozstvi)
        {
            if (mnozstvi == 0) return Color.Default;
            // Written as not-greater-than-zero, so NaN also maps to red.
            if (!(mnozstvi > 0)) return Color.Red;
            return Color.Green;
        }

        public async Task LoadZustatky()
        {
            if (this.Zustatky == null && this.Item?.Oid is int oid)
            {
                // Unlike LoadPohyby, this loader never sets IsBusy. Zero balances are filtered out
                // in the query itself.
                var data = await this.Item.Session.Query<SkladovaKartaSerieLokace>()
                    .Where(x => x.Serie.Oid == oid && x.ZustatekMnozstvi != 0)
                    .Select(x => new
                    {
                        Lokace = x.Lokace.Kod,
                        Sklad = x.Sklad.ThisString,
                        Zustatek = x.ZustatekMnozstvi,
                        SkladSubjekt = x.Sklad.Subjekt.ThisString,
                        Jednotka = x.Produkt.Jednotka.Kod
                    })
                    .ToArrayAsync();

                this.Zustatky = data.Select(x => new
                {
                    Kod = x.Lokace,
                    x.Sklad,
                    x.Zustatek,
                    Mnozstvi = $"{x.Zustatek} {x.Jednotka}"
                })
                    .ToArray();

                this.OnPropertyChanged(nameof(this.Zustatky));
            }
        }

        public System.Collections.IEnumerable Zustatky { get; private set; }
    }
}
