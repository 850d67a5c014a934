using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsGetBatchResult
    {
        /// <summary>
        /// Builds a batch result by classifying each supplied WmsBaseClass instance into the appropriate typed collection (Products, Parts, Series, Moves, Requests, Documents, or States).
        /// </summary>
        /// <param name="items">The objects to classify; each instance is added to the collection that matches its WmsBaseClass-derived type.</param>
        /// <returns>A WmsGetBatchResult whose Products, Parts, Series, Moves, Requests, Documents, and States properties contain the classified items in the order they were encountered.</returns>
        public static WmsGetBatchResult FromItems(params WmsBaseClass[] items)
        {
            // Items of any other type, including WmsLocation, are silently dropped here, unlike
            // the overload taking a store.
            WmsGetBatchResult r = new WmsGetBatchResult();
            foreach (WmsBaseClass item in items) 
            {
                switch (item)
                {
                    // The casts rely on the collections still being the List instances created by
                    // the initializers; if a caller has replaced a property with another
                    // IEnumerable type, this throws InvalidCastException.
                    case WmsProduct product: { ((List<WmsProduct>)r.Products).Add(product); break; }
                    case WmsProductPart part: { ((List<WmsProductPart>)r.Parts).Add(part); break; }
                    case WmsSerie serie: { ((List<WmsSerie>)r.Series).Add(serie); break; }
                    case WmsItemMove move: { ((List<WmsItemMove>)r.Moves).Add(move); break; }
                    case WmsItemMoveRequest request: { ((List<WmsItemMoveRequest>)r.Requests).Add(request); break; }
                    case WmsDocument document: { ((List<WmsDocument>)r.Documents).Add(document); break; }
                    // Order inside each list follows the order of the arguments, and a duplicate
                    // instance is added twice.
                    case WmsMoveRequestState state: { ((List<WmsMoveRequestState>)r.States).Add(state); break; }
                }
            }
            return r;
        }

        /// <summary>
        /// Assigns the specified IWmsObjectStore to each provided WmsBaseClass instance and aggregates those instances into typed collections.
        /// </summary>
        /// <param name="store">The object store to assign to each item's ObjectStore property.</param>
        /// <param name="items">The WmsBaseClass instances to assign the store to and classify into typed collections (Products, Parts, Series, Moves, Requests, Documents, States, Locations).</param>
        /// <returns>A WmsGetBatchResult populated with the classified items.</returns>
        public static WmsGetBatchResult FromItems(IWmsObjectStore store, params WmsBaseClass[] items)
        {
            WmsGetBatchResult r = new WmsGetBatchResult();
            foreach (WmsBaseClass item in items)
            {
                // The store is attached before classification, so it is also set on items whose
                // type matches no case and which are then dropped; a null entry in items throws
                // NullReferenceException here.
                item.ObjectStore = store;
                switch (item)
                {
                    case WmsProduct product: { ((List<WmsProduct>)r.Products).Add(product); break; }
                    case WmsProductPart part: { ((List<WmsProductPart>)r.Parts).Add(part); break; }
                    case WmsSerie serie: { ((List<WmsSerie>)r.Series).Add(serie); break; }
                    case WmsItemMove move: { ((List<WmsItemMove>)r.Moves).Add(move); break; }
                    case WmsItemMoveRequest request: { ((List<WmsItemMoveRequest>)r.Requests).Add(request); break; }
                    case WmsDocument document: { ((List<WmsDocument>)r.Documents).Add(document); break; }
                    case WmsMoveRequestState state: { ((List<WmsMoveRequestState>)r.States).Add(state); break; }
                    // Unlike the store-less overload, locations are collected too; StockStates is
                    // never filled by either overload.
                    case WmsLocation location: { ((List<WmsLocation>)r.Locations).Add(location); break; }
                }
            }
            return r;
        }
        
        [DataMember(Order = 1)] public IEnumerable<WmsProduct> Products { get; set; } = new List<WmsProduct>();
        [DataMember(Order = 2)] public IEnumerable<WmsProductPart> Parts { get; set; } = new List<WmsProductPart>();
        [DataMember(Order = 3)] public IEnumerable<WmsSerie> Series { get; set; } = new List<WmsSerie>();
        [DataMember(Order = 4)] public IEnumerable<WmsItemMove> Moves { get; set; } = new List<WmsItemMove>();
        [DataMember(Order = 5)] public IEnumerable<WmsItemMoveRequest> Requests { get; set; } = new List<WmsItemMoveRequest>();
        /// <summary>
        /// Result starts as true, so a batch built by FromItems reports success unless a caller
        /// clears it.
        /// </summary>
        [DataMember(Order = 6)] public bool Result { get; set; } = true;
        [DataMember(Order = 7)] public string Message { get; set; }
        [DataMember(Order = 8)] public IEnumerable<WmsDocument> Documents { get; set; } = new List<WmsDocument>();
        [DataMember(Order = 9)] public IEnumerable<WmsMoveRequestState> States { get; set; } = new List<WmsMoveRequestState>();
        [DataMember(Order = 10)] public IEnumerable<WmsLocation> Locations { get; set; } = new List<WmsLocation>();
        [DataMember(Order = 11)] public IEnumerable<WmsStockState> StockStates { get; set; } = new List<WmsStockState>();
        /// <summary>
        /// Opaque token returned to the caller for the next incremental read; null when not set.
        /// </summary>
        [DataMember(Order = 12)] public byte[] NextRowVersion { get; set; }
        /// <summary>
        /// Items joins products, parts and series in that order; moves, requests, documents and
        /// states are not included.
        /// </summary>
        public IEnumerable<IwmsItem> Items => Products.OfType<IwmsItem>().Concat(Parts).Concat(Series);
        public WmsGetBatchResult() { }

    }
}
