/*
 * Event handlers for vychystavaniPage that complete the current ObjednavkaDosla, print its PDF and
 * open a product image. The two order handlers read the same ObjednavkaDoslaViewModel from
 * TorravioService.CurrentModel. They return quietly when that model or its Item is missing.
 * Completion saves the model first, and only after a successful save calls the bulk server
 * operation chosen by ZpusobDodani.Typ. Printing uses the same Typ to choose between the invoice
 * and the order document. Order errors are shown through SupervisorMobile, while the image handler
 * ignores them.
 */
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Services;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Plugin.Media;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Alvilia.Aplikace.ObjednavkaDoslaValidace;

namespace Torravio.Mobile.Views
{
    [QueryProperty(nameof(Nabalit), "nabalit")]

    [DesignTimeVisible(false)]
    public partial class vychystavaniPage : ContentPage
    {


        async void Button_Clicked(object sender, EventArgs e)
        {
            var model = Xamarin.Forms.DependencyService.Get<TorravioService>()?.CurrentModel as ObjednavkaDoslaViewModel;
            if (model is null) return;
            var objednavka = model.Item as ObjednavkaDosla;
            if (objednavka is null) return;

            try
            {
                // The prompt appears only when some open stock item has a packed quantity that
                // differs from its confirmed one. Declining aborts before anything is saved.
                // Non-stock or already closed items never trigger it.
                if (objednavka.PozadavkyNaProdukt.Any(x => x.Produkt.JeSkladovaPolozka && !x.Uzavreno && x.PotvrzeneMnozstvi != x.NabaleneMnozstvi)
                    && !await SupervisorMobile.ConfirmAsync("Nekompletně nabalená objednávka, přejete si částečně vybavit dodací list?"))
                    return;

                // OkamziteDodani requires a package count. The check runs before Save, so a
                // missing count leaves nothing persisted.
                if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.OkamziteDodani && objednavka.PocetBaliku == 0)
                {
                    SupervisorMobile.Alert("Zadejte počet balíků! ");
                    return;
                }

                // If Save(true) returns false, the flow stops, so no server-side completion runs
                // for an unsaved order.
                if (await model.Save(true))
                {
                    objednavka.OdblokujCislo();
                    if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.OkamziteDodani)
                    {
                        SupervisorMobile.ShowLoading("probíhá dokončení objednávky ...");
                        // Overrides cover only stock items that are not yet dispatched and whose
                        // packed quantity differs from the confirmed one. Each becomes (Oid,
                        // packed quantity, false); for example, confirmed 5 and packed 3 gives
                        // (Oid, 3, false).
                        var vybaveniPolozek = objednavka.PozadavkyNaProdukt.Where(x => !x.Vybaveno && x.Produkt.JeSkladovaPolozka && x.NabaleneMnozstvi != x.PotvrzeneMnozstvi)
                                                                           .Select(x => new Tuple<int, double, bool>(x.Oid, x.NabaleneMnozstvi, false))
                                                                           .ToArray();
                        // An empty override list is passed as null, not as an empty array.
                        if (!vybaveniPolozek.Any())
                            vybaveniPolozek = null;
                        // Dispatches only this order from the logged-in user's warehouse Oid. That
                        // Oid is null when no role or warehouse is set.
                        var result = await HromadneVybaveniObjednavekDodacimiListyAsync(new[] { objednavka.Oid }, Role.RolePrihlasenehouzivatele?.Sklad?.Oid, vybaveniPolozek);
                        SupervisorMobile.HideLoading();
                        // The model is marked finished only if the dispatch returned at least one
                        // invoice. Otherwise the page stays unfinished and shows no message.
                        if (result.faktury.Any())
                        {
                            model.Dokonceno = true;
                            // Both Dokonceno and NeDokonceno are raised so that bindings to either
                            // flag refresh.
                            model.TriggerPropertyChanged(nameof(model.Dokonceno));
                            model.TriggerPropertyChanged(nameof(model.NeDokonceno));
                        }
                    }
                    else
                    {
                        SupervisorMobile.ShowLoading("probíhá dokončení objednávky ...");
                        // Other delivery types only reserve the order. They are marked finished
                        // unconditionally once the call returns.
                        await HromadnaRezervaceObjednavekAsync(new object[] { objednavka.Oid });
                        model.Dokonceno = true;
                        model.TriggerPropertyChanged(nameof(model.Dokonceno));
                        model.TriggerPropertyChanged(nameof(model.NeDokonceno));
                        SupervisorMobile.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                // The loading overlay must be hidden here because a failed server call skips the
                // HideLoading on the success path.
                SupervisorMobile.HideLoading();
                SupervisorMobile.Alert(ex.Message);
            }
        }

