/*
 * Declares the contract for reading a document's current work state and its history, and for
 * applying a change to that work.
 */
using System.Threading.Tasks;

namespace Torravio.WMS;


public interface IWmsDocumentWorkService
{
    Task<WmsDocumentWorkState> GetDocumentWorkStateAsync(WmsDocumentWorkStateParameters parameters);

    Task<WmsDocumentWorkHistory> GetDocumentWorkHistoryAsync(WmsDocumentWorkHistoryParameters parameters);

    Task<WmsDocumentWorkChangeResult> ChangeDocumentWorkAsync(WmsDocumentWorkChangeParameters parameters);
}
