/*
 * Service contract with one operation, DejSablonu, that maps an axOidRequest to an
 * axDokladInfoResponse.
 */
using System.ServiceModel;

namespace Torravio.Shared.WinERP
{

    [ServiceContract]
    public interface winDejSablonuDokladuService
    {

        axDokladInfoResponse DejSablonu(axOidRequest request);
    }

}
