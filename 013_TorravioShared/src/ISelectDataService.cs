/*
 * Service contract that runs a statement batch and returns the selected data.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;


namespace Torravio.Shared
{
    [ServiceContract]
    public interface ISelectDataService
    {
        AxSelectedDataResult SelectData(AxStatementBatch request);
    }

}
