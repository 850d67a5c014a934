/*
 * Service contract that takes a statement batch and returns the outcome as byte serialization.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IModifyDataService
    {

                AxBytesSerialization ModifyData(AxStatementBatch request);
    }

}
