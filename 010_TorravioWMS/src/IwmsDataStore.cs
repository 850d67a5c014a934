/*
 * Main asynchronous data contract of the WMS: stock moves and move requests, documents and their
 * search, completion of orders, receipts and warehouse documents, editable document load and save
 * with attachments, shipping search and printing, and lookups of delivery methods, locations,
 * manipulation units, warehouses, items, products, subjects and document series. Each call takes
 * one parameters object, except the item lists, which take an item type first; GetDeliveryMethods,
 * GetLocations and GetManipulationUnits return tasks despite lacking the Async suffix.
 */
using System.Threading.Tasks;
using Torravio.Shared;
using Torravio.Shared.Model;

namespace Torravio.WMS
{
    public interface IwmsDataStore
    {
        Task<WmsGetBatchResult> AddMoveAsync(AddMoveParameters move);
        Task<WmsGetBatchResult> GetDocumentsAsync(WmsGetDocumentsParameters parameters);
        Task<WmsGetBatchResult> GetItemMovesAsync(GetMovesParameters parameters);
        Task<WmsGetBatchResult> GetItemMoveRequestsAsync(GetRequestsParameters parameters);
        Task<CompleteOrderResult> CompleteOrderAsync(CompleteOrderParameters parameters);
        Task<CompleteReceivingResult> CompleteReceivingAsync(CompleteReceivingParameters parameters);
        Task<GetDeliveryMethodsResult> GetDeliveryMethods(GetDeliveryMethodsParameters parameters);
        Task<GetLocationsResult> GetLocations(GetLocationsParameters parameters);
        Task<GetManipulationUnitsResult> GetManipulationUnits(GetManipulationUnitsParameters parameters);
        /// <summary>
        /// The list parameters default to null, so implementations of both item-list overloads must
        /// handle a call that gives only the type.
        /// </summary>
        Task<WmsItemsList> GetItemsAsync(wmsItemTypeEnum type, AxGetListParameters parameters = null);
        WmsItemsList GetItems(wmsItemTypeEnum type, AxGetListParameters parameters = null);
        Task<AxTaskResult> CreateMoveRequestsAsync(CreateMoveRequestsParameters parameters);
        /// <summary>
        /// Both searches return bare integer ids, not objects.
        /// </summary>
        Task<AxTaskResultData<int[]>> SearchInDocumentsAsync(AxGetListParameters parameters);
        Task<AxTaskResultData<int[]>> SearchInShippingAsync(AxGetListParameters parameters);
        Task<AxTaskResult> PrintShippingAsync(PrintShippingParameters parameters);
        Task<GetWarehousesResult> GetWarehousesAsync(GetWarehousesParameters parameters);
        Task<WmsProductDetailResult> GetProductDetailAsync(WmsProductDetailParameters parameters);
        Task<CompleteWarehouseDocumentResult> CompleteWarehouseDocumentAsync(CompleteWarehouseDocumentParameters parameters);
        /// <summary>
        /// Load and save share WmsEditableDocumentResult, so a save answers with the same editable
        /// document shape that a load returns.
        /// </summary>
        Task<WmsEditableDocumentResult> GetEditableWarehouseDocumentAsync(WmsEditableDocumentParameters parameters);
        Task<WmsEditableDocumentResult> SaveWarehouseDocumentAsync(SaveWmsDocumentParameters parameters);
        Task<WmsAttachmentResult> UploadWarehouseDocumentAttachmentAsync(WmsAttachmentUploadParameters parameters);
        Task<WmsSubjectsResult> SearchSubjectsAsync(WmsLookupParameters parameters);
        Task<WmsDocumentSeriesResult> SearchDocumentSeriesAsync(WmsDocumentSeriesParameters parameters);
    }
}
