/*
 * Declares sync and async accessors for two calls. The first fetches one EkonomickySubjektCeu by
 * an ico string, and the second searches with an optional EkonomickeSubjektyRegistraceFiltr and
 * returns an EkonomickeSubjektyCeuSeznam. Each call has a plain form returning the model and a
 * WithHttpInfo form returning ApiResponse around it, and the async forms add a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

public interface IEkonomickeSubjektyCeuApiSync : IApiAccessor
{
   EkonomickySubjektCeu VratEkonomickySubjektCeu(string ico, int operationIndex = 0);
   ApiResponse<EkonomickySubjektCeu> VratEkonomickySubjektCeuWithHttpInfo(string ico, int operationIndex = 0);
   /// <summary>
   /// The filter here is EkonomickeSubjektyRegistraceFiltr, not the KomplexFiltr taken by the
   /// non-Ceu search. It is nullable and defaults to null.
   /// </summary>
   EkonomickeSubjektyCeuSeznam VyhledejSeznamEkonomickychSubjektuCeu(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
   ApiResponse<EkonomickeSubjektyCeuSeznam> VyhledejSeznamEkonomickychSubjektuCeuWithHttpInfo(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0);
}

public interface IEkonomickeSubjektyCeuApiAsync : IApiAccessor
{
   Task<EkonomickySubjektCeu> VratEkonomickySubjektCeuAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<EkonomickySubjektCeu>> VratEkonomickySubjektCeuWithHttpInfoAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<EkonomickeSubjektyCeuSeznam> VyhledejSeznamEkonomickychSubjektuCeuAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<EkonomickeSubjektyCeuSeznam>> VyhledejSeznamEkonomickychSubjektuCeuWithHttpInfoAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}
