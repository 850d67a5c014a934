/*
 * View model for a stock document whose rows are PohybProduktu, turning barcode scans and product
 * or series selections into row changes. TakeData sends each input to NactiBarcode,
 * PridejProduktDoPohybu or PridejSeriitDoPohybu. These either raise the count on a matching row or
 * add a new row to doklad.PohybyProduktu. Nabalit switches counting to NabaleneMnozstvi, capped at
 * Mnozstvi, shows only rows for stock items and forbids new rows. An ambiguous code is passed to
 * HledejPodleCK, which also answers the "hledejpodleck" message subscribed in the constructor and
 * dropped in Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Runtime.CompilerServices;

using Torravio.Mobile.Services;
using Xamarin.Forms;
using ZXing;
using Torravio.Mobile.Components;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using System.Reflection;
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    /// <summary>
    /// T is the document type, and W wraps each PohybProduktu row. The row collection given to the
    /// base is the document's PohybyProduktu property.
    /// </summary>
    public class SkladovyDokladViewModelBase<T, W> : DetailDataBaseViewModelRadky<T, PohybProduktu, W>, IRadky<AXDataWrapper<PohybProduktu>>
        where T : DatovyObjekt
        where W : AXDataWrapper<PohybProduktu>
    {
        /// <summary>
        /// The initializer is always overwritten by the constructor, whose parameter defaults to
        /// false.
        /// </summary>
        public bool Nabalit {get;set;} = true;

        public DateTime Datum {get;set;} = DateTime.Now;

        /// <summary>
        /// Maps a scanned code to an object. A PohybProduktu value lets NactiBarcode raise that
        /// row's count without a server lookup.
        /// </summary>
        Dictionary<string, object> nactenecarovekody = new Dictionary<string, object>();

        

        /// <summary>
        /// The subscription holds this instance until Cancel unsubscribes it. Incoming codes are
        /// ignored unless this model is the current one.
        /// </summary>
        public SkladovyDokladViewModelBase(Func<PohybProduktu, W> createWfunc, bool nabalit = false)
            : base(createWfunc, nameof(Doklad.PohybyProduktu))
            
        {
            this.Nabalit = nabalit;

            MessagingCenter.Subscribe(this, "hledejpodleck", (TorravioService x, string y) => {

                HledejPodleCK(y);
            });
        }

        /// <summary>
        /// True only for an unfinished document whose template is a SablonaPrijemka with PredPrijem
        /// set. It is false when Item is null or is not a Doklad.
        /// </summary>
        public bool Predprijem
        {
            get
            {
                Doklad doklad = Item as Doklad;
                if (doklad?.Sablona is SablonaPrijemka p)
                {
                    if (p.PredPrijem)
                    {
                        return doklad.JeRozpracovan;
                    }
                }
                return false;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);

           
        }

        public override bool EditAfterOpen => Nabalit;



        /// <summary>
        /// Returns whether the count changed. Decreasing a row whose active count is zero is
        /// refused. In Nabalit mode, adding stops at Mnozstvi: with Mnozstvi 3, NabaleneMnozstvi 2
        /// becomes 3 and returns true, and the next scan returns false. Otherwise the delta goes to
        /// Pozadovano or Mnozstvi and the method always returns true.
        /// </summary>
        public virtual bool PridejMnozstviDoPohybu(PohybProduktu pp, int delta = 1)
        {
            if((Nabalit ? pp.NabaleneMnozstvi : pp.Mnozstvi) == 0 && delta == -1)
            {
                return false;
            }

            if (Nabalit)
            {
                if (delta > 0 && pp.NabaleneMnozstvi >= pp.Mnozstvi)
                {
                    return false;
                }
                pp.NabaleneMnozstvi += delta;
                return true;
            }
            else
            {
                if (Predprijem)
				{
                    //pokud je to předpříjemka, ukládej do požadavku
                    pp.Pozadovano += delta;
				}
                else
				{
                    //jinak ukládej do mnoztsvi přímo
                    pp.Mnozstvi += delta;
				}
               
            }

            return true;

        }

        /// <summary>
        /// In Nabalit mode only rows whose product is a stock item are shown, and a row with no
        /// product is hidden.
        /// </summary>
        protected override Func<PohybProduktu, bool> OmezeniRadku => Nabalit ? new Func<PohybProduktu, bool>(x => x.Produkt?.JeSkladovaPolozka ?? false) : base.OmezeniRadku;

        /// <summary>
        /// Exact type comparison, so a subclass of Prijemka gives false.
        /// </summary>
        public bool JePrijemka => typeof(T) == typeof(Prijemka);

        public override void Cancel(bool nested)
        {
            base.Cancel(nested);

            MessagingCenter.Unsubscribe<TorravioService, string>(this, "hledejpodleck");
        }

        /// <summary>
        /// Chooses which document property a picked object fills. For a Prevodka with a location or
        /// store already set, the next pick goes to the target (NaLokaci, NaSklad), and a Vydejka
        /// with a store gets NaSklad. Zakazka matches subtypes too, while the other checks need the
        /// exact type. Anything else falls back to the base.
        /// </summary>
        protected override string GetDefaultMemberInfo(Type dataType)
        {
            if (this.Item is Doklad doklad)
            {
                if (dataType == typeof(UlozneMisto))
                {
                    if (doklad is Prevodka p && p.Lokace != null)
                    {
                        return nameof(Prevodka.NaLokaci);
                    }
                    else
                    {
                        return nameof(Doklad.Lokace);
                    }
                }

                if (typeof(Zakazka).IsAssignableFrom(dataType))
                {
                    return nameof(Doklad.Zakazka);
                }

                if (dataType == typeof(Sklad))
                {
                    if (doklad is Prevodka p && p.Sklad != null)
                    {
                        return nameof(Prevodka.NaSklad);
                    }
                    else if (doklad is Vydejka v && v.Sklad != null)
                    {
                        return nameof(Vydejka.NaSklad);
                    }
                    else
                    {
                        return nameof(Doklad.Sklad);
                    }
                }

                if (dataType == typeof(Subjekt))
                {
                    return nameof(Doklad.Subjekt);
                }
            }

            return base.GetDefaultMemberInfo(dataType);
        }

        /// <summary>
        /// Returns a completed task when this model is not the current one, so callers can always
        /// await it.
        /// </summary>
        public Task HledejPodleCK(string ck)
        {

            //očekává se parametr CK nalezených produktů a hledá shodu, pokud existuje více 
            //kódu, vykreslí je formou seznamu

            SupervisorMobile.HideLoading();
            if (this.Torravio?.CurrentModel == this)
            {
                MemberBeingSearched = nameof(PohybProduktu.Produkt);
                return this.Torravio?.Search<Produkt>(ck);
            }

            return Task.Delay(0);
        }

        /// <summary>
        /// Needs a Doklad in edit mode. Any exception hides the loading indicator and is reported
        /// by a beep instead of being thrown.
        /// </summary>
        public async Task NactiBarcode(Barcode barcode)
        {
            try
            {

                if (!(Item is Doklad doklad))
                {
                    return;
                }

                if (!JeEditovan)
                {
                    SupervisorMobile.BeepFalse("Přejděte do režimu editace!");

                    return;
                }

                int beeps = 0;

                PohybProduktu pohyb = null;

                // A row with a series is not incremented, since one series stays one row. A
                // refused increment jumps to the row and reports the maximum.
                if (nactenecarovekody != null &&
                        nactenecarovekody.TryGetValue(barcode.Code, out var val) && val is PohybProduktu _pp)
                {
                    if(_pp.Serie == null && !PridejMnozstviDoPohybu(_pp))
                    {
                        SkocNaradek(_pp);
                        SupervisorMobile.BeepMaxNabaleni(_pp.Produkt);
                        return;
                    }
                    
                    pohyb = _pp;
                    // Only this cache path sets pohyb, so the double beep at the end sounds only
                    // for cached codes.
                    beeps = 2;
                }
                else
                {
                    //pokud nelze nic nalézt v cache, zkusit to na serveru
                    SupervisorMobile.ShowLoading("hledám produkt ...");
                    // The lookup returns a string when several products match, a Serie, a Produkt,
                    // or null when nothing is found.
                    var produktneboserie = await CarovyKodObjektu.DejObjektPodleCarovehoKoduAsync(doklad.Session, barcode.Code);

                    if (produktneboserie is string s)
                    {
                        SupervisorMobile.ShowLoading("nalezeno více produktů ...");
                        SupervisorMobile.BeepFalse("");
                        await HledejPodleCK(s);
                        return;
                    }
                    else if (produktneboserie != null)
                    {
                        
                        if (produktneboserie is Serie n)
                        {
                            await PridejSeriitDoPohybu(n.Oid, n);
                        }

                        if (produktneboserie is Produkt p)
                        {
                            bool uspech = await PridejProduktDoPohybu(p.Oid, p);

                            // A failed add has already beeped inside PridejProduktDoPohybu, so
                            // this returns without a second signal.
                            if (!uspech)
                            {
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

                if (pohyb != null)
                {
                    SupervisorMobile.Beep(beeps);
                }
            }
            catch (Exception e)
            {
                SupervisorMobile.HideLoading();
                SupervisorMobile.BeepException(e);
            }
        }

        /// <summary>
        /// While saving, any input beeps and goes straight to the base. Otherwise barcodes, product
        /// oids and series oids are handled here, and other data goes to the base.
        /// </summary>
        public override Task TakeData(Type dataType, object data, string actionName = null)
        {
            if (!IsSaving)
            {
                if (data is Barcode code)
                {
                    return NactiBarcode(code);
                }
                else if (dataType == typeof(Produkt) && data is int oidProduktu)
                {
                    return PridejProduktDoPohybu(oidProduktu);
                }
                else if (dataType == typeof(Serie) && data is int oidSerie)
                {
                    return PridejSeriitDoPohybu(oidSerie);
                }
            }
            else
            {
                SupervisorMobile.BeepFalse("");
            }

            return base.TakeData(dataType, data, actionName);
        }

        /// <summary>
        /// The message carries the row wrapper, and the sender type is DetailDataBaseViewModel, so
        /// receivers must subscribe with that type.
        /// </summary>
        private void SkocNaradek(PohybProduktuWrapper r)
        {
            MessagingCenter.Send<DetailDataBaseViewModel, PohybProduktuWrapper>(this, "skocnaradek", r);
        }

        private void SkocNaradek(PohybProduktu pp)
        {


            // No jump happens when the row has no wrapper in Radky, for example when OmezeniRadku
            // hides it.
            var s = Radky.FirstOrDefault(x => x.Data == pp) as PohybProduktuWrapper;

            if (s != null)
            {
                SkocNaradek(s);
            }
        }

        /// <summary>
        /// Nabalit mode only counts existing rows and never adds new ones.
        /// </summary>
        public override bool MuzePridavatNoveRadky => base.MuzePridavatNoveRadky && !Nabalit;

        public Task<bool> PridejProduktDoPohybu(int oid, Produkt p = null)
        {
            if (Torravio != null)
            {
                if (this.Item is Doklad doklad)
                {
                    // Only products with no further breakdown are matched. A series-tracked
                    // product therefore always gets a new row here.
                    var pp = doklad.PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == oid && x.Produkt?.DalsiCleneni == DalsiCleneniProduktu.Žádné);

                    if (pp != null)
                    {

                        var bpp = PridejMnozstviDoPohybu(pp);


                        var ppw = Radky.FirstOrDefault(x => x.Data == pp) as PohybProduktuWrapper;

                        if (ppw != null)
                        {
                            //pokud je produkt nalezen mezi nabalenými
                            SkocNaradek(ppw);
                        }


                        // Sounds one beep for the first unit and two beeps above it. A refused
                        // increment, or a row without a wrapper, is reported as the maximum and
                        // returns false.
                        if (bpp && ppw != null)
                        {
                            // Reads the same counter that PridejMnozstviDoPohybu changed:
                            // NabaleneMnozstvi, then Pozadovano for a pre-receipt, else Mnozstvi.
                            var m = ppw.Nabalit ?
                                    (double?)ppw.Data?.NabaleneMnozstvi : ppw.Predprijem ?
                                    ppw.Data?.Pozadovano : ppw.Data?.Mnozstvi; ;
                            if (m == 1)
                            {
                                SupervisorMobile.Beep(1);
                            }
                            if (m > 1)
                            {
                                SupervisorMobile.Beep(2);
                            }

                        }
                        else
                        {
                            SupervisorMobile.BeepMaxNabaleni(pp.Produkt);
                            return Task.FromResult(false);
                        }

                        return Task.FromResult(bpp);
                    }
                    else
                    {
                        // When a new row is not allowed, pp is null here, so the report names the
                        // passed product p.
                        if (!MuzePridavatNoveRadky)
                        {
                            SupervisorMobile.BeepMaxNabaleni(pp?.Produkt ?? p);
                            return Task.FromResult(false);
                        }
                        
                            // The new row is built later on the main thread, and the method
                            // returns true before it exists. Errors inside only beep.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                SupervisorMobile.ShowLoading("přebírám produkt ...");
                                if (p == null)
                                {
                                    p = await doklad.Session.GetObjectByKeyAPIAsync<Produkt>(oid);
                                }

                                if (p != null)
                                {
                                    // Events stay suspended until the row has its quantity and
                                    // product, and the wrapper is looked up only after they
                                    // resume.
                                    doklad.PohybyProduktu.SuspendChangedEvents();
                                    var npp = new PohybProduktu(doklad.Session);


                                    doklad.PohybyProduktu.Add(npp);

                                    if (doklad is Prevodka)
                                    {
                                        npp.Strana = DruhPrijemVydejEnum.Neurceno;
                                    }

                                    // New rows are refused in Nabalit mode, so this adds 1 to
                                    // Pozadovano or Mnozstvi.
                                    PridejMnozstviDoPohybu(npp, 1);
                                    npp.Produkt = p;

                                    doklad.PohybyProduktu.ResumeChangedEvents();

                                    SupervisorMobile.HideLoading();

                                    var ppw = Radky.FirstOrDefault(x => x.Data == npp) as PohybProduktuWrapper;

                                    if (ppw != null)
                                    {
                                        SupervisorMobile.Beep(1);
                                        SkocNaradek(ppw);
                                    }


                                    //kontrola existence ve výdeji položek evidovaných na sériích
                                    if (npp.Strana == DruhPrijemVydejEnum.Výdej && npp.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
                                    {

                                        // A series-tracked product on the issue side can get a new
                                        // Serie tied to this row. The row is registered as a model
                                        // before the series page is pushed.
                                        if (await SupervisorMobile.ConfirmAsync(
                                            $"produkt {p.Nazev} je evidován na série, přejete si založit novou sérii?"))
                                        {
                                            npp.Serie = new Serie(npp.Session)
                                            {
                                                Produkt = npp.Produkt,
                                                Pohyb = npp
                                            };


                                            Torravio.AddModel(npp);


                                            await Shell.Current.Navigation.PushAsync(new Views.novaSeriePage(true, true));
                                        }
                                    }

                                }

                                SupervisorMobile.HideLoading();

                                // With ongoing saving enabled, the document is saved once more
                                // than 20 objects wait to be committed.
                                if (Torravio.Nastaveni.UkladatPrubezneSkladoveDoklady && Item?.Space?.NumberOfObjectsToCommit > 20)
                                {
                                    await this.Save(true);
                                }
                                }
                                catch (Exception e)
                                {
                                    SupervisorMobile.HideLoading();
                                    SupervisorMobile.BeepException(e);
                                }
                            });

                        
                    }

                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// An existing row with this series is only jumped to, never incremented. A new row starts
        /// with Mnozstvi 1 in every mode. If the series is not found, the loading indicator is
        /// hidden and nothing is added.
        /// </summary>
        public async Task PridejSeriitDoPohybu(int oid, Serie s = null)
        {
            if (Torravio != null)
            {
                if (this.Item is Doklad doklad)
                {
                    var pp = doklad.PohybyProduktu.FirstOrDefault(x => x.Serie?.Oid == oid);

                    if (pp == null)
                    {
                        SupervisorMobile.ShowLoading("načítám sérii...");
                        if (s == null)
                        {
                            s = await doklad.Session.GetObjectByKeyAsync<Serie>(oid);
                        }

                        if (s != null)
                        {
                            doklad.PohybyProduktu.SuspendChangedEvents();
                            var npp = new PohybProduktu(doklad.Session);

                            doklad.PohybyProduktu.Add(npp);
                            npp.Mnozstvi = 1;
                            npp.Serie = s;

                            // Transfer rows start with an undetermined side, as in
                            // PridejProduktDoPohybu.
                            if(doklad is Prevodka)
                            {
                                npp.Strana = DruhPrijemVydejEnum.Neurceno;
                            }
                            doklad.PohybyProduktu.ResumeChangedEvents();
                            pp = npp;
                        }

                        SupervisorMobile.HideLoading();
                    }

                    if (pp != null)
                    {
                        SkocNaradek(pp);
                    }
                }
            }
        }

    }
}
