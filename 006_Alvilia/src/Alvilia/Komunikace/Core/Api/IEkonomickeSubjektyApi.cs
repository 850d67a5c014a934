/*
 * Declares sync and async accessors for two calls. The first fetches one EkonomickySubjekt by an
 * ico string, and the second searches with an optional EkonomickeSubjektyKomplexFiltr and returns
 * an EkonomickeSubjektySeznam. Each call has a plain form returning the model and a WithHttpInfo
 * form returning ApiResponse around it, and the async forms add a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

public interface IEkonomickeSubjektyApiSync : IApiAccessor
{
   /// <summary>
   /// ico has no default and is not declared nullable, unlike the search filters; operationIndex
   /// defaults to 0 in every method here.
   /// </summary>
   EkonomickySubjekt VratEkonomickySubjekt(string ico, int operationIndex = 0);
   ApiResponse<EkonomickySubjekt> VratEkonomickySubjektWithHttpInfo(string ico, int operationIndex = 0);
   EkonomickeSubjektySeznam VyhledejEkonomickeSubjekty(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0);
   ApiResponse<EkonomickeSubjektySeznam> VyhledejEkonomickeSubjektyWithHttpInfo(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0);
}

public interface IEkonomickeSubjektyApiAsync : IApiAccessor
{
   Task<EkonomickySubjekt> VratEkonomickySubjektAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<EkonomickySubjekt>> VratEkonomickySubjektWithHttpInfoAsync(string ico, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<EkonomickeSubjektySeznam> VyhledejEkonomickeSubjektyAsync(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<EkonomickeSubjektySeznam>> VyhledejEkonomickeSubjektyWithHttpInfoAsync(EkonomickeSubjektyKomplexFiltr? ekonomickeSubjektyKomplexFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}
