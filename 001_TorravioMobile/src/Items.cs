/*
 * Observable list of projected rows W that gets its content from an ItemsBase provider.
 * SetItemsProvider must run first, because FulltextFilter, Load and SetOrder use the provider
 * without a null check. The filter, condition and order setters only change query parameters. A
 * later Load runs the query on a background thread and replaces the whole list on the main thread,
 * with IsBusy guarding against overlapping loads.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;
using Xamarin.Forms;

namespace Torravio.Mobile
{
	/// <summary>
	/// - generic kolekce predstavujici polozky
	/// - struktura zadosti a ".SetCondition"
	/// - prace se svymi vnitrnimi
	/// </summary>
public class Items<W> : ObservableCollection<W>, IItems
{

		bool isRefereshing;

		bool suspend;

		/// <summary>
		/// Stores keyGetter for key lookups and replaces any previous provider; the returned
		/// provider lets the caller set BatchSize or custom ordering.
		/// </summary>
		public  ItemsBase<T, W> SetItemsProvider<T>(Expression<Func<T, W>> selectexpr, Func<W,object> keyGetter, Expression<Func<T, bool>> whereExpression=null) where T:DatovyObjekt
        {
			this.KeyGetter = keyGetter;
			var itemsprovider = new ItemsBase<T, W>(selectexpr,whereExpression);
			items = itemsprovider;
			return itemsprovider;
		}


		public string FulltextFilter
		{
			get { return items.FulltextFilter; }
			set
			{
				if (items.FulltextFilter == value) return;
				items.FulltextFilter = value;
			}
		}

		IItemsProvider<W> items;

		bool isBusy;
		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				isBusy = value;
				OnBusyChanged?.Invoke(this, new EventArgs());
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBusy)));
			}
		}
		public bool IsRefereshing
		{
			get { return false; }
			set
			{
				isRefereshing = value;
			}
		}


		public event EventHandler OnBusyChanged;

		/// <summary>
		/// With no KeyGetter every key is null, so a null key returns the first item.
		/// </summary>
		public object GetItemByKey(object key)
		{
			// Keys are compared with object.Equals, so a boxed value key matches by value.
			return this.Items.FirstOrDefault(x => object.Equals(GetKey(x), key));
		}

		public Func<W, object> KeyGetter { get; private set; }

		public object GetKey(W data)
		{
			if (KeyGetter != null)
				return KeyGetter(data);

			return null;
		}

		public object GetKey(object data)
		{
			if (data is W wdata)
			{
				return GetKey(wdata);
			}

			return null;
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (!suspend)
				base.OnCollectionChanged(e);
		}

		public async Task Load(bool force=false)
		{
			if (this.IsBusy)
				return;


			TorravioService.IsLoadingData = IsBusy = true ;

			await Task.Run(async () =>
			{
				try
				{
					// A load shorter than 500 ms is padded out to 500 ms, so the busy state lasts
					// at least half a second. For example, a 120 ms query adds a 380 ms delay.
					var delay = 500d;
					var start = DateTime.Now;
					var data = await items.Load();

					if (data != null)
					{
						var elapsed = (DateTime.Now - start).TotalMilliseconds;
						if (elapsed < delay)
							await Task.Delay(Convert.ToInt32(delay - elapsed));

						Device.BeginInvokeOnMainThread(() =>
						{
							this.Clear();

							// Rows are added to the inner list, which raises no per-item events;
							// the single Reset below refreshes bound views once.
							foreach (var d in data)
								this.Items.Add(d);


							OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
							TorravioService.IsLoadingData = IsBusy = false;
						});
					}
				}
				catch (Exception ex)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						await SupervisorMobile.AlertAsync(ex.Message);
					});
				}
				finally
				{
					// Runs after success, null data or failure, so both busy flags are cleared in
					// every case.
					Device.BeginInvokeOnMainThread(() =>
					{
						TorravioService.IsLoadingData = IsBusy = false;
					});
				}
			});


		}

		public void SetCondition<T>(Expression<Func<T, bool>> e)
        {
			var withcondition = items as IItemsWithCondition<T>;
			if (withcondition != null)
            {
				// Expressions are compared by reference, and a provider for a different T ignores
				// the call. No reload happens here.
				if (withcondition.WhereExpression == e) return;

				withcondition.WhereExpression = e;
            }
        }

		public void SetOrder(bool desc)
		{
			items.OrderDescendingIfDoklad = desc;

		}
	}
}
