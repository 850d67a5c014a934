/*
 * Handles the save and print buttons of the received-order detail page; both act on the order held
 * by the current view model of the TorravioService obtained through DependencyService. Saving
 * first checks packing completeness and the parcel count, then saves the model and unblocks the
 * order number, then finishes the order. For the Svoz delivery type, finishing means fulfilling
 * the order with delivery notes; for other types, it means reserving the order. Printing downloads
 * a PDF and sends it to the print service: the invoice for Svoz orders, or the order itself
 * otherwise. Errors are shown as alerts, and the loading indicator is hidden.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    [QueryProperty(nameof(Nabalit), "nabalit")]
    public partial class objednavkaDoslaPage : DetailPage
    {
        async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                var service = DependencyService.Get<TorravioService>();
                if (service?.CurrentModel is ObjednavkaDoslaViewModel model && model.Item is ObjednavkaDosla objednavka)
                {
                    // Only stock items that are not closed and whose packed quantity differs from
                    // the confirmed quantity count as incomplete, and the user may still choose to
                    // continue with a partial delivery note.
                    if (objednavka.PozadavkyNaProdukt.Any(x => x.Produkt.JeSkladovaPolozka && !x.Uzavreno && (x.PotvrzeneMnozstvi != x.NabaleneMnozstvi)))
                    {
                        if (!await SupervisorMobile.ConfirmAsync("Nekompletně nabalená objednávka, přejete si částečně vybavit dodací list?"))
                            return;
                    }

                    // A Svoz order with a parcel count of zero stops here, before anything is
                    // saved.
                    if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Svoz && objednavka.PocetBaliku == 0)
                    {
                        SupervisorMobile.Alert("Zadejte počet balíků! ");
                        return;
                    }

                    // When Save(true) returns false, the method returns before the number is
                    // unblocked or the order is finished.
                    if (false == await model.Save(true)) return;

                    objednavka.OdblokujCislo(false);

                    if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Svoz) // svoz
                    {
                        SupervisorMobile.ShowLoading("probíhá dokončení objednávky ...");

                        // Collects stock lines that are not yet fulfilled and whose packed
                        // quantity differs from the confirmed one, as tuples of Oid, packed
                        // quantity and false; for example, a line with 5 confirmed and 3 packed
                        // gives (Oid, 3, false).
                        var vychystatProdukty = objednavka.PozadavkyNaProdukt.Where(x => !x.Vybaveno && x.Produkt.JeSkladovaPolozka && (x.NabaleneMnozstvi != x.PotvrzeneMnozstvi))
                            .Select(x => new Tuple<int, double, bool>(x.Oid, x.NabaleneMnozstvi, false))
                            .ToArray();

                        // An empty selection is passed on as null rather than as an empty array.
                        if (!vychystatProdukty.Any()) vychystatProdukty = null;

                        var vysledek = await ObjednavkaDoslaValidace.HromadneVybaveniObjednavekDodacimiListyAsync(new[] { objednavka.Oid }, Role.RolePrihlasenehouzivatele?.Sklad?.Oid, vychystatProdukty);

                        SupervisorMobile.HideLoading();

                        // The order is marked done only when fulfilment returned at least one
                        // invoice; otherwise the flags are left unchanged and no message is shown.
                        if (vysledek.faktury.Any()) // hotovo
                        {
                            model.Dokonceno = true;
                            // Both notifications are raised so that bindings to Dokonceno and to
                            // NeDokonceno update together.
                            model.TriggerPropertyChanged(nameof(ObjednavkaDoslaViewModel.Dokonceno));
                            model.TriggerPropertyChanged(nameof(ObjednavkaDoslaViewModel.NeDokonceno));
                        }
                    }
                    else
                    {

                        SupervisorMobile.ShowLoading("probíhá dokončení objednávky ...");


                        // Orders of other delivery types are reserved instead, and the model is
                        // marked done without checking any result of the reservation.
                        await ObjednavkaDoslaValidace.HromadnaRezervaceObjednavekAsync(new object[] { objednavka.Oid });

                        model.Dokonceno = true;
                        model.TriggerPropertyChanged(nameof(ObjednavkaDoslaViewModel.Dokonceno));
                        model.TriggerPropertyChanged(nameof(ObjednavkaDoslaViewModel.NeDokonceno));

                        SupervisorMobile.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                // Hides the indicator in case the exception was thrown after ShowLoading.
                SupervisorMobile.HideLoading();
                SupervisorMobile.Alert(ex.Message);
            }
        }

        async void Print_Clicked(object sender, EventArgs e)
        {
            try
            {
                var service = DependencyService.Get<TorravioService>();

                if (service?.CurrentModel is ObjednavkaDoslaViewModel model && model.Item is ObjednavkaDosla objednavka)
                {
                    var print = Xamarin.Forms.DependencyService.Get<IPrintService>();
                    // If no print service is registered, the click does nothing.
                    if (print != null)
                    {
                        if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Svoz) // svoz
                        {
                            SupervisorMobile.ShowLoading("stahuji fakturu pdf ...");

                            // Takes the last invoice Oid among delivery notes whose product
                            // movements belong to this order's requests; when there is none, the
                            // default of 0 skips printing.
                            int faktura = await objednavka.Session.Query<DodaciList>()
                                .Where(x => x.PohybyProduktu.Any(y => y.Pozadavek.Doklad.Oid == objednavka.Oid) && (x.Faktura != null))
                                .Select(x => x.Faktura.Oid)
                                .LastOrDefaultAsync();

                            // When no invoice is found, the indicator stays visible until the
                            // HideLoading call at the end.
                            if (faktura > 0)
                            {
                                var prilohy = await API.PrintAsync<Alvilia.Aplikace.FakturaVystavena>(faktura, null);
                                SupervisorMobile.HideLoading();
                                print.PrintPdfFile(prilohy, faktura.ToString(), false);
                            }
                        }
                        else
                        {
                            SupervisorMobile.ShowLoading("stahuji objednávku pdf ...");

                            var prilohy = await API.PrintAsync<Alvilia.Aplikace.ObjednavkaDosla>(objednavka.Oid, null);
                            SupervisorMobile.HideLoading();
                            print.PrintPdfFile(prilohy, objednavka.Oid.ToString(), false);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await SupervisorMobile.AlertAsync(ex.Message);
            }

            // Runs after both success and failure, so the indicator is hidden even on paths that
            // left it showing.
            SupervisorMobile.HideLoading();
        }

    }
}
