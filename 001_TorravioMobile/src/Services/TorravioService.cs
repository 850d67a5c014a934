using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Mobile.Services
{
    /// <summary>
    /// The app's service, registered by App: connects to the server and logs in, keeps the open detail
    /// models (one per data type, the last opened is the current one), loads and saves their data in
    /// their own data spaces, opens detail and list screens by data type and passes read barcodes on as
    /// the "hledejpodleck" message.
    /// </summary>
    public class TorravioService : ITorravioService
    {
        /// <summary>A list is loading its data.</summary>
        public static bool IsLoadingData { get; set; }

        /// <summary>The open detail models, one per data type, in the order they were opened.</summary>
        public List<DetailDataBaseViewModel> Data { get; } = new List<DetailDataBaseViewModel>();

        /// <summary>The open model of the data type, or null.</summary>
        public DetailDataBaseViewModel GetModel(Type type) => Data.FirstOrDefault(m => m.DataType == type);

        /// <summary>The last opened detail model, or null when none is open.</summary>
        public DetailDataBaseViewModel CurrentModel { get; private set; }

        public NastaveniViewModel Nastaveni => SupervisorMobile.Nastaveni;

        /// <summary>The inventory line the inventory screen is to process next.</summary>
        public RadekInventuryZasobUzivatele RadekInventuryKeZpracovani { get; set; }

        readonly Dictionary<string, DatovyProstor> dataSpaces = new Dictionary<string, DatovyProstor>();
        readonly List<object> subscribers = new List<object>();

        public TorravioService()
        {
            var reader = DependencyService.Get<IBarcodeReaderService>(DependencyFetchTarget.GlobalInstance);
            if (reader != null)
                reader.BarcodeRead += async b => await BarcodeRead(b);
        }

        /// <summary>
        /// Connects to the database the settings name and logs the user in with the PIN.
        /// </summary>
        public async Task<bool> Connect(string user, string pin)
        {
            var nastaveni = SupervisorMobile.Nastaveni;
            SupervisorCore.PlatformSuperVisor.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, nastaveni.Server, nastaveni.Databaze, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
            SupervisorCore.SessionDictionary = SupervisorCore.GetXPDictionary(false);
            return await SupervisorCore.ApplicationSupervisor.LoginAsync(user, pin);
        }

        /// <summary>Reads the logged-in user's program settings.</summary>
        public Task LoadSettings() => SupervisorMobile.NactiNastaveniProgramuAsync();

        public Task<IQueryable<T>> QueryAsync<T>(bool applyrights = true) where T : DatovyObjekt => Task.FromResult(Query<T>(applyrights));

        /// <summary>
        /// The stored records of T; with applyrights only those the logged-in role may see.
        /// </summary>
        public IQueryable<T> Query<T>(bool applyrights = true) where T : DatovyObjekt
        {
            var space = GetDataSpace<T>(typeof(T).Name + ".query");
            IQueryable<T> q = space.Session.Query<T>();
            if (applyrights)
            {
                var criteria = space.GetTypeCriteria(typeof(T));
                if (!ReferenceEquals(criteria, null))
                    q = q.AddWherePart(criteria);
            }
            return q;
        }

        /// <summary>The data space kept under the name, created at first use.</summary>
        public DatovyProstor GetDataSpace(string name)
        {
            dataSpaces.TryGetValue(name, out var space);
            return space;
        }

        public DatovyProstor GetDataSpace<T>(string name)
        {
            if (!dataSpaces.TryGetValue(name, out var space))
                dataSpaces[name] = space = new DatovyProstor(typeof(T));
            return space;
        }

        /// <summary>
        /// The detail model class of a data type: the view model whose generic base names the type,
        /// else the generic item detail.
        /// </summary>
        static Type ModelTypeFor(Type dataType)
        {
            foreach (var t in typeof(TorravioService).Assembly.GetTypes())
            {
                if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(DetailDataBaseViewModel).IsAssignableFrom(t))
                    continue;
                for (var b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericArguments().FirstOrDefault() == dataType)
                        return t;
            }
            return typeof(ItemDetailViewModel<>).MakeGenericType(dataType);
        }

        static DetailDataBaseViewModel CreateModel(Type dataType)
        {
            var t = ModelTypeFor(dataType);
            // A model with no parameterless constructor gets its parameters' defaults (VydejkaViewModel: no packing).
            var ctor = t.GetConstructors().OrderBy(c => c.GetParameters().Count(p => !p.IsOptional)).First();
            return (DetailDataBaseViewModel)ctor.Invoke(ctor.GetParameters().Select(p => p.IsOptional ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        }

        /// <summary>Opens a detail model on the object; it becomes the current model.</summary>
        public DetailDataBaseViewModel AddModel<T>(T data) where T : DatovyObjekt => AddModel(data?.GetType() ?? typeof(T), data);

        public DetailDataBaseViewModel AddModel(DatovyObjekt data) => AddModel(data.GetType(), data);

        public DetailDataBaseViewModel AddModel(Type type, object data, bool nested = false)
        {
            var model = data as DetailDataBaseViewModel ?? CreateModel(type);
            model.DataType = type;
            model.Nested = nested;
            if (data is DatovyObjekt o)
                model.Item = o;
            Data.Remove(GetModel(type));
            Data.Add(model);
            CurrentModel = model;
            return model;
        }

        /// <summary>Closes the model of the type; the model opened before it becomes the current one.</summary>
        public void RemoveModel(Type type, bool nested = false)
        {
            var model = GetModel(type);
            if (model != null)
            {
                Data.Remove(model);
                if (!nested)
                    model.Item?.DatovyProstor?.Cancel();
                model.OnCancelled();
            }
            CurrentModel = Data.LastOrDefault();
        }

        public bool SaveModel(Type type)
        {
            var model = GetModel(type);
            if (model?.Item?.DatovyProstor == null)
                return false;
            return model.Item.DatovyProstor.Ulozit();
        }

        public Task<bool> SaveModelAsync(Type type) => Task.Run(() => SaveModel(type));

        /// <summary>
        /// The object the model of the type shows: the one stored under its key, loaded in a new data
        /// space, or a new one when the model has no key.
        /// </summary>
        public Task<DatovyObjekt> LoadData(Type type, string parameters)
        {
            return Task.Run(() =>
            {
                var model = GetModel(type);
                if (model?.Item != null)
                    return model.Item;
                var space = new DatovyProstor(type);
                var data = model?.Key != null
                    ? (DatovyObjekt)space.Session.GetObjectByKey(type, model.Key)
                    : (DatovyObjekt)space.CreateObject(type);
                if (data != null && model?.Key == null)
                    space.Editable = true;
                return data;
            });
        }

        /// <summary>Detail screens by the data type they show.</summary>
        static readonly Dictionary<Type, string> detailRoutes = new Dictionary<Type, string>();

        /// <summary>List screens by the data type they list.</summary>
        static readonly Dictionary<Type, string> listRoutes = new Dictionary<Type, string>();

        /// <summary>Registers the screen showing the type under the route.</summary>
        public static void RegisterDetailRoute(Type dataType, string route, Type page)
        {
            detailRoutes[dataType] = route;
            Routing.RegisterRoute(route, page);
        }

        public static void RegisterListRoute(Type dataType, string route, Type page)
        {
            listRoutes[dataType] = route;
            Routing.RegisterRoute(route, page);
        }

        public bool HasDetailRoute(Type type) => type != null && detailRoutes.ContainsKey(type);

        /// <summary>
        /// Opens the detail screen of the type on the object with the key (a new one without a key).
        /// </summary>
        public async Task GoToData(Type type, object key = null, DatovyObjekt data = null, string parameters = null)
        {
            var model = AddModel(type, data);
            model.Key = key;
            if (detailRoutes.TryGetValue(type, out var route))
                await Shell.Current.GoToAsync(parameters == null ? route : $"{route}?pars={Uri.EscapeDataString(parameters)}");
            else
                await model.Open(parameters);
        }

        /// <summary>Opens the list screen of the type to choose a record for the current model.</summary>
        public Task Search<T>(string filter = null, string member = null) where T : DatovyObjekt => Search(typeof(T), filter);

        public async Task Search(Type type, string filter = null)
        {
            if (listRoutes.TryGetValue(type, out var route))
                await Shell.Current.GoToAsync(filter == null ? route : $"{route}?filter={Uri.EscapeDataString(filter)}");
        }

        /// <summary>Reports the server offers for the record: (endpoint, name).</summary>
        public Task<IEnumerable<Tuple<string, string>>> GetReports(Type type, int oid)
        {
            IEnumerable<Tuple<string, string>> reports = new[] { Tuple.Create($"/api/tisk/{type.Name}?oid={oid}", type.Name) };
            return Task.FromResult(reports);
        }

        /// <summary>Asks the server to print the record's default report.</summary>
        public async Task Print(Type type, int oid)
        {
            using (var client = new System.Net.Http.HttpClient())
                (await client.GetAsync(SupervisorKlasikCore.Nastaveni.APIUrl + $"/api/tisk/{type.Name}?oid={oid}")).EnsureSuccessStatusCode();
        }

        /// <summary>A control that fills its value from the list screen.</summary>
        public void AddSubscriber(object subscriber)
        {
            if (!subscribers.Contains(subscriber))
                subscribers.Add(subscriber);
        }

        /// <summary>Passes the read code on to the open screens.</summary>
        public Task BarcodeRead(Barcode barcode)
        {
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(this, "hledejpodleck", barcode.Code));
            return Task.CompletedTask;
        }
    }
}
