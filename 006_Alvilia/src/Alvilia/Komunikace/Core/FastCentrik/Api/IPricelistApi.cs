/*
 * Declares the pricelist listing call in all four forms inside one interface that extends
 * IApiAccessor directly. There are no separate sync and async halves, so an implementer must
 * provide every form.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// The calls of PricelistApi, synchronous and asynchronous.
    /// </summary>
    public interface IPricelistApi : IApiAccessor
    {
        /// <summary>
        /// code is a List&lt;string&gt; that defaults to null, so one call can pass several codes.
        /// The date and paging filters are nullable and also default to null.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse OpenApiPricelistList(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> OpenApiPricelistListWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0);
        /// <summary>
        /// The async forms keep the same parameter list and add a CancellationToken that defaults
        /// to one that never cancels.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> OpenApiPricelistListAsync(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse>> OpenApiPricelistListWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
    }
}
