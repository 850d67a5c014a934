/*
 * Keeps the current user's lines of a stock-count document up to date from barcode scans and from
 * products or series picked elsewhere. TakeData routes incoming data to NactiBarcode,
 * PridejProduktDoPohybu or PridejSeriitDoPohybu. A barcode lookup gives back a product, a series,
 * or a string that starts a product search through HledejPodleCK. The add methods either reuse an
 * existing line or create a new one with quantity 1, then beep and send "skocnaradek" with the
 * line's wrapper. The constructor subscribes to "hledejpodleck" and Cancel removes that
 * subscription.
 */
using Acr.UserDialogs;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using Xamarin.Forms;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;

namespace Torravio.Mobile.ViewModels
{
    public class InventuraZasobViewModel : DetailDataBaseViewModelRadky<InventuraZasob, RadekInventuryZasobUzivatele, RadekInventuryWrapper>
    {
        public InventuraZasobViewModel() : base((r) => new RadekInventuryWrapper(r), nameof(InventuraZasob.RadkyUzivatele))
        {
            MessagingCenter.Subscribe<TorravioService, String>(this, "hledejpodleck", (a, ck) =>
            {
                HledejPodleCK(ck);
            });
        }

        /// <summary>
        /// Shows only lines whose user Oid equals the logged-in user's Oid. When no one is logged
        /// in and a line has no user, both sides are null and the line is shown.
        /// </summary>
        protected override Func<RadekInventuryZasobUzivatele, bool> OmezeniRadku => (x) => x.Uzivatel?.Oid == Uzivatel.PrihlasenehyUzivatel?.Oid;

        public override void Cancel(bool nested)
        {
			base.Cancel(nested);
            // After cancel, the messaging center stops passing "hledejpodleck" searches to this
            // instance.
            MessagingCenter.Unsubscribe<TorravioService,string>(this, "hledejpodleck");
        }

		Dictionary<string, object> nactenecarovekody = new Dictionary<string, object>();

		protected override string GetDefaultMemberInfo(Type dataType)
		{
			// For a Doklad, a Subjekt sent to this model binds to the document's Subjekt member by
			// default.
			if (Item is Doklad && dataType == typeof(Subjekt))
			{
				return nameof(InventuraZasob.Subjekt);
			}
			return base.GetDefaultMemberInfo(dataType);
		}



		public Task HledejPodleCK(String ck)
		{
			SupervisorMobile.HideLoading();
			// The search runs only when this model is the current one; otherwise an already
			// completed task is returned. Produkt is marked as the member being searched before
			// the search starts.
			if (Torravio?.CurrentModel == this)
			{
				MemberBeingSearched = nameof(RadekInventuryZasobUzivatele.Produkt);
				return Torravio?.Search<Produkt>(ck);
			}
			return Task.Delay(0);
		}


