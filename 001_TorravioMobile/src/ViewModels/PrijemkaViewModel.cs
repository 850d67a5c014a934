/*
 * Edit view model for goods receipts. It can pull product movements from issue documents into the
 * current receipt, either on a background thread or synchronously behind a loading indicator. For
 * new receipts it also preselects the receiving location.
 */
using Alvilia.Aplikace;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using System.Linq;

namespace Torravio.Mobile.ViewModels
{
    public class PrijemkaViewModel : SkladovyDokladViewModel<Prijemka>
    {
        public PrijemkaViewModel()
            : base(false)
        {
        }

        internal Task NactiVydejkuAsync(int[] v)
        {
            // The loading work runs on a thread-pool thread, which is why the Radky notification
            // below has to be marshalled back to the UI thread.
            return Task.Run(() =>
            {
                var doklad = Item as Prijemka;

                if (doklad != null)
                {
                    // Change events stay suspended while rows are added in bulk. Afterwards, a
                    // single Radky notification tells bindings to re-read the rows.
                    doklad.PohybyProduktu.SuspendChangedEvents();

                    doklad.NactiPohybyZDL(v);

                    doklad.PohybyProduktu.ResumeChangedEvents();

                    // musi se provest invoke
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        OnPropertyChanged(nameof(Radky));
                    });
                }
            });
        }

        protected override void BeforeSettingData(DatovyObjekt data)
        {
            base.BeforeSettingData(data);

            if (data is Prijemka p && p.IsNew)
            {
                if (p.Sablona?.SkladHodnota?.MaLokace == true)
                {
                    // Example: with two receiving locations, or none, the count is not 1 and
                    // Lokace keeps its current value.
                    if ((from x in p.Session.Query<UlozneMisto>() where x.JePrijem select x).Count() == 1)
                    {
                        // jen pokud je v db prave 1 vychozi prijmova lokace - nastavi se rovnou ta = priprava dat pro preneseni lokace i do pohybu na baleni
                        p.Lokace = (from x in p.Session.Query<UlozneMisto>() where x.JePrijem select x).FirstOrDefault();
                    }
                }
            }
        }

        internal void NactiVydejku(int[] v)
        {
            var doklad = Item as Prijemka;

            if (doklad != null)
            {
                SupervisorMobile.ShowLoading("načítám výdejku do příjemky ...");

                try
                {
                    doklad.PohybyProduktu.SuspendChangedEvents();

                    // The nested finally blocks resume change events and hide the indicator even
                    // if loading throws. Radky is notified only after a successful load, because
                    // an exception skips that line.
                    try
                    {
                        doklad.NactiPohybyZDL(v);
                    }
                    finally
                    {
                        doklad.PohybyProduktu.ResumeChangedEvents();
                    }

                    OnPropertyChanged(nameof(Radky));
                }
                finally
                {
                    SupervisorMobile.HideLoading();
                }
            }
        }
    }
}
