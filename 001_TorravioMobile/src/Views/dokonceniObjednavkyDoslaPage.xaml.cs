    /*
     * A detail page whose button handler completes an ObjednavkaDosla item. It first checks
     * packing and the parcel count, then saves through the current view model. By delivery type it
     * either runs the bulk delivery-note operation and prints the first resulting invoice PDF, or
     * runs the bulk reservation and prints the order PDF. It then navigates back.
     * DodaciListWrapper is a plain holder of display fields.
     */
    using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Alvilia.Aplikace;
using Alvilia.Komunikace;

using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// Holds display values; the two read-only properties join an amount with Mena and a fixed
    /// suffix.
    /// </summary>
    internal class DodaciListWrapper
    {
        public DodaciListWrapper()
        {
        }

        public int Oid { get; set; }
        public string Text { get; set; }
        public string Subjekt { get; set; }
        public string Adresa { get; set; }
        public DateTime Date { get; set; }
        public decimal Castka { get; set; }
        public decimal CastkasDPH { get; set; }
        public string Mena { get; set; }
        public string CastkaMena
        {
            // n2 uses the current culture with group separators and two decimals: Castka 1234.5
            // with Mena "CZK" gives "1,234.50 CZK bez DPH" under en-US.
            get { return $"{Castka:n2} {Mena} bez DPH"; }
        }
        public string CastkasDPHMena
        {
            get { return $"{CastkasDPH:n2} {Mena} s DPH"; }
        }
    }

    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class dokonceniObjednavkyDoslaPage : DetailPage
    {
        public dokonceniObjednavkyDoslaPage()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Reports ObjednavkaDosla as the item type this detail page is tied to.
        /// </summary>
        public override Type DataType { get { return typeof(ObjednavkaDosla); } }

        /// <summary>
        /// Being async void, this handler must catch everything itself; the catch below keeps
        /// exceptions from escaping to the UI thread.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                var SharedService = DependencyService.Get<TorravioService>();
                // If the service is missing, the current model is not a DetailDataBaseViewModel,
                // or the item is not ObjednavkaDosla, the click does nothing.
                if (SharedService?.CurrentModel is DetailDataBaseViewModel dtViewmodel)
                {
                    if (dtViewmodel.Item is ObjednavkaDosla objednavka)
                    {
                        // Blocks completion when any request for a stock product is still open and
                        // its confirmed quantity differs from the packed one: confirmed 5 with
                        // packed 3 triggers the alert. Non-stock products and closed requests are
                        // ignored.
                        if (objednavka.PozadavkyNaProdukt.Any(x => x.Produkt.JeSkladovaPolozka && !x.Uzavreno && !(x.PotvrzeneMnozstvi == x.NabaleneMnozstvi)))
                        {
                            SupervisorMobile.Alert("Nekompletně nabalená objednávka, nelze vystavit dodací list! ");
                            return;
                        }
                        // Only carrier delivery needs parcels; a null ZpusobDodani skips this
                        // check and both branches below.
                        if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Přepravce && objednavka.PocetBaliku == 0)
                        {
                            SupervisorMobile.Alert("Zadejte počet balíků! ");
                            return;
                        }

                        // A failed save stops before the loading indicator is shown, so nothing
                        // needs hiding.
                        bool save = await dtViewmodel.Save(true);
                        if (!save)
                            return;

                        SupervisorMobile.ShowLoading("probíhá dokončení objednávky ...");

                        if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Přepravce)
                        {
                            // Runs off the UI thread with the single order oid and the logged-in
                            // role's warehouse oid, which is null when there is no role or
                            // warehouse.
                            var realizace = await Task.Run(() =>
                                ObjednavkaDoslaValidace.HromadneVybaveniObjednavekDodacimiListy(
                                    new[] { objednavka.Oid },
                                    Alvilia.Aplikace.Role.RolePrihlasenehouzivatele?.Sklad?.Oid));
                            // Only the first invoice is downloaded and printed; with no invoices
                            // nothing is printed.
                            if (realizace.faktury.Any())
                            {
                                var fakturaOid = realizace.faktury.First();
                                SupervisorMobile.ShowLoading("stahuji fakturu pdf ...");
                                var faktPdfStreamTask = HTTP.GetAsync($"{SupervisorKlasikCore.Nastaveni.APIUrl}/api/fakturyVystavene/{fakturaOid}.pdf");
                                var faktPdfStream = await faktPdfStreamTask;

                                SupervisorMobile.HideLoading();

                                var printservice = DependencyService.Get<IPrintService>();
                                printservice?.PrintPdfFile(faktPdfStream, fakturaOid.ToString(), false);
                            }
                        }

                        if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.PoštouRezervace)
                        {
                            // The reservation result is not inspected; the order PDF is fetched by
                            // the order oid either way.
                            var rezultat = await Task.Run(() => ObjednavkaDoslaValidace.HromadnaRezervaceObjednavek(new object[] { objednavka.Oid }));
                            SupervisorMobile.ShowLoading("stahuji objednávku pdf ...");
                            var objPdfStreamTask = HTTP.GetAsync($"{SupervisorKlasikCore.Nastaveni.APIUrl}/api/objednavkyDosle/{objednavka.Oid}.pdf");
                            var objPdfStream = await objPdfStreamTask;

                            SupervisorMobile.HideLoading();

                            var printservice = DependencyService.Get<IPrintService>();
                            printservice?.PrintPdfFile(objPdfStream, objednavka.Oid.ToString(), false);
                        }

                        // Other delivery types reach here right after saving; the loading
                        // indicator is hidden only after navigation finishes.
                        await dtViewmodel.GoBack(false, false);
                        SupervisorMobile.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                // Hides any indicator left open by a failing step before showing the message.
                SupervisorMobile.HideLoading();
                SupervisorMobile.Alert(ex.Message);
            }
        }
    }
}