		public async Task NactiBarcode(Barcode barcode)
		{
			try
			{
				var doklad = Item as Doklad; if (doklad == null) return;
				// Scans outside edit mode are refused with an error beep and an alert.
				if (JeEditovan == false)
				{
					Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);
					await SupervisorMobile.AlertAsync("Přejděte do režimu editace!");
					return;
				}
				int beeps = 0;
				RadekInventuryZasobUzivatele pohyb = null;


				// On a cache hit, a line without a series gains one unit and a series line keeps
				// its quantity; both cases end with two confirmation beeps.
				if (nactenecarovekody != null && nactenecarovekody.TryGetValue(barcode.Code, out var produktneboserie) && produktneboserie is RadekInventuryZasobUzivatele pp)
				{
					if (pp.Serie == null)
					{
						pp.Mnozstvi += 1;
					}
					pohyb = pp;
					beeps = 2;
				}
				else
				{
					SupervisorMobile.ShowLoading($"hledám produkt ...");

						// A string result is handed to HledejPodleCK as search text and scanning
						// stops there. A Serie or Produkt result is added to the document, and a
						// null result gives an error beep.
						produktneboserie = await CarovyKodObjektu.DejObjektPodleCarovehoKoduAsync(doklad.Session, barcode.Code);
					if (produktneboserie is string groupChyba)
					{
						SupervisorMobile.ShowLoading($"nalezeno více produktů ...");
						Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);

						await this.HledejPodleCK(groupChyba);
						return;
					}
					if (produktneboserie != null)
					{
						if (produktneboserie is Serie se)
							await PridejSeriitDoPohybu(se.Oid, se);
						if (produktneboserie is Produkt p)
							await PridejProduktDoPohybu(p.Oid, p);
					}
					else
					{
						Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);
					}
						SupervisorMobile.HideLoading();
				}
				// Only the cache-hit branch sets pohyb. The other branches beep through
				// SkocNaradek.
				if (pohyb != null)
					Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(beeps, false);
			}
			catch (Exception e)
			{
				SupervisorMobile.HideLoading();
				await SupervisorMobile.AlertAsync(e.Message);
				Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);
			}
		}


		public override Task TakeData(Type dataType, object data, string actionName = null)
		{
			// While saving, incoming data gets an error beep and goes straight to base.TakeData.
			// For Produkt and Serie, an int payload is read as the object's Oid.
			if (!IsSaving)
			{
				if (data is Barcode)
				{
					var barcode = (Barcode)data;
					return NactiBarcode(barcode);
				}
				if (dataType == typeof(Produkt) && data is int tivProduktu)
				{
					return this.PridejProduktDoPohybu(tivProduktu);
				}
				if (dataType == typeof(Serie) && data is int tivSeriitu)
				{
					return this.PridejSeriitDoPohybu(tivSeriitu);
				}
			}
			else
			{
				Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);
			}
			return base.TakeData(dataType, data, actionName);
				

		}


		void SkocNaradek(RadekInventuryWrapper r)
		{
			// One beep means the line holds quantity 1 and two beeps mean it holds more, so the
			// user hears whether a line was just created or raised.
			if (r != null && r.Data?.Mnozstvi == 1) Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, false);
			if (r != null && r.Data?.Mnozstvi > 1) Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(2, false);

			Xamarin.Forms.MessagingCenter.Send<DetailDataBaseViewModel, RadekInventuryWrapper>(this, "skocnaradek", r);
		}



		public Task<bool> PridejProduktDoPohybu(int oid, Produkt p = null)
		{
			if (this.Torravio != null)
			{
				if (Item is InventuraZasob doklad)
				{
					// A scan reuses an existing line only when the product's DalsiCleneni is 0;
					// any other product gets a new line on every scan.
					var pp = doklad.RadkyUzivatele.FirstOrDefault(x => x.Produkt?.Oid == oid && x.Produkt?.DalsiCleneni == 0);
					if (pp != null)
					{
						pp.Mnozstvi++;
						var r = Radky.FirstOrDefault(x => x.Data == pp) as RadekInventuryWrapper;
						if (r != null)
						{
							SkocNaradek(r);
						}
					}
					else
					{
						// The new line is built on the main thread. The method returns a completed
						// true before that work finishes, so awaiting callers do not wait for the
						// line.
						Device.BeginInvokeOnMainThread(async () =>
						{
							try
							{
							SupervisorMobile.ShowLoading($"přebírám produkt ...");
							if (p == null)
								p = (await doklad.Session.GetObjectByKeyAPIAsync<Produkt>(oid));


							if (p != null)
							{
								// Change events on PohybyProduktu stay suspended while the line is
								// added and its quantity and product are set, and resume
								// afterwards.
								doklad.PohybyProduktu.SuspendChangedEvents();
								var npp = new RadekInventuryZasobUzivatele(doklad.Session); doklad.RadkyUzivatele.Add(npp);
								npp.Mnozstvi = 1;
								npp.Produkt = p;
								doklad.PohybyProduktu.ResumeChangedEvents();
								SupervisorMobile.HideLoading();
								var vr = Radky.FirstOrDefault(x => x.Data == npp) as RadekInventuryWrapper;
								if (vr != null)
								{
									SkocNaradek(vr);
								}

							}

							// With ongoing saving enabled, a save starts once more than 20 objects
							// wait to be committed, for example at 21 but not at 20.
							if (this.Torravio.Nastaveni.UkladatPrubezneSkladoveDoklady && Item?.Space?.NumberOfObjectsToCommit > 20)
							{
								await Save(true);
							}
							}
							catch (Exception e)
							{
								SupervisorMobile.HideLoading();
								await SupervisorMobile.AlertAsync(e.Message);
								Xamarin.Forms.DependencyService.Get<IBeeping>()?.Beep(1, true);
							}

						});
					}
				}
			}
			return Task.FromResult(true);
		}


		public async Task PridejSeriitDoPohybu(int oid, Serie s = null)
		{
			if (this.Torravio != null)
			{
				if (Item is InventuraZasob doklad)
				{
					// A series line already present is not incremented, only jumped to. Its beep
					// therefore reflects the quantity it already holds.
					var pp = doklad.RadkyUzivatele.FirstOrDefault(x => x.Serie?.Oid == oid);
					if (pp == null)
					{
						SupervisorMobile.ShowLoading($"načítám sérii...");
						{
							if (s == null)
								s = await doklad.Session.GetObjectByKeyAsync<Serie>(oid);

							if (s != null)
							{
								doklad.PohybyProduktu.SuspendChangedEvents();
								var v = new RadekInventuryZasobUzivatele(doklad.Session);
								doklad.RadkyUzivatele.Add(v);
								v.Mnozstvi = 1;
								v.Serie = s;
								doklad.PohybyProduktu.ResumeChangedEvents();
								pp = v;
							}
							SupervisorMobile.HideLoading();
						}
					}

					if (pp != null)
					{
						var r = Radky.FirstOrDefault(x => x.Data == pp) as RadekInventuryWrapper;
						if (r != null)
						{
							SkocNaradek(r);
						}

					}
				}
			}
		}
	}
}
