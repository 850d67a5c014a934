/*
 * Service contract with two request-response view operations: GetKeys returns keys, and
 * GetRowsByOids returns rows for given Oids.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared.WinERP
{
    [ServiceContract]
    public interface IAxViewGetKeysService
    {

        axViewGetKeysResponse GetKeys(axViewGetKeysRequest request);

        axViewGetRowsByOidsResponse GetRowsByOids(axViewGetRowsByOidsRequest request);
    }

}
