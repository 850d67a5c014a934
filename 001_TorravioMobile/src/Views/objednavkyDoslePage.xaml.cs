/*
 * Lists received orders (ObjednavkaDosla) as projected rows, with orders marked Dulezity first and
 * then by DatumDo. The nabalittoggle switch puts the page into a filtered mode: ontoogle gets a
 * set of order Oids from ObjednavkaDosla.DejObjednavkyKVybaveni on a background task and narrows
 * the list to those orders. The same switch decides the parameter passed when an item is opened.
 * Print and SendEmail download a PDF report for an order Oid, then either hand it to IPrintService
 * or attach it to an email draft.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvilia.Komunikace;
using System.Linq;
using DevExpress.Xpo;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
	public partial class objednavkyDoslePage : ListPage
	{

        public objednavkyDoslePage()
		{
			InitializeComponent ();
            // Dulezity maps to 0 and everything else to 1, so an important order due in ten days
            // still sorts above an unimportant one due tomorrow.
            CreateViewmodel<ObjednavkaDosla, ObjednavkyViewModel>(null).CreateItems(x => new { x.Oid,
                Mena = x.Mena.Kod,
                Text = x.ThisString,
                Description = x.PravniSubjektJmeno,
                x.DatumDo,
                x.Dulezity,
                Date = x.Datum, ZpusobUhrady = x.ZpusobUhrady.Nazev,
                ZpusobDodani = x.ZpusobDodani.Nazev,
                HSObj = x.HS_Obj,
                x.Castka,
                PocetKS = x.PozadavkyNaProdukt.Count,
                x.Poznamka,
                JePoznamka = !String.IsNullOrEmpty(x.Poznamka), 
                Adresa = x.ProvozovnaAdresa.ThisString 
            }, x => x.Oid, null).OrderBy=x=> x.OrderBy(y => y.Dulezity ? 0 : 1).ThenBy(y => y.DatumDo);
		}

        protected override string GetEditParameters()
        {
            // Returns "nabalit" only while the switch is on, so items open with that parameter
            // only in filtered mode.
            if ( !nabalittoggle.IsToggled ) return null;
            return "nabalit";
        }

        protected async Task SendEmail(object item)
        {
            // Anything that is not an int Oid is ignored without a message.
            if (item is int oid)
            {
                try
                {
                    SupervisorMobile.ShowLoading("stahuji sestavu pdf ...");
                    byte[] s = await HTTP.GetBytesAsync($"https://reports.example/api/objednavkyDosle/{item}.pdf");

                    SupervisorMobile.HideLoading();

                    // A null or empty download ends here quietly, with no email and no alert.
                    if (s != null && s.Any())
                    {
                        // If no order matches, data is null, so the next lines throw and the catch
                        // below shows the generic alert.
                        var data = await (from x in Session.DefaultSession.Query<ObjednavkaDosla>() where x.Oid == oid select new { x.ProvozovnaKontaktniEmail, x.Cislo }).FirstOrDefaultAsync();
                        var message = new Xamarin.Essentials.EmailMessage 
                        { Subject = $"V příloze posíláme objednávku č. {data.Cislo}",
                        To = new List<string> { data.ProvozovnaKontaktniEmail }};

                        // The file name contains the order number, so sending the same order again
                        // overwrites the cached PDF.
                        var file = Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, $"Objednávka došlá č. {data.Cislo}.pdf");
                        File.WriteAllBytes(file, s);
                        message.Attachments.Add(new Xamarin.Essentials.EmailAttachment(file));
                        await Xamarin.Essentials.Email.ComposeAsync(message);
                    }
                }
                catch (Exception ex)
                {
                    _ = ex;
                    // The loading overlay is hidden here as well, so a failed download does not
                    // leave it on screen.
                    SupervisorMobile.HideLoading();
                    await SupervisorMobile.AlertAsync("Něco se pokazilo ...");
                }
            }
        }

        protected override async Task Print(object item)
        {
            if (item is int)
            {
                try
                {
                    SupervisorMobile.ShowLoading("stahuji sestavu pdf ...");
                    Stream s = await HTTP.GetAsync($"https://reports.example/api/objednavkyDosle/{item}.pdf");

                    SupervisorMobile.HideLoading();
                    var service = DependencyService.Get<IPrintService>();
                    // If no IPrintService is registered, service is null and nothing prints, with
                    // no alert.
                    service?.PrintPdfFile(s, item.ToString(), false);
                }
                catch (Exception ex)
                {
                    _ = ex;
                    SupervisorMobile.HideLoading();
                    await SupervisorMobile.AlertAsync("Něco se pokazilo ...");
                }
            }
        }

        protected override void OnAppearing ()
        {

            // In filtered mode ontoogle runs instead of the base load, so reappearing re-applies
            // the filtered query.
            if ( nabalittoggle.IsToggled ) {
                ontoogle();
            } else {
                base.OnAppearing();
            }
        }

        void Switch_Toggled ( object sender, ToggledEventArgs e ) { ontoogle(); }

        void ontoogle ( bool load = true ) {
            // The work is queued on the main thread because it reads and changes controls and the
            // view model.
            Device.BeginInvokeOnMainThread ( async () => {
         // Nothing happens unless the binding context is an ItemsViewModel<ObjednavkaDosla>.
         if ( BindingContext is ItemsViewModel<ObjednavkaDosla> viewmodel ) {

                    jineskladycaption.IsVisible = nabalittoggle.IsToggled;

                    viewmodel.GoToDataPars =  nabalittoggle.IsToggled ? "nabalit" : null;
                    viewmodel.Items.SetOrder ();
                    if ( nabalittoggle.IsToggled ){
                        try {
                            viewmodel.Items.IsBusy = true;
                            // When the logged-in user has no Sklad, warehouse Oid 1 is used. The
                            // jineskladytoggle state is passed on. The call runs in Task.Run so
                            // the UI stays responsive.
                            var oids = await Task.Run ( () => { return ObjednavkaDosla.DejObjednavkyKVybaveni ( Role.RolePrihlasenehouzivatele.Sklad?.Oid ?? 1, null, null, jineskladytoggle.IsToggled, false,false ); } );
                            viewmodel.Items.IsBusy = false;
                            viewmodel.Items.SetOrder ( false );

                            // Keeps orders that are unblocked, are in the fetched Oid set, and
                            // either have a ZpusobDodani.Typ other than 0 or have the Vyskladnění
                            // system state.
                            await SetWhereExpression<ObjednavkaDosla> ( x => x.JeBlokovan == false && ( x.ZpusobDodani.Typ != 0 || x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění ) && oids.Contains ( x.Oid ), load );
                        } catch ( Exception ) {
                            // On failure only the busy flag is cleared, and the previous filter
                            // stays.
                            viewmodel.Items.IsBusy = false;
                        }
                    } else
                        await SetWhereExpression<ObjednavkaDosla> ( null, load );
         }  });
        }
	}
}
