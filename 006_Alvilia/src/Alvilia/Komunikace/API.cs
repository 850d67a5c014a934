/*
 * Calls named server functions over HTTP and turns their JSON replies into typed results, in
 * blocking GET and awaitable GETAsync forms. Positional arguments are matched to the parameter
 * names of the method that SupervisorCore.GetApiMethod returns for the name. They are packed into
 * a JObject and passed to private JObject overloads, which call SendFunctionRequestAsync and
 * deserialize the reply with Newtonsoft.Json. All calls share the static Token and APIUrl; while
 * APIUrl is null the GET and GETAsync calls send nothing and give default. The class also relays
 * data-change notices through DataZmeneny and builds print URLs.
 */
using Torravio.Framework;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;

namespace Alvilia.Komunikace
{
    public static class API
    {
        /// <summary>
        /// Placed after "Basic " in the Authorization header of every function request, with no
        /// encoding added here.
        /// </summary>
        public static String Token { get; set; }
        static bool testapi = false;
        static string localAPI = "http://localhost:51865";
        private static string aPIUrl;
        /// <summary>
        /// The getter returns localAPI only when SupervisorCore.IsRunByProgrammer and testapi are
        /// both true; otherwise it returns what the setter stored.
        /// </summary>
        public static string APIUrl
        {
            get
            {
                if (SupervisorCore.IsRunByProgrammer)
                {
                    if (testapi)
                    {
                        return localAPI;
                    }
                }
                return aPIUrl;
            }

            set
            {
                aPIUrl = value;
            }
        }

        public static String TorravioApiUrl ="https://api.vendorsoft.example";
        public static bool InAPI { get; set; } = false;


        public static bool SignalR { get; set; } = false;


        public static bool SuspendAPI { get; set; }



        /// <summary>
        /// True only when the API is not suspended, not flagged InAPI, and APIUrl is not blank; the
        /// GET methods themselves test only whether APIUrl is null.
        /// </summary>
        public static bool IsConnected { get { return !SuspendAPI && !InAPI && !string.IsNullOrWhiteSpace(APIUrl); } }

        public static void Connect()
        {
        }
        
        /// <summary>
        /// Raises DataZmeneny with a null sender; with no subscribers nothing happens.
        /// </summary>
        public static void OnDataZmeneny(ZmenaUDat[] guids)
        {
            DataZmeneny?.Invoke(null, guids);
        }

        public static event EventHandler<ZmenaUDat[]> DataZmeneny;



