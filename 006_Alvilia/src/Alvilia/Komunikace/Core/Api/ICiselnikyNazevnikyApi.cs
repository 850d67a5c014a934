/*
 * Declares sync and async accessors for one lookup call, which takes an optional
 * CiselnikyZakladniFiltr and returns CiselnikyNazevnikSeznam. The call comes in a plain form that
 * returns the model and a WithHttpInfo form that returns it wrapped in ApiResponse. The async
 * forms also take a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api;

public interface ICiselnikyNazevnikyApiSync : IApiAccessor
{
   CiselnikyNazevnikSeznam VyhledejCiselnik(CiselnikyZakladniFiltr? ciselnikyZakladniFiltr = null, int operationIndex = 0);
   ApiResponse<CiselnikyNazevnikSeznam> VyhledejCiselnikWithHttpInfo(CiselnikyZakladniFiltr? ciselnikyZakladniFiltr = null, int operationIndex = 0);
}

public interface ICiselnikyNazevnikyApiAsync : IApiAccessor
{
   Task<CiselnikyNazevnikSeznam> VyhledejCiselnikAsync(CiselnikyZakladniFiltr? ciselnikyZakladniFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
   Task<ApiResponse<CiselnikyNazevnikSeznam>> VyhledejCiselnikWithHttpInfoAsync(CiselnikyZakladniFiltr? ciselnikyZakladniFiltr = null, int operationIndex = 0, CancellationToken cancellationToken = default);
}
