/*
 * A view model for a company detail screen that loads several read-only lists from the XPO session
 * of the shown Item: product movements, sales totals by type and year, high-priority activities,
 * ledger entries and series. Most Load methods run only while their list is still null, unless a
 * force flag is passed. They filter by the item's Oid or by the Ico from Data, project the rows
 * into anonymous objects, store the result as a plain IEnumerable and raise PropertyChanged so
 * bindings refresh. The filter toggle properties store their flag, notify, and then queue a forced
 * reload on the main thread.
 */
using Acr.UserDialogs;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class FirmaViewModel : ItemDetailViewModel<Firma>
    {

        public FirmaViewModel()
        {
        }

        /// <summary>
        /// Filter flags start false. LoadPohyby reads pouzeProdeje and pouzeZbozi, and LoadSaldo
        /// reads pouzePoSplatnosti when it builds its query.
        /// </summary>
        bool pouzeProdeje;
        bool pouzeZbozi;
        bool pouzePoSplatnosti;

        /// <summary>
        /// The lists are typed as non-generic IEnumerable because they hold anonymous types, which
        /// cannot be named. Bindings read the projected members by name.
        /// </summary>
        public System.Collections.IEnumerable Pohyby { get; private set; }

        public System.Collections.IEnumerable ProdejeZaTypy { get; private set; }

        public System.Collections.IEnumerable ProdejeVCase { get; private set; }

		public System.Collections.IEnumerable Aktivity { get; private set; }

		/// <summary>
		/// Starts true, so the first ledger load shows only entries that still have an amount left
		/// to pay.
		/// </summary>
		bool pouzeNeuhrazene = true;

        public bool PouzeProdeje
        {
            get
            {
                return pouzeProdeje;
            }

            set
            {
                // The equality guard skips both the notification and the reload when a binding
                // writes back the same value.
                if (this.pouzeProdeje == value) return;
                this.pouzeProdeje = value;
                OnPropertyChanged(nameof(PouzeProdeje));
                // The reload is queued through BeginInvokeOnMainThread, so the setter returns
                // before it runs. Passing true replaces the already loaded Pohyby.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.LoadPohyby(true);
                });

            }
        }

        public bool PouzeZbozi
        {
            get
            {
                return pouzeZbozi;
            }

            set
            {
                if (this.pouzeZbozi == value) return;
                this.pouzeZbozi = value;
                OnPropertyChanged(nameof(PouzeZbozi));
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.LoadPohyby(true);
                });

            }
        }

        /// <summary>
        /// Runs only once: while Aktivity is non-null, later calls return without querying.
        /// </summary>
        public async Task LoadAktivity(bool dulezite = true)
        {
            if (Aktivity == null)
            {
                var oid = this.Item?.Oid;
                if (!oid.HasValue) return;

                // Keeps links whose subject belongs to this company and whose activity has
                // priority Vysoká. The HTML body is converted to plain text inside the projection.
                Aktivity = await Item.Session.Query<VazbaAktivityNaGUID>().Where(x => x.Subjekt.Firma.Oid == oid && x.Aktivita.Priorita == Aktivita.PrioritaEnum.Vysoká).
                    Select(x => new
                    {
                        Aktivita = AplikaceHelperCore.ConvertHTMLString2PlainString(x.Aktivita.Telo),
                        Zacatek = x.Aktivita.DatumOd,
                        Konec = x.Aktivita.DatumDo,
                        Text = x.Aktivita.DlouhyPopis,
                        Kategorie = x.Aktivita.Kategorie.Nazev,
                        Dulezitost = x.Aktivita.Priorita,
                        Uzivatel = x.Aktivita.Uzivatel.ThisString,
                        x.Aktivita.Bezpecnost
                    }
                    ).ToArrayAsync();
                OnPropertyChanged(nameof(Aktivity));
            }
         }
        public async Task LoadPohyby(bool force = false)
        {
            // Pohyby being null means it has not been loaded yet. The force flag reloads it
            // anyway.
            if (force || Pohyby == null)
            {
                var oid = this.Item?.Oid;
                // Without an item or Oid the method returns before IsBusy is set.
                if (!oid.HasValue) return;
                {
                    IsBusy = true;
                    try
                    {

                    var query = Item.Session.Query<PohybProduktu>().Where(x => x.Doklad.Subjekt.Firma.Oid == oid);
                    // The sales filter keeps movements whose DP code starts with "5".
                    if (PouzeProdeje) query = query.Where(x => x.DP.Kod.StartsWith("5"));
                    if (PouzeZbozi) query = query.Where(x => x.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka);
                    // Newest document date comes first, so the later Take(100) keeps the 100 most
                    // recent movements.
                    query = query.OrderByDescending(x => x.Doklad.Datum);

                    // CenaPoSleve is the unit price after discount, for example CastkaVynos 250
                    // with Mnozstvi 5 gives 50. When Mnozstvi is 0 it returns CastkaVynos itself,
                    // which avoids dividing by zero.
                    Pohyby = await query.Select(x =>
                          new
                          {
                              x.Oid,
                              x.Doklad.Datum,
                              Zakazka = x.Zakazka.Kod,
                              Doklad = x.Doklad.ThisString,
                              x.Mnozstvi,
                              x.Strana,
                              Sklad = x.Sklad.Kod,
                              Lokace = x.Lokace.Kod,
                              CenaVynos = x.CenaVynos,
                              Jednotka = x.Jednotka.Kod,
                              Mena = x.Doklad.Cenik.Mena.Kod,
                              x.Produkt.EAN,
                              Serie = x.Serie.Cislo,
                              Produkt = x.Produkt.Nazev,
                              ProduktKodDodavatele = x.Produkt.KodDodavatele,
                              ProduktKod = x.Produkt.Kod,
                              CenaPoSleve = x.Mnozstvi == 0 ? x.CastkaVynos : x.CastkaVynos / (decimal)x.Mnozstvi,
                              x.Sleva
                          }
                      ).Take(100).ToArrayAsync();

                    OnPropertyChanged(nameof(Pohyby));
                    }
                    catch (Exception)
                    {
                    }
                    // This runs after the try/catch, so IsBusy is cleared even when the query
                    // throws. In that case Pohyby keeps its previous value and no change is
                    // raised.
                    IsBusy = false;
                }
            }
        }



        public async Task LoadProdeje()
        {
            // Loads once. The pattern match requires Data.Ico to be a non-null string; otherwise
            // nothing happens and IsBusy is untouched.
            if (ProdejeZaTypy == null && this.Data?.Ico is string ico)
            {
                try
                {
                    IsBusy = true;

                    // The window covers three years back from today's date, for both queries
                    // below.
                    var oddata = DateTime.Today.AddYears(-3);

                    // Grouping by type name and RokPrubezny, with Castka summed, yields one total
                    // per type and year.
                    var query = await Item.Session.Query<DS_PohybProduktu>().Where(x=>x.Pobocka.Firma.Ico == ico&&x.Datum.Datum >= oddata).
                        GroupBy(x => new {x.Polozka.Typ1.Nazev, x.Datum.RokPrubezny}).Select(x=> new {Typ = x.Key.Nazev, Rok = x.Key.RokPrubezny, Castka = x.Sum(y=>y.Castka)}).ToArrayAsync();



                    // Pivots in memory to one row per Typ, taking the first of each group, and
                    // sums the rows whose RokPrubezny is -1, -2 or -3 into Rok1 to Rok3. For
                    // example, rows (A,-1,100) and (A,-2,40) give A with Rok1 100, Rok2 40 and
                    // Rok3 0, because an empty Sum is 0.
                    ProdejeZaTypy = query.GroupBy(x => x.Typ).Select(g => g.First()).Select(x => new
                    {
                        x.Typ,
                        Rok1 = query.Where(y => y.Typ == x.Typ && y.Rok == -1).Sum(y => y.Castka),
                        Rok2 = query.Where(y => y.Typ == x.Typ && y.Rok == -2).Sum(y => y.Castka),
                        Rok3 = query.Where(y => y.Typ == x.Typ && y.Rok == -3).Sum(y => y.Castka),
                    }).ToArray();
                    OnPropertyChanged(nameof(ProdejeZaTypy));

                    // The same filter, grouped by date, gives one daily total per day for
                    // ProdejeVCase.
                    var drivejsi = await Item.Session.Query<DS_PohybProduktu>().Where(x=>x.Pobocka.Firma.Ico == ico&&x.Datum.Datum >= oddata).GroupBy(x => new {x.Datum.Datum}).Select(x=>new {Datum = x.Key.Datum, Castka = x.Sum(y=>y.Castka)}).ToArrayAsync();

                    ProdejeVCase = drivejsi;
                    OnPropertyChanged(nameof(ProdejeVCase));
                }
                catch(Exception)
                {
                }
                IsBusy = false;
            }
        }

        public bool PouzeNeuhrazene
        {
            get
            {
                return pouzeNeuhrazene;
            }

            set
            {
                if (this.pouzeNeuhrazene == value) return;
                this.pouzeNeuhrazene = value;
                OnPropertyChanged(nameof(PouzeNeuhrazene));
                // Queues a forced LoadSaldo on the main thread, so the ledger list is rebuilt with
                // the new flag.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.LoadSaldo(true);
                });
            }
        }

        public bool PouzePoSplatnosti
        {
            get
            {
                return pouzePoSplatnosti;
            }

            set
            {
                if (this.pouzePoSplatnosti == value) return;
                this.pouzePoSplatnosti = value;
                OnPropertyChanged(nameof(PouzePoSplatnosti));
                // Changing this flag alters the result only while PouzeNeuhrazene is true, yet it
                // still triggers a reload.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.LoadSaldo(true);
                });

            }
        }

        public System.Collections.IEnumerable Saldo { get; private set; }
        public async Task LoadSaldo(bool force = false)
        {
            if (force || Saldo == null)
            {
                var oid = this.Item?.Oid;
                if (!oid.HasValue) return;
                {
                    IsBusy = true;
                    try
                    {
                    // Entries of this company are selected, newest document first; PouzeNeuhrazene
                    // limits them to a non-zero remaining amount.
                    var query = Item.Session.Query<PolozkaSaldokonta>().Where(x=>x.Subjekt.Firma.Oid == oid).OrderByDescending(x => x.Doklad.Datum).AsQueryable();
                    // The overdue filter is nested, so it applies only together with the unpaid
                    // filter. With both on, the list keeps unpaid entries whose due date is before
                    // today. With PouzeNeuhrazene off, every entry is shown whatever
                    // pouzePoSplatnosti holds.
                    if (PouzeNeuhrazene)
                    {
                        query = query.Where(x => x.CastkaZbyvaUhradit != 0);

                        if (pouzePoSplatnosti) query = query.Where(x => x.DatumSplatnosti < DateTime.Today);
                    }



                    // Unlike Pohyby, there is no Take limit here: every matching entry is loaded.
                    Saldo = await query.Select(x =>
                          new
                          {
                              x.Polozka,
                              VS = x.VariabilniSymbol,
                              Doklad = x.Doklad.ThisString,
                              x.DatumVzniku,
                              x.CastkaZbyvaUhradit,
                              x.MyDluzime,
                              x.OniDluzi,
                              x.DatumSplatnosti,
                              x.CastkaPredpis,
                              x.Mena.Kod
                          }
                      ).ToArrayAsync();

                    OnPropertyChanged(nameof(Saldo));
                    }
                    catch (Exception)
                    {
                    }
                    IsBusy = false;
                }
            }

        }

        /// <summary>
        /// Zero maps to Default, positive to Green, and anything else to Red. Because the test is
        /// negated, NaN fails both comparisons and also gives Red.
        /// </summary>
        public static Color ToColor(double mnozstvi)
        {
            if (mnozstvi == 0d) return Color.Default;
            if (!(mnozstvi > 0d)) return Color.Red;
            return Color.Green;
        }

        public async Task LoadSerie()
        {
            if (Serie == null)
            {
                var oid = Item?.Oid;
                if (!oid.HasValue) return;

                // Filters series by Produkt.Oid equal to the shown item's Oid.
                var seriearray = await Item.Session.Query<Serie>().Where(x => x.Produkt.Oid == oid.Value).
                    Select(x => new
                    {
                        x.Cislo,
                        Zustatek = x.NazevSkladu,
                        KDispozici = x.SkladovyZustatekMnozstvi,
                    }
                    ).ToArrayAsync();


                // Only location balances that are non-zero are kept, matched on Serie.Oid against
                // the same Oid.
                var lokaceQuery = Item.Session.Query<SkladovaKartaSerieLokace>().Where(x => x.Serie.Oid == oid.Value && x.ZustatekMnozstvi != 0).Select(x =>
                new
                {
                    Lokace = x.Lokace.Kod,
                    Sklad = x.Sklad.ThisString,
                    Zustatek = x.ZustatekMnozstvi
                });

                var lokace = await lokaceQuery.ToArrayAsync();

                // Serie is a deferred LINQ Select over the loaded arrays, so the projection runs
                // again each time it is enumerated. KDispozici joins the whole lokace array as "
                // Sklad (Lokace)" parts separated by commas, for example " S1 (A1), S2 (B3)".
                Serie = seriearray.Select(x =>
                new
                {
                    x.Cislo,
                    Zustatek = x.Zustatek,
                    KDispozici = string.Join(",", lokace.Select(y => " " + y.Sklad + " (" + y.Lokace + ")")),
                });



                OnPropertyChanged(nameof(Serie));
            }


        }

        /// <summary>
        /// Like Aktivity, it has no force flag: once set, LoadSerie never reloads it.
        /// </summary>
        public System.Collections.IEnumerable Serie { get; private set; }
    }

}
