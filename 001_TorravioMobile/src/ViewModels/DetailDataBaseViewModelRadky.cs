/*
 * A detail view model for a record of type T that has child rows of type R. When Item changes, it
 * reads the member named RadkyPropertyName through XPO class info. If that member is an
 * XPCollection<R>, it stores it as RadkyBackStore and builds Radky, an observable collection of
 * wrappers that passes only rows accepted by OmezeniRadku. Handlers on the back store's
 * CollectionChanged and ListChanged events keep Radky in step on add, remove and reset, and raise
 * notifications for the totals text and the existence flags. Cancel detaches those handlers. The
 * three-parameter subclass lets the caller supply a factory for a specific wrapper type.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Torravio.Mobile.ViewModels
{
    public class DetailDataBaseViewModelRadky<T, R> : DetailDataBaseViewModel
        where T : DatovyObjekt
        where R : DatovyObjekt
    {
        private object selectedRadek;
        private ObservableCollection<AXDataWrapper<R>> radky;

        /// <summary>
        /// This filter is applied whenever a row enters Radky, at first build, on add and on reset.
        /// The default accepts every row. Removal matches rows by data reference and does not
        /// consult the filter.
        /// </summary>
        protected virtual Func<R, bool> OmezeniRadku { get; } = (x) => true;

        /// <summary>
        /// radkyPropertyName names the member of the T record that holds the rows. While it is
        /// null, OnPropertyChanged never loads any rows.
        /// </summary>
        public DetailDataBaseViewModelRadky(string radkyPropertyName = null) : base(typeof(T))
        {
            this.RadkyPropertyName = radkyPropertyName;
        }

        public virtual bool MuzePridavatNoveRadky { get { return true; } }

        /// <summary>
        /// Detaches both back-store handlers so later collection changes no longer reach Radky.
        /// Radky and RadkyBackStore themselves keep their values.
        /// </summary>
        public override void Cancel(bool nested)
        {
            base.Cancel(nested);
            if (this.RadkyBackStore != null)
            {
                this.RadkyBackStore.CollectionChanged -= RadkyBackStore_CollectionChanged;
                this.RadkyBackStore.ListChanged -= RadkyBackStore_ListChanged;
            }
        }

        public string RadkyPropertyName { get; set; }
        public object SelectedRadek
        {
            get
            {
                return this.selectedRadek;
            }
            set
            {
                // The comparison is by reference, so assigning the same object raises no
                // notification.
                if (this.selectedRadek == value)
                    return;
                this.selectedRadek = value;
                OnPropertyChanged("SelectedRadek");
            }
        }

        protected virtual void PridejRadek()
        {
        }

        [DevExpress.Xpo.NonPersistent]
        public string MnozstviRadkyCelkem
        {
            get
            {
                // For these two row types, quantities are totalled per unit code and units whose
                // sum is zero are dropped. For example, rows of 2 kg, 3 kg and 1 ks give "5 kg, 1
                // ks". The Cast requires every wrapper in Radky to be a PohybProduktuWrapper, so
                // the wrapper factory must produce that type for these rows.
                if (typeof(R) == typeof(PohybProduktu))
                {
                    var jednotky = this.Radky?.Cast<PohybProduktuWrapper>().GroupBy(x => x.Data?.Jednotka?.Kod)
                    .Select(x => new { Nazev = x.Key, Mnozstvi = x.Sum(y => y.Data?.Mnozstvi ?? 0) })
                    .Where(x => x.Mnozstvi != 0)
                    .Select(x => $"{x.Mnozstvi} {x.Nazev}")
                    .ToArray();
                    if (jednotky != null && jednotky.Any()) return string.Join(", ", jednotky);
                }
                else if (typeof(R) == typeof(PozadavekNaProdukt))
                {
                    // Works like the branch above, but sums PotvrzeneMnozstvi and requires
                    // PozadavekNaProduktWrapper instances.
                    var jednotky = this.Radky?.Cast<PozadavekNaProduktWrapper>().GroupBy(x => x.Data?.Jednotka?.Kod)
                    .Select(x => new { Nazev = x.Key, Mnozstvi = x.Sum(y => y.Data?.PotvrzeneMnozstvi ?? 0) })
                    .Where(x => x.Mnozstvi != 0)
                    .Select(x => $"{x.Mnozstvi} {x.Nazev}")
                    .ToArray();
                    if (jednotky != null && jednotky.Any()) return string.Join(", ", jednotky);
                }
                // This is reached for other row types, when no unit has a non-zero sum, and when
                // Radky is null, which gives "0 řádků".
                return $"{this.Radky?.Count ?? 0} řádků";
            }
        }

        [DevExpress.Xpo.NonPersistent]
        public bool ExistujiRadky
        {
            get
            {
                // Counts the unfiltered back store, not Radky. With no back store, both this flag
                // and NeExistujiRadky are false, because the lifted comparison with null yields
                // false.
                return this.RadkyBackStore?.Count > 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public bool NeExistujiRadky
        {
            get
            {
                return this.RadkyBackStore?.Count == 0;
            }
        }

        protected async override void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Item")
            {
                if (RadkyPropertyName != null && this.Item != null)
                {
                    // Only an XPCollection<R> value is accepted. Any other value, or a missing
                    // member, leaves the rows untouched.
                    if (this.Item.ClassInfo.GetMember(RadkyPropertyName)?.GetValue(this.Item) is DevExpress.Xpo.XPCollection<R> c)
                    {
                        // Sorting is set before CreateRadky so that the initial ToList snapshot
                        // comes out in this order.
                        c.Sorting = this.RadkyBackStoreSorting;
                        this.RadkyBackStore = c;
                        CreateRadky();
                    }
                }
            }
        }
        protected virtual DevExpress.Xpo.SortingCollection RadkyBackStoreSorting { get { return null; } }

        /// <summary>
        /// Called for every added row before the filter is checked, so it also runs for rows that
        /// OmezeniRadku then excludes.
        /// </summary>
        protected virtual void BeforeAfterRadekAdded(R data)
        {
        }

        protected virtual void AfterRadkyChanged()
        {
        }

        /// <summary>
        /// Builds Radky only while radky is still null and a back store exists, so later calls do
        /// nothing. The rows are snapshotted, filtered and wrapped through the overridable factory.
        /// The handlers are subscribed after the collection exists, and dependent properties are
        /// notified.
        /// </summary>
        public void CreateRadky()
        {
            if (radky == null)
            {
                if (RadkyBackStore != null)
                {
                    this.radky = new ObservableCollection<AXDataWrapper<R>>(this.RadkyBackStore.ToList().Where(x => OmezeniRadku.Invoke(x)).Select(CreateRadkyDataWrapperFunc));
                    RadkyBackStore.CollectionChanged += RadkyBackStore_CollectionChanged;
                    RadkyBackStore.ListChanged += RadkyBackStore_ListChanged;
                    OnPropertyChanged("Radky");
                    OnPropertyChanged("MnozstviRadkyCelkem");
                    OnPropertyChanged("ExistujiRadky");
                    OnPropertyChanged("NeExistujiRadky");
                    this.AfterRadkyChanged();
                }
            }
        }

        /// <summary>
        /// Assigning a new collection does not re-subscribe the back-store handlers or raise the
        /// totals notifications.
        /// </summary>
        public ObservableCollection<AXDataWrapper<R>> Radky { get { return this.radky; } set { if (this.radky == value) return; this.radky = value; OnPropertyChanged("Radky"); this.AfterRadkyChanged(); } }

        /// <summary>
        /// On Reset it reconciles Radky with the back store. First it adds store rows that have no
        /// wrapper yet and pass the filter, then it removes wrappers whose data left the store.
        /// Other change types only refresh the totals text.
        /// </summary>
        private void RadkyBackStore_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
            {
                if (RadkyBackStore != null)
                {
                    foreach (var r in RadkyBackStore)
                    {
                        if (!Radky.Any(x => x.Data == r)
                            && OmezeniRadku.Invoke(r)
                            )
                        {
                            Radky.Add(CreateRadkyDataWrapper(r));
                        }
                    }
                }
                if (Radky?.Count > 0)
                {
                    // Walks backwards so that removing an entry does not shift indexes that are
                    // still to be visited.
                    for (int ind = Radky.Count - 1; ind >= 0; ind--)
                    {
                        var radek = Radky[ind];
                        if (!RadkyBackStore.Any(x => x == radek.Data))
                        {
                            Radky.Remove(radek);
                        }
                    }
                }
                OnPropertyChanged("Radky");
                this.AfterRadkyChanged();
            }
            OnPropertyChanged("MnozstviRadkyCelkem");
        }

        public DevExpress.Xpo.XPCollection<R> RadkyBackStore { get; set; }

        /// <summary>
        /// Exposes the virtual factory as a delegate for LINQ Select, so overrides such as the W
        /// subclass apply during the first build.
        /// </summary>
        public Func<R, AXDataWrapper<R>> CreateRadkyDataWrapperFunc
        {
            get
            {
                return x => CreateRadkyDataWrapper(x);
            }
        }

        protected virtual AXDataWrapper<R> CreateRadkyDataWrapper(R x)
        {
            return new AXDataWrapper<R>(x);
        }

        /// <summary>
        /// Events are ignored until Radky exists and for objects that are not R. On AfterRemove the
        /// first wrapper with the same data is removed; if none matches, Remove(null) leaves the
        /// collection unchanged. Notifications and AfterRadkyChanged follow every R event, whatever
        /// its change type.
        /// </summary>
        private void RadkyBackStore_CollectionChanged(object sender, DevExpress.Xpo.XPCollectionChangedEventArgs e)
        {
            if (this.Radky != null)
            {
                if (e.ChangedObject is R radek)
                {
                    if (e.CollectionChangedType == DevExpress.Xpo.XPCollectionChangedType.AfterAdd)
                    {
                        this.BeforeAfterRadekAdded(radek);
                        if (OmezeniRadku.Invoke(radek))
                        {
                            this.Radky.Add(CreateRadkyDataWrapper(radek));
                        }
                    }
                    if (e.CollectionChangedType == DevExpress.Xpo.XPCollectionChangedType.AfterRemove)
                    {
                        var alddata = this.Radky.FirstOrDefault(x => x.Data == radek);
                        this.Radky.Remove(alddata);
                    }
                    OnPropertyChanged("MnozstviRadkyCelkem");
                    OnPropertyChanged("ExistujiRadky");
                    OnPropertyChanged("NeExistujiRadky");
                    this.AfterRadkyChanged();
                }
            }
        }

    }

    /// <summary>
    /// Adds a caller-supplied factory so that every row wrapper is created as type W.
    /// </summary>
    public class DetailDataBaseViewModelRadky<T, R, W> : DetailDataBaseViewModelRadky<T, R>, IRadky<AXDataWrapper<R>>
        where T : DatovyObjekt
        where R : DatovyObjekt
        where W : AXDataWrapper<R>
    {
        public DetailDataBaseViewModelRadky(Func<R, W> createWfunc, string radkyPropertyName = null) : base(radkyPropertyName)
        {
            this.CreateWFunc = createWfunc;
        }

        protected Func<R, W> CreateWFunc { get; set; }

        protected override AXDataWrapper<R> CreateRadkyDataWrapper(R x)
        {
            // A null createWfunc makes every row creation throw.
            return CreateWFunc.Invoke(x);
        }
    }
}
