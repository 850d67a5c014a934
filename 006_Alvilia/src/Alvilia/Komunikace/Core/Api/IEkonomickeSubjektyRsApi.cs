/*
 * One interface carries all eight calls of this service. Each of the two operations has a plain
 * form and a WithHttpInfo form, and each form has a synchronous and a Task-returning variant. The
 * plain forms return only the parsed model. The WithHttpInfo forms also return the ApiResponse
 * with its status, headers and raw body, for callers that need more than the data.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

/// <summary>
/// The calls of EkonomickeSubjektyRsApi, synchronous and asynchronous.
/// </summary>
public interface IEkonomickeSubjektyRsApi : IApiAccessor
{
   EkonomickySubjektRs VratEkonomickySubjektRs(string ico, int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs> VratEkonomickySubjektRsWithHttpInfo(string ico, int operationIndex = 0);
   System.Threading.Tasks.Task<EkonomickySubjektRs> VratEkonomickySubjektRsAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   /// <summary>
   /// The async WithHttpInfo form wraps the ApiResponse in a Task, so the status and headers can be
   /// read only after awaiting it.
   /// </summary>
   System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs>> VratEkonomickySubjektRsWithHttpInfoAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   /// <summary>
   /// The filter is declared nullable and defaults to null, so the search can be called without
   /// passing a filter.
   /// </summary>
   EkonomickeSubjektyRsSeznam VyhledejSeznamEkonomickychSubjektuRs(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam> VyhledejSeznamEkonomickychSubjektuRsWithHttpInfo(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0);
   System.Threading.Tasks.Task<EkonomickeSubjektyRsSeznam> VyhledejSeznamEkonomickychSubjektuRsAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam>> VyhledejSeznamEkonomickychSubjektuRsWithHttpInfoAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
}
