/*
 * Accepts a batch of receiving operations and returns one batch result.
 */
using System.Threading.Tasks;

namespace Torravio.WMS
{
    public interface IwmsReceivingOperationsService
    {
        Task<ReceivingOperationBatchResult> SubmitReceivingOperationsAsync(ReceivingOperationBatchParameters parameters);
    }
}
