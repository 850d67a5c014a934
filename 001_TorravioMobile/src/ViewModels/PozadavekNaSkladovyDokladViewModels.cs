/*
 * Wraps requested product lines of a document for display and adds scanned or picked products to
 * that document. PozadavekNaProduktWrapper turns a line's quantities, stock, location and currency
 * into display strings and colours, and re-raises change notifications when the underlying
 * quantities change. The generic base view model takes barcodes and product or series ids through
 * TakeData. It resolves each barcode to a series, a product or a bare code, and either raises the
 * quantity of a matching line or adds a new line. It then beeps and sends a message naming the row
 * to jump to. Between the constructor and Cancel it listens for the "hledejpodleck" message, which
 * runs a product search for the given code.
 */
using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    /// <summary>
    /// Holds view state that the data object does not carry, namely image, stock, location and
    /// issue quantity, next to the wrapped line. Its computed properties depend on both this state
    /// and the line's own fields.
    /// </summary>
    public class PozadavekNaProduktWrapper : AXDataWrapper<Alvilia.Aplikace.PozadavekNaProdukt>
    {
        /// <summary>
        /// Backing fields whose setters return early on an equal value. Otherwise they raise change
        /// events for the property itself and for the display property built from it.
        /// </summary>
        private byte[] image;
        private double skladem;
        private string lokace;
        private double vydejka;

        public PozadavekNaProduktWrapper(Alvilia.Aplikace.PozadavekNaProdukt pp) : base(pp)
        {
            // The handler is attached for the wrapper's lifetime, so quantity edits made anywhere
            // on the line refresh the bound colours and text.
            pp.Changed += Pp_Changed;
        }

        public string Localization
        {
            get
            {
                // The currency code of the line's document picks the culture: "EUR" gives "de-DE",
                // "PLN" gives "pl-PL", and any other code, including an unknown one, falls back to
                // "cs-CZ".
                if (Data.Doklad.Mena.Kod == "EUR")
                {
                    return "de-DE";
                }
                if (Data.Doklad.Mena.Kod == "PLN")
                {
                    return "pl-PL";
                }
                return "cs-CZ";
            }
        }

        public string MnozstviFormat
        {
            get
            {
                // Appends the line's unit code to a one-decimal numeric pattern, so a unit code of
                // "kg" yields "#.# kg".
                return "#.# " + Data.Jednotka.Kod;
            }
        }
        public bool Nabalit { get; set; }
        public bool StandartniMod => !Nabalit;

        private void Pp_Changed(object sender, DevExpress.Xpo.ObjectChangeEventArgs e)
        {
            // Only these two quantities feed the three derived properties below, so other property
            // changes are ignored.
            if(e.PropertyName == nameof(Alvilia.Aplikace.PozadavekNaProdukt.NabaleneMnozstvi) || e.PropertyName == nameof(Alvilia.Aplikace.PozadavekNaProdukt.PotvrzeneMnozstvi))
            {
                OnPropertyChanged("NabalenoBackColor");
                OnPropertyChanged("NabalenoTextColorColor");
                OnPropertyChanged("MnozstviJednotka");
            }
        }

        public bool JeObrazek
        {
            get
            {
                var b = Image;
                // A null or zero-length array both count as no image.
                return b != null && b.Length > 0;
            }
        }

        public byte[] Image
        {

            get { return image; }
            // JeObrazek is computed from Image, so it is raised here explicitly along with Image.
            set { if (image == value) { return;  } image = value; OnPropertyChanged(); OnPropertyChanged(nameof(JeObrazek)); }

        }

        public double Skladem
        {
            get => skladem;
            set { if (skladem == value) { return; } skladem = value; OnPropertyChanged(); OnPropertyChanged(nameof(SklademJednotka)); }
        }

        public string Lokace
        {
            get => lokace;
            set { if (lokace == value) { return; } lokace = value; OnPropertyChanged(); }
        }
        public DalsiDataObjednavkyDosle DalsiData { get; set; }
        public int Poradi { get; set; }
        public double Vydejka
        {
            get => vydejka;
            set { if (vydejka == value) { return; } vydejka = value; OnPropertyChanged(); OnPropertyChanged(nameof(VydejkaJednotka)); }
        }

        public Color NabalenoBackColor
        {
            get
            {
                if (JeKNabaleni)
                {
                    // When the line is being packed, red appears only for a stock item whose
                    // packed and confirmed amounts differ. For example, packed 2 of confirmed 3
                    // gives red. Non-stock items and matching amounts give green.
                    if (Data?.NabaleneMnozstvi != Data?.PotvrzeneMnozstvi)
                    {
                        if (Data.Produkt?.JeSkladovaPolozka == true)
                        {
                            return AppShell.RedColor;
                        }
                    }
                    return AppShell.GreenColor;
                }
                else
                {
                    return Color.Default;
                }
            }
        }

        public Color NabalenoTextColorColor
        {
            get
            {
                if (JeKNabaleni)
                {
                    return Color.White;
                }
                else
                {
                    return Color.Default;
                }
            }
        }

        public string MnozstviJednotka
        {
            get
            {
                // Example outputs: packing a stock item with packed 2 and confirmed 3 gives "2/3".
                // Packing a non-stock item gives "3". Outside packing mode it gives "3 ks".
                if (JeKNabaleni)
                {
                    if (Data.Produkt?.JeSkladovaPolozka ?? false)
                    {
                        return $"{Data.NabaleneMnozstvi}/{Data.PotvrzeneMnozstvi}";
                    }
                    return $"{Data.PotvrzeneMnozstvi}";
                }
                return $"{Data.PotvrzeneMnozstvi} ks";
            }

        }

        /// <summary>
        /// Packing mode applies only while the line is not closed, so a closed line shows the
        /// standard colours and text even when Nabalit is set.
        /// </summary>
        public bool JeKNabaleni { get { return Nabalit && !Data.Uzavreno ; } }

        public string SklademJednotka
        {
            get { return $"{Skladem} {Data.Jednotka?.Kod}"; }
        }

        public string VydejkaJednotka
        {
            get
            {
                // For a warehouse with locations the column shows the location text. Otherwise it
                // shows the received quantity with its unit.
                if (Data.Sklad.MaLokace)
                {
                    return Lokace;
                }
                return $"přij. {Vydejka} {Data.Jednotka?.Kod}";
            }
        }

        public Color VydejkaColor
        {
            get
            {
                // Blue marks a location-based warehouse. Otherwise green means some quantity was
                // received and the default colour means none.
                if (Data.Sklad.MaLokace)
                {
                    return AppShell.BlueColor;
                }
                if(Vydejka > 0)
                {
                    return AppShell.GreenColor;
                }
                return Color.Default;
            }
        }

        public string EAN
        {
            get
            {
                // Prefers the series' internal barcode, then the product's internal barcode, then
                // the product EAN. Because the product is dereferenced without a null check, the
                // line must have a product.
                return Data.Serie?.InterniCarovyKod ?? Data.Produkt.InterniCarovyKod ?? Data.Produkt.EAN;
            }
        }
    }

    /// <summary>
    /// Gives document detail screens the barcode and product-adding flow. W builds the row wrapper
    /// for each requested product line. The row features below, such as jumping to a row and
    /// checking its packing mode, apply only when W is PozadavekNaProduktWrapper.
    /// </summary>
    public class PozadavekNaSkladovyDokladViewModelBase<T, W> : DetailDataBaseViewModelRadky<T, Alvilia.Aplikace.PozadavekNaProdukt, W>, IRadky<AXDataWrapper<Alvilia.Aplikace.PozadavekNaProdukt>> 
        where T : Alvilia.Aplikace.DatovyObjekt
        where W : AXDataWrapper<Alvilia.Aplikace.PozadavekNaProdukt>
    {
        private Dictionary<string, object> nactenecarovekody = new Dictionary<string, object>();

        public PozadavekNaSkladovyDokladViewModelBase(Func<Alvilia.Aplikace.PozadavekNaProdukt, W> createWfunc) : base(createWfunc, nameof(Alvilia.Aplikace.Doklad.PozadavkyNaProdukt))
        {
            // The subscription holds this instance as subscriber until Cancel removes it. Without
            // that, a closed screen would still react to search requests.
            MessagingCenter.Subscribe<TorravioService, string>(this, "hledejpodleck", (s,ck) =>
            {
                HledejPodleCK(ck);
            });
        }
        public override void Cancel(bool nested)
        {
            base.Cancel(nested);
            MessagingCenter.Unsubscribe<TorravioService, string>(this, "hledejpodleck");
        }

        protected override string GetDefaultMemberInfo(Type dataType)
        {
            // When the item is a document, a search for an order, warehouse or subject is tied to
            // the matching document member. Other types and non-document items use the base
            // mapping.
            if (Item is Alvilia.Aplikace.Doklad)
            {
                if (dataType == typeof(Alvilia.Aplikace.Zakazka))
                {
                    return nameof(Alvilia.Aplikace.Doklad.Zakazka);
                }
                else if (dataType == typeof(Alvilia.Aplikace.Sklad))
                {
                    return nameof(Alvilia.Aplikace.Doklad.Sklad);
                }
                else if (dataType == typeof(Alvilia.Aplikace.Subjekt))
                {
                    return nameof(Alvilia.Aplikace.Doklad.Subjekt);
                }
            }
            return base.GetDefaultMemberInfo(dataType);
        }

        public Task HledejPodleCK(string ck)
        {
            SupervisorMobile.HideLoading();
            // Only the screen currently shown runs the search, so screens still subscribed in the
            // background ignore the message and return a completed task.
            if (Torravio?.CurrentModel == this)
            {
                MemberBeingSearched = "Produkt";
                return Torravio?.Search<Alvilia.Aplikace.Produkt>(ck);
            }
            return Task.Delay(0);
        }

        /// <summary>
        /// This is the hook that decides whether one more unit may be added. The base version
        /// always adds to the confirmed amount and accepts. Overrides can refuse by returning
        /// false, and callers then signal the maximum-packed beep.
        /// </summary>
        protected virtual bool PridejMnozstviKPozadavku(Alvilia.Aplikace.PozadavekNaProdukt pp, int mnozstvi = 1)
        {
            pp.PotvrzeneMnozstvi += mnozstvi;
            return true;
        }

        /// <summary>
        /// Resolves a bare code string to a product. The base returns null, which sends every
        /// ambiguous code to the interactive product search.
        /// </summary>
        protected virtual Alvilia.Aplikace.Produkt DejPozadavekPodleCK(string ck)
        {
            return null;
        }

        public async Task NactiBarcode(Barcode barcode)
        {
            try
            {
                // Barcodes are only handled while the edited item is a document.
                var doklad = this.Item as Alvilia.Aplikace.Doklad;
                if (doklad == null)
                {
                    return;
                }
                int beeps = 0;
                Alvilia.Aplikace.PozadavekNaProdukt pohyb = null;
                if (nactenecarovekody != null && nactenecarovekody.TryGetValue(barcode.Code, out object prd) && prd is Alvilia.Aplikace.PozadavekNaProdukt pp)
                {
                    if (pp.Serie == null && !PridejMnozstviKPozadavku(pp))
                    {
                        SupervisorMobile.BeepMaxNabaleni(pp.Produkt);
                        return;
                    }
                    pohyb = pp;
                    beeps = 2;
                }
                else
                {
                    SupervisorMobile.ShowLoading("hledám produkt ...");
                    // The lookup may return a series, a product, a bare code string or null. Each
                    // case is handled below, and null is reported as not found.
                    var produktneboserie = await Alvilia.Aplikace.CarovyKodObjektu.DejObjektPodleCarovehoKoduAsync(doklad.Session, barcode.Code);
                    if (produktneboserie is string ck)
                    {
                        // A code the lookup could not resolve to one object gets a second chance
                        // through DejPozadavekPodleCK. If that also fails, a search screen opens
                        // for the user to choose.
                        produktneboserie = DejPozadavekPodleCK(ck);
                        if (produktneboserie == null)
                        {
                            SupervisorMobile.ShowLoading("nalezeno více produktů ...");
                            SupervisorMobile.BeepFalse("");
                            await HledejPodleCK(ck);
                            return;
                        }
                    }

                    if (produktneboserie != null)
                    {
                        if(produktneboserie is Alvilia.Aplikace.Serie serie)
                        {
                            await PridejSeriitDoPohybu(serie.Oid, serie);
                        }
                        if (produktneboserie is Alvilia.Aplikace.Produkt produkt)
                        {
                            // The awaited result is false only when an existing line refuses more
                            // quantity or new lines are not allowed. A new line is added later on
                            // the main thread, after true has already been returned.
                            if(!await PridejProduktDoPohybu(produkt.Oid, produkt))
                            {
                                SupervisorMobile.BeepMaxNabaleni(produkt);
                                // Loading is hidden here because this return skips the shared
                                // HideLoading below.
                                SupervisorMobile.HideLoading();
                                return;
                            }
                        }
                    }
                    else
                    {
                        SupervisorMobile.BeepNotFound(barcode);
                    }
                    
                    SupervisorMobile.HideLoading();
                }
                if (pohyb != null && beeps > 0)
                {
                    SupervisorMobile.Beep(beeps);
                }
            }
            catch (Exception ex)
            {
                // Any failure in lookup or adding hides the loading indicator and reports the
                // exception with a beep, so the exception does not leave this method.
                SupervisorMobile.HideLoading();
                SupervisorMobile.BeepException(ex);
            }
        }

        public override Task TakeData(Type dataType, object data, string actionName = null)
        {
            // Routes incoming data: a scanned barcode goes through the full lookup, and a bare int
            // id is taken as a product or series key depending on dataType. Everything else goes
            // to the base class.
            if (data is Barcode)
            {
                var pos = (Barcode)data;
                return NactiBarcode(pos);
            } else if(dataType == typeof(Alvilia.Aplikace.Produkt) && data is int oid)
            {
                return PridejProduktDoPohybu(oid);
            } else if (dataType == typeof(Alvilia.Aplikace.Serie) && data is int soid)
            {
                return PridejSeriitDoPohybu(soid);
            }
            return base.TakeData(dataType, data, actionName);
        }

        private void SkocNaradek(PozadavekNaProduktWrapper r)
        {
            // Publishes the row under the "skocnaradek" message, with this instance as a
            // DetailDataBaseViewModel sender, for any subscriber that reacts to it.
            MessagingCenter.Send<DetailDataBaseViewModel, PozadavekNaProduktWrapper>(this, "skocnaradek", r);
        }

        public Task<bool> PridejProduktDoPohybu(int oid, Alvilia.Aplikace.Produkt p = null)
        {
            if (Torravio != null)
            {
                var doklad = Item as Alvilia.Aplikace.Doklad;
                if (doklad != null)
                {
                    // Only a line whose product has no further breakdown (Žádné) is reused. A
                    // product with another breakdown always gets a new line.
                    var pp = doklad.PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt?.Oid == oid && x.Produkt?.DalsiCleneni == Alvilia.Aplikace.DalsiCleneniProduktu.Žádné);
                    if (pp != null)
                    {        
                        var nabalit = PridejMnozstviKPozadavku(pp);                  
                        var r = Radky.FirstOrDefault(x => x.Data == pp) as PozadavekNaProduktWrapper;
                        if (r != null)
                        {
                            SkocNaradek(r);
                        }
                        if (nabalit)
                        {

                            // The beep follows the amount the row shows: the packed amount in
                            // packing mode, the confirmed amount otherwise. For example, a first
                            // unit gives 1 and one beep, and later units give two beeps. Without a
                            // row, the amount is null and there is no beep.
                            var mnozstvi = r?.Nabalit == true ? r?.Data?.NabaleneMnozstvi : r?.Data?.PotvrzeneMnozstvi;
                            if(mnozstvi == 1)
                            {
                                SupervisorMobile.Beep(1);
                            }
                            if (mnozstvi > 1)
                            {
                                SupervisorMobile.Beep(2);
                            }
                        }
                        else
                        {
                            SupervisorMobile.BeepMaxNabaleni(pp.Produkt);
                            return Task.FromResult(false);
                        }
                    }
                    else
                    {
                        // When new lines are not allowed, an unknown product is refused without
                        // any beep here.
                        if (!MuzePridavatNoveRadky)
                        {
                            return Task.FromResult(false);
                        }
                        // The new line is built on the main thread as a fire-and-forget action.
                        // The method returns true before the product is loaded or added, so errors
                        // surface only through the beep in the catch block.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool pozastaveno = false;
                            try
                            {
                            SupervisorMobile.ShowLoading($"přebírám produkt ...");
                            if (p == null)
                            {
                                // The product is fetched by key only when the caller did not pass
                                // it, as happens with ids coming through TakeData.
                                p = await doklad.Session.GetObjectByKeyAPIAsync<Alvilia.Aplikace.Produkt>(oid);
                            }
                            if (p != null)
                            {
                                Alvilia.Aplikace.CisZmenyItem cis = null;
                                if (Torravio.Nastaveni.VkladatPrubezne)
                                {
                                    // With continuous inserting enabled, a change entry is created
                                    // first and marked Revertovano once the new line has its
                                    // product.
                                    cis = doklad.NovaHodnotaPolozkyCisZmeny(null, CisZmenyDataObjektu.Vkladatprubezne, out bool _);
                                }
                                // Changed events of the collection stay suspended until the
                                // product is set, so listeners only see the line complete. Any
                                // exception between suspend and resume resumes them in the handler below.
                                doklad.PozadavkyNaProdukt.SuspendChangedEvents();
                                pozastaveno = true;
                                Alvilia.Aplikace.PozadavekNaProdukt npp = new Alvilia.Aplikace.PozadavekNaProdukt(doklad.Session);
                                // The line joins the collection before its quantity and product
                                // are set. Listeners see it only after events resume.
                                doklad.PozadavkyNaProdukt.Add(npp);
                                PridejMnozstviKPozadavku(npp);
                                if(doklad is Alvilia.Aplikace.ObjednavkaVystavena)
                                {
                                    npp.Strana = Alvilia.Aplikace.DruhPrijemVydejEnum.Neviditelny;
                                }
                                npp.Produkt = p;
                                if (cis != null)
                                {
                                    cis.Revertovano = true;
                                }
                                doklad.PozadavkyNaProdukt.ResumeChangedEvents();
                                pozastaveno = false;
                                SupervisorMobile.HideLoading();
                                // The wrapper is looked up after events resume. If no row matches
                                // the new line, there is neither a beep nor a jump.
                                var wrapper = Radky.FirstOrDefault(x => x.Data == npp) as PozadavekNaProduktWrapper;
                                if (wrapper != null)
                                {
                                    SupervisorMobile.Beep(1);
                                    SkocNaradek(wrapper);
                                }
                            }
                            SupervisorMobile.HideLoading();
                            // With continuous saving on, the document is saved once more than 20
                            // objects wait to be committed. For example, 21 pending objects
                            // trigger a save.
                            if (Torravio.Nastaveni.UkladatPrubezneSkladoveDoklady && Item?.Space?.NumberOfObjectsToCommit > 20)
                            {
                                await Save(true);
                            }
                            }
                            catch (Exception ex)
                            {
                                if (pozastaveno)
                                {
                                    doklad.PozadavkyNaProdukt.ResumeChangedEvents();
                                }
                                SupervisorMobile.HideLoading();
                                SupervisorMobile.BeepException(ex);
                            }
                        });
                    }
                }
            }
            // True is also returned when there is no Torravio or the item is not a document.
            return Task.FromResult(true);
        }

        public async Task PridejSeriitDoPohybu(int oid, Alvilia.Aplikace.Serie s = null)
        {
            
        }

    }
}