        private async void CmdFakturaPdf_Tapped(object sender, EventArgs e)
        {
            var model = Xamarin.Forms.DependencyService.Get<TorravioService>()?.CurrentModel as ObjednavkaDoslaViewModel;
            if (model is null) return;
            var objednavka = model.Item as ObjednavkaDosla;
            if (objednavka is null) return;

            var print = Xamarin.Forms.DependencyService.Get<IPrintService>();
            if (print is null) return;

            try
            {
                if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.OkamziteDodani)
                {
                    
                        SupervisorMobile.ShowLoading("stahuji fakturu pdf ...");
                        // Looks for an invoice through delivery notes whose product movements come
                        // from this order's requests and that carry an invoice. LastOrDefaultAsync
                        // yields 0 when none is found.
                        var fakturaId = await objednavka.Session.Query<DodaciList>()
                                                                .Where(x => x.PohybyProduktu.Any(y => y.Pozadavek.Doklad.Oid == objednavka.Oid) && x.Faktura != null)
                                                                .Select(x => x.Faktura.Oid).LastOrDefaultAsync();
                        // With no invoice yet, nothing is printed, and the HideLoading after the
                        // try block clears the overlay.
                        if (fakturaId > 0)
                        {
                            var stream = await Alvilia.Komunikace.API.PrintAsync<Alvilia.Aplikace.FakturaVystavena>(fakturaId);
                            SupervisorMobile.HideLoading();
                            print.PrintPdfFile(stream, fakturaId.ToString(), false);
                        }
                }
                else
                {
                    SupervisorMobile.ShowLoading("stahuji objednávku pdf ...");
                    var stream = await Alvilia.Komunikace.API.PrintAsync<ObjednavkaDosla>(objednavka.Oid);
                    SupervisorMobile.HideLoading();
                    print.PrintPdfFile(stream, objednavka.Oid.ToString(), false);
                }


            }
            catch (Exception ex)
            {
                await SupervisorMobile.AlertAsync(ex.Message);
            }
            // Runs after both branches, including the no-invoice and failure cases, so the overlay
            // is cleared there too.
            SupervisorMobile.HideLoading();

        }

        async void CommandContentGestureReframe_Tapped(object sender, EventArgs e)
        {
            // Tapping a row whose SwipeView is open only closes the swipe and does not open the
            // image.
            if (sender is Grid { Parent: { Parent: SwipeView parentParent } } && parentParent.IsOpen) { parentParent.Close(); return; }
            try
            {
                // Continues only when the row is bound to a wrapper holding a Produkt and the page
                // model is not busy.
                if (sender is BindableObject control && control.BindingContext is PredPohybProduktuWrapper { Data.Produkt: Produkt produkt } && this.BindingContext is PredPohybProduktuViewModel model && (model.IsBusy == false))
                {
                    var imageId = produkt.GUID?.GUID;
                    // Products without an image GUID open nothing.
                    if (imageId is null) return;
                    await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(produkt.GUID.Obrazek.Nahled, produkt.GUID?.GUID, produkt.GUID.Obrazek.CelyNazev, produkt.GUID.Obrazek.UrlAktualniVerze)));
                }
            }
            catch (Exception) { }
        }
    }


}
