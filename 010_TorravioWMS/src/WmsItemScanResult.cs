/*
 * Answer to a code scan: the scanned Code, the batch data found for it, an outcome from
 * ScanItemResultEnum and an optional Message.
 */
using System.Runtime.Serialization;


namespace Torravio.WMS
{
    [DataContract]
    public class WmsItemScanResult
    {
        [DataMember(Order = 1)]
        public string Code { get; set; }
        
        [DataMember(Order = 2)]
        public WmsGetBatchResult Data { get; set; }
        
        [DataMember(Order = 3)]
        public ScanItemResultEnum Result { get; set; }

        [DataMember(Order = 4)]
        public string? Message { get; set; }

        /// <summary>
        /// The values are implicit, so OK is 0 and each later name counts up by one; inserting a
        /// name shifts every later number.
        /// </summary>
        public enum ScanItemResultEnum
        {
            OK,
            NotFound,
            MultipleCodesFound,
            FoundButNotInRequest,
            LocationToBeDecided,
            FoundButNotEnoughInStock,
            FoundButThereIsEnought,
            Error
        }
    }
}
