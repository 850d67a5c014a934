/*
 * Declares sync and async accessors for two calls. The first fetches one NotifikacniDavkaZaznam
 * identified by a datovyZdroj string together with an integer cisloDavky. The second lists
 * SeznamNotifikacnichDavek through an optional EkonomickeSubjektyNotifikaceFiltr. Each call has a
 * plain form returning the model and a WithHttpInfo form returning ApiResponse around it, and the
 * async forms add a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

public interface IEkonomickeSubjektyNotifikaceApiSync : IApiAccessor
{
   /// <summary>
   /// Both datovyZdroj and cisloDavky must be supplied; only the trailing operationIndex and, in
   /// the async forms, the token have defaults.
   /// </summary>
   NotifikacniDavkaZaznam VratNotifikacniDavku(string datovyZdroj, int cisloDavky, int operationIndex = 0);
   ApiResponse<NotifikacniDavkaZaznam> VratNotifikacniDavkuWithHttpInfo(string datovyZdroj, int cisloDavky, int operationIndex = 0);
   SeznamNotifikacnichDavek VyhledejSeznamNotifikacnichDavek(EkonomickeSubjektyNotifikaceFiltr? ekonomickeSubjektyNotifikaceFiltr = null, int operationIndex = 0);
   ApiResponse<SeznamNotifikacnichDavek> VyhledejSeznamNotifikacnichDavekWithHttpInfo(EkonomickeSubjektyNotifikaceFiltr? ekonomickeSubjektyNotifikaceFiltr = null, int operationIndex = 0);
}

public interface IEkonomickeSubjektyNotifikaceApiAsync : IApiAccessor
{
   Task<NotifikacniDavkaZaznam> VratNotifikacniDavkuAsync(string datovyZdroj, int cisloDavky, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<NotifikacniDavkaZaznam>> VratNotifikacniDavkuWithHttpInfoAsync(string datovyZdroj, int cisloDavky, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<SeznamNotifikacnichDavek> VyhledejSeznamNotifikacnichDavekAsync(EkonomickeSubjektyNotifikaceFiltr? ekonomickeSubjektyNotifikaceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<SeznamNotifikacnichDavek>> VyhledejSeznamNotifikacnichDavekWithHttpInfoAsync(EkonomickeSubjektyNotifikaceFiltr? ekonomickeSubjektyNotifikaceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}
