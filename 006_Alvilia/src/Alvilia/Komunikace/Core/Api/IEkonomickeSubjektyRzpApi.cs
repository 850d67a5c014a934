/*
 * Declares the same eight-call shape as the other single-interface registry contracts: two
 * operations, each with a plain form and a WithHttpInfo form, each synchronous and asynchronous.
 * There is no split into Sync and Async interfaces here. Code that needs only blocking calls
 * therefore still depends on the Task-returning ones, and an implementer must still supply them.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

/// <summary>
/// The calls of EkonomickeSubjektyRzpApi, synchronous and asynchronous.
/// </summary>
public interface IEkonomickeSubjektyRzpApi : IApiAccessor
{
   /// <summary>
   /// Takes ico as a plain string; the declaration puts no constraint on its format.
   /// </summary>
   EkonomickySubjektRzp VratEkonomickySubjektRzp(string ico, int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp> VratEkonomickySubjektRzpWithHttpInfo(string ico, int operationIndex = 0);
   /// <summary>
   /// Cancellation comes only through the token, and operationIndex stays 0 when it is left out.
   /// </summary>
   System.Threading.Tasks.Task<EkonomickySubjektRzp> VratEkonomickySubjektRzpAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp>> VratEkonomickySubjektRzpWithHttpInfoAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   EkonomickeSubjektyRzpSeznam VyhledejSeznamEkonomickychSubjektuRzp(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0);
   Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam> VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfo(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0);
   System.Threading.Tasks.Task<EkonomickeSubjektyRzpSeznam> VyhledejSeznamEkonomickychSubjektuRzpAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
   /// <summary>
   /// All four search forms take the same optional nullable filter, so switching between them needs
   /// no change to the arguments.
   /// </summary>
   System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam>> VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfoAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
}
