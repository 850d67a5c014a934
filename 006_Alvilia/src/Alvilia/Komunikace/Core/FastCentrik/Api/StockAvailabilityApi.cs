using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// The stock availability part of the FastCentrik API.
    /// </summary>
    public partial class StockAvailabilityApi : IApiAccessor
    {
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="StockAvailabilityApi"/> class using a Configuration object
        /// (merged over the global configuration, as the other API classes do).
        /// </summary>
        public StockAvailabilityApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(GlobalConfiguration.Instance, configuration);
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        public IAsynchronousClient AsynchronousClient { get; set; }

        public ISynchronousClient Client { get; set; }

        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

        public IReadableConfiguration Configuration { get; set; }

        public ExceptionFactory ExceptionFactory
        {
            get
            {
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Updates the stock availability of one commodity (sent as a one-item list to the bulk import of availabilities).
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityStockAvailability> OpenApiCommodityStockAvailabilityUpdateAsync(CommodityStockAvailability model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            ApiResponse<OkResponseOfCommodityStockAvailability> localVarResponse = await OpenApiCommodityStockAvailabilityUpdateWithHttpInfoAsync(model, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Updates the stock availability of one commodity (sent as a one-item list to the bulk import of availabilities).
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ApiResponse<OkResponseOfCommodityStockAvailability>> OpenApiCommodityStockAvailabilityUpdateWithHttpInfoAsync(CommodityStockAvailability model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new ApiException(400, "Missing required parameter 'model' when calling StockAvailabilityApi->OpenApiCommodityStockAvailabilityUpdate");

            RequestOptions localVarRequestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.Data = new List<CommodityStockAvailability> { model };

            localVarRequestOptions.Operation = "StockAvailabilityApi.OpenApiCommodityStockAvailabilityUpdate";
            localVarRequestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<OkResponseOfCommodityStockAvailability>("/openapi/commodity/stock-availabilities", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityStockAvailabilityUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }
    }
}
