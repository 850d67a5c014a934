/*
 * Declares one service's calls as a synchronous and an asynchronous interface, which
 * IEkonomickeSubjektyNrpzsApi joins, so an implementer must supply both sets. Each plain call
 * returns only the parsed model. The synchronous WithHttpInfo forms return the ApiResponse, which
 * also carries the status, the headers and the raw body.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

/// <summary>
/// The synchronous calls of EkonomickeSubjektyNrpzsApi.
/// </summary>
public interface IEkonomickeSubjektyNrpzsApiSync : IApiAccessor
{
   EkonomickySubjektNrpzs VratEkonomickySubjektNrpzs(string ico, int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> VratEkonomickySubjektNrpzsWithHttpInfo(string ico, int operationIndex = 0);
   /// <summary>
   /// The filter defaults to null, so the search can be called without passing any filter.
   /// </summary>
   EkonomickeSubjektyNrpzsSeznam VyhledejSeznamEkonomickychSubjektuNrpzs(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> VyhledejSeznamEkonomickychSubjektuNrpzsWithHttpInfo(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
}

public interface IEkonomickeSubjektyNrpzsApiAsync : IApiAccessor
{
   System.Threading.Tasks.Task<EkonomickySubjektNrpzs> VratEkonomickySubjektNrpzsAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   System.Threading.Tasks.Task<EkonomickeSubjektyNrpzsSeznam> VyhledejSeznamEkonomickychSubjektuNrpzsAsync(EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}

public interface IEkonomickeSubjektyNrpzsApi : IEkonomickeSubjektyNrpzsApiSync, IEkonomickeSubjektyNrpzsApiAsync
{
}
