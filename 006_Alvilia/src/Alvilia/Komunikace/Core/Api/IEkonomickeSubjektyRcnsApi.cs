/*
 * Follows the same split as the other registry contracts: a synchronous and an asynchronous
 * interface that IEkonomickeSubjektyRcnsApi combines, so one implementing type serves both
 * blocking and awaiting callers.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

/// <summary>
/// The synchronous calls of EkonomickeSubjektyRcnsApi.
/// </summary>
public interface IEkonomickeSubjektyRcnsApiSync : IApiAccessor
{
   EkonomickySubjektRcns VratEkonomickySubjektRcns(string ico, int operationIndex = 0);
   /// <summary>
   /// Unlike the plain call, returns the whole ApiResponse, so StatusCode, Headers and RawContent
   /// stay available next to Data.
   /// </summary>
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> VratEkonomickySubjektRcnsWithHttpInfo(string ico, int operationIndex = 0);
   EkonomickeSubjektyRcnsSeznam VyhledejSeznamEkonomickychSubjektuRcns(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> VyhledejSeznamEkonomickychSubjektuRcnsWithHttpInfo(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
}

public interface IEkonomickeSubjektyRcnsApiAsync : IApiAccessor
{
   /// <summary>
   /// The CancellationToken comes last and defaults to none, so callers that pass only ico and
   /// operationIndex need no token.
   /// </summary>
   System.Threading.Tasks.Task<EkonomickySubjektRcns> VratEkonomickySubjektRcnsAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   System.Threading.Tasks.Task<EkonomickeSubjektyRcnsSeznam> VyhledejSeznamEkonomickychSubjektuRcnsAsync(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}

public interface IEkonomickeSubjektyRcnsApi : IEkonomickeSubjektyRcnsApiSync, IEkonomickeSubjektyRcnsApiAsync
{
}
