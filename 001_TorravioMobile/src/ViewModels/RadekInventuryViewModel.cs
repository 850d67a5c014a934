/*
 * Edits the counted quantity of one product within a stock count and wraps count rows for list
 * display. The view model reads its starting quantity from the count's user row for the same
 * product and writes it back on Ulozit, creating that row when absent and optionally persisting it
 * with a loading indicator. The wrapper copies the row's quantity as a whole number and keeps it
 * current from the row's change event. It also builds the quantity label and a colour that follows
 * the saving state.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using System;
using System.Linq;

namespace Torravio.Mobile.ViewModels
{
    public class RadekInventuryViewModel : BaseViewModel
    {
        private double mnozstvi;
        private double step = 1.0;

        public RadekInventuryViewModel(InventuraZasob inventura, Produkt produkt, Serie serie = null)
        {
            Inventura = inventura;
            Produkt = produkt;
            Serie = serie;
            // Rows are matched on product Oid alone and the first match wins; with no matching
            // row, or a row with no product, the quantity starts at 0.
            Mnozstvi = inventura.RadkyUzivatele.FirstOrDefault(x => x.Produkt?.Oid == produkt.Oid)?.Mnozstvi ?? 0;
            Title = "Řádek inventury";
        }

        public InventuraZasob Inventura { get; }

        public Produkt Produkt { get; }

        public Serie Serie { get; }

        public double Mnozstvi
        {
            get => mnozstvi;
            set => SetProperty(ref mnozstvi, value);
        }

        public double Step
        {
            get => step;
            set => SetProperty(ref step, value);
        }

        public void Ulozit(bool strongsave = false)
        {
            // With no product or no count, nothing is written.
            if (Produkt != null && Inventura != null)
            {
                var radek = Inventura.RadkyUzivatele.FirstOrDefault(x => x.Produkt?.Oid == Produkt.Oid);
                if (radek == null)
                {
                    // A new row is created in the count's own Session and added to the user rows
                    // before its quantity is set, so a later Ulozit finds and updates it instead
                    // of adding a duplicate.
                    radek = new RadekInventuryZasobUzivatele(Inventura.Session) { Produkt = Produkt };
                    Inventura.RadkyUzivatele.Add(radek);
                }
                radek.Mnozstvi = Mnozstvi;
                // Without strongsave, only the in-memory row changes.
                if (strongsave)
                {
                    SupervisorMobile.ShowLoading("ukládám ...");
                    radek.StrongSave();
                    SupervisorMobile.HideLoading();
                    // Raised only after the save and after the loading indicator is hidden.
                    radek.ThisStringChanged();
                }
            }
        }
    }

    public class RadekInventuryWrapper : AXDataWrapper<RadekInventuryZasobUzivatele>
    {
        private int mnozstvi;
        private bool isSaving;
        private bool selected;

        public RadekInventuryWrapper(RadekInventuryZasobUzivatele pp) : base(pp)
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even one: 2.5
            // becomes 2 and 3.5 becomes 4.
            Mnozstvi = Convert.ToInt32(pp.Mnozstvi);
            pp.ObjectChanged += Pp_ObjectChanged;
        }

        /// <summary>
        /// Runs on every change of the wrapped row, re-reading its quantity and notifying the label
        /// and colour properties that depend on it.
        /// </summary>
        private void Pp_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            Mnozstvi = Convert.ToInt32(Data.Mnozstvi);
            OnPropertyChanged("PozadovaneMnozstvi");
            OnPropertyChanged("MnozstviJednotka");
            OnPropertyChanged("BarvaMnozstvi");
        }

        public int Mnozstvi
        {
            get => mnozstvi;
            set
            {
                mnozstvi = value;
                OnPropertyChanged();
            }
        }

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has no change notification of its own; bindings see new values when the row's change
        /// handler raises one for it.
        /// </summary>
        public int PozadovaneMnozstvi { get; set; }

        public string MnozstviJednotka
        {
            get
            {
                // With a required quantity of 10 and a count of 4 this shows "4/10 ks"; a required
                // quantity of 0 or less shows just "4 ks".
                if (PozadovaneMnozstvi > 0)
                    return $"{Mnozstvi}/{PozadovaneMnozstvi} ks";
                else
                    return $"{Mnozstvi} ks";
            }
        }

        public global::Xamarin.Forms.Color BarvaMnozstvi
        {
            get
            {
                if (IsSaving)
                    return global::Xamarin.Forms.Color.Red;
                else
                    return global::Xamarin.Forms.Color.Green;
            }
        }

        public bool IsSaving
        {
            get => isSaving;
            set
            {
                isSaving = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// IsSaving is true for a 200 ms pause, the save itself and a further 1000 ms, so the red
        /// state stays visible before it returns to false.
        /// </summary>
        public async global::System.Threading.Tasks.Task SaveAsync()
        {
            IsSaving = true;
            await global::System.Threading.Tasks.Task.Delay(200);
            await Data?.StrongSaveAsync();
            await global::System.Threading.Tasks.Task.Delay(1000);
            IsSaving = false;
        }

        public string CarovyKod { get; set; }
    }
}
