using System;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api
{
    /// <summary>
    /// ARES calls over all registers: one subject by IČO, or a search by the complex filter.
    /// Requests go to the base path given, the same way as the per-register API classes.
    /// </summary>
    public class EkonomickeSubjektyApi : IEkonomickeSubjektyApiSync, IEkonomickeSubjektyApiAsync
    {
        public EkonomickeSubjektyApi(string basePath)
        {
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath });
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        public IAsynchronousClient AsynchronousClient { get; set; }
        public ISynchronousClient Client { get; set; }
        public IReadableConfiguration Configuration { get; set; }
        public ExceptionFactory ExceptionFactory { get; set; }

        public string GetBasePath() => this.Configuration.BasePath;

        public EkonomickySubjekt VratEkonomickySubjekt(string ico, int operationIndex = 0)
            => VratEkonomickySubjektWithHttpInfo(ico, operationIndex).Data;

        public ApiResponse<EkonomickySubjekt> VratEkonomickySubjektWithHttpInfo(string ico, int operationIndex = 0)
            => Checked("VratEkonomickySubjekt", this.Client.Get<EkonomickySubjekt>("/ekonomicke-subjekty/{ico}", SubjektOptions(ico, operationIndex), this.Configuration));

        public EkonomickeSubjektySeznam VyhledejEkonomickeSubjekty(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0)
            => VyhledejEkonomickeSubjektyWithHttpInfo(ekonomickeSubjektyKomplexFiltr, operationIndex).Data;

        public ApiResponse<EkonomickeSubjektySeznam> VyhledejEkonomickeSubjektyWithHttpInfo(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0)
            => Checked("VyhledejEkonomickeSubjekty", this.Client.Post<EkonomickeSubjektySeznam>("/ekonomicke-subjekty/vyhledat", FiltrOptions(ekonomickeSubjektyKomplexFiltr, operationIndex), this.Configuration));

        public async Task<EkonomickySubjekt> VratEkonomickySubjektAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default)
            => (await VratEkonomickySubjektWithHttpInfoAsync(ico, operationIndex, cancellationToken).ConfigureAwait(false)).Data;

        public async Task<ApiResponse<EkonomickySubjekt>> VratEkonomickySubjektWithHttpInfoAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default)
            => Checked("VratEkonomickySubjekt", await this.AsynchronousClient.GetAsync<EkonomickySubjekt>("/ekonomicke-subjekty/{ico}", SubjektOptions(ico, operationIndex), this.Configuration, cancellationToken).ConfigureAwait(false));

        public async Task<EkonomickeSubjektySeznam> VyhledejEkonomickeSubjektyAsync(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default)
            => (await VyhledejEkonomickeSubjektyWithHttpInfoAsync(ekonomickeSubjektyKomplexFiltr, operationIndex, cancellationToken).ConfigureAwait(false)).Data;

        public async Task<ApiResponse<EkonomickeSubjektySeznam>> VyhledejEkonomickeSubjektyWithHttpInfoAsync(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default)
            => Checked("VyhledejEkonomickeSubjekty", await this.AsynchronousClient.PostAsync<EkonomickeSubjektySeznam>("/ekonomicke-subjekty/vyhledat", FiltrOptions(ekonomickeSubjektyKomplexFiltr, operationIndex), this.Configuration, cancellationToken).ConfigureAwait(false));

        private RequestOptions SubjektOptions(string ico, int operationIndex)
        {
            if (ico == null)
                throw new ApiException(400, "Missing required parameter 'ico' when calling EkonomickeSubjektyApi->VratEkonomickySubjekt");
            var options = NewOptions(new string[] { }, "EkonomickeSubjektyApi.VratEkonomickySubjekt", operationIndex);
            options.PathParameters.Add("ico", ClientUtils.ParameterToString(ico));
            return options;
        }

        private RequestOptions FiltrOptions(EkonomickeSubjektyKomplexFiltr? filtr, int operationIndex)
        {
            var options = NewOptions(new string[] { "application/json" }, "EkonomickeSubjektyApi.VyhledejEkonomickeSubjekty", operationIndex);
            options.Data = filtr;
            return options;
        }

        /// <summary>
        /// Headers and authentication as every ARES call sends them: JSON accepted, Basic when a
        /// user name is set, else Bearer when a token is set.
        /// </summary>
        private RequestOptions NewOptions(string[] contentTypes, string operation, int operationIndex)
        {
            var options = new RequestOptions { Operation = operation, OperationIndex = operationIndex };
            string contentType = ClientUtils.SelectHeaderContentType(contentTypes);
            if (contentType != null) options.HeaderParameters.Add("Content-Type", contentType);
            options.HeaderParameters.Add("Accept", ClientUtils.SelectHeaderAccept(new string[] { "application/json" }));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password) && !options.HeaderParameters.ContainsKey("Authorization"))
                options.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
                options.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            return options;
        }

        private ApiResponse<T> Checked<T>(string methodName, ApiResponse<T> response)
        {
            Exception exception = ExceptionFactory?.Invoke(methodName, response);
            if (exception != null) throw exception;
            return response;
        }
    }
}
