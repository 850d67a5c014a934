/*
 * Declares one payment listing call in four forms, split into a synchronous pair and an
 * asynchronous pair, and each pair returns either the bare PaymentListResponse or the same model
 * wrapped in ApiResponse. Both halves extend IApiAccessor, and IPaymentApi joins them so a caller
 * can depend on either half or on both.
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
    /// The synchronous calls of PaymentApi.
    /// </summary>
    public interface IPaymentApiSync : IApiAccessor
    {
        /// <summary>
        /// Every filter, languageCode included, is nullable and defaults to null, so a call with no
        /// arguments is valid; operationIndex defaults to 0.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse OpenApiPaymentList(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0);
        /// <summary>
        /// Takes the same arguments as OpenApiPaymentList, but the model comes back wrapped in
        /// ApiResponse.
        /// </summary>
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> OpenApiPaymentListWithHttpInfo(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0);
    }

    /// <summary>
    /// The asynchronous calls of PaymentApi.
    /// </summary>
    public interface IPaymentApiAsync : IApiAccessor
    {
        /// <summary>
        /// Repeats the synchronous parameter list and adds a CancellationToken whose default value
        /// never cancels.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> OpenApiPaymentListAsync(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Async variant whose Task completes with the ApiResponse wrapper instead of the bare
        /// model.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse>> OpenApiPaymentListWithHttpInfoAsync(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// The calls of PaymentApi, synchronous and asynchronous.
    /// </summary>
    public interface IPaymentApi : IPaymentApiSync, IPaymentApiAsync
    {
    }
}
