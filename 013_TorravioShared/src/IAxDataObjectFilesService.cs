/*
 * Service contract that fetches a file asynchronously: file-service parameters go in and a
 * file-service result comes back.
 */
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IAxDataObjectFilesService
    {

        Task<AxDataObjectFilesServiceResult> GetFileAsync(AxDataObjectFilesServiceParameters parameters);
    }

}
