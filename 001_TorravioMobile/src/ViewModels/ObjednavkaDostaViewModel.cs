/*
 * Builds the view models for an incoming order's product lines and for a single product movement.
 * ObjednavkaDoslaWrapper lists the order's product request rows sorted by row number, optionally
 * only stock items. After the rows change, it loads stock and images for their products on a
 * background task. It caches these per product Oid and copies them into the rows on the UI thread.
 * DalsiDataObjednavkyDosle holds per-product stock figures and location data and formats a picking
 * text across locations, while PohybProduktuViewModel exposes document-type flags for one movement
 * and maps lookup types to its properties.
 */
using Torravio.Mobile.Views;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class DalsiDataObjednavkyDosle
    {
        /// <summary>
        /// Location data is not set here; it is added later through AddLokaci.
        /// </summary>
        public DalsiDataObjednavkyDosle(double skladem, double vydejka,ImageMetadata image)
        {
            this.skladem = skladem;
            this.vydejka = vydejka;
            this.image = image;
        }


        public int produkt { get; set; }

        /// <summary>
        /// Highest first tuple item among the locations, or 0 when no location dictionary has been
        /// created yet.
        /// </summary>
        public int poradi
        {
            get
            {
                if (lokace == null) return 0;
                return lokace.OrderByDescending(x => x.Value.Item1).FirstOrDefault().Value.Item1;
            }
        }

        public double skladem { get; set; }
        public double vydejka { get; set; }

        public ImageMetadata image
        {
            get;
            set;
        }

    
        /// <summary>
        /// Keyed by location code; the first tuple item orders locations (higher first) and the
        /// second is the quantity at that location, while the third is not read here.
        /// </summary>
        public Dictionary<string, Tuple<int, double, int>> lokace { get; set; }



        /// <summary>
        /// Creates the dictionary on first use; Dictionary.Add throws if the same location code is
        /// added twice.
        /// </summary>
        public void AddLokaci(string kod,Tuple<int,double,int> data)
        {
            if(lokace == null)
            {
                lokace = new Dictionary<string, Tuple<int, double, int>>();
                
            }
            lokace.Add(kod, data);
        }

        /// <summary>
        /// Returns null without locations and only the code when there is exactly one. Otherwise it
        /// walks locations from the highest first item down, listing each one until the requested
        /// quantity is covered; each line shows the location's full quantity, not the part taken.
        /// Example: mnozstvi 5 with A(3), B(4), C(2): A takes 3 leaving 2, B takes 2 leaving 0, C
        /// gives q 0 and stops, so the result is "A - 3 ks" and "B - 4 ks" on two lines.
        /// </summary>
        public string dejlokaci(double mnozstvi)
        {
            var ll = (lokace?.OrderByDescending(x => x.Value.Item1))?.ToList();
            if (ll == null) return null;

           

            if (ll.Count==1)
            {
                return ll.First().Key;
            }
            else
            {
                string s = "";
                bool ffdl=true;
                foreach(var l in ll)
                {
                    var q =Math.Min(mnozstvi,l.Value.Item2);

                
                    // The walk ends once the quantity is used up, and also at any location holding
                    // zero or less, so locations after it are never listed.
                    if (q <= 0)
                    {
                        break;
                    }
                    else
                    {
                        // A newline is put only between entries, never before the first.
                        if(ffdl)
                        {
                            ffdl = false;

                        }else
                        {
                            s += Environment.NewLine;
                        }
                    }

                    s += $"{l.Key} - {l.Value.Item2:n0} ks";
                    mnozstvi -= q;

                }
                return s;
            }
        }

       
    }
    public class ObjednavkaDoslaWrapper : DetailDataBaseViewModelRadky<ObjednavkaDosla,PozadavekNaProdukt, PozadavekNaProduktWrapper>
    {
        public bool Nabalit { get; set; } = true;

        /// <summary>
        /// Product Oid to stock in the user's warehouse and image metadata; entries are only added,
        /// so a cached product is not queried again by this wrapper.
        /// </summary>
        private Dictionary<int, Tuple<double, ImageMetadata>> Cache = new Dictionary<int, Tuple<double, ImageMetadata>>();

        /// <summary>
        /// Starts true, so AfterRadkyChanged starts no load until NahrejDalsiData(true) has been
        /// called once; it is cleared again when a background load ends.
        /// </summary>
        bool nacitam = true;
        public ObjednavkaDoslaWrapper(bool nabalit) : base(x=>new PozadavekNaProduktWrapper(x), nameof(ObjednavkaDosla.PozadavkyNaProdukt))
       {
            Nabalit = nabalit;
        }

        public string CK2Find { get; set; }


        protected override Func<PozadavekNaProdukt, bool> OmezeniRadku
        {
            get
            {
                // Rows without a product count as non-stock and are hidden while packing.
                if (Nabalit) return x => x.Produkt?.JeSkladovaPolozka ?? false;
                return base.OmezeniRadku;
            }
        }

        protected override SortingCollection RadkyBackStoreSorting
        {
            get
            {
                return new SortingCollection(new SortProperty(nameof(PozadavekNaProdukt.CisloRadku), DevExpress.Xpo.DB.SortingDirection.Ascending));
            }
        }

        protected override void AfterRadkyChanged()
        {
            NahrejDalsiData();
        }

        /// <summary>
        /// A load starts only when forced or when none is running, and only if there are rows;
        /// nacitam is set before the task starts, so an unforced call in between is skipped.
        /// </summary>
        public void NahrejDalsiData(bool force=false)
        {
            if (force|| !nacitam)
            {
                if (Radky?.Any() ?? false)
                {
                    nacitam = true;
                    Task.Run(NactiDalsiDataNaPozadi);
                }
            }


        }

        /// <summary>
        /// Orders with an e-shop number show it in the title instead of the base title.
        /// </summary>
        protected override string DejTitle()
        {
            if (Item is ObjednavkaDosla o && !string.IsNullOrWhiteSpace(o.HS_Obj))
            {
                return "Obj. eshop " + o.HS_Obj;
            }
            return base.DejTitle();
        }

        private  void NactiDalsiDataNaPozadi()
        {
            try
            {
                Task.Delay(100);
                // Only products not yet in the cache are queried.
                var oids = Radky.Where(x => x.Data?.Produkt != null && (!Cache.ContainsKey(x.Data.Produkt.Oid))).Select(x => x.Data.Produkt.Oid).ToArray();
                if (oids.Length > 0)
                {
                    // Stock is counted only in the warehouse of the logged-in user's role.
                    int sklad = Alvilia.Aplikace.Role.RolePrihlasenehouzivatele.Sklad.Oid;
                    var xx = new Session().Query<Produkt>().Where(x => oids.Contains(x.Oid));

                    // Per product: the sum of balance minus reservation over its balances in that
                    // warehouse, plus image metadata taken from the product's GUID record.
                    var a = xx.Select(x => new { oid = x.Oid, skladem = x.SkladoveZustatky.Where(y => y.Sklad.Oid == sklad).Sum(y => (y.ZustatekMnozstvi - y.RezervaceMnozstvi)), sklademfirma = x.SkladoveZustatky.Sum(y => y.ZustatekMnozstvi - y.RezervaceMnozstvi), obrazek = new ImageMetadata(x.GUID.Obrazek.Nahled, x.GUID.GUID, x.GUID.Obrazek.CelyNazev, x.GUID.Obrazek.AktualniVerze.Url) }).ToArray();
                    foreach (var v in a)
                    {
                        Cache.Add(v.oid, new Tuple<double, ImageMetadata>(v.skladem, v.obrazek));
                    }

                    // The rows are bound to the UI, so their properties are set on the main
                    // thread, and nacitam is cleared there only after every row is updated.
                    Device.BeginInvokeOnMainThread(() => { 
                    foreach (PozadavekNaProduktWrapper rr in Radky)
                    {
                        if (rr.Data?.Produkt?.Oid > 0)
                        {
                            // Rows whose product is not in the cache yet are skipped.
                            if (Cache.TryGetValue(rr.Data.Produkt.Oid, out var kk))
                            {
                                rr.Image = kk.Item2.Picture;
                                rr.Skladem = kk.Item1;
                            }

                        }
                    }
                    nacitam =false;
                    });
                }
                else
                {
                    // Nothing new to fetch, but the flag must still be cleared, or later unforced
                    // calls would never load.
                    nacitam = false;
                }
                
            }catch
            {
                // Any failure also clears the flag so a later call can try again; rows keep their
                // previous values.
                nacitam = false;
            }

           
        }
    }

    /// <summary>
    /// Detail view model for one product movement; the Je and Neni flags let the page show or hide
    /// parts by the type of the movement's document.
    /// </summary>
    public class PohybProduktuViewModel : ItemDetailViewModel<PohybProduktu>
    {
        public PohybProduktuViewModel()
        {

        }

        public bool JePrijemka => Data?.Doklad is Prijemka;

        /// <summary>
        /// True only while editing and when the document is a receipt.
        /// </summary>
        public bool JePrijemkaVRezimuEditace => JeEditovan ? Data?.Doklad is Prijemka : false;
        public bool NeniPrijemkaVRezimuEditace => !JePrijemkaVRezimuEditace;

        /// <summary>
        /// True unless TorravioService data holds an entry whose DataType is Doklad or derives from
        /// it; also true when the service or its data is missing.
        /// </summary>
        public bool NeniZDokladu
        {
            get
            {
                var x = DependencyService.Get<Services.TorravioService>();
                return x?.Data?.Any(d => typeof(Doklad).IsAssignableFrom(d.DataType)) != true;
            }
        }

        public bool JePrevodka => Data?.Doklad is Prevodka;
        public bool NeniPrevodka => !JePrevodka;

        public bool NeniPrijemka => !JePrijemka;

        public bool JeVydejka => Data?.Doklad is Vydejka;
        public bool JeDodaciList => Data?.Doklad is DodaciList;

        /// <summary>
        /// Maps a lookup type name to the movement property it fills; a type named UlozneMisto
        /// fills Lokace, and unmatched names go to the base class.
        /// </summary>
        protected override string GetDefaultMemberInfo(Type dataType)
        {
            
            switch (dataType.Name)
            {
                case nameof(PohybProduktu.Produkt):
                    return nameof(PohybProduktu.Produkt);

                case nameof(PohybProduktu.Serie):
                    return nameof(PohybProduktu.Serie);

                case nameof(PozadavekNaProdukt.Sklad):
                    return nameof(PozadavekNaProdukt.Sklad);
                case "UlozneMisto":
                    return nameof(PohybProduktu.Lokace);

                default:
                    return base.GetDefaultMemberInfo(dataType);
            }
        }

        /// <summary>
        /// Opens the series page only when the movement already has a series.
        /// </summary>
        public async Task otevriSerii()
        {
            if (Data?.Serie != null)
            {
                await Shell.Current.Navigation.PushAsync(new novaSeriePage(true,true));
            }
            
        }
    }
}