        /// <summary>
        /// Only as many arguments as the method has parameters are read, in parameter order, and
        /// the JObject overload then sends a PUT with a 5-minute timeout. A parameterless method
        /// goes to GETAsync&lt;T&gt;(nazev) as a plain GET. Example: for a method (a, b) called
        /// with 5 and null, the body holds a: 5 and b: null. An unknown name gives default.
        /// </summary>
        private async static Task<T> GETAsyncInternal<T>(string nazev, object[] pars)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                MethodInfo m = SupervisorCore.GetApiMethod(nazev);
                if (m != null)
                {
                    int i = 0;
                    if (m.GetParameters().Any())
                    {
                        JObject par = new JObject();
                        foreach (var item in m.GetParameters())
                        {
                            // A null argument still adds its key, with a JSON null value.
                            par.Add(item.Name, pars[i] == null ? null : JToken.FromObject(pars[i]));
                            i++;
                        }
                        return await GETAsyncInternal<T>(nazev, par);
                    }
                    else
                    {
                        return await GETAsync<T>(nazev);
                    }
                }

            }
            return default(T);
        }
        /// <summary>
        /// Sends a GET with the HttpClient default timeout and catches nothing, so HTTP and JSON
        /// errors reach the caller, unlike the JObject overloads.
        /// </summary>
        public async static Task<T> GETAsync<T>(string nazev)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                string res = await SendFunctionRequestAsync(nazev, null, null).ConfigureAwait(false);
                return JsonConvert.DeserializeObject<T>(res);
            }
            return default(T);
        }



        public static T GET<T>(String nazev, params object[] pars)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                MethodInfo m = SupervisorCore.GetApiMethod(nazev);
                if (m != null)
                {
                    int i = 0;
                    if (m.GetParameters().Any())
                    {
                        JObject par = new JObject();
                        foreach (var item in m.GetParameters())
                        {
                            par.Add(item.Name, pars[i] == null ? null : JToken.FromObject(pars[i]));
                            i++;
                        }
                        return GET<T>(nazev, par);
                    }
                    else
                    {
                        // The cast matters: a bare null would bind to this params overload again,
                        // while (JObject)null selects the private overload, which then sends a
                        // GET.
                        return GET<T>(nazev, (JObject)null);
                    }
                }

            }
            return default(T);
        }





        /// <summary>
        /// An empty reply gives default instead of being parsed; any exception is logged through
        /// SupervisorCore.LogException and also gives default.
        /// </summary>
        private async static Task<T> GETAsyncInternal<T>(String nazev, JObject parameters = null)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                try
                {
                    string res = await SendFunctionRequestAsync(nazev, parameters, TimeSpan.FromMilliseconds(300000))
                        .ConfigureAwait(false);

                    return !string.IsNullOrEmpty(res)
                        ? JsonConvert.DeserializeObject<T>(res)
                        : default(T);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }
            return default(T);
        }

        public static async Task GETAsync(string nazev)
        {
            await GETAsync<object>(nazev);
        }

        public static async Task GETAsync(string nazev, params object[] args)
        {
            await GETAsync<object>(nazev, args);
        }

        /// <summary>
        /// args binds to the object[] GETAsyncInternal overload, which does the name mapping.
        /// </summary>
        public static async Task<T> GETAsync<T>(string nazev, params object[] args )
        {
            return await GETAsyncInternal<T>(nazev, args);
        }

        public static void GET(string nazev)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                GET<object>(nazev, (JObject)null);
            }
        }
        public static void GET(String nazev, params object[] pars)
        {
            if (APIUrl != null && !String.IsNullOrWhiteSpace(nazev))
            {
                MethodInfo m = SupervisorCore.GetApiMethod(nazev);
                if (m != null)
                {
                    int i = 0;
                    if (m.GetParameters().Any())
                    {
                        JObject par = new JObject();
                        foreach (var item in m.GetParameters())
                        {
                            par.Add(item.Name, pars[i] == null ? null : JToken.FromObject(pars[i]));
                            i++;
                        }
                        GET<object>(nazev, par);
                    }
                    else
                    {
                        GET<object>(nazev, (JObject)null);
                    }
                }

            }
        }

        /// <summary>
        /// Blocks the calling thread until the reply arrives; the awaits inside
        /// SendFunctionRequestAsync use ConfigureAwait(false), so their continuations do not need
        /// this thread's context. The timeout is 600000 ms (10 minutes) with parameters and the
        /// HttpClient default without them; failures are logged and give default.
        /// </summary>
        private static T GET<T>(string nazev, JObject parameters = null)
        {
            if (APIUrl != null && !string.IsNullOrWhiteSpace(nazev))
            {
                try
                {
                    string res = SendFunctionRequestAsync(
                            nazev,
                            parameters,
                            parameters is null ? null : TimeSpan.FromMilliseconds(600000))
                        .ConfigureAwait(false).GetAwaiter().GetResult();
                    return JsonConvert.DeserializeObject<T>(res);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Creates and disposes its own HttpClient per call, so the timeout applies to this request
        /// alone. Null parameters mean a GET with no body; otherwise it sends a PUT with the JSON
        /// text as UTF-8 application/json. The function name goes in the name query parameter.
        /// </summary>
        private static async Task<string> SendFunctionRequestAsync(
            string nazev,
            JObject parameters,
            TimeSpan? timeout)
        {
            using HttpClient httpClient = new();

            if (timeout.HasValue)
            {
                httpClient.Timeout = timeout.Value;
            }

            using HttpRequestMessage request = new(
                parameters is null ? HttpMethod.Get : HttpMethod.Put,
                APIUrl + "/api/funkce?name=" + nazev);

            // TryAddWithoutValidation skips the typed header parser's format check.
            request.Headers.TryAddWithoutValidation("Authorization", "Basic " + Token);

            if (parameters is not null)
            {
                request.Content = new StringContent(
                    parameters.ToString(),
                    Encoding.UTF8,
                    "application/json");
            }

            using HttpResponseMessage response = await httpClient
                .SendAsync(request)
                .ConfigureAwait(false);

            // A non-2xx status throws HttpRequestException here; the JObject overloads log it,
            // while GETAsync<T>(nazev) passes it on.
            response.EnsureSuccessStatusCode();

            return await response.Content
                .ReadAsStringAsync()
                .ConfigureAwait(false);
        }



        /// <summary>
        /// The PDF print of object T with the given Oid from the API's print route (/api/tisk/{type}); a named report
        /// (e.g. "stitek") goes as the sestava parameter.
        /// </summary>
        public static Task<System.IO.Stream> PrintAsync<T>(int oid, string sestava = null)
        {
            // The route segment is the bare type name of T, so a class Order gives
            // /api/tisk/Order; sestava is URL-escaped and appended only when given.
            return HTTP.GetAsync(APIUrl + $"/api/tisk/{typeof(T).Name}?oid={oid}" + (sestava == null ? "" : "&sestava=" + Uri.EscapeDataString(sestava)));
        }

        public static SelectedData SelectData(SelectStatement[] array)
        {
            if (APIUrl == null)
            {
                return null;
            }

            return null;
        }

        public static async Task<PrefetchedData> PrefetchData(Type dataType, Object key)
        {
            if (APIUrl != null && key is Int32)
            {
                int i = (Int32)key; ;
            }
            return null;
        }
    }
}
