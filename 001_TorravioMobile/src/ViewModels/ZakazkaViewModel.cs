/*
 * Lazily loads three lists for the Zakazka shown in this detail view: product movements, child
 * Zakazka records and work entries, each read through the item's XPO session. Each Load method
 * queries by the item's Oid and projects the rows to anonymous objects. It then assigns the list
 * property and raises change notification. While a list is non-null, its Load call returns without
 * querying. The pouzevlastni flag narrows the queries to the item itself, or for Podzakazky to its
 * direct children, and changing the flag clears all three lists so they are loaded again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    public class ZakazkaViewModel : ItemDetailViewModel<Zakazka>
    {
        /// <summary>
        /// Backing field for pouzevlastni; it starts false, so queries also reach one more level of
        /// children.
        /// </summary>
        bool pouzeVlastniPodzakazky;
        private bool _maPodzakazky;
        
        public ZakazkaViewModel()
        {
            
        }

        public IEnumerable Material { get; private set; }


        public bool MaPodzakazky
        {
            get { return _maPodzakazky;}
            set
            {
                _maPodzakazky = value;
                OnPropertyChanged(nameof(MaPodzakazky));
            }
        }



        protected override void BeforeSettingData(DatovyObjekt data)
        {
            base.BeforeSettingData(data);
            
        }

        /// <summary>
        /// Setting a new value nulls all three lists before notifying, so the next Load calls
        /// requery with the new filter. Assigning the current value returns early and keeps the
        /// loaded lists.
        /// </summary>
        public bool pouzevlastni
        {
            get => pouzeVlastniPodzakazky;

            set
            {
                if (pouzeVlastniPodzakazky == value) return;
                Material = null;
                Prace = null;
                Podzakazky = null;
                pouzeVlastniPodzakazky = value;
                OnPropertyChanged(nameof(pouzevlastni));
                OnPropertyChanged(nameof(Podzakazky));
                OnPropertyChanged(nameof(Material));
                OnPropertyChanged(nameof(Prace));
            }
        }

        public async Task LoadMaterial()
        {
            // A null Material means either never loaded or cleared by pouzevlastni.
            if (Material != null) return;
            // Nothing loads when Item is null or its Oid is not a boxed int.
            if (Item?.Oid is int oid)
            {
                
                IQueryable<PohybProduktu> query = Item.Session.Query<PohybProduktu>();
                // When true, only movements booked directly on this Zakazka match. Otherwise
                // movements on its children and grandchildren are included, that is rows whose
                // Zakazka's Parent or Parent.Parent has this Oid.
                if (pouzevlastni)
                {
                    query = query.Where(x => (x.Zakazka.Oid == oid));
                } else query = query.Where(x => (x.Zakazka.Oid == oid||x.Zakazka.Parent.Oid== oid||x.Zakazka.Parent.Parent.Oid == oid));
                // This projection runs in the query and fetches only the listed columns. Text
                // formatting and ToColor are applied afterwards by the second Select over the
                // loaded array.
                var r = await query.Select(x =>
                    new
                    {
                        Oid = x.Oid,
                        Serie = x.Serie.Cislo,
                        Datum = x.Doklad.Datum,
                        Zakazka = x.Zakazka.Kod,
                        Doklad = x.Doklad.ThisString,
                        Produkt = x.Text1,
                        ProduktSKodem = x.Produkt.ThisString,
                        AnoNe1 = x.AnoNe1,
                        Jednotka = x.Jednotka.Kod,
                        Mnozstvi = x.Mnozstvi,
                        Strana = x.Strana,
                        Sklad = x.Sklad.ThisString,
                        Lokace = x.Lokace.Kod
                    }).
                    ToArrayAsync();
                // Barva follows the sign of (int)Strana times Mnozstvi. For example, if
                // (int)Strana is -1 and Mnozstvi is 5, the product is -5 and the colour is Red.
                // Umisteni is Sklad followed by "(Lokace)", or Sklad alone when Lokace is null or
                // whitespace.
                Material = r.Select(x => new
                {
                    Oid = x.Oid,
                    Text = $"{x.Datum:d} {x.Doklad} {x.Zakazka}",
                    Zakazka = x.Zakazka,
                    Datum = x.Datum,
                    Doklad = x.Doklad,
                    Strana = x.Strana,
                    Serie = x.Serie,
                    Produkt = x.Produkt,
                   Mnozstvi = $"{x.Mnozstvi} {x.Jednotka}",
                    ProduktSKodem = x.ProduktSKodem,
                    AnoNe1 = x.AnoNe1,
                    Barva =ToColor((int)x.Strana * x.Mnozstvi),
                    Umisteni = $"{x.Sklad}{(string.IsNullOrWhiteSpace(x.Lokace) ? null : $"({x.Lokace})")}"
                    
                }).ToArray();
                OnPropertyChanged(nameof(Material));
           }
        }

        public IEnumerable Podzakazky { get; private set;}

        public async Task LoadPodzakazky()
        {
            if (Podzakazky != null) return;
            if (Item?.Oid is int oid)
            {
                
                IQueryable<Zakazka> query = Item.Session.Query<Zakazka>();
                // When true, only direct children match; otherwise grandchildren, whose
                // Parent.Parent has this Oid, are included too.
                if (pouzevlastni)
                {
                    query = query.Where(x => (x.Parent.Oid == oid));
                }
                else query = query.Where(x => (x.Parent.Oid == oid || x.Parent.Parent.Oid == oid));
                var r = await query.Select(x =>
                    new
                    {
                        Oid = x.Oid,
                        Kod = x.Kod,
                        Nazev = x.Nazev,
                        Subjekt = x.Odberatel.ThisString,
                        Text = x.ThisString,
                        Datum = x.DatumVzniku,
                        Stav = x.Stav.Nazev,
                        Barva = x.Stav.Barva,
                        Popis = x.Popis,
                    }).
                    ToArrayAsync();
                // The projected array is stored as is, with the colour taken from the Stav's Barva
                // value.
                Podzakazky = r;
                OnPropertyChanged(nameof(Podzakazky));
            }
        }

        public static Xamarin.Forms.Color ToColor(double mnozstvi)
        {
            // Zero gives Default and positive gives Green. Any other value, negative or NaN, falls
            // through to Red, because !(NaN > 0) is true.
            if (mnozstvi == 0) return Xamarin.Forms.Color.Default;
            if (!(mnozstvi > 0)) return Xamarin.Forms.Color.Red;
            return Xamarin.Forms.Color.Green;
        }

        /// <summary>
        /// Follows the same cache check and filter as LoadMaterial, but over work entries and
        /// without a second projection.
        /// </summary>
        public async Task LoadPrace()
        {
            if (Prace != null) return;
            if (Item?.Oid is int oid)
            {
                
                IQueryable<PohybPrace> query = Item.Session.Query<PohybPrace>();
                if (pouzevlastni)
                {
                    query = query.Where(x => (x.Zakazka.Oid == oid));
                } else query = query.Where(x => (x.Zakazka.Oid == oid||x.Zakazka.Parent.Oid== oid||x.Zakazka.Parent.Parent.Oid == oid));
                var r = await query.Select(x =>
                    new
                    {
                        Datum = x.Datum,
                       Zamestnanec = x.Zamestnanec.ThisString,
                       Prace = x.Text,
                       Hodin = x.Hodin
                    }).
                    ToArrayAsync();
                Prace = r;
                OnPropertyChanged(nameof(Prace));
            }
        }

        /// <summary>
        /// Null until LoadPrace runs or after pouzevlastni changes; it holds Datum, Zamestnanec,
        /// Prace and Hodin rows.
        /// </summary>
        public IEnumerable Prace { get; private set; }
    }
}
