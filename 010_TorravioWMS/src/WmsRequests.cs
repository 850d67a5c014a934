/*
 * Request and result contracts for reading move requests and moves, adding a move, printing
 * shipping and dropping a cache. Each parameter class derives from AxContextBaseParameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class GetRequestsParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int WarehouseId { get; set; } = 1;

        [DataMember(Order = 2)]
        public DateTime? UpdatedAfter { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null when built in code, and UpdatedAfter stays null
        /// unless set.
        /// </summary>
        [DataMember(Order = 3)]
        public List<int> Oids { get; set; } = new List<int>();

        [DataMember(Order = 4)]
        public WmsDocumentTypeEnum? DocumentType { get; set; }

        [DataMember(Order = 5)]
        public bool ForceSynchronization { get; set; }

        [DataMember(Order = 6)]
        public bool HeadersOnly { get; set; }

        [DataMember(Order = 7)]
        public bool RefreshFromServer { get; set; }
    }

    [DataContract]
    public class AddMoveParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public WmsItemMove Move { get; set; }

        [DataMember(Order = 2)]
        public int WarehouseId { get; set; } = 1;

        /// <summary>
        /// A flag that goes with the move to record whether a scanner was used.
        /// </summary>
        [DataMember(Order = 3)]
        public bool UsedScanner { get; set; }
    }

    [DataContract]
    public class AddMoveResult
    {
        [DataMember(Order = 1)]
        public WmsGetBatchResult Result { get; set; }
        [DataMember(Order = 2)]
        public string Message { get; set; }
    }

    [DataContract]
    public class GetRequestsResult
    {
        /// <summary>
        /// IEnumerable with no initializer, so it is null until assigned.
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<WmsItemMoveRequest> Requests { get; set; }
    }

    [DataContract]
    public class GetMovesParameters : AxContextBaseParameters
    {
        /// <summary>
        /// Nullable with no default, unlike the other parameter classes here, which default the
        /// warehouse to 1.
        /// </summary>
        [DataMember(Order = 1)]
        public int? WarehouseId { get; set; }

        [DataMember(Order = 2)]
        public DateTime? UpdatedAfter { get; set; }

        [DataMember(Order = 3)]
        public bool InitialState { get; set; }

        /// <summary>
        /// Raw byte arrays with no default, so either bound may be null.
        /// </summary>
        [DataMember(Order = 4)]
        public byte[] RowVersionFromInclusive { get; set; }

        [DataMember(Order = 5)]
        public byte[] RowVersionToExclusive { get; set; }
    }

    [DataContract]
    public class GetMovesResult
    {
        [DataMember(Order = 1)]
        public IEnumerable<WmsItemMove> Moves { get; set; }
    }

    [DataContract]
    public class PrintShippingParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        [DataMember(Order = 2)]
        public string PrinterName { get; set; }
    }

    [DataContract]
    public class DropCacheParameters : AxContextBaseParameters
    {
        /// <summary>
        /// Defaults to warehouse 1, like GetRequestsParameters and AddMoveParameters.
        /// </summary>
        [DataMember(Order = 1)]
        public int WarehouseId { get; set; } = 1;
    }
}
