using System;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// A screen showing one record of DataType: it shows the model the app service keeps for the type
    /// (opening its data when it has none yet), passes the model's searches to OnSearchingData, and on
    /// the way back lets the model save or cancel.
    /// </summary>
    public class DetailPage : ContentPage
    {
        public DetailPage()
        {
        }

        /// <summary>
        /// nested: the record belongs to another screen's record (it is saved with it);
        /// povolitVymaz: whether the record may be deleted here.
        /// </summary>
        public DetailPage(bool nested, bool? povolitVymaz = null)
        {
            Nested = nested;
            PovolitVymaz = povolitVymaz;
        }

        public bool Nested { get; }

        public bool? PovolitVymaz { get; }

        /// <summary>The data type the screen shows.</summary>
        public virtual Type DataType => null;

        public DetailDataBaseViewModel ViewModel => BindingContext as DetailDataBaseViewModel;

        /// <summary>The parameters the screen was opened with.</summary>
        public string Parameters { get; set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!await OnWillAppear())
                return;
            var service = DependencyService.Get<TorravioService>();
            if (BindingContext == null && service != null && DataType != null)
            {
                var model = service.GetModel(DataType) ?? service.AddModel(DataType, null, Nested);
                model.OnSearchingData -= OnSearchingData;
                model.OnSearchingData += OnSearchingData;
                BindingContext = model;
                model.PropertyChanged += (x, e) => { if (e.PropertyName == "JeEditovan" && model.JeEditovan) PriZacatkuEditace(); };
                if (model.Item == null)
                    await model.Open(Parameters);
                NavigatedTo();
                if (model.JeEditovan)
                    PriZacatkuEditace();
            }
        }

        /// <summary>Asked each time the screen is about to appear; false leaves it without opening its model.</summary>
        protected virtual Task<bool> OnWillAppear()
        {
            return Task.FromResult(true);
        }

        /// <summary>Called once the screen shows its model.</summary>
        public virtual void NavigatedTo()
        {
        }

        /// <summary>A search of the model returned a value; set e.Handled when the screen took it.</summary>
        protected virtual void OnSearchingData(object sender, SearchingDataEventArgs e)
        {
        }

        /// <summary>Deletes the shown data; false keeps it.</summary>
        public virtual bool DeleteData()
        {
            ViewModel?.Item?.Delete();
            return true;
        }

        /// <summary>Called when editing of the shown data starts (or the screen opens it already in editing).</summary>
        protected virtual void PriZacatkuEditace()
        {
        }

        /// <summary>Called before the screen is left.</summary>
        protected virtual void GoingBack()
        {
        }

        /// <summary>Leaves the screen: the model asks about unsaved data (a nested one keeps it for its owner).</summary>
        public async Task GoBack()
        {
            GoingBack();
            if (ViewModel is DetailDataBaseViewModel model)
                await model.GoBack(false, Nested);
        }
    }
}
